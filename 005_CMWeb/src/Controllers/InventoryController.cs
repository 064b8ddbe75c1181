/*
 * Serves the inventory item properties page and its tabs as MVC actions that share one item held
 * by the base controller as ActiveObject. Properties loads the item and resets tab and craft-code
 * state for the page. The grid actions (bins, suppliers, kit, cross-references, gauge
 * measurements) reload ActiveObject by id when it is missing, change one child collection in
 * memory, and re-render that grid partial with errors in ModelState or ViewData["EditError"]. Save
 * copies custom-field and primary-supplier form values into the posted item and saves it when
 * valid. Serial ID creation runs through a creator object kept in page session, which
 * CreateSerialID must set up before the related actions.
 */
using PrireZa.Web.Base;
using PrireZa.Web.Base.Session;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.UI.Controllers;
using PrireZa.Web.Base.Util.Helper;
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Localization;
using ValviVik.CribMaster.Util;
using Csla;
using Csla.Validation;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using DevExpress.Web.Mvc;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web.Mvc;
using System.Reflection;
using BrokenRule = Csla.Validation.BrokenRule;
using SerialItemManager = ValviVik.CribMaster.BOL.Managers.SerialItemManager;
using ExceptionHelper = PrireZa.Web.Base.Util.Helper.ExceptionHelper;

namespace CMWeb.Controllers
{
	#region "InventoryController"
	/// <summary>
	/// Implements ICMModel so that gauge-related model types resolve to the active item's own gauge
	/// objects instead of going to the base lookup.
	/// </summary>
	public class InventoryController : PropertyBasePageController<InventoryController, INVENTRY>, ICMModel
	{
		// Inventory - base Properties , overrides from base controller

		#region "Properties CRUD"

		[CheckPermission]
		[LicenseSecurity]
		public ActionResult Properties(string id, string param)
		{
			// A user with neither view nor edit rights gets an exception rather than a view; when
			// ObjectType is null the check is skipped entirely.
			if (ObjectType != null && (!HasViewOrEditPermission(ObjectType))) { throw new Exception(UserID + " does not have access to view this page."); }
            
			// A null result from GetObject, such as an unknown id, leads to the RecordNotFound
			// view instead of the properties page.
			ActiveObject = GetObject(id);
			if (ActiveObject != null)
			{
				ViewData.Model = ActiveObject;

				//Crib Bin Assignment Temp
				ViewData["CribBinList"] = ((INVENTRY)ActiveObject).BinCollection;

				//temp code for inventory properties target tabs
				if (!string.IsNullOrEmpty(param))
				{
					// The tab choice is kept in controller session so the tab partials can read it
					// later; it is cleared when no param is given, so a tab picked on an earlier
					// visit does not carry over.
					CMSession.Controller["TabToSelect"] = param;
				}
				else
				{
					CMSession.Controller["TabToSelect"] = null;
				}

				// Clearing the cached craft-code rows makes the limits grid rebuild them for the
				// item just loaded, through RefreshCraftCodeIntermediateList.
				CMSession.Page["CraftCodeIntermediateList"] = null;

			}
            else
            {
                return View("RecordNotFound");
            }
			return View();
		}

		[HttpPost]
		[ValidateInput(false)]
		public JsonResult Save(INVENTRY viewmodel, string cbxVendorNumber)
		{
			// Custom fields and primary-supplier fields arrive as loose form values, so they are
			// copied into the bound item before validity is checked.
			GetCustomFieldsValues(viewmodel);
			GetPrimaryVendorValues(viewmodel);

			// The item is saved only when it is valid and IsConfirmNeeded reports no pending
			// confirmation; otherwise the unsaved item is returned with its state for the client
			// to act on.
			if (viewmodel.IsValid && !IsConfirmNeeded(viewmodel))
			{
				viewmodel = viewmodel.Save();
			}

			// ActiveObject is replaced in both cases, so later tab and grid requests see the
			// posted values; after a save it holds the object returned by Save.
			ActiveObject = viewmodel;
			return Json(new SaveJsonResult(viewmodel));
		}

		private void GetPrimaryVendorValues(INVENTRY viewmodel)
		{
			// Each name must match both a public property on the primary vendor and a form editor
			// name, since the same string is used for both lookups.
			string[] list = { "VendorName", "VendorItemNumber", "Cost", "UpdateOpenPOCost" };
			// A form drawn before the item had its primary (chosen on a tab since) carries none of
			// its fields: the primary keeps its own.
			if (viewmodel.PrimaryVendor != null && Request.Form["VendorName"] != null)
			{
				foreach (string s in list)
				{
					// Only string properties that can be written, nullable decimals and bools are
					// assigned; properties of any other type, or names not found, are skipped.
					// Convert.ToDecimal turns a null string into 0 and Convert.ToBoolean turns it
					// into false, and text that cannot be parsed throws. For example, a Cost field
					// of "12.50" becomes 12.50m.
					PropertyInfo pi = ReflectHelper.GetProperty(viewmodel.PrimaryVendor.GetType(), s, BindingFlags.Public | BindingFlags.Instance);
					string str = EditorExtension.GetValue<string>(s);
					if (pi != null)
					{
						if (pi.PropertyType.Equals(typeof(string)) && pi.CanWrite)
							pi.SetValue(viewmodel.PrimaryVendor, str, null);
						else if (pi.PropertyType.Equals(typeof(decimal?)))
							pi.SetValue(viewmodel.PrimaryVendor, Convert.ToDecimal(str), null);
						else if (pi.PropertyType.Equals(typeof(bool)))
							pi.SetValue(viewmodel.PrimaryVendor, Convert.ToBoolean(str), null);
					}
				}
			}
		}

		public ActionResult _PropertiesLinkedFiles(string pageId)
		{
			string id = Request.Params["pageId"];
			// Falls back to the selected object when the session holds no active item, so the
			// linked-files grid can render on its own request.
			if (ActiveObject == null) ActiveObject = GetSelectedObject();
			return PartialView("_LinkedFilesGrid", ActiveObject.Links);
		}


		#endregion "Properties CRUD"


		#region "Update Properties"

		/// <summary>
		/// Can be used for WXControls with UpdateProperty attribute parameter set to true.
		/// </summary>
		/// <param name="propertyname"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		[HttpPost]
		[ValidateInput(false)]
		public override JsonResult UpdateField(string propertyname, string value)
		{
			string errormsg = string.Empty;
           
			try
			{
				// Picking a vendor number in the supplier combo makes the matching alternate
				// vendor primary, comparing without case; when no alternate vendor matches,
				// PrimaryVendor becomes null.
				if (propertyname.Equals("cbxVendorNumber", StringComparison.CurrentCultureIgnoreCase)
					&& ActiveObject.AltVendors != null)
				{
					ActiveObject.PrimaryVendor = ActiveObject.AltVendors.FirstOrDefault(q => q.VendorNumber.Equals(value, StringComparison.CurrentCultureIgnoreCase));
				}
				else
					this.UpdateField(ActiveObject, propertyname, value);
                
			}
			catch (Exception ex)
			{
				// Any failure is returned as success false with the exception text, so the client
				// can show it beside the field.
				errormsg = ex.Message;
			}

			JsonResult json = Json(new { success = string.IsNullOrEmpty(errormsg), errormessage = errormsg });

			return json;
		}
		#endregion "Updates"



		#region CribBinList_tab


		//_PropertiesCribBin.cshtml
		public ActionResult _PropertiesCribBin(string Id, string gridid, string refresh)
		{
			// The grid callback may come in with no active item, for example on a fresh session,
			// so the item is loaded by Id without replacing an existing one.
			if (ActiveObject == null && !string.IsNullOrEmpty(Id))
				ActiveObject = GetObject(Id, false);

			// Any non-empty refresh value calls ClearChildProperty on BinCollection before the
			// collection is read for the view.
			if (!string.IsNullOrEmpty(refresh))
				((INVENTRY)ActiveObject).ClearChildProperty("BinCollection");

			//Crib Bin Assignment Temp
			ViewData["CribBinList"] = ((INVENTRY)ActiveObject).BinCollection;
			return PartialView();
		}

