/*
 * Edits a site profile through the generic property-page controller. Properties loads the record
 * and turns its broken validation rules into model errors. Save persists a posted profile; for a
 * new site it also links the current user to that site and invalidates the cached list of allowed
 * sites. The user-override partials bind the site's list of override entries, filtered to active
 * users of the site or its parent. UpdateField and OverrideReset address those entries by a
 * 1-based index. GetGeoCode turns an address into coordinates.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;
using PrireZa.Web.Base.UI;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.BOL;
using PrireZa.Web.Base;
using Csla.WORMapper;
using Csla;
using PrireZa.Web.Base.Session;
using DevExpress.Web.Mvc;
using DevExpress.XtraEditors.DXErrorProvider;
using ValviVik.CribMaster.Util;
using static ValviVik.CribMaster.Data.UserOverride;

namespace CMWeb.Controllers
{
    public class SiteProfileController : PropertyBasePageController<SiteProfileController, SiteProfile>, ICMModel, ISiteIDContext
    {
        /// <summary>
        /// This type drives the view-or-edit permission check in Properties.
        /// </summary>
        protected override Type ObjectType
        {
            get
            {
                return typeof(SiteProfile);
            }
        }
        /// <summary>
        /// Action that return the properties of the selected
        /// </summary>
        
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Properties(string id, string param)
        {
            if (ObjectType != null && !HasViewOrEditPermission(ObjectType)) throw new PermissionException();

            this.ActiveObject = GetObject(id, true);
            this.ViewData.Model = ActiveObject;

            if (!string.IsNullOrEmpty(param))
                ViewData["SelectTab"] = param;

            // Clearing first leaves only the broken rules of the freshly loaded object. Each rule
            // adds two errors under its property, the description and then the severity text.
            this.ModelState.Clear();

            foreach (Csla.Validation.BrokenRule br in ActiveObject.BrokenRulesCollection)
            {
                ModelState.AddModelError(br.Property, br.Description);
                ModelState.AddModelError(br.Property, br.Severity.ToString());
            }

            return View();
        }

        /// <summary>
        /// Saves the properties of the selected.
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [ValidateInput(false)]
        public JsonResult Save(SiteProfile viewmodel, string hiddenSiteOvrAutoPurchaseDays)
        {
            // Read before saving, because the object returned by Save is no longer new.
            var IsNew = viewmodel.IsNew;
            GetCustomFieldsValues(viewmodel);
            if (viewmodel.IsValid)
            {
                // The hidden field overrides SiteOvrAutoPurchaseDays only when it is non-empty.
                if (!string.IsNullOrEmpty(hiddenSiteOvrAutoPurchaseDays)) viewmodel.SiteOvrAutoPurchaseDays = Convert.ToInt32(hiddenSiteOvrAutoPurchaseDays);
                if (viewmodel.IsValid && !IsConfirmNeeded(viewmodel))
                {
                    viewmodel = viewmodel.Save();

                    if (IsNew)
                    {
                        // After a new site is created, an EmployeeSite row links the current user
                        // to it. The row is saved only if it passes validation.
                        EmployeeSite empSite = EmployeeSite.Create();
                        empSite.EmployeeID = ContextHelper.UserID;
                        empSite.SiteID = viewmodel.SiteID;
                        empSite.SiteAccessOption = 1; //available
                        empSite.CribAccessOption = 1; //available
                        if (empSite.IsValid) empSite.Save();

                        //Notify cache that it is no longer valid
                        SessionVariables.AllowedSiteProfileList = null;
                    }
                }
            }

            // Stored even when the profile was invalid or needed confirmation and was not saved,
            // so the page keeps the posted state.
            ActiveObject = viewmodel;
            return Json(new SaveJsonResult(viewmodel) { IsNew = IsNew });
        }

        public string GetSiteID()
        {
            return ContextHelper.SelectedSiteID;
        }
        public BindingSource<UserTableInfo> userTableInfoListBindingSource
        {
            // Created on first read and kept in the global session scope, so later requests reuse
            // the same binding source.
            get { if (CMSession.Global["userTableInfoListBindingSource"] == null) CMSession.Global["userTableInfoListBindingSource"] = new BindingSource<UserTableInfo>(); return CMSession.Global["userTableInfoListBindingSource"] as BindingSource<UserTableInfo>; }
        }

        public ActionResult _PropertiesUserOverride(string Id, string gridid)
        {
            SQLFilterBuilder sqlFilterBuilder = new SQLFilterBuilder();
            // Loads by Id only when no object is active yet.
            if (ActiveObject == null && !String.IsNullOrEmpty(Id)) ActiveObject = this.GetObject(Id, false);

            userTableInfoListBindingSource.DataSource = ActiveObject.GetBindableList();

            // With parent site P and site S, the filter reads "(USERSITEID=P OR USERSITEID=S)" AND
            // the clause for active users. It is stored in the page session for the grid.
            sqlFilterBuilder.AppendFormat("(USERSITEID={0} OR USERSITEID={1})", ActiveObject.ParentSiteID, ActiveObject.GetSiteID());
            sqlFilterBuilder.AppendWhereSQL("AND", "(USERINACTIVE=0 OR USERINACTIVE IS NULL)");
            CMSession.Page["ParentSiteIDFilter"] = sqlFilterBuilder;

            return PartialView(ActiveObject.GetBindableList());
        }

        [HttpPost]
        public ActionResult _ProperttiesUserOverrideGrid(string cmd, string key)
        {
            return PartialView("_UserOverrideGrid");
        }

        public override JsonResult UpdateField(String propertyname, String value)
        {
            string Error = String.Empty;
            var errorInfo = new ErrorInfo();           
            try
            {
               
                // The property name is expected as "Name_position". For "UserLabel_3", arr[0] is
                // "UserLabel" and Index is 2, the zero-based entry.
                string[] arr = propertyname.Split('_');
                int Index = Convert.ToInt32(arr[1]) - 1;

                IList<UserOverrrideEntry> usertableinfos = ActiveObject.GetBindableList();
                UserOverrrideEntry usertableinfo = usertableinfos[Index];


                if (usertableinfo != null)
                {
                    if (arr[0].Equals("UserLabel", StringComparison.CurrentCultureIgnoreCase)) usertableinfos[Index].UserLabel = value;
                    if (arr[0].Equals("UserIssueOption", StringComparison.CurrentCultureIgnoreCase)) usertableinfos[Index].UserIssueOption = Convert.ToInt32(value);
                    if (arr[0].Equals("UserWOOption", StringComparison.CurrentCultureIgnoreCase)) usertableinfos[Index].UserWOOption = Convert.ToInt32(value);
                    if (arr[0].Equals("DefaultValue", StringComparison.CurrentCultureIgnoreCase))
                    {
                        usertableinfos[Index].DefaultValue = value;
                        // Only DefaultValue is validated. Any error text goes back as vlMessage
                        // and makes success false.
                        usertableinfos[Index].GetError(errorInfo);
                    }
                }
            }
            catch (Exception ex)
            {
                Error = ex.Message;
            }

            return Json(new { success = String.IsNullOrEmpty(Error) && String.IsNullOrEmpty(errorInfo.ErrorText), message = Error, vlMessage = errorInfo.ErrorText });
        }

        [HttpPost]
        public ActionResult OverrideReset(String id)
        {
            // The same 1-based index as UpdateField, but read from the cached binding source.
            int Index = Convert.ToInt32(id) - 1;

            IList<UserOverrrideEntry> usertableinfos = userTableInfoListBindingSource.DataSource as IList<UserOverrrideEntry>;
            UserOverrrideEntry usertableinfo = usertableinfos[Index];

            if (usertableinfo != null)
            {
                usertableinfos[Index].Reset();
            }

            // Returns the issue and work-order options after the reset, so the client can refresh
            // both fields.
            return Json(new { success = true, postback1 = usertableinfo.UserIssueOption.ToString(), postback2 = usertableinfo.UserWOOption.ToString() });
        }

        [HttpPost]
        public JsonResult GetGeoCode(String address)
        {
            GeoCode Geo = new GeoCode();

            string Error = string.Empty;
            //calculate latitude and longitude
            try
            {
                Geo = GeoCode.GetCoordenates(address);
            }
            catch (Exception ex)
            {
                Error = ex.Message;
            }

            // On failure, Geo keeps the values of a new GeoCode. The exception text is not
            // returned; only success is false.
            return Json(new { success = string.IsNullOrEmpty(Error), latitude = Geo.Latitude, longitude = Geo.Longitude, formattedAddress = Geo.FormattedAddress });
        }
    }
}
