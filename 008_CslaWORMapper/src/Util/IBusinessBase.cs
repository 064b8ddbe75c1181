/*
 * Contract for reloading a child property by name, returning it as object.
 */
namespace Csla.WORMapper.Util
{
    public interface IBusinessBase
    {
        object ReloadChildProperty (string propertyName);
    }
}
