/*
 * Holds the criteria for an overstock report: scope by site, parent site, item class, item type
 * and bin type, a consignment filter, the percentage over maximum, and which basis and
 * replenishment cycle to use. The basis and cycle are stored as plain ints taken from the nested
 * enums, and validation comes only from the two Range attributes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace CMWeb.Areas.Reports.Models
{
    public class OverstockReportModel
    {
        public enum ReportCategory { Bin, Transaction };

        public enum eOverstockBasisOption { AvgUsage = 2, HardMax = 4 };

        public enum eReplenishmentCycle
        {
            /// <summary>
            /// In decimal these values are 1, 2, 4, 12, 26 and 52.
            /// </summary>
            Yearly = 0x01, HalfYearly = 0x02, Quaterly = 0x04,
            Monthly = 0x0C, BiWeekly = 0x1A, Weekly = 0x34
        }

        public OverstockReportModel()
        {
            // Defaults are consignment 0, basis AvgUsage stored as 2, and cycle Yearly stored as
            // 1.
            Consignment = 0;
            OverstockBasis = (int)eOverstockBasisOption.AvgUsage;
            ReplenishmentCycle = (int)eReplenishmentCycle.Yearly;
        }

        private int _reportId;
        public int ReportId { get { return _reportId; } set { _reportId = value; } }
        private string _siteID;
        public string SiteID { get { return _siteID; } set { _siteID = value; } }
        private string _parentSiteID;
        public string ParentSiteID { get { return _parentSiteID; } set { _parentSiteID = value; } }
        private string _reportName;
        public string ReportName { get { return _reportName; } set { _reportName = value; } }
        private string _itemClass;
        public string ItemClass { get { return _itemClass; } set { _itemClass = value; } }
        private string _itemType;
        public string ItemType { get { return _itemType; } set { _itemType = value; } }
        private string _binType;
        public string BinType { get { return _binType; } set { _binType = value; } }
        private int? _consignment;

        /// <summary>
        /// Range passes a null value, so a missing consignment validates while 3 or -1 fails.
        /// </summary>
        [Range(0, 2, ErrorMessage = "Invalid Consignment - must be a 0, 1, 2")]
        public int? Consignment { get { return _consignment; } set { _consignment = value; } }

        private int _PercentageOverMaximum;
        /// <summary>
        /// The range is inclusive: 0 and 100 pass, 101 fails.
        /// </summary>
        [Range(0, 100, ErrorMessage = "Percentage Over Maximum - must be from 0 to 100")]
        public int PercentageOverMaximum
        {
            get { return _PercentageOverMaximum; }
            set { _PercentageOverMaximum = value; }
        }

        private int _overstockBasis;
        public int OverstockBasis
        {
            get { return _overstockBasis; }
            set { _overstockBasis = value; }
        }

        private int _replenishmentCycle;
        /// <summary>
        /// Any int can be stored here; nothing ties it to a defined eReplenishmentCycle member.
        /// </summary>
        public int ReplenishmentCycle
        {
            get { return _replenishmentCycle; }
            set { _replenishmentCycle = value; }
        }
    }
}
