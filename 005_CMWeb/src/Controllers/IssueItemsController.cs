/*
 * Runs a web page for issuing stock from crib bins. The user picks bins or serial IDs into a
 * session-held pick list and fills in employee, work-order and user fields on an IssueManager; an
 * issue command then validates everything and issues each line through that manager. Pick lists
 * can also be filled from work-order task items, kit bills of material and reservations, and a
 * picked list can be saved as a reservation instead. State that must outlive a request (manager,
 * pick list, station list binding, filter flags, current line, item-limit override) lives in
 * CMSession, while errorStatus, _brokenRules and _status are instance fields that the add and
 * issue helpers write and the JSON actions read back in the same request. The AddBinItem overloads
 * and GetBin share one path: permission and crib checks, a new quantity worked out against bin
 * stock, then a line added or updated in PickList.
 */
using System;
using System.Linq;
using System.Collections;
using System.Web.Mvc;
using System.Web.Routing;

using PrireZa.Web.Base;
using PrireZa.Web.Base.UI.Controllers;

using System.Collections.Generic;
using ValviVik.CribMaster.BOL.Managers.IssueManager;
using PrireZa.Web.Base.Util.Helper;
using Csla.WORMapper;
using ValviVik.CribMaster.BOL.Managers.KitManager;
using Csla.Core;
using ValviVik.CribMaster.BOL.Managers;
using PrireZa.Web.Base.Session;
using ValviVik.CribMaster.BOL.Managers.SerialItemManager;
using Csla.Validation;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data;
using Csla.WORMapper.Validation;
using ValviVik.CribMaster.Localization;
using System.Text;
using PrireZa.Web.Base.UI.Attributes;

namespace CMWeb.Controllers
{
	/// <summary>
	/// Besides the actions, the class answers three interfaces: ICMModel builds or loads model
	/// objects by type, and ICribContext and ISiteIDContext hand out the current crib and site ID
	/// from ContextHelper.
	/// </summary>
	public class IssueItemsController : PropertyBasePageController<IssueItemsController, ValviVik.CribMaster.Data.INVENTRY>, ICMModel, ValviVik.CribMaster.Data.Util.ICribContext, ValviVik.CribMaster.Data.Util.ISiteIDContext
	{
		StringBuilder errorMessage = new StringBuilder();
		/// <summary>
		/// These filter flags are kept in the session, so each user toggles only their own.
		/// </summary>
		bool _allCribs
		{
			// The as-cast yields null for a missing or non-bool session entry, and ?? turns that
			// into false, so each flag reads false until the user first toggles it through
			// _BinList.
			get { return CMSession.Controller["IssueAllCribs"] as bool? ?? false; }
			set { CMSession.Controller["IssueAllCribs"] = value; }
		}
		bool _allItems
		{
			get { return CMSession.Controller["IssueAllItems"] as bool? ?? false; }
			set { CMSession.Controller["IssueAllItems"] = value; }
		}
		bool _restrictedItemsOnly
		{
			get { return CMSession.Controller["IssueRestrictedItemsOnly"] as bool? ?? false; }
			set { CMSession.Controller["IssueRestrictedItemsOnly"] = value; }
		}
		bool _recentlyIssued
		{
			get { return CMSession.Controller["IssueRecentlyIssued"] as bool? ?? false; }
			set { CMSession.Controller["IssueRecentlyIssued"] = value; }
		}

		/// <summary>
		/// errorStatus, _brokenRules and _status carry one request's outcome: the add and issue
		/// helpers write them and the calling action turns them into JSON. As plain instance fields
		/// they start over with each controller instance, which ASP.NET MVC creates per request by
		/// default; ItemIssueClick also clears them itself before issuing.
		/// </summary>
		string errorStatus = string.Empty;
		List<Csla.Validation.BrokenRule> _brokenRules = new List<Csla.Validation.BrokenRule>();
		int _status = 0;
		Csla.WORMapper.Validation.BrokenRulesAnalyzer _analyzer;

		/// <summary>
		/// Option bits for the AddBinItem family, combined with | and tested with &amp; against
		/// zero. fNoAccessCheck skips the employee access-code, crib and allowed-bin checks,
		/// fAllowMissingUserFields skips the CanAddItems test of the manager, fReissue lets a
		/// checked-out serial ID pass the stock test, and fSetSerialID lets an existing serialized
		/// line of the item receive the given serial ID.
		/// </summary>
		enum BinOption
		{
			none = 0,
			fNoAccessCheck = 1,
			fAllowMissingUserFields = 2,
			fReissue = 4,
			fSetSerialID = 8,
		}

		/// <summary>
		/// Built on first use and then kept for this instance. It maps two IssueBin rule names to
		/// repair callbacks; PreIssueCheck asks it whether each broken line can be repaired and
		/// then to repair it, and a failed repair is what makes PreIssueCheck mark the line for a
		/// lot-number or item-limit prompt.
		/// </summary>
		Csla.WORMapper.Validation.BrokenRulesAnalyzer Analyzer
		{
			get
			{
				if (_analyzer == null)
				{
					_analyzer = new Csla.WORMapper.Validation.BrokenRulesAnalyzer();
					_analyzer.AddRuleRepairMethod(typeof(ValviVik.CribMaster.BOL.Managers.IssueManager.IssueBin), "lotnumberrequired", SelectLotNumber);
					_analyzer.AddRuleRepairMethod(typeof(ValviVik.CribMaster.BOL.Managers.IssueManager.IssueBin), "CheckItemLimits", OverrideItemLimits);
				}
				return _analyzer;
			}
		}

		/// <summary>
		/// Repair callback for the CheckItemLimits rule: it calls ItemLimitOverride.Create when the
		/// line has no override yet, or Initialize on the one it has, and returns false in every
		/// case; the override itself is granted later through _OverrideItemLimitPopup and
		/// OverrideItemLimit.
		/// </summary>
		bool OverrideItemLimits(Csla.Core.BusinessBase bo)
		{
			bool result = false;

			IssueBin issueBin = (IssueBin)bo;
			ItemLimitOverride itemLimitOverride = issueBin.ItemLimitOverride;
			if (itemLimitOverride == null)
				itemLimitOverride = ItemLimitOverride.Create(issueBin);
			else
				itemLimitOverride.Initialize(issueBin);

			return result;
		}

		/// <summary>
		/// Repair callback for lotnumberrequired: it changes nothing and returns true only once the
		/// line already has a nonzero LotNo, as LotNumberOkay sets it; with LotNo 0 it returns
		/// false and PreIssueCheck records the line for the lot-number prompt.
		/// </summary>
		bool SelectLotNumber(Csla.Core.BusinessBase bo)
		{
			bool result = false;
			IssueBin issueBin = (IssueBin)bo;
			if (issueBin.LotNo != 0)
				result = true;
			else
				result = false;
			return result;
		}

		/// <summary>
		/// The station row held as current by the session-stored binding source; BinQtyChanger(Id)
		/// sets it.
		/// </summary>
		STATION CurrentStation
		{
			get
			{
				return sTATIONBindingSource.Current;
			}
		}

		/// <summary>
		/// Returns the quantity changer attached to the current station, creating one only when
		/// none is attached. Creation first needs Add permission on BinQuantityChanger, else
		/// PermissionException, then runs the OnCreateObject hook and attaches the new object to
		/// the station, so later calls reuse it.
		/// </summary>
		protected ValviVik.CribMaster.BOL.Managers.BinQuantityChanger GetSelectedBinQtyChger()
		{
			ValviVik.CribMaster.BOL.Managers.BinQuantityChanger binQtyChger = BinQtyChger;
			if (binQtyChger == null)
			{
				if (!ValviVik.CribMaster.Data.Security.SecurityMgrProxy.HasObjectPermission(typeof(ValviVik.CribMaster.BOL.Managers.BinQuantityChanger), Csla.WORMapper.Util.PermissionType.Add))
					throw new PrireZa.Web.Base.PermissionException();

				binQtyChger = ValviVik.CribMaster.BOL.Managers.BinQuantityChanger.Create(CurrentStation);
				OnCreateObject(binQtyChger);
				BinQtyChger = binQtyChger;
			}
			else
			{
				binQtyChger = BinQtyChger;
			}
			return binQtyChger;
		}


		/// <summary>
		/// Reads and writes the changer through the current STATION; the getter gives null when no
		/// station is current, and the setter needs one to be current.
		/// </summary>
		protected ValviVik.CribMaster.BOL.Managers.BinQuantityChanger BinQtyChger
		{
			get
			{
				return CurrentStation == null ? null : (ValviVik.CribMaster.BOL.Managers.BinQuantityChanger)CurrentStation.BinQuantityChanger;
			}
			set
			{
				CurrentStation.BinQuantityChanger = (ValviVik.CribMaster.Data.Util.IBinQuantityChange)value;
			}
		}

		/// <summary>
		/// The issue manager lives in CMSession.Page under "issuemanager". Reading it creates and
		/// stores a new manager when the slot is empty, after checking Add permission, so clearing
		/// the slot in ResetIssueMgr starts a fresh transaction on the next read. The setter is how
		/// IssueItems stores the manager that IssueSingleBin hands back.
		/// </summary>
		protected ValviVik.CribMaster.BOL.Managers.IssueManager.IssueManager IssueMgr
		{
			get
			{
				IssueManager result = CMSession.Page["issuemanager"] as IssueManager;
				if (result == null)
				{
					if (!ValviVik.CribMaster.Data.Security.SecurityMgrProxy.HasObjectPermission(typeof(ValviVik.CribMaster.BOL.Managers.IssueManager.IssueManager), Csla.WORMapper.Util.PermissionType.Add))
						throw new PrireZa.Web.Base.PermissionException();
					result = IssueManager.Create();
					CMSession.Page["issuemanager"] = result;
				}
				return result;
			}
			set
			{
				CMSession.Page["issuemanager"] = value;
			}
		}

		/// <summary>
		/// Returns the same session manager IssueMgr does; the null branch repeats IssueMgr's own
		/// create-and-store step with the same permission check.
		/// </summary>
		protected ValviVik.CribMaster.BOL.Managers.IssueManager.IssueManager GetSelectedIssueMgr()
		{
			ValviVik.CribMaster.BOL.Managers.IssueManager.IssueManager issueManager = IssueMgr;
			if (issueManager == null)
			{
				if (!ValviVik.CribMaster.Data.Security.SecurityMgrProxy.HasObjectPermission(typeof(ValviVik.CribMaster.BOL.Managers.IssueManager.IssueManager), Csla.WORMapper.Util.PermissionType.Add))
					throw new PrireZa.Web.Base.PermissionException();
				issueManager = IssueManager.Create();
				CMSession.Page["issuemanager"] = issueManager;
			}
			else
			{
				issueManager = IssueMgr;
			}
			return issueManager;
		}

		#region Property Accessors
		/// <summary>
		/// The pick list is the data source of the session-held issueBinBindingSource; when that
		/// source is empty the first read puts a new IssuePickList into it.
		/// </summary>
		public IssuePickList PickList
		{
			get
			{
				if (issueBinBindingSource.DataSource == null)
				{
					issueBinBindingSource.DataSource = new IssuePickList();
				}
				return issueBinBindingSource.DataSource as IssuePickList;
			}
		}

		/// <summary>
		/// Both binding sources are created on first read and kept in CMSession.Page, which is how
		/// the pick list and the current station carry over between requests.
		/// </summary>
		public BindingSource<IssueBin> issueBinBindingSource
		{
			get { if (CMSession.Page["issueBinBindingSource"] == null) CMSession.Page["issueBinBindingSource"] = new BindingSource<IssueBin>(); return CMSession.Page["issueBinBindingSource"] as BindingSource<IssueBin>; }
		}
		public BindingSource<STATION> sTATIONBindingSource
		{
			get { if (CMSession.Page["STATIONBindingSource"] == null) CMSession.Page["STATIONBindingSource"] = new BindingSource<STATION>(); return CMSession.Page["STATIONBindingSource"] as BindingSource<STATION>; }
		}

		#endregion

