#region

using System;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Web.Mvc;
using PrireZa.Web.Base;
using PrireZa.Web.Base.Session;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;
using PrireZa.Web.Base.Util.Helper;
using CMWeb.Models;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Localization;

#endregion

namespace CMWeb.Controllers
{
    /// <summary>
    /// RFID properties and batch-log editing, plus the tag capture popup that binds scanned tags to
    /// items, serials, crib bins, employees or lots.
    /// </summary>
    public class RFIDController : PropertyBasePageController<RFIDController, RFID>
    {
        /// <summary>
        /// Lasts only one request; tag state that must span the popup's calls lives in
        /// CMSession.Page instead.
        /// </summary>
        private int _cTags;

        #region Properties Controls

        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Properties(string id)
        {
            if (ObjectType != null && !HasViewOrEditPermission(ObjectType))
                throw new Exception(UserID + " does not have access to view this page.");

            ActiveObject = GetObject(id);

            ViewData.Model = ActiveObject;
            return View();
        }

        public ActionResult overrideCribEditValueChanged(string overrideCribValue)
        {
            string cribName = string.Empty;

            // Empty input yields an empty name without a lookup; non-numeric input throws from
            // Convert.ToInt32.
            if (string.IsNullOrEmpty(overrideCribValue))
                cribName = "";
            else
            {
                var crib = Crib.GetFirst("Crib={0}", string.Empty, Convert.ToInt32(overrideCribValue));
                cribName = crib.Name;
            }

            return Json(new
            {
                dependentFieldValue = cribName
            });
        }

        [HttpPost]
        [ValidateInput(false)]
        public JsonResult Save(RFID viewmodel)
        {
            GetCustomFieldsValues(viewmodel);
            return SaveAndReturn(viewmodel);
        }

        #endregion

        #region BatchLog Grid

        public ActionResult _BatchLogGrid(string id)
        {
            // The id argument is ignored; the grid is built from the current or selected object.
            if (ActiveObject == null)
                ActiveObject=GetSelectedObject();

            return PartialView("_BatchLogGrid", ActiveObject.BatchLogList);
        }

        [HttpPost]
        [ValidateInput(false)]
        public ActionResult UpdateBatchLogGrid([ModelBinder(typeof(CMModelBinder))] BatchLog obj, string parentid, string origBatchLogNo)
        {
            ActiveObject = GetObject(parentid, false);
            if (ModelState.IsValid)
            {
                try
                {
                    // Looked up by the original key because the posted row may carry an edited
                    // key; the key itself is not among the copied fields.
                    var editedObject = ActiveObject.BatchLogList.FindKey(origBatchLogNo);
                    editedObject.BeginEdit();

                    editedObject.BatchHomeCrib = obj.BatchHomeCrib;
                    editedObject.BatchCrib = obj.BatchCrib;
                    editedObject.BatchEmployee = obj.BatchEmployee;
                    editedObject.BatchIssuedTo = obj.BatchIssuedTo;
                    editedObject.BatchWOID = obj.BatchWOID;
                    editedObject.BatchItemQualifier = obj.BatchItemQualifier;
                    editedObject.BatchQuantity = obj.BatchQuantity;
                    editedObject.BatchReasonCode = obj.BatchReasonCode;
                    editedObject.BatchUser1 = obj.BatchUser1;
                    editedObject.BatchUser2 = obj.BatchUser2;
                    editedObject.BatchUser3 = obj.BatchUser3;
                    editedObject.BatchUser4 = obj.BatchUser4;
                    editedObject.BatchUser5 = obj.BatchUser5;
                    editedObject.BatchUser6 = obj.BatchUser6;
                    editedObject.BatchStatusCode = obj.BatchStatusCode;
                    // Edits are committed only when the row is savable; exceptions are shown in
                    // the grid rather than thrown.
                    if (editedObject.IsSavable)
                        editedObject.ApplyEdit();
                }
                catch (Exception ex)
                {
                    ViewData["EditError"] = ex.Message;
                }
            }
            else
            {
                ViewData["EditError"] = "Please, correct all errors.";
                // Every model-binding error, with its exception, is appended to the message shown
                // in the grid.
                foreach (ModelError error in ViewData.ModelState.SelectMany(x => x.Value.Errors))
                    ViewData["EditError"] +=
                        string.Format("\n\r{0}\n\r{1}", error.ErrorMessage, error.Exception);
            }
            return PartialView("_BatchLogGrid", ActiveObject.BatchLogList);
        }

