/*
 * Supplies a fixed, read-only list of batch transaction codes paired with their descriptions.
 * GetList fetches the list once through the data portal and caches it in a static field. The fetch
 * runs locally and fills the list from an inline table while list-changed events and the read-only
 * flag are suspended.
 */
using System;

using Csla;
using Csla.Data;

namespace ValviVik.CribMaster.Data.NameValueLists
{
    [Serializable()]
    public class BatchTransCodeList : NameValueListBase<string, string>
    {
        /// <summary>
        /// Shared by every caller in the process; it stays null until the first GetList call.
        /// </summary>
        private static BatchTransCodeList _list;

        public static BatchTransCodeList GetList()
        {
            // Later calls return the cached instance without fetching again.
            if (_list == null)
                _list = DataPortal.Fetch<BatchTransCodeList>(string.Empty);
            return _list;
        }
        [RunLocal]
        protected override void DataPortal_Fetch(object criteria)
        {
            try
            {
                // Events are silenced and the list unlocked so AddItem can append. The finally
                // block restores both even if adding throws, so the list ends up read-only.
                this.RaiseListChangedEvents = false;
                IsReadOnly = false;
                foreach (var item in new[]{
                    new {K="BULK",V="Bulk Issue"},
                    new {K="COUNT",V="Inventory Accuracy Count"},
                    new {K="ISSUE",V="Issue Item"},
                    new {K="RETCA",V="Return To Calibration"},
                    new {K="RETNE",V="Return New"},
                    new {K="RETRP",V="Return To Repair"},
                    new {K="RETRE",V="Return To Rework"},
                    new {K="RETSC",V="Return To Scrap"},
                    new {K="RETUR",V="Return To Crib"},
                    new {K="RETUN",V="Return Unusable"},
                    new {K="TRACK",V="Transfer Tracking"},
                    new {K="TRANS",V="Transfer"},
                })
                {
                    AddItem(item.K, item.V);
                }
            }
            finally
            {
                this.RaiseListChangedEvents = true;
                IsReadOnly = true;
            }
        }

        protected void AddItem(string key, string value)
        {
            base.Add(new NameValuePair(key, value));
        }
        
    }
}