		[HttpPost]
		[ValidateInput(false)]
		public JsonResult VerifyCribBinIsNew(string cribBin)
		{
			string errormsg = string.Empty;
			// Defaults to true, so a crib bin not yet in the collection is reported as new. A bin
			// that is found reports its own IsNew, for example false for a bin that was loaded
			// with the item.
			bool isNew = true;

			try
			{
				STATION bin = ActiveObject.BinCollection.FindKey(cribBin);
				if (bin != null)
					isNew = bin.IsNew;
			}
			catch (Exception ex)
			{
				errormsg = ex.Message;
			}
			return Json(new { IsNewCrib = isNew, errormessage = errormsg });
		}

		#region Event handling

		//Bin Collection Event Handler
		public void BinCollectionEventHandler(object sender, FilterEventArgs args)
		{
			if (GlobalSettingsCache.CribSecurity &&
				SiteFilterManager.IsSiteFilteringActive)
				args.AdditionalFilter.AppendWhereSQL("AND", SiteFilterManager.CreateCribFilter("STATION", "CRIB", "", ""), ContextHelper.UserID);
			else if (SiteFilterManager.IsSimpleSiteFilteringActive && !string.IsNullOrEmpty(ContextHelper.SelectedSiteID))
				args.AdditionalFilter.AppendWhereSQL("AND", SiteFilterManager.CreateInSiteFilter("STATION", "SITEID", "SITEID", "", ""), ContextHelper.SelectedSiteID);

		}
		#endregion "Event Handling"

		/// <summary>
		/// CMWeb.Controllers.INVENTRY. _AddNewPropertiesCribBin - POST
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="Id"></param>
		/// <param name="gridid"></param>
		/// <returns></returns>
		[HttpPost]
		[ValidateInput(false)]
		public ActionResult _AddNewPropertiesCribBin([ModelBinder(typeof(CMModelBinder))] STATION obj, string Id, string gridid)
		{
			if (ActiveObject == null && !string.IsNullOrEmpty(Id))
				ActiveObject = GetObject(Id, false);

			try
			{
				// Only a valid bin is added to the collection. Otherwise each error-level rule is
				// copied into ModelState so the grid editor shows it.
				if (obj.IsValid)
					ActiveObject.BinCollection.Add(obj);
				else
				{
					string errorfieldKey;
					foreach (BrokenRule br in obj.BrokenRulesCollection.Where(q => q.Severity == RuleSeverity.Error))
					{
						// Errors raised on the Crib property are keyed as "CribBin", the editor
						// that shows the combined crib and bin value, so the message appears next
						// to that field.
						if (br.Property.Equals("Crib", StringComparison.CurrentCultureIgnoreCase))
							errorfieldKey = "CribBin";
						else
							errorfieldKey = br.Property;

						ModelState.AddModelError(errorfieldKey, br.Description);
					}

				}
			}
			catch (Exception ex)
			{
				// If adding throws, every ModelState error message and exception text is gathered
				// into one EditError string for the grid.
				ViewData["EditError"] = "Please, correct all errors.";

				foreach (ModelError error in ViewData.ModelState.SelectMany(x => x.Value.Errors))
					ViewData["EditError"] += string.Format("\n\r{0}\n\r{1}", error.ErrorMessage, error.Exception);
			}

			// The bin grid partial is re-rendered in every case from the item's current
			// BinCollection.
			ViewData["CribBinList"] = ((INVENTRY)ActiveObject).BinCollection;
			ActionResult ar = PartialView("_PropertiesCribBin");
			return ar;
		}

		[HttpPost]
		[ValidateInput(false)]
		public ActionResult _UpdatePropertiesCribBin([ModelBinder(typeof(CMModelBinder))] STATION obj, string Id, string gridid)
		{
			if (ActiveObject == null && !string.IsNullOrEmpty(Id))
				ActiveObject = GetObject(Id, false);

			if (ModelState.IsValid)
			{

				STATION staInDb = null;
				try
				{
					// The row is found by origCribBin, the key before editing, because CribBin
					// itself may be changed below. If no row matches, staInDb is null and the
					// resulting exception ends up in EditError.
					staInDb = ((INVENTRY)ActiveObject).BinCollection.FindKey((string)Request.Params["origCribBin"]);
					// BeginEdit and ApplyEdit enclose the field copies so they are applied as one
					// edit on the existing row. Only these five fields are taken from the posted
					// bin.
					staInDb.BeginEdit();
					staInDb.OverrideOrderPoint = obj.OverrideOrderPoint;
					staInDb.OverrideOrderQuantity = obj.OverrideOrderQuantity;
					staInDb.Maximum = obj.Maximum;
					staInDb.ForceOrder = obj.ForceOrder;
					staInDb.CribBin = obj.CribBin;
					staInDb.ApplyEdit();
				}
				catch (Exception ex)
				{
					ViewData["EditError"] = ex.Message;
				}
			}
			else
			{
				// Binding errors leave the row unchanged and are gathered into EditError as
				// message and exception pairs.
				ViewData["EditError"] = "Please, correct all errors.";
				foreach (ModelError error in ViewData.ModelState.SelectMany(x => x.Value.Errors))
					ViewData["EditError"] += string.Format("\n\r{0}\n\r{1}", error.ErrorMessage, error.Exception);
			}

			ViewData["CribBinList"] = ((INVENTRY)ActiveObject).BinCollection;
			ActionResult ar = PartialView("_PropertiesCribBin");
			return ar;
		}

		[HttpPost]
		[ValidateInput(false)]
		public ActionResult _DeletePropertiesCribBin([ModelBinder(typeof(CMModelBinder))] STATION obj, string id, string gridid)
		{
			// Here the fallback is the item stored under OBJECT_SESSION_KEY in global session, not
			// a reload by id.
			if (ActiveObject == null) ActiveObject = CMSession.Global[OBJECT_SESSION_KEY] as INVENTRY;
			try
			{
				// The row is matched by the posted CribBin; when nothing matches, nothing is
				// removed and the grid re-renders unchanged.
				STATION eToRemove = ActiveObject.BinCollection.FindKey(obj.CribBin);
				if (eToRemove != null) ((INVENTRY)ActiveObject).BinCollection.Remove(eToRemove);
			}
			catch (Exception ex)
			{
				ViewData["EditError"] = ex.Message;
			}
			ViewData["CribBinList"] = ((INVENTRY)ActiveObject).BinCollection;
			return PartialView("_PropertiesCribBin");
		}
		#endregion // CribBinAssignment tab

		/// <summary>
		/// The serial ID creator is kept in page session so it survives between the popup's
		/// separate requests. It is null until CreateSerialID has run, and the grid and update
		/// actions below read it without checking.
		/// </summary>
		private SerialItemManager.MultipleSerialRecordCreator _creator
		{
			get { return CMSession.Page["MultipleSerialRecordCreator"] as SerialItemManager.MultipleSerialRecordCreator; }
			set { CMSession.Page["MultipleSerialRecordCreator"] = value; }
		}

		public ActionResult CreateSerialID()
		{
			// Each call builds a new creator for the item number in the route, replacing any
			// creator and pending serial IDs from an earlier visit.
			_creator = SerialItemManager.MultipleSerialRecordCreator.Create(RouteData.Values["Id"].ToString());

			return View(_creator);
		}

		public ActionResult _TargetCrib(string itemNumber)
		{
			// The target crib picker shows cribs through SiteFilterManager.GetList, so it follows
			// the same site filtering as other lookups.
			ViewData.Model = SiteFilterManager.GetList(typeof(Crib));

			ViewData["Action"] = "_TargetCrib";
			ViewData["itemtablename"] = "Crib";
			return PartialView("_GenericGrid");
		}

		public ActionResult _AvailableBinLocationsGrid()
		{

			ViewData.Model = _creator.StationList;

			return PartialView();

		}