        [HttpPost]
        [ValidateInput(false)]
        public ActionResult DeleteBatchLogGrid([ModelBinder(typeof(CMModelBinder))] BatchLog obj, string parentid, string childid)
        {
            ActiveObject = GetObject(parentid, false);
            try
            {
                // A child key that no longer exists is ignored, and the grid re-renders unchanged.
                var existingObj = ActiveObject.BatchLogList.FindKey(childid);
                if (existingObj != null)
                    ActiveObject.BatchLogList.Remove(existingObj);
            }
            catch (Exception ex)
            {
                ViewData["EditError"] = ex.Message;
            }
            return PartialView("_BatchLogGrid", ActiveObject.BatchLogList);
        }

        #endregion BatchLog Grid

        #region RFID Tagging
        /// <summary>
        /// Null until _AssignTagsPopup runs; AddTag and btnAssignTagsClick dereference it, so the
        /// popup must open first in the page session.
        /// </summary>
        private StringCollection CumulativeTags
        {
            get
            {
                return CMSession.Page["_cumulativeTags"] as StringCollection;
            }
            set
            {
                CMSession.Page["_cumulativeTags"] = value;
            }
        }

        /// <summary>
        /// Read with .Value in AddTag, so it must have been set by _AssignTagsPopup before any tag
        /// is added.
        /// </summary>
        private bool? AllowMultipleTags
        {
            get
            {
                return CMSession.Page["_AllowMultipleTags"] as bool?;
            }
            set
            {
                CMSession.Page["_AllowMultipleTags"] = value;
            }
        }

        public string ItemID
        {
            get
            {
                return CMSession.Page["_ItemID"] as string;
            }
            set
            {
                CMSession.Page["_ItemID"] = value;
            }
        }

        /// <summary>
        /// Set only by a LotNumber capture and kept in the page session, so a later Inventory or
        /// CribBin popup still reports that lot.
        /// </summary>
        public int? lotNo
        {
            get
            {
                return CMSession.Page["_lotNo"] as int?;
            }
            set
            {
                CMSession.Page["_lotNo"] = value;
            }
        }

        public string lotNumber
        {
            get
            {
                return CMSession.Page["_lotNumber"] as string;
            }
            set
            {
                CMSession.Page["_lotNumber"] = value;
            }
        }

