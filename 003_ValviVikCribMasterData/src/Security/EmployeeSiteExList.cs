using System;
using System.Data;
using Csla;
using Csla.Data;
using Csla.Core;
using Csla.WORMapper;
using Csla.WORMapper.Util;

// Csla.Security namespace is only needed if there are user validation rules
// Enables the LoadProperty method using the PropertyInfo class
using Csla.Security;

namespace ValviVik.CribMaster.Data.Security
{
  #region EmployeeSiteExList
  /// <summary>
  /// <c>EmployeeSiteExList</c> is the <c>BusinessListBase</c> representation of a collection of <c><see cref="EmployeeSiteEx" /></c> ojbects.
  /// It is a hierarchical representation similar to what appears in our SecurityModuleMain.
  /// </summary>
  [Serializable()]
  public class EmployeeSiteExList : EditableRootListBase<EmployeeSiteEx>
  {
    /// <summary>
    /// Provides an additional filter that is appended to the query when the list is loaded.
    /// </summary>
    public static Func<SQLFilterBuilder> FilterProvider = null;

    /// <summary>
    /// Appends the filter provided in FilterProvider
    /// </summary>
    public static void AppendFilter(SQLFilterBuilder filter)
    {
      // With no provider set, the query is left unfiltered. The provider's filter is joined with
      // AND.
      if (FilterProvider != null)
        filter.AppendWhereSQL("AND", FilterProvider());
    }

    /// <summary>
    /// Pertains to the SitePermissionEventArgs
    /// </summary>
    [Flags]
    public enum PermissionAssignType
    {
      /// <summary>
      /// No permission to assign.
      /// </summary>
      fNone = 0,
      /// <summary>
      /// Direct assignment
      /// </summary>
      fDirect = 1,
      /// <summary>
      /// Indirect, inherited by parent.
      /// </summary>
      fInherit = 2
    }

    /// <summary>
    /// We may have different sets of data to associate with the Site and the Employee
    /// </summary>
    [Flags]
    public enum GrantType
    {
      /// <summary>
      /// This would mean that what we're trying to get is what Sites are in the list.
      /// </summary>
      Default = 0,
      /// <summary>
      /// Deny (3) has the bits of Primary and Secondary together, so a flag test for either of
      /// those also matches Deny.
      /// </summary>
      Primary = 1,
      Secondary = 2,
      Deny = 3
    }

    /// <summary>
    /// This is the event that must be raised in the application to determine what permission should be associated with a particular set of objects.
    /// </summary>
    /// <param name="sender">Should be this</param>
    /// <param name="e">an instance of SitePermissionEventArgs associated with the node in the process of being walked and with the GrantType</param>
    public delegate void GetNodePermissionEventHandler(object sender, SitePermissionEventArgs e);
    public class SitePermissionEventArgs : System.EventArgs
    {
      /// <summary>
      /// Interlockedly set by the event once it understands the node and the grant type.  Therefore it can point to a specific control to set.
      /// </summary>
      private PermissionAssignType _type = PermissionAssignType.fNone;
      public PermissionAssignType AssignType { get { return _type; } set { _type = value; } }
      public readonly GrantType GrantType;
      public readonly EmployeeSiteEx NodeObject;
      internal SitePermissionEventArgs(EmployeeSiteEx obj, GrantType grantType)
      {
        NodeObject = obj;
        GrantType = grantType;
      }
    }

    public event GetNodePermissionEventHandler GetNodePermissionEvent;
    public event GetNodePermissionEventHandler SetNodePermissionEvent;

    /// <summary>
    /// This is where we raise the event to find out the permission associated with a particular node.
    /// </summary>
    /// <param name="node"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    internal PermissionAssignType GetNodePermission(EmployeeSiteEx node, GrantType type)
    {
      // With no subscriber, every node reads as having no permission.
      if (GetNodePermissionEvent == null)
        return PermissionAssignType.fNone;
      else
      {
        SitePermissionEventArgs args = new SitePermissionEventArgs(node, type);
        // All handlers share one args object. The value returned is whatever AssignType holds
        // after the last handler runs.
        GetNodePermissionEvent(this, args);
        return args.AssignType;
      }
    }

    internal void SetNodePermission(EmployeeSiteEx node, GrantType type, bool bPermit)
    {
      // With no subscriber, the change is dropped without notice.
      if (SetNodePermissionEvent != null)
      {
        // A permit is sent as fDirect and a refusal as fNone. This path never sends fInherit.
        SitePermissionEventArgs args = new SitePermissionEventArgs(node, type) { AssignType = bPermit ? PermissionAssignType.fDirect : PermissionAssignType.fNone };
        SetNodePermissionEvent(this, args);
      }
    }

    public static EmployeeSiteExList GetList()
    {
      return DataPortal.Fetch<EmployeeSiteExList>((object)null);
    }

    protected override void DataPortal_Fetch(object criteria)
    {
      Load();
    }

    /// <summary>
    /// Loads the sites and their cribs, inserting a site node ahead of the first crib of each site.
    /// </summary>
    private void Load()
    {
      TransactionContext context = TransactionContext.GetTransactionContext("Base");
      SQLFilterBuilder filter = new SQLFilterBuilder();
      AppendFilter(filter);
      // Sorting by site and then crib keeps each site's rows together, so the loop can spot a new
      // site by comparing against the previous row's SiteID.
      ObjectQueryCriteria criteria = new ObjectQueryCriteria(filter.GetFilterString(), "SITEPROFILE.SITEID, CRIB");
      criteria.Parameters = filter.Parameters;
      string lastSiteID = string.Empty;
      // The LEFT JOIN still returns one row for a site with no cribs, with a null Crib.
      using (IDataReader reader = FieldSetHelper.GetDataReader(typeof(EmployeeSiteEx), "SITEPROFILE LEFT JOIN CRIB ON SITEPROFILE.SITEID=CRIB.SITEID", "Base", criteria))
      while (reader.Read())
      {
        EmployeeSiteEx node = Util.TransactionableObject<EmployeeSiteEx>.CreateChild();
        FieldSetHelper.LoadData(node, reader);
        // A separate site node is added only when a site's first row carries a nonzero crib. Rows
        // (A, null), (B, 5), (B, 7) give A, then a new B site node, then B/5 and B/7. If a site's
        // first row has crib 0 or null, that row stands in for the site and no extra node is
        // added.
        if (!string.Equals(node.SiteID, lastSiteID) && node.Crib.GetValueOrDefault(0) != 0)
        {
          EmployeeSiteEx siteNode = Util.TransactionableObject<EmployeeSiteEx>.CreateChild();
          siteNode.SiteID = node.SiteID;
          siteNode.SiteName = node.SiteName;
          siteNode.ParentSiteID = node.ParentSiteID;
          siteNode.ParentID = node.ID;
          siteNode.Init(this);
          Add(siteNode);
        }
        // This is updated on every row, so only the first row of a site can trigger a site node.
        lastSiteID = node.SiteID;
        node.Init(this);
        Add(node);
      }
    }

    public EmployeeSiteExList()
    {
    }
  }
  #endregion
}
