/*
 * MVC base controller with CSLA helpers. SaveObject binds request values into a savable business
 * object and saves it, reporting failure through a false return and ModelState errors.
 * LoadProperty sets a CSLA property through IManageProperties, and OnInvalidState sends the user
 * to the log-on action.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using System.Web.Mvc;
using System.Web.Routing;
using Csla.Core;
using ValviVik.CribMaster.Data;

namespace PrireZa.Web.Base.UI.Controllers
{
    public class Controller : System.Web.Mvc.Controller
    {
        protected virtual bool SaveObject<T>(T item, bool forceUpdate) where T : class, ISavable
        {
            // The default update step is MVC's UpdateModel, which binds the request's values onto
            // the item.
            return SaveObject(item, i => UpdateModel(i), forceUpdate);
        }

        protected virtual bool SaveObject<T>(T item, Action<T> updateModel, bool forceUpdate) where T : class, ISavable
        {
            try
            {
                // The model is set before binding. If binding or saving throws, the view renders
                // the bound but unsaved item instead of the old model.
                ViewData.Model = item;

                if (updateModel != null)
                {
                    updateModel.Invoke(item);
                }

                // On success the model is replaced by the object that Save returns.
                ViewData.Model = item.Save();
                
                return true;
            }
            catch (Csla.DataPortalException dpe)
            {
                if (dpe.BusinessException != null)
                {
                    // The business exception's message is preferred over the portal wrapper's. It
                    // goes under the empty key, which makes it a model-level error.
                    ModelState.AddModelError("", dpe.BusinessException.Message);
                }
                else
                {
                    ModelState.AddModelError("", dpe.Message);
                }

                return false;
            }
            catch
            {
                // Any other exception is swallowed: the call returns false and adds no ModelState
                // error.
                return false;
            }
        }

        protected void LoadProperty<P>(object obj, Csla.PropertyInfo<P> propertyInfo, P newValue)
        {
            var manager = new ObjectManager();
            manager.LoadProperty(obj, propertyInfo, newValue);
        }

        private class ObjectManager
        {
            /// <summary>
            /// Throws InvalidCastException when obj does not implement IManageProperties.
            /// </summary>
            public void LoadProperty<P>(object obj, Csla.PropertyInfo<P> propertyInfo, P newValue)
            {
                ((IManageProperties)obj).LoadProperty(propertyInfo, newValue);
            }
        }

        internal ActionResult OnInvalidState()
        {
            return RedirectToAction("LogOn", "Account");
        }
    }
}
