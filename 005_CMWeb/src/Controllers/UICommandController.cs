/*
 * Answers AJAX requests from grids and context menus that check or run UI commands on one business
 * object. Each action finds the object's type from modelType and loads the object for key through
 * a public static Get method called by reflection. It then asks UICommandManager whether named
 * commands are enabled, or runs one, and answers with JSON. MenuItemEnabled reads its menu items
 * from session under "ContextMenu_" plus modelType, so that entry must be stored before the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Mvc;
using PrireZa.Web.Base;
using PrireZa.Web.Base.UI;
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;
using InvokeEventArgs = PrireZa.Web.Base.UICommand.InvokeEventArgs;

namespace CMWeb.Controllers
{
    public class UICommandController : Controller
    {
        // menu items to be activated/deactivated depending on parameters
        [HttpPost]
        public JsonResult MenuItemEnabled(string name, string key, string modelType)
        {
            // The checks run in this order: a modelType containing "EachOrderData" maps to the
            // PendingOrder type, one containing "ReceiveOneItem" to PODETAIL, and any other is
            // looked up by name; an unknown name gives null and an empty message.
            var type = modelType.Contains("EachOrderData")
                ? WxSystem.GetDataType("PendingOrder")
                : modelType.Contains("ReceiveOneItem")
                ? typeof(PODETAIL)
                : WxSystem.GetDataType(modelType);
            if (type == null)
                return Json(new { message = string.Empty });

            object selectedItem = null;
            try
            {
                // A failing Get is swallowed, leaving selectedItem null, and each menu item is
                // then checked against null.
                selectedItem = MethodCaller.CallMethod(type, "Get", BindingFlags.Public | BindingFlags.Static | BindingFlags.InvokeMethod | BindingFlags.FlattenHierarchy, key);
            }
            catch (Exception)
            {
                // ignore
            }

            var menuItemName = new List<string>();
            var collection = Session["ContextMenu_" + modelType] as DevExpress.Web.MenuItemCollection;
            foreach (DevExpress.Web.MenuItem menuItem in collection)
            {
                // Only the text before the first '?' names the command, but the full item name is
                // returned, so "Edit?x" is checked as Edit and reported as "Edit?x".
                var names = menuItem.Name.Split('?');
                if (UICommandManager.IsEnabled(names[0], this, selectedItem))
                    menuItemName.Add(menuItem.Name);
            }
            return Json(new { message = menuItemName });
        }

        [HttpPost]
        public JsonResult UICommandInvoke(string name, string key, string modelType, string status)
        {
            object activeObject = null;
            // The prefixes are stripped by their lengths, 8 for "Session:" and 14 for
            // "BindingSource:"; the second form expects a BindingSource<STATION> in session and
            // takes its current item.
            if (key.StartsWith("Session:"))
            {
                var sessionKey = key.Remove(0, 8);
                activeObject = Session[sessionKey];
            }
            else if (key.StartsWith("BindingSource:"))
            {
                var sessionKey = key.Remove(0, 14);
                activeObject =
                    ((BindingSource<STATION>)Session[sessionKey]).Current;
            }
            else
            {
                var type = modelType.Contains("EachOrderData")
                    ? WxSystem.GetDataType("PendingOrder")
                    : modelType.Contains("ReceiveOneItem")
                    ? typeof(PODETAIL)
                    : WxSystem.GetDataType(modelType);
                // Unlike MenuItemEnabled, exceptions from Get here are not caught and leave the
                // action.
                activeObject = MethodCaller.CallMethod(type, "Get", BindingFlags.Public | BindingFlags.Static | BindingFlags.InvokeMethod | BindingFlags.FlattenHierarchy, key);
            }

            var names = name.Split('?');
            var message = "";
            InvokeEventArgs arg = null;
            try
            {
                // A result that is not an InvokeEventArgs becomes null through the as cast and is
                // answered with "Could not process request!".
                arg = UICommandManager.Invoke(names[0], this, activeObject, status) as InvokeEventArgs;
            }
            catch (Exception e)
            {
                message = e.Message;
            }

            // exception
            if (!string.IsNullOrEmpty(message))
            {
                return Json(new { status = false, code = -1, message = message });
            }
            // not result
            if (arg == null)
            {
                return Json(new { status = false, code = -1, message = "Could not process request!" });
            }

            // status is true only for code "9"; the raw code, message, broken rules, confirmation
            // and result are passed through as they are.
            return Json(new { status = arg.Status == "9", code = arg.Status, message = arg.StatusMessage, brokenRules = arg.BrokenRules, confirm = arg.Confirm, details = arg.Result });
        }

        [HttpPost]
        public JsonResult IsCommandEnabled(string name, string key, string modelType)
        {
            var enabled = false;
            var type = WxSystem.GetDataType(modelType);
            var activeObject = MethodCaller.CallMethod(type, "Get", BindingFlags.Public | BindingFlags.Static | BindingFlags.InvokeMethod | BindingFlags.FlattenHierarchy, key);
            var names = name.Split('?');
            enabled = UICommandManager.IsEnabled(names[0], this, activeObject);
            return Json(new { enabled = enabled });
        }

        [HttpPost]
        public JsonResult RememberFilter(string name, string modelType)
        {
            // Each call flips the stored flag, starting from false when none is stored, so the
            // first call saves and returns true.
            var isPersistent = !LocalSettingsCache.Get("Grid", "RememberFilter_" + modelType, false);
            LocalSettingsCache.Write("Grid", "RememberFilter_" + modelType, isPersistent);
            return Json(new { message = isPersistent });
        }
    }
}
