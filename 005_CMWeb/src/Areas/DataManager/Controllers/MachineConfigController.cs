/*
 * Edits the configuration of one machine and its item assignments. Properties (GET) loads a
 * Machine, applies defaults and stores its id under session key "MachineID" and its drawers under
 * "DrawerList". The other actions go through GetSelectedMachine, which reloads the machine from
 * that id, so they rely on Properties having run first in the session. Drawer edits for type 1
 * machines stay in the session list, while field edits arrive as key, field and value strings that
 * are set by reflection and saved when valid. Item assignments are written as pending records,
 * then the item list partial is rendered again with recalculated totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Security;
using ValviVik.CribMaster.BOL.Util;
using PrireZa.ImportManager.Data;
using PrireZa.ImportManager.Data.Util;
using PrireZa.Web.Base;
using PrireZa.Web.Base.Util;
using PrireZa.Web.Base.Util.Helper;
using PrireZa.Web.Base.UI.Controllers;
using PrireZa.Web.Base.UI.Attributes;
using CMWeb.Areas.DataManager.Reports;
using DevExpress.XtraReports.UI;
using DevExpress.Web.Mvc;
using DevExpress.Web;

namespace CMWeb.Areas.DataManager.Controllers
{   
    public class MachineConfigController : PropertyBasePageController<MachineConfigController, Machine>
    {
        /// <summary>
        /// Use this method on all postbacks of the selected object
        /// This returns an updated version of the Machine that is held in session
        /// This new instance of the object will not contain changes from the UI unless your controller
        /// has altered the contents explicitly.  This is to be used to ensure that updates from the UI are
        /// actually submitted as recieved.
        /// </summary>
        private Machine GetSelectedMachine()
        {
            // Session["MachineID"] is the raw id string stored by Properties (GET). The model is
            // set here first so the view sees the same instance that the type-specific loading
            // below fills in.
            Machine machine = Machine.Get(Session["MachineID"]); // Get machine from Sessions
            ViewData.Model = machine;

            if (machine.MachineType == 1)
            {
                // A session drawer list is preferred over a fresh read, so unsaved drawer edits
                // made by UpdateDrawerNo survive this reload. Drawers are read and cached only
                // when the session holds none.
                if (machine.DrawerList == null)
                {
                    if (Session["DrawerList"] != null)
                        machine.DrawerList = Session["DrawerList"] as List<Machine.Drawer>;
                    else
                    {
                        // An empty list is assigned before GetDrawers is called, and that same
                        // list object is the one cached in session.
                        machine.DrawerList = new List<Machine.Drawer>();
                        machine.GetDrawers();
                        Session["DrawerList"] = machine.DrawerList;
                    }
                }
            }

            if (machine.MachineType == 2)
            {
                // The type 2 layout is not cached in session, so it is read again on every call.
                machine.GetExistingToolboxConfiguration();
            }
            return machine;
        }

        /// <summary>
        /// The field updates change and save a machine, so they need the rights of the machine
        /// page (its Properties view), which [CheckPermission] checks there; these actions have no
        /// view of their own for the attribute to find.
        /// </summary>
        private bool MayEditMachines()
        {
            var view = PrireZa.Web.Base.Managers.ViewManager.Global.GetView("/DataManager/MachineConfig/Properties");
            // All three conditions must hold. If the Properties view is not registered, every
            // field update is refused with HTTP 401.
            return Csla.ApplicationContext.User.Identity.IsAuthenticated && view != null && view.IsEnabled(this, null);
        }

        [HttpGet]
        [CheckPermission]
        [LicenseSecurity]
        public ActionResult Properties(string Id)
        {
            // The cast selects the object-typed Get overload, the same one GetSelectedMachine uses
            // with the session value.
            Machine machine = Machine.Get((object)Id);
            // Every later action that calls GetSelectedMachine reads the machine through this
            // session id.
            Session["MachineID"] = Id;

            if (machine.MachineType == 1)
            {
                if (machine.DrawerList == null)
                {
                    // Unlike GetSelectedMachine, this does not reuse a session list when the
                    // machine has no drawers loaded. It overwrites the session list with freshly
                    // read drawers, so unsaved drawer edits are dropped when the page is entered.
                    machine.DrawerList = new List<Machine.Drawer>();
                    machine.GetDrawers();
                    Session["DrawerList"] = machine.DrawerList;
                }

                // A starting drawer number of 0 counts as unset and becomes 128. Like the row
                // count default below, it is persisted by the save that follows when the machine
                // reports itself dirty.
                if (machine.StartingDrawerNo == 0)
                    machine.StartingDrawerNo = 128;
                
                ViewBag.Title = "ProStock";
            }
            else if (machine.MachineType == 2)
            {
                if (machine.RowCount == 0) machine.RowCount = 6; // Set the row count to default 
                machine.GetExistingToolboxConfiguration();
                ViewBag.Title = "Toolbox";
            }

            // Save returns the saved instance, which replaces the local one so the view is given
            // that object.
            if (machine.IsDirty)
                machine = machine.Save();

            ViewData["MachineType"] = machine.MachineType;
            ViewData.Model = machine;
            
            // CalcItemListTotals reads ViewData.Model, so it has to run after the model is
            // assigned above.
            CalcItemListTotals();
            
            return View();
        }

        /// <summary>
        /// The Base Control collects the response values and sets them automatically to the ActiveObject
        /// This is based upon an HTML Data tag named dataobjid that contains the type of object to edit
        /// Some controls (such as the DevExpress grid) do not provide a data keyed element to use here
        /// therefore we need to reacquire the object and use the overloaded Save method to save the changes
        /// </summary>
        [HttpPost]
        public ActionResult Properties(int Id, Machine model)
        {
            // The bound model is saved as posted, but the view is built from ActiveObject. That
            // object is reused when already set and otherwise reloaded from the session id.
            model.Save();
            ViewData["MachineType"] = model.MachineType;

            if (ActiveObject == null)
                ActiveObject = GetSelectedMachine();

            ViewData.Model = ActiveObject;
            
            CalcItemListTotals();
            
            return View();
        }

        public ActionResult BinConfigImport()
        {
            // The job id is put on UploadControlHelper before GetUploadedFiles runs, because the
            // completion handler passed below is invoked during that call.
            UploadControlHelper.JobId = GetSelectedMachine().JobID;
            UploadedFile[] uploadedFiles = UploadControlExtension.GetUploadedFiles(
                "ucParseConfigFile", UploadControlHelper.CSVValidationSettings, UploadControlHelper.ucParseConfigFileImport_FileUploadComplete);
            
            return PartialView();
        }

        public ActionResult Toolbox()
        {
            return PartialView("_Toolbox", GetSelectedMachine());
        }

        /// <summary>
        /// Update Toolbox Properties
        /// </summary>
        public ActionResult UpdateToolbox(int key, string field, string value)
        {
            if (!MayEditMachines())
                return new HttpUnauthorizedResult();

            Machine machine = Machine.Get(key);
            
            // The field name from the request picks a public instance property of Machine, and the
            // string value goes through that property type's converter. For example, field
            // "RowCount" with value "8" becomes the number 8.
            System.Reflection.PropertyInfo propInfo = ReflectHelper.GetProperty(typeof(Machine), field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            
            if (propInfo.CanWrite)
            {
                propInfo.SetValue(machine, System.ComponentModel.TypeDescriptor.GetConverter(propInfo.PropertyType).ConvertFromString(value), null);
                // An invalid value stays on the returned object but is not saved.
                if (machine.IsValid)
                    machine = machine.Save();
            }

            // JsonResult denies GET by default, so this answers only POST requests; a GET makes it
            // throw.
            return new JsonResult() { Data = machine };
        }

        #region ProStock Specific Methods

        public ActionResult ProStock(string Id)
        {
            return PartialView("_ProStock", GetSelectedMachine());
        }

        public ActionResult ProStockDrawerList()
        {
            Machine machine = GetSelectedMachine();
            return PartialView("_ProStockDrawerList", machine);
        }

        public ActionResult ProcessConfiguration()
        {
            ActiveObject = GetSelectedMachine();
            string results;
            // Pending records are written and the machine saved only when DoItemAssignments
            // succeeds; the results text is shown in either case.
            if (ActiveObject.DoItemAssignments(out results))
            {
                ActiveObject.WritePendingRecords();
                ActiveObject.Save();
            }

            ViewData["ProstockAssignmentResults"] = results;
            return PartialView("_ProcessConfiguration");
        }

        public ActionResult ReportViewerPartial()
        {
            ActiveObject = GetSelectedMachine();

            // A machine type other than 1 or 2 leaves ViewData["Report"] unset.
            if(ActiveObject.MachineType==1)
                ViewData["Report"] = new ProStockDrawerLayoutReport(ActiveObject);

            if (ActiveObject.MachineType == 2)
                ViewData["Report"] = new ToolboxReport(ActiveObject);
            
            return PartialView("_ReportViewerPartial");
        }

        public ActionResult ExportProstockReport()
        {
            Machine machine = GetSelectedMachine();

            // Any type other than 1, including a null type, exports the type 2 report.
            if(machine.MachineType==1)
                return ReportViewerExtension.ExportTo(new ProStockDrawerLayoutReport(machine));
            else 
                return ReportViewerExtension.ExportTo(new ToolboxReport(machine));
        }
        
        /// <summary>
        /// Updates Prostock machine configuration properties
        /// </summary>
        public ActionResult UpdateProStock(int key, string field, string value)
        {
            if (!MayEditMachines())
                return new HttpUnauthorizedResult();

            Machine machine = Machine.Get(key);
            
            System.Reflection.PropertyInfo propInfo = ReflectHelper.GetProperty(typeof(Machine), field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            
            if (propInfo.CanWrite)
            {
                propInfo.SetValue(machine, System.ComponentModel.TypeDescriptor.GetConverter(propInfo.PropertyType).ConvertFromString(value), null);
                if (machine.IsValid)
                    machine = machine.Save();
            }
            
            // The session drawer list is replaced by the saved machine's list. If that list is
            // null, the next GetSelectedMachine reads the drawers again.
            Session["DrawerList"] = machine.DrawerList;

            return new JsonResult() { Data = machine };
        }

        public ActionResult UpdateDrawerNo(int key, string field, string value, string MachineID)
        {
            // The machine comes from the MachineID argument rather than the session id, and its
            // drawers are resolved the same way as in GetSelectedMachine.
            Machine machine = Machine.Get(MachineID);

            if (machine.DrawerList == null)
            {
                if (Session["DrawerList"] != null)
                    machine.DrawerList = Session["DrawerList"] as List<Machine.Drawer>;
                else
                {
                    machine.DrawerList = new List<Machine.Drawer>();
                    machine.GetDrawers();
                    Session["DrawerList"] = machine.DrawerList;
                }
            }

            // First throws InvalidOperationException when no drawer has the drawer number given as
            // key.
            Machine.Drawer drawer = machine.DrawerList.First(i => i.drawerNo == key);

            System.Reflection.PropertyInfo propInfo = drawer.GetType().GetProperty(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.SetProperty);
            
            // The value is converted as in UpdateToolbox; a property that cannot be written is
            // left unchanged.
            if (propInfo.CanWrite)
                propInfo.SetValue(drawer, System.ComponentModel.TypeDescriptor.GetConverter(propInfo.PropertyType).ConvertFromString(value), null);

            // DoTotals recalculates after the change. Nothing is saved to the database here: the
            // edited drawer is kept only in the session list, which GetSelectedMachine reuses on
            // later calls.
            machine.DoTotals();
            Session["DrawerList"] = machine.DrawerList;

            return new JsonResult() { Data = machine };
        }
        #endregion
        #region Methods Common to Toolbox and ProStock

        public ActionResult MachineItemList(string Id)
        {
            // An ActiveObject that is already present is reused; otherwise the machine is reloaded
            // from the session id.
            if(ActiveObject==null)
                ActiveObject = GetSelectedMachine();

            ViewData.Model = ActiveObject;
            ViewData["MachineID"] = ActiveObject.MachineID;
            ViewData["MachineType"] = ActiveObject.MachineType;

            CalcItemListTotals();
            // The partial's model is the assignment list, while ViewData.Model stays the machine
            // that CalcItemListTotals reads.
            return PartialView("_MachineItemList", ActiveObject.ItemAssignmentList);
        }

        /// <summary>
        /// Sums slots over the assignments. A type 1 or null-type machine counts SlotSize times
        /// TotalBins, so SlotSize 2 and TotalBins 3 give 6. Other types count TotalBins for coil
        /// type 0 and twice that for any other coil type, so 3 bins give 3 or 6. Nothing is set
        /// when ViewData.Model is null.
        /// </summary>
        private void CalcItemListTotals()
        {
            int totalSlots = 0;
            if (ViewData.Model != null)
            {
                Machine model = ViewData.Model as Machine;
                
                // If machine type is prostock or not specified
                foreach (pItem item in model.ItemAssignmentList)
                {
                    // Calculates totals for bins|slots based on machine type when in edit mode
                    if (model.MachineType.GetValueOrDefault(1) == 1) 
                       totalSlots += item.SlotSize * item.TotalBins;
                    else
                    {
                        if (item.CoilType == 0)
                            totalSlots += item.TotalBins;
                        else
                            totalSlots += (item.TotalBins*2);
                    }
                    
                }
                ViewData["TotalSlots"] = totalSlots;
                // TotalItems counts assignment entries, not bins or slots.
                ViewData["TotalItems"] = model.ItemAssignmentList.Count;
            }
        }

        /// <summary>
        /// ValidateInput(false) turns off ASP.NET request validation, so posted text containing
        /// markup characters reaches the binder.
        /// </summary>
        [HttpPost, ValidateInput(false)]
        public ActionResult AddNewItem([ModelBinder(typeof(CMModelBinder))] pItem obj)
        {
            if (ModelState.IsValid)
            {
                try
                {
                    PrireZa.ImportManager.Data.Util.Utilities.CreatePendingRecord<pItem>(obj);
                }
                catch (Exception ex)
                {
                    // Errors from the pending write are reported through EditError instead of
                    // failing the request, and the list is rendered either way.
                    ViewData["EditError"] = ex.Message;
                }
            }
            else
            {
                ViewData["EditError"] = "Please, correct all errors.";
                // The rejected object is handed back as EditableObject along with the error.
                ViewData["EditableObject"] = obj;
            }

            // The machine is reloaded after the write, so the list and totals come from a fresh
            // instance rather than the one held before the change.
            ActiveObject = GetSelectedMachine();
            ViewData.Model = ActiveObject;
            ViewData["MachineID"] = ActiveObject.MachineID;
                        
            CalcItemListTotals();

            return PartialView("_MachineItemList", ActiveObject.ItemAssignmentList);
        }

        [HttpPost, ValidateInput(false)]
        public ActionResult UpdateItem([ModelBinder(typeof(CMModelBinder))] pItem obj)
        {
            if (ModelState.IsValid)
            {
                try
                {
                    PrireZa.ImportManager.Data.Util.Utilities.UpdatePendingRecord<pItem>(obj);
                }
                catch (Exception ex)
                {
                    ViewData["EditError"] = ex.Message;
                }
            }
            else
            {
                ViewData["EditError"] = "Please, correct all errors.";
            }

            ActiveObject = GetSelectedMachine();
            ViewData.Model = ActiveObject;
            ViewData["MachineID"] = ActiveObject.MachineID;
            CalcItemListTotals();

            return PartialView("_MachineItemList", ActiveObject.ItemAssignmentList);
        }

        [HttpPost, ValidateInput(false)]
        public ActionResult DeleteItem([ModelBinder(typeof(CMModelBinder))] pItem obj)
        {
            // Only ItemID of the bound object is used. An id of 0 or below skips the delete, but
            // the list is still rendered again.
            int itemID = obj.ItemID;
            if (itemID > 0)
            {
                try
                {
                    PrireZa.ImportManager.Data.Util.Utilities.DeletePendingObject<pItem>(itemID);
                }
                catch (Exception ex)
                {
                    ViewData["EditError"] = ex.Message;
                }
            }
            ActiveObject = GetSelectedMachine();
            ViewData.Model = ActiveObject;
            ViewData["MachineID"] = ActiveObject.MachineID;
            
            CalcItemListTotals();

            return PartialView("_MachineItemList", ActiveObject.ItemAssignmentList);
        }


        public ActionResult Items()
        {
            System.Collections.IList objList = null;
            objList = ObjectListFactory.GetReadOnlyList(typeof(INVENTRY), string.Empty, string.Empty);
            return PartialView(objList);
        }

        public JsonResult CheckForItemSizeInfo(string itemValue)
        {
            INVENTRY item = INVENTRY.Get(itemValue);

            if (item != null)
            {
                // Every name starts with an empty value, so a field the item lacks comes back as
                // an empty string.
                Dictionary<string, string> udfs = new Dictionary<string, string>();
                udfs.Add("UDFWeighStationItemWeight", string.Empty);
                udfs.Add("UDFProStockSlotSize", string.Empty);
                udfs.Add("UDFToolboxCoilDepth", string.Empty);
                udfs.Add("UDFToolboxCoilType", string.Empty);
                udfs.Add("UDFProlockCount", string.Empty);

                IWxCustomFields item_cf = item;
                // INVENTRY is read through its IWxCustomFields interface, and fields whose names
                // are not in the dictionary are ignored.
                foreach (CustomField itemField in item_cf.FieldList)
                    if (udfs.ContainsKey(itemField.Name))
                        udfs[itemField.Name] = itemField.Value;

                // Values are read back by position in the order the names were added above, so the
                // adds and these reads must be kept in step.
                string itemWeight=udfs.ElementAt(0).Value;
                string slotSize = udfs.ElementAt(1).Value;
                string coilDepth = udfs.ElementAt(2).Value;
                // The coil type text is parsed as a CoilType.Types name or number and stored as a
                // byte. Empty text gives null, and text that matches no member makes Enum.Parse
                // throw.
                byte? coilType = string.IsNullOrEmpty(udfs.ElementAt(3).Value) ? (byte?)null : Convert.ToByte(Enum.Parse(typeof(CoilType.Types), udfs.ElementAt(3).Value));
                string prolockCount = udfs.ElementAt(4).Value;

                var result = new
                {
                    itemWeight = itemWeight,
                    slotSize = slotSize,
                    coilDepth = coilDepth,
                    coilType = coilType,
                    prolockCount = prolockCount,
                    itemCost = item.IssuePrice
                };
                
                return Json(result);
            }

            // An unknown item yields an empty JSON object rather than an error.
            return Json(new { });
        }

        #endregion
    }
}