		#region Search Filter
		/// <summary>
		/// Built anew on every read from the manager and the current flag values, so reads before
		/// and after a flag toggle differ; BinList and RefreshBinListIfFilterChanged compare
		/// against the copy kept in _lastBinFilter.
		/// </summary>
		protected SQLFilterBuilder CurrentItemFilter
		{
			get
			{
				return (GetSelectedIssueMgr().GetBinItemFilter(GetFilterOptions()));
			}
		}

		/// <summary>
		/// Maps the four session flags onto manager filter bits. RestrictedItemsOnly is also forced
		/// when the manager's IsExcludeUnrestricted says so, whatever the user's toggle. Example:
		/// with all-items and recently-issued on and the manager not excluding unrestricted items,
		/// the result is AllItems | RecentlyIssuedOnly.
		/// </summary>
		IssueManager.FilterOptions GetFilterOptions()
		{
			IssueManager.FilterOptions result = 0;
			if (_allItems) result |= IssueManager.FilterOptions.AllItems;
			if (_allCribs) result |= IssueManager.FilterOptions.AllCribs;
			if (_recentlyIssued) result |= IssueManager.FilterOptions.RecentlyIssuedOnly;
			if (_restrictedItemsOnly || GetSelectedIssueMgr().IsExcludeUnrestricted()) result |= IssueManager.FilterOptions.RestrictedItemsOnly;
			return result;
		}
		/// <summary>
		/// Requeries the station list only when the filter built now differs, by object.Equals,
		/// from the one the cached list used; PickList.Recheck runs in both cases.
		/// </summary>
		void RefreshBinListIfFilterChanged()
		{
			if (!object.Equals(CurrentItemFilter, _lastBinFilter))
			{
				RefreshBinList();
			}
			PickList.Recheck();
		}

		/// <summary>
		/// Dropping the cache makes the BinList read below query again, and that fresh list becomes
		/// the station binding source's data.
		/// </summary>
		void RefreshBinList()
		{
			_binList = null;
			var sTATIONList = BinList;

			sTATIONBindingSource.DataSource = sTATIONList;
		}
		/// <summary>
		/// Per-instance cache of the station query and the filter it ran with; with a new
		/// controller per request they last one request, which is why RefreshBinList and _BinList
		/// reset and rebuild them.
		/// </summary>
		IList<STATION> _binList;
		SQLFilterBuilder _lastBinFilter;
		/// <summary>
		/// On first read runs SiteFilterManager.GetList for STATION rows with the current filter
		/// and records that filter in _lastBinFilter; later reads in the same instance return the
		/// cached list until _binList is set back to null.
		/// </summary>
		public IList<STATION> BinList
		{
			get
			{
				if (_binList == null)
				{
					_lastBinFilter = CurrentItemFilter;
					_binList = SiteFilterManager.GetList(typeof(STATION), _lastBinFilter, String.Empty) as IList<STATION>;
				}
				return _binList;
			}
		}
		#endregion
		/// <summary>
		/// The pick-list line whose item limit is being overridden, kept in CMSession.Controller
		/// between the popup request and the override post.
		/// </summary>
		IssueBin CurrentIssueBin
		{
			get
			{
				return CMSession.Controller["CurrentIssueBin"] as IssueBin;
			}
			set
			{
				CMSession.Controller["CurrentIssueBin"] = value;
			}
		}

		/// <summary>
		/// The getter builds an override from CurrentIssueBin when the session slot is empty and a
		/// current line exists, so storing null and then reading back gives a new object rather
		/// than null; without a current line it returns whatever the slot holds, possibly null.
		/// </summary>
		public ItemLimitOverride CurrentItemLimitOverride
		{
			get
			{
				if (CMSession.Controller["CurrentItemLimitOverride"] == null && CurrentIssueBin != null)
					CMSession.Controller["CurrentItemLimitOverride"] = ItemLimitOverride.Create(CurrentIssueBin);

				return CMSession.Controller["CurrentItemLimitOverride"] as ItemLimitOverride;
			}
			set
			{
				CMSession.Controller["CurrentItemLimitOverride"] = value;
			}
		}

		#region Actions and Methods
		/// <summary>
		/// Entry action: ResetIssueMgr and the next manager read start a blank transaction, the
		/// station list is requeried, and the manager's broken rules go into ModelState keyed by
		/// property so the view shows them at once.
		/// </summary>
		[CheckPermission]
		[LicenseSecurity]
		public ActionResult IssueItems()
		{
			ResetIssueMgr();
			var mgr = GetSelectedIssueMgr();
			RefreshBinList();

			ViewData.Model = mgr;
			if (!mgr.IsValid)
			{
				foreach (var rule in mgr.BrokenRulesCollection)
				{
					ModelState.AddModelError(rule.Property, rule.Description);
				}
			}

			// The flags go to TempData as the strings "True" or "False" from bool.ToString here,
			// while _BinList stores them as bools.
			TempData["flagIssueAllCribs"] = _allCribs.ToString();
			TempData["flagAllItems"] = _allItems.ToString();
			TempData["flagRestricted"] = _restrictedItemsOnly.ToString();
			TempData["flagRecent"] = _recentlyIssued.ToString();

			return View();
		}

		private void ResetIssueMgr()
		{
			CMSession.Page["issuemanager"] = null;//This will reinitialize the IssueManager, which clears all the fields for the next transaction.
			issueBinBindingSource.Dispose();
		}

		/// <summary>
		/// Handles the issue and reset buttons. For "issue" with a non-empty pick list it runs
		/// IssueItems and, on failure, returns one JSON shape chosen in this order: lot number
		/// needed (session LotNumberItemNumber from PreIssueCheck), item limit (ViewData
		/// CribBin_ItemLimit), broken rules, then a plain message; apostrophes are stripped from
		/// the text. On success the manager is reset and the reply carries the success text and the
		/// comma list of bins to verify at zero. An empty or other command returns the _Loading
		/// partial.
		/// </summary>
		[HttpPost]
		public ActionResult ItemIssueClick(string cmd)
		{
			errorStatus = String.Empty;
			_brokenRules = new List<BrokenRule>();
			// The client's status is echoed back; IssueItems runs its warning and error pass only
			// when this is missing or "0", and sets _status to 1 when that pass finds something. A
			// non-numeric value makes Convert.ToInt32 throw FormatException.
			_status = string.IsNullOrEmpty(Request["status"]) ? 0 : Convert.ToInt32(Request["status"]);

			if (!string.IsNullOrEmpty(cmd))
			{
				if (cmd.Equals("issue", StringComparison.CurrentCultureIgnoreCase))
				{
					if (PickList.Count > 0)
					{
						IssueItems(true);
						if (!String.IsNullOrEmpty(errorStatus) || _brokenRules.Count > 0)
						{
							if (CMSession.Controller["LotNumberItemNumber"] != null)
							{
								return this.Json(new { status = _status, LotNumber = "true", ItemNumber = CMSession.Controller["LotNumberItemNumber"].ToString(), ErrorMessage = errorStatus.Replace("'", string.Empty) });
							}
							else if (this.ViewData["CribBin_ItemLimit"] != null)
							{
								return this.Json(new { status = _status, ItemLimit = "true", CribBin = this.ViewData["CribBin_ItemLimit"].ToString(), ErrorMessage = errorStatus.Replace("'", string.Empty) });
							}
							else if (_brokenRules.Count > 0)
							{
								return this.Json(new { status = _status, ErrorMessage = errorStatus.Replace("'", string.Empty), BrokenRulesCollection = _brokenRules });
							}
							else
							{
								return this.Json(new { status = _status, ErrorMessage = errorStatus.Replace("'", string.Empty) });
							}
						}
						ResetIssueMgr();

						// status is true here, since reaching this point needs an empty
						// errorStatus and no broken rules.
						return this.Json(new { status = string.IsNullOrEmpty(errorStatus), Success = this.ViewData["SuccessMessage"], CheckVerifyZeroQuantity = this.ViewData["CheckVerifyZeroQuantity"] });
					}
					else
					{
						// This branch puts the message under the success key, not ErrorMessage.
						errorStatus = "Please select an item to issue";
						return this.Json(new { success = errorStatus });
					}
				}
				else if (cmd.Equals("reset", StringComparison.CurrentCultureIgnoreCase))
				{
					ResetIssueMgr();
				}
			}
			return this.PartialView("_Loading");
		}

		public ActionResult _IssueItems()
		{
			return PartialView(GetSelectedIssueMgr());
		}

		/// <summary>
		/// Copies header fields typed on the page into the session manager, unless refreshPanel is
		/// "true", where it only re-renders. A null refreshPanel converts to false; non-boolean
		/// text throws FormatException. An empty EmployeeID on a manager with none is adopted first
		/// so the fields are copied in the same post; when the employee changed, only EmployeeID is
		/// set this round and the WO and user fields are left as they were. Each broken rule adds
		/// two ModelState errors under its property: description, then severity name.
		/// </summary>
		[HttpPost]
		public ActionResult _IssueEmployeeCallback(string EmployeeID, string WOID, string User1, string User2, string User3, string User4, string User5, string User6, string refreshPanel)
		{
			if (IssueMgr != null && !(Convert.ToBoolean(refreshPanel)))
			{
				if (IssueMgr.EmployeeID == null && EmployeeID == "")
					IssueMgr.EmployeeID = EmployeeID;

				if (IssueMgr.EmployeeID == EmployeeID)
				{
					IssueMgr.WOID = WOID;
					IssueMgr.User1 = User1;
					IssueMgr.User2 = User2;
					IssueMgr.User3 = User3;
					IssueMgr.User4 = User4;
					IssueMgr.User5 = User5;
					IssueMgr.User6 = User6;
				}
				else
				{
					IssueMgr.EmployeeID = EmployeeID;
				}
			}
			foreach (var rule in IssueMgr.BrokenRulesCollection)
			{
				ModelState.AddModelError(rule.Property, rule.Description);
				ModelState.AddModelError(rule.Property, rule.Severity.ToString());
			}
			return PartialView(IssueMgr);
		}

		/// <summary>
		/// The GET form drops the cached list and rebuilds it, so the grid matches the flags
		/// currently in the session.
		/// </summary>
		public ActionResult _BinList()
		{
			_binList = null;
			_lastBinFilter = CurrentItemFilter;
			return PartialView(BinList);
		}

		/// <summary>
		/// Each known command flips one session filter flag, mirrors it into TempData as a bool and
		/// requeries; an empty or unknown command re-renders the list with the current filter.
		/// </summary>
		[HttpPost]
		public ActionResult _BinList(string cmd)
		{
			if (!string.IsNullOrEmpty(cmd))
			{
				if (cmd.Equals("allcribs", StringComparison.CurrentCultureIgnoreCase))
				{
					_allCribs = !_allCribs;
					TempData["flagIssueAllCribs"] = _allCribs;
					RefreshBinList();
				}
				else if (cmd.Equals("allitems", StringComparison.CurrentCultureIgnoreCase))
				{
					_allItems = !_allItems;
					TempData["flagAllItems"] = _allItems;
					RefreshBinList();
				}
				else if (cmd.Equals("restricted", StringComparison.CurrentCultureIgnoreCase))
				{
					_restrictedItemsOnly = !_restrictedItemsOnly;
					TempData["flagRestricted"] = _restrictedItemsOnly;
					RefreshBinList();
				}
				else if (cmd.Equals("recentlyissued", StringComparison.CurrentCultureIgnoreCase))
				{
					_recentlyIssued = !_recentlyIssued;
					TempData["flagRecent"] = _recentlyIssued;
					RefreshBinList();
				}
			}
			return PartialView(BinList);
		}

		/// <summary>
		/// Re-binds the session pick list to its binding source before rendering it; TotalItems is
		/// set to 0 for the view.
		/// </summary>
		public ActionResult _IssuePickList()
		{
			issueBinBindingSource.DataSource = PickList;
			ViewData["TotalItems"] = 0;
			return PartialView(issueBinBindingSource.DataSource);
		}

