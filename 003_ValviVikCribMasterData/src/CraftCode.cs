/*
 * Maps a craft code record (code, description, optional hourly rate and site id) onto a persisted
 * business object, with one static cache of instances keyed by string shared by the whole class.
 * CraftCodeCache creates that cache on first read, and OnDatabaseReset, which the DatabaseReset
 * attribute names, sets it back to null so the next read creates a new one. Property setters raise
 * changing and changed notifications only when the value really differs, while the IObjectHelper
 * indexer reads and writes the same backing fields by field name with no notifications. The code
 * field is the primary key, the sort key for CompareTo and the name in name/value pairs.
 */
using System;
using System.ComponentModel;
using Csla;
using Csla.Data;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;
using Wilson.ORMapper;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// Code table
	/// </summary>
	[Serializable()]
	[DataObject(true)]
    [Permission(PermissionType.Add, "Employee:Edit Employee")]
    [Permission(PermissionType.Edit, "Employee:Edit Employee")]
    [Permission(PermissionType.Delete, "Employee:Edit Employee")]
    [Permission(PermissionType.View, "Employee:View Employee")]
    [DatabaseReset("OnDatabaseReset")]
    public class CraftCode : PersistBase<CraftCode>, INameValueBase<string, CraftCode>, IPrimaryDescription, ISupportCustomFields, IObjectHelper, IComparable<CraftCode>
	{
        protected override void DataPortal_Create()
        {
            base.DataPortal_Create();
        }

		#region Static factory and lookup methods

        /// <summary>
        /// Null until CraftCodeCache is first read, and null again after each OnDatabaseReset.
        /// </summary>
        private static ObjectCache<CraftCode, string> _craftCodeCache;
        public static ObjectCache<CraftCode, string> CraftCodeCache
        {
            get
            {
                if (_craftCodeCache == null)
                {
                    _craftCodeCache = new ObjectCache<CraftCode, string>();
                    // AutoLoad is set before the new cache is returned, so even the first caller
                    // gets it with that setting.
                    _craftCodeCache.AutoLoad = true;                    
                }
                return _craftCodeCache;
            }
        }

        #endregion

		#region Business Properties
        [Browsable(false)]
        public SiteProfile SiteProfile { get { return SiteProfile.Get(this.CraftCodeSiteID); } }
        /// <summary>
        /// A site id with no matching profile gives an empty string instead of a null reference
        /// exception.
        /// </summary>
        public string SiteDescription { get { SiteProfile sp = this.SiteProfile; return sp == null ? string.Empty : sp.SiteDescription; } }

        public NameValueListBase<string, CraftCode>.NameValuePair ToNameValuePair()
        {
            // The code string is the pair's name and this object itself is its value.
            return new NameValueListBase<string, CraftCode>.NameValuePair(_craftCodeMember, this);
        }

        /// <summary>
        /// Each call pairs a table with the column in it that holds this code; WO and WOLabor use
        /// their own column names rather than CraftCode.
        /// </summary>
        private static void AddClassReferentialIntegrityRules()
        {
            CraftCode.IMPLEMENT_RELATEDTABLEEX("EmployeeCraft", "CraftCode", IntegrityRule.DRT_DELETEREF);
            CraftCode.IMPLEMENT_RELATEDTABLEEX("ItemLimit", "CraftCode", IntegrityRule.DRT_DELETEREF);
            CraftCode.IMPLEMENT_RELATEDTABLEEX("WO", "WOCraftCode", IntegrityRule.DRT_DELETEREF);
            CraftCode.IMPLEMENT_RELATEDTABLEEX("WOLabor", "WOLaborCraftCode", IntegrityRule.DRT_DELETEREF);
            CraftCode.IMPLEMENT_RELATEDTABLEEX("Task", "CraftCode", IntegrityRule.DRT_DELETEREF);
            CraftCode.IMPLEMENT_RELATEDTABLEEX("ItemLimitGrpLimit", "CraftCode", IntegrityRule.DRT_DELETEREF);
        }

        /// <summary>
        /// The instance override only forwards to the static method, so the table list lives in one
        /// place.
        /// </summary>
        protected override void AddReferentialIntegrityRules()
        {
            AddClassReferentialIntegrityRules();
        }
        #endregion
 
        #region Instance Properties

        [Browsable(false)]
        public string PrimaryDescription { get { return CraftDescription; } }

        /// <summary>
        /// Called after database reconnect/login
        /// will free cache and cause new cache objects to be pulled for subsequent get calls
        /// </summary>
        public static void OnDatabaseReset(string databaseKey)
        {
            _craftCodeCache = null;
        }

		#endregion

		#region Table Fields

		/// <summary>
		/// Backing field for the primary key; DataObjectField(true, false) marks it as key but not
		/// identity for data binding.
		/// </summary>
		private string _craftCodeMember;
        [DataObjectField(true, false)]
		[DisplayColumn("Code", 0)]
		public string CraftCodeMember
		{
			get { return _craftCodeMember; }

			set
			{
				if(_craftCodeMember != value)
				{
					// The old value and the backing field name are passed along; that name matches
					// the case labels in the indexer and GetPrimaryKeyMember.
					OnPropertyChanging("CraftCodeMember", _craftCodeMember, "_craftCodeMember");
					_craftCodeMember = value;
					OnPropertyChanged("CraftCodeMember");
				}
			}
		}


		private string _craftDescription;
		[DisplayColumn("Description", 1)]
		public string CraftDescription
		{
			get { return _craftDescription; }

			set
			{
				if(_craftDescription != value)
				{
					OnPropertyChanging("CraftDescription", _craftDescription, "_craftDescription");
					_craftDescription = value;
					OnPropertyChanged("CraftDescription");
				}
			}
		}

		private decimal? _craftHourlyRate;
		[DisplayColumn("Rate", 2)]
		public decimal? CraftHourlyRate
		{
			get { return _craftHourlyRate; }

			set
			{
				// Nullable comparison: null to null raises nothing, and null to 0 counts as a
				// change.
				if(_craftHourlyRate != value)
				{
					OnPropertyChanging("CraftHourlyRate", _craftHourlyRate, "_craftHourlyRate");
					_craftHourlyRate = value;
					OnPropertyChanged("CraftHourlyRate");
				}
			}
		}

		private string _craftCodeSiteID;
		[DisplayColumn("Site ID", 3)]
		public string CraftCodeSiteID
		{
			get { return _craftCodeSiteID; }

			set
			{
				if(_craftCodeSiteID != value)
				{
					OnPropertyChanging("CraftCodeSiteID", _craftCodeSiteID, "_craftCodeSiteID");
					_craftCodeSiteID = value;
					OnPropertyChanged("CraftCodeSiteID");
				}
			}
		}
   
  		#endregion

		#region Constructors

		protected CraftCode()
		{
			// Prevent direct creation
		}

		#endregion

        public override object GetPrimaryKeyValue()
        {
			return _craftCodeMember;
		}

        protected override string GetPrimaryKeyMember()
        {
			// This is a field name, not a property name, so it must match the indexer's case
			// labels exactly.
			return "_craftCodeMember";
        }

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_craftCodeMember": return _craftCodeMember;
					case "_craftDescription": return _craftDescription;
					case "_craftHourlyRate": return _craftHourlyRate;
					case "_craftCodeSiteID": return _craftCodeSiteID;
				}
				// Names other than these four are passed on to the base handler instead of failing
				// here.
				return IObjectHelperUnknownGet(memberName);
			}
			set
			{
				// During loading a null value is skipped, so the field keeps its current value
				// instead of being set to null.
				if (value == null && IsLoading)
					return;
				switch (memberName)
				{
					case "_craftCodeMember": _craftCodeMember = (string) value; return;
					case "_craftDescription": _craftDescription = (string) value; return;
					// An unboxing cast: the value must be a boxed decimal or null, and any other
					// boxed numeric type throws InvalidCastException.
					case "_craftHourlyRate": _craftHourlyRate = (decimal?) value; return;
					case "_craftCodeSiteID": _craftCodeSiteID = (string) value; return;
				}
				IObjectHelperUnknownSet(memberName, value);
			}
		}

        #region "IComparable" Implementations
	        public int CompareTo(CraftCode other)
	        {
		        // Orders by code only with culture-aware string.Compare; a null code sorts before
		        // any other code, and other must not be null.
		        return string.Compare(_craftCodeMember, other._craftCodeMember);
	        }
        #endregion
    }
}
