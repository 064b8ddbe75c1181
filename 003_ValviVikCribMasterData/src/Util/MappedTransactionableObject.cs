/*
 * Base for mapped transactional business objects: before a change it checks that the property may
 * be written, and after a named property changes it rechecks that property's rules and marks the
 * object dirty before raising the notification.
 */
using System;

using Csla;
using Csla.WORMapper;
using Wilson.ORMapper;
[assembly: CLSCompliant(true)]
namespace ValviVik.CribMaster.Data.Util
{
  [Serializable()]
  public class MappedTransactionableObject<T> : TransactionableObject<T>
      where T : MappedTransactionableObject<T>
  {
    protected virtual void OnPropertyChanging(string propertyName, object oldValue, string memberfieldName)
    {
      // With the second argument true, CanWriteProperty throws instead of returning false when the
      // property may not be written.
      this.CanWriteProperty(propertyName, true);
    }
    protected override void OnPropertyChanged(string propertyName)
    {
      // A null or empty name skips validation and dirty marking, but the base notification is
      // still raised.
      if (!string.IsNullOrEmpty(propertyName))
      {
        base.ValidationRules.CheckRules(propertyName);
        MarkDirty(true);
      }
      base.OnPropertyChanged(propertyName);
    }
  }
}
