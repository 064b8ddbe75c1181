/*
 * Holds one work-order location record made of three strings, keyed by WOLocationId. A mapper
 * reads and writes its private fields by name through the IObjectHelper indexer. The public
 * setters compare the old and new value, call OnPropertyChanging, assign the field, then call
 * PropertyHasChanged. The indexer writes fields directly, with no notification. The referential
 * rules link the key to the WO and WOLocationHistory tables, and CompareTo orders records by key.
 */
using System;
using Wilson.ORMapper;
using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data.Properties;
using Csla.Validation;

namespace ValviVik.CribMaster.Data
{
    /*Mapping Information
    Source Table = WOLocation
    
        WOLocationId -> _wOLocationId, key, type: string
        Description -> _description, type: string
        Comments -> _comments, type: string
    */
    [Serializable(), System.ComponentModel.DataObject(true)]
    public class WOLocation : PersistBase<WOLocation>, IObjectHelper, IComparable<WOLocation>
    {

        #region Attributes

        private string _wOLocationId;	//mapped from WOLocationId
        private string _description;	//mapped from Description
        private string _comments;	//mapped from Comments


	    #endregion

        /// <summary>
        /// Declares two related-table rules, each marked DRT_REQUIRED: one on the WOLocationID
        /// column of WO and one on the WOLocationId column of WOLocationHistory. The two column
        /// names differ in case.
        /// </summary>
        private static void AddClassReferentialIntegrityRules()
        {
            IMPLEMENT_RELATEDTABLEEX("WO", "WOLocationID", IntegrityRule.DRT_REQUIRED);
            IMPLEMENT_RELATEDTABLEEX("WOLocationHistory", "WOLocationId", IntegrityRule.DRT_REQUIRED);
        }

        /// <summary>
        /// The override only forwards to the static helper, so the rule declarations live in one
        /// place.
        /// </summary>
        protected override void AddReferentialIntegrityRules()
        {
            WOLocation.AddClassReferentialIntegrityRules();
        }

        #region Business Properties

        /// <summary>
        /// Gets or sets the WOLocationId for identification
        /// </summary>
        /// <remarks>Mapped to: WOLocationId</remarks>
        [DisplayColumn("ID", 0)]
        [System.ComponentModel.DataObjectField(true, false)]
        public string WOLocationId
        {
            get
            {
                return _wOLocationId;
            }
            set
            {
                // Equal values return early, so no change events fire. OnPropertyChanging receives
                // the old value and the field name before the field is overwritten, which is why
                // it must come before the assignment.
                if (_wOLocationId != value)
                {
                    OnPropertyChanging("WOLocationId", _wOLocationId, "_wOLocationId");
                    _wOLocationId = value;

                    PropertyHasChanged("WOLocationId");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Description
        /// </summary>
        /// <remarks>Mapped to: Description</remarks>
        [DisplayColumn("Description", 1)]
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                if (_description != value)
                {
                    OnPropertyChanging("Description", _description, "_description");
                    _description = value;

                    PropertyHasChanged("Description");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Comments
        /// </summary>
        /// <remarks>Mapped to: Comments</remarks>
        [DisplayColumn("Comment", 2)]
        public string Comments
        {
            get
            {
                return _comments;
            }
            set
            {
                if (_comments != value)
                {
                    OnPropertyChanging("Comments", _comments, "_comments");
                    _comments = value;

                    PropertyHasChanged("Comments");
                }
            }
        }


        #endregion

        #region Constructors

        protected WOLocation()
        {
        }

        #endregion

        public override object GetPrimaryKeyValue()
        {
            return _wOLocationId;
        }

        /// <summary>
        /// Returns the field name that the indexer recognises, so it must match the case label
        /// "_wOLocationId" exactly.
        /// </summary>
        protected override string GetPrimaryKeyMember()
        {
            return "_wOLocationId";
        }

        #region IObjectHelper Members

        /// <summary>
        /// Maps private field names to fields. Any other name throws an Exception that names the
        /// missing member.
        /// </summary>
        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_wOLocationId":
                        return this._wOLocationId;
                    case "_description":
                        return this._description;
                    case "_comments":
                        return this._comments;
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // A null that arrives while IsLoading is true leaves the field as it was, so a
                // null column never overwrites the current value during a load. Outside loading, a
                // null is stored. A value that is not a string fails the cast with
                // InvalidCastException.
                if (value == null && this.IsLoading)
                    return;

                switch (memberName)
                {
                    case "_wOLocationId":
                        this._wOLocationId = (string)value;
                        break;
                    case "_description":
                        this._description = (string)value;
                        break;
                    case "_comments":
                        this._comments = (string)value;
                        break;
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }

        #endregion


        #region IComparable<WOLocation> Members

        public int CompareTo(WOLocation other)
        {
            // Uses culture-sensitive string.Compare. A null key sorts before any non-null key and
            // two nulls compare equal, e.g. null against "A" gives a negative result. other itself
            // must not be null, since its field is read directly.
            return string.Compare(this._wOLocationId, other._wOLocationId);
        }

        #endregion

    }
}
