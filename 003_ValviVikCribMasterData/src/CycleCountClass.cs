/*
 * Represents one cycle count class record: its number, identifying text, description, comments and
 * audit stamps, with change notification on each property. The persistence base reads and writes
 * the private fields through the IObjectHelper indexer by field name, and the primary key member
 * names one of those fields. A static cache of classes is built on first use and dropped by
 * OnDatabaseReset when the Base database resets. Validation requires a unique class ID, and
 * referential rules describe how four related tables refer to a class number.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Linq;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.WORMapper;
using Csla.Validation;
using Wilson.ORMapper;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Util;
#endregion

namespace ValviVik.CribMaster.Data
{
    [Serializable]
    [DataObject(true)]
    [DatabaseReset("OnDatabaseReset", "Base")]
    public class CycleCountClass : PersistBase<CycleCountClass>, INameValueBase<int, CycleCountClass>, IObjectHelper, IComparable<CycleCountClass>
    {
        /// <summary>
        /// Shared by all callers. It is null until Cache is first read, and null again after a
        /// database reset.
        /// </summary>
        private static ObjectCache<CycleCountClass, int> _classCache;
        private static void AddClassReferentialIntegrityRules()
        {
            // Each call names a related table, the column in it that holds this class's number,
            // and the rule kind applied to that reference.
            IMPLEMENT_RELATEDTABLEEX("CycleCountSettings", "CycleCountClassNo", IntegrityRule.DRT_DELETEREF);
            IMPLEMENT_RELATEDTABLEEX("Trans", "CycleCountClassNo", IntegrityRule.DRT_NULLIFYREF);
            IMPLEMENT_RELATEDTABLEEX("Inventry", "CycleCountClassNo", IntegrityRule.DRT_REQUIRED);
            IMPLEMENT_RELATEDTABLEEX("Station", "OvrCycleCountClassNo", IntegrityRule.DRT_REQUIRED);
        }

        protected override void AddReferentialIntegrityRules()
        {
            AddClassReferentialIntegrityRules();
        }
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            ValidationRules.AddRule<CycleCountClass>(UniqueName, "CycleCountClassID");
        }
        static public CycleCountClass Create(CycleCountClass from)
        {
          // The clone keeps the source's other values. Its ID, description and comments are
          // blanked, so the copy does not start with the source's ID, which is the field the
          // UniqueName rule checks.
          CycleCountClass newobj = from.CloneForCreate(false);
          newobj.Comments = "";
          newobj.Description = "";
          newobj.CycleCountClassID = "";
          return newobj;
        }

        #region INameValueBase
        public NameValueListBase<int, CycleCountClass>.NameValuePair ToNameValuePair()
        {

            // The key is the class number and the value is this object itself, not a text.
            return new Csla.NameValueListBase<int, CycleCountClass>.NameValuePair(this._cycleCountClassNo, this);
        }
        #endregion

        #region ToString()
        public override string ToString()
        {
            // Returns the class ID, which is null until it is set or loaded.
            return this._cycleCountClassID;
        }
        #endregion

        #region Cache
        public static void OnDatabaseReset(string databaseKey)
        {
            // Named by the DatabaseReset attribute on this class. Dropping the cache makes the
            // next Cache read build a fresh one.
            _classCache = null;
        }
        public static ObjectCache<CycleCountClass, int> Cache
        {
            get
            {
               if (_classCache == null)
               {
                  ObjectCache<CycleCountClass, int> cache = new ObjectCache<CycleCountClass, int>();
                  // The cache is created empty with AutoLoad on. It is reused by every later read
                  // until OnDatabaseReset clears the field.
                  cache.AutoLoad = true;
                  _classCache = cache;
               }
               return _classCache;
            }
        }
        #endregion

        #region WORMapperClass
        [DataObjectField(true, true), ReadOnly(true),
        DisplayColumn("No.", 3)]
        public int CycleCountClassNo
        {
            get { return this._cycleCountClassNo; }
            internal set
            {
               // Every setter here follows this pattern. An equal value raises no events.
               // Otherwise OnPropertyChanging gets the old value and the field name used by the
               // IObjectHelper indexer, then the field is set and OnPropertyChanged is raised.
               // This setter is internal, so only this assembly can change the key.
               if ( this._cycleCountClassNo != value )
               {
                  OnPropertyChanging("CycleCountClassNo", this._cycleCountClassNo, "_cycleCountClassNo");
                  this._cycleCountClassNo = value;
                  OnPropertyChanged("CycleCountClassNo");
               }
            }
        }

        [DisplayColumn("Class", 0)]
        public string CycleCountClassID
        {
            get { return this._cycleCountClassID; }
            set
            {
               if ( this._cycleCountClassID != value )
               {
                  OnPropertyChanging("CycleCountClassID", this._cycleCountClassID, "_cycleCountClassID");
                  this._cycleCountClassID = value;
                  OnPropertyChanged("CycleCountClassID");
               }
            }
        }

        [DisplayColumn("Description", 1)]
        public string Description
        {
            get { return this._description; }
            set
            {
               if ( this._description != value )
               {
                  OnPropertyChanging("Description", this._description, "_description");
                  this._description = value;
                  OnPropertyChanged("Description");
               }
            }
        }

        [DisplayColumn("Comments", 2)]
        public string Comments
        {
            get { return this._comments; }
            set
            {
               if ( this._comments != value )
               {
                  OnPropertyChanging("Comments", this._comments, "_comments");
                  this._comments = value;
                  OnPropertyChanged("Comments");
               }
            }
        }

        [ReadOnly(true)]
        public DateTime? CyclecountclassAdddate
        {
            get { return this._cyclecountclassAdddate; }
            internal set
            {
               if ( this._cyclecountclassAdddate != value )
               {
                  OnPropertyChanging("CyclecountclassAdddate", this._cyclecountclassAdddate, "_cyclecountclassAdddate");
                  this._cyclecountclassAdddate = value;
                   // Milliseconds are stripped after the comparison and before notification, so
                   // listeners see the stripped value. A value that differs only in milliseconds
                   // still raises both events, even if the stored result equals the old one.
                   Utilities.StripMilliseconds(ref this._cyclecountclassAdddate);
                  OnPropertyChanged("CyclecountclassAdddate");
               }
            }
        }

        [ReadOnly(true)]
        public string CyclecountclassAdduid
        {
            get { return this._cyclecountclassAdduid; }
            // Audit fields have internal setters and ReadOnly attributes, so code outside the
            // assembly can only read them.
            internal set
            {
               if ( this._cyclecountclassAdduid != value )
               {
                  OnPropertyChanging("CyclecountclassAdduid", this._cyclecountclassAdduid, "_cyclecountclassAdduid");
                  this._cyclecountclassAdduid = value;
                  OnPropertyChanged("CyclecountclassAdduid");
               }
            }
        }

        [ReadOnly(true)]
        public DateTime? CyclecountclassUpdatedate
        {
            get { return this._cyclecountclassUpdatedate; }
            internal set
            {
               if ( this._cyclecountclassUpdatedate != value )
               {
                  OnPropertyChanging("CyclecountclassUpdatedate", this._cyclecountclassUpdatedate, "_cyclecountclassUpdatedate");
                  this._cyclecountclassUpdatedate = value;
                   Utilities.StripMilliseconds(ref this._cyclecountclassUpdatedate);
                  OnPropertyChanged("CyclecountclassUpdatedate");
               }
            }
        }

        [ReadOnly(true)]
        public string CyclecountclassUpdateuid
        {
            get { return this._cyclecountclassUpdateuid; }
            internal set
            {
               if ( this._cyclecountclassUpdateuid != value )
               {
                  OnPropertyChanging("CyclecountclassUpdateuid", this._cyclecountclassUpdateuid, "_cyclecountclassUpdateuid");
                  this._cyclecountclassUpdateuid = value;
                  OnPropertyChanged("CyclecountclassUpdateuid");
               }
            }
        }

        private int _cycleCountClassNo;
        private string _cycleCountClassID;
        private string _description;
        private string _comments;
        private DateTime? _cyclecountclassAdddate;
        private string _cyclecountclassAdduid;
        private DateTime? _cyclecountclassUpdatedate;
        private string _cyclecountclassUpdateuid;
        #endregion

        #region Constructors

        protected CycleCountClass() { }

        /// <summary>
        /// used for deserialization
        /// </summary>
        public CycleCountClass(bool startTracking)
            : base(startTracking)
        {
        }
        #endregion
        /// <summary>
        /// The returned number and the member name below must refer to the same field; that name
        /// matches a case of the IObjectHelper indexer.
        /// </summary>
        public override object GetPrimaryKeyValue() { return this._cycleCountClassNo; }

        protected override string GetPrimaryKeyMember() { return "_cycleCountClassNo"; }

        #region IObjectHelper
        object IObjectHelper.this[string memberName]
        {
           get
           {
              // Keys are private field names, not property names. An unknown name throws rather
              // than returning null.
              switch ( memberName )
              {
                case "_cycleCountClassNo": return this._cycleCountClassNo;
                case "_cycleCountClassID": return this._cycleCountClassID;
                case "_description": return this._description;
                case "_comments": return this._comments;
                case "_cyclecountclassAdddate": return this._cyclecountclassAdddate;
                case "_cyclecountclassAdduid": return this._cyclecountclassAdduid;
                case "_cyclecountclassUpdatedate": return this._cyclecountclassUpdatedate;
                case "_cyclecountclassUpdateuid": return this._cyclecountclassUpdateuid;
                default: throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
              }
           }
           set
           {
              // A null that arrives while loading is ignored, leaving the field at its previous
              // value. Outside loading, a null for the int number throws on the unboxing cast.
              // Writes here go straight to the fields, skipping change events and millisecond
              // stripping.
              if ( value == null && IsLoading )
                 return;
              switch ( memberName )
              {
                case "_cycleCountClassNo": this._cycleCountClassNo = (int) value; break;
                case "_cycleCountClassID": this._cycleCountClassID = (string) value; break;
                case "_description": this._description = (string) value; break;
                case "_comments": this._comments = (string) value; break;
                case "_cyclecountclassAdddate": this._cyclecountclassAdddate = (DateTime?) value; break;
                case "_cyclecountclassAdduid": this._cyclecountclassAdduid = (string) value; break;
                case "_cyclecountclassUpdatedate": this._cyclecountclassUpdatedate = (DateTime?) value; break;
                case "_cyclecountclassUpdateuid": this._cyclecountclassUpdateuid = (string) value; break;
                default: throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
              }
           }
        }

		#endregion

        #region AuditHistory Related Child

        /// <summary>
        /// Registered once for the type. AuditHistory passes it to GetRelatedChildList to obtain
        /// the related audit rows.
        /// </summary>
        private static readonly PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>> AuditHistoryProperty = RegisterProperty<WORMapperBusinessListBase<TableAuditHistory>>(new PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>>("AuditHistory"));

        /// <summary>
        /// Browsable(false) keeps this list out of property grids and bound column lists.
        /// </summary>
        [Browsable(false), ReadOnly(true)]
        public WORMapperBusinessListBase<TableAuditHistory> AuditHistory
        {
            get
            {
                return GetRelatedChildList(AuditHistoryProperty);
            }
        }
        #endregion

        #region IComparable

        public int CompareTo(CycleCountClass other)
        {
            // Orders by class number, ascending. For numbers 3 and 5 the result is -1, and for 5
            // and 3 it is 1. A null other throws.
            if (CycleCountClassNo == other.CycleCountClassNo)
                return 0;
            if (CycleCountClassNo > other.CycleCountClassNo)
                return 1;

            return -1;
        }
        #endregion
    }
}
