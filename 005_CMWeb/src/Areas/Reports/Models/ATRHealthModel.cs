/*
 * Flattens one NetStatXCrib status record into a report row for a station and works out how many
 * whole hours have passed since that record's log time.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ValviVik.CribMaster.Data.Query;

namespace CMWeb.Areas.Reports.Models
{
    public class ATRHealthModel
    {
        public Int32 StationNumber { get; set; }
        public string StationName { get; set; }

        public DateTime LastStatus { get; set; }
        public string ATRAction { get; set; }

        public Int32 HoursSinceLastSync
        {
            get
            {
                TimeSpan timeSinceLastSync = DateTime.Now.Subtract(this.LastStatus);

                // Counts whole hours only and drops the minutes, so 2 days 5 hours 40 minutes
                // gives 5 + 48 = 53. A LastStatus in the future gives a negative count.
                return timeSinceLastSync.Hours + (timeSinceLastSync.Days * 24);
            }
        }

        public ATRHealthModel( NetStatXCrib nrec )
        {
            StationNumber	= nrec.Crib;
            // A null or empty crib name is shown as "Unknown".
            StationName		= string.IsNullOrEmpty( nrec.CribName ) ? "Unknown" : nrec.CribName;
            LastStatus		= nrec.LogTime;
            ATRAction		= nrec.Action;
        }
    }
}
