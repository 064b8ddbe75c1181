/*
 * Reset priorities valued 0 to 5; Custom sits between High and Critical.
 */
namespace Csla.WORMapper.Util
{
    public enum ResetPriority
    {
        None=0,
        Low =1,
        Medium=2,
        High=3,
        Custom=4,
        Critical=5
    }
}