		public ActionResult _SerialIdsToCreateGrid()
		{

			ViewData.Model = _creator.SerialIdsToCreate;

			// ModelState is cleared first so errors from an earlier callback do not remain. Each
			// broken rule is then added twice under the key Property_uniqueId, once with its
			// description and once with its severity. For example, a rule on SerialId for row 7
			// gives two entries under "SerialId_7".
			ModelState.Clear();

			foreach (SerialItemManager.NewSerialId id in _creator.SerialIdsToCreate)
			{
				foreach (var br in id.BrokenRulesCollection)
				{
					ModelState.AddModelError(br.Property + "_" + id.GetUniqueId(), br.Description);
					ModelState.AddModelError(br.Property + "_" + id.GetUniqueId(), br.Severity.ToString());
				}
			}

			return PartialView();

		}
		#region update fields


		[HttpPost]
		[ValidateInput(false)]
		public JsonResult UpdateCreateSerialID(string propertyname, string value)
		{
			List<BrokenRule> validationResult = new List<BrokenRule>();

			string errormsg = string.Empty;
			bool refresh = false;
			string nextssid = string.Empty;

			try
			{

				// The order of these checks matters. NextSerialId and the two flag names also
				// contain "SerialId", so they must be matched before the Contains test below,
				// which splits on '_' and expects a row id after it.
				if (propertyname == "IsItemNumberUsedForSerialIdPrefix")
				{
					_creator.IsItemNumberUsedForSerialIdPrefix = Convert.ToBoolean(value);
					// Changing the prefix option changes the proposed next serial ID, so the new
					// value is sent back to the client as ssidvalue.
					nextssid = _creator.NextSerialId;
				}
				else if (propertyname == "IsOneSerialIdPerEmptyBin")
				{
					_creator.IsOneSerialIdPerEmptyBin = Convert.ToBoolean(value);
					// Both the empty-bin mode and the target crib change which bins and rows
					// apply, so refresh tells the client to reload the grids.
					refresh = true;
				}
				else if (propertyname == "TargetCrib")
				{
					_creator.TargetCrib = WORMapperBusinessBase<Crib>.Get(value);
					refresh = true;
				}
				else if (propertyname == "lookUpEditReasonCode")
				{
					propertyname = "StatusReasonCode"; //propertyname comes from AnonymousLookupEdit via Edit.cshtml
					UpdateField(_creator, propertyname, value);

				}
				else if (propertyname == "NextSerialId")
				{
					UpdateField(_creator, propertyname, value);
				}
				else if (propertyname.Contains("CribBin") || propertyname.Contains("SerialId") || (propertyname.Contains("StatusReasonCode")))
				{
					// Row editors are named Property_uniqueId. For example, "CribBin_7" updates
					// CribBin on the row whose GetUniqueId() gives "7", and that row's broken
					// rules are returned. A name without '_' throws on strings[1], and the
					// exception text is returned.
					string[] strings = propertyname.Split('_');
					propertyname = strings[0];

					if (_creator.SerialIdsToCreate.Count > 0)
					{
						for (int i = 0; i < _creator.SerialIdsToCreate.Count; i++)
						{
							if (_creator.SerialIdsToCreate[i].GetUniqueId().ToString().Equals(strings[1]))
							{
								UpdateField(_creator.SerialIdsToCreate[i], propertyname, value);
								validationResult.AddRange(_creator.SerialIdsToCreate[i].BrokenRulesCollection);
								break;
							}
						}

					}

				}
				else
				{
					UpdateField(_creator, propertyname, value);
				}

				// After the row branch, propertyname holds the part before '_', so this test also
				// catches row names whose prefix is "NextSerialId".
				if (propertyname == "NextSerialId") refresh = true;

			}
			catch (Exception ex)
			{
				errormsg = ex.Message;
			}
			return Json(new { success = string.IsNullOrEmpty(errormsg), errormessage = errormsg, result = validationResult, refresh = refresh, ssidvalue = nextssid });
		}

		[HttpPost]
		[ValidateInput(false)]
		public JsonResult CreateSerialIDClick()
		{
			string errormsg = string.Empty;
			string msg = string.Empty;

			try
			{
				// Saving needs a creator that is valid and has at least one row. Every row's rules
				// are run again first, and the creator's validity is then checked a second time
				// before saving.
				if (_creator != null && _creator.IsValid && _creator.SerialIdsToCreate.Count > 0)
				{
					validateSerialIdList();

					if (_creator.IsValid)
					{
						_creator.Save();
						// The message is built from the row count before the list is replaced with
						// an empty one, so it reports how many serial IDs were just created.
						msg = string.Format(MultiLanguageHelper.Localize("NewSerialIDCreated"), _creator.SerialIdsToCreate.Count);
						_creator.SerialIdsToCreate = new SerialItemManager.NewSerialIdList();
					}
					else
					{
						ExceptionHelper.GetFirstError(_creator, ref errormsg);
					}

				}
				else
				{
					// When there is nothing to save, or the creator is invalid, the rows are still
					// validated and the first error is reported. A missing creator throws here,
					// and the catch turns that into the generic localized message.
					validateSerialIdList();
					if (_creator != null && !_creator.IsValid)
						ExceptionHelper.GetFirstError(_creator, ref errormsg);
				}
			}
			catch (Exception ex)
			{
				// Any exception, including a failed save, is replaced by one localized message;
				// the exception text is not returned.
				errormsg = MultiLanguageHelper.Localize("ErrorCreatingSerialID");
			}


			return Json(new { success = string.IsNullOrEmpty(errormsg), errormessage = errormsg, msg = msg });
		}


		protected void validateSerialIdList()
		{
			// Runs CheckRules on every pending row so their broken rules reflect current values
			// before validity is read.
			foreach (SerialItemManager.NewSerialId serialId in _creator.SerialIdsToCreate)
			{
				serialId.CheckRules();
			}
		}
		#endregion

		#region add and remove items/Sids

		[HttpPost]
		[ValidateInput(false)]
		public JsonResult AddToSerialIDListClick(string cribbin, int quantity)
		{
			string errormsg = string.Empty;
			string sid = string.Empty; ;

			if (_creator != null)
			{
				// An invalid creator blocks adding and returns its first error. No rows are added
				// and nextssid stays empty.
				if (!_creator.IsValid)
					ExceptionHelper.GetFirstError(_creator, ref errormsg);
				else
				{
					_creator.Quantity = quantity;
					// In empty-bin mode the quantity limits how many bins each get one serial ID.
					// Otherwise the whole quantity goes to the one bin posted as cribbin.
					if (_creator.IsOneSerialIdPerEmptyBin)
					{
						addOnePerEmptyBinToSerialIdList();
					}
					else
					{
						addToSerialIdList();
					}
					sid = _creator.NextSerialId;
				}
			}
			return Json(new { success = string.IsNullOrEmpty(errormsg), errormessage = errormsg, nextssid = sid });

		}

		private void addOnePerEmptyBinToSerialIdList()
		{

			// Walks the first min(Quantity, StationList.Count) bins and skips bins already listed,
			// so fewer than Quantity rows may be added. For example, with Quantity 3, five bins
			// and the second bin already listed, only bins one and three get a row.
			for (int j = 0; j < _creator.Quantity && j < _creator.StationList.Count; j++)
			{
				STATION cribBin = _creator.StationList[j];
				if (!_creator.SerialIdsToCreate.HasCribBinInList(cribBin.CribBin))
				{
					_creator.AddToSerialIdList(cribBin, 1);
				}
			}
		}

		private void addToSerialIdList()
		{
			// The bin is matched against the raw cribbin request value by exact comparison. When
			// no bin matches, a null bin is passed on to AddToSerialIdList.
			STATION cribBin = _creator.StationList.Where(q => q.CribBin == Request["cribbin"]).FirstOrDefault();

			_creator.AddToSerialIdList(cribBin, _creator.Quantity);
		}

