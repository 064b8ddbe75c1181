/*
 * Defines two sort directions, where Ascending is 0 and Descending is 1.
 */
namespace ValviVik.CribMaster.Util
{
    public enum DefaultSortType
    {
        Ascending, Descending
    };
}