		/// <summary>
		/// Check run before a bin is added: it loads the station by crib bin, rejects with the
		/// manager's broken-rule text when the manager is not valid, and otherwise answers whether
		/// adding the default quantity would go past the bin's stock, so the client can ask before
		/// posting "add". nOption stays none here, so the CanAddItems test always runs and the
		/// reissue and serial-ID branches never apply.
		/// </summary>
		[HttpPost]
		public ActionResult AddToIssuePickList(string cribbin)
		{
			errorStatus = string.Empty;
			STATION r = WORMapperBusinessBase<STATION>.Get(cribbin as object) as ValviVik.CribMaster.Data.STATION;
			bool bConfirmRequired = false;
			BinOption nOption = BinOption.none;

			// When fAllowMissingUserFields is TRUE then AddBinItem will NOT call
			// CanAddItems (resource call) to build the error message until the
			// whole list is verified. Used for Reservations
			if ((nOption & BinOption.fAllowMissingUserFields) == 0 && !CanAddItems(true))
				return this.Json(new { Error = errorStatus });

			int nExistingQty = 0;
			int nNewQty = r.EffectiveDefaultQty;
			IssueBin bin = null;

			// For a bulk bin already picked, the new quantity is the line's quantity plus the
			// default. Example: stock 5, line at 4, default 2 gives 6, which is above 5, so
			// requireConfirmation comes back true. For serialized bins nExistingQty is the count
			// already picked from that bin and the new quantity is one.
			if (r.Serialized == 1)
			{
				System.Diagnostics.Debug.Assert(nNewQty == 1);
				nExistingQty = PickList.GetTotalCribBinIssueQty(r.CribBin);
				// There can't be an old bin
				nNewQty = 1;
			}
			else
			{
				bin = PickList.FindCribBin(r.CribBin);
				if (bin == null)
				{
					nNewQty = r.EffectiveDefaultQty;
				}
				else
				{
					nNewQty = (bin.Quantity + r.EffectiveDefaultQty);
				}
			}

			System.Diagnostics.Debug.Assert(nNewQty >= 0);

			System.Diagnostics.Debug.Assert(((bin == null) ||
				  (r.Serialized != 1) ||
				  ((nOption & BinOption.fSetSerialID) == BinOption.fSetSerialID)));

			// BinQuantity is nullable; with a null stock the lifted > comparison is false, so no
			// confirmation is asked. For a serialized bin the inner test 1 > stock could only hold
			// at stock 0, which the outer test already excludes.
			if (r.BinQuantity > nExistingQty || ((nOption & BinOption.fReissue) == BinOption.fReissue))
			{
				// Consumable items can be issued more than once so we need to
				// check for staled bins. But only if we are NOT already doing
				// an item reissue.
				if ((nOption & BinOption.fReissue) == 0 &&
					  (nNewQty > r.BinQuantity.GetValueOrDefault(0)))
				{
					// Gauges can't be issued twice
					System.Diagnostics.Debug.Assert(r.Serialized != 1);

					bConfirmRequired = true;
				}
			}
			return this.Json(new { requireConfirmation = bConfirmRequired, nQty = r.EffectiveDefaultQty });
		}

		/// <summary>
		/// Handles add and remove on the pick list, then rebuilds ModelState from every line's
		/// broken rules. "add" goes through AddSelectedBin with issueRemaining parsed by
		/// Convert.ToBoolean, so null means false and other non-boolean text throws. Keys join
		/// property, crib bin and serial ID with underscores, the serial part empty for bulk lines;
		/// each rule gives a description error and then a severity error under the same key.
		/// </summary>
		[HttpPost]
		public ActionResult _IssuePickList(string cmd, string key, string errStatus, string issueRemaining)
		{
			// On error we need to jump out immediately without deleting the item
			// from the bound lists... we leave it highlighted.
			if (String.IsNullOrEmpty(errStatus))
			{

				if (!string.IsNullOrEmpty(cmd))
				{
					if (cmd.Equals("add", StringComparison.CurrentCultureIgnoreCase))
					{
						if (!string.IsNullOrEmpty(key))
							AddSelectedBin(key, Convert.ToBoolean(issueRemaining));
						ViewData["ErrorMessage"] = errorStatus;
					}
					else if (cmd.Equals("remove", StringComparison.CurrentCultureIgnoreCase))
					{
						IssueBin bin2 = PickList.FindCribBin(key);
						PickList.Remove(bin2);
					}
				}
			}
			else
			{
				ViewData["ErrorMessage"] = errStatus;
			}

			// Build error messages
			ModelState.Clear();
			foreach (ValviVik.CribMaster.BOL.Managers.IssueManager.IssueBin itemBin in PickList)
			{
				foreach (var rule in itemBin.BrokenRulesCollection)
				{
					ModelState.AddModelError(rule.Property + "_" + itemBin.CribBin + "_" + itemBin.SerialID, rule.Description);
					ModelState.AddModelError(rule.Property + "_" + itemBin.CribBin + "_" + itemBin.SerialID, rule.Severity.ToString());
				}
			}
			return PartialView(PickList);
		}

		//------------------------------------
		public ActionResult _SerialIdGrid(string tablename, string param, string key)
		{
			// The serial-ID list becomes the model only when the crib bin named by param is on the
			// pick list; the other values reach the shared _GenericGrid partial through ViewData.
			IssueBin bin = PickList.FindCribBin(param);
			if (bin != null)
				ViewData.Model = bin.AvailableSerialIDList;

			ViewData["Action"] = "_SerialIdGrid";
			ViewData["itemtablename"] = tablename;
			ViewData["param"] = param;
			ViewData["key"] = key;

			return PartialView("_GenericGrid");
		}
		//-------------------------------------
		public ActionResult UpdateQty(string key, string field, string value)
		{
			// field carries the crib bin and serial ID between underscores after a leading part,
			// with a final underscore part after them. Example: "Quantity_0101_SN7_1" gives pos1
			// 9, pos2 13 and pos3 17, so bin is "0101" and serialid "SN7"; "Quantity_0101__1"
			// gives an empty serialid.
			int pos1 = field.IndexOf('_') + 1;
			int pos2 = field.IndexOf('_', pos1);
			int pos3 = field.LastIndexOf('_');
			var bin = field.Substring(pos1, pos2 - pos1);
			var serialid = field.Substring(pos2 + 1, pos3 - (pos2 + 1));

			IssueBin r = PickList.Find(x => x.CribBin == bin && x.SerialID == serialid);
			if (r == null) // its not a serial id then just process with bin
				r = PickList.FindCribBin(bin);
			// value must parse as an integer or Convert.ToInt32 throws; SaveItem stores the edited
			// line and only Error-severity rules go back to the client.
			r.Quantity = Convert.ToInt32(value);
			PickList.SaveItem(r);

			return Json(new { isvalid = r.IsValid, rules = r.BrokenRulesCollection.Where(q => q.Severity == RuleSeverity.Error) });
		}

		public ActionResult SelectSerialID(string key, string field, string value)
		{
			int pos1 = field.IndexOf('_') + 1;
			int pos2 = field.IndexOf('_', pos1);
			int pos3 = field.LastIndexOf('_');
			var bin = field.Substring(pos1, pos2 - pos1);
			var serialid = field.Substring(pos2 + 1, pos3 - (pos2 + 1));

			// The line the key names (its own serial ID list's), else the one its field names.
			IssueBin r = PickList.Find(x => Convert.ToString(x.GetUniqueId()) == key) ?? PickList.Find(x => x.CribBin == bin && x.SerialID == serialid);
			if (r == null) // its not a serial id then just process with bin
				r = PickList.FindCribBin(bin);

			// A serial ID already held by a different line is refused with
			// IDS_ITEMWITHSERIALIDALREADY; choosing the ID the line already holds passes, since
			// the holder is the line itself.
			IssueBin holder = PickList.FindSerialId(value);
			if (holder != null && holder != r)
				return Json(new { isvalid = false, ErrorMessage = String.Format(ValviVik.CribMaster.BOL.Properties.Resources.IDS_ITEMWITHSERIALIDALREADY, value) });

			r.SerialID = (value);

			PickList.SaveItem(r);
			return Json(new { isvalid = r.IsValid, rules = r.BrokenRulesCollection.Where(q => q.Severity == RuleSeverity.Error) });
		}


		/// <summary>
		/// Makes the station named by Id current (an empty Id keeps the current one) and renders
		/// the quantity changer for it, creating one when the station has none.
		/// </summary>
		public ActionResult BinQtyChanger(string Id)
		{
			if (!String.IsNullOrEmpty(Id))
				sTATIONBindingSource.Current = WORMapperBusinessBase<STATION>.Get(Id) as ValviVik.CribMaster.Data.STATION;

			return this.PartialView("_BinQtyChanger", GetSelectedBinQtyChger());
		}


		/// <summary>
		/// Runs BinQuantityChangeCommand with the "Yes" answer and the request's form values,
		/// attaches the resulting changer to the current station, and saves the station when it is
		/// valid and the command's Status is "9". Any exception is caught, so the JSON reply is
		/// still built.
		/// </summary>
		[HttpPost]
		[ValidateInput(false)]
		public ActionResult YesBinQtyChngr(
		  String AdjustmentAmount,
		String Comment,
		String BinQtyConsignmentOption,
		String IncludeAdjustment,
		String LotNumber,
		String NewBinQuantity,
		String ReasonCode,
		String UnitCost,
		String UpdateLastCount)
		{
			StringBuilder errorMessage = new StringBuilder();

			PrireZa.Web.Base.UICommand.InvokeEventArgs e = null;

			try
			{
				e = PrireZa.Web.Base.UICommandManager.Invoke("BinQuantityChangeCommand", this,
				  this.CurrentStation, "Yes", Request.Params, true) as PrireZa.Web.Base.UICommand.InvokeEventArgs;

				CurrentStation.BinQuantityChanger = (ValviVik.CribMaster.Data.Util.IBinQuantityChange)(e.Result as ValviVik.CribMaster.BOL.Managers.BinQuantityChanger);

				if (CurrentStation.IsValid && e.Status == "9")	// no errors on Yes button
					CurrentStation.Save();
			}
			catch (Exception exception)
			{
				errorMessage.Append(exception.InnerException ?? exception);
			}


			// Success needs both no caught exception and status "9"; the inner exception, or the
			// exception itself when there is none, goes into the error text.
			return this.Json(new
			{
				status = errorMessage.Length == 0 && e != null && e.Status == "9",
				Result = e == null ? 0 : e.Result,
				brokenRules = e == null ? (object)string.Empty : e.BrokenRules,
				errors = errorMessage.ToString()
			});

		}

		/// <summary>
		/// Opens the override popup. With a key, that pick-list line becomes the current line and
		/// its override is attached or initialised; without a key, the line and override kept from
		/// an earlier call stay in the session.
		/// </summary>
		public ActionResult _OverrideItemLimitPopup(string key, string OverrideMessage)
		{
			
			if (!string.IsNullOrEmpty(key))
			{
				CurrentIssueBin = PickList.FindCribBin(key);
				// Storing a null override here and reading it back on the next line makes the
				// CurrentItemLimitOverride getter create one from the current line, so the test
				// usually sees that object and takes the Initialize branch.
				CurrentItemLimitOverride = CurrentIssueBin.ItemLimitOverride;
				if (CurrentItemLimitOverride == null)
					CurrentItemLimitOverride = ValviVik.CribMaster.BOL.Managers.IssueManager.ItemLimitOverride.Create(CurrentIssueBin);
				else
					CurrentItemLimitOverride.Initialize(CurrentIssueBin);
			}

			// With no current line at all, a blank override from TransactionableObject is shown
			// instead.
			if (CurrentIssueBin == null)
				CurrentItemLimitOverride = ValviVik.CribMaster.Data.Util.TransactionableObject<ItemLimitOverride>.Create();
			
			ViewBag.OverrideMessage = OverrideMessage;

			return this.PartialView("_OverrideItemLimitPopup", CurrentItemLimitOverride);
		}

		/// <summary>
		/// Sets only the overriding employee and reports the resulting rules and name, so the popup
		/// can show who is overriding before the password is posted.
		/// </summary>
		[HttpPost]
		[ValidateInput(false)]
		public ActionResult UpdateOverrideEmployee(string Id, string Pwd)
		{
			CurrentItemLimitOverride.OverrideEmployeeID = Id;
			return this.Json(new { isvalid = CurrentItemLimitOverride.IsValid, brokenRules = CurrentItemLimitOverride.BrokenRulesCollection, EmployeeName = CurrentItemLimitOverride.OverrideEmployeeName });
		}

