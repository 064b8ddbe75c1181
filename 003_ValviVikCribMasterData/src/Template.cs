/*
 * Holds a template name, a table name and eighteen label strings, mapped to the Template table in
 * the CMUTIL database through TableMapping attributes. The default template's ID is kept in the
 * global settings under Template/LastID. The template itself is cached in a static field that
 * reloads whenever that ID no longer matches. Each setter raises OnPropertyChanging with the old
 * value and field name before assignment and OnPropertyChanged after, and skips both when nothing
 * changes. The IObjectHelper indexer exposes every backing field by name and throws for any name
 * it does not list. CompareTo orders templates by TemplateID.
 */
using System;
using Csla;
using Csla.Validation;
using Csla.Data;
using System.ComponentModel;
using Wilson.ORMapper;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using System.Xml.Serialization;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data
{
	[Serializable()]
	[DataObject(true)]
	public class Template : PersistBase<Template>, IObjectHelper, IComparable<Template>
	{
		#region Default Template

		public static int? DefaultTemplateID
		{
			get
			{
				// -1 is passed as the default value for the setting. Any value of 0 or below reads
				// as null. Example: LastID 12 gives 12, and LastID 0 or -1 gives null.
				int lastTemplate = GlobalSettingsCache.Get("Template", "LastID", -1);
				if (lastTemplate > 0)
					return lastTemplate;
				else
					return null;
			}
			set
			{
				// null is written as -1, which the getter turns back into null. A stored 0 or
				// negative ID would also read back as null.
				GlobalSettings.WriteSetting("Template", "LastID", value.HasValue ? value.Value : -1);
			}
		}

		/// <summary>
		/// Because the field is static, one cached instance is shared by every caller in the
		/// process.
		/// </summary>
		private static Template _defaultTemplate = null;
		public static Template DefaultTemplate
		{
			get
			{
				// Reloads when nothing is cached or when the cached TemplateID differs from the
				// current setting. Example: with cached ID 4 and the setting changed to 9,
				// Template.Get(9) replaces the cache. When DefaultTemplateID is null, the int
				// TemplateID never equals it, so every access calls Template.Get(null) again. A
				// null result likewise leads to a new lookup on the next access.
				if (_defaultTemplate == null ||
					_defaultTemplate.TemplateID != DefaultTemplateID)
				{
					_defaultTemplate = Template.Get(DefaultTemplateID);
				}
				return _defaultTemplate;
			}
		}

		#endregion // Default Template

		#region Referential Integrity Rules

		static private void AddClassReferentialIntegrityRules()
		{
			// Passes ExtendUserData, its TemplateID column and the rule DRT_REQUIRED to
			// IMPLEMENT_RELATEDTABLEEX. The AddReferentialIntegrityRules override below is what
			// calls this.
			IMPLEMENT_RELATEDTABLEEX("ExtendUserData", "TemplateID", IntegrityRule.DRT_REQUIRED);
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
		/// This is the primary key and identity, per DataObjectField(true, true). The internal
		/// setter and the ReadOnly attribute keep it out of ordinary editing. DefaultTemplate
		/// compares this value against DefaultTemplateID to decide when to reload.
		/// </summary>
		[DataObjectField(true, true)]
		[ReadOnly(true), 
		 TableMapping("TemplateID", "int", "_templateID", "Template", ReadWrite.Read, true, false, FieldType.StoredField,false,TargetDatabase.CMUTIL)]
		public int TemplateID
		{
			get { return _templateID; }
			internal set
			{
				// An unchanged value returns with no events. Otherwise the old value and the field
				// name go to OnPropertyChanging before assignment. The "_templateID" string must
				// stay in step with the TableMapping and IObjectHelper names.
				if (_templateID != value)
				{
					OnPropertyChanging("TemplateID", _templateID, "_templateID");
					_templateID = value;
					OnPropertyChanged("TemplateID");
				}
			}
		}
		/// <summary>
		/// This class adds no rule requiring a name, so null and empty names are accepted here.
		/// </summary>
		[TableMapping("TemplateName", "string", "_templateName", "Template", ReadWrite.Read, true, true, FieldType.StoredField,false,TargetDatabase.CMUTIL)]
		public string TemplateName
		{
			get { return _templateName; }
			set
			{
				if (_templateName != value)
				{
					OnPropertyChanging("TemplateName", _templateName, "_templateName");
					_templateName = value;
					OnPropertyChanged("TemplateName");
				}
			}
		}
		/// <summary>
		/// The value is stored as given, and this class does not check it.
		/// </summary>
		[TableMapping("TableName", "string", "_tableName", "Template", ReadWrite.Read, true, true, FieldType.StoredField,false,TargetDatabase.CMUTIL)]
		public string TableName
		{
			get { return _tableName; }
			set
			{
				if (_tableName != value)
				{
					OnPropertyChanging("TableName", _tableName, "_tableName");
					_tableName = value;
					OnPropertyChanged("TableName");
				}
			}
		}
		/// <summary>
		/// Label1 through Label18 share one shape. Each is a nullable string column named like its
		/// property and mapped to a field with a leading underscore and a lower-case first letter.
		/// That field name is the one the IObjectHelper cases use.
		/// </summary>
		[TableMapping("Label1", "string", "_label1", "Template", ReadWrite.Read, true, true, FieldType.StoredField,false,TargetDatabase.CMUTIL)]
		public string Label1
		{
			get { return _label1; }
			set
			{
				if (_label1 != value)
				{
					OnPropertyChanging("Label1", _label1, "_label1");
					_label1 = value;
					OnPropertyChanged("Label1");
				}
			}
		}
		[TableMapping("Label2", "string", "_label2", "Template", ReadWrite.Read, true, true, FieldType.StoredField,false,TargetDatabase.CMUTIL)]
		public string Label2
		{
			get { return _label2; }
			set
			{
				if (_label2 != value)
				{
					OnPropertyChanging("Label2", _label2, "_label2");
					_label2 = value;
					OnPropertyChanged("Label2");
				}
			}
		}
		[TableMapping("Label3", "string", "_label3", "Template", ReadWrite.Read, true, true, FieldType.StoredField,false,TargetDatabase.CMUTIL)]
		public string Label3
		{
			get { return _label3; }
			set
			{
				if (_label3 != value)
				{
					OnPropertyChanging("Label3", _label3, "_label3");
					_label3 = value;
					OnPropertyChanged("Label3");
				}
			}
		}
		[TableMapping("Label4", "string", "_label4", "Template", ReadWrite.Read, true, true, FieldType.StoredField,false,TargetDatabase.CMUTIL)]
		public string Label4
		{
			get { return _label4; }
			set
			{
				if (_label4 != value)
				{
					OnPropertyChanging("Label4", _label4, "_label4");
					_label4 = value;
					OnPropertyChanged("Label4");
				}
			}
		}
		[TableMapping("Label5", "string", "_label5", "Template", ReadWrite.Read, true, true, FieldType.StoredField,false,TargetDatabase.CMUTIL)]
		public string Label5
		{
			get { return _label5; }
			set
			{
				if (_label5 != value)
				{
					OnPropertyChanging("Label5", _label5, "_label5");
					_label5 = value;
					OnPropertyChanged("Label5");
				}
			}
		}
		[TableMapping("Label6", "string", "_label6", "Template", ReadWrite.Read, true, true, FieldType.StoredField,false,TargetDatabase.CMUTIL)]
		public string Label6
		{
			get { return _label6; }
			set
			{
				if (_label6 != value)
				{
					OnPropertyChanging("Label6", _label6, "_label6");
					_label6 = value;
					OnPropertyChanged("Label6");
				}
			}
		}
		[TableMapping("Label7", "string", "_label7", "Template", ReadWrite.Read, true, true, FieldType.StoredField,false,TargetDatabase.CMUTIL)]
		public string Label7
		{
			get { return _label7; }
			set
			{
				if (_label7 != value)
				{
					OnPropertyChanging("Label7", _label7, "_label7");
					_label7 = value;
					OnPropertyChanged("Label7");
				}
			}
		}
		[TableMapping("Label8", "string", "_label8", "Template", ReadWrite.Read, true, true, FieldType.StoredField,false,TargetDatabase.CMUTIL)]
		public string Label8
		{
			get { return _label8; }
			set
			{
				if (_label8 != value)
				{
					OnPropertyChanging("Label8", _label8, "_label8");
					_label8 = value;
					OnPropertyChanged("Label8");
				}
			}
		}
		[TableMapping("Label9", "string", "_label9", "Template", ReadWrite.Read, true, true, FieldType.StoredField,false,TargetDatabase.CMUTIL)]
		public string Label9
		{
			get { return _label9; }
			set
			{
				if (_label9 != value)
				{
					OnPropertyChanging("Label9", _label9, "_label9");
					_label9 = value;
					OnPropertyChanged("Label9");
				}
			}
		}
		/// <summary>
		/// From Label10 on the names have two digits. The IObjectHelper switch compares whole
		/// strings, so "_label1" and "_label10" never collide.
		/// </summary>
		[TableMapping("Label10", "string", "_label10", "Template", ReadWrite.Read, true, true, FieldType.StoredField,false,TargetDatabase.CMUTIL)]
		public string Label10
		{
			get { return _label10; }
			set
			{
				if (_label10 != value)
				{
					OnPropertyChanging("Label10", _label10, "_label10");
					_label10 = value;
					OnPropertyChanged("Label10");
				}
			}
		}
		[TableMapping("Label11", "string", "_label11", "Template", ReadWrite.Read, true, true, FieldType.StoredField,false,TargetDatabase.CMUTIL)]
		public string Label11
		{
			get { return _label11; }
			set
			{
				if (_label11 != value)
				{
					OnPropertyChanging("Label11", _label11, "_label11");
					_label11 = value;
					OnPropertyChanged("Label11");
				}
			}
		}
		[TableMapping("Label12", "string", "_label12", "Template", ReadWrite.Read, true, true, FieldType.StoredField,false,TargetDatabase.CMUTIL)]
		public string Label12
		{
			get { return _label12; }
			set
			{
				if (_label12 != value)
				{
					OnPropertyChanging("Label12", _label12, "_label12");
					_label12 = value;
					OnPropertyChanged("Label12");
				}
			}
		}
		[TableMapping("Label13", "string", "_label13", "Template", ReadWrite.Read, true, true, FieldType.StoredField,false,TargetDatabase.CMUTIL)]
		public string Label13
		{
			get { return _label13; }
			set
			{
				if (_label13 != value)
				{
					OnPropertyChanging("Label13", _label13, "_label13");
					_label13 = value;
					OnPropertyChanged("Label13");
				}
			}
		}
		[TableMapping("Label14", "string", "_label14", "Template", ReadWrite.Read, true, true, FieldType.StoredField,false,TargetDatabase.CMUTIL)]
		public string Label14
		{
			get { return _label14; }
			set
			{
				if (_label14 != value)
				{
					OnPropertyChanging("Label14", _label14, "_label14");
					_label14 = value;
					OnPropertyChanged("Label14");
				}
			}
		}
		[TableMapping("Label15", "string", "_label15", "Template", ReadWrite.Read, true, true, FieldType.StoredField,false,TargetDatabase.CMUTIL)]
		public string Label15
		{
			get { return _label15; }
			set
			{
				if (_label15 != value)
				{
					OnPropertyChanging("Label15", _label15, "_label15");
					_label15 = value;
					OnPropertyChanged("Label15");
				}
			}
		}
		[TableMapping("Label16", "string", "_label16", "Template", ReadWrite.Read, true, true, FieldType.StoredField,false,TargetDatabase.CMUTIL)]
		public string Label16
		{
			get { return _label16; }
			set
			{
				if (_label16 != value)
				{
					OnPropertyChanging("Label16", _label16, "_label16");
					_label16 = value;
					OnPropertyChanged("Label16");
				}
			}
		}
		[TableMapping("Label17", "string", "_label17", "Template", ReadWrite.Read, true, true, FieldType.StoredField,false,TargetDatabase.CMUTIL)]
		public string Label17
		{
			get { return _label17; }
			set
			{
				if (_label17 != value)
				{
					OnPropertyChanging("Label17", _label17, "_label17");
					_label17 = value;
					OnPropertyChanged("Label17");
				}
			}
		}
		[TableMapping("Label18", "string", "_label18", "Template", ReadWrite.Read, true, true, FieldType.StoredField,false,TargetDatabase.CMUTIL)]
		public string Label18
		{
			get { return _label18; }
			set
			{
				if (_label18 != value)
				{
					OnPropertyChanging("Label18", _label18, "_label18");
					_label18 = value;
					// Label18 is the last mapped label. A further label would need a field, a
					// property with TableMapping, and cases in both the get and set switches, or
					// the indexer throws for it.
					OnPropertyChanged("Label18");
				}
			}
		}
		#endregion // Data Properties

		#region Private Fields

		/// <summary>
		/// These twenty-one backing fields are each exposed by name through the IObjectHelper
		/// indexer. The string fields start null, and _templateID starts at 0.
		/// </summary>
		private int _templateID;
		private string _templateName = null;
		private string _tableName = null;
		private string _label1 = null;
		private string _label2 = null;
		private string _label3 = null;
		private string _label4 = null;
		private string _label5 = null;
		private string _label6 = null;
		private string _label7 = null;
		private string _label8 = null;
		private string _label9 = null;
		private string _label10 = null;
		private string _label11 = null;
		private string _label12 = null;
		private string _label13 = null;
		private string _label14 = null;
		private string _label15 = null;
		private string _label16 = null;
		private string _label17 = null;
		private string _label18 = null;
		#endregion // Private Fields

		#region Standard 

		protected Template()
		{ /* Require use of factory methods */
		}

		public Template(bool startTracking)
			: base(startTracking)
		{
		}

		/// <summary>
		/// The TemplateID field is returned boxed and is 0 until an ID is assigned.
		/// </summary>
		override public Object GetPrimaryKeyValue()
		{
			return _templateID;
		}

		/// <summary>
		/// The name must match the TableMapping field name for TemplateID and its IObjectHelper
		/// case.
		/// </summary>
		protected override string GetPrimaryKeyMember()
		{
			return "_templateID";
		}
		#endregion

		#region IObjectHelper Members

		object IObjectHelper.this[string memberName]
		{
			get
			{
				// Any name not listed throws, so a mapped field that has no case here fails on its
				// first read rather than being skipped.
				switch (memberName)
				{
					case "_templateID": return _templateID;
					case "_templateName": return _templateName;
					case "_tableName": return _tableName;
					case "_label1": return _label1;
					case "_label2": return _label2;
					case "_label3": return _label3;
					case "_label4": return _label4;
					case "_label5": return _label5;
					case "_label6": return _label6;
					case "_label7": return _label7;
					case "_label8": return _label8;
					case "_label9": return _label9;
					case "_label10": return _label10;
					case "_label11": return _label11;
					case "_label12": return _label12;
					case "_label13": return _label13;
					case "_label14": return _label14;
					case "_label15": return _label15;
					case "_label16": return _label16;
					case "_label17": return _label17;
					case "_label18": return _label18;

					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
				// A null during loading leaves the field at its default, which keeps (int)value
				// for _templateID from unboxing null. Outside loading, a null for that case
				// throws. Assignments bypass the property setters, so no change events fire.
				if (value == null && IsLoading) return;
				switch (memberName)
				{
					case "_templateID": _templateID = (int)value; break;
					case "_templateName": _templateName = (string)value; break;
					case "_tableName": _tableName = (string)value; break;
					case "_label1": _label1 = (string)value; break;
					case "_label2": _label2 = (string)value; break;
					case "_label3": _label3 = (string)value; break;
					case "_label4": _label4 = (string)value; break;
					case "_label5": _label5 = (string)value; break;
					case "_label6": _label6 = (string)value; break;
					case "_label7": _label7 = (string)value; break;
					case "_label8": _label8 = (string)value; break;
					case "_label9": _label9 = (string)value; break;
					case "_label10": _label10 = (string)value; break;
					case "_label11": _label11 = (string)value; break;
					case "_label12": _label12 = (string)value; break;
					case "_label13": _label13 = (string)value; break;
					case "_label14": _label14 = (string)value; break;
					case "_label15": _label15 = (string)value; break;
					case "_label16": _label16 = (string)value; break;
					case "_label17": _label17 = (string)value; break;
					case "_label18": _label18 = (string)value; break;

					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}

		}

		#endregion

		#region IComparable<Template> Members

		public int CompareTo(Template other)
		{
			// Orders by TemplateID only and returns -1, 0 or 1, without the overflow a subtraction
			// could hit. Example: 4 against 9 gives -1. other must be non-null.
			if (_templateID == other._templateID)
				return 0;
			return (_templateID > other._templateID ? 1 : -1);
		}
		#endregion
	}
}
