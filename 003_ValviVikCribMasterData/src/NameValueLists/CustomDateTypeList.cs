/*
 * Mapper-backed name/value list of CustomDateType records keyed by Int32, carrying a DatabaseReset
 * attribute that names OnDatabaseReset, "Base" and medium priority.
 */
namespace ValviVik.CribMaster.Data.NameValueLists
{
  using System;
  using ValviVik.CribMaster.Data;
  using Csla.WORMapper;
  using Csla.WORMapper.Util;

  [Serializable]
  [DatabaseResetAttribute("OnDatabaseReset", "Base", ResetPriority.Medium)]
  public class CustomDateTypeList : WORMapperNameValueListBase<Int32, CustomDateType, CustomDateType, CustomDateTypeList>
  {
  }
}
