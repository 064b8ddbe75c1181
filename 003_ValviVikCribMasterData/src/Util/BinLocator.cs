using System;
using System.Collections.Generic;
using System.Diagnostics;
using Csla.WORMapper;

namespace ValviVik.CribMaster.Data.Util
{
    public static class BinLocator
    {
        /// <summary>
        /// 	Given an item, get the first cribbin in the area/crib
        /// </summary>
        /// <param name="nCrib">Crib number</param>
        /// <param name="pszItemNumber">Item number</param>
        /// <param name="bIncludeTemporary">TRUE to include temporary bins</param>
        /// <returns>Returns the query object corresponding to the filter that would be applied in the query above</returns>
        public static SQLFilterBuilder GetAreaCribBinFilter(int nCrib, string pszItemNumber, bool bIncludeTemporary)
        {
            // Zero means the current crib.
            if(nCrib == 0) nCrib = Crib.CurrentCribNo;

            Crib agCrib = Crib.GetCachedCrib(nCrib);
            if(agCrib == null) throw new InvalidOperationException(String.Format("Crib {0} is not a valid crib", nCrib));

            SQLFilterBuilder filter = new SQLFilterBuilder();

            filter.AppendFormat("Station.Item = {0}", pszItemNumber);

            if(!bIncludeTemporary)
            {
                // This excludes bin type 1, the temporary bins. Null bin types are kept.
                filter.AppendWhereSQL("AND", " (BinType IS NULL OR BinType <> 1) ");
            }

            // The area filter can match bins across several cribs, which is why a later step
            // prefers the requested crib.
            agCrib.AppendAreaFilter(filter);

            return filter;
        }

        public static bool GetCribBinInArea(out string strCribBin, int nCrib, string pszItemNumber, bool bIncludeTemporary)
        {
            bool bRetVal;
            var binObject = GetBinObjectInArea(nCrib, pszItemNumber, bIncludeTemporary);
            if(binObject != null)
            {
                bRetVal = true;
                strCribBin = binObject.CribBin;
            }
            else
            {
                bRetVal = false;
                strCribBin = string.Empty;
            }
            return bRetVal;
        }

        public static STATION GetBinObjectInArea(int nCrib, string pszItemNumber, bool bIncludeTemporary)
        {
            // Selects the first CribBin for this Item (in this case, by sorting by CribBin 
            // Best to start with the lowest, in case we have a mixture of user defined, temporary and barcode scanner generated
            // bins, we want to try to use the user-defined ones!

            // Zero means the current crib.
            if(nCrib == 0) nCrib = Crib.CurrentCribNo;

            SQLFilterBuilder strFilter = GetAreaCribBinFilter(nCrib, pszItemNumber, bIncludeTemporary);

            return GetBinObjectWithFilter(nCrib, strFilter);
        }

        public static STATION GetBinObjectWithFilter(int nCrib, SQLFilterBuilder strFilter)
        {
            STATION retVal = null;

            // An empty filter returns null instead of querying every bin.
            if(!strFilter.IsEmpty)
            {
                WORMapperReadOnlyListBase<STATION> available = STATION.GetReadOnlyList(strFilter.GetFilterString(), "CRIBBIN", strFilter.Parameters);
                if(available.Count > 0)
                {
                    retVal = available[0];
                    // Rows are sorted by CRIBBIN. The lowest bin in the requested crib wins, and
                    // otherwise the lowest bin in the area is used.
                    if(available[0].Crib != nCrib)
                    {
                        foreach(STATION station in available)
                        {
                            if(station.Crib == nCrib)
                            {
                                retVal = station;
                                break;
                            }
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Gets the bin with the BinType that indicates the default usage bin or the first bin if this item isn't mapped to a default usage bin
        /// </summary>
        /// <param name="nCrib"></param>
        /// <param name="ItemNumber"></param>
        /// <param name="pStation"></param>
        /// <returns></returns>
        public static bool GetDefaultUsageBin(int nCrib, string ItemNumber, out STATION pStation)
        {
            pStation = null;

            bool retVal;
            Crib areaCrib;
            bool primaryCrib = false;

            areaCrib = Crib.GetCachedCrib(nCrib);

            System.Diagnostics.Debug.Assert(areaCrib != null);

            if(areaCrib == null)
            {
                retVal = false;
            }
            else
            {
                // If this is an item-centric crib, check to see if this item has a primary crib.  If so, see if it's the current one.
                // If not, use the item's primary crib instead of the current crib.
                if(areaCrib.IsItemCentric)
                {
                    // When an item-centric crib names a different primary crib, the search moves
                    // to that crib's area.
                    if(areaCrib.PrimaryCrib.GetValueOrDefault() != 0 && areaCrib.PrimaryCrib != nCrib)
                    {
                        areaCrib = Crib.GetCachedCrib(areaCrib.PrimaryCrib.Value);
                        System.Diagnostics.Debug.Assert(areaCrib != null);
                    }

                    if(areaCrib == null)
                    {
                        return false;
                    }

                    primaryCrib = true;
                }

                SQLFilterBuilder filter = new SQLFilterBuilder();
                filter.AppendFormat("Item={0}", ItemNumber);

                // append area center filter based on crib
                areaCrib.AppendAreaFilter(filter);

                // Don't select temporary bins for the purpose of finding the default bin
                if(primaryCrib)
                {
                    // Only user-defined bins are returned for item-centric cribs. Area-centric
                    // cribs accept any bin type here.
                    filter.AppendWhereSQL("AND", "BINTYPE={0}", (int)STATION.BinTypes.Normal);
                }

                pStation = STATION.GetFirst(filter.GetFilterString(), "CRIBBIN", filter.Parameters);

                retVal = (pStation != null);
            }

            return retVal;
        }

        public static STATION GetUniqueCribBinForItem(int nCrib, string ItemNumber, bool bIncludeTemporary)
        {
            return BinLocator.GetCribBinForItem(nCrib, ItemNumber, bIncludeTemporary, 1);
        }

        public static STATION GetCribBinForItem(int nCrib, string ItemNumber, bool bIncludeTemporary, int nMaxAllowed)
        {
            STATION pStation = null;

            SQLFilterBuilder strFilter = new SQLFilterBuilder();
            strFilter.AppendFormat("CRIB={0} AND ITEM={1}", nCrib, ItemNumber);

            if(!bIncludeTemporary)
            {
                strFilter.AppendFormat(" AND (BINTYPE IS NULL OR BINTYPE <> {0})", (int)STATION.BinTypes.Temporary);
            }

            int nCount = STATION.Count(strFilter.GetFilterString(), strFilter.Parameters);
            // A zero or negative limit means no limit. Otherwise a count above the limit returns
            // null, so with a limit of 1 an item with two bins gets no result.
            if(nCount > 0 && (nMaxAllowed <= 0 || nCount <= nMaxAllowed))
            {
                pStation = STATION.GetFirst(strFilter.GetFilterString(), "CRIBBIN", strFilter.Parameters);
            }

            return pStation;
        }
    }
}
