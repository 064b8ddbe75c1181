/*
 * Builds chart XML for the loaded opportunity, fills in weekly replenishment bin sizes and bin
 * counts for an opportunity item, and supplies model objects by type through ICMModel. GetXMLData
 * takes report-frequency flags from Session and machine flags from ActiveObject, adjusts the
 * machine list for Pro-Lock, and hands both to ConvertToXML. The ICMModel members read
 * ActiveObject, Session and the _oppItem field, and creating a detail row needs _oppItem to be
 * set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Transactions;
using ValviVik.CribMaster.Util;
using System.Windows;
using System.Web.Mvc;
using System.Reflection;
using Csla.WORMapper;
using PrireZa.ImportManager;
using PrireZa.ImportManager.Data;
using PrireZa.Web.Base;
using PrireZa.Web.Base.UI.Controllers;

using Cm = PrireZa.Web.Base;
using IMD = PrireZa.ImportManager.Data;
using CMWeb.Areas.ItemAnalyzer.Models;

namespace CMWeb.Areas.ItemAnalyzer.Controllers
{
    public partial class OpportunityController : PropertyBasePageController<OpportunityController, IMD.Opportunity>, ICMModel
    {
        /// <summary>
        /// Keys 3 and 4 share the code "PL", so going from a code back to a key is not one-to-one.
        /// </summary>
        private Dictionary<int, string> MachineTypes = new Dictionary<int, string>() { { 0, "PS" }, { 1, "TB" }, { 2, "WS" }, { 3, "PL" }, { 4, "PL" } };

        /// <summary>
        /// Returns the XML text with its declaration first, and also leaves the document in the
        /// xmlfile field.
        /// </summary>
        private string GetXMLData(string reporttype, bool hideProLock)
        {
            // Both flag lists are comma-separated strings. repFreqFlags is null when its source
            // value is missing; a missing MachineType gives an empty machFlags (no machines).
            string[] repFreqFlags = Session["RepFreq"]!= null ? Session["RepFreq"].ToString().Split(',') : null;
            string[] machFlags = ActiveObject.MachineType != null ? ActiveObject.MachineType.Split(',') : new string[0];
            // A "4" entry at any position overrides the caller's hideProLock request.
            if (Array.IndexOf(machFlags, "4") > -1) //HS Dashboard Graph should show Pro-Lock in chart when current item is Pro-Locked
                hideProLock = false;
            // Convert.ToBoolean turns a missing IsPushover page value (null) into false, so the
            // list changes only when that flag is set.
            if (!hideProLock && Convert.ToBoolean(PrireZa.Web.Base.Session.CMSession.Page["IsPushover"]))
            {
                // IndexOf > 0 is false both when "4" is absent and when it is the first entry, so
                // both cases rebuild the list from MachineType with "4" put in front.
                if (!(Array.IndexOf(machFlags, "4") > 0))
                {
                    //Make Prolock as first machinetype in the array
                    machFlags = ("4" + (machFlags.Length == 0 ? "" : ",") + ActiveObject.MachineType).Split(',');
                    // Array.Sort orders the strings, so MachineType "2,0" becomes "4,2,0" and then
                    // "0", "2", "4"; a null MachineType gives just "4".
                    Array.Sort(machFlags);

                }
            }
            // repFreqFlags may be null here; the built document is kept in the shared xmlfile
            // field.
            xmlfile = ConvertToXML(reporttype, hideProLock, repFreqFlags, machFlags, CalcTable);
            StringBuilder sb = new StringBuilder();
            sb.Append(xmlfile.Declaration); //Add xml declaration 
            sb.Append(xmlfile.ToString());
            return sb.ToString();
        }

        /// <summary>
        /// For each of six quantities (weekly, bi-weekly, 2x to 5x) picks a bin size from the
        /// item's detail rows, then divides each quantity by the view model's WSMaxBinCapacity for
        /// a bin count, and saves the item when valid.
        /// </summary>
        private void CallWeeklyReplenishmentValues(OpportunityItemDetail viewmodel)
        {
            OpportunityItem oItem = OpportunityItem.Get(viewmodel.OpportunityItemID);
            // Takes the row with the smallest WSMaxBinCapacity that still holds the quantity: with
            // capacities 10, 25 and 50, a quantity of 30 picks the 50 row, and 60 fits none, so
            // the fallback also takes the 50 row.
            var objOpportunityItemDetail = OpportunityItemDetail.GetList("OpportunityItemID = {0}", string.Empty, viewmodel.OpportunityItemID).OrderBy(q => q.WSMaxBinCapacity).FirstOrDefault(y => y.WSMaxBinCapacity >= Convert.ToInt32(oItem.GetWeeklyReplenValue()));
            if (objOpportunityItemDetail == null) //IF none are bigger then the set to the largest
                objOpportunityItemDetail = OpportunityItemDetail.GetList("OpportunityItemID = {0}", string.Empty, viewmodel.OpportunityItemID).OrderByDescending(q => q.WSMaxBinCapacity).FirstOrDefault();
            // With no detail rows for the item, both queries return null and this access throws
            // before anything is saved.
            oItem.WSBinSizeWeekly = objOpportunityItemDetail.WSBinSize;
            
            objOpportunityItemDetail = null;
            // The same pick is repeated for each remaining quantity, and each lookup queries the
            // detail list again.
            objOpportunityItemDetail = OpportunityItemDetail.GetList("OpportunityItemID = {0}", string.Empty, viewmodel.OpportunityItemID).OrderBy(q => q.WSMaxBinCapacity).FirstOrDefault(y => y.WSMaxBinCapacity >= Convert.ToInt32(oItem.BiWeeklyReplen));
            if (objOpportunityItemDetail == null) //IF none are bigger then the set to the largest
                objOpportunityItemDetail = OpportunityItemDetail.GetList("OpportunityItemID = {0}", string.Empty, viewmodel.OpportunityItemID).OrderByDescending(q => q.WSMaxBinCapacity).FirstOrDefault();
            oItem.WSBinSizeBiWeekly = objOpportunityItemDetail.WSBinSize;
            
            objOpportunityItemDetail = null;
            objOpportunityItemDetail = OpportunityItemDetail.GetList("OpportunityItemID = {0}", string.Empty, viewmodel.OpportunityItemID).OrderBy(q => q.WSMaxBinCapacity).FirstOrDefault(y => y.WSMaxBinCapacity >= Convert.ToInt32(oItem.WeeklyReplen2x));
            if (objOpportunityItemDetail == null) //IF none are bigger then the set to the largest
                objOpportunityItemDetail = OpportunityItemDetail.GetList("OpportunityItemID = {0}", string.Empty, viewmodel.OpportunityItemID).OrderByDescending(q => q.WSMaxBinCapacity).FirstOrDefault();
            oItem.WSBinSize2xWeekly = objOpportunityItemDetail.WSBinSize;
            
            objOpportunityItemDetail = null;
            objOpportunityItemDetail = OpportunityItemDetail.GetList("OpportunityItemID = {0}", string.Empty, viewmodel.OpportunityItemID).OrderBy(q => q.WSMaxBinCapacity).FirstOrDefault(y => y.WSMaxBinCapacity >= Convert.ToInt32(oItem.WeeklyReplen3x));
            if (objOpportunityItemDetail == null) //IF none are bigger then the set to the largest
                objOpportunityItemDetail = OpportunityItemDetail.GetList("OpportunityItemID = {0}", string.Empty, viewmodel.OpportunityItemID).OrderByDescending(q => q.WSMaxBinCapacity).FirstOrDefault();
            oItem.WSBinSize3xWeekly = objOpportunityItemDetail.WSBinSize;

            objOpportunityItemDetail = null;
            objOpportunityItemDetail = OpportunityItemDetail.GetList("OpportunityItemID = {0}", string.Empty, viewmodel.OpportunityItemID).OrderBy(q => q.WSMaxBinCapacity).FirstOrDefault(y => y.WSMaxBinCapacity >= Convert.ToInt32(oItem.WeeklyReplen4x));
            if (objOpportunityItemDetail == null) //IF none are bigger then the set to the largest
                objOpportunityItemDetail = OpportunityItemDetail.GetList("OpportunityItemID = {0}", string.Empty, viewmodel.OpportunityItemID).OrderByDescending(q => q.WSMaxBinCapacity).FirstOrDefault();
            oItem.WSBinSize4xWeekly = objOpportunityItemDetail.WSBinSize; 

            objOpportunityItemDetail = null;
            objOpportunityItemDetail = OpportunityItemDetail.GetList("OpportunityItemID = {0}", string.Empty, viewmodel.OpportunityItemID).OrderBy(q => q.WSMaxBinCapacity).FirstOrDefault(y => y.WSMaxBinCapacity >= Convert.ToInt32(oItem.WeeklyReplen5x));
            if (objOpportunityItemDetail == null) //IF none are bigger then the set to the largest
                objOpportunityItemDetail = OpportunityItemDetail.GetList("OpportunityItemID = {0}", string.Empty, viewmodel.OpportunityItemID).OrderByDescending(q => q.WSMaxBinCapacity).FirstOrDefault();
            oItem.WSBinSize5xWeekly = objOpportunityItemDetail.WSBinSize;

            // A capacity of 0 is raised to 1 so the decimal divisions below cannot divide by zero;
            // this also changes the caller's view model.
            if (viewmodel.WSMaxBinCapacity == 0)
                viewmodel.WSMaxBinCapacity = 1;
            // Counts round up and are stored as strings: a quantity of 25 with capacity 10 gives
            // 2.5, so "3".
            oItem.WSWeeklyBinsNeeded = Math.Ceiling(Convert.ToDecimal(oItem.GetWeeklyReplenValue()) / viewmodel.WSMaxBinCapacity).ToString();
            oItem.WSBiWeeklyBinsNeeded = Math.Ceiling(Convert.ToDecimal(oItem.BiWeeklyReplen) / viewmodel.WSMaxBinCapacity).ToString();
            oItem.WSWeekly2xBinsNeeded = Math.Ceiling(Convert.ToDecimal(oItem.WeeklyReplen2x) / viewmodel.WSMaxBinCapacity).ToString(); 
            oItem.WSWeekly3xBinsNeeded = Math.Ceiling(Convert.ToDecimal(oItem.WeeklyReplen3x) / viewmodel.WSMaxBinCapacity).ToString(); 
            oItem.WSWeekly4xBinsNeeded = Math.Ceiling(Convert.ToDecimal(oItem.WeeklyReplen4x) / viewmodel.WSMaxBinCapacity).ToString(); 
            oItem.WSWeekly5xBinsNeeded = Math.Ceiling(Convert.ToDecimal(oItem.WeeklyReplen5x) / viewmodel.WSMaxBinCapacity).ToString();
            // An invalid item is not saved, and the method returns without signalling it.
            if (oItem.IsValid)
                oItem = oItem.Save();
        }

        /// <summary>
        /// Creates the model object for the given model type.
        /// </summary>
        object ICMModel.Create(Type modelType)
        {
            object result = null;
            if (modelType.Equals(typeof(Opportunity)))
            {
                // A POST without a cmd value reuses the loaded opportunity, unless an add-new
                // opportunity is held in the global session, which takes priority; else a new one.
                if (Request.HttpMethod == "POST" && Request["cmd"] == null && ActiveObject != null && Cm.Session.CMSession.Global["Opp_AddNew"] == null)
                    result = ActiveObject;
                else
                    result = Cm.Session.CMSession.Global["Opp_AddNew"] as Opportunity ?? Opportunity.Create();
            }
            else if (modelType.Equals(typeof(OpportunityItem)))
            {
                // Returns whatever object is stored under OppItem in the session, or null if there
                // is none.
                result = Session["OppItem"];
            }
            else if (modelType.Equals(typeof(OpportunityItemDetail)))
            {
                // An unsaved detail already on _oppItem is reused, so repeated creates do not pile
                // up new rows; only otherwise is one added to the list.
                result = _oppItem.OpportunityItemDetailList.FirstOrDefault(q => q.IsNew);
                if (result == null)
                    result = _oppItem.OpportunityItemDetailList.AddNew();
            }
            return result;
        }

        /// <summary>
        /// Gets the model object for the given key and model type.
        /// </summary>
        object ICMModel.Get(object key, Type modelType)
        {
            object result = null;
            // With the key "null", an OpportunityItem request falls through to the generic lookup
            // at the end.
            if (modelType.Equals(typeof(OpportunityItem)) && !key.Equals("null"))
            {
                result = OpportunityItem.Get(key);
            }
            else if (modelType.Equals(typeof(OpportunityItemDetail)))
            {
                // Without a loaded _oppItem, detail requests return null.
                if (_oppItem != null)
                {
                    var adoptItemList = _oppItem.OpportunityItemDetailList;
                    key = CleanKey(key);
                    // Keys are matched to IDs as text, ignoring case; a null key or no match
                    // yields a new child from CreateChild instead of null.
                    if (key != null)
                        result = adoptItemList.FirstOrDefault(q => q.OpportunityItemDetailID.ToString().Equals(key.ToString(), StringComparison.CurrentCultureIgnoreCase));

                    //Create a new adopt item.
                    if (result == null)
                        result = OpportunityItemDetail.CreateChild();
                }
            }
            else
            {
                try
                {
                    // Reads the type's public static PrimaryKey property (FlattenHierarchy also
                    // finds it on a base class) and uses the request parameter of that name as the
                    // key in place of the passed key; if the property is missing or not a string,
                    // the catch keeps the passed key.
                    string primaryKey = (string)modelType.InvokeMember("PrimaryKey", BindingFlags.GetProperty | BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy, null, null, null);
                    key = CleanKey(Request.Params[primaryKey]);
                }
                catch
                {
                    //if PrimaryKey doesn't exist them use the array of keys.
                }

                // Closes WORMapperBusinessBase over the model type so its static Get can be called
                // by name; any failure leaves the result null.
                var boType = typeof(WORMapperBusinessBase<>).MakeGenericType(modelType);
                try
                {
                    result = ValviVik.CribMaster.Util.MethodCaller.CallMethod(boType, "Get", BindingFlags.InvokeMethod | BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy, new object[] { key });
                }
                catch
                {
                }
            }
            return result;
        }

        /// <summary>
        /// True when any entry is exactly "4"; a null or empty array gives false.
        /// </summary>
        private bool IsHSProLockChecked(string[] machines)
        {
            bool isProlockChecked = false;
            if (machines != null && machines.Length > 0)
            {
                foreach (string s in machines)
                {
                    if (s == "4")
                        isProlockChecked = true;
                }
            }
            return isProlockChecked;
        }

    }
}
