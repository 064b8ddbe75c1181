using System;

namespace CMWeb.Areas.DataManager.Controllers
{
    public partial class PendingObjectController<P, T>
    {
        /// <summary>
        /// The id the request names: the route's id, else the request's "id" value.
        /// </summary>
        protected string ObjectId
        {
            get
            {
                object id = RouteData.Values["id"];
                return id != null ? Server.UrlDecode(id.ToString()) : Request.Params["id"];
            }
        }

        /// <summary>
        /// The object kept in the session (ActiveObject) when it is the stored one with this id.
        /// </summary>
        protected T GetExistingObjectFromSession(string id)
        {
            T obj = Session[OBJECT_SESSION_KEY] as T;
            return obj != null && !obj.IsNew && string.Equals(Convert.ToString(obj.GetPrimaryKeyValue()), id, StringComparison.OrdinalIgnoreCase) ? obj : null;
        }

        /// <summary>
        /// The object kept in the session (ActiveObject) while it is a new one.
        /// </summary>
        protected T GetNewObjectFromSession()
        {
            T obj = Session[OBJECT_SESSION_KEY] as T;
            return obj != null && obj.IsNew ? obj : null;
        }
    }
}
