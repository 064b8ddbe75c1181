/*
 * Contract for getting and setting values keyed by an IPropertyInfo descriptor rather than through
 * named properties.
 */
using Csla.Core;
using Csla.WORMapper;

namespace ValviVik.CribMaster.Data.DW
{
	public interface IManagedProperty
	{
		object GetProperty(IPropertyInfo propertyInfo);
		void SetProperty(IPropertyInfo propertyInfo, object value);
	}
}
