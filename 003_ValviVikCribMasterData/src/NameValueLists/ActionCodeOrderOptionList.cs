/*
 * Obsolete-marked name/value list over the ActionCode.OrderOptions enum with Byte keys, built
 * entirely on the generic base.
 */
namespace ValviVik.CribMaster.Data.NameValueLists
{
  using System;
  using ValviVik.CribMaster.Data;
  using Csla.WORMapper;

	[Serializable]
	[Obsolete]
  public class ActionCodeOrderOptionList : EnumNameValueListBase<ActionCode.OrderOptions, Byte, ActionCodeOrderOptionList>
  {

  }
}
