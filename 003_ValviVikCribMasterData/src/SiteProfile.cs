/*
 * Holds one site profile record and the shared machinery around it: change-tracked field
 * properties, a process-wide SiteProfileCache behind the static lookups (Get, DefaultSiteProfile,
 * the crib helpers), validation rules, referential-integrity registrations and lazily loaded
 * related lists. The cache is built on first access, cleared after any save or delete, and dropped
 * with the cached site number when the database is reset. Every property setter passes a private
 * field name to OnPropertyChanging; the IObjectHelper indexer maps the same names back to the
 * fields. Update writes or removes an attached UserOverride before the base row so the stored
 * override number matches. The DEFAULT record is shielded in validation, Delete, RenameReferences
 * and the delete-constraint check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Csla;
using Csla.Validation;
using CommonRules = Csla.Validation.CommonRules;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using ValviVik.CribMaster.Data.Util;
using System.Runtime.Serialization;
using System.Reflection;
using Wilson.ORMapper;
using Csla.WORMapper;
using Csla.WORMapper.Validation;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Options;
using ValviVik.CribMaster.Data.DW;
using ValviVik.CribMaster.Data.Properties;

namespace ValviVik.CribMaster.Data
{
  #region " Data Collection "
  /// <summary>
  /// Business object for a site profile record.
  /// </summary>
  [Serializable]
  [DatabaseReset("OnDatabaseReset", "", ResetPriority.Low)]
  [PermissionAttribute(PermissionType.View, "Crib:View Crib")]
  [DataObject]
  [DataContract]
  [PermissionAttribute(PermissionType.Add, "Crib:Edit Site Profile")]
  [PermissionAttribute(PermissionType.Delete, "Crib:Edit Site Profile")]
  [PermissionAttribute(PermissionType.Edit, "Crib:Edit Site Profile")]
  public class SiteProfile : PersistBase<SiteProfile> ,
    ISupportCustomFields , 
    INameValueBase<string, SiteProfile>,
    IPrimaryDescription,
    ICheckDeleteConstraint ,
    ISiteIDContext ,
    IActiveRecord ,
    IUserOverride ,
    ISettingsTemplate ,
    IObjectHelper ,
    IComparable<SiteProfile>

  {

    #region "Static variables"
    /// <summary>
    /// Key of the built-in site record that may be neither renamed nor deleted; also used as the
    /// fallback site ID and as the data-warehouse lookup key.
    /// </summary>
    public const string DEFAULTID = "DEFAULT";
    #endregion
    /// <summary>
    /// Cached data-warehouse site number shared by all instances; -1 means not yet worked out, and
    /// OnDatabaseReset sets it back to -1 so it is worked out again.
    /// </summary>
    private static int _siteNo = -1;

    /// <summary>
    /// Optional hook run with true after a new site profile has saved itself; when it is null, no
    /// check runs after an insert.
    /// </summary>
    public static Func<bool, int> CheckSiteCountProxy;

    #region " Fields "

    /// <summary>
    /// Description lookups for the employee, vendor and parent-site names; each is created on the
    /// first read of its name property and then reused.
    /// </summary>
    private LightWeightDescription<EMPLOYEE> _buyerDescription;
    private LightWeightDescription<EMPLOYEE> _poApproverDescription;
    private LightWeightDescription<VENDOR> _VendorName;
    private LightWeightDescription<SiteProfile> _parentSiteDescription;

    /// <summary>
    /// Backing fields for the data properties; the IObjectHelper indexer and OnPropertyChanging
    /// refer to them by these exact names.
    /// </summary>
    private string _siteID;
    private string _siteDescription;
    private string _siteBuyerID;
    private string _sitePOComment;
    private string _siteShipping;
    private string _siteBillTo1;
    private string _siteBillTo2;
    private string _siteBillTo3;
    private string _siteBillTo4;
    private string _siteShipTo1;
    private string _siteShipTo2;
    private string _siteShipTo3;
    private string _siteShipTo4;
    private string _sitePhone;
    private string _siteFaxPhone;
    private string _siteCompanyName;
    private string _siteName;
    private string _recoveryVendorNumber;
    private string _nextRecoveryBillNumber;
    private int? _siteOvrAutoPurchaseDays;
    private byte? _sitePOApprovalOption;
    private string _sitePOApproverID;
    private string _sitePOEMailAddress;
    private int? _siteWebLicenseCount;
    private string _sitePrefix;
    private string _siteGroupID;
    private bool? _siteInactive;
    private string _siteDefaultLocale;
    private byte? _siteCribAccessOption;
    private string _parentSiteID;
    private string _siteOvrBroadcastMsg;
    private string _siteTimeZoneID;
    private int? _siteUserOverrideNo;
    private int? _siteSettingsTemplateNo;
    private byte? _barCodeMappingOption;
    private string _defaultTheme;
    private decimal? _latitude;
    private decimal? _longitude;

    #endregion

    /// <summary>
    /// Protected, so instances are not constructed directly from outside the class hierarchy.
    /// </summary>
    protected SiteProfile()
    {
    }

    #region " Public Methods - Static "

    /// <summary>
    /// Works out the number once and keeps it in _siteNo. With the EnableDataWarehouse option off
    /// (false when the setting is absent) the result is 0. With it on, the warehouse site row
    /// matching SITEID DEFAULT and the default site's SiteName is read; its SiteNo is used, or 0
    /// when no row matches or the query throws. When DefaultSiteProfile is null, _siteNo stays -1,
    /// so the call returns -1 and tries again on the next call.
    /// </summary>
    public static int GetCurrentSiteNo()
    {
      if (_siteNo == -1)
      {
        if (GlobalSettingsCache.Get("Options", "EnableDataWarehouse", false))
        {
          var site = DefaultSiteProfile;
          if (site != null)
          {
            DW.SiteProfile dsite = null;
            try
            {
              // Both the SITEID and SITENAME columns must match. Renaming the default site's
              // SiteName after the number is cached does not change the cached result until a
              // database reset.
              dsite = DW.SiteProfile.GetFirst("SITEID={0} AND SITENAME={1}", "SITEID", DEFAULTID, site.SiteName);
              if (dsite != null)
                _siteNo = dsite.SiteNo;
              else
                _siteNo = 0;
            }
            catch (Exception)
            {
              // A failed query is cached as 0 just like a missing row, so later calls do not query
              // again.
              _siteNo = 0;
            }
          }
        }
        else
          _siteNo = 0;
      }
      return _siteNo;
    }

    #endregion

    #region " Business Methods "

    /// <summary>
    /// Reads the buyer's employee name through the key held in _siteBuyerID, so the result follows
    /// SiteBuyerID without any separate refresh.
    /// </summary>
    [DisplayColumn("Buyer Name", 3)]
    public string BuyerName
    {
      get
      {
        if (_buyerDescription == null)
          _buyerDescription =
            new LightWeightDescription<EMPLOYEE>("Name");

        return _buyerDescription.GetDescription(_siteBuyerID);          
      }
    }

    /// <summary>
    /// Same lookup as BuyerName, keyed by SitePOApproverID instead.
    /// </summary>
    public string POApproverName
    {
      get
      {
        if (_poApproverDescription == null)
          _poApproverDescription =
            new LightWeightDescription<EMPLOYEE>("Name");

        return _poApproverDescription.GetDescription(_sitePOApproverID);
      }
    }

    /// <summary>
    /// Text form of SiteOvrAutoPurchaseDays: VENDOR helpers turn the stored int into a list string
    /// and parse an incoming string back. The setter goes through the SiteOvrAutoPurchaseDays
    /// property, so change tracking still runs.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public string OvrAutoPurchaseDaysList
    {
      get { return VENDOR.GetAutoPurchaseDaysList(SiteOvrAutoPurchaseDays); }
      set { SiteOvrAutoPurchaseDays = VENDOR.GetAutoPurchaseDays(value); }
    }

    /// <summary>
    /// Vendor name for RecoveryVendorNumber, read through a lookup object built on first use.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public string RecoveryVendorName
    {
      get
      {
        if (_VendorName == null)
          _VendorName = new LightWeightDescription<VENDOR>("VendorName");
        return _VendorName.GetDescription(RecoveryVendorNumber);
      }
    }

    #region " User Overrides "

    /// <summary>
    /// Registered dependency property that links the UserOverride child object to the
    /// SiteUserOverrideNo key.
    /// </summary>
    static private DependencyPropertyInfo<UserOverride, int?> UserOverrideObjectProperty =
  (DependencyPropertyInfo<UserOverride, int?>)RegisterProperty(new DependencyPropertyInfo<UserOverride, int?>("UserOverrideObject"));

    [System.ComponentModel.Browsable(false)]
    public UserOverride UserOverrideObject
    {
      // The getter resolves the object from the current SiteUserOverrideNo. The setter reports the
      // key of the assigned object through newKeyValue and stores it, keeping the object and the
      // key column in step.
      get { return GetDependencyProperty<UserOverride, int?>(UserOverrideObjectProperty, SiteUserOverrideNo); }
      set
      {
        int? newKeyValue;
        SetDependencyProperty<UserOverride, int?>(UserOverrideObjectProperty, value, out newKeyValue);
        SiteUserOverrideNo = newKeyValue;
      }
    }

    /// <summary>
    /// True only when a nonzero override number is set, the object resolves, and it is not marked
    /// for deferred delete. A null number counts as 0, so it gives false.
    /// </summary>
    public bool IsUserOverride
    {
      get
      {
        return
          SiteUserOverrideNo.GetValueOrDefault() != 0 &&
          UserOverrideObject != null &&
          !UserOverrideObject.DeferredDelete;
      }
      set
      {
        // Does nothing when the requested state already holds, so no change notification is raised
        // for a no-op.
        if (value != IsUserOverride)
        {
          // Turning the override on reuses an object marked for deletion by clearing its
          // DeferredDelete flag, or creates a new child object when none resolves.
          if (value)
          {
            if (UserOverrideObject == null)
              UserOverrideObject = UserOverride.CreateChild();
            else
              UserOverrideObject.DeferredDelete = false;
          }
          else
          {
            // Turning it off only flags the object. The actual removal happens in Update, which
            // calls DeleteNoReferences and clears SiteUserOverrideNo.
            if (UserOverrideObject != null)
              UserOverrideObject.DeferredDelete = true;
          }
          // Raised under the IsUserOverride name, because SiteUserOverrideNo changes only when an
          // object is created or the save runs.
          PropertyHasChanged("IsUserOverride");
        }
      }
    }

    /// <summary>
    /// Returns the override entries only while IsUserOverride holds; otherwise returns a fresh
    /// empty list, so callers never receive null.
    /// </summary>
    public System.Collections.Generic.IList<UserOverride.UserOverrrideEntry> GetBindableList()
    {
      if (IsUserOverride)
        return UserOverrideObject.GetBindableList();

      // Created with capacity 0 because the list is only returned empty.
      return new System.Collections.Generic.List<UserOverride.UserOverrrideEntry>(0);
    }

    /// <summary>
    /// The public overload always includes the site's overrides.
    /// </summary>
    public ValviVik.CribMaster.Data.Util.UserTableInfoList GetUserTableInfo() { return GetUserTableInfo(true); }
    /// <summary>
    /// Without overrides, or with IncludeOverrides false, the shared UserTableInfoList.GlobalList
    /// is returned as is.
    /// </summary>
    internal ValviVik.CribMaster.Data.Util.UserTableInfoList GetUserTableInfo(bool IncludeOverrides)
    {
      ValviVik.CribMaster.Data.Util.UserTableInfoList retList = UserTableInfoList.GlobalList;
      if (IncludeOverrides && IsUserOverride)
      {
        // The overrides are applied to the result of Clone, not to GlobalList itself, so other
        // sites keep reading the unmodified global list.
        retList = retList.Clone();
        UserOverride.ApplyOverrides(UserOverrideObject.GetBindableList(), retList);
      }
      return retList;
    }

    #endregion

    /// <summary>
    /// Name of the parent site, read from SiteProfile records by _parentSiteID; the lookup object
    /// is built on first use.
    /// </summary>
    public string ParentSiteName
    {
      get
      {
        if ( _parentSiteDescription == null )
          _parentSiteDescription =
            new LightWeightDescription<SiteProfile>("SiteName");

        return _parentSiteDescription.GetDescription(_parentSiteID);            
      }
    }

    #region "static properties"
    /// <summary>
    /// Created on first read of SiteProfileCache and set back to null by OnDatabaseReset, so the
    /// next read builds a new cache.
    /// </summary>
    static private ValviVik.CribMaster.Data.Util.SiteProfileCache _siteProfileCache;
    /// <summary>
    /// Enables read only, managed caching and lookup by .Key property of Site Profile objects.
    /// </summary>
    static public ValviVik.CribMaster.Data.Util.SiteProfileCache SiteProfileCache
    {
      // The null check and assignment are not locked, so concurrent first reads can each build a
      // cache instance.
      get
      {
        if ( _siteProfileCache == null )
        {
          _siteProfileCache = new ValviVik.CribMaster.Data.Util.SiteProfileCache();
        }
        return _siteProfileCache;
      }
    }

    /// <summary>
    /// The DEFAULT record served from the cache; GetCurrentSiteNo relies on it and treats null as
    /// not ready.
    /// </summary>
    static public SiteProfile DefaultSiteProfile
    {
      get { return SiteProfileCache.ReadCache(DEFAULTID); }
    }

    /// <summary>
    /// Takes the site ID from the cached crib, falling back to DEFAULTID when crib number nCrib is
    /// not cached.
    /// </summary>
    static public string GetSiteIDForCrib(int nCrib)
    {
      var crib = Data.Crib.GetCachedCrib(nCrib);
      if (crib != null)
        return crib.SiteID;
      return DEFAULTID;
    }

    /// <summary>
    /// Unlike GetSiteIDForCrib, this returns null, not the default site, when the crib is not
    /// cached.
    /// </summary>
    static public SiteProfile GetSiteProfileForCrib(int nCrib)
    {
      var crib = Data.Crib.GetCachedCrib(nCrib);
      if (crib != null)
        return SiteProfileCache.ReadCache(crib.SiteID);
      return null;
    }
    #endregion

    #region " Static Methods "

    /// <summary>
    /// Given the SiteID, return a cached object, expected to be read-only.
    /// </summary>
    static public SiteProfile Get(object o)
    {
      // A null key gives null without touching the cache. Other keys are converted with ToString,
      // so Get("MAIN") and a boxed string key read the same entry.
      if (o == null)
        return null;
      return SiteProfileCache.ReadCache(o.ToString());
    }

    /// <summary>
    /// Served by the shared cache, which is cleared after each save or delete of a site profile.
    /// </summary>
    static public IList<SiteProfile> GetCachedList()
    {
      return SiteProfileCache.GetList();
    }

    /// <summary>
    /// Runs after this object's own row is saved. The site-count hook fires only for inserts,
    /// detected by IsNew still being true at this point.
    /// </summary>
    protected override void OnSelfSaved(TransactionContext transaction)
    {
      base.OnSelfSaved(transaction);

      if (IsNew)
      {
        if ( CheckSiteCountProxy != null )
        {
         CheckSiteCountProxy(true);
        }

      }

    }

    #endregion " Static Methods "

    /// <summary>
    /// Any save may change cached values or keys, so the whole cache is dropped and rebuilt on the
    /// next static lookup.
    /// </summary>
    protected override void OnSaved(TransactionContext transaction)
    {
      base.OnSaved(transaction);
      SiteProfileCache.ClearCache();
    }

    /// <summary>
    /// A deleted site must disappear from Get and GetCachedList, so the cache is cleared here as
    /// well.
    /// </summary>
    protected override void OnDeleted(TransactionContext transaction)
    {
      base.OnDeleted(transaction);
      SiteProfileCache.ClearCache();
    }

    /// <summary>
    /// Handles a missing key reported for the UserOverride relationship. The unsaved UserOverride
    /// held by this object may own that key before it reaches the database.
    /// </summary>
    protected override bool OnMissingForeignKey(ReferentialIntegrityRule rule, object key)
    {
      // Only rules whose primary type is UserOverride get the special case; every other rule goes
      // straight to the base handling.
      if (rule.PrimaryType == typeof(UserOverride))
      {
        // FieldExists is checked first so the getter does not load the child object just to answer
        // this question.
        if (FieldManager.FieldExists(UserOverrideObjectProperty))
        {
          UserOverride uo = UserOverrideObject;

          // The key is accepted only when it equals the number of the attached object and that
          // object is still new. Any other key falls through to the base check.
          if (uo != null && uo.IsNew &&
            object.Equals(uo.UserOverrideNo, key))
            return true;
        }
      }
      return base.OnMissingForeignKey(rule, key);
    }

    /// <summary>
    /// Writes the attached UserOverride before the base row, because the row stores
    /// SiteUserOverrideNo and that number must reflect the override's final state.
    /// </summary>
    public override void Update(TransactionContext transaction)
    {
      // When the override property was never touched, nothing is loaded and only the base update
      // runs.
      if (FieldManager.FieldExists(UserOverrideObjectProperty))
      {
        UserOverride uo = UserOverrideObject;

        if (uo != null && uo.IsDirty)
        {
          // Presence of a UserOverride object without an
          // overriden date is not enough reason to deleted
          // the UserOverride when this destination object
          // is removed. So do special processing to ensure
          // cleanup happens only when the destination is
          // actually deleted.
          if (uo.IsDeleted || uo.DeferredDelete)
          {
            // An override removed or flagged through IsUserOverride is deleted here, and both the
            // key and the loaded object are cleared, so base.Update saves a null reference.
            uo.DeleteNoReferences(transaction);
            SiteUserOverrideNo = null;
            LoadProperty(UserOverrideObjectProperty, null);
          }
          else if (uo.IsNew)
          {
            // A new override is saved first so it receives its number. The assertion expects a
            // positive value, and that value is then copied into SiteUserOverrideNo ahead of the
            // base row.
            uo.Update(transaction);
            System.Diagnostics.Debug.Assert(uo.UserOverrideNo > 0);
            SiteUserOverrideNo = uo.UserOverrideNo;
          }
        }
      }

      // Runs last so the row is written with the override number set above.
      base.Update(transaction);
    }

    #endregion "Business Methods"

    #region "Factory Methods"

    /// <summary>
    /// Pairs the site ID as key with this object as value for name/value list use.
    /// </summary>
    public NameValueListBase<string, SiteProfile>.NameValuePair ToNameValuePair()
    {
      return new NameValueListBase<string, SiteProfile>.NameValuePair(_siteID, this);
    }

    #endregion

    #region " Referential Integrity "


    /**************************** REFERENTIAL INTEGRITY RULES ***************************/
    /* The following static function is used to set up the referential Integrity rules */
    /* from secondary tables to this table.  The tables that should be scanned for the  */
    /* child records are hardcoded in this function.  One statement per child table.    */

    private static void AddClassReferentialIntegrityRules()
    {
      // Each call registers one related table and the column in it that holds this site's ID, with
      // its integrity flags combined by bitwise OR. Crib, CraftCode, SecAuditHistory and
      // ItemLimitGrp carry DRT_REQUIRED alone.
      SiteProfile.IMPLEMENT_RELATEDTABLEEX("Crib", "SiteID",
         IntegrityRule.DRT_REQUIRED);

      SiteProfile.IMPLEMENT_RELATEDTABLEEX("PO", "SiteID",
        IntegrityRule.DRT_NULLIFYREF);

      SiteProfile.IMPLEMENT_RELATEDTABLEEX("Employee", "EmployeeSiteID",
      IntegrityRule.DRT_REQUIRED |
      IntegrityRule.DRT_NULLIFYREF);

      SiteProfile.IMPLEMENT_RELATEDTABLEEX("User1", "UserSiteID",
        IntegrityRule.DRT_REQUIRED |
        IntegrityRule.DRT_NULLIFYREF);

      SiteProfile.IMPLEMENT_RELATEDTABLEEX("User2", "UserSiteID",
        IntegrityRule.DRT_REQUIRED |
        IntegrityRule.DRT_NULLIFYREF);

      SiteProfile.IMPLEMENT_RELATEDTABLEEX("User3", "UserSiteID",
        IntegrityRule.DRT_REQUIRED |
        IntegrityRule.DRT_NULLIFYREF);

      SiteProfile.IMPLEMENT_RELATEDTABLEEX("User4", "UserSiteID",
        IntegrityRule.DRT_REQUIRED |
        IntegrityRule.DRT_NULLIFYREF);

      SiteProfile.IMPLEMENT_RELATEDTABLEEX("User5", "UserSiteID",
        IntegrityRule.DRT_REQUIRED |
        IntegrityRule.DRT_NULLIFYREF);

      SiteProfile.IMPLEMENT_RELATEDTABLEEX("User6", "UserSiteID",
        IntegrityRule.DRT_REQUIRED |
        IntegrityRule.DRT_NULLIFYREF);

      SiteProfile.IMPLEMENT_RELATEDTABLEEX("RecoveryBill", "RecBillSiteID",
        IntegrityRule.DRT_REQUIRED |
        IntegrityRule.DRT_NULLIFYREF);

      SiteProfile.IMPLEMENT_RELATEDTABLEEX("BlanketPO", "BlanketPOSiteID",
        IntegrityRule.DRT_REQUIRED |
        IntegrityRule.DRT_NULLIFYREF);

      // Child sites refer back through ParentSiteID, so a site profile is itself registered as a
      // related table of site profiles.
      SiteProfile.IMPLEMENT_RELATEDTABLEEX("SiteProfile", "ParentSiteID",
        IntegrityRule.DRT_REQUIRED |
        IntegrityRule.DRT_NULLIFYREF);

      // BarCodeMapping pairs DRT_DELETEREF with DRT_NULLIFYREF, while EmployeeSite, ATRSettings
      // and ReportSite carry DRT_DELETEREF alone.
      SiteProfile.IMPLEMENT_RELATEDTABLEEX("BarCodeMapping", "SiteID",
        IntegrityRule.DRT_DELETEREF |
        IntegrityRule.DRT_NULLIFYREF);

      SiteProfile.IMPLEMENT_RELATEDTABLEEX("EmployeeSite", "SiteID",
        IntegrityRule.DRT_DELETEREF );

      SiteProfile.IMPLEMENT_RELATEDTABLEEX("ATRSettings", "SiteID",
        IntegrityRule.DRT_DELETEREF);

      SiteProfile.IMPLEMENT_RELATEDTABLEEX("ReportSite", "SiteID",
        IntegrityRule.DRT_DELETEREF);

      SiteProfile.IMPLEMENT_RELATEDTABLEEX("CraftCode", "CraftCodeSiteID",
       IntegrityRule.DRT_REQUIRED);

      SiteProfile.IMPLEMENT_RELATEDTABLEEX("SecAuditHistory", "SiteID",
       IntegrityRule.DRT_REQUIRED);

      SiteProfile.IMPLEMENT_RELATEDTABLEEX("ItemLimitGrp", "SiteID",
        IntegrityRule.DRT_REQUIRED);

      // ToolBag carries DRT_NULLIFYREF alone, like PO.
      SiteProfile.IMPLEMENT_RELATEDTABLEEX("ToolBag", "SiteID",
        IntegrityRule.DRT_NULLIFYREF);

    }

    /// <summary>
    /// The base class asks for the rules through this override; the list itself is kept in the
    /// static method above.
    /// </summary>
    protected override void AddReferentialIntegrityRules()
    {
      SiteProfile.AddClassReferentialIntegrityRules();
    } //AddReferentialIntegrityRules

    #endregion

    #region "Data Access"

    protected override void AddBusinessRules()
    {
      base.AddBusinessRules();

      // Renaming the DEFAULT record is blocked here during validation. RenameReferences and Delete
      // repeat the guard by throwing.
      ValidationRules.AddRule<SiteProfile>(CannotRenameDefaultSite,
        "SiteID");
      
      {
        // The NullableMinValue rule with a minimum of 0 rejects negative web license counts.
        var args = new CommonRules.MinValueRuleArgs<int>("SiteWebLicenseCount", 0);
        ValidationRules.AddRule(CustomRules.NullableMinValue<int>, args);
      }

      // Rejects a site that is its own parent, a parent that itself has a parent, and a site that
      // has children being given a parent.
      ValidationRules.AddRule<SiteProfile>(
        ValidateParentSiteID,
        "ParentSiteID");

      // Listed as dependent so the parent rule runs again when SiteID changes, since the rule
      // compares the two values.
      ValidationRules.AddDependentProperty("SiteID", "ParentSiteID");

      // A non-empty time zone ID must name a time zone known to the system.
      ValidationRules.AddRule<SiteProfile>(
        ValidateTimeZone,
        "SiteTimeZoneID");

      ValidationRules.AddRule(CustomRules.ValidateEMailAddress, 
        "SitePOEMailAddress");
    }

    /// <summary>
    /// Existing records only: IsDirtyField reports the field's earlier value in dv. Example: a
    /// loaded row with SiteID DEFAULT changed to MAIN gives prevval DEFAULT, so the rule fails with
    /// the system-record message. Changing MAIN to DEFAULT passes, because only the earlier value
    /// is tested.
    /// </summary>
    protected static bool CannotRenameDefaultSite(SiteProfile target, RuleArgs e)
    {
      bool ret = true;
      
      // A new record has no stored ID to protect, so it always passes.
      if ( !target.IsNew )
      {
        object dv;
        if ( target.IsDirtyField("_siteID", out dv))
        {
          string prevval = dv as string;

          // The comparison is case-sensitive; an earlier value of default passes.
          if (!string.IsNullOrEmpty(prevval) && prevval.Equals(DEFAULTID))
          {
            e.Description = string.Format(Resource.IDS_MSG_SYSTEMRECORD, prevval);
            ret = false;    
          }
        }
      }

      return ret;
    }

    /// <summary>
    /// An empty or null ParentSiteID means a top-level site and passes. The checks below allow only
    /// one level: a parent must have no parent, and a child must have no children.
    /// </summary>
    protected static bool ValidateParentSiteID(SiteProfile target, RuleArgs e)
    {
      bool ret = true;
      if ( !string.IsNullOrEmpty(target.ParentSiteID) )
      {
        // Compared with string.Equals, so case matters; MAIN as the parent of main is not treated
        // as self-parenting.
        if (string.Equals(target.SiteID, target.ParentSiteID))
        {
          e.Description = string.Format(Resource.IDS_MSG_CANNOTBEOWNPARENT,
            target.ParentSiteID);
          ret = false;
        }
        else
        { 
          // The parent is read from the shared cache, so a parent that is not in the cache gives
          // no result and the depth check passes.
          var parentRec = SiteProfileCache.ReadCache(target.ParentSiteID);
          // Fails when the chosen parent already has a parent. Example: A's parent is B, and B's
          // parent is C, so assigning B is refused.
          if ( parentRec != null &&
            !string.IsNullOrEmpty(parentRec.ParentSiteID))
          {
            e.Description = string.Format(Resource.IDS_MSG_SITEPARENTDEPTH, 
              target.ParentSiteID
              );
            ret = false;
          }

          // If this site has child sites, it cannot be
          // the child of an existing site.
          int ccount = SiteProfile.Count("PARENTSITEID={0}", target.SiteID);
          // This check runs even after the parent-depth failure. When both fail, this message is
          // the one left in e.Description because it is assigned last.
          if ( ccount > 0 )
          {
            e.Description = string.Format(Resource.IDS_MSG_SITECHILDDEPTH,
              target.SiteID, ccount);
            ret = false;
          }
        }
      }
      return ret;
    }

    /// <summary>
    /// An empty time zone ID passes. Otherwise FindSystemTimeZoneById decides, and an ID the system
    /// does not know, such as Nowhere Time, fails the rule.
    /// </summary>
    protected static bool ValidateTimeZone(SiteProfile target, RuleArgs e)
    {
      bool ret = true;
      if ( !string.IsNullOrEmpty(target.SiteTimeZoneID) )
      {
        TimeZoneInfo tz = null;
        // FindSystemTimeZoneById throws for unknown or invalid IDs instead of returning null. The
        // exception is swallowed so that tz stays null, which drives the message below.
        try
        {
          tz = TimeZoneInfo.FindSystemTimeZoneById(target.SiteTimeZoneID);
        }
        catch(Exception)
        {
        }

        if ( tz == null )
        {
          e.Description = string.Format(Resource.IDS_MSG_INVALIDTIMEZONE,
            target.SiteTimeZoneID);
          ret = false;
        }

      }
      return ret;
    }

    /// <summary>
    /// Throws before any delete work begins when this is the DEFAULT record, so neither the row nor
    /// its related records are touched.
    /// </summary>
    public override void Delete(TransactionContext transaction)
    {
      // SiteID is dereferenced directly, so this guard assumes a non-null ID.
      if ( SiteID.Equals(DEFAULTID))
        throw new InvalidOperationException(
          string.Format( Resource.IDS_MSG_SYSTEMRECORD, SiteID ));

      base.Delete(transaction);
    }

    /// <summary>
    /// Runs with the old key after an ID change. Changing the ID away from DEFAULT throws here,
    /// even if the validation rule was bypassed.
    /// </summary>
    public override void RenameReferences(TransactionContext transaction, object previousKeyValue)
    {
      if (object.Equals(previousKeyValue, DEFAULTID))
        throw new InvalidOperationException(
          string.Format(Resource.IDS_MSG_SYSTEMRECORD, previousKeyValue));

      
      base.RenameReferences(transaction, previousKeyValue);
    }

    /// <summary>
    /// Returns the raw site ID, so the text shown for the object follows SiteID and is null for an
    /// unset ID.
    /// </summary>
    public override string ToString()
    {
      return _siteID;
    }

    /// <summary>
    /// The site ID string is the primary key; GetPrimaryKeyMember names its backing field for the
    /// base class.
    /// </summary>
    public override object GetPrimaryKeyValue()
    {
      return _siteID;
    }

    /// <summary>
    /// Must match a case in the IObjectHelper indexer and the field name passed to
    /// OnPropertyChanging for SiteID.
    /// </summary>
    protected override string GetPrimaryKeyMember()
    {
      return "_siteID";
    }

    #region " Reset Callback Handler "

    /// <summary>
    /// Named by the DatabaseReset attribute on the class. Clears both lazily built statics so the
    /// next GetCurrentSiteNo and SiteProfileCache reads rebuild them from the new database.
    /// </summary>
    static public void OnDatabaseReset(string databaseKey)
    {
      _siteNo = -1;
      _siteProfileCache = null;
    }

    #endregion "Reset Callback Handler "

    #endregion //Data Access

    #region " IPrimaryDescription Interface "

    /// <summary>
    /// The description field is what other code sees as this record's primary description, not the
    /// site name.
    /// </summary>
    string IPrimaryDescription.PrimaryDescription
    {
      get { return SiteDescription; }
    }

    #endregion //IPrimaryDescription Interface

    #region " ICheckDeleteConstraint Interface "

    /// <summary>
    /// Reports the same DEFAULT guard as Delete as a result and message, so callers can check
    /// before deleting without catching an exception.
    /// </summary>
    bool ICheckDeleteConstraint.CanDeleteObject(out string message)
    {
      bool canB;
      if (this.SiteID.Equals(DEFAULTID))
      {
        canB = false;
        message = string.Format(Resource.IDS_MSG_SYSTEMRECORD, SiteID);
      }
      else
      {
        canB = true;
        message = string.Empty;
      }
      return canB;
    }

    #endregion //ICheckDeleteConstraint Interface

    #region "ISiteID Interface"
    /// <summary>
    /// Provides the site context for ISiteIDContext users; it is the same value as SiteID.
    /// </summary>
    public string GetSiteID()
    {
      return this.SiteID;
    }
    #endregion

    #region IActiveRecord Members

    /// <summary>
    /// A null SiteInactive counts as active; only an explicit true marks the record inactive.
    /// </summary>
    bool IActiveRecord.IsActiveRecord
    {
      get { return !SiteInactive.GetValueOrDefault(false); }
    }

    #endregion

    #region "ISettingsTemplate Members"

    /// <summary>
    /// Forwards to SiteSettingsTemplateNo, so setting it raises that property's change
    /// notifications and marks that field dirty.
    /// </summary>
    public int? SettingsTemplateNo
    {
      get
      {
        return this.SiteSettingsTemplateNo;
      }
      set
      {
        this.SiteSettingsTemplateNo = value;
      }
    }

    /// <summary>
    /// Stamps this site's ID onto a settings record so the record belongs to the site.
    /// </summary>
    void ISettingsTemplate.AttachOption(ATRSettings value)
    {
      value.SiteID = this.SiteID;
    }
    #endregion

    #region " Child Lists "

    /// <summary>
    /// Registered child properties holding the option values and barcode mappings, each loaded on
    /// first read.
    /// </summary>
    private static PropertyInfo<OptionValueList> OptionValueListProperty =
      RegisterProperty(new PropertyInfo<OptionValueList>("OptionValueList"));

    private static PropertyInfo<WORMapperBusinessListBase<BarCodeMapping>> BarCodeMappingListProperty =
      RegisterProperty(new PropertyInfo<WORMapperBusinessListBase<BarCodeMapping>>("BarCodeMappingList"));

    public OptionValueList OptionValueList
    {
      get
      {
        // Loads when the field was never created or holds null. Once it is loaded, later changes
        // to SiteID or SiteSettingsTemplateNo do not reload it.
        if (!FieldManager.FieldExists(OptionValueListProperty) ||
          ReadProperty(OptionValueListProperty) == null)
        {
          // The option list is built from both the site ID and the settings template number.
          var options = Options.OptionValueList.GetOptionListForSite(SiteID, SiteSettingsTemplateNo);
          LoadProperty(OptionValueListProperty, options);
        }
        return GetProperty(OptionValueListProperty);
      }
    }

    [System.ComponentModel.Browsable(false)]
    public WORMapperBusinessListBase<BarCodeMapping> BarCodeMappingList
    {
      get
      {
        // Loaded by SiteID on first read and cast to the base list type that the registered
        // property declares.
        if (!FieldManager.FieldExists(BarCodeMappingListProperty) ||
          ReadProperty(BarCodeMappingListProperty) == null)
          LoadProperty(BarCodeMappingListProperty,
            (WORMapperBusinessListBase<BarCodeMapping>)ValviVik.CribMaster.Data.Util.BarCodeMappingList.GetList(SiteID));
        return GetProperty(BarCodeMappingListProperty);
      }
    }

    #endregion

    #region " Data Properties "

    /// <summary>
    /// Pattern shared by every data property below: a setter that receives the current value does
    /// nothing. Otherwise it calls OnPropertyChanging with the old value and the backing field name
    /// before assigning, then OnPropertyChanged.
    /// </summary>
    [DataObjectField(true, false)]
    [DataMember]
    [DisplayColumn("ID", 0)]
    public string SiteID
    {
      get { return _siteID; }
      set
      {
        if (_siteID != value)
        {
          // Passing _siteID here is what lets CannotRenameDefaultSite later get the earlier value
          // back through IsDirtyField.
          OnPropertyChanging("SiteID", _siteID, "_siteID");
          _siteID = value;
          OnPropertyChanged("SiteID");
        }
      }
    }

    /// <summary>
    /// The value exposed as the record's primary description.
    /// </summary>
    [DisplayColumn("Description", 1)]
    [DataMember]
    public string SiteDescription
    {
      get { return _siteDescription; }
      set
      {
        if (_siteDescription != value)
        {
          OnPropertyChanging("SiteDescription", _siteDescription, "_siteDescription");
          _siteDescription = value;
          OnPropertyChanged("SiteDescription");
        }
      }
    }

    [DataMember]
    [DisplayColumn("Buyer", 2)]
    public string SiteBuyerID
    {
      get { return _siteBuyerID; }
      set
      {
        if (_siteBuyerID != value)
        {
          OnPropertyChanging("SiteBuyerID", _siteBuyerID, "_siteBuyerID");
          _siteBuyerID = value;
          OnPropertyChanged("SiteBuyerID");
        }
      }
    }

    [DisplayColumn("PO Notes", 4)]
    [DataMember]
    public string SitePOComment
    {
      get { return _sitePOComment; }
      set
      {
        if (_sitePOComment != value)
        {
          OnPropertyChanging("SitePOComment", _sitePOComment, "_sitePOComment");
          _sitePOComment = value;
          OnPropertyChanged("SitePOComment");
        }
      }
    }

    [DataMember]
    public string SiteShipping
    {
      get { return _siteShipping; }
      set
      {
        if (_siteShipping != value)
        {
          OnPropertyChanging("SiteShipping", _siteShipping, "_siteShipping");
          _siteShipping = value;
          OnPropertyChanged("SiteShipping");
        }
      }
    }

    [DataMember]
    public string SiteBillTo1
    {
      get { return _siteBillTo1; }
      set
      {
        if (_siteBillTo1 != value)
        {
          OnPropertyChanging("SiteBillTo1", _siteBillTo1, "_siteBillTo1");
          _siteBillTo1 = value;
          OnPropertyChanged("SiteBillTo1");
        }
      }
    }

    [DataMember]
    public string SiteBillTo2
    {
      get { return _siteBillTo2; }
      set
      {
        if (_siteBillTo2 != value)
        {
          OnPropertyChanging("SiteBillTo2", _siteBillTo2, "_siteBillTo2");
          _siteBillTo2 = value;
          OnPropertyChanged("SiteBillTo2");
        }
      }
    }

    [DataMember]
    public string SiteBillTo3
    {
      get { return _siteBillTo3; }
      set
      {
        if (_siteBillTo3 != value)
        {
          OnPropertyChanging("SiteBillTo3", _siteBillTo3, "_siteBillTo3");
          _siteBillTo3 = value;
          OnPropertyChanged("SiteBillTo3");
        }
      }
    }

    [DataMember]
    public string SiteBillTo4
    {
      get { return _siteBillTo4; }
      set
      {
        if (_siteBillTo4 != value)
        {
          OnPropertyChanging("SiteBillTo4", _siteBillTo4, "_siteBillTo4");
          _siteBillTo4 = value;
          OnPropertyChanged("SiteBillTo4");
        }
      }
    }

    [DataMember]
    public string SiteShipTo1
    {
      get { return _siteShipTo1; }
      set
      {
        if (_siteShipTo1 != value)
        {
          OnPropertyChanging("SiteShipTo1", _siteShipTo1, "_siteShipTo1");
          _siteShipTo1 = value;
          OnPropertyChanged("SiteShipTo1");
        }
      }
    }

    [DataMember]
    public string SiteShipTo2
    {
      get { return _siteShipTo2; }
      set
      {
        if (_siteShipTo2 != value)
        {
          OnPropertyChanging("SiteShipTo2", _siteShipTo2, "_siteShipTo2");
          _siteShipTo2 = value;
          OnPropertyChanged("SiteShipTo2");
        }
      }
    }

    [DataMember]
    public string SiteShipTo3
    {
      get { return _siteShipTo3; }
      set
      {
        if (_siteShipTo3 != value)
        {
          OnPropertyChanging("SiteShipTo3", _siteShipTo3, "_siteShipTo3");
          _siteShipTo3 = value;
          OnPropertyChanged("SiteShipTo3");
        }
      }
    }

    [DataMember]
    public string SiteShipTo4
    {
      get { return _siteShipTo4; }
      set
      {
        if (_siteShipTo4 != value)
        {
          OnPropertyChanging("SiteShipTo4", _siteShipTo4, "_siteShipTo4");
          _siteShipTo4 = value;
          OnPropertyChanged("SiteShipTo4");
        }
      }
    }

    [DataMember]
    [DisplayColumn("Phone", -1)]
    public string SitePhone
    {
      get { return _sitePhone; }
      set
      {
        if (_sitePhone != value)
        {
          OnPropertyChanging("SitePhone", _sitePhone, "_sitePhone");
          _sitePhone = value;
          OnPropertyChanged("SitePhone");
        }
      }
    }

    [DataMember]
    public string SiteFaxPhone
    {
      get { return _siteFaxPhone; }
      set
      {
        if (_siteFaxPhone != value)
        {
          OnPropertyChanging("SiteFaxPhone", _siteFaxPhone, "_siteFaxPhone");
          _siteFaxPhone = value;
          OnPropertyChanged("SiteFaxPhone");
        }
      }
    }

    [DataMember]
    public string SiteCompanyName
    {
      get { return _siteCompanyName; }
      set
      {
        if (_siteCompanyName != value)
        {
          OnPropertyChanging("SiteCompanyName", _siteCompanyName, "_siteCompanyName");
          _siteCompanyName = value;
          OnPropertyChanged("SiteCompanyName");
        }
      }
    }

    [DisplayColumn("Site Name", 5)]
    [DataMember]
    public string SiteName
    {
      get { return _siteName; }
      set
      {
        if (_siteName != value)
        {
          OnPropertyChanging("SiteName", _siteName, "_siteName");
          _siteName = value;
          OnPropertyChanged("SiteName");
        }
      }
    }

    [DataMember]
    public string RecoveryVendorNumber
    {
      get { return _recoveryVendorNumber; }
      set
      {
        if (_recoveryVendorNumber != value)
        {
          OnPropertyChanging("RecoveryVendorNumber", _recoveryVendorNumber, "_recoveryVendorNumber");
          _recoveryVendorNumber = value;
          OnPropertyChanged("RecoveryVendorNumber");
        }
      }
    }

    [DataMember]
    public string NextRecoveryBillNumber
    {
      get { return _nextRecoveryBillNumber; }
      set
      {
        if (_nextRecoveryBillNumber != value)
        {
          OnPropertyChanging("NextRecoveryBillNumber", _nextRecoveryBillNumber, "_nextRecoveryBillNumber");
          _nextRecoveryBillNumber = value;
          OnPropertyChanged("NextRecoveryBillNumber");
        }
      }
    }

    /// <summary>
    /// Stored form behind OvrAutoPurchaseDaysList, which converts it to and from text.
    /// </summary>
    [DataMember]
    public int? SiteOvrAutoPurchaseDays
    {
      get { return _siteOvrAutoPurchaseDays; }
      set
      {
        if (_siteOvrAutoPurchaseDays != value)
        {
          OnPropertyChanging("SiteOvrAutoPurchaseDays", _siteOvrAutoPurchaseDays, "_siteOvrAutoPurchaseDays");
          _siteOvrAutoPurchaseDays = value;
          OnPropertyChanged("SiteOvrAutoPurchaseDays");
        }
      }
    }

    [DataMember]
    public byte? SitePOApprovalOption
    {
      get { return _sitePOApprovalOption; }
      set
      {
        if (_sitePOApprovalOption != value)
        {
          OnPropertyChanging("SitePOApprovalOption", _sitePOApprovalOption, "_sitePOApprovalOption");
          _sitePOApprovalOption = value;
          OnPropertyChanged("SitePOApprovalOption");
        }
      }
    }

    [DataMember]
    public string SitePOApproverID
    {
      get { return _sitePOApproverID; }
      set
      {
        if (_sitePOApproverID != value)
        {
          OnPropertyChanging("SitePOApproverID", _sitePOApproverID, "_sitePOApproverID");
          _sitePOApproverID = value;
          OnPropertyChanged("SitePOApproverID");
        }
      }
    }

    [DataMember]
    public string SitePOEMailAddress
    {
      get { return _sitePOEMailAddress; }
      set
      {
        if (_sitePOEMailAddress != value)
        {
          OnPropertyChanging("SitePOEMailAddress", _sitePOEMailAddress, "_sitePOEMailAddress");
          _sitePOEMailAddress = value;
          OnPropertyChanged("SitePOEMailAddress");
        }
      }
    }

    /// <summary>
    /// Validated by the NullableMinValue rule added in AddBusinessRules, with a minimum of 0.
    /// </summary>
    [DataMember]
    public int? SiteWebLicenseCount
    {
      get { return _siteWebLicenseCount; }
      set
      {
        if (_siteWebLicenseCount != value)
        {
          OnPropertyChanging("SiteWebLicenseCount", _siteWebLicenseCount, "_siteWebLicenseCount");
          _siteWebLicenseCount = value;
          OnPropertyChanged("SiteWebLicenseCount");
        }
      }
    }

    [DataMember]
    [DisplayColumn("Prefix", -1)]
    public string SitePrefix
    {
      get { return _sitePrefix; }
      set
      {
        if (_sitePrefix != value)
        {
          OnPropertyChanging("SitePrefix", _sitePrefix, "_sitePrefix");
          _sitePrefix = value;
          OnPropertyChanged("SitePrefix");
        }
      }
    }

    [DisplayColumn("Group ID", -1)]
    [DataMember]
    public string SiteGroupID
    {
      get { return _siteGroupID; }
      set
      {
        if (_siteGroupID != value)
        {
          OnPropertyChanging("SiteGroupID", _siteGroupID, "_siteGroupID");
          _siteGroupID = value;
          OnPropertyChanged("SiteGroupID");
        }
      }
    }

    /// <summary>
    /// Read by IsActiveRecord, where null counts as active.
    /// </summary>
    [DataMember]
    [DisplayColumn("Inactive", 6)]
    public bool? SiteInactive
    {
      get { return _siteInactive; }
      set
      {
        if (_siteInactive != value)
        {
          OnPropertyChanging("SiteInactive", _siteInactive, "_siteInactive");
          _siteInactive = value;
          OnPropertyChanged("SiteInactive");
        }
      }
    }

    [DataMember]
    [DisplayColumn("Language", -1)]
    public string SiteDefaultLocale
    {
      get { return _siteDefaultLocale; }
      set
      {
        if (_siteDefaultLocale != value)
        {
          OnPropertyChanging("SiteDefaultLocale", _siteDefaultLocale, "_siteDefaultLocale");
          _siteDefaultLocale = value;
          OnPropertyChanged("SiteDefaultLocale");
        }
      }
    }

    [DataMember]
    public byte? SiteCribAccessOption
    {
      get { return _siteCribAccessOption; }
      set
      {
        if (_siteCribAccessOption != value)
        {
          OnPropertyChanging("SiteCribAccessOption", _siteCribAccessOption, "_siteCribAccessOption");
          _siteCribAccessOption = value;
          OnPropertyChanged("SiteCribAccessOption");
        }
      }
    }

    /// <summary>
    /// Checked by ValidateParentSiteID; this rule runs again whenever SiteID changes too.
    /// </summary>
    [DisplayColumn("Parent Site", -1)]
    [DataMember]
    public string ParentSiteID
    {
      get { return _parentSiteID; }
      set
      {
        if (_parentSiteID != value)
        {
          OnPropertyChanging("ParentSiteID", _parentSiteID, "_parentSiteID");
          _parentSiteID = value;
          OnPropertyChanged("ParentSiteID");
        }
      }
    }

    [DataMember]
    public string SiteOvrBroadcastMsg
    {
      get { return _siteOvrBroadcastMsg; }
      set
      {
        if (_siteOvrBroadcastMsg != value)
        {
          OnPropertyChanging("SiteOvrBroadcastMsg", _siteOvrBroadcastMsg, "_siteOvrBroadcastMsg");
          _siteOvrBroadcastMsg = value;
          OnPropertyChanged("SiteOvrBroadcastMsg");
        }
      }
    }

    [DisplayColumn("Time Zone", -1)]
    [DataMember]
    public string SiteTimeZoneID
    {
      get { return _siteTimeZoneID; }
      set
      {
        if (_siteTimeZoneID != value)
        {
          OnPropertyChanging("SiteTimeZoneID", _siteTimeZoneID, "_siteTimeZoneID");
          _siteTimeZoneID = value;
          OnPropertyChanged("SiteTimeZoneID");
        }
      }
    }

    /// <summary>
    /// Key of the attached UserOverride. Update sets it after saving a new override and clears it
    /// after deleting one.
    /// </summary>
    [DataMember]
    public int? SiteUserOverrideNo
    {
      get { return _siteUserOverrideNo; }
      set
      {
        if (_siteUserOverrideNo != value)
        {
          OnPropertyChanging("SiteUserOverrideNo", _siteUserOverrideNo, "_siteUserOverrideNo");
          _siteUserOverrideNo = value;
          OnPropertyChanged("SiteUserOverrideNo");
        }
      }
    }

    /// <summary>
    /// Also used to build OptionValueList, and mirrored by SettingsTemplateNo.
    /// </summary>
    [DataMember]
    public int? SiteSettingsTemplateNo
    {
      get { return _siteSettingsTemplateNo; }
      set
      {
        if (_siteSettingsTemplateNo != value)
        {
          OnPropertyChanging("SiteSettingsTemplateNo", _siteSettingsTemplateNo, "_siteSettingsTemplateNo");
          _siteSettingsTemplateNo = value;
          OnPropertyChanged("SiteSettingsTemplateNo");
        }
      }
    }

    [DataMember]
    public byte? BarCodeMappingOption
    {
      get { return _barCodeMappingOption; }
      set
      {
        if (_barCodeMappingOption != value)
        {
          OnPropertyChanging("BarCodeMappingOption", _barCodeMappingOption, "_barCodeMappingOption");
          _barCodeMappingOption = value;
          OnPropertyChanged("BarCodeMappingOption");
        }
      }
    }

    /// <summary>
    /// Unlike the properties above, DefaultTheme, Latitude and Longitude carry no DataMember
    /// attribute, so DataContract serialization leaves them out.
    /// </summary>
    public string DefaultTheme
    {
      get { return _defaultTheme; }
      set
      {
        if (_defaultTheme != value)
        {
          OnPropertyChanging("DefaultTheme", _defaultTheme, "_defaultTheme");
          _defaultTheme = value;
          OnPropertyChanged("DefaultTheme");
        }
      }
    }

    public decimal? Latitude
    {
      get { return _latitude; }
      set
      {
        if (_latitude != value)
        {
          OnPropertyChanging("Latitude", _latitude, "_latitude");
          _latitude = value;
          OnPropertyChanged("Latitude");
        }
      }
    }

    public decimal? Longitude
    {
      get { return _longitude; }
      set
      {
        if (_longitude != value)
        {
          OnPropertyChanging("Longitude", _longitude, "_longitude");
          _longitude = value;
          OnPropertyChanged("Longitude");
        }
      }
    }

    #endregion

    #region " IObjectHelper Interface "

    /// <summary>
    /// Reads and writes backing fields by their private names, the names used by
    /// OnPropertyChanging, IsDirtyField and GetPrimaryKeyMember. Renaming a field requires updating
    /// its case in both the getter and the setter.
    /// </summary>
    object IObjectHelper.this[string memberName]
    {
      get
      {
        switch (memberName)
        {
          case "_siteID": return _siteID;
          case "_siteDescription": return _siteDescription;
          case "_siteBuyerID": return _siteBuyerID;
          case "_sitePOComment": return _sitePOComment;
          case "_siteShipping": return _siteShipping;
          case "_siteBillTo1": return _siteBillTo1;
          case "_siteBillTo2": return _siteBillTo2;
          case "_siteBillTo3": return _siteBillTo3;
          case "_siteBillTo4": return _siteBillTo4;
          case "_siteShipTo1": return _siteShipTo1;
          case "_siteShipTo2": return _siteShipTo2;
          case "_siteShipTo3": return _siteShipTo3;
          case "_siteShipTo4": return _siteShipTo4;
          case "_sitePhone": return _sitePhone;
          case "_siteFaxPhone": return _siteFaxPhone;
          case "_siteCompanyName": return _siteCompanyName;
          case "_siteName": return _siteName;
          case "_recoveryVendorNumber": return _recoveryVendorNumber;
          case "_nextRecoveryBillNumber": return _nextRecoveryBillNumber;
          case "_siteOvrAutoPurchaseDays": return _siteOvrAutoPurchaseDays;
          case "_sitePOApprovalOption": return _sitePOApprovalOption;
          case "_sitePOApproverID": return _sitePOApproverID;
          case "_sitePOEMailAddress": return _sitePOEMailAddress;
          case "_siteWebLicenseCount": return _siteWebLicenseCount;
          case "_sitePrefix": return _sitePrefix;
          case "_siteGroupID": return _siteGroupID;
          case "_siteInactive": return _siteInactive;
          case "_siteDefaultLocale": return _siteDefaultLocale;
          case "_siteCribAccessOption": return _siteCribAccessOption;
          case "_parentSiteID": return _parentSiteID;
          case "_siteOvrBroadcastMsg": return _siteOvrBroadcastMsg;
          case "_siteTimeZoneID": return _siteTimeZoneID;
          case "_siteUserOverrideNo": return _siteUserOverrideNo;
          case "_siteSettingsTemplateNo": return _siteSettingsTemplateNo;
          case "_barCodeMappingOption": return _barCodeMappingOption;
          case "_defaultTheme": return _defaultTheme;
          case "_latitude": return _latitude;
          case "_longitude": return _longitude;
          // Any name not listed is passed to the base helper instead of failing here.
          default: return IObjectHelperUnknownGet(memberName);
        }
      }
      set
      {
        // During loading a null value is skipped, so the field keeps whatever it already holds.
        if (value == null && IsLoading)
          return;

        // Each case casts to the field's exact type. A value of another type, such as a boxed long
        // for an int? field, throws InvalidCastException.
        switch (memberName)
        {
          case "_siteID": _siteID = (string)value; break;
          case "_siteDescription": _siteDescription = (string)value; break;
          case "_siteBuyerID": _siteBuyerID = (string)value; break;
          case "_sitePOComment": _sitePOComment = (string)value; break;
          case "_siteShipping": _siteShipping = (string)value; break;
          case "_siteBillTo1": _siteBillTo1 = (string)value; break;
          case "_siteBillTo2": _siteBillTo2 = (string)value; break;
          case "_siteBillTo3": _siteBillTo3 = (string)value; break;
          case "_siteBillTo4": _siteBillTo4 = (string)value; break;
          case "_siteShipTo1": _siteShipTo1 = (string)value; break;
          case "_siteShipTo2": _siteShipTo2 = (string)value; break;
          case "_siteShipTo3": _siteShipTo3 = (string)value; break;
          case "_siteShipTo4": _siteShipTo4 = (string)value; break;
          case "_sitePhone": _sitePhone = (string)value; break;
          case "_siteFaxPhone": _siteFaxPhone = (string)value; break;
          case "_siteCompanyName": _siteCompanyName = (string)value; break;
          case "_siteName": _siteName = (string)value; break;
          case "_recoveryVendorNumber": _recoveryVendorNumber = (string)value; break;
          case "_nextRecoveryBillNumber": _nextRecoveryBillNumber = (string)value; break;
          // Nullable casts accept null outside loading and store it as no value.
          case "_siteOvrAutoPurchaseDays": _siteOvrAutoPurchaseDays = (int?)value; break;
          case "_sitePOApprovalOption": _sitePOApprovalOption = (byte?)value; break;
          case "_sitePOApproverID": _sitePOApproverID = (string)value; break;
          case "_sitePOEMailAddress": _sitePOEMailAddress = (string)value; break;
          case "_siteWebLicenseCount": _siteWebLicenseCount = (int?)value; break;
          case "_sitePrefix": _sitePrefix = (string)value; break;
          case "_siteGroupID": _siteGroupID = (string)value; break;
          case "_siteInactive": _siteInactive = (bool?)value; break;
          case "_siteDefaultLocale": _siteDefaultLocale = (string)value; break;
          case "_siteCribAccessOption": _siteCribAccessOption = (byte?)value; break;
          case "_parentSiteID": _parentSiteID = (string)value; break;
          case "_siteOvrBroadcastMsg": _siteOvrBroadcastMsg = (string)value; break;
          case "_siteTimeZoneID": _siteTimeZoneID = (string)value; break;
          case "_siteUserOverrideNo": _siteUserOverrideNo = (int?)value; break;
          case "_siteSettingsTemplateNo": _siteSettingsTemplateNo = (int?)value; break;
          case "_barCodeMappingOption": _barCodeMappingOption = (byte?)value; break;
          case "_defaultTheme": _defaultTheme = (string)value; break;
          case "_latitude": _latitude = (decimal?)value; break;
          case "_longitude": _longitude = (decimal?)value; break;
          // Unknown names go to the base setter, mirroring the getter's default case.
          default: IObjectHelperUnknownSet(memberName, value); break;
        }
      }
    }

    #endregion

    #region IComparable<SiteProfile> Members

    /// <summary>
    /// Orders sites by site ID only, using string.Compare's culture-sensitive rules, with a null ID
    /// sorting before any other.
    /// </summary>
    public int CompareTo(SiteProfile other)
    {
      return string.Compare(_siteID, other._siteID);
    }

    #endregion

  }
  #endregion " Data Collection "
}
