/*
 * Base page controller that reads a show-imported-records preference and supplies model objects by
 * runtime type for ICMModel. The preference comes from the request when present, otherwise from
 * the session, and defaults to true. A Job model comes from the session's JobID. Any other type is
 * created or loaded by calling a static Create or Get on the closed WORMapperBusinessBase of that
 * type through reflection.
 */
using PrireZa.Web.Base.UI.Controllers;
using PrireZa.ImportManager.Data;
using Csla.WORMapper;
using PrireZa.Web.Base;
using System;
using ValviVik.CribMaster.Util;
using System.Reflection;

namespace CMWeb.Areas.DataManager.Controllers
{
    public class ValidationBaseController<P, T> : PropertyBasePageController<P, T>, ICMModel
                            where P : PropertyBasePageController<P, T>
                            where T : WORMapperBusinessBase<T>
    {
        protected bool ShowImportedRecords {
            get {
                bool showImportedRecs = true;
                // The request value takes precedence. For example, ShowImportedRecs=false returns
                // false and stores "false" for later requests that omit the parameter.
                if (Request.Params["ShowImportedRecs"] != null) {
                    // An unparsable request value is not saved to the session, and this request
                    // keeps the default of true.
                    try {
                        showImportedRecs = Convert.ToBoolean (Request.Params["ShowImportedRecs"]);
                        Session["ShowImportedRecs"] = Request.Params["ShowImportedRecs"];
                    } catch (Exception) {}
                } else if (Session["ShowImportedRecs"] != null)
                    showImportedRecs = Convert.ToBoolean (Session["ShowImportedRecs"]);

                return showImportedRecs;
            }
        }

        protected Job _job {
            get {
                // Nothing is cached, so each access does a fresh Job.Get with the session's JobID.
                return Job.Get (Session ["JobID"]);
            }
        }

        #region ICMModel Members

        object ICMModel.Create(Type modelType) {
            object model = null;
            if (modelType.Equals (typeof(Job))) {
                model = _job;
            } else {
                // For a modelType Foo this is WORMapperBusinessBase<Foo>. FlattenHierarchy lets a
                // public static Create inherited from a base type match.
                Type mapperType = typeof(WORMapperBusinessBase<>).MakeGenericType (modelType);
                model = MethodCaller.CallMethod(mapperType, "Create",
                                                BindingFlags.Static | BindingFlags.Public |
                                                BindingFlags.FlattenHierarchy | BindingFlags.InvokeMethod,
                                                new object[0]);

            }
            return model;
        }

        object ICMModel.Get(object key, Type modelType) {
            object model = null;
            // For Job, Get returns null and ignores the key.
            if (!modelType.Equals (typeof(Job))) {
                try {
                    // The caller's key is replaced by the request parameter named by the type's
                    // static PrimaryKey. If that lookup throws, the passed key is used unchanged.
                    string primaryKey = (string)modelType.InvokeMember("PrimaryKey", BindingFlags.GetProperty |
                    BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy, null, null, null);
                    key = PropertyBasePageController<P, T>.CleanKey(Request.Params[primaryKey]);
                } catch {
                }
                Type mapperType = typeof(WORMapperBusinessBase<>).MakeGenericType (modelType);
                try {
                    // Any exception from Get is swallowed, leaving model null.
                    model = MethodCaller.CallMethod(mapperType, "Get",
                        BindingFlags.Static | BindingFlags.Public |
                        BindingFlags.FlattenHierarchy | BindingFlags.InvokeMethod, new object[]{key});
                } catch {
                }
            }
            return model;
        }

        #endregion
    }
}
