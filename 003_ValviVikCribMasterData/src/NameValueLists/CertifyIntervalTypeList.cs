/*
 * Name/value list over Gauge.IntervalTypes with Int16 keys; here Gauge is an alias for the
 * data-layer Gauge type.
 */
namespace ValviVik.CribMaster.Data.NameValueLists
{
  using System;
  using ValviVik.CribMaster.Util;
  using Gauge=ValviVik.CribMaster.Data.Gauge;
  using Csla.WORMapper;

  [Serializable]
  public class CertifyIntervalTypeList : EnumNameValueListBase<Gauge.IntervalTypes, System.Int16, CertifyIntervalTypeList>
  {
  }
}
