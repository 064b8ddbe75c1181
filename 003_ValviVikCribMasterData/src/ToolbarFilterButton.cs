/*
 * Maps one row of ToolbarFilterButton in the DASHBOARD database: an identity key, a toolbar name
 * and a view pane class number. Setters raise change events only when a value differs. The
 * IObjectHelper indexer reads and writes the three fields by name and throws on any other name.
 * CompareTo orders buttons by key.
 */
using System;
using Csla;
using Csla.Validation;
using System.ComponentModel;
using ValviVik.CribMaster.Util;
using Wilson.ORMapper;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using System.Xml.Serialization;

namespace ValviVik.CribMaster.Data
{
	[Serializable()]
	[DataObject(true)]
	public class ToolbarFilterButton : PersistBase<ToolbarFilterButton>, IObjectHelper, IComparable<ToolbarFilterButton>
	{
		#region Referential Integrity Rules

		static private void AddClassReferentialIntegrityRules()
		{
			// Passes NamedSearchTBFilter, its ToolbarFilterButtonId column and the rule
			// DRT_REQUIRED to IMPLEMENT_RELATEDTABLEEX. The AddReferentialIntegrityRules override
			// below is what calls this.
			IMPLEMENT_RELATEDTABLEEX("NamedSearchTBFilter", "ToolbarFilterButtonId", IntegrityRule.DRT_REQUIRED);
		}

		/// <summary>
		/// Call Referential Integrity rules from add-in class.
		/// </summary>
		protected override void AddReferentialIntegrityRules()
		{
			AddClassReferentialIntegrityRules();
		}
		#endregion // Referential Integrity Rules

		#region Data Properties

		/// <summary>
		/// This is the primary key and identity, per DataObjectField(true, true).
		/// GetPrimaryKeyValue, GetPrimaryKeyMember and CompareTo all read its field.
		/// </summary>
		[ReadOnly(true)]
		[DataObjectField(true, true)]
		[TableMapping("ToolbarFilterButtonId", "int", "_toolbarFilterButtonId", "ToolbarFilterButton", ReadWrite.Read, true, false, FieldType.StoredField,false,TargetDatabase.DASHBOARD)]
		public int ToolbarFilterButtonId
		{
			get { return _toolbarFilterButtonId; }
			internal set
			{
				if (_toolbarFilterButtonId != value)
				{
					OnPropertyChanging("ToolbarFilterButtonId", _toolbarFilterButtonId, "_toolbarFilterButtonId");
					_toolbarFilterButtonId = value;
					OnPropertyChanged("ToolbarFilterButtonId");
				}
			}
		}
		[TableMapping("ToolbarName", "string", "_toolbarName", "ToolbarFilterButton", ReadWrite.Read, true, true, FieldType.StoredField,false,TargetDatabase.DASHBOARD)]
		public string ToolbarName
		{
			get { return _toolbarName; }
			set
			{
				if (_toolbarName != value)
				{
					OnPropertyChanging("ToolbarName", _toolbarName, "_toolbarName");
					_toolbarName = value;
					OnPropertyChanged("ToolbarName");
				}
			}
		}
		/// <summary>
		/// The column is spelled ViewPaneClassID, while the property and field use Id; the mapping
		/// follows the strings given here. The field is a non-nullable int, so a null passed to the
		/// IObjectHelper setter during loading leaves it at 0.
		/// </summary>
		[TableMapping("ViewPaneClassID", "int", "_viewPaneClassId", "ToolbarFilterButton", ReadWrite.Read, true, true, FieldType.StoredField,false,TargetDatabase.DASHBOARD)]
		public int ViewPaneClassId
		{
			get { return _viewPaneClassId; }
			set
			{
				if (_viewPaneClassId != value)
				{
					OnPropertyChanging("ViewPaneClassId", _viewPaneClassId, "_viewPaneClassId");
					_viewPaneClassId = value;
					OnPropertyChanged("ViewPaneClassId");
				}
			}
		}
		#endregion // Data Properties

		#region Private Fields

		private int _toolbarFilterButtonId;
		private string _toolbarName = null;
		private int _viewPaneClassId;
		#endregion // Private Fields

		#region Standard 

		protected ToolbarFilterButton()
		{ /* Require use of factory methods */
		}

		public ToolbarFilterButton(bool startTracking)
			: base(startTracking)
		{
		}

		override public Object GetPrimaryKeyValue()
		{
			return _toolbarFilterButtonId;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_toolbarFilterButtonId";
		}
		#endregion

		#region IObjectHelper Members

		object IObjectHelper.this[string memberName]
		{
			get
			{
				// Only the three field names are recognised, and anything else throws. A new
				// mapped field therefore needs a case here and in the setter.
				switch (memberName)
				{
					case "_toolbarFilterButtonId": return _toolbarFilterButtonId;
					case "_toolbarName": return _toolbarName;
					case "_viewPaneClassId": return _viewPaneClassId;

					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
				// Skipping null during loading keeps the (int) casts for the two int fields from
				// unboxing null.
				if (value == null && IsLoading) return;
				switch (memberName)
				{
					case "_toolbarFilterButtonId": _toolbarFilterButtonId = (int)value; break;
					case "_toolbarName": _toolbarName = (string)value; break;
					case "_viewPaneClassId": _viewPaneClassId = (int)value; break;

					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}

		}

		#endregion
		#region IComparable<ToolbarFilterButton> Members

		public int CompareTo(ToolbarFilterButton other)
		{
			// Orders by key only and returns -1, 0 or 1. Example: keys 2 and 5 give -1. other must
			// be non-null.
			if (_toolbarFilterButtonId == other._toolbarFilterButtonId)
				return 0;
			return (_toolbarFilterButtonId > other._toolbarFilterButtonId ? 1 : -1);
		}
		#endregion
	}
}