		/// <summary>
		/// Sets both credentials, hands the override to the current line and re-runs that line's
		/// rules, so the CheckItemLimits rule is judged again with the override in place; the reply
		/// reports the override's own validity.
		/// </summary>
		[HttpPost]
		[ValidateInput(false)]
		public ActionResult OverrideItemLimit(string Id, string Pwd)
		{
			CurrentItemLimitOverride.OverrideEmployeeID = Id;
			CurrentItemLimitOverride.OverrideEmployeePassword = Pwd;
			CurrentIssueBin.ItemLimitOverride = CurrentItemLimitOverride;
			CurrentIssueBin.RecheckRules();

			return this.Json(new { isvalid = CurrentItemLimitOverride.IsValid, brokenRules = CurrentItemLimitOverride.BrokenRulesCollection});
		}

		/// <summary>
		/// Hook for subclasses; GetSelectedBinQtyChger calls it on a new changer before attaching
		/// it to the station.
		/// </summary>
		protected virtual void OnCreateObject(ValviVik.CribMaster.BOL.Managers.BinQuantityChanger newObject) { }
		#endregion

		#region PickList Processing
		/// <summary>
		/// Issues each uncommitted pick-list line through the session manager, returning at once
		/// when the list is empty. The outcome is left in errorStatus, _brokenRules, _status and
		/// ViewData for ItemIssueClick; warnings or errors from the validation pass set _status to
		/// 1 and stop before anything is issued. The finally block adds the success text and runs
		/// PostProcessIssues only when errorStatus is still empty at that point.
		/// </summary>
		private void IssueItems(bool rebind)
		{
			int nCount = PickList.Count;
			int nIssued = 0;

			if (!PreIssueCheck())
				return;

			if (nCount > 0)
			{
				try
				{
					// When the client sends a status other than "0", this pass is skipped and the
					// loop runs unless errorStatus is already set.
					if (string.IsNullOrEmpty(Request["status"]) ||
					  Request["status"] == "0")
					{
						List<BrokenRule> brokenRules = new List<BrokenRule>();

						// This will subsume all bin errors as well
						ExceptionHelper.ShowWarningsOrErrors(IssueMgr, IssueMgr.IsValid, ref errorStatus, ref _brokenRules);

						string s = null;
						ExceptionHelper.ShowWarningsOrErrors(PickList, PickList.IsValid, ref s, ref brokenRules);

						_brokenRules.AddRange(brokenRules);
						errorStatus = errorStatus + s; // append bin errors
					}

					if (!string.IsNullOrEmpty(errorStatus) || _brokenRules.Count > 0)
					{
						_status = 1;
					}
					else
					{
						// Issues each uncommitted line in turn; the manager comes back replaced
						// after every line, and each issued slot is swapped for the manager's
						// SingleBin.
						for (int i = 0; i < nCount; i++)
						{
							var bin = PickList[i];

							if (!bin.IsCommitted)
							{
								// IssueSingleBin returns a manager that is written back to the
								// session through the IssueMgr setter. A line left uncommitted
								// with an error message replaces errorStatus, so only the last
								// such message survives, and it also blocks the success text.
								// Example: three lines with the second left uncommitted and no
								// message give nIssued 2 and "2 of 3".
								IssueMgr = IssueMgr.IssueSingleBin(bin);
								if (IssueMgr.SingleBin.IsCommitted)
								{
									CheckVerifyZeroQuantity(IssueMgr.SingleBin);
									nIssued++;
								}
								else if (!String.IsNullOrEmpty(IssueMgr.SingleBin.ErrorMessage))
									errorStatus = IssueMgr.SingleBin.ErrorMessage;

								// Only the line just issued is refreshed and swapped for the
								// manager's SingleBin.
								PickList.PostTransactionRefresh(i);
								PickList[i] = IssueMgr.SingleBin;
							}
						}
					}
				}
				catch (ValidationExceptionEx exc)
				{
					// An empty exception message falls back to the error-severity rules of the
					// first broken object under the manager.
					var msg = exc.Message;

					// Hand stldecoded here: for msg 101701 -- this is a hack fix for complicated data issues
					if (string.IsNullOrEmpty(exc.Message))
					{
						var mgr = BrokenObjectsCollection.Create(IssueMgr, RuleSeverity.Error);
						if (mgr.Count > 0)
						{
							msg = mgr[0].BrokenRulesCollection.ToString(RuleSeverity.Error);
						}
					}

					errorStatus = msg;
				}
				finally
				{
					if (String.IsNullOrEmpty(errorStatus))
					{
						ViewData["SuccessMessage"] = string.Format(
							MultiLanguageHelper.Localize("Issued_0_of_1_items_successfully"),
							nIssued, nCount);

						PostProcessIssues();
					}
				}
			}
		}

		/// <summary>
		/// Clears lot-number markers from any earlier attempt, then, when lines are broken but the
		/// manager's own fields are valid, asks the Analyzer to repair them. If any broken line has
		/// an error the Analyzer cannot repair at all, it returns straight away without marking
		/// anything. Otherwise each line whose repair fails is marked by the first rule in its
		/// broken-rules list: a lot-number rule stores item number and line id in the session, an
		/// item-limit rule puts the crib bin in ViewData. Both exits return true.
		/// </summary>
		bool PreIssueCheck()
		{
			CMSession.Controller["LotNumberItemNumber"] = null;
			CMSession.Controller["LotNumberIssueBinId"] = null;
			if (PickList.Count > 0)
			{
				if (!PickList.IsValid && IssueMgr.IsSelfValid)
				{
					foreach (IssueBin itemBin in PickList)
					{
						if (!itemBin.IsValid)
						{
							if (!Analyzer.CanRepairObject(itemBin, RuleSeverity.Error))
							{
								return true;
							}
						}
					}

					foreach (IssueBin itemBin in PickList)
					{
						if (!itemBin.IsValid)
						{
							// This handles consumables
							if (!Analyzer.RepairObject(itemBin))
							{
								// This is a little hacky, but it works
								foreach (var rule in itemBin.BrokenRulesCollection)
								{
									// RuleDescription splits the rule name so its method part can
									// be compared; the break below means only the first broken
									// rule of each line is looked at.
									var desc = new Csla.Validation.RuleDescription(rule.RuleName);
									if (desc.MethodName.Equals("lotnumberrequired"))
									{
										CMSession.Controller["LotNumberItemNumber"] = itemBin.ItemNumber;
										CMSession.Controller["LotNumberIssueBinId"] = itemBin.GetUniqueId();
									}
									else if (desc.MethodName.Equals("checkitemlimits"))
									{
										this.ViewData["CribBin_ItemLimit"] = itemBin.CribBin;
									}
									break;
								}
							}
						}
					}
				}

				if (IssueMgr.IsValid)
				{
					foreach (var issueBin in PickList)
					{
						if (Csla.WORMapper.Validation.BrokenRulesAnalyzer.RuleIsBroken(issueBin.BrokenRulesCollection, "AllowOverrideTimeLimit"))
						{
						}
					}
				}

			}

			return true;
		}

		// This is issuing after the issued-to-work-order-status .. and after the _processreservation
		// will be done by the caller
		void PostProcessIssues()
		{
			// With a positive BatchId, the reservation the manager returns, if any, is checked for
			// completion before the custom-field settings are read.
			if (IssueMgr.BatchId > 0)
			{
				var rsv = IssueMgr.GetReservation();
				if (rsv != null)
				{
					rsv.CheckReservationComplete();
				}

				int CopyCF2SIDCF = ValviVik.CribMaster.Data.Util.GlobalSettingsCache.Get("Options", "CopyKitCFtoSIDCFOnIssue", 0);
				if (CopyCF2SIDCF == 2)
				{
					ItemSerial item = null;
					foreach (var itemBin in PickList)
					{
						if (itemBin.IsFlagSet(IssueBinFlags.IsKit) && !string.IsNullOrEmpty(itemBin.SerialID))
						{
							if (itemBin.KitComponentList.Count > 0)
							{
								foreach (KitEssence kit in itemBin.KitComponentList)
								{
									if (kit.Serialized)
									{
										if ((item = ItemSerial.Get(kit.SerialId)) != null)
										{
										}
									}
								}
							}
						}
					}
				}
				int copyCustomFieldFlag = ValviVik.CribMaster.Data.Util.GlobalSettingsCache.Get("Options", "IssueEditCF", 0);
				if (copyCustomFieldFlag > 0)
				{
					ItemSerial gauge = null;
					foreach (IssueBin issuedBin in PickList)
					{
						if (issuedBin.IsFlagSet(IssueBinFlags.IsGauge) && !String.IsNullOrEmpty(issuedBin.SerialID))
						{
							string key = String.Format("IssueEditCFType{0}", (int)issuedBin.ItemType);
							if (copyCustomFieldFlag == 1 || ValviVik.CribMaster.Data.Util.GlobalSettingsCache.Get("Options", key, 0 /*default: disable*/) != 0)
							{
								if ((gauge = ItemSerial.Get(issuedBin.SerialID)) != null)
								{
								}
							}
						}
					}
				}
				if (IssueMgr.GaugeCalibrationStatusCount > 0)
				{
				}
			}

			// Labels print whenever BatchId has a value, including zero, while the block above
			// needs it to be positive.
			if (IssueMgr.BatchId.HasValue)
				PrintIssueLabels(IssueMgr.BatchId.Value);

			PrintIncompleteKitReports();

			// The checkout report goes out when the CheckOutReportIssue local setting is on and,
			// if CORptIssueFODOnly is also on, only when the employee has an FOD control value or
			// an uncommitted line carries the FOD flag.
			if (ValviVik.CribMaster.Data.Util.LocalSettingsCache.Get("Options", "CheckOutReportIssue", false))
			{
				if (!ValviVik.CribMaster.Data.Util.LocalSettingsCache.Get("Options", "CORptIssueFODOnly", false) ||
				  (IssueMgr.Employee.EmployeeFODControl.HasValue || IsFODTransaction()))
					ValviVik.CribMaster.Crystal.CmCrystal.PrintOneRecordReport("EmployeeCheckout.Rpt",
					  "Employee.ID", IssueMgr.EmployeeID, ValviVik.Crystal.Interface.PrintCode.EMailRPT | ValviVik.Crystal.Interface.PrintCode.UsePDFConverter);
			}

		}

		/// <summary>
		/// True as soon as one uncommitted line has the FODTransaction flag; committed lines are
		/// skipped.
		/// </summary>
		bool IsFODTransaction()
		{
			bool bIsFOD = false;
			for (int i = 0; i < this.PickList.Count; i++)
			{
				var bn = PickList[i];
				if (!bn.IsCommitted && ((bn.Flags & IssueBinFlags.FODTransaction) != 0))
				{
					bIsFOD = true;
					break;
				}
			}
			return bIsFOD;
		}

		#region print labels
		/// <summary>
		/// The manager decides which lines and filters to print; for each one the callback prints
		/// TransLab.Rpt with that filter to the label printer configured for the given crib.
		/// </summary>
		void PrintIssueLabels(int batchID)
		{
			IssueManager.PrintIssueLabels(PickList,
			  batchID,
			  (filter, crib) => ValviVik.CribMaster.Crystal.CmCrystal.PrintOneRecordReport(
				 "TransLab.Rpt",
				 filter,
				 ValviVik.Crystal.Interface.PrintCode.EMailRPT | ValviVik.Crystal.Interface.PrintCode.UsePDFConverter, ValviVik.CribMaster.Data.Crib.GetCachedCrib(crib).LabelPrinterName));
		}