		[HttpPost]
		[ValidateInput(false)]
		public JsonResult RemoveFromSerialIDListClick()
		{
			// The row to remove is the one matching both the SerialId and cribBin form values. The
			// reply reports success whatever the outcome.
			_creator.SerialIdsToCreate.Remove(_creator.SerialIdsToCreate.Where(q => q.SerialId == Request["SerialId"] && q.CribBin == Request["cribBin"]).FirstOrDefault());

			return Json(new { success = true, errormessage = "" });
		}

		#endregion

		#region "Supplier Tab"

		/// <summary>
		/// Grid view suppliers to Add
		/// </summary>
		/// <returns></returns>
		public ActionResult _VendorGrid(string loadtablename)
		{
			// The table comes from loadtablename when given, otherwise from the TableName request
			// value; the entity type for it is then listed with site filtering applied.
			string tablename = string.IsNullOrEmpty(loadtablename) ? Request.Params["TableName"].ToString() : loadtablename;
			Type vendorType = DataHelper.Global.GetEntityType(tablename);
			IList list = SiteFilterManager.GetList(vendorType);
			ViewData["itemtablename"] = tablename;
			// autoclose defaults to true when the request does not send it.
			ViewData["autoclose"] = (Request.Params["autoclose"] != null ? Convert.ToBoolean(Request.Params["autoclose"]) : true);
			return PartialView("_VendorGrid", list);
		}
		/// <summary>
		/// Primary supplier Popup to add
		/// </summary>
		/// <returns></returns>
		public ActionResult _PrimarySupplier(string id, string supplierid)
		{
			// The supplier fetched by id is appended to the item's alternate vendors, and the grid
			// model is set to that collection.
			AltVendor avToAdd = WORMapperBusinessBase<AltVendor>.Get(supplierid);
			if (avToAdd != null)
				ActiveObject.AltVendors.Add(avToAdd);

			ViewData.Model = ViewData["AltVendors"] = ActiveObject.AltVendors;

			return PartialView("_VendorGrid");
		}

		/// <summary>
		/// Supplier Tab Properties page popup grid Add/Edit
		/// </summary>
		/// <returns></returns>
		public ActionResult _PropertiesPrimarySupplier(string id, string vendornumber, string blanketnumber, string command)
		{
			// A Delete command with a vendor number removes the matching alternate vendor,
			// comparing without case. Any other call adds a supplier.
			if (!string.IsNullOrEmpty(command) &&
					command.Equals("Delete", StringComparison.CurrentCultureIgnoreCase) && !string.IsNullOrEmpty(vendornumber))
			{
				AltVendor removev = ActiveObject.AltVendors.FirstOrDefault(q => q.VendorNumber.Equals(vendornumber, StringComparison.CurrentCultureIgnoreCase));
				if (removev != null) ActiveObject.AltVendors.Remove(removev);

			}
			else
			{
				AltVendor av = null;
				// A vendor number takes precedence over a blanket number. Whichever record is
				// found is added through AddVendor, and the returned alternate vendor becomes
				// primary.
				if (!string.IsNullOrEmpty(vendornumber))
				{
					VENDOR v = WORMapperBusinessBase<VENDOR>.Get(vendornumber);
					if (v != null) av = ActiveObject.AddVendor(v);
				}
				else
					if (!string.IsNullOrEmpty(blanketnumber))
					{
						BlanketPO bpo = WORMapperBusinessBase<BlanketPO>.Get(blanketnumber);
						if (bpo != null) av = ActiveObject.AddVendor(bpo);
					}

				if (av != null)
					ActiveObject.PrimaryVendor = av;
			}
			return PartialView(ActiveObject);
		}
		#endregion

		#region "Purchasing History"

		public ActionResult _HistoryGrid(string id)
		{
			ActiveObject = GetSelectedObject() as INVENTRY;
			return PartialView(ActiveObject.PurchasingHistory);
		}
		#endregion

		#region "Suppliers Grid"
		public ActionResult _PropertiesSuppliersGrid(string id, string childid)
		{
			if (ActiveObject == null && !string.IsNullOrEmpty(id)) ActiveObject = GetObject(id, false);
			// The grid gets the item's original primary key, which stays the same even if the item
			// number is edited and not yet saved.
			ViewData["ParentId"] = ((INVENTRY)ActiveObject).GetOriginalPrimaryKeyValue();

			if (ActiveObject.AltVendors.Count > 0)
			{
				// Whether custom-field columns show is decided from the first alternate vendor
				// only; with no vendors, hasCustomFields is not set at all.
				ViewData["hasCustomFields"] = ((IWxCustomFields)ActiveObject.AltVendors[0]).CustomFieldCount > 0;
			}

			return PartialView(ActiveObject.AltVendors);
		}


		[HttpPost]
		[ValidateInput(false)]
		public ActionResult _AddNewPropertiesSuppliersGrid([ModelBinder(typeof(CMModelBinder))] AltVendor obj, string Id, string childid)
		{
			if (ActiveObject == null && !string.IsNullOrEmpty(Id)) ActiveObject = GetObject(Id, false);
			AltVendor av;
			bool isPrimary;

			try
			{
				ModelState.Clear();
				// Normally only a valid row is added. For an unsaved item, any broken ItemNumber
				// foreign-key rule lets the row through, since the parent item may not exist in
				// storage yet.
				if (obj.IsValid || (ActiveObject.IsNew && obj.BrokenRulesCollection.Any(q => q.Severity == RuleSeverity.Error && q.RuleName == "rule://ForeignKeyExists/ItemNumber")))
				{

					// The row is created through the collection's AddNew and then filled field by
					// field, instead of adding the bound object itself.
					av = ActiveObject.AltVendors.AddNew();
					av.BeginEdit();
					av.VendorNumber = obj.VendorNumber;
					av.VendorItemNumber = obj.VendorItemNumber;
					// Cost is read from the editor named Cost0 rather than from the bound object,
					// because its editor name differs from the property name.
					av.Cost = EditorExtension.GetValue<decimal?>("Cost0");
					av.Cost1 = obj.Cost1;
					av.Cost2 = obj.Cost2;
					av.Cost3 = obj.Cost3;
					av.Cost4 = obj.Cost4;
					av.Cost5 = obj.Cost5;
					av.Cost6 = obj.Cost6;
					av.BreakQuantity1 = obj.BreakQuantity1;
					av.BreakQuantity2 = obj.BreakQuantity2;
					av.BreakQuantity3 = obj.BreakQuantity3;
					av.BreakQuantity4 = obj.BreakQuantity4;
					av.BreakQuantity5 = obj.BreakQuantity5;
					av.BreakQuantity6 = obj.BreakQuantity6;
					av.AllowAsSubstitute = obj.AllowAsSubstitute;
					av.AutoPurchase = obj.AutoPurchase;
					av.CaseSize = obj.CaseSize;
					av.DistCost = obj.DistCost;
					av.MinOrder = obj.MinOrder;
					av.PriceExpiration = obj.PriceExpiration;
					av.SalesTaxable = obj.SalesTaxable;
					av.UnitOfMeasure = obj.UnitOfMeasure;
					// The checkbox values count as true only when they equal "C". A missing value
					// or any other value gives false.
					av.UpdateOpenPOCost = Request.Params["chkUpdateOpenPOCost"] != null && Request.Params["chkUpdateOpenPOCost"].ToString() == "C" ? true : false;
					isPrimary = Request.Params["chkIsPrimaryVendor"] != null && Request.Params["chkIsPrimaryVendor"].ToString() == "C" ? true : false;
					av.IsPrimaryVendor = isPrimary;
					GetCustomFieldsValues(av, av.GetType().Name);
					// ApplyEdit runs only when the row is savable; otherwise the edit stays open
					// on the row.
					if (av.IsSavable) av.ApplyEdit();
					// refreshPrimarySupplier tells the view to refresh the primary supplier panel,
					// since a new row may have become primary.
					ViewData["refreshPrimarySupplier"] = true;
				}
				else
				{
					foreach (BrokenRule br in obj.BrokenRulesCollection.Where(q => q.Severity == RuleSeverity.Error))
						ModelState.AddModelError(br.Property, br.Description);
				}

			}
			catch (Exception ex)
			{
				ViewData["EditError"] = "Please, correct all errors.";
				foreach (ModelError error in ViewData.ModelState.SelectMany(x => x.Value.Errors))
					ViewData["EditError"] += string.Format("\n\r{0}\n\r{1}", error.ErrorMessage, error.Exception);
			}

			ActionResult ar = PartialView("_PropertiesSuppliersGrid", ActiveObject.AltVendors);
			return ar;
		}

