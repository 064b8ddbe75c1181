using System;
using System.ComponentModel;
using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Wilson.ORMapper;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// Object representation of table RELATIONSHIPTYPE: a kind of item relationship; the predefined
	/// kinds have fixed ids (PredefinedTypes).
	/// </summary>
	[Serializable]
	[DataObject(true)]
	public class RelationshipType : PersistBase<RelationshipType>, INameValueBase<int, string>, IObjectHelper, IComparable<RelationshipType>
	{
		/// <summary>
		/// Relationship kinds the program itself relies on, by id.
		/// </summary>
		public enum PredefinedTypes
		{
			CrossReference = 1,
			Substitute = 2
		}

		static ObjectCache<RelationshipType, int> _relationshipTypeCache;
		/// <summary>
		/// Types read once and kept by id.
		/// </summary>
		public static ObjectCache<RelationshipType, int> RelationshipTypeCache
		{
			get
			{
				if ((object)_relationshipTypeCache == null)
					_relationshipTypeCache = new ObjectCache<RelationshipType, int>() { AutoLoad = true };
				return _relationshipTypeCache;
			}
		}

		private static void AddClassReferentialIntegrityRules()
		{
			IMPLEMENT_RELATEDTABLEEX("ItemRelationship", "RelationshipTypeId", IntegrityRule.DRT_REQUIRED);
		}

		protected override void AddReferentialIntegrityRules()
		{
			AddClassReferentialIntegrityRules();
		}

		NameValueListBase<int, string>.NameValuePair INameValueBase<int, string>.ToNameValuePair()
		{
			return new NameValueListBase<int, string>.NameValuePair(_relationshipTypeId, _relationshipTypeDescription);
		}

		#region Business Properties

		private int _relationshipTypeId;
		private string _relationshipTypeDescription;
		private bool? _predefined;
		private int? _usageType;

		[DataObjectField(true, false)]
		[ValviVik.CribMaster.Util.DisplayColumn("Type", 0)]
		public int RelationshipTypeId
		{
			get { return _relationshipTypeId; }
			set
			{
				if (_relationshipTypeId != value)
				{
					OnPropertyChanging("RelationshipTypeId", _relationshipTypeId, "_relationshipTypeId");
					_relationshipTypeId = value;
					OnPropertyChanged("RelationshipTypeId");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Description", 1)]
		public string RelationshipTypeDescription
		{
			get { return _relationshipTypeDescription; }
			set
			{
				if (_relationshipTypeDescription != value)
				{
					OnPropertyChanging("RelationshipTypeDescription", _relationshipTypeDescription, "_relationshipTypeDescription");
					_relationshipTypeDescription = value;
					OnPropertyChanged("RelationshipTypeDescription");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Predefined", 2)]
		public bool? Predefined
		{
			get { return _predefined; }
			set
			{
				if (_predefined != value)
				{
					OnPropertyChanging("Predefined", _predefined, "_predefined");
					_predefined = value;
					OnPropertyChanged("Predefined");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Usage Type", 3)]
		public int? UsageType
		{
			get { return _usageType; }
			set
			{
				if (_usageType != value)
				{
					OnPropertyChanging("UsageType", _usageType, "_usageType");
					_usageType = value;
					OnPropertyChanged("UsageType");
				}
			}
		}

		#endregion

		/// <summary>
		/// Protected so instances are made by the factory methods or the mapper.
		/// </summary>
		protected RelationshipType()
		{
		}

		public override object GetPrimaryKeyValue()
		{
			return _relationshipTypeId;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_relationshipTypeId";
		}

		#region IObjectHelper Members

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_relationshipTypeId":
						return _relationshipTypeId;
					case "_relationshipTypeDescription":
						return _relationshipTypeDescription;
					case "_predefined":
						return _predefined;
					case "_usageType":
						return _usageType;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
				// A database null read while loading leaves the field at its default.
				if (value == null && IsLoading) return;
				switch (memberName)
				{
					case "_relationshipTypeId":
						_relationshipTypeId = (int)value;
						break;
					case "_relationshipTypeDescription":
						_relationshipTypeDescription = (string)value;
						break;
					case "_predefined":
						_predefined = (bool?)value;
						break;
					case "_usageType":
						_usageType = (int?)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<RelationshipType> Members

		public int CompareTo(RelationshipType other)
		{
			return _relationshipTypeId.CompareTo(other._relationshipTypeId);
		}

		#endregion
	}
}
