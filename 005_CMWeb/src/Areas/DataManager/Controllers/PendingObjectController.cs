/*
 * Generic base for controllers that edit one pending object of type T and keep it in session. The
 * entity type comes from the route's controller name with "p" in front and is cached after the
 * first successful lookup. GetSelectedObject chooses the object: the session copy first, then a
 * load by ObjectId or a new instance from GetSelectedTypeObject. That method checks view or add
 * permission and throws PermissionException when it is missing. The chosen object, even a null
 * one, becomes ActiveObject, and setting ActiveObject writes it to the session under
 * OBJECT_SESSION_KEY.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using PrireZa.ImportManager.Data;
using PrireZa.Web.Base.UI.Controllers;
using PrireZa.Web.Base;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Security;

using DevExpress.Web;
using DevExpress.Web.Mvc;
using ValviVik.CribMaster.BOL.Util;
using ValviVik.CribMaster.Util;
using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using PrireZa.Web.Base.UI.Attributes;

namespace CMWeb.Areas.DataManager.Controllers
{
    #region PObject Controllers

    public partial class PendingObjectController<P, T>: BaseController where P:PendingObjectController<P,T> where T: PersistBase<T> // Serial need this to access T as PersistBase
    {
        #region Properties
        
        private Type _type;
        public string TypeName
        {
            get
            {
                // The controller route value is URL-decoded, so a controller named "User1" yields
                // "User1".
                return Server.UrlDecode(RouteData.Values["controller"].ToString()) !=null ? Server.UrlDecode(RouteData.Values["controller"].ToString()) : string.Empty;                    
            }
        }
        protected Type EntityType
        {
            get
            {
                if (_type == null)
                {
                    if (!String.IsNullOrEmpty(TypeName))
                    {
                        //use "p" in front of the type name because we are dealing with pending objects only in import manager as of now. Refer to Global class
                        string DefaultNameSpace = Cfg.DefaultNameSpace = "CribMaster.ImportManager.Data";
                        string DefaultAssembly = "CribMaster.ImportManager.Data";
                        
                        // Controller "User1" resolves to "pUser1". A null result is not cached, so
                        // the lookup runs again on the next access.
                        _type = DataHelper.Global.GetEntityType("p" + TypeName);
                    }
                }
                return _type;
            }
            set { _type = value; }
        }
        protected virtual Type ObjectType { get{return null;} }
        /// <summary>
        /// The key is built from T's name, for example "pUser1_lastObject", so controllers sharing
        /// the same T within one session share the stored object.
        /// </summary>
        protected string OBJECT_SESSION_KEY = typeof(T).Name + "_lastObject";

        private T _active = default(T);
        protected T ActiveObject
        {
            get
            {
                return _active;
            }
            set
            {
                // The session is written only when the value changes; assigning the current object
                // again does nothing.
                if (_active != value)
                {
                    Session[OBJECT_SESSION_KEY] = value;
                    _active = value;
                }
            }
        }
        #endregion
        #region Methods

        protected T GetSelectedObject()
        {
            T tmp = default(T);

            // Any route value equal to "New" selects the create path, whatever its key.
            if (!this.RouteData.Values.ContainsValue("New"))
            {
                if (!String.IsNullOrEmpty(this.ObjectId))
                {
                    // With an id, the session copy wins. Failing that, the object is loaded with
                    // View permission, and only then is a new object from session tried.
                    tmp = GetExistingObjectFromSession(this.ObjectId);
                    if (tmp == null)
                    {
                        tmp = this.GetSelectedTypeObject<T>(PermissionType.View);
                        if (tmp == null)
                            tmp = GetNewObjectFromSession();
                    }
                }
                else
                {
                    tmp = GetNewObjectFromSession();
                    // With no id and no new object in session, GetSelectedTypeObject returns null
                    // here, because it loads only when an id is present.
                    if (tmp == null)
                    {
                        tmp = this.GetSelectedTypeObject<T>(PermissionType.View);
                    }
                }
            }
            else
            {
                tmp = GetNewObjectFromSession();
                if (tmp == null)
                {
                    tmp = GetSelectedTypeObject<T>(PermissionType.Add);
                    // OnCreateObject runs only for objects created here, not for new objects taken
                    // from session.
                    this.OnCreateObject(tmp);
                }
            }

            ActiveObject = tmp;
            return tmp;
        }
        protected TT GetSelectedTypeObject<TT>(PermissionType type) where TT : WORMapperBusinessBase<TT>
        {
            TT tmp = default(TT);

            if (!this.RouteData.Values.ContainsValue("New"))
            {
                if (!String.IsNullOrEmpty(this.ObjectId))
                {
                    if (tmp == null)
                    {
                        if (!SecurityMgrProxy.HasObjectPermission(typeof(TT), type))
                            throw new PermissionException();

                        tmp = WORMapperBusinessBase<TT>.Get(this.ObjectId);
                    }
                }
            }
            else
            {
                if (tmp == null)
                {
                    if (!SecurityMgrProxy.HasObjectPermission(typeof(TT), type))
                        throw new PermissionException();

                    tmp = WORMapperBusinessBase<TT>.Create();
                }
            }

            return tmp;
        }
        protected virtual void OnCreateObject(T newObject) { }

        #endregion
    }

    #endregion
}
