/*
 * Names the operations an authorization check can cover: property reads and writes, method calls
 * and object lifecycle steps.
 */
namespace PrireZa.Web.Base.Security
{
    using System.Security.Principal;
    using System.Web;
    using System.Xml.XPath;

    using ValviVik.CribMaster.BOL;

    public enum AuthorizationActions
    {
        WriteProperty,
        ReadProperty,
        ExecuteMethod,
        CreateObject,
        GetObject,
        EditObject,
        DeleteObject
    }
}
