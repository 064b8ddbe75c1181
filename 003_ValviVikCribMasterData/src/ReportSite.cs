/*
 * A mapped data object for one row that links a report to a site. It holds a numeric key, a report
 * id and a site id. The mapper reads and writes the fields by their field-name strings through the
 * IObjectHelper indexer. The property setters route edits through the base class so changes are
 * tracked. A separate registered property carries a deferred-delete flag. Instances sort by their
 * numeric key.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Data.Util;
using Csla;
using Wilson.ORMapper;
using ValviVik.CribMaster.Util;
#pragma warning disable 1591

namespace ValviVik.CribMaster.Data
{
    [Serializable]
    [DataObject(true)]
    public class ReportSite : PersistBase<ReportSite>, IObjectHelper, IComparable<ReportSite>
    {
        /// <summary>
        /// The mapper reaches these fields by their exact names, so renaming one means changing the
        /// matching indexer cases and the key member string too.
        /// </summary>
        private int _reportSiteNo;
        private int _reportId;
        private string _siteID;

        /// <summary>
        /// Unlike the mapped fields, this flag is stored in a registered property rather than a
        /// plain field, and the indexer does not expose it.
        /// </summary>
        public bool DeferredDelete
        {
            get { return GetProperty<bool>(DeferredDeleteProperty); }
            set { SetProperty<bool>(DeferredDeleteProperty, value); }
        }
        [DataObjectField(true, true)]
        public int ReportSiteNo
        {
            get { return _reportSiteNo; }
            set
            {
                
                // Notifications fire only on a real change; OnPropertyChanging receives the old
                // value and the field name before the field is overwritten.
                if ( _reportSiteNo != value)
                {


                    OnPropertyChanging("ReportSiteNo", _reportSiteNo, "_reportSiteNo");
                    _reportSiteNo = value;
                    PropertyHasChanged("ReportSiteNo");

                }
            }
        }
        public int ReportId
        {
            get { return _reportId; }
            set
            {
                
                if ( _reportId != value)
                {

                    OnPropertyChanging("ReportId", _reportId, "_reportId");
                    _reportId = value;
                    PropertyHasChanged("ReportId");

                }
            }
        }
        public string SiteID
        {
            get { return _siteID; }
            set
            {
                
                if ( _siteID != value)
                {

                    OnPropertyChanging("SiteID", _siteID, "_siteID");
                    _siteID = value;
                    PropertyHasChanged("SiteID");

                }
            }
        }

        #region Construction

        protected ReportSite()
        {
        }

        public ReportSite(bool startTracking) : base(startTracking)
        {
        }
        #endregion

		#region Primary key overrides

        /// <summary>
        /// The key value is the int field boxed as an object.
        /// </summary>
        public override object GetPrimaryKeyValue()
        {
            return _reportSiteNo;
        }

        /// <summary>
        /// This string must match the `_reportSiteNo` case in the indexer below.
        /// </summary>
        protected override string GetPrimaryKeyMember()
        {
            return "_reportSiteNo";
        }

		#endregion

		#region IObjectHelper Members

        /// <summary>
        /// Field names are the keys; any name not listed in a case throws on both get and set.
        /// </summary>
        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_reportSiteNo":
                        return _reportSiteNo;
                    case "_reportId":
                        return _reportId;
                    case "_siteID":
                        return _siteID;
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // make sure we should be in here - only mapping should be calling this property
                if (value == null && IsLoading == true)
                    return;

                switch (memberName)
                {
                    case "_reportSiteNo":
                        // Outside loading, a null value reaches this unboxing cast and throws.
                        _reportSiteNo = (int)value;
                        break;
                    case "_reportId":
                        _reportId = (int)value;
                        break;
                    case "_siteID":
                        _siteID = (string)value;
                        break;
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }

		#endregion
		
        #region IComparable<ReportSite> Members

        public int CompareTo(ReportSite other)
        {
            // Orders by key number; for example 3 against 7 gives -1, 7 against 3 gives 1, and
            // equal keys give 0.
            return _reportSiteNo == other._reportSiteNo ? 0 : _reportSiteNo > other._reportSiteNo ? 1 : -1;
        }

        #endregion

        private static PropertyInfo<bool> DeferredDeleteProperty = RegisterProperty<bool>(new PropertyInfo<bool>("DeferredDelete"));

    }
}