		[HttpPost]
		[ValidateInput(false)]
		public ActionResult _UpdatePropertiesSuppliersGrid([ModelBinder(typeof(CMModelBinder))] AltVendor obj, string Id, string childid, string chkIsPrimaryVendor)
		{
			if (ActiveObject == null && !string.IsNullOrEmpty(Id)) ActiveObject = GetObject(Id, false);
			AltVendor av = null;

			bool isPrimary;
			try
			{
				// The existing row is found by the posted object's primary key. When no row is
				// found, av is null, and the exception text is stored in EditError.
				av = ActiveObject.AltVendors.FindKey(obj.GetPrimaryKeyValue());
				av.BeginEdit();
				av.VendorNumber = obj.VendorNumber;
				av.VendorItemNumber = obj.VendorItemNumber;
				av.Cost = EditorExtension.GetValue<decimal?>("Cost0");
				av.Cost1 = obj.Cost1;
				av.Cost2 = obj.Cost2;
				av.Cost3 = obj.Cost3;
				av.Cost4 = obj.Cost4;
				av.Cost5 = obj.Cost5;
				av.Cost6 = obj.Cost6;
				av.BreakQuantity1 = obj.BreakQuantity1;
				av.BreakQuantity2 = obj.BreakQuantity2;
				av.BreakQuantity3 = obj.BreakQuantity3;
				av.BreakQuantity4 = obj.BreakQuantity4;
				av.BreakQuantity5 = obj.BreakQuantity5;
				av.BreakQuantity6 = obj.BreakQuantity6;
				av.AllowAsSubstitute = obj.AllowAsSubstitute;
				av.AutoPurchase = obj.AutoPurchase;
				av.CaseSize = obj.CaseSize;
				av.DistCost = obj.DistCost;
				av.MinOrder = obj.MinOrder;
				av.PriceExpiration = obj.PriceExpiration;
				av.SalesTaxable = obj.SalesTaxable;
				av.UnitOfMeasure = obj.UnitOfMeasure;
				av.UpdateOpenPOCost = Request.Params["chkUpdateOpenPOCost"] != null && Request.Params["chkUpdateOpenPOCost"].ToString() == "C" ? true : false;
				isPrimary = Request.Params["chkIsPrimaryVendor"] != null && Request.Params["chkIsPrimaryVendor"].ToString() == "C" ? true : false;
				// IsPrimaryVendor is assigned only when it changes, so its setter runs only for a
				// real change of primary status.
				if (av.IsPrimaryVendor != isPrimary)
					av.IsPrimaryVendor = isPrimary;

				GetCustomFieldsValues(av, av.GetType().Name);
				if (av.IsSavable) av.ApplyEdit();
				ViewData["refreshPrimarySupplier"] = true;
			}
			catch (Exception ex)
			{
				ViewData["EditError"] = ex.Message;
			}

			// ModelState is rebuilt from the edited row's own error-level rules, replacing binding
			// errors.
			ModelState.Clear();
			if (av != null && !av.IsValid)
			{
				foreach (BrokenRule br in av.BrokenRulesCollection.Where(q => q.Severity == RuleSeverity.Error))
					ModelState.AddModelError(br.Property, br.Description);
			}

			ActionResult ar = PartialView("_PropertiesSuppliersGrid", ActiveObject.AltVendors);
			return ar;
		}

		[HttpPost]
		[ValidateInput(false)]
		public ActionResult _DeletePropertiesSuppliersGrid([ModelBinder(typeof(CMModelBinder))] AltVendor obj, string Id, string childid)
		{
			if (ActiveObject == null && !string.IsNullOrEmpty(Id)) ActiveObject = GetObject(Id, false);
			try
			{
				// Deletion is by the childid key, not by the posted object.
				AltVendor eToDelete = ActiveObject.AltVendors.FindKey(childid);
				if (eToDelete != null) ActiveObject.AltVendors.Remove(eToDelete);
				ViewData["refreshPrimarySupplier"] = true;
			}
			catch (Exception ex)
			{
				ViewData["EditError"] = ex.Message;
			}
			return PartialView("_PropertiesSuppliersGrid", ActiveObject.AltVendors);
		}

		[HttpPost]
		[ValidateInput(false)]
		public ActionResult CancelSupplierGridEditing(string id, string value)
		{
			AltVendor av = ActiveObject.AltVendors.FindKey(value);
			// Only a row with unapplied changes is rolled back. The reply is plain text either
			// way.
			if (av != null && av.IsDirty) av.CancelEdit();
			string msg = "Edit Cancelled";
			return Content(msg);
		}

		#endregion //supplier


		#region "Kit"

		public ActionResult _PropertiesKitGrid(string id, string childid)
		{
			return PartialView("_PropertiesKitGrid", ActiveObject.KitDetails);
		}

		[HttpPost]
		[ValidateInput(false)]
		public ActionResult _AddNewPropertiesKit(string Id)
		{
			try
			{
				ModelState.Clear();

				KIT kit = KIT.Create();
				kit.BeginEdit();
				// The kit editors post under kit-prefixed names. A missing quantity, description
				// or sequence, or a non-numeric quantity or sequence, throws, and the message goes
				// to EditError.
				kit.ItemNumber = Request.Params["kitItemNumber"] != null ? Request.Params["kitItemNumber"].ToString() : null;
				kit.Quantity = Convert.ToInt16(Request.Params["kitQuantity"].ToString());
				kit.KitDescription = Request.Params["kitKitDescription"].ToString();
				kit.KitSequence = Convert.ToInt16(Request.Params["KitSequence"].ToString());
				// The check passes when no rules are broken or when exactly one rule is broken,
				// whatever property it is on.
				if (kit.IsValid || kit.BrokenRulesCollection.Count == 1) //KitNumber - FK1 rule broken,should continue processing because -User cant see this field
				{
					// The values go onto a new row made by AddItemToKit; the temporary kit only
					// served for validation.
					KIT newKit = ActiveObject.AddItemToKit();
					newKit.ItemNumber = kit.ItemNumber;
					newKit.Quantity = kit.Quantity;
					newKit.KitDescription = kit.KitDescription;
					newKit.KitSequence = kit.KitSequence;
				}
				else
				{
					foreach (BrokenRule br in kit.BrokenRulesCollection)
						if (br.Property == "KitNumber") continue;
						else if (br.Property == "ItemNumber") ModelState.AddModelError("kit" + br.Property, br.Description);
				}
			}
			catch (Exception ex)
			{
				ViewData["EditError"] = ex.Message;
			}
			return PartialView("_PropertiesKitGrid", ActiveObject.KitDetails);
		}

		[HttpPost]
		[ValidateInput(false)]
		public ActionResult _UpdatePropertiesKit(string Id)
		{
			if (ModelState.IsValid)
			{
				// The row is found by Id. A missing row makes BeginEdit throw, and the message is
				// stored in EditError.
				KIT kit = ActiveObject.KitDetails.FindKey(Id);
				try
				{
					kit.BeginEdit();
					kit.ItemNumber = Request.Params["kitItemNumber"] != null ? Request.Params["kitItemNumber"].ToString() : null;
					kit.Quantity = Convert.ToInt16(Request.Params["kitQuantity"].ToString());
					kit.KitDescription = Request.Params["kitKitDescription"].ToString();
					kit.KitSequence = Convert.ToInt16(Request.Params["KitSequence"].ToString());
					// An invalid edit is left open without ApplyEdit, and only ItemNumber errors
					// are reported.
					if (kit.IsValid)
						kit.ApplyEdit();
					else
					{
						ModelState.Clear();
						foreach (BrokenRule br in kit.BrokenRulesCollection)
							if (br.Property == "ItemNumber") ModelState.AddModelError("kit" + br.Property, br.Description);
					}

				}
				catch (Exception ex)
				{
					ViewData["EditError"] = ex.Message;
				}
			}
			return PartialView("_PropertiesKitGrid", ActiveObject.KitDetails);
		}

