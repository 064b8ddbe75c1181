using System;
using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data.Query
{
    /// <summary>
    /// Read-only roll-up of one bin's STATION row and its history rows, with secondary bins counted
    /// under their primary bin.
    /// </summary>
    [Serializable]
    public class SumStationHistory : FieldSet<SumStationHistory>
    {
        #region Custom 

        /// <summary>
        /// Looks up the bin by number when fetching, so an unknown bin throws ArgumentException
        /// instead of returning empty totals.
        /// </summary>
        public static SumStationHistory Get(string CribBin)
        {
            return DataPortal.Fetch<SumStationHistory>(CribBin);
        }

        /// <summary>
        /// Builds Criteria from a loaded STATION, so no second STATION lookup is needed.
        /// </summary>
        public static SumStationHistory Get(STATION s)
        {
            return DataPortal.Fetch<SumStationHistory>(new Criteria(s));
        }
        
        [Serializable]
        public class Criteria
        {
            /// <summary>
            /// A secondary bin is redirected to its primary bin, so asking for either one returns
            /// the same combined totals.
            /// </summary>
            public Criteria(STATION s)
            {
                if (s.IsBinType(STATION.BinTypes.Secondary))
                {
                    CribBin = s.PrimaryCribBin;
                    BinType = STATION.BinTypes.Primary;
                }
                else
                {
                    CribBin = s.CribBin;
                    BinType = s.GetBinType();
                }
            }

            /// <summary>
            /// Takes the bin and bin type as given, with no redirect. A secondary bin passed here
            /// gets only its own rows.
            /// </summary>
            public Criteria(string cribBin, STATION.BinTypes binType)
            {
                this.CribBin = cribBin;
                this.BinType = binType;
            }

            public string CribBin { get; protected set; }
            public STATION.BinTypes BinType { get; protected set; }
        }

        public static SQLFilterBuilder GetStationHistoryFilter(string CribBin, STATION.BinTypes binType, bool bIncludeSecondary)
        {
            SQLFilterBuilder filter = new SQLFilterBuilder();
            // Secondary bins are only folded in for a Primary bin type; any other bin type, or
            // bIncludeSecondary set to false, matches the single bin alone.
            if (binType == STATION.BinTypes.Primary && bIncludeSecondary)
            {
                // The correlated EXISTS pulls in every row whose bin names this bin as its
                // primary, so a primary bin's totals include its secondary bins.
                filter.AppendFormat("STATION.CribBin = {0} OR EXISTS (SELECT * FROM STATION S2 WHERE S2.CRIBBIN=STATION.CRIBBIN AND PRIMARYCRIBBIN={1})", CribBin, CribBin);
            }
            else
            {
                filter.AppendFormat("STATION.CribBin = {0}", CribBin);
            }
            return filter;
        }
        #endregion

        public SumStationHistory()
        {
        }




        /// <summary>
        /// Accepts either a bin number string or a Criteria. Any other criteria type throws.
        /// </summary>
        protected override void DataPortal_Fetch(object criteria)
        {
            SQLFilterBuilder filter = String.Empty;
            if (criteria is string)
            {
                string cribBin = (string)criteria;
                // This lookup settles whether the bin is secondary before the filter is built. It
                // mirrors the redirect in the Criteria(STATION) constructor, so both Get overloads
                // give the same totals.
                STATION station = STATION.Get(cribBin);
                if(station != null)
                {
                    if(station.IsBinType(STATION.BinTypes.Secondary))
                    {
                        cribBin = station.PrimaryCribBin;
                        filter = GetStationHistoryFilter(cribBin, STATION.BinTypes.Primary, true);
                    }
                    else
                    {
                        cribBin = station.CribBin;
                        filter = GetStationHistoryFilter(cribBin, station.GetBinType(), true);
                    }
                }
                else
                {
                    throw new ArgumentException($"Bin {cribBin} does not exist");
                }
            }
            else if (criteria is SumStationHistory.Criteria)
            {
                SumStationHistory.Criteria c = (SumStationHistory.Criteria)criteria;
                // Criteria has already made the redirect, so its bin and type are used unchanged.
                filter = GetStationHistoryFilter(c.CribBin, c.BinType, true);
            }
            else
            {
                // Neither a string nor a Criteria, so no filter can be built.
                throw new ArgumentException();
            }

            // The filter values go in as parameters rather than inline text, and no sort order is
            // given.
            FieldSetList<SumStationHistory>.Criteria gridCriteria = new FieldSetList<SumStationHistory>.Criteria(filter.GetFilterString(), string.Empty) { Parameters = filter.Parameters };

            using (var data = FieldSetList<SumStationHistory>.GetDataReader(gridCriteria))
            {
                // Only the first row is read. With no row, every property keeps its default, and
                // the nullable fields stay null.
                if (data.Read())
                    FieldSetHelper.LoadData(this, data);
            }
        }




        #region Mapped Properities

        /// <summary>
        /// The second argument is the SQL expression used in the SELECT. SUM and MAX give one row
        /// across all matched bins, and a group with no non-null values gives NULL.
        /// </summary>
        private static FieldMappedProperty<int?> UsageThisMonthProperty =
            RegisterProperty<int?>(
                new FieldMappedProperty<int?>(
                    "UsageThisMonth",               // maps to this STATION column
                    "SUM(UsageThisMonth)"));        // maps to this actual column

        /// <summary>
        /// The latest issue date across the primary bin and its secondary bins.
        /// </summary>
        private static FieldMappedProperty<DateTime?> DateLastIssueProperty =
            RegisterProperty<DateTime?>(
                new FieldMappedProperty<DateTime?>(
                    "DateLastIssue",               // maps to this STATION column
                    "MAX(DateLastIssue)"));        // maps to this actual column

        private static FieldMappedProperty<DateTime?> DateLastReceiptProperty =
            RegisterProperty<DateTime?>(
                new FieldMappedProperty<DateTime?>(
                    "DateLastReceipt",               // maps to this STATION column
                    "MAX(DateLastReceipt)"));        // maps to this actual column

        private static FieldMappedProperty<DateTime?> DateLastRecalculatedProperty =
            RegisterProperty<DateTime?>(
                new FieldMappedProperty<DateTime?>(
                    "DateLastRecalculated",               // maps to this STATION column
                    "MAX(DateLastRecalculated)"));        // maps to this actual column

        /// <summary>
        /// Prev1 through Prev24 hold the monthly history buckets, each summed across the matched
        /// bins the same way.
        /// </summary>
        private static FieldMappedProperty<int?> Prev1Property =
            RegisterProperty<int?>(
                new FieldMappedProperty<int?>(
                    "Prev1",               // maps to this STATION column
                    "SUM(PREV1)"));        // maps to this actual column

        private static FieldMappedProperty<int?> Prev2Property =
            RegisterProperty<int?>(
                new FieldMappedProperty<int?>(
                    "Prev2",               // maps to this STATION column
                    "SUM(Prev2)"));        // maps to this actual column
        private static FieldMappedProperty<int?> Prev3Property =
            RegisterProperty<int?>(
                new FieldMappedProperty<int?>(
                    "Prev3",               // maps to this STATION column
                    "SUM(Prev3)"));        // maps to this actual column
        private static FieldMappedProperty<int?> Prev4Property =
            RegisterProperty<int?>(
                new FieldMappedProperty<int?>(
                    "Prev4",               // maps to this STATION column
                    "SUM(Prev4)"));        // maps to this actual column
        private static FieldMappedProperty<int?> Prev5Property =
            RegisterProperty<int?>(
                new FieldMappedProperty<int?>(
                    "Prev5",               // maps to this STATION column
                    "SUM(Prev5)"));        // maps to this actual column
        private static FieldMappedProperty<int?> Prev6Property =
            RegisterProperty<int?>(
                new FieldMappedProperty<int?>(
                    "Prev6",               // maps to this STATION column
                    "SUM(Prev6)"));        // maps to this actual column
        private static FieldMappedProperty<int?> Prev7Property =
            RegisterProperty<int?>(
                new FieldMappedProperty<int?>(
                    "Prev7",               // maps to this STATION column
                    "SUM(Prev7)"));        // maps to this actual column
        private static FieldMappedProperty<int?> Prev8Property =
            RegisterProperty<int?>(
                new FieldMappedProperty<int?>(
                    "Prev8",               // maps to this STATION column
                    "SUM(Prev8)"));        // maps to this actual column
        private static FieldMappedProperty<int?> Prev9Property =
            RegisterProperty<int?>(
                new FieldMappedProperty<int?>(
                    "Prev9",               // maps to this STATION column
                    "SUM(Prev9)"));        // maps to this actual column
        private static FieldMappedProperty<int?> Prev10Property =
            RegisterProperty<int?>(
                new FieldMappedProperty<int?>(
                    "Prev10",               // maps to this STATION column
                    "SUM(Prev10)"));        // maps to this actual column
        private static FieldMappedProperty<int?> Prev11Property =
            RegisterProperty<int?>(
                new FieldMappedProperty<int?>(
                    "Prev11",               // maps to this STATION column
                    "SUM(Prev11)"));        // maps to this actual column
        private static FieldMappedProperty<int?> Prev12Property =
            RegisterProperty<int?>(
                new FieldMappedProperty<int?>(
                    "Prev12",               // maps to this STATION column
                    "SUM(Prev12)"));        // maps to this actual column
        private static FieldMappedProperty<int?> Prev13Property =
            RegisterProperty<int?>(
                new FieldMappedProperty<int?>(
                    "Prev13",               // maps to this STATION column
                    "SUM(Prev13)"));        // maps to this actual column
        private static FieldMappedProperty<int?> Prev14Property =
            RegisterProperty<int?>(
                new FieldMappedProperty<int?>(
                    "Prev14",               // maps to this STATION column
                    "SUM(Prev14)"));        // maps to this actual column
        private static FieldMappedProperty<int?> Prev15Property =
            RegisterProperty<int?>(
                new FieldMappedProperty<int?>(
                    "Prev15",               // maps to this STATION column
                    "SUM(Prev15)"));        // maps to this actual column
        private static FieldMappedProperty<int?> Prev16Property =
            RegisterProperty<int?>(
                new FieldMappedProperty<int?>(
                    "Prev16",               // maps to this STATION column
                    "SUM(Prev16)"));        // maps to this actual column
        private static FieldMappedProperty<int?> Prev17Property =
            RegisterProperty<int?>(
                new FieldMappedProperty<int?>(
                    "Prev17",               // maps to this STATION column
                    "SUM(Prev17)"));        // maps to this actual column
        private static FieldMappedProperty<int?> Prev18Property =
            RegisterProperty<int?>(
                new FieldMappedProperty<int?>(
                    "Prev18",               // maps to this STATION column
                    "SUM(Prev18)"));        // maps to this actual column
        private static FieldMappedProperty<int?> Prev19Property =
            RegisterProperty<int?>(
                new FieldMappedProperty<int?>(
                    "Prev19",               // maps to this STATION column
                    "SUM(Prev19)"));        // maps to this actual column
        private static FieldMappedProperty<int?> Prev20Property =
            RegisterProperty<int?>(
                new FieldMappedProperty<int?>(
                    "Prev20",               // maps to this STATION column
                    "SUM(Prev20)"));        // maps to this actual column
        private static FieldMappedProperty<int?> Prev21Property =
            RegisterProperty<int?>(
                new FieldMappedProperty<int?>(
                    "Prev21",               // maps to this STATION column
                    "SUM(Prev21)"));        // maps to this actual column
        private static FieldMappedProperty<int?> Prev22Property =
            RegisterProperty<int?>(
                new FieldMappedProperty<int?>(
                    "Prev22",               // maps to this STATION column
                    "SUM(Prev22)"));        // maps to this actual column
        private static FieldMappedProperty<int?> Prev23Property =
            RegisterProperty<int?>(
                new FieldMappedProperty<int?>(
                    "Prev23",               // maps to this STATION column
                    "SUM(Prev23)"));        // maps to this actual column
        private static FieldMappedProperty<int?> Prev24Property =
            RegisterProperty<int?>(
                new FieldMappedProperty<int?>(
                    "Prev24",               // maps to this STATION column
                    "SUM(Prev24)"));        // maps to this actual column

        public int? UsageThisMonth
        {
            get { return GetProperty(UsageThisMonthProperty); }
        }
        public DateTime? DateLastIssue
        {
            get { return GetProperty(DateLastIssueProperty); }
        }
        public DateTime? DateLastReceipt
        {
            get { return GetProperty(DateLastReceiptProperty); }
        }
        public DateTime? DateLastRecalculated
        {
            get { return GetProperty(DateLastRecalculatedProperty); }
        }
        public int? Prev1
        {
            get { return GetProperty(Prev1Property); }
        }
        public int? Prev2
        {
            get { return GetProperty(Prev2Property); }
        }
        public int? Prev3
        {
            get { return GetProperty(Prev3Property); }
        }
        public int? Prev4
        {
            get { return GetProperty(Prev4Property); }
        }
        public int? Prev5
        {
            get { return GetProperty(Prev5Property); }
        }
        public int? Prev6
        {
            get { return GetProperty(Prev6Property); }
        }
        public int? Prev7
        {
            get { return GetProperty(Prev7Property); }
        }
        public int? Prev8
        {
            get { return GetProperty(Prev8Property); }
        }
        public int? Prev9
        {
            get { return GetProperty(Prev9Property); }
        }
        public int? Prev10
        {
            get { return GetProperty(Prev10Property); }
        }
        public int? Prev11
        {
            get { return GetProperty(Prev11Property); }
        }
        public int? Prev12
        {
            get { return GetProperty(Prev12Property); }
        }
        public int? Prev13
        {
            get { return GetProperty(Prev13Property); }
        }
        public int? Prev14
        {
            get { return GetProperty(Prev14Property); }
        }
        public int? Prev15
        {
            get { return GetProperty(Prev15Property); }
        }
        public int? Prev16
        {
            get { return GetProperty(Prev16Property); }
        }
        public int? Prev17
        {
            get { return GetProperty(Prev17Property); }
        }
        public int? Prev18
        {
            get { return GetProperty(Prev18Property); }
        }
        public int? Prev19
        {
            get { return GetProperty(Prev19Property); }
        }
        public int? Prev20
        {
            get { return GetProperty(Prev20Property); }
        }
        public int? Prev21
        {
            get { return GetProperty(Prev21Property); }
        }
        public int? Prev22
        {
            get { return GetProperty(Prev22Property); }
        }
        public int? Prev23
        {
            get { return GetProperty(Prev23Property); }
        }
        public int? Prev24
        {
            get { return GetProperty(Prev24Property); }
        }

        #endregion


        /// <summary>
        /// The LEFT JOIN keeps bins that have no STATIONHISTORY row. Their history sums come back
        /// null while the STATION columns still count.
        /// </summary>
        static SumStationHistory()
        {
            // The filter names STATION explicitly because both joined tables have a CRIBBIN
            // column.
            TableSpecification = "STATION LEFT JOIN STATIONHISTORY ON STATION.CRIBBIN=STATIONHISTORY.CRIBBIN";
            // Routes the query to the "Base" connection.
            DatabaseKey = "Base";
        }



    }
}
