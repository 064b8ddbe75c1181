/*
 * Generic controller behind the User1 to User6 controllers for showing and saving one user-table
 * record and managing its cross-reference and item assignments. Properties loads the record into
 * ActiveObject. The grid and update actions then read and change that same object, so they rely on
 * it having been set first. Candidate lists come from SiteFilterManager for the selected site, and
 * the cross-reference list's type follows the record's table settings through GetFromIDType. Views
 * are shared under ../UserTable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;
using Csla.WORMapper;

namespace CMWeb.Controllers
{
    /// <summary>
    /// P is the concrete controller itself and T the record type, which must also expose user-table
    /// data and a site context.
    /// </summary>
    public class UserController<P, T> : PropertyBasePageController<P, T>
        where P : UserController<P, T>
        where T : Csla.WORMapper.WORMapperBusinessBase<T>, IUserTableData, ISiteIDContext
    {
        private Type _type;

        public string TypeName
        {
            // The controller route value, URL-decoded, names the entity, such as User3 for
            // User3Controller.
            get { return (Server.UrlDecode(RouteData.Values["controller"].ToString()) != null ? Server.UrlDecode(RouteData.Values["controller"].ToString()) : string.Empty); }
        }

        protected Type EntityType
        {
            get
            {
                // The type is resolved at most once per controller instance; while TypeName is
                // empty it stays null and the lookup is retried on the next read, and the setter
                // replaces any cached value.
                if (_type == null)
                {
                    if (!string.IsNullOrEmpty(TypeName))
                    {
                        _type = DataHelper.Global.GetEntityType(TypeName);
                    }
                }
                return _type;
            }
            set { _type = value; }
        }

        protected T GetSelectedCostCenter()
        {
            return GetSelectedObject();
        }

        #region Properties

        [LicenseSecurity]
        [CheckPermission]
        public ActionResult Properties(string id)
        {
            // The view-or-edit permission check runs only when the entity type resolved; with no
            // type the record is loaded without it.
            if (EntityType != null && !HasViewOrEditPermission(EntityType))
                throw new Exception(UserID + " does not have access to view this page.");
            // The loaded record becomes ActiveObject, which later grid and update actions on this
            // controller work on.
            ActiveObject = GetObject(id, true);
            return View("../UserTable/Properties", ActiveObject);
        }

        // json save/post properties
        [HttpPost]
        [ValidateInput(false)]                 
        public JsonResult Save(T viewmodel)
        {
            // Custom field values are gathered onto the posted model before it is saved;
            // ValidateInput(false) lets posted markup through request validation.
            GetCustomFieldsValues(viewmodel);
            return SaveAndReturn(viewmodel);
        }

        #endregion

        public string GetSiteID()
        {
            return ContextHelper.SelectedSiteID;
        }

        #region XRef Assignments

        /// <summary>
        /// The cross-reference source is EMPLOYEE unless the table setting is non-negative and not
        /// Employees, in which case the other table named by the setting supplies its object type;
        /// a negative setting also gives EMPLOYEE.
        /// </summary>
        public Type GetFromIDType()
        {
            Type fromType = typeof(EMPLOYEE);
            if (ActiveObject.GetUserTableInfo().GetFromIDType >= 0 &&
                ActiveObject.GetUserTableInfo().GetFromIDType != ValviVik.CribMaster.Data.Util.UserTableInfo.XREF_FromIDTYPE.Employees)
            {
                UserTableInfo info =
                    UserTableInfoList.GlobalList[ActiveObject.GetUserTableInfo().GetOtherTable];
                fromType = info.TableObjectType;
            }
            return fromType;
        }

        /// <summary>
        /// Both flags arrive as text and go through Convert.ToBoolean, so null means false, "True"
        /// or "false" in any letter case are read, and other text throws.
        /// </summary>
        public ActionResult _XrefAssignmentsGrid(string showAssignedOnly, string chkAssignedAll)
        {
            ViewBag.XREFAssigmentsType = GetFromIDType();
            var lst =
                GetXRefAssignmentList();
            ViewData.Model = lst;
            ViewBag.chkAssignedAll = Convert.ToBoolean(chkAssignedAll);

            // The cast in each case must match the list's element type, which GetFromIDType chose
            // from the same setting; the default case, Employees included, treats the list as
            // EMPLOYEE.
            if (Convert.ToBoolean(showAssignedOnly))
            {
                switch (ActiveObject.GetUserTableInfo().GetFromIDType)
                {
                    case ValviVik.CribMaster.Data.Util.UserTableInfo.XREF_FromIDTYPE.User1s:
                        ViewData.Model = lst.Cast<User1>().Where(q => ActiveObject.IsAssignedXRef(q.Id)).ToList();
                        break;
                    case ValviVik.CribMaster.Data.Util.UserTableInfo.XREF_FromIDTYPE.User2s:
                        ViewData.Model = lst.Cast<User2>().Where(q => ActiveObject.IsAssignedXRef(q.Id)).ToList();
                        break;
                    case ValviVik.CribMaster.Data.Util.UserTableInfo.XREF_FromIDTYPE.User3s:
                        ViewData.Model = lst.Cast<User3>().Where(q => ActiveObject.IsAssignedXRef(q.Id)).ToList();
                        break;
                    case ValviVik.CribMaster.Data.Util.UserTableInfo.XREF_FromIDTYPE.User4s:
                        ViewData.Model = lst.Cast<User4>().Where(q => ActiveObject.IsAssignedXRef(q.Id)).ToList();
                        break;
                    case ValviVik.CribMaster.Data.Util.UserTableInfo.XREF_FromIDTYPE.User5s:
                        ViewData.Model = lst.Cast<User5>().Where(q => ActiveObject.IsAssignedXRef(q.Id)).ToList();
                        break;
                    case ValviVik.CribMaster.Data.Util.UserTableInfo.XREF_FromIDTYPE.User6s:
                        ViewData.Model = lst.Cast<User6>().Where(q => ActiveObject.IsAssignedXRef(q.Id)).ToList();
                        break;
                    default:
                        ViewData.Model = lst.Cast<EMPLOYEE>().Where(q => ActiveObject.IsAssignedXRef(q.Id)).ToList();
                        break;
                }
            }
            ViewData["ActiveObject"] = ActiveObject;
            return PartialView("../UserTable/_XrefAssignmentsGrid");
        }


        [HttpPost]
        [ValidateInput(false)]
        public ActionResult UpdateAssignedXRef(string cmd, string key)
        {
            // cmd picks the change, and any other value changes nothing yet still answers success.
            // An exception becomes the message with success false, and for the ALL commands the
            // items handled before the failure stay changed.
            var msg = "";
            try
            {
                switch (cmd)
                {
                    case "REMOVE":
                        {
                            ActiveObject.RemoveAssignedXRef(key);
                            break;
                        }
                    case "ADD":
                        {
                            ActiveObject.AddAssignedXRef(key);
                            break;
                        }
                    case "ADDALL":
                        {
                            foreach (var item in GetXRefAssignmentList())
                            {
                                ActiveObject.AddAssignedXRef(item.ToString());
                            }
                            break;
                        }
                    case "REMOVEALL":
                        {
                            foreach (var item in GetXRefAssignmentList())
                            {
                                ActiveObject.RemoveAssignedXRef(item.ToString());
                            }
                            break;
                        }
                }
            }
            catch (Exception e)
            {
                msg = e.Message;
            }
            return Json(new { success = string.IsNullOrEmpty(msg), message = msg });
        }

        /// <summary>
        /// Lists objects of the cross-reference source type for the selected site; the ALL commands
        /// act on this whole list.
        /// </summary>
        private System.Collections.IList GetXRefAssignmentList()
        {
            return
                SiteFilterManager.GetList(GetFromIDType(), ContextHelper.SelectedSiteID, string.Empty, "ID");
        }

        #endregion

        #region Assigned Items

        public ActionResult _AssignedItemsGrid(string showRestrictedAssignedItemsOnly, string btnRestrictIssue)
        {
            var list =
                GetAssignedItemsList();
            ViewData.Model = list;

            // The flag is set on every call: 1 only when btnRestrictIssue equals "true" ignoring
            // case, 0 for anything else including null.
            ActiveObject.ExcludeUnrestricted = (short) (bool.TrueString.Equals(btnRestrictIssue, StringComparison.OrdinalIgnoreCase) ? 1 : 0);

            // only filter the list... ExcludeUnrestricted flag will take care of unassigned items...
            if (Convert.ToBoolean(showRestrictedAssignedItemsOnly))
            {
                var userTable = ActiveObject;
                var inventories = new List<INVENTRY>();

                // Each entry is cast to INVENTRY and kept when the record has its ItemNumber
                // assigned.
                for (var i = 0; i < list.Count; i++)
                {
                    var item = (INVENTRY)list[i];
                    if (userTable.IsAssignedItem(item.ItemNumber))
                        inventories.Add(item);
                }
                ViewData.Model = inventories;
            }
            ViewData["ActiveObject"] = ActiveObject;
            return PartialView("../UserTable/_AssignedItemsGrid");
        }

        private System.Collections.IList GetAssignedItemsList()
        {
            return
                SiteFilterManager.GetList(typeof(INVENTRY), ContextHelper.SelectedSiteID, string.Empty, string.Empty);
        }

        /// <summary>
        /// Only ADD and REMOVE act on the key; other commands change nothing and report success,
        /// and an exception is reported as success false with its message.
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult UpdateAssignedItems(string cmd, string key)
        {
            var msg = "";
            try
            {
                switch (cmd)
                {
                    case "REMOVE":
                        {
                            ActiveObject.RemoveAssignedItem(key);
                            break;
                        }
                    case "ADD":
                        {
                            ActiveObject.AddAssignedItem(key);
                            break;
                        }
                }
            }
            catch (Exception e)
            {
                msg = e.Message;
            }
            return Json(new { success = string.IsNullOrEmpty(msg), message = msg });
        }

        #endregion
    }
}