		[HttpPost]
		[ValidateInput(false)]
		public ActionResult _DeletePropertiesKit(string Id)
		{
			try
			{
				KIT kit = ActiveObject.KitDetails.FindKey(Id);
				if (kit != null)
				{
					ActiveObject.KitDetails.Remove(kit);
					// FixKitSequence runs after every removal, so sequence numbers are recomputed
					// for the rows that remain.
					ActiveObject.FixKitSequence();
				}
			}
			catch (Exception ex)
			{
				ViewData["EditError"] = ex.Message;
			}
			return PartialView("_PropertiesKitGrid", ActiveObject.KitDetails);
		}
		#endregion

		#region "Kit _AddMultiple"
		public ActionResult _KitAddMultiplePopup()
		{
			// The selected quantities are held by KitController and are reset here, so each popup
			// opens with no selections.
			KitController.KitQtyList = null;
			return PartialView("~/Views/Kit/_KitAddMultiplePopup.cshtml");
		}

		/// <summary>
		/// Grid to be shown in popup for Add Multiple
		/// </summary>
		public ActionResult _KitSelectionGrid(string refresh)
		{
			// Any non-empty refresh value discards the pending quantities before the selectable
			// kit list is rebuilt.
			if (!string.IsNullOrEmpty(refresh)) KitController.KitQtyList = null;

			var gridSource = KitController.GetKitList(true);

			ViewData.Model = gridSource;
			if (gridSource == null || !(gridSource.Count > 0))
				ViewData["NoKitItems"] = MultiLanguageHelper.Localize("No_Items_For_Kit_found_that_can_be_used_at_this_time");

			return PartialView("~/Views/Kit/_KitSelectionGrid.cshtml");
		}

		public ActionResult KitAddMultipleApply()
		{
			string errormsg = string.Empty;
			try
			{
				// Each selected item either adds to an existing kit row or creates a new row. For
				// example, a row with quantity 3 and a selection of 2 becomes 5. A new row is
				// created only for a positive quantity, but an existing row takes the sum even for
				// zero or negative values.
				for (var i = 0; i < KitController.KitQtyList.Count; i++)
				{
					var pair = KitController.KitQtyList.ElementAt(i);

					var kit = ActiveObject.KitDetails.FirstOrDefault(x => x.ItemNumber.Equals(pair.Key));
					if (kit != null)
					{
						//Update Qty
						kit.Quantity = (short?)(kit.Quantity + (short)pair.Value);
						kit.ApplyEdit();
					}
					else if ((short)pair.Value > 0)
					{
						//Add Qty
						KIT kit2 = ActiveObject.AddItemToKit();
						kit2.ItemNumber = pair.Key;
						kit2.Quantity = (short)pair.Value;
					}
				}
			}
			catch (Exception ex)
			{
				errormsg = ex.Message;
			}

			// Selections are cleared only on success, so after an error the popup keeps them for
			// another try.
			if (string.IsNullOrEmpty(errormsg))
				KitController.KitQtyList = null;

			return Json(new { success = string.IsNullOrEmpty(errormsg), errormessage = errormsg });
		}

		#endregion //kit

		#region "Alsos - XREF Items"
		public ActionResult _PropertiesXREFItemsGrid(string id, string childid, string poscmd)
		{
			if (ActiveObject == null && !string.IsNullOrEmpty(id)) ActiveObject = GetObject(id, false);
			ViewData["ParentId"] = ((INVENTRY)ActiveObject).GetOriginalPrimaryKeyValue();

			if (!string.IsNullOrEmpty(poscmd))
			{
				// MoveUp and MoveDown shift the chosen relationship by one place. rowKey lets the
				// grid keep the moved row focused. An unknown childid leaves the order unchanged.
				if (poscmd.Equals("MoveUp", StringComparison.CurrentCultureIgnoreCase))
				{
					ItemRelationship ir = ActiveObject.ItemRelationships.FindKey(childid);
					if (ir != null)
						ResequenceHelper<ItemRelationship>.MoveUp(ActiveObject.ItemRelationships, ir, 1);
				}
				else if (poscmd.Equals("MoveDown", StringComparison.CurrentCultureIgnoreCase))
				{
					ItemRelationship ir = ActiveObject.ItemRelationships.FindKey(childid);
					if (ir != null)
						ResequenceHelper<ItemRelationship>.MoveDown(ActiveObject.ItemRelationships, ir, 1);
				}
				ViewData["rowKey"] = childid;
			}
			return PartialView(ActiveObject.ItemRelationships);
		}

		[HttpPost]
		[ValidateInput(false)]
		public ActionResult _AddNewPropertiesXREFItemsGrid(string id, [ModelBinder(typeof(CMModelBinder))] ValviVik.CribMaster.Data.ItemRelationship obj, string Id)
		{
			if (ActiveObject == null && !string.IsNullOrEmpty(Id)) ActiveObject = GetObject(Id, false);
			ModelState.Clear();
			// The item number is set from the active item before validation, so rules that depend
			// on it see the parent item.
			obj.ItemNumber = ActiveObject.ItemNumber;

			if (obj.IsValid)
			{
				ActiveObject.ItemRelationships.Add(obj);
			}
			else
			{
				foreach (BrokenRule br in obj.BrokenRulesCollection.Where(q => q.Severity == RuleSeverity.Error))
					ModelState.AddModelError(br.Property, br.Description);
			}

			// The posted object is passed back so the grid can show its values again when
			// validation failed.
			ViewData["obj"] = obj;
			ActionResult ar = PartialView("_PropertiesXREFItemsGrid", ActiveObject.ItemRelationships);
			return ar;
		}

		[HttpPost]
		[ValidateInput(false)]
		public ActionResult _UpdatePropertiesXREFItemsGrid([ModelBinder(typeof(CMModelBinder))] ValviVik.CribMaster.Data.ItemRelationship obj, string Id, string childid, string chkIsPrimaryVendor)
		{
			if (ActiveObject == null && !string.IsNullOrEmpty(Id)) ActiveObject = GetObject(Id, false);
			ValviVik.CribMaster.Data.ItemRelationship rel = null;
			try
			{
				// Only these five fields are copied onto the existing row, found by its
				// ItemRelationshipId. ApplyEdit runs only when the row is savable.
				rel = ActiveObject.ItemRelationships.FindKey(obj.ItemRelationshipId);
				if (rel != null)
				{
					rel.BeginEdit();
					rel.RelatedItemNumber = obj.RelatedItemNumber;
					rel.RelatedQuantity = obj.RelatedQuantity;
					rel.Precedence = obj.Precedence;
					rel.RelationshipTypeId = obj.RelationshipTypeId;
					rel.RelationshipCode = obj.RelationshipCode;
					if (rel.IsSavable) rel.ApplyEdit();
				}
			}
			catch (Exception ex)
			{
				ViewData["EditError"] = ex.Message;
			}

			// An invalid edited row returns its error-level rules and its current values to the
			// grid.
			if (rel != null && !rel.IsValid)
			{
				foreach (BrokenRule br in rel.BrokenRulesCollection.Where(q => q.Severity == RuleSeverity.Error))
					ModelState.AddModelError(br.Property, br.Description);
				ViewData["obj"] = rel;
			}

			ActionResult ar = PartialView("_PropertiesXREFItemsGrid", ActiveObject.ItemRelationships);
			return ar;
		}

