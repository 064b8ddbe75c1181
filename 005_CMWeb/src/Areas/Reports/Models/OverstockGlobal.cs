/*
 * Holds the global settings for an overstock report: two flags that choose the basis, a
 * replenishment cycle that defaults to 1, and a list of name and value detail rows. OverstockBasis
 * is worked out from the flags on every read, so a value given to its setter is overwritten the
 * next time it is read.
 */
using System.Collections.Generic;
using System.Web;
using ValviVik.CribMaster.Localization;

namespace CMWeb.Areas.Reports.Models
{
    public class OverStockGlobal
    {
        private int _overstockBasis;
        private int _replenishmentCycle;

        public bool AvgUsageBasis { get; set; }
        public bool HardMaxBasis { get; set; }

        public List<OverStockGlobalDetail> DetailList { get; set; }

        public OverStockGlobal()
        {
            this.AvgUsageBasis = true;
            this.HardMaxBasis = false;
            this.ReplenishmentCycle = 1;

            this.DetailList = new List<OverStockGlobalDetail>();
        }

        public int OverstockBasis
        {
            get
            {
                // With both flags set the result is 6, with only HardMaxBasis it is 4, and
                // otherwise it is 2, which covers the default of only AvgUsageBasis.
                if (this.AvgUsageBasis && this.HardMaxBasis)
                    _overstockBasis = 6;
                else if (this.HardMaxBasis)
                    _overstockBasis = 4;
                else
                    _overstockBasis = 2;
                return _overstockBasis;
            }
            set
            {
                _overstockBasis = value;
            }
        }

        public int ReplenishmentCycle
        {
            get 
            { 
                return _replenishmentCycle; 
            }
            set 
            {
                _replenishmentCycle = value;
            }
        }
    }
    public class OverStockGlobalDetail
    {
        public string ValueName { get; set; }
        public decimal Value { get; set; }
    }
}
