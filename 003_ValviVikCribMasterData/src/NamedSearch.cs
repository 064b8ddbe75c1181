/*
 * Keeps a saved search as a persisted record: its name, search text, a view-pane class id, an
 * employee id and two nullable byte values, keyed by NamedSearchNo. NamedSearchField and
 * NamedSearchTBFilter rows that carry this key are registered as related tables. Each setter
 * raises change notifications only when the value differs. The mapper reads and writes the backing
 * fields by name through the IObjectHelper indexer.
 */
using System;
using System.ComponentModel;
using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Csla.Validation;
using Wilson.ORMapper;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// NamedSearch
	/// </summary>
	[Serializable()]
	[DataObject(true)]
	public class NamedSearch : PersistBase<NamedSearch>, IObjectHelper, IComparable<NamedSearch>
	{
		#region Fields

		/// <summary>
		/// Primary key; GetPrimaryKeyMember and the indexer refer to it by the name
		/// "_namedSearchNo".
		/// </summary>
		private int _namedSearchNo;
		private string _searchName;
		private string _searchText;
		private int _viewPaneClassId;
		private string _employeeID;
		/// <summary>
		/// Both are nullable bytes, so null is kept apart from 0 when read and written through the
		/// indexer.
		/// </summary>
		private byte? _isPublicSearch;
		private byte? _extraSearchCriteria;

		#endregion

		#region Business Methods

		/// <summary>
		/// Registers the referential integrity rules for this class.
		/// See the AddReferentialIntegrityRules method.
		/// </summary>
		private static void AddClassReferentialIntegrityRules()
		{
			// Both related tables are matched on their NamedSearchNo column and get the same rule
			// kind.
			IMPLEMENT_RELATEDTABLEEX("NamedSearchField","NamedSearchNo",IntegrityRule.DRT_DELETEREF);
			IMPLEMENT_RELATEDTABLEEX("NamedSearchTBFilter","NamedSearchNo",IntegrityRule.DRT_DELETEREF);
		}

		/// <summary>
		/// See the AddClassReferentialIntegrityRules method.
		/// </summary>
		protected override void AddReferentialIntegrityRules()
		{
			// Call static method to improve performance of calling the same method over and over again.
			AddClassReferentialIntegrityRules();

		}


        #endregion


		#region Properties

        [ReadOnly(true)]
        [DataObjectField(true,true)]
		public int NamedSearchNo
        {
            get
            {
                return _namedSearchNo;
            }
            // Only code in this assembly can assign the key.
            internal set
            {
                // An unchanged value produces no PropertyChanging/PropertyChanged pair, so the
                // record is not marked as changed.
                if (!(_namedSearchNo == value))
                {
                    // Passes the old value and the backing field name, the same name the indexer
                    // uses as its key.
                    OnPropertyChanging("NamedSearchNo", _namedSearchNo, "_namedSearchNo");
                    _namedSearchNo = value;
                    OnPropertyChanged("NamedSearchNo");
                }
            }
        }


		public string SearchName
        {
            get
            {
                return _searchName;
            }
            set
            {
                if (!(_searchName == value))
                {
                    OnPropertyChanging("SearchName", _searchName, "_searchName");
                    _searchName = value;

                    OnPropertyChanged("SearchName");
                }
            }
        }


		public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                if (!(_searchText == value))
                {
                    OnPropertyChanging("SearchText", _searchText, "_searchText");
                    _searchText = value;

                    OnPropertyChanged("SearchText");
                }
            }
        }


		/// <summary>
		/// A plain int, so it cannot be null; the indexer setter throws if given null outside
		/// loading.
		/// </summary>
		public int ViewPaneClassId
        {
            get
            {
                return _viewPaneClassId;
            }
            set
            {
                if (!(_viewPaneClassId == value))
                {
                    OnPropertyChanging("ViewPaneClassId", _viewPaneClassId, "_viewPaneClassId");
                    _viewPaneClassId = value;

                    OnPropertyChanged("ViewPaneClassId");
                }
            }
        }


		public string EmployeeID
        {
            get
            {
                return _employeeID;
            }
            set
            {
                if (!(_employeeID == value))
                {
                    OnPropertyChanging("EmployeeID", _employeeID, "_employeeID");
                    _employeeID = value;

                    OnPropertyChanged("EmployeeID");
                }
            }
        }


		public byte? IsPublicSearch
        {
            get
            {
                return _isPublicSearch;
            }
            set
            {
                if (!(_isPublicSearch == value))
                {
                    OnPropertyChanging("IsPublicSearch", _isPublicSearch, "_isPublicSearch");
                    _isPublicSearch = value;

                    OnPropertyChanged("IsPublicSearch");
                }
            }
        }


		public byte? ExtraSearchCriteria
        {
            get
            {
                return _extraSearchCriteria;
            }
            set
            {
                if (!(_extraSearchCriteria == value))
                {
                    OnPropertyChanging("ExtraSearchCriteria", _extraSearchCriteria, "_extraSearchCriteria");
                    _extraSearchCriteria = value;

                    OnPropertyChanged("ExtraSearchCriteria");
                }
            }
        }

		#endregion	

        #region Constructors

		/// <summary>
		/// Standard constructor for when the object
		/// has been loaded from the database
		/// </summary>
        protected NamedSearch()
		{}

        /// <summary>
        /// Hands startTracking to the base class; the protected parameterless constructor serves
        /// loading.
        /// </summary>
        public NamedSearch(bool startTracking)
            : base(startTracking)
        { }
        #endregion
			
		#region Primary Key
        /// <summary>
		/// Returns the primary key value
		/// </summary>
		/// <returns></returns>
		public override object GetPrimaryKeyValue()
		{
            return _namedSearchNo;
		}

		/// <summary>
		/// Returns the primary key field name (if available)
		/// </summary>
		/// <returns></returns>
		protected override string GetPrimaryKeyMember()
		{
			// Must match the "_namedSearchNo" case in the indexer below.
			return "_namedSearchNo";
		}
        #endregion

		#region IObjectHelper
		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch(memberName)
				{
					case "_namedSearchNo": return _namedSearchNo;
					case "_searchName": return _searchName;
					case "_searchText": return _searchText;
					case "_viewPaneClassId": return _viewPaneClassId;
					case "_employeeID": return _employeeID;
					case "_isPublicSearch": return _isPublicSearch;
					case "_extraSearchCriteria": return _extraSearchCriteria;
					// Any name not listed throws, so every mapped field needs a case here and in
					// the setter.
					default: throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
				// for non-string fields, setting the value to null
				// means setting it to its default value (e.g. zero).
				// We don't want new instances to be first messed up.
				if (value == null && this.IsLoading) return;

				switch(memberName)
				{
					// Casting null to int or to another value type throws, so only the nullable
					// and string cases accept null once loading is over.
					case "_namedSearchNo": _namedSearchNo = (int)value; break;
					case "_searchName": _searchName = (string)value; break;
					case "_searchText": _searchText = (string)value; break;
					case "_viewPaneClassId": _viewPaneClassId = (int)value; break;
					case "_employeeID": _employeeID = (string)value; break;
					case "_isPublicSearch": _isPublicSearch = (byte?)value; break;
					case "_extraSearchCriteria": _extraSearchCriteria = (byte?)value; break;
					// The setter handles unknown names the same way as the getter: a mapped field
					// without a case throws on load or save.
					default: throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}
        #endregion

        #region non-HBM Not generated by hbm2cs.
		#region IComparable<NamedSearch> Members

		public int CompareTo(NamedSearch other)
		{
			int val;
			// Orders by NamedSearchNo alone, giving -1, 0 or 1; a null other throws
			// NullReferenceException.
			if ( _namedSearchNo == other._namedSearchNo ) 
				val = 0;
			else if ( _namedSearchNo > other._namedSearchNo ) 
				val = 1;
			else 
				val = -1;

			return val;
		}
		#endregion
        #endregion
    }
}