        public ActionResult _AssignTagsPopup(string captureType, string id)
        {
            StringBuilder memoMessage = new StringBuilder();
            // Each popup open resets the tag list and defaults to a single tag, so TotalTags is
            // always "0" when the popup appears.
            AllowMultipleTags = false;
            CumulativeTags = new StringCollection();
            // Inventory always allows several tags; SerialInformation, Employee and LotNumber
            // allow one; an unrecognized captureType leaves the message empty.
            if (captureType != null && captureType.Equals("Inventory"))
            {
                INVENTRY inv = INVENTRY.GetFirst("ItemNumber = {0}",string.Empty,id);
                memoMessage.AppendFormat(String.Format(MultiLanguageHelper.Localize("AssigningTagsMessage") + "\r\n",
                    MultiLanguageHelper.Localize("Item"), id));
                // A null lotNo compares false, so the lot line appears only after a LotNumber
                // capture earlier in this page session.
                if (lotNo > 0)
                {
                    memoMessage.AppendFormat(String.Format(MultiLanguageHelper.Localize("LotNumberAssigned") + "\r\n",
                           lotNumber));
                }
                memoMessage.Append(MultiLanguageHelper.Localize("MultipleTagsPermitted") + "\r\n");
                memoMessage.Append(MultiLanguageHelper.Localize("ScanTagBarcodes") + "\r\n");
                AllowMultipleTags = true;
            }
            else
                if (captureType != null && captureType.Equals("SerialInformation"))
                {
                    ItemSerial serial = ItemSerial.GetFirst("SerialID = {0}", string.Empty, id);
                    ItemID = serial.ItemNumber;
                    memoMessage.AppendFormat(String.Format(MultiLanguageHelper.Localize("AssigningTagsMessage") + "\r\n", MultiLanguageHelper.Localize("SerialID"), id));
                    memoMessage.Append(MultiLanguageHelper.Localize("OnlyOneTagPermitted") + "\r\n");
                    memoMessage.Append(MultiLanguageHelper.Localize("ScanOneTagBarcode") + "\r\n");
                    AllowMultipleTags = false;
                }
                else
                    if (captureType != null && captureType.Equals("CribBin"))
                    {
                        STATION station = STATION.GetFirst("CribBin = {0}", string.Empty, id);
                        ItemID = station.Item;
                        bool serialized = true;

                        if (string.IsNullOrEmpty(ItemID))
                        {
                            //station is empty and can't have a serialized item;
                            serialized = false;
                        }
                        else
                        {
                            if (!station.IsSerialized)
                            {
                                //station is not empty but item isn't serialized
                                serialized = false;
                            }
                        }
                        // A crib bin takes several tags only when it is empty or holds a
                        // non-serialized item.
                        AllowMultipleTags = !serialized;
                        memoMessage.AppendFormat(String.Format(MultiLanguageHelper.Localize("AssigningTagsMessage") + "\r\n",
                            MultiLanguageHelper.Localize("CribBin"), id));
                        if (lotNo > 0)
                        {
                            memoMessage.AppendFormat(String.Format(MultiLanguageHelper.Localize("LotNumberAssigned") + "\r\n",
                                   lotNumber));
                        }
                        if (AllowMultipleTags.HasValue && AllowMultipleTags.Value)
                        {
                            memoMessage.Append(MultiLanguageHelper.Localize("MultipleTagsPermitted") + "\r\n");
                            memoMessage.Append(MultiLanguageHelper.Localize("ScanTagBarcodes") + "\r\n");
                        }
                        else
                        {
                            memoMessage.Append(MultiLanguageHelper.Localize("OnlyOneTagPermitted") + "\r\n");
                            memoMessage.Append(MultiLanguageHelper.Localize("ScanOneTagBarcode") + "\r\n");
                        }
                    }
                    else
                        if (captureType != null && captureType.Equals(typeof(EMPLOYEE).Name))
                        {
                            EMPLOYEE emp = EMPLOYEE.GetFirst("ID = {0}", string.Empty, id);
                            memoMessage.AppendFormat(String.Format(MultiLanguageHelper.Localize("AssigningTagsToEmp") + "\r\n",
                                id, emp.Name));
                            memoMessage.Append(MultiLanguageHelper.Localize("OnlyOneTagPermitted") + "\r\n");
                            memoMessage.Append(MultiLanguageHelper.Localize("ScanOneTagBarcode") + "\r\n");
                            AllowMultipleTags = false;
                        }
                        else
                            if (captureType != null && captureType.Equals(typeof(LotNumber).Name))
                            {
                                LotNumber lotNumberObj = LotNumber.GetFirst("LotNo = {0}", string.Empty, id);
                                // Throws if id is not an integer, after the lot lookup has already
                                // run.
                                lotNo = int.Parse(id);
                                ItemID = lotNumberObj.LotItemNumber;
                                lotNumber = lotNumberObj.LotNumberMember;
                                memoMessage.AppendFormat(String.Format(MultiLanguageHelper.Localize("AssigningTagsMessage") + "\r\n",
                                MultiLanguageHelper.Localize("LotNumber"), lotNumber));
                                memoMessage.Append(MultiLanguageHelper.Localize("OnlyOneTagPermitted") + "\r\n");
                                memoMessage.Append(MultiLanguageHelper.Localize("ScanOneTagBarcode") + "\r\n");
                                AllowMultipleTags = false;
                            }
            ViewData["MemoMessage"] = memoMessage.ToString();
            ViewData["captureType"] = captureType;
            _cTags = CumulativeTags != null ? CumulativeTags.Count : 0;
            ViewData["TotalTags"] = _cTags > 0 ? _cTags.ToString() : "0";

            return PartialView();
        }

