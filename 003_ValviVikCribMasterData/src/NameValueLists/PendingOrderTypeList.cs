/*
 * Mapper-backed name/value list of PendingOrderType records with Int16 keys and String values.
 */
namespace ValviVik.CribMaster.Data.NameValueLists
{
  using System;
  using ValviVik.CribMaster.Data;
  using Csla.WORMapper;

  [Serializable]
  public class PendingOrderTypeList : WORMapperNameValueListBase<Int16, String, PendingOrderType, PendingOrderTypeList>
  {
  }
}
