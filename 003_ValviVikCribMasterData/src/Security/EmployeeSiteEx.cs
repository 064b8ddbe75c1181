/*
 * Represents one node in an employee's site and crib access tree. A row loaded with site and crib
 * fields is reshaped by Init into a generic ID, ParentID and Name node: either a crib under its
 * site or a site under its parent site. The three access flags read and write permissions through
 * the owning EmployeeSiteExList. Init must run before any of them is used, because they go through
 * the list that Init stores. Invalidate lets bound views re-read flags that changed elsewhere.
 */
using System;

using Csla;
using Csla.WORMapper.Util;
using Csla.Core;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data.Security
{
    [Serializable()]
    public class EmployeeSiteEx : TransactionableObject<EmployeeSiteEx>, IActiveRecord
    {
        private static PropertyInfo<string> ParentSiteIDProperty = RegisterProperty(new FieldMappedProperty<string>("ParentSiteID"));
        /// <summary>
        /// SiteID alone is registered with a qualified mapped name, SITEPROFILE.SITEID, rather than
        /// a bare field name.
        /// </summary>
        private static PropertyInfo<string> SiteIDProperty = RegisterProperty(new FieldMappedProperty<string>("SiteID", "SITEPROFILE.SITEID"));
        private static PropertyInfo<string> SiteNameProperty = RegisterProperty(new FieldMappedProperty<string>("SiteName"));        
        private static FieldMappedProperty<int?> CribProperty = RegisterProperty(new FieldMappedProperty<int?>("Crib", "Crib"));
        private static FieldMappedProperty<string> CribNameProperty = RegisterProperty(new FieldMappedProperty<string>("CribName", "Name"));
        private static FieldMappedProperty<string> CribAreaProperty = RegisterProperty(new FieldMappedProperty<string>("CribArea", "CribArea"));

        /// <summary>
        /// ID, ParentID and Name are plain properties rather than field-mapped ones, and Init fills
        /// them from the mapped values.
        /// </summary>
        private static PropertyInfo<string> IDProperty = RegisterProperty(new PropertyInfo<string>("ID"));
        private static PropertyInfo<string> ParentIDProperty = RegisterProperty(new PropertyInfo<string>("ParentID"));
        private static PropertyInfo<string> NameProperty = RegisterProperty(new PropertyInfo<string>("Name"));

        private EmployeeSiteExList _list;

        protected EmployeeSiteEx()
        {
            DisableIEditableObject = true;
        }

        public override string ToString()
        {
            // A crib node prints as, for example, "Crib 5 [S1]", that is, its ID followed by its
            // parent's ID.
            return string.Format("{0} [{1}]", ID, ParentID);
        }

        public string ParentSiteID
        {
            get { return GetProperty(ParentSiteIDProperty); }
            internal set { SetProperty(ParentSiteIDProperty, value); }
        }

        public string SiteID
        {
            get { return GetProperty(SiteIDProperty); }
            internal set { SetProperty(SiteIDProperty, value); }
        }

        public string SiteName
        {
            get { return GetProperty(SiteNameProperty); }
            set { SetProperty(SiteNameProperty, value); }
        }

        public int? Crib
        {
            get { return GetProperty(CribProperty); }
        }

        public string CribName
        {
            get { return GetProperty(CribNameProperty); }            
        }

        public string CribArea
        {
            get { return GetProperty(CribAreaProperty); }
        }

        public string ID
        {
            get { return GetProperty(IDProperty); }
            internal set { SetProperty(IDProperty, value); }
        }

        public string ParentID
        {
            get { return GetProperty(ParentIDProperty); }
            internal set { SetProperty(ParentIDProperty, value); }
        }

        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        internal void Init(EmployeeSiteExList list)
        {
            // A null or zero Crib both count as a site row, since GetValueOrDefault(0) turns null
            // into 0.
            if( Crib.GetValueOrDefault(0) != 0 )
            {                
                // For example, crib 12 at site "S1" becomes ID "Crib 12" with ParentID "S1", so
                // cribs hang beneath their site and their IDs cannot collide with site IDs.
                LoadProperty(IDProperty, "Crib " + Crib.ToString());
                LoadProperty(NameProperty, CribName);
                LoadProperty(ParentIDProperty, SiteID);                                
                LoadProperty(CribAreaProperty, CribArea);                
            }
            else
            {                
                LoadProperty(IDProperty, SiteID);
                LoadProperty(NameProperty, SiteName);
                // A site with no parent site gets its own ID as ParentID, which was loaded on the
                // line above, so it points to itself.
                LoadProperty(ParentIDProperty, string.IsNullOrEmpty(ParentSiteID) ? ID : ParentSiteID);
            }
            // LoadProperty plus MarkOld keep this reshaping from counting as a new or unsaved
            // edit.
            MarkOld();
            _list = list;
        }

        public bool SiteAccessNone
        {
            get 
            { 
                // Only grants assigned directly to this node count here. A Deny or a Default grant
                // both read as no access, but the setter below writes only Deny.
                return _list.GetNodePermission(this, EmployeeSiteExList.GrantType.Deny) == EmployeeSiteExList.PermissionAssignType.fDirect ||
                    _list.GetNodePermission(this, EmployeeSiteExList.GrantType.Default) == EmployeeSiteExList.PermissionAssignType.fDirect;

            }
            set 
            { 
                _list.SetNodePermission(this, EmployeeSiteExList.GrantType.Deny, value);
                OnPropertyChanged("SiteAccessNone");
            }
        }

        public bool SiteAccessPrimary
        {
            get 
            { 
                // Like SiteAccessNone, this checks only for a direct Primary grant on this node,
                // not an inherited one.
                return _list.GetNodePermission(this, EmployeeSiteExList.GrantType.Primary) == EmployeeSiteExList.PermissionAssignType.fDirect;
            }
            set 
            { 
                _list.SetNodePermission(this, EmployeeSiteExList.GrantType.Primary, value);
                OnPropertyChanged("SiteAccessPrimary");
            }
        }

        public bool SiteAccessSecondary
        {
            get 
            { 
                return _list.GetNodePermission(this, EmployeeSiteExList.GrantType.Secondary) == EmployeeSiteExList.PermissionAssignType.fDirect;
            }
            set 
            {
                _list.SetNodePermission(this, EmployeeSiteExList.GrantType.Secondary, value);
                OnPropertyChanged("SiteAccessSecondary");
            }
        }

        public bool IsActiveRecord
        {
            // A node counts as active exactly when it has no direct Deny or Default grant.
            get { return !SiteAccessNone; }
        }

        public void Invalidate()
        {
            // Raises a change for all properties at once, because the access flags live in the
            // list and can change without any setter on this object running.
            OnUnknownPropertyChanged();
        }
    }
}
