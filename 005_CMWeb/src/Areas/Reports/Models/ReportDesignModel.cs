/*
 * Carries a report name, an optional ReportDialog number that may be null, and a
 * ReportDataDefinition as one model.
 */
using System;
using System.Web;
using ValviVik.CribMaster.BOL.Managers.ReportDesigner;

namespace CMWeb.Areas.Reports.Models
{
    public class ReportDesignModel
    {
        public string ReportName { get; set; }
        public Nullable<int> ReportDialog { get; set; }
        public ReportDataDefinition DataDefinition { get; set; } 
    }
}
