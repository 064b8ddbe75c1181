/*
 * Permission kinds with explicit values 0 to 4, with Add first.
 */
namespace Csla.WORMapper.Util
{
    public enum PermissionType
    {
        Add = 0,
        Edit = 1,
        Delete = 2,
        View=3,
        Save=4
    }
}
