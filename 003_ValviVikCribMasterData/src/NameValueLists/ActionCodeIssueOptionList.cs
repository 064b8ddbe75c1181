/*
 * Name/value list over the ActionCode.IssueOptions enum with Byte keys; the generic base supplies
 * all behaviour.
 */
namespace ValviVik.CribMaster.Data.NameValueLists
{
  using System;
  using ValviVik.CribMaster.Data;
  using Csla.WORMapper;

  [Serializable]
  public class ActionCodeIssueOptionList : EnumNameValueListBase<ActionCode.IssueOptions, Byte, ActionCodeIssueOptionList>
  {
  }
}
