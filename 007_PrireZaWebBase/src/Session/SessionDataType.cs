/*
 * Storage scopes an item reports through GetDataType, plus None.
 */
namespace PrireZa.Web.Base.Session
{
    public enum    SessionDataType
    {
        None,
        UserSession,
        Application,
        GlobalCache
    }
}