		[HttpPost]
		[ValidateInput(false)]
		public ActionResult _DeletePropertiesXREFItemsGrid([ModelBinder(typeof(CMModelBinder))] ValviVik.CribMaster.Data.ItemRelationship obj, string Id, string childid)
		{
			if (ActiveObject == null && !string.IsNullOrEmpty(Id)) ActiveObject = GetObject(Id, false);
			try
			{
				ValviVik.CribMaster.Data.ItemRelationship eToDelete = ActiveObject.ItemRelationships.FindKey(childid);
				if (eToDelete != null) ActiveObject.ItemRelationships.Remove(eToDelete);
			}
			catch (Exception ex)
			{
				ViewData["EditError"] = ex.Message;
			}

			return PartialView("_PropertiesXREFItemsGrid", ActiveObject.ItemRelationships);
		}

		[HttpPost]
		[ValidateInput(false)]
		public ActionResult CancelItemRelationshipGridEditing(string id, string value)
		{
			ValviVik.CribMaster.Data.ItemRelationship rel = ActiveObject.ItemRelationships.FindKey(value);
			// Only a row with unapplied changes is rolled back. The reply is plain text either
			// way.
			if (rel != null && rel.IsDirty) rel.CancelEdit();
			string msg = "Edit Cancelled";
			return Content(msg);
		}

		#endregion //Alsos - XREF Items

		#region "CraftCode Limits"
		/// <summary>
		/// Craft-code limit rows for the current item are cached in page session; setting the cache
		/// to null forces RefreshCraftCodeIntermediateList to rebuild them.
		/// </summary>
		public List<CraftCodeIntermediate> CraftCodeIntermediateList
		{
			get { return CMSession.Page["CraftCodeIntermediateList"] as List<CraftCodeIntermediate>; }
			set { CMSession.Page["CraftCodeIntermediateList"] = value; }
		}

		private string CurrentCraftCode
		{
			get { return CMSession.Page["CurrentCraftCode"] as string; }
			set { CMSession.Page["CurrentCraftCode"] = value; }
		}

		public ActionResult _PropertiesLimitsGrid(string Id, string childid, string cmd)
		{
			RefreshCraftCodeIntermediateList(Id);
			return PartialView(CraftCodeIntermediateList);
		}

		public ActionResult UpdateCraftCodeLimit(string key, string propertyname, string value)
		{
			// A key with no matching row changes nothing, but still returns success and becomes
			// the current craft code.
			CraftCodeIntermediate intermediate = CraftCodeIntermediateList.FirstOrDefault(x => x.CraftCode == key);
			string errormsg = null;
			string textvalue = string.Empty;
			try
			{
				if (intermediate != null)
				{
					if (propertyname.Equals("Days", StringComparison.CurrentCultureIgnoreCase))
					{
						// An empty Days value clears the interval. A non-numeric value throws, and
						// the exception text is returned.
						intermediate.Days = !string.IsNullOrEmpty(value) ? Convert.ToInt32(value) : (int?)null;
					}
					else if (propertyname.Equals("Limit", StringComparison.CurrentCultureIgnoreCase))
					{
						// Clearing Limit marks the row with DeferredDelete and drops its interval,
						// so txtvalue comes back empty. Setting Limit removes that mark and, when
						// Days is null or 0, fills Days from the global DefaultLimitInterval
						// setting. For example, Limit "5" with no Days gets that default.
						if (string.IsNullOrEmpty(value))
						{
							intermediate.DeferredDelete = true;
							intermediate.Days = null;
						}
						else
						{
							intermediate.Limit = Convert.ToInt32(value);
							intermediate.DeferredDelete = false;

							if (intermediate.Days == null || intermediate.Days == 0)
								intermediate.Days = GlobalSettingsCache.Get("Options", "DefaultLimitInterval", 1);
						}
					}
					else if (propertyname.Equals("ItemLimitOption", StringComparison.CurrentCultureIgnoreCase)) 
						intermediate.ItemLimitOption = bool.TrueString.Equals(value, StringComparison.CurrentCultureIgnoreCase);

					// txtvalue returns the interval now in effect so the client can update the
					// Days editor.
					if (!intermediate.DeferredDelete)
						textvalue = intermediate.Days.ToString();
				}

				CurrentCraftCode = key;
			}
			catch (Exception ex)
			{
				errormsg = ex.Message;
			}

			ActionResult ar = Json(new { success = string.IsNullOrEmpty(errormsg), errormessage = errormsg, key = key, txtvalue = textvalue });
			return ar;
		}


		private void RefreshCraftCodeIntermediateList(string Id)
		{
			if (!string.IsNullOrEmpty(Id))
			{
				// A request for a different item than the active one drops both cached lists so
				// they are rebuilt for that item. This test runs before ActiveObject is loaded
				// below, so a null ActiveObject skips it.
				if (ActiveObject != null && Id != ActiveObject.ItemNumber)
				{
					CraftCodeIntermediateList = null;
					CMSession.Controller["CraftCodeList"] = null;
				}
			}

			if (CMSession.Controller["CraftCodeList"] == null)
			{
				// The craft codes the user may view are loaded once per controller session, and
				// CraftCodeIntermediate.DefaultInterval is reset to 0 whenever they are reloaded.
				CMSession.Controller["CraftCodeList"] = GetSelectedTypeGrid<CraftCode>(PermissionType.View, null) as IList<CraftCode>;
				CraftCodeIntermediate.DefaultInterval = 0;
				
			}

			if (ActiveObject == null && !string.IsNullOrEmpty(Id)) ActiveObject = GetObject(Id, false);

			if (CraftCodeIntermediateList == null)
			{
				CraftCodeIntermediateList = CraftCodeIntermediate.GetList(ActiveObject, CMSession.Controller["CraftCodeList"] as IList<CraftCode>, ContextHelper.SelectedSiteID);
			}

			if(CraftCodeIntermediateList != null && CraftCodeIntermediateList.Count > 0)
			{
				// The first row becomes the current craft code after every refresh, replacing one
				// chosen earlier.
				CurrentCraftCode = CraftCodeIntermediateList[0].CraftCode;
			}
		}

		#endregion //CraftCode Limits

		#region "Rework"
		public ActionResult _PropertiesRework(string id)
		{
			ActiveObject = GetSelectedObject() as INVENTRY;
			return PartialView(ActiveObject);
		}
		public JsonResult CreateReworkedItem()
		{
			string errormsg = string.Empty;
			INVENTRY child = null;
			try
			{
				child = ActiveObject.CreateReworkedItem();
				// On success the new item's number, description and the parent's broken rules are
				// returned. A null result or an exception falls through to the success and error
				// reply.
				if (child != null)
					return Json(new
					{
						itemnumber = child.ItemNumber,
						description1 = child.Description1,
						result = ActiveObject.BrokenRulesCollection
					});
			}
			catch (Exception ex)
			{
				errormsg = ex.Message;
			}
			return Json(new { success = string.IsNullOrEmpty(errormsg), errormessage = errormsg });
		}
		#endregion "Rework"

		#region Gauge
		public ActionResult _PropertiesGauge(string Id)
		{
			if (ActiveObject == null && !string.IsNullOrEmpty(Id)) ActiveObject = GetObject(Id, false);
			return PartialView(ActiveObject);
		}
		public ActionResult _PropertiesGaugeMeasurementGrid(string Id, string pageId, string refresh)
		{
			if (ActiveObject == null && !string.IsNullOrEmpty(Id)) ActiveObject = GetObject(Id, false);

			// The measurement grid is available only when the item has a gauge with a calibration
			// reference. Without one, the action returns null instead of a partial.
			bool hasCalibrationReference = ActiveObject.InventoryGauge != null && ActiveObject.InventoryGauge.CalibrationReferenceObject != null;

			if (!string.IsNullOrEmpty(refresh) && hasCalibrationReference)
				ActiveObject.InventoryGauge.CalibrationReferenceObject.ClearChildProperty("GaugeMeasurementList");

			if (hasCalibrationReference)
				ViewData["defaultTolerance"] = ActiveObject.InventoryGauge.CalibrationReferenceObject.Tolerance;

			if(ActiveObject.InventoryGauge != null && ActiveObject.InventoryGauge.CalibrationReferenceObject != null && ActiveObject.InventoryGauge.CalibrationReferenceObject.GaugeMeasurementList != null )
                return PartialView(ActiveObject.InventoryGauge.CalibrationReferenceObject.GaugeMeasurementList);

            return null;
		}

