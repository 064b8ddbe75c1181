/*
 * System value list that differs from its sibling lists only by returning 20 as its SVType.
 */
namespace ValviVik.CribMaster.Data.NameValueLists
{
  using System;
  using ValviVik.CribMaster.Util;
  using ValviVik.CribMaster.Data;
  using Csla.WORMapper;

  [System.Serializable()]
  public class AssemblyStatusList : SystemValueList<AssemblyStatusList>
  {
    protected override int SVType
    {
      get { return 20; }
    }

  }
}
