/*
 * Plain data carriers: one row of bin analysis that puts a crib bin and its item next to board,
 * scale and stock-level readings, and a pair of default site and crib identifiers.
 */
using System.Web;
using PrireZa.Web.Base;
using ValviVik.CribMaster.BOL;

namespace CMWeb.Models
{
    public class BinAnalysisDto
    {
        public string Bin { get; set; }
        public string CribBin { get; set; }
        public string Item { get; set; }
        public int Crib { get; set; }
        public string BoardId { get; set; }
        /// <summary>
        /// Readings and limits are nullable, so a bin with no board or scale data carries null
        /// instead of zero.
        /// </summary>
        public int? Channel { get; set; }
        public int? Max { get; set; }
        public int? Min { get; set; }
        public int? Critical { get; set; }
        public int? CurrentWeight { get; set; }
        public decimal? UnitWeight { get; set; }
        public int? BinQuantity { get; set; }
        public int? Percentage { get; set; }
        public string Comments { get; set; }
        public bool? ScaleError { get; set; }
        public string LedState { get; set; }
        public string Image { get; set; }
        public string ItemDescriptionType { get; set; }
        public string Description1 { get; set; }
        public string Description2 { get; set; }
        public int? BinType { get; set; }
    }

    internal class DefaultsDto
    {
        public string SiteId { get; set; }
        public string CribId { get; set; }
    }
}
