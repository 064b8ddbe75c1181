/*
 * Holds one summary line: a sync interval, how many stations fall in it, and its label.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace CMWeb.Areas.Reports.Models
{
    public class ATRSyncSummary
    {
        public Int32 Interval { get; set; }
        public Int32 StationCount { get; set; }
        public string SummaryName { get; set; }
    }
}
