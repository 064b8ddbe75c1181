/*
 * Runs a serial-item count page whose whole state is one SerialItemCountObject cached in the page
 * session. The object is rebuilt from the Id when the view opens, and every later action reads it
 * lazily. The grid partials render its uncounted and counted serial lists. The JSON actions move
 * serials between those lists, either by selection or by barcode scan, persist the serial list,
 * and finish or close the count. Finishing and closing use a two-step exchange: the first call
 * returns a confirmation text, and the client calls again with a status code. Each JSON action
 * catches any exception and returns its message next to a success flag instead of letting it
 * escape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Csla;
using PrireZa.Web.Base;
using PrireZa.Web.Base.UI.Controllers;
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data.Validation;
using Csla.WORMapper;
using Csla.Core;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.BOL.Util;
using ValviVik.CribMaster.Data.Security;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.Session;
using ValviVik.CribMaster.BOL.Managers.SerialItemManager;

namespace CMWeb.Controllers
{
    public class SerialItemCountController : BaseController
    {
        /// <summary>
        /// Stored under the key "SerialItemCountObject" in CMSession.Page, so all actions of one
        /// page session work on the same instance. The setter is used whenever Create, Save or
        /// Persist hands back a new object, so later requests see that object.
        /// </summary>
        protected SerialItemCountObject ActiveObject
        {
            get
            {
                SerialItemCountObject _ActiveObject = CMSession.Page["SerialItemCountObject"] as SerialItemCountObject;
                if (_ActiveObject == null)
                {
                    // A fresh object is created only when none is cached, and creating one
                    // requires Add permission on the count type; without it the request fails
                    // with a PermissionException.
                    if (!SecurityMgrProxy.HasObjectPermission(typeof(SerialItemCountObject), Csla.WORMapper.Util.PermissionType.Add)) throw new PermissionException();
                    _ActiveObject = SerialItemCountObject.Create();
                    CMSession.Page["SerialItemCountObject"] = _ActiveObject;
                }
                return _ActiveObject;
            }
            set
            {
                CMSession.Page["SerialItemCountObject"] = value;
            }
        }

        #region Views
        /// <summary>
        /// Action that renders the Index View.
        /// </summary>
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult SerialItemCount(string Id)
        {
            // Opening the view always replaces the cached object with one built from Id, so counts
            // from an earlier page are never carried over.
            ActiveObject = SerialItemCountObject.Create(Id);
            return View(ActiveObject);
        }

        #endregion

        #region Partial Views

        public ActionResult _UncountedItemsGrid(string cmd, string itemserial)
        {
            return PartialView(ActiveObject.UncountedItems);
        }

        public ActionResult _CountedItemsGrid(string cmd, string itemserial)
        {
            // TotalCounted goes through ViewData because the partial's model is only the counted
            // list.
            ViewData["TotalCounted"] = ActiveObject.TotalCounted;
            return PartialView(ActiveObject.CountedItems);
        }

        #endregion

        #region Actions

        /// <summary>
        /// Action that marks the selected item serials as counted
        /// </summary>
        public JsonResult MarkSelectedItemSerialsCounted(string cmd, string serialid)
        {
            string ErrorString = String.Empty;
            List<ItemSerial> selectedItemSerials;
            try
            {
                selectedItemSerials = new List<ItemSerial>();
                // "all" copies every uncounted item into a separate list, so the loop does not
                // walk UncountedItems itself. Any other cmd selects the single uncounted serial
                // whose SerialID equals serialid, ignoring case.
                if (cmd == "all")
                    selectedItemSerials = ActiveObject.UncountedItems.ToList();
                else
                    selectedItemSerials.Add(ActiveObject.UncountedItems.FirstOrDefault(q => q.SerialID.Equals(serialid, StringComparison.CurrentCultureIgnoreCase)));

                foreach (ItemSerial itemSerial in selectedItemSerials)
                {
                    ActiveObject.AddSerialId(itemSerial);
                }
            }
            catch (Exception ex)
            {
                ErrorString = ex.Message;
            }


            // success is true only when no exception message was captured, and message is empty in
            // that case.
            JsonResult result = Json(new { success = (ErrorString.Length == 0), message = ErrorString.ToString() });
            return result;
        }

        /// <summary>
        /// Action that removes the selected serials from the counted list
        /// </summary>
        public JsonResult RemoveSelectedSerials(string cmd, string serialid)
        {
            string ErrorString = String.Empty;
            List<ItemSerial> selectedItemSerials;
            try
            {
                selectedItemSerials = new List<ItemSerial>();
                // Mirrors the selection in MarkSelectedItemSerialsCounted, but over the counted
                // list: "all" takes a copy of every counted item, otherwise the one matching
                // serialid.
                if (cmd == "all")
                    selectedItemSerials = ActiveObject.CountedItems.ToList();
                else
                    selectedItemSerials.Add(ActiveObject.CountedItems.FirstOrDefault(q => q.SerialID.Equals(serialid, StringComparison.CurrentCultureIgnoreCase)));

                foreach (ItemSerial itemSerial in selectedItemSerials)
                {
                    ActiveObject.RemoveSerialId(itemSerial);
                }
            }
            catch (Exception ex)
            {
                ErrorString = ex.Message;
            }


            JsonResult result = Json(new { success = (ErrorString.Length == 0), message = ErrorString.ToString() });
            return result;
        }

        public JsonResult SavePage()
        {
            string ErrorString = String.Empty;
            try
            {
                // PersistSerialIDList returns the object to keep from now on, so it is written
                // back into the session.
                ActiveObject = ActiveObject.PersistSerialIDList();
            }
            catch (Exception ex)
            {
                ErrorString = ex.Message;
            }
            return Json(new { success = (ErrorString.Length == 0), message = ErrorString.ToString() });

        }

        public JsonResult Okay(String status)
        {
            string ErrorString = String.Empty;
            string confirmation = string.Empty;
            try
            {
                //** Applies any edits to the input fields
                ActiveObject.ApplyEdit();
                // After ApplyEdit, a clean object asks for confirmation before saving. An empty
                // status returns the confirmation text with TotalCounted formatted in. Status "0"
                // (declined) reopens editing, and status "1" saves with Save(true). A dirty object
                // is saved at once with Save() and no question.
                if (!ActiveObject.IsDirty)
                {
                    if (String.IsNullOrEmpty(status))
                    {
                        confirmation = string.Format(ValviVik.CribMaster.BOL.Properties.Resources.IDS_MSG_CONFIRMSERIALIDCOUNT, ActiveObject.TotalCounted);
                    }
                    else if (status == "0")
                    {
                        // Opens a new edit level after the ApplyEdit above, so the object stays
                        // editable when the user declines.
                        ActiveObject.BeginEdit();
                    }
                    else if (status == "1")
                    {
                        this.ActiveObject = this.ActiveObject.Save(true);
                    }
                }
                else
                    this.ActiveObject = this.ActiveObject.Save();
            }
            catch (Exception ex)
            {
                ErrorString = ex.Message;
            }
            // success is false whenever a confirmation text is returned. Exceptions show up only
            // through message.
            return Json(new { success = String.IsNullOrEmpty(confirmation), confirmation = confirmation, status = status, message = ErrorString.ToString() });

        }

        /// <summary>
        /// Action that checks for unsaved changes before closing the window.
        /// </summary>

        public JsonResult OnClose(String status)
        {
            string ErrorString = String.Empty;
            string confirmation = string.Empty;
            var buttons = "YesNo";
            try
            {
                // The serial list is checked first with a Yes/No prompt. When the client calls
                // back with a status, this branch is skipped and the cycle-count detail check
                // below decides.
                if (ActiveObject.ItemSerialList.IsDirty && String.IsNullOrEmpty(status))
                {
                    confirmation = "There are unsaved changes. Are you sure you want to close the window?";
                }
                else if (ActiveObject.CycleCountDetailList.IsDirty)
                {
                    if (String.IsNullOrEmpty(status))
                    {
                        confirmation = ValviVik.CribMaster.BOL.Properties.Resources.IDS_MSG_RESETCOUNTEDSERIALIDLIST;
                        // A third choice is offered here. "1" clears every counted serial and then
                        // persists the detail list, "2" persists it as is, and any other status
                        // does nothing.
                        buttons = "YesNoCancel";
                    }
                    else
                    {
                        if (status == "1")//"Yes"
                        {
                            ActiveObject.RemoveAllSerialIds();
                            ActiveObject.PersistCycleCountDetailList();
                        }
                        else if (status == "2")//"No"
                        {
                            ActiveObject.PersistCycleCountDetailList();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorString = ex.Message;
            }
            return Json(new { success = String.IsNullOrEmpty(confirmation), confirmation = confirmation, buttons = buttons, status = status, message = ErrorString.ToString() });

        }

        public JsonResult ScanEnter(String barcode)
        {
            string Error = String.Empty;
            ItemSerial itemSerial = null;
            try
            {
                string Serial = null;
                // GetBarCodeID classifies the scanned text and passes the extracted value back
                // through Serial. "S" adds by serial ID, and "$S" adds by alternate scan code.
                string barCodeID = BarCodeResolver.GetBarCodeID(barcode, ref Serial);
                if (String.Equals(barCodeID, "S"))
                {
                    itemSerial = ActiveObject.AddSerialId(Serial);
                }
                else if (String.Equals(barCodeID, "$S"))
                {
                    itemSerial = ActiveObject.AddByAltScanCode(Serial);
                }
                else if (!ActiveObject.InCountedList(barcode))
                {
                    //Try to add barcode as is, whichever it is. Could be a Serial or an AltScanCode
                    itemSerial = ActiveObject.AddSerialId(barcode);
                }
            }
            catch (Exception ex)
            {
                Error = ex.Message;
            }

            // success also requires a resolved item. A raw barcode already in the counted list
            // leaves itemSerial null, so the reply is success false with an empty message.
            return Json(new { success = (itemSerial != null) && (string.IsNullOrEmpty(Error)), message = Error.ToString() });

        }

        public JsonResult UpdateReferenceDate(String value)
        {
            string Error = String.Empty;
            try
            {
                string Serial = null;
                string barCodeID = BarCodeResolver.GetBarCodeID(value, ref Serial);
                // The value is parsed with Convert.ToDateTime under the current culture. Text that
                // cannot be parsed ends up as the returned message.
                ActiveObject.ReferenceDate = Convert.ToDateTime(value);
            }
            catch (Exception ex)
            {
                Error = ex.Message;
            }

            return Json(new { success = (string.IsNullOrEmpty(Error)), message = Error.ToString() });
        }

        #endregion
    }
}
