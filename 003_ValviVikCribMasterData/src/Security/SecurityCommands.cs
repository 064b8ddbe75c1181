using System;
using Csla;
using Csla.WORMapper;

namespace ValviVik.CribMaster.Data.Security
{
  public static class SecurityCommands
  {
    /// <summary>
    /// A Trasactional Command object that allows deferred execution of command object stuff - in this case INSERT and UPDATE commands
    /// to establish the default level of permissions for the site structure.  This is needed for invoking this command as part of a transaction
    /// but not as part of the Update process of the Site Profile object.   In the event that multiple calls are required this could be split
    /// into two pieces, each of which is similarly composed and executes two commands.  The logic is as follows.  Any existing employees with
    /// no implied permissions should be initialized to the site where they have access on "Crib 0," the site/crib independent crib.
    /// All other employees should have access to the default site.  Should the default SIte not have Crib information associated with it, occurrences
    /// of sites with no Crib data will have to be translated by the application on the fly, as it will not be possible to execute this command
    /// of a Site with no Crib permissions.
    /// </summary>
    [Serializable]
    public class InitializeEmployeeSiteAccessCommand : TransactionalCommand<InitializeEmployeeSiteAccessCommand, bool>
    {
      protected override void Execute(TransactionContext context)
      {
        // When the argument is false the command does nothing.
        if (_arg)
        {
          // Only groups tied to the Misc function group, whose function is Security or unnamed,
          // are widened.
          WORMapperReadOnlyListBase<SecurityGrpAccess> grps = SecurityGrpAccess.GetReadOnlyList("EXISTS (SELECT * FROM FUNCTIONNAMES WHERE  SecurityGrpAccess.FunctionId = FunctionNames.FunctionId AND FunctionGrpName = 'Misc' AND (FunctionName = 'Security' OR FunctionName IS NULL))");
          foreach (SecurityGrpAccess sga in grps)
          {
            // Each employee holding the group at scope 0 or null also gets a scope-1 row. The NOT
            // IN skips employees who already have one, so running this again adds nothing. The
            // same group id fills all three placeholders.
            context.ExecuteCommand("INSERT INTO EMPLOYEESECURITY (EmployeeID, SecurityGrpId, ScopeType) SELECT DISTINCT EmployeeId, {0}, 1 FROM EmployeeSecurity WHERE EmployeeId IN " +
              "(SELECT EMPLOYEEID FROM EMPLOYEESECURITY WHERE SecurityGrpId = {1} and (ScopeType=0 OR ScopeType IS NULL)) AND EMPLOYEEID NOT IN " +
              "(SELECT EMPLOYEEID FROM EMPLOYEESECURITY WHERE SecurityGrpId = {2} and ScopeType=1)",
              sga.SecurityGrpId, sga.SecurityGrpId, sga.SecurityGrpId);
          }
        }
      }
    }

    internal static void InitializeDefaultSiteAccessForPerCribSecurity(TransactionContext context)
    {
      // Employees without a site are moved to DEFAULT first, so the later inserts driven by
      // EMPLOYEESITEID include them.
      context.ExecuteCommand("UPDATE EMPLOYEE SET EMPLOYEESITEID={0} WHERE EMPLOYEESITEID IS NULL", "DEFAULT");
      // Grants the DEFAULT site, with option 2, to active employees whose access level is not 3.
      // NOT EXISTS keeps reruns from adding duplicates.
      context.ExecuteCommand("INSERT INTO EMPLOYEESITE(SITEID, EMPLOYEEID, SITEACCESSOPTION) SELECT DISTINCT {0}, EMPLOYEEID, {1} FROM VEMPLOYEEPERMISSIONS " +
        "WHERE EXISTS (SELECT * FROM EMPLOYEE WHERE ID=EMPLOYEEID AND (EMPLOYEEINACTIVE IS NULL OR EMPLOYEEINACTIVE=0) AND EMPLOYEEACCESSLEVEL <> {2}) " + // the "accesslevel <> 3" old definition for a non-customer
        "AND NOT EXISTS (SELECT * FROM EMPLOYEESITE WHERE SITEID={0} AND EMPLOYEESITE.EMPLOYEEID=VEMPLOYEEPERMISSIONS.EMPLOYEEID)", "DEFAULT", (byte)2, (byte)3);
    }

    internal static void InitializeSiteFilteredPerCribSecurity(TransactionContext context, bool bAddCribSites, int nSiteAccess, bool bApplyPerCribAccess)
    {
      // Every active employee with a site gets a row for that site at nSiteAccess. Existing rows
      // are kept unchanged.
      context.ExecuteCommand("INSERT INTO EMPLOYEESITE(SITEID, EMPLOYEEID, SITEACCESSOPTION) SELECT EMPLOYEESITEID, ID, {0} FROM EMPLOYEE " +
        "WHERE (EMPLOYEEINACTIVE IS NULL OR EMPLOYEEINACTIVE=0) AND EMPLOYEESITEID IS NOT NULL AND NOT EXISTS (SELECT * FROM EMPLOYEESITE WHERE SITEID=EMPLOYEESITEID AND EMPLOYEEID=ID)", nSiteAccess);
      if (bAddCribSites)
      {
        // Each site that holds a crib the employee can access (nonzero option) gets option 2.
        // Cribs without a matching CRIB row come back with a null SITEID and are excluded.
        context.ExecuteCommand("INSERT INTO EMPLOYEESITE(SITEID, EMPLOYEEID, SITEACCESSOPTION) SELECT DISTINCT SITEID, EMPLOYEEID, {0} FROM EMPLOYEECRIB LEFT JOIN CRIB ON EMPLOYEECRIB.CRIB=CRIB.CRIB " +
          "WHERE SITEID IS NOT NULL AND CRIBACCESSOPTION <> 0 AND NOT EXISTS (SELECT * FROM EMPLOYEESITE WHERE EMPLOYEESITE.SITEID=CRIB.SITEID AND EMPLOYEESITE.EMPLOYEEID=EMPLOYEECRIB.EMPLOYEEID)", (byte)2);
      }
      if (bApplyPerCribAccess)
      {
        // Only sites with SITECRIBACCESSOPTION = 1 get crib rows, and only for employees with
        // nonzero site access. Those rows are added with option 0, and existing crib rows are left
        // as they are.
        context.ExecuteCommand("INSERT INTO EMPLOYEECRIB(CRIB, EMPLOYEEID, CRIBACCESSOPTION) SELECT DISTINCT CRIB, EMPLOYEEID, {0} FROM (VEMPLOYEESITE INNER JOIN SITEPROFILE ON VEMPLOYEESITE.SITEID=SITEPROFILE.SITEID) " +
            "INNER JOIN CRIB ON CRIB.SITEID=SITEPROFILE.SITEID WHERE VEMPLOYEESITE.SITEACCESSOPTION <> 0 AND SITECRIBACCESSOPTION=1 AND NOT EXISTS (SELECT * FROM EMPLOYEECRIB " +
            "WHERE EMPLOYEECRIB.CRIB = CRIB.CRIB AND EMPLOYEECRIB.EMPLOYEEID=VEMPLOYEESITE.EMPLOYEEID)", (byte)0);
      }
    }
  }
}