        public ActionResult AddTag(string tag)
        {
            string tagIsValid = null;
            String _memoMessage = string.Empty;
            bool? _allowMultipleTags = false;
            bool _wasAddded = false;
            bool allowed = true;
            // One scan may carry several tags separated by '/', e.g. "/A.../B..." gives two
            // candidates; empty pieces fail validation and are skipped.
            string[] _multiTags = tag.Split('/');

            foreach (string thisTag in _multiTags)
            {
                tagIsValid = IsValidTagValue(thisTag);
                if ((!string.IsNullOrEmpty(tagIsValid)) && allowed)
                {
                    // Duplicates already in the cumulative list are skipped silently.
                    if ((allowed) && ((CumulativeTags.Count == 0) || (!CumulativeTags.Contains(tagIsValid))))
                    {
                        CumulativeTags.Add(tagIsValid);
                        _cTags = CumulativeTags.Count;
                        ViewData["TotalTags"] = _cTags > 0 ? _cTags.ToString() : "0";
                        _wasAddded = true;
                        _allowMultipleTags = AllowMultipleTags;
                        // In single-tag mode the first accepted tag closes the loop, so the rest
                        // of the scan is ignored.
                        allowed = AllowMultipleTags.Value; //no more tag additions if false
                        _memoMessage += String.Format("{0}\r\n", tagIsValid);
                    }
                }
            }

            return Json(new
            {
                tagsAdded = _memoMessage,
                cTags = CumulativeTags,
                allowMultipleTags = _allowMultipleTags,
                wasAdded = _wasAddded,
                totaltags = ViewData["TotalTags"]
            }
           );
        }
        /// <summary>
        /// Returns the tag trimmed, or null when it is not exactly 24 digit or uppercase A–F
        /// characters; lowercase hex is rejected.
        /// </summary>
        public static string IsValidTagValue(string XTag)
        {
            string _validTag = null;
            //1. trim leading forward slashes and trailing white space
            XTag = XTag.TrimStart('/');
            XTag = XTag.TrimEnd();

            //2. validate that tag is 24 characters, HEX
            int tagLength = XTag.Length;
            if (tagLength == 24)
            {
                bool validFormat = true;
                //check to see if its hex
                for (int i = 0; (i < tagLength) && validFormat; i++)
                {
                    if (!((Char.IsNumber((XTag[i])) || ((XTag[i] >= 'A' && XTag[i] <= 'F')))))
                    {
                        validFormat = false;
                    }
                }
                if (validFormat)
                {
                    _validTag = XTag;
                }
            }
            return _validTag;
        }

        public bool WarnOnTagReassignment
        {
            get
            {
                // Missing setting defaults to 1, so the reassignment warning is on unless the
                // option is set below 1.
                return GlobalSettingsCache.Get("Options", "RFIDWarnOnTagReassignment", 1) >= 1;
            }
        }