		[HttpPost]
		[ValidateInput(false)]
		public ActionResult AddNewGaugeMeasurementGrid(GaugeMeasurement obj, string parentid, string childid)
		{
			// The parent item is always loaded again from parentid, replacing the session's active
			// item.
			ActiveObject = GetObject(parentid, false);
			// Only a valid measurement is added. The posted object is always handed back to the
			// view so its values and errors can be shown.
			if (obj.IsValid)
				ActiveObject.InventoryGauge.CalibrationReferenceObject.GaugeMeasurementList.Add(obj);

			ViewData["gaugeMeasurement"] = obj;
			ActionResult ar = PartialView("_PropertiesGaugeMeasurementGrid", ActiveObject.InventoryGauge.CalibrationReferenceObject.GaugeMeasurementList);
			return ar;
		}

		[HttpPost]
		[ValidateInput(false)]
		public ActionResult UpdateGaugeMeasurementGrid(GaugeMeasurement obj, string parentid, string childid)
		{
			ActiveObject = GetObject(parentid, false);

			if (ModelState.IsValid)
			{
				try
				{
					// A missing measurement makes BeginEdit throw, and the message goes to
					// EditError. ApplyEdit runs only when the row is savable.
					GaugeMeasurement measurementInDb = ActiveObject.InventoryGauge.CalibrationReferenceObject.GaugeMeasurementList.FindKey(childid);
					measurementInDb.BeginEdit();
					measurementInDb.Description = obj.Description;
					measurementInDb.Standard = obj.Standard;
					measurementInDb.Tolerance = obj.Tolerance;
					measurementInDb.MinValue = obj.MinValue;
					measurementInDb.MaxValue = obj.MaxValue;
					measurementInDb.Units = obj.Units;
					if (measurementInDb.IsSavable) measurementInDb.ApplyEdit();

				}
				catch (Exception ex)
				{
					ViewData["EditError"] = ex.Message;
				}
			}

			ViewData["gaugeMeasurement"] = obj;
			ActionResult ar = PartialView("_PropertiesGaugeMeasurementGrid", ActiveObject.InventoryGauge.CalibrationReferenceObject.GaugeMeasurementList);
			return ar;
		}

		[HttpPost]
		[ValidateInput(false)]
		public ActionResult DeleteGaugeMeasurementGrid(GaugeMeasurement obj, string parentid, string childid)
		{
			try
			{
				// Deletion uses the session's active item, which must already hold a gauge with a
				// calibration reference.
				GaugeMeasurement eToDelete = ActiveObject.InventoryGauge.CalibrationReferenceObject.GaugeMeasurementList.FindKey(childid);
				if (eToDelete != null) ActiveObject.InventoryGauge.CalibrationReferenceObject.GaugeMeasurementList.Remove(eToDelete);
			}
			catch (Exception ex)
			{
				ViewData["EditError"] = ex.Message;
			}

			ActionResult ar = PartialView("_PropertiesGaugeMeasurementGrid", ActiveObject.InventoryGauge.CalibrationReferenceObject.GaugeMeasurementList);
			return ar;
		}

		[HttpPost]
		[ValidateInput(false)]
		public virtual JsonResult AddNewReference()
		{
			string errormessage = string.Empty;
			try
			{
				int? calibRefIdTemp = null;
				InventryGauge gauge = ActiveObject.InventoryGauge;
				// A calibration reference is added only when the item has a gauge. The reply
				// always reports success, because the catch leaves errormessage empty.
				if (gauge != null)
				{
					if (gauge.CalibrationReferenceID.HasValue)
					{
						calibRefIdTemp = gauge.CalibrationReferenceID;
					}
					gauge.AddCalibrationReference();
				}
			}
			catch (Exception) { }

			return Json(new { success = string.IsNullOrEmpty(errormessage), errormessage = errormessage });
		}

		public ActionResult _DefineMultipleMeasurementsPopup()
		{
			// The adder is built for the current calibration reference, and its broken rules are
			// shown when the popup opens.
			SerialItemManager.GaugeMeasurementAdder adder = SerialItemManager.GaugeMeasurementAdder.Create(ActiveObject.InventoryGauge.CalibrationReferenceObject);
			if (!adder.IsValid)
				foreach (BrokenRule br in adder.BrokenRulesCollection)
					ModelState.AddModelError(br.Property, br.Description);
			return PartialView("_DefineMultipleMeasurementsPopup", adder);
		}

		public ActionResult DefineMultipleMeasurements(SerialItemManager.GaugeMeasurementAdder viewmodel, string pageId)
		{
			string errormsg = string.Empty;
			SerialItemManager.GaugeMeasurementAdder adder;
			//Updating object must be instantiated each time to get properly updated to application logic(child collections should be fine). 
			try
			{
				adder = SerialItemManager.GaugeMeasurementAdder.Create(ActiveObject.InventoryGauge.CalibrationReferenceObject);
				adder.Standard = viewmodel.Standard;
				adder.Units = viewmodel.Units;
				adder.NumberOfMeasurementsToCreate = viewmodel.NumberOfMeasurementsToCreate;
				adder.Increment = viewmodel.Increment;
				adder.Description = viewmodel.Description;
				adder.AppendSetPoint = viewmodel.AppendSetPoint;
				adder.ToleranceOverride = viewmodel.ToleranceOverride;
				adder.AppendNewMeasurements();
			}
			catch (Exception ex)
			{
				errormsg = ex.Message;
			}

			// Success and errors are taken from the posted viewmodel, not from the adder that did
			// the work, along with any exception text.
			ActionResult ar = Json(new
			{
				success = viewmodel.IsValid && string.IsNullOrEmpty(errormsg),
				result = viewmodel.BrokenRulesCollection.Where(q => q.Severity == RuleSeverity.Error),
				errormessage = errormsg
			});

			return ar;
		}
		#endregion "Gauge"


        #region ICMModel Members

        object ICMModel.Create(Type modelType)
        {
            // The measurement adder is created through TransactionableObject; every other type is
            // left to the base controller.
            if (modelType.Equals(typeof(SerialItemManager.GaugeMeasurementAdder)))
                return TransactionableObject<SerialItemManager.GaugeMeasurementAdder>.Create();
            else
                return base.ICMModelCreate(modelType);
        }

        object ICMModel.Get(object key, Type modelType)
        {
            // Calibration references and gauges resolve to the active item's own objects, whatever
            // key is given, so edits apply to the item in session.
            if (modelType.Equals(typeof(CalibrationReference)))
            {
                return ActiveObject.InventoryGauge.CalibrationReferenceObject;
            }
            else if (modelType.Equals(typeof(InventryGauge)))
            {
                return ActiveObject.InventoryGauge;
            }
            else
            {
                return base.ICMModelGet(key, modelType);
            }
        }
        #endregion


        #region Custom Fields for AltVendor
        public ActionResult _AltVendorCustomFields(string id)
		{
			CustomFieldList cl = null;
			AltVendor av;
			// A positive id loads that alternate vendor; zero or a negative id creates a blank one
			// so custom-field editors can show for a new row. A non-numeric id throws in
			// Convert.ToInt32.
			if (Convert.ToInt32(id) > 0)
			{
				av = WORMapperBusinessBase<AltVendor>.Get(id);
			}
			else
			{
				av = WORMapperBusinessBase<AltVendor>.Create();
			}
			if (av != null && av != null)
			{
				// The table name tells the custom-fields partial which table's field definitions
				// to use; cl stays null when no alternate vendor is found.
				ViewData["TableName"] = av.GetType().Name;
				if (av != null) cl = ((IWxCustomFields)av).FieldList;
			}
            return PartialView("_CustomFields", cl);
        }
        #endregion 		
	}
	#endregion //InventoryController class
}
