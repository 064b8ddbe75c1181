/*
 * Contracts for named session data items, each reporting a storage scope and stickiness, and for a
 * session that lists items per scope and flushes them.
 */
using System.Web;

namespace PrireZa.Web.Base.Session
{
    public interface IWebData
    {
        string Name { get; }
        SessionDataType GetDataType();
        bool IsSticky { get; }
    }


    public interface IWebSession
    {
        IWebData[] GetUserSession();
        IWebData[] GetApplication();
        IWebData[] GetGlobalCache();

        void Flush(HttpContext context, bool isNewWorkflow);
        void FlushAll(HttpContext context);
    }
}