        //used in the popup control
        public ActionResult btnAssignTagsClick(string captureType, string ID, string status, string tag, int? overrideCribValue)
        {
            string _messageStr = string.Empty;
            string warnStr = string.Empty;
            String displayContext = string.Empty;
            // Status drives a client round-trip: 1 first try, -1 cancelled, 2/3 pending old-tag
            // removal, 4 new tag with warnings, 5/6 reassignment pending.
            int _status = String.IsNullOrEmpty(status) ? 1 : Convert.ToInt32(status);
            string dispatchStr = string.Empty;

            // Only the count of scanned tags is checked; the tag actually assigned is the tag
            // argument.
            if (CumulativeTags.Count < 1)
            {
                dispatchStr = String.Format(MultiLanguageHelper.Localize("AttachTagsMessage1"),
                    captureType, ID);
                _status = -1;
            }

            int assignCount = 0;
            int withdrawalCount = 0;
            string RFIDToAssign = tag;
            String oldContext = string.Empty;
            String filter = string.Empty;
            String displayOldContext = string.Empty;

            //only used when item is serialized; 
            if (captureType != null && (captureType.Equals(typeof(EMPLOYEE).Name)
                || (captureType.Equals("CribBin") && AllowMultipleTags != true) || captureType.Equals("SerialInformation")))
            {
                if (captureType != null && captureType.Equals(typeof(EMPLOYEE).Name))
                {
                    filter = "EmployeeID = {0}";
                    oldContext = string.Format(MultiLanguageHelper.Localize("TagAlreadyAssociated"),
                        MultiLanguageHelper.Localize("Employee"), ID, tag);
                    displayOldContext = string.Format(MultiLanguageHelper.Localize("AssociatedWithOtherTag"),
                        MultiLanguageHelper.Localize("Employee"), ID);
                }
                else
                    if (captureType != null && captureType.Equals("SerialInformation"))
                    {
                        filter = "SerialID = {0}";
                        oldContext = string.Format(MultiLanguageHelper.Localize("TagAlreadyAssociated"),
                            MultiLanguageHelper.Localize("SerialID"), ID, tag);
                        displayOldContext = string.Format(MultiLanguageHelper.Localize("AssociatedWithOtherTag"),
                            MultiLanguageHelper.Localize("SerialID"), ID);
                    }
                    else
                        if (captureType != null && captureType.Equals("CribBin"))
                        {
                            filter = "CribBin = {0}";
                            oldContext = string.Format(MultiLanguageHelper.Localize("TagAlreadyAssociated"),
                                MultiLanguageHelper.Localize("CribBin"), ID, tag);
                            displayOldContext = string.Format(MultiLanguageHelper.Localize("AssociatedWithOtherTag"),
                                MultiLanguageHelper.Localize("CribBin"), ID);
                        }

                // For single-tag targets, finds the tag already bound to this employee, serial or
                // crib bin so it can be replaced.
                RFID otherTag = RFID.GetFirst(filter, string.Empty, ID);
                // Statuses 4 to 6 skip this block because the old tag was already handled in an
                // earlier round.
                if ((otherTag != null) && (_status != -1) && (_status <= 3))
                {
                    // Re-scanning the tag the target already has cancels with a message instead of
                    // rewriting the same record.
                    if (_status == 1 && RFIDToAssign.CompareTo(otherTag.RFIDMember) == 0)
                    {
                        dispatchStr = oldContext;
                        _status = -1; //cancel all processing
                    }
                    else
                    {
                        // The first round only warns; the old tag is cleared when the client
                        // resubmits with status 2.
                        if (_status == 1)
                        {
                            warnStr = String.Format(oldContext + String.Format(MultiLanguageHelper.Localize("DiscardOldTag"), tag));
                            _status = 2; //give another chance without the overwrite option                    
                        }
                        else
                        {
                            // Status 3 means the warnings were already shown, so the cleared old
                            // tag is saved regardless of them.
                            otherTag.ClearAssignment();

                            // This short-circuit &saves& processing cycles.
                            if (_status == 3 ||
                                !ExceptionHelper.ShowWarningsOrErrors(otherTag, ref _messageStr, ref warnStr))
                                otherTag = otherTag.Save();
                            else
                                _status = 3; // halt processing cycles.
                        }
                    }
                }
            }

            // The new tag is assigned only when no earlier step produced a warning, error or
            // cancel message.
            if (string.IsNullOrEmpty(warnStr) && string.IsNullOrEmpty(_messageStr) && string.IsNullOrEmpty(dispatchStr))
            {
                string RFIDVal = tag;
                int isAssigned;
                string OldContext = string.Empty;

                // 1 means no record exists for the tag, 2 bound to something, 3 record exists but
                // unbound.
                isAssigned = RFIDIsAssigned(RFIDVal, out OldContext);
                if (isAssigned == 1)
                {
                    // Only a brand-new tag record gets the Out status; reused records keep theirs.
                    RFID rfid = RFID.Create();
                    rfid.RFIDMember = RFIDVal;
                    if (captureType != null && captureType.Equals(typeof(EMPLOYEE).Name))
                    {
                        rfid.EmployeeID = ID;
                        rfid.LotNo = 0;
                    }
                    else
                        if (captureType != null && captureType.Equals("Inventory"))
                        {
                            rfid.ItemNumber = ID;
                            rfid.OverrideCrib = overrideCribValue;
                        }
                        else
                            if (captureType != null && captureType.Equals("SerialInformation"))
                            {
                                rfid.ItemNumber = ItemID;
                                rfid.SerialID = ID;
                                rfid.LotNo = 0;
                            }
                            else
                                if (captureType != null && captureType.Equals(typeof(LotNumber).Name))
                                {
                                    rfid.LotNo = lotNo;
                                    rfid.ItemNumber = ItemID;
                                }
                                else
                                    if (captureType != null && captureType.Equals("CribBin"))
                                    {
                                        rfid.ItemNumber = ItemID;
                                        rfid.CribBin = ID;
                                    }
                    rfid.SetStatus(RFIDStatus.Out, 0, DateTimeHelper.Now, EMPLOYEE.GetCurrentUserId());

                    // This short-circuit & saves & processing cycles.
                    if (_status == 4 ||
                        !ExceptionHelper.ShowWarningsOrErrors(rfid, ref _messageStr, ref warnStr))
                    {
                        rfid = rfid.Save();
                        assignCount++;
                    }
                    // Any warning parks the call at status 4; resubmitting with 4 saves the new
                    // tag despite the warnings.
                    if (!string.IsNullOrEmpty(warnStr)) _status = 4;

                }
                else
                {
                    RFID rfidItem = RFID.GetFirst("RFID = {0}", string.Empty, RFIDVal);
                    if (rfidItem != null)
                    {
                        // Reassigning a tag bound elsewhere warns once; the resubmit with status 5
                        // skips this and proceeds.
                        if ((_status != 5) && WarnOnTagReassignment && (isAssigned == 2) && string.IsNullOrEmpty(warnStr))
                        {
                            //show the warning only once. Put it in the Warning and not the Error
                            warnStr = String.Format("{0}\r\nDo you want to reassign this tag number {1} ?", OldContext, tag);
                            _status = 5; //give another chance without the overwrite option                    
                        }
                        // The old binding is cleared before the new target is set, so the tag
                        // never points at two targets.
                        if (string.IsNullOrEmpty(warnStr))
                        {
                            rfidItem.ClearAssignment();

                            if (captureType != null && captureType.Equals(typeof(EMPLOYEE).Name))
                            {
                                rfidItem.EmployeeID = ID;
                            }
                            else
                                if (captureType != null && captureType.Equals("Inventory"))
                                {
                                    rfidItem.ItemNumber = ID;
                                    rfidItem.OverrideCrib = overrideCribValue;
                                }
                                else
                                    if (captureType != null && captureType.Equals(typeof(LotNumber).Name))
                                    {
                                        rfidItem.ItemNumber = ItemID;
                                        rfidItem.LotNo = int.Parse(ID);
                                    }
                                    else
                                        if (captureType != null && captureType.Equals("SerialInformation"))
                                        {
                                            rfidItem.ItemNumber = ItemID;
                                            rfidItem.SerialID = ID;
                                        }
                                        else
                                            if (captureType != null && captureType.Equals("CribBin"))
                                            {
                                                rfidItem.ItemNumber = ItemID;
                                                rfidItem.CribBin = ID;
                                            }

                            // This short-circuit & saves & processing cycles.
                            if (_status == 6 ||
                                !ExceptionHelper.ShowWarningsOrErrors(rfidItem, ref _messageStr, ref warnStr))
                            {
                                rfidItem = rfidItem.Save();
                                if (isAssigned == 2)
                                { withdrawalCount++; }
                                if (isAssigned == 3)
                                { assignCount++; }
                            }

                            // Warnings park the call at status 6; resubmitting with 6 saves
                            // despite them.
                            if (!string.IsNullOrEmpty(warnStr)) _status = 6;
                        }
                    }
                }
            }
            // Empty warning and message strings go out as null.
            return Json(new
            {
                status = _status,
                displayOldContext = dispatchStr,
                warnStr = string.IsNullOrEmpty(warnStr)?null:warnStr,
                messageStr = string.IsNullOrEmpty(_messageStr)?null:_messageStr
            });
        }