		/// <summary>
		/// With the IssueIncompleteKitReport setting on, each uncommitted line flagged
		/// KitWasIssuedShort gets its own Kit Status report, selected by item number and serial ID.
		/// </summary>
		void PrintIncompleteKitReports()
		{
			if (ValviVik.CribMaster.Data.Util.LocalSettingsCache.Get("Options", "IssueIncompleteKitReport", false))
			{
				for (int i = 0; i < this.PickList.Count; i++)
				{
					ValviVik.CribMaster.BOL.Managers.IssueManager.IssueBin bn = PickList[i];
					if (!bn.IsCommitted && ((bn.Flags & IssueBinFlags.KitWasIssuedShort) != 0))
					{
						ValviVik.CribMaster.Crystal.CmCrystal.PrintAReport(
						  "Kit Status.Rpt",
						  ValviVik.Crystal.Interface.PrintCode.MailAndPrint,
						  String.Empty,
						  String.Empty,
						  String.Format("Kit Issued Short - Serial ID = '{0}'", bn.SerialID),
						  "TheItem",
						  bn.ItemNumber,
						  "TheSerialID",
						  bn.SerialID);
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// Puts the line's crib bin at the front of a comma list in ViewData when the
		/// VerifyZeroCount setting is on and the station's stock is zero or null. Example: bins A1
		/// then B2 give "A1," and then "B2,A1,"; the trailing comma is dropped by
		/// RemoveEmptyEntries in the JSON overload.
		/// </summary>
		private void CheckVerifyZeroQuantity(IssueBin bin)
		{
			if (ValviVik.CribMaster.Data.Util.GlobalSettingsCache.Get("Options", "VerifyZeroCount", false) &&
				 (bin.StationObject.BinQuantity.GetValueOrDefault(0) == 0))
			{
				this.ViewData["CheckVerifyZeroQuantity"] = string.Format("{0},{1}", bin.CribBin, this.ViewData["CheckVerifyZeroQuantity"]);
			}
		}

		/// <summary>
		/// Saves a zero count through BinCountValidator for each crib bin in the comma list the
		/// client sends back. Data-portal failures and quantity-changer validation failures are
		/// listed per bin and the loop goes on; any other failure goes into the local errorStatus
		/// and stops the loop. success is empty when every save worked, else the localized heading
		/// followed by the collected lines.
		/// </summary>
		public JsonResult CheckVerifyZeroQuantity(string binsToCount)
		{
			string errorMessages = MultiLanguageHelper.Localize("ToVerifyBinCountIsZeroFollowingIssuesHaveToBeResolved");
			string errorStatus = string.Empty;
			bool status = true;

			foreach (string cribBin in binsToCount.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				try
				{
					ValviVik.CribMaster.BOL.Managers.BinCountValidator.Create(cribBin, 0).Save();
				}
				catch (Csla.DataPortalException exc)
				{
					status = false;
					errorMessages += string.Format("{0} Bin '{1}': {2}", Environment.NewLine, cribBin, exc.BusinessException.Message);
				}
				catch (Exception exc)
				{
					status = false;
					var QtyChgrExc = ValviVik.CribMaster.Util.ExceptionHelper.GetInnermostException(exc) as Csla.WORMapper.Validation.ValidationExceptionEx;
					if (QtyChgrExc != null && QtyChgrExc.BusinessObject is ValviVik.CribMaster.BOL.Managers.BinQuantityChanger)
					{
						errorMessages += string.Format("{0} Bin '{1}': {2}", Environment.NewLine, cribBin, exc.Message);
					}
					else
					{
						errorStatus += string.Format("{0} {1}", Environment.NewLine, exc.Message);
						break;
					}
				}
			}

			if (!string.IsNullOrEmpty(errorStatus))
				errorMessages += string.Format(".{0} {1}", Environment.NewLine, errorStatus);

			return this.Json(new { success = (status ? string.Empty : errorMessages) });
		}

		//-------------------- Add Kit ----------------------------
		#region Add routines
		void AddSelectedBin(String cribbin, bool bIssueRemaining)
		{
			// Adds the bin's default quantity with no options; an unknown crib bin adds nothing
			// and leaves errorStatus unchanged.
			STATION r = WORMapperBusinessBase<STATION>.Get(cribbin as object) as ValviVik.CribMaster.Data.STATION;
			if (r != null)
				AddBinItem(r, r.EffectiveDefaultQty, BinOption.none, bIssueRemaining);
		}

		/// <summary>
		/// True when the session manager is valid; when it is not and bMsg is set, its broken-rule
		/// text replaces errorStatus.
		/// </summary>
		bool CanAddItems(bool bMsg)
		{
			bool bCanAdd;
			if (!(bCanAdd = GetSelectedIssueMgr().IsValid))
			{
				if (bMsg)
				{
					errorStatus = GetSelectedIssueMgr().BrokenRulesCollection.ToString();
				}
			}
			return bCanAdd;
		}

		/// <summary>
		/// Adds a bin by crib bin text. After the manager and issue-permission checks it reloads
		/// the station; unless fNoAccessCheck is set, the reload goes through the manager's
		/// allowed-bin filter (all cribs when AllowIssueFromOtherCribs), so a bin outside it gets
		/// the access-restriction message. Failures set errorStatus and return null.
		/// </summary>
		IssueBin AddBinItem(string CribBin, int nQty, BinOption nOption)
		{
			SQLFilterBuilder filter = null;
			SQLFilterBuilder allowedCribSql;
			STATION r = null;

			// When fAllowMissingUserFields is TRUE then AddBinItem will NOT call
			// CanAddItems (resource call) to build the error message until the
			// whole list is verified. Used for Reservations
			if ((nOption & BinOption.fAllowMissingUserFields) == 0 &&
				 !CanAddItems(true))
				return null;
			else if (!ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentUserHasAccessTo("Transaction:Issue Items",
						ValviVik.CribMaster.Data.STATION.CribOf(CribBin)))
			{
				errorStatus = string.Format(ValviVik.CribMaster.BOL.Properties.Resources.IDS_MSG_NOISSUEPERMISSIONFORBIN, CribBin);
				return null;
			}

			// We don't want the crib bin's physical location
			// here... We want the location configured for item issue filtering

			// This FILTERBUILDER will isolate the CribBin.CRIB cross-product
			// as indicated by the crib bin of the issued unit of quantity
			r = WORMapperBusinessBase<STATION>.Get(CribBin as object) as ValviVik.CribMaster.Data.STATION;
			if (r != null)
			{
				string itemNo = r.Item;
				if ((nOption & BinOption.fNoAccessCheck) == 0)
				{
					IssueManager.FilterOptions options = 0;
					if (IssueManager.AllowIssueFromOtherCribs) // Gauges MUST always remain there
					{
						options |= IssueManager.FilterOptions.AllCribs;
					}

					allowedCribSql = GetSelectedIssueMgr().GetBinItemFilter(options);

					filter = new SQLFilterBuilder();
					filter.AppendFormat("CribBin = {0}", CribBin);

					if (!allowedCribSql.IsEmpty)
					{
						filter.Append(" AND ");
						filter.Append(allowedCribSql);
					}

					r = WORMapperBusinessBase<STATION>.GetFirst(filter.GetFilterString(), "CRIBBIN", filter.Parameters) as ValviVik.CribMaster.Data.STATION;
				}

				if (r == null)
				{
					errorStatus = string.Format(ValviVik.CribMaster.BOL.Properties.Resources.IDS_MSG_ACCESSRESTRICTIONS,
						 itemNo, GetSelectedIssueMgr().EmployeeID);
				}
				else
				{
					// A quantity of zero or less falls back to the station's default. Serialized
					// bins get one line per unit: with quantity 3 the STATION overload runs up to
					// three times, stops at the first null, and the last line added is returned.
					nQty = (nQty > 0 ? nQty : r.EffectiveDefaultQty);
					if (r.Serialized == 1)
					{
						IssueBin bnn = null;

						for (int i = 0; i < nQty; i++)
							if ((bnn = AddBinItem(r, 1, nOption)) == null) break;
						return bnn;
					}

					return AddBinItem(r, nQty, nOption);
				}
			}
			else
			{
				errorStatus = string.Format(ValviVik.CribMaster.BOL.Properties.Resources.IDS_BINNOTFOUNDPLEASE, CribBin);
			}
			return null;
		}

		/// <summary>
		/// Adds one unit by serial ID. Checked-in and in-calibration units must first pass
		/// SerialItemManager.CanIssueGauge. A checked-out unit needs the reissue setting, another
		/// employee and the Reissue Items permission for its crib, and is added with fReissue;
		/// errorStatus keeps the reissue confirmation text even when that add succeeds. Any other
		/// status gives a message naming it from SerialStatusList.
		/// </summary>
		IssueBin AddBinItem(string SerialId, BinOption nOption)
		{
			ItemSerial r = WORMapperBusinessBase<ItemSerial>.Get(SerialId as object) as ValviVik.CribMaster.Data.ItemSerial;
			IssueBin bn = null;
			if (r != null)
			{
				// The && binds tighter than ||, so the reissue setting and the employee check only
				// limit the CheckedOut case; CheckedIn and InCalibration pass without them.
				if (r.IsStatus(GaugeStatuses.CheckedIn) ||
				  r.IsStatus(GaugeStatuses.InCalibration) ||
				  r.IsStatus(GaugeStatuses.CheckedOut) /* already issued, but reissuing */ &&
					ValviVik.CribMaster.Data.Util.GlobalSettingsCache.Get("Options", "EnableSerialIDReissue", false) &&
					!string.Equals(GetSelectedIssueMgr().EmployeeID, r.SerialIDEmployee))
				{
					/* Reissuing by another employee */
					if (!r.IsStatus(GaugeStatuses.CheckedOut))
					{
						if (!SerialItemManager.CanIssueGauge(r)) return null;
					}

					if (r.IsStatus(GaugeStatuses.CheckedOut))
					{
						errorStatus = ValviVik.CribMaster.BOL.Properties.Resources.IDS_MSG_CONFIRMSERIALIDREISSUE;

						if (!ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentUserHasAccessTo("Transaction:Reissue Items",
								ValviVik.CribMaster.Data.STATION.CribOf(r.CribBin)))
						{
							errorStatus = string.Format(ValviVik.CribMaster.BOL.Properties.Resources.IDS_MSG_TRANSPERMISSIONREQUIRED,
								 ValviVik.CribMaster.Data.EMPLOYEE.GetCurrentUserId(), "Transaction:Reissue Items",
								 ValviVik.CribMaster.Data.STATION.CribOf(r.CribBin));
							return null;
						}

						nOption |= BinOption.fReissue;
					}

					// The line comes from the unit's own crib bin with quantity 1 and the serial
					// ID, and the serial object is attached when the new line has no serial ID
					// yet.
					STATION _r = WORMapperBusinessBase<STATION>.Get(r.CribBin as object) as ValviVik.CribMaster.Data.STATION;
					if (_r != null)
					{
						bn = AddBinItem(_r, 1, nOption, r.SerialID);
						if ((bn != null) && String.IsNullOrEmpty(bn.SerialID))
							bn.ItemSerialObject = r;
					}
				}
				else
				{
					errorStatus = String.Format(ValviVik.CribMaster.BOL.Properties.Resources.IDS_MSG_CHECKOUTSERIALIDSTATUS, SerialId, WORMapperNameValueListBase<int, string, ValviVik.CribMaster.Data.SerialStatus, ValviVik.CribMaster.Data.NameValueLists.SerialStatusList>.GetList()[(int)r.Status]);
				}
			}
			else
				errorStatus = String.Format(ValviVik.CribMaster.BOL.Properties.Resources.IDS_MSG_INVALIDSERIALID, SerialId);

			return bn;
		}

		/// <summary>
		/// Overload that passes no serial ID to the full form below.
		/// </summary>
		IssueBin AddBinItem(STATION r, int nQty, BinOption nOption,
			 bool bIssueRemaining = false)
		{
			return AddBinItem(r, nQty, nOption, String.Empty, bIssueRemaining);
		}

		/// <summary>
		/// Shared add step for a loaded station: manager and permission checks, then, unless
		/// fNoAccessCheck, the employee's access code and the crib rule, then the quantity and
		/// stock test before a line is added or updated. A refusal returns null, mostly with
		/// errorStatus set; an over-stock add without bIssueRemaining returns null with no message.
		/// </summary>
		IssueBin AddBinItem(STATION r, int nQty, BinOption nOption,
			  String SerialId, bool bIssueRemaining = false)
		{
			int nUsableQty = 0;
			int nNewQty;

			System.Diagnostics.Debug.Assert(r != null);

			// When fAllowMissingUserFields is TRUE then AddBinItem will NOT call
			// CanAddItems (resource call) to build the error message until the
			// whole list is verified. Used for Reservations
			if ((nOption & BinOption.fAllowMissingUserFields) == 0 &&
					!CanAddItems(true))
				return null;

			PickList.Manager = IssueMgr;	// This could use a UI check

			if (!ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentUserHasAccessTo("Transaction:Issue Items",
						ValviVik.CribMaster.Data.STATION.CribOf(r.CribBin)))
			{
				errorStatus = string.Format(ValviVik.CribMaster.BOL.Properties.Resources.IDS_MSG_NOISSUEPERMISSIONFORBIN, r.CribBin);
				return null;
			}

			// We don't want the crib bin's physical location
			// here... We want the location configured for item issue filtering
			// Isolate the CribBin.CRIB cross-product
			// as indicated by the crib bin of the issued unit of quantity
			if ((nOption & BinOption.fNoAccessCheck) == 0)
			{
				if ((GetSelectedIssueMgr().Employee != null) && !GetSelectedIssueMgr().Employee.CanAccessItem(r.InventoryItem.AccessCode))
				{
					errorStatus = string.Format(ValviVik.CribMaster.BOL.Properties.Resources.IDS_MSG_ACCESSRESTRICTIONS,
						 r.Item, GetSelectedIssueMgr().EmployeeID);
					return null;
				}


				// A bin from another crib is refused when issuing from other cribs is off, unless
				// the current crib has an area and the bin's crib is in that same area.
				if (!IssueManager.AllowIssueFromOtherCribs &&   // Let the user do the filter option, but always FALSE if it is a gauge
					ValviVik.CribMaster.Data.Crib.CurrentCribNo != r.Crib &&
					(String.IsNullOrEmpty(ValviVik.CribMaster.Data.Crib.CurrentCrib.CribArea) ||
						!ValviVik.CribMaster.Data.Crib.CurrentCrib.InSameArea((int)r.Crib)))
				{
					errorStatus = String.Format(ValviVik.CribMaster.BOL.Properties.Resources.IDS_BINISCRIBITEMCANNOTBEISSUED,
						 r.CribBin, r.Crib, ValviVik.CribMaster.Data.Crib.CurrentCribNo);
					return null;
				}
			}

			IssueBin bin = null;

			// This could be a reissue with a different serial ID
			if (!string.IsNullOrEmpty(SerialId))
			{
				System.Diagnostics.Debug.Assert(r.Serialized == 1);
				if (PickList.FindSerialId(SerialId) != null)
				{
					errorStatus = String.Format(ValviVik.CribMaster.BOL.Properties.Resources.IDS_ITEMWITHSERIALIDALREADY, SerialId);
					return null;
				}
			}

			// For serialized stock nUsableQty counts units already picked from this bin; when
			// fSetSerialID reuses an existing line of the item, that line's own unit is taken back
			// out. Bulk stock adds onto an existing line of the same bin, so repeated adds
			// accumulate.
			if (r.Serialized == 1)
			{
				if ((nOption & BinOption.fSetSerialID) == BinOption.fSetSerialID &&
					 !string.IsNullOrEmpty(SerialId))
				{
					bin = PickList.FindSerializedItem(r.Item, false);
				}

				System.Diagnostics.Debug.Assert(nQty == 1);
				nUsableQty = PickList.GetTotalCribBinIssueQty(r.CribBin);
				if (bin != null)
				{
					if (nUsableQty > 0) nUsableQty--;
				}

				nNewQty = 1;
			}
			else
			{   // bulk (consumable)
				bin = PickList.FindCribBin(r.CribBin);
				if (bin == null)
				{
					nNewQty = nQty;

					if (CheckIssuedLast3Days(r.Item))
						return null;
				}
				else
				{
					nNewQty = (bin.Quantity + nQty);
				}
			}

			System.Diagnostics.Debug.Assert(nNewQty >= 0);
			System.Diagnostics.Debug.Assert(bin == null || r.Serialized != 1
				 || (nOption & BinOption.fSetSerialID) == BinOption.fSetSerialID);

			// The add goes ahead when the stock exceeds what is already picked, or on a reissue.
			// Example: stock 5, bulk line at 4, add 2 gives 6 above 5; with bIssueRemaining the
			// line is capped at 5, otherwise nothing changes. A serialized bin with stock 1
			// already picked once has nUsableQty 1, so the test fails and the insufficient-stock
			// message is set.
			if (r.BinQuantity.GetValueOrDefault(0) > nUsableQty ||
				 (nOption & BinOption.fReissue) == BinOption.fReissue)
			{
				// Consumable items can be issued more than once so we need to
				// check for staled bins. But only if we are NOT already doing
				// an item reissue.
				if ((nOption & BinOption.fReissue) == 0 &&
					 (nNewQty > r.BinQuantity.GetValueOrDefault(0)))
				{
					// Gauges can't be issued twice
					System.Diagnostics.Debug.Assert(r.Serialized != 1);

					if (bIssueRemaining)
						nNewQty = r.BinQuantity.GetValueOrDefault(0);
					else
						return null;
				}

				// A new line is added only when OnPreAddItem allows it; a serialized line added
				// without a serial ID takes one from AutoSelectSerialID when a candidate is free.
				if (bin == null)
				{
					if (OnPreAddItem(r, nQty))
					{
						bin = PickList.AddBin(r);
						if (r.Serialized == 1 && string.IsNullOrEmpty(SerialId))
						{
							ItemSerial serial = AutoSelectSerialID(r.CribBin);
							if (serial != null)
								bin.ItemSerialObject = serial;
						}
					}
					else
						return null;
				}
				else if ((nOption & BinOption.fSetSerialID) == BinOption.fSetSerialID)
				{
					bin.ItemSerialObject = ItemSerial.Get(SerialId);
				}
				bin.Quantity = nNewQty;
			}
			else
				errorStatus = string.Format(ValviVik.CribMaster.BOL.Properties.Resources.IDS_INSUFFICIENTSTOCKINBIN, r.CribBin);

			return bin;
		}

		/// <summary>
		/// Shorter GetBin forms: no work-order task, then no picked-line collector and existing
		/// lines allowed.
		/// </summary>
		int GetBin(INVENTRY r, int nNeedQty)
		{
			return GetBin(r, nNeedQty, 0);
		}

		int GetBin(INVENTRY r, int nNeedQty, int WOTaskItemNo)
		{
			return GetBin(r, nNeedQty, WOTaskItemNo, null, true);
		}

		/// <summary>
		/// Spreads nNeedQty of an item over bins and returns the part it could not place. It first
		/// tops up lines of the item already picked, up to each bin's stock and, when a task is
		/// given, only for that task; then it queries other bins holding the item, excluding bins
		/// used so far, in the allowed cribs and, if none and other cribs are allowed, in all
		/// cribs. Example: need 7, a picked line at 2 of stock 5 goes to 5 leaving 4; a bin with
		/// stock 3 takes 3 and one with 10 takes 1, returning 0.
		/// </summary>
		int GetBin(INVENTRY r, int nNeedQty, int WOTaskItemNo,
			 List<IssueBin> pickedBinList, bool bAllowExisting)
		{
			int nQty;
			int nNeedQty2 = nNeedQty;
			SQLFilterBuilder filter1 = null;
			SQLFilterBuilder filter2 = null;
			List<string> usedBins = new List<string>();
			SQLFilterBuilder allowedCribSql;

			IssueBin bin = null;
			int nIndex = -1;
			while ((nNeedQty2 > 0) &&
					(bin = PickList.FindItem(r.ItemNumber, nIndex + 1, ref nIndex)) != null)
			{
				// A serialized item looks only at the first existing line; a bin whose units are
				// all picked is excluded from the search below.
				if (r.IsSerialized)
				{
					System.Diagnostics.Debug.Assert(nNeedQty == 1);
					int nUsableQty = PickList.GetTotalCribBinIssueQty(bin.CribBin);

					// All taken... go on to the next bin... but force one to be taken
					if (!(nUsableQty < bin.BinQuantity))
					{
						usedBins.Add(bin.CribBin);
						// drop into the next bin search and try to complete the order.
					}
					break;
				}
				else
				{
					nQty = bin.Quantity;
					if ((nQty < bin.BinQuantity) && bAllowExisting)
					{
						if (WOTaskItemNo <= 0 || WOTaskItemNo == bin.WOTaskItemNo)
						{
							int nOver = bin.BinQuantity - nQty;
							if (nNeedQty2 < nOver)
							{
								nQty += nNeedQty2;
								nNeedQty2 = 0;
							}
							else
							{
								nQty = bin.BinQuantity;
								nNeedQty2 -= nOver;
							}
							bin.Quantity = nQty;
						}
						else if (WOTaskItemNo > 0)
						{
							int nUsableQty = PickList.GetTotalCribBinIssueQty(bin.CribBin);
							if (!(nUsableQty < bin.BinQuantity))
							{
								usedBins.Add(bin.CribBin);
							}
							break;
						}
					}
				}
				usedBins.Add(bin.CribBin);
			}

			// We have some more space to look for the item
			if (nNeedQty2 > 0)
			{
				if (usedBins.Count == 0)
				{
					if (CheckIssuedLast3Days(r.ItemNumber)) return nNeedQty2;
				}

				// The item number is quoted with single quotes doubled, so O'Ring becomes
				// 'O''Ring' in the SQL text; bins of type 1 and bins without stock are left out.
				filter2 = new SQLFilterBuilder(" (BinType IS NULL OR BinType <> 1) ");
				filter2.Append("AND BinQuantity > 0 AND Item = '");
				filter2.Append((r.ItemNumber ?? string.Empty).Replace("'", "''"));
				filter2.Append('\'');

				foreach (string s in usedBins)
				{
					filter2.AppendFormat(" AND CribBin <> {0}", s);
				}

				allowedCribSql = GetSelectedIssueMgr().GetBinItemFilter(0);

				filter1 = new SQLFilterBuilder(filter2);
				if (!allowedCribSql.IsEmpty)
				{
					filter1.Append(" AND (");
					filter1.Append(allowedCribSql);
					filter1.Append(')');
				}

				IList<ValviVik.CribMaster.Data.STATION> r2 =
					WORMapperBusinessBase<STATION>.GetReadOnlyList(filter1.GetFilterString(), string.Empty, filter1.Parameters) as IList<ValviVik.CribMaster.Data.STATION>;

				// Only when the allowed-crib search finds nothing and AllowIssueFromOtherCribs is
				// set is the query repeated over all cribs, this time ordered by crib bin.
				if (r2.Count == 0 && IssueManager.AllowIssueFromOtherCribs)
				{
					allowedCribSql = GetSelectedIssueMgr().GetBinItemFilter(IssueManager.FilterOptions.AllCribs);

					filter1 = new SQLFilterBuilder(filter2);

					if (!allowedCribSql.IsEmpty)
					{
						filter1.Append(" AND (");
						filter1.Append(allowedCribSql);
						filter1.Append(')');
					}

					r2 = WORMapperBusinessBase<STATION>.GetEditableRootList(filter1.GetFilterString(), "CRIBBIN", filter1.Parameters) as IList<ValviVik.CribMaster.Data.STATION>;
				}

				// The loop below takes a null Current to mean no more candidate bins.
				System.Collections.Generic.IEnumerator<ValviVik.CribMaster.Data.STATION> e = r2.GetEnumerator();
				e.MoveNext();

				while (nNeedQty2 > 0)
				{
					// Before an out-of-stock is recorded, the read-only query runs again; if it
					// returns rows, the shortfall is left without a record, and durable items are
					// not recorded either.
					if (e.Current == null)
					{
						// No items elsewhere, See if there are limits
						// causing this lack of availability
						if ((WORMapperBusinessBase<STATION>.GetReadOnlyList(filter1.GetFilterString(), string.Empty, filter1.Parameters) as IList<ValviVik.CribMaster.Data.STATION>).Count > 0)
						{
							break;
						}

						if (!r.IsItemType(ItemTypes.Durable))
						{
							ValviVik.CribMaster.BOL.Util.BinHelperFunctions.RecordOutOfStock(String.Empty,
								 r.ItemNumber, r.Description1);
						}

						break;
					}

					// Each candidate bin gives at most its stock; the new line is tied to the
					// work-order task when one is given and, for serialized items with
					// AutoSelectSerialID on, takes a free serial ID.
					nQty = nNeedQty2;
					if (nQty > e.Current.BinQuantity.GetValueOrDefault(0))
						nQty = e.Current.BinQuantity.GetValueOrDefault(0);

					if (OnPreAddItem(e.Current, nQty))
					{
						bin = PickList.AddBin(e.Current, WOTaskItemNo > 0);	// This will set the Crib CribBin Item values
						bin.Quantity = nQty;
						if (WOTaskItemNo > 0)
						{
							bin.WOTaskItemNo = WOTaskItemNo;
						}
						if (r.IsSerialized && GlobalSettingsCache.Get("Options", "AutoSelectSerialID", true /* default: enable */))
						{
							ItemSerial serial = AutoSelectSerialID(e.Current.CribBin);
							if (serial != null)
								bin.ItemSerialObject = serial;
						}
						nNeedQty2 -= nQty;

						if (pickedBinList != null)
							pickedBinList.Add(bin);

						e.MoveNext();
					}
					else
					{
						break;
					}
				}
			}

			return nNeedQty2;
		}

		bool CheckIssuedLast3Days(string ItemNumber)
		{
			return false;
		}

		bool OnPreAddItem(STATION r, int nQty)
		{
			return true;
		}

		/// <summary>
		/// Picks a serial ID for the bin when the AutoSelectSerialID setting is on, which it is by
		/// default: the first candidate not already on the pick list, unless the selection type is
		/// UserChoice with more than one candidate. Returns null when nothing qualifies.
		/// </summary>
		ItemSerial AutoSelectSerialID(string CribBin)
		{
			if (GlobalSettingsCache.Get("Options", "AutoSelectSerialID", true /* default: enable */))
			{
				AutoSerialIDSelector serialids = AutoSerialIDSelector.GetList(CribBin);
				if (serialids.Count > 0)
				{
					if (AutoSerialIDSelector.GetSelectionType() != SelectionType.UserChoice || serialids.Count == 1)
					{
						foreach (AutoSerialID isid in serialids)
						{
							if (PickList.FindSerialId(isid.SerialId) == null)
								return isid.ItemSerialObject;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// A serial item without a crib bin, or one whose serial ID is already on the pick list, is
		/// not added, and null comes back without a message.
		/// </summary>
		IssueBin AddSerialId(ItemSerial s, bool bSetExisting)
		{
			IssueBin bin = null;

			if (!string.IsNullOrEmpty(s.CribBin))
			{
				// Is this the second part of a complete set?
				// This is considered a user error
				if (PickList.FindSerialId(s.SerialID) != null)
				{
					return null;
				}

				bin = PickList.AddSerialId(s, bSetExisting);
			}

			return bin;
		}
		#endregion

		#endregion

		#region WO Issue
		/// <summary>
		/// WOId is matched both as WOID text and, when it parses, as WONo; non-numeric text leaves
		/// Id at 0. Example: "1234" matches WOID "1234" or WONo 1234. A found order is copied into
		/// the manager; success is true either way, with empty fields when nothing matched.
		/// </summary>
		public JsonResult ProcessWOEntry(string WOId)
		{
			int Id;
			Int32.TryParse(WOId, out Id);

			ValviVik.CribMaster.Data.WO r = WORMapperBusinessBase<ValviVik.CribMaster.Data.WO>.GetFirst("WOID = {0} OR WONo = {1}", "", new object[] { WOId, Id }) as ValviVik.CribMaster.Data.WO;
			if (r != null)
			{
				var hasEmployeeIssueItemsWOTask = CopyWorkOrderFields(r);
				return this.Json(new { success = true, id = r.WOID, Number = r.WONo, Description = r.WODescription, hasWOTask = hasEmployeeIssueItemsWOTask });
			}
			return this.Json(new { success = true, id = string.Empty, Number = string.Empty, Description = string.Empty, hasWOTask = false });
		}

		public JsonResult ProcessWoNoEntry(int WoNo)
		{
			ValviVik.CribMaster.Data.WO r = WORMapperBusinessBase<ValviVik.CribMaster.Data.WO>.GetFirst("WONo = {0}", "", new object[] { WoNo }) as ValviVik.CribMaster.Data.WO;
			if (r != null)
			{
				var hasEmployeeIssueItemsWOTask = CopyWorkOrderFields(r);
				return this.Json(new { id = r.WOID, Number = r.WONo, Description = r.WODescription, hasWOTask = hasEmployeeIssueItemsWOTask });
			}
			return this.Json(new { id = string.Empty, Number = string.Empty, Description = string.Empty, hasWOTask = false });
		}

		/// <summary>
		/// Copies the work order into the session manager: the assigned employee only when set, the
		/// WO number, the reservation only when nonzero, and the user fields. The result tells the
		/// client whether the order has task items to pick from.
		/// </summary>
		private bool CopyWorkOrderFields(ValviVik.CribMaster.Data.WO workorder)
		{
			if (workorder.AssignedToEmployee != null)
				IssueMgr.EmployeeID = workorder.AssignedToEmployee;
			IssueMgr.WONo = workorder.WONo;
			if ((workorder.ReservationNo ?? 0) != 0)
				IssueMgr.ReservationNo = workorder.ReservationNo.Value;

			ValviVik.CribMaster.Data.Util.UserTableInfo.CopyUserFields(workorder, IssueMgr);
			return (workorder.WOTaskItemList.Count > 0);	// assume if object exists, then it contains task items
		}

		public ActionResult WOItemSelection(string WoNo)
		{
			ValviVik.CribMaster.Data.WO r = ValviVik.CribMaster.Data.WO.Get(WoNo);
			return this.PartialView("_WorkOrderItemSelection", r);
		}

		public ActionResult _WorkOrderItemSelectionGrid(string WoNo)
		{
			ValviVik.CribMaster.Data.WO r = ValviVik.CribMaster.Data.WO.Get(WoNo);
			ViewData["WoNo"] = WoNo;
			return PartialView(r.WOTaskItemList.ToList());
		}

		/// <summary>
		/// Accepts IDs as separate array entries or as comma lists inside them; joining then
		/// splitting flattens both, so ["1,2", "3"] gives three IDs. Each found task places its
		/// item's remaining quantity, or 1 when none remains, through GetBin under that task
		/// number.
		/// </summary>
		public ActionResult AddWOItems(string[] WOTaskIDs)
		{
			string[] rows = string.Join(",", WOTaskIDs).Split(',');
			foreach (var row in rows)
			{
				WOTaskItem r = WOTaskItem.Get(row);
				if (r != null)
				{
					var i = INVENTRY.Get(r.ItemNumber);
					if (i != null)
					{
						int qty = r.RemainingQuantity;
						if (qty == 0)
							qty = 1;    // at least grab one

						GetBin(i, qty, r.WOTaskItemNo);
					}
				}
			}

			return Json(new { });
		}
		#endregion

		#region ICMModel Members
		/// <summary>
		/// Supplies new model objects by type: the session issue manager, a new LotNumber, or else
		/// the static CreateChild of WORMapperBusinessBase for that type, falling back to Create
		/// when CreateChild throws or gives null.
		/// </summary>
		object ICMModel.Create(System.Type modelType)
		{
			object o = null;

			if (modelType.Equals(typeof(ValviVik.CribMaster.BOL.Managers.IssueManager.IssueManager)))
			{
				o = GetSelectedIssueMgr();
			}
			else if (modelType.Equals(typeof(ValviVik.CribMaster.Data.LotNumber)))
			{
				o = WORMapperBusinessBase<ValviVik.CribMaster.Data.LotNumber>.Create();
			}
			else
			{
				Type csltype = typeof(WORMapperBusinessBase<>).MakeGenericType(modelType);
				try
				{
					o = ValviVik.CribMaster.Util.MethodCaller.CallMethod(csltype, "CreateChild",
						System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public |
						System.Reflection.BindingFlags.FlattenHierarchy | System.Reflection.BindingFlags.InvokeMethod,
						new object[0]);

				}
				catch
				{
				}

				if (o == null)
					o = ValviVik.CribMaster.Util.MethodCaller.CallMethod(csltype, "Create",
						System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public |
						System.Reflection.BindingFlags.FlattenHierarchy | System.Reflection.BindingFlags.InvokeMethod,
						new object[0]);
			}
			return o;
		}

		/// <summary>
		/// When the type has a static PrimaryKey property, the key becomes the cleaned request
		/// value of the field that property names; any failure there keeps the passed key. The
		/// object is then loaded through the static Get, and a failed load returns null.
		/// </summary>
		object ICMModel.Get(object key, System.Type modelType)
		{
			object o = null;
			try
			{
				var pname = (string)modelType.InvokeMember("PrimaryKey",
					 System.Reflection.BindingFlags.FlattenHierarchy |
					 System.Reflection.BindingFlags.GetProperty |
					 System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static,
					 null, null, null);

				key = PrireZa.Web.Base.UI.Controllers.PropertyBasePageController<IssueItemsController, ValviVik.CribMaster.Data.INVENTRY>.CleanKey(Request.Params[pname]);
			}
			catch { }

			Type csltype = typeof(WORMapperBusinessBase<>).MakeGenericType(modelType);
			try
			{
				o = ValviVik.CribMaster.Util.MethodCaller.CallMethod(csltype, "Get",
					System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public |
					System.Reflection.BindingFlags.FlattenHierarchy | System.Reflection.BindingFlags.InvokeMethod,
					new object[] { key });

			}
			catch
			{
			}

			return o;
		}
		#endregion

		#region ICribContext Members

		public int GetCrib()
		{
			return ValviVik.CribMaster.BOL.ContextHelper.CurrentCrib;
		}

		#endregion

		#region ISiteIDContext Members

		public string GetSiteID()
		{
			return ValviVik.CribMaster.BOL.ContextHelper.SiteID;
		}

		#endregion

		#region KIT Issue
		/// <summary>
		/// Adds one kit per call, the one at index in KitController.KitQtyList, so the client steps
		/// through the list. When AddKitItems flags shortages, the reply keeps the same index so
		/// that kit can be posted again with issueIncomplete; otherwise the index moves on. Once
		/// the index passes the last kit with no error, the list is cleared and status is true.
		/// index is parsed before the try block, so non-numeric text throws there.
		/// </summary>
		public JsonResult KitSelectionOkay(string status, string issueIncomplete, string index)
		{
			errorStatus = string.Empty;
			int i = Convert.ToInt32(index);
			bool IsCompleted = false;
			string kit = string.Empty;
			try
			{
				if (KitController.KitQtyList.Count > i)
				{
					var s = KitController.KitQtyList.ElementAt(i);
					kit = s.Key;
					KitBOM.Criteria kcrit = new KitBOM.Criteria(s.Key, string.Empty, s.Value);
					KitBOM bom = ValviVik.CribMaster.BOL.Managers.KitManager.KitBOM.Get(kcrit);
					AddKitItems(bom);

					if (this.ViewData["ShowShortagesPopup"] != null)
					{
						return Json(new { status = false, ShowShortagesPopup = true, index = i });
					}
					else
					{
						i++;
					}
				}
				IsCompleted = KitController.KitQtyList.Count <= i;

			}
			catch (Exception e)
			{
				errorStatus = e.Message;
			}
			var result = string.IsNullOrEmpty(errorStatus) && IsCompleted;

			if (result) KitController.KitQtyList = null;

			return Json(new { status = result, ErrorMessage = errorStatus, index = i, SelectedKit = kit, EmployeeID = ValviVik.CribMaster.BOL.ContextHelper.UserID });
		}

		/// <summary>
		/// Locates bins for the kit, sorts its components and stores the shortages in
		/// KitController.KitShortage. Without issueIncomplete, any shortage only sets
		/// ShowShortagesPopup and nothing is added; with it, every component's located bin
		/// quantities are added, short ones included. Adds skip access checks, and the first error
		/// stops both loops.
		/// </summary>
		private void AddKitItems(ValviVik.CribMaster.BOL.Managers.KitManager.KitBOM bom)
		{
			bom = bom.LocateBins();
			List<KitEssence> newbom = new List<KitEssence>(bom.Components);

			// Sorts by KitNumber or, CribBin when KitNumber is null
			newbom.Sort(new KitEssence.KitNumberSorter());

			bool issueIncomplete = bool.TrueString.Equals(Request.Params["issueIncomplete"], StringComparison.CurrentCultureIgnoreCase);
			KitController.KitShortage = bom.ComputeShortages();

			if (!issueIncomplete && KitController.KitShortage.Count > 0)
			{
				this.ViewData["ShowShortagesPopup"] = true;
			}
			else
			{
				foreach (KitEssence essence in newbom)
				{
					if (issueIncomplete || essence.Shortage == 0)
					{
						foreach (ValviVik.CribMaster.BOL.Managers.KitManager.KitEssence.ComponentQuantity component in essence.BinQuantities)
						{
							if (component.Quantity > 0)
							{
								AddBinItem(component.CribBin, component.Quantity, BinOption.fNoAccessCheck);
								if (!string.IsNullOrEmpty(errorStatus))
								{
									break;
								}
							}
						}
					}
					if (!string.IsNullOrEmpty(errorStatus))
					{
						break;
					}
				}
			}
		}
		#endregion
		#region Reservation Issue

		/// <summary>
		/// Created on first read in CMSession.Page and seeded with InitialItemNumber when that is
		/// set; later changes to InitialItemNumber do not reach a selector that already exists.
		/// </summary>
		public ReservationSelector ResvSelector
		{
			get
			{
				if (CMSession.Page["_resvSelector"] == null)
				{
					CMSession.Page["_resvSelector"] = ValviVik.CribMaster.Data.Util.TransactionableObject<ValviVik.CribMaster.BOL.Managers.IssueManager.ReservationSelector>.Create();
					if (!string.IsNullOrEmpty(InitialItemNumber))
						(CMSession.Page["_resvSelector"] as ReservationSelector).ItemNumber = InitialItemNumber;
				}
				return CMSession.Page["_resvSelector"] as ReservationSelector;
			}
			set
			{
				CMSession.Page["_resvSelector"] = value;
			}
		}

		public string InitialItemNumber
		{
			get { return CMSession.Page["_initialItemNumber"] as string; }
			set { CMSession.Page["_initialItemNumber"] = value; }
		}

		public ActionResult _ReservationPopup()
		{
			return PartialView(ResvSelector);
		}

		public ActionResult _ReservationPopupGrid()
		{
			return PartialView(ResvSelector.GetList());
		}

		/// <summary>
		/// Sets one selector filter by name; unknown names change nothing. The boolean filters read
		/// empty as false and throw on text Convert.ToBoolean does not accept.
		/// </summary>
		[HttpPost]
		[ValidateInput(false)]
		public JsonResult UpdateResvSelectorFilter(string name, string value)
		{
			if (name == "ReservationTypeFilterList")
				ResvSelector.ReservationTypeFilterList = string.IsNullOrEmpty(value) ? "" : value;
			else if (name == "ItemNumber")
				ResvSelector.ItemNumber = string.IsNullOrEmpty(value) ? "" : value;
			else if (name == "IncludePartiallyFillable")
				ResvSelector.IncludePartiallyFillable = !string.IsNullOrEmpty(value) && Convert.ToBoolean(value);
			else if (name == "AllCribs")
				ResvSelector.AllCribs = !string.IsNullOrEmpty(value) && Convert.ToBoolean(value);

			return Json(new { status = true });
		}

		/// <summary>
		/// status is true even on failure, so the client has to read error; a key not found in the
		/// selector's list changes nothing.
		/// </summary>
		[HttpPost]
		[ValidateInput(false)]
		public JsonResult ReservationSelectOkay(string key)
		{
			errorStatus = string.Empty;
			try
			{
				ValviVik.CribMaster.Data.Reservation result = GetSelectedReservation(key);
				if (result != null)
				{
					SetReservationNo(result.ReservationNo);
				}
			}
			catch (Exception e)
			{
				errorStatus = e.Message;
			}
			return Json(new { status = true, error = errorStatus });
		}

		/// <summary>
		/// Looks only among the selector's current list; the key is converted inside the predicate,
		/// so non-numeric text throws once the list has a row, and an empty list returns null.
		/// </summary>
		public Reservation GetSelectedReservation(string key)
		{
			return ResvSelector.GetList().FirstOrDefault(x => x.ReservationNo == Convert.ToInt32(key));
		}

		/// <summary>
		/// Does nothing when the manager already holds this reservation. Otherwise it starts a
		/// fresh manager, fills employee, WO number and user fields from the reservation and adds
		/// its open lines to the pick list.
		/// </summary>
		void SetReservationNo(int reservationNo)
		{
			if (reservationNo != IssueMgr.ReservationNo)
			{
				ValviVik.CribMaster.Data.Reservation result = WORMapperBusinessBase<Reservation>.Get(reservationNo as object) as ValviVik.CribMaster.Data.Reservation;
				if (result != null)
				{
					ResetIssueMgr();
					ValviVik.CribMaster.BOL.Managers.IssueManager.IssueManager m = GetSelectedIssueMgr();
					m.ReservationNo = result.ReservationNo;
					m.EmployeeID = result.ReservedForEmployee;
					m.WONo = result.ReservationWONo;
					ValviVik.CribMaster.Data.Util.UserTableInfo.CopyUserFields(result, m);
					AddReservationItems(result);
				}
			}
		}

		/// <summary>
		/// The handler reads the captured r each time a bin is added, so usage settings and detail
		/// number come from the detail being processed then; finally removes it even if an add
		/// throws. Open quantity is reserved minus actual (5 reserved, 2 taken gives 3). Details
		/// without a crib bin go through GetBin to find bins; the others are added from their bin
		/// with fAllowMissingUserFields, so the manager's validity is not tested per add.
		/// </summary>
		void AddReservationItems(ValviVik.CribMaster.Data.Reservation reservation)
		{
			ValviVik.CribMaster.Data.ReservationDetail r = null;
			IssuePickList.AddBinEventHandler evt = (sender, args) =>
			 {
				 OnAddSetReservationUsage(r, args.NewObject);
			 };
			// Tool bin count could exceed NO BINS .. so we need to
			// Issue-Remaining on those guys that have exceeded the bins
			try
			{
				PickList.OnAddBin += evt;

				for (int i = 0; i < reservation.ReservationDetailList.Count; i++)
				{
					r = reservation.ReservationDetailList[i];
					int nReqQty = r.ReservationQuantity - r.ReservationActualQuantity;
					if (nReqQty > 0)
					{
						if (string.IsNullOrEmpty(r.ReservationCribBin))
						{
							ValviVik.CribMaster.Data.INVENTRY inv = ValviVik.CribMaster.Data.INVENTRY.Get(r.ReservationItemNumber);
							System.Diagnostics.Debug.Assert(inv != null);
							GetBin(inv, nReqQty);
						}
						else
						{
							AddBinItem(r.ReservationCribBin, nReqQty, BinOption.fAllowMissingUserFields);
						}
					}
				}
			}
			finally
			{
				PickList.OnAddBin -= evt;
			}
		}

		void OnAddSetReservationUsage(ValviVik.CribMaster.Data.ReservationDetail r,
			 ValviVik.CribMaster.BOL.Managers.IssueManager.IssueBin bin)
		{
			// A null usage type counts as 0, which OnSubstituteSetUsage turns into Consumable.
			OnSubstituteSetUsage(bin, (UsageType)(r.UsageType ?? 0), r.UsageCribBin);
			bin.ReservationDetailNo = r.ReservationDetailNo;
		}

		/// <summary>
		/// Usage type 0 means consumable; otherwise an empty usage bin, or one equal to the picked
		/// bin, falls back to the line's default usage, and any other bin is set explicitly with
		/// the given type.
		/// </summary>
		void OnSubstituteSetUsage(ValviVik.CribMaster.BOL.Managers.IssueManager.IssueBin bin,
			 ValviVik.CribMaster.BOL.Managers.IssueManager.UsageType usageType,
			 string UsageCribBin)
		{
			if (usageType == 0)
				bin.UsageType = ValviVik.CribMaster.BOL.Managers.IssueManager.UsageType.Consumable;
			else
			{
				if (string.IsNullOrEmpty(UsageCribBin))
					bin.SetDefaultUsageType();
				else
				{
					if (string.Equals(UsageCribBin, bin.CribBin)) // This picked bin should ALREADY be one of those crib bins
						bin.SetDefaultUsageType();
					else
					{
						bin.UsageType = usageType;
						bin.UsageCribBin = UsageCribBin;
					}
				}
			}
		}

		// This form is used to leave a "prompt" for later printing. It is not yet printed.
		// You can do it immediately on "Reserve Items" if that is preferred.
		[HttpPost]
		public ActionResult PrintReservationReport(string key)
		{
			ValviVik.CribMaster.Data.Reservation result = GetSelectedReservation(key);
			if (result != null)
				return Json(new { status = result.ReservationNo });
			return Json(new { error = MultiLanguageHelper.Localize("UnableToPrintInvalidReservation") });
		}

		/// <summary>
		/// Turns the pick list into a reservation instead of issuing it: the manager's BinList is
		/// replaced by the picked lines, and a reservation is created and saved if valid, or its
		/// first broken rule becomes the error. When every line is committed afterwards, manager
		/// and list are reset and the station list requeried. A saved reservation replies with its
		/// number and the AutoPrintReserve setting; an empty pick list replies success with empty
		/// info.
		/// </summary>
		[HttpPost]
		public ActionResult ReserveItems()
		{
			string error = string.Empty;
			string info = string.Empty;

			int reservationNo = 0;

			int nCount = PickList.Count;
			if (nCount > 0)
			{
				IssueMgr.BinList.Clear();
				IssueMgr.BinList.AddRange(PickList);
				Reservation r = IssueMgr.CreateReservation();
				try
				{
					if (r.IsValid)
					{
						r = IssueMgr.SaveReservation(r);
						info = string.Format(MultiLanguageHelper.Localize("Reservation_0_generated_for_1_items"),
							r.ReservationNo, PickList.Count);
						reservationNo = r.ReservationNo;
					}
					else
						Csla.WORMapper.Validation.BrokenRulesAnalyzer
							.GetFirstBrokenRule(r, out error);
				}
				catch (ValidationExceptionEx exc)
				{
					error = exc.Message;
					// Hand stldecoded here: for msg 101701 -- this is a hack fix for complicated data issues
					if (string.IsNullOrEmpty(exc.Message))
					{
						var mgr = BrokenObjectsCollection.Create(r, RuleSeverity.Error);
						if (mgr.Count > 0)
						{
							error = mgr[0].BrokenRulesCollection.ToString(RuleSeverity.Error);
						}
					}
				}

				if (PickList.AllItemsCommitted)
				{
					ResetIssueMgr();
					RefreshBinList();
					PickList.Manager = IssueMgr;
					PickList.Clear();
				}

				if (!r.IsNew)
				{
					return this.Json(new { success = true, ReservationNo = reservationNo, Info = info, AutoPrintReserve = LocalSettingsCache.Get("Options", "AutoPrintReserve", false) });
				}
			}

			if (!string.IsNullOrEmpty(error))
				return Json(new { error = MultiLanguageHelper.Localize("ReservationNotCreatedBecauseError") + ": " + error });
			else
				return Json(new { success = true, Info = info });
		}
		#endregion

		/// <summary>
		/// Applies the lot number to the line PreIssueCheck recorded under LotNumberIssueBinId. A
		/// missing session id, a line no longer on the list or non-numeric lotNo raises an
		/// exception whose message becomes the error text.
		/// </summary>
		[HttpPost]
		[ValidateInput(false)]
		public JsonResult LotNumberOkay(LotNumber viewmodel, string pageId, string lotNo, string cmd)
		{
			errorStatus = String.Empty;

			IssueBin mm;
			try
			{
				mm = PickList.FirstOrDefault(q => q.GetUniqueId().ToString().Equals(CMSession.Controller["LotNumberIssueBinId"].ToString(), StringComparison.CurrentCultureIgnoreCase));
				mm.LotNo = Convert.ToInt32(lotNo);
			}
			catch (Exception ex)
			{
				errorStatus = ex.Message;
			}
			JsonResult result = Json(new { status = string.IsNullOrEmpty(errorStatus), error = errorStatus });
			return result;
		}
	}
}