        /// <summary>
        /// Returns 1 when the tag has no record, 2 when it is bound, 3 when it exists but is
        /// unbound.
        /// </summary>
        private int RFIDIsAssigned(string Tag, out String OldContext)
        {
            int returnVal = 0;
            OldContext = string.Empty;
            RFID tagItem = RFID.GetFirst("RFID = {0}", string.Empty, Tag);
            if (tagItem != null)
            {
                // Every check below runs, so OldContext names the last bound field; a lot binding
                // is reported over an item binding.
                returnVal = 3;
                if (!string.IsNullOrEmpty(tagItem.EmployeeID))
                {
                    returnVal = 2;
                    OldContext = string.Format(MultiLanguageHelper.Localize("TagAlreadyAssigned")
                         , Tag, MultiLanguageHelper.Localize("Employee"), tagItem.EmployeeID);
                }
                if (!string.IsNullOrEmpty(tagItem.ItemNumber))
                {
                    returnVal = 2;
                    OldContext = string.Format(MultiLanguageHelper.Localize("TagAlreadyAssigned")
                        , Tag, MultiLanguageHelper.Localize("ItemNumber"), tagItem.ItemNumber);
                }
                if (!string.IsNullOrEmpty(tagItem.SerialID))
                {
                    returnVal = 2;
                    OldContext = string.Format(MultiLanguageHelper.Localize("TagAlreadyAssigned")
                        , Tag, MultiLanguageHelper.Localize("SerialID"), tagItem.SerialID);
                }
                if (!string.IsNullOrEmpty(tagItem.CribBin))
                {
                    returnVal = 2;
                    OldContext = string.Format(MultiLanguageHelper.Localize("TagAlreadyAssigned")
                        , Tag, MultiLanguageHelper.Localize("CribBin"), tagItem.CribBin);
                }
                if (!string.IsNullOrEmpty(tagItem.LotNumber))
                {
                    returnVal = 2;
                    OldContext = string.Format(MultiLanguageHelper.Localize("TagAlreadyAssigned")
                        , Tag, MultiLanguageHelper.Localize("LotNumber"), tagItem.LotNumber);
                }
            }
            else
            {
                returnVal = 1;
            }
            return returnVal;
        }
        #endregion
    }
}
