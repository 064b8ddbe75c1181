/*
 * Defines the purchase-order status changes the code recognises, each with option flags and the
 * access right it needs. The static constructor fills two tables once: POStatusTrans holds changes
 * between two different statuses, and every entry there has an empty access string;
 * NullPOStatusTrans holds one same-status entry per listed status, each naming a security right.
 * GetStatusTransition searches only POStatusTrans and takes the first entry whose from and to
 * statuses match. It then checks the entry against the caller's flags. A caller can test the
 * returned entry with HasAccess, which goes to the security manager only when Access is non-empty,
 * and with IsFlagSet.
 */
using System;

namespace ValviVik.CribMaster.Data.Util
{
	/// <summary>
	/// Summary description for POStatusTransition.
	/// </summary>
	public class POStatusTransition
	{
		/// <summary>
		/// Table of changes between different statuses. Pairs not listed here are not allowed, and
		/// GetStatusTransition returns null for them.
		/// </summary>
		public static readonly POStatusTransition [] POStatusTrans;
		/// <summary>
		/// Runs once, before the first use of the class, and fills both tables so they are ready
		/// before any lookup.
		/// </summary>
		static POStatusTransition()
		{
            // Grouped by from status. Each (from, to) pair appears at most once, which matters
            // because the lookup stops at the first match. No entry has from equal to to, so
            // asking GetStatusTransition for a same-status change always gives null.
            POStatusTrans = new POStatusTransition[]{
                    new POStatusTransition(POStatuses.Ordered, POStatuses.Closed, POStatusTransitionFlags.RECALC_OPEN, string.Empty),
                    new POStatusTransition(POStatuses.Ordered, POStatuses.Partial, POStatusTransitionFlags.RECEIPTS_PARTIAL, string.Empty),
                    new POStatusTransition(POStatuses.Ordered, POStatuses.Approved, POStatusTransitionFlags.RECEIPTS_NONE, string.Empty),
                    
                    new POStatusTransition(POStatuses.Closed, POStatuses.Partial, POStatusTransitionFlags.RECEIPTS_PARTIAL | POStatusTransitionFlags.RECALC_OPEN, string.Empty),
                    new POStatusTransition(POStatuses.Closed, POStatuses.Ordered, POStatusTransitionFlags.RECEIPTS_NONE | POStatusTransitionFlags.RECALC_OPEN | POStatusTransitionFlags.CHECKAPPROVALLIMIT, string.Empty),
                    new POStatusTransition(POStatuses.Closed, POStatuses.Requested, POStatusTransitionFlags.RECEIPTS_NONE, string.Empty),
                    new POStatusTransition(POStatuses.Closed, POStatuses.Approved, POStatusTransitionFlags.RECEIPTS_NONE | POStatusTransitionFlags.RECALC_OPEN | POStatusTransitionFlags.CHECKAPPROVALLIMIT, string.Empty),
                    new POStatusTransition(POStatuses.Closed, POStatuses.Quote, POStatusTransitionFlags.RECEIPTS_NONE, string.Empty),

                    new POStatusTransition(POStatuses.Partial, POStatuses.Closed, POStatusTransitionFlags.RECALC_OPEN, string.Empty),
                    new POStatusTransition(POStatuses.Partial, POStatuses.Ordered, POStatusTransitionFlags.RECEIPTS_NONE, string.Empty),

                    new POStatusTransition(POStatuses.Requested, POStatuses.Approved, POStatusTransitionFlags.RECALC_OPEN | POStatusTransitionFlags.CHECKAPPROVALLIMIT, string.Empty),
                    new POStatusTransition(POStatuses.Requested, POStatuses.Quote, POStatusTransitionFlags.None, string.Empty),
                    new POStatusTransition(POStatuses.Requested, POStatuses.Rejected, POStatusTransitionFlags.None, string.Empty),

                    new POStatusTransition(POStatuses.Quote, POStatuses.Closed, POStatusTransitionFlags.None, string.Empty),
                    new POStatusTransition(POStatuses.Quote, POStatuses.Approved, POStatusTransitionFlags.RECALC_OPEN | POStatusTransitionFlags.CHECKAPPROVALLIMIT, string.Empty),
                    new POStatusTransition(POStatuses.Quote, POStatuses.Rejected, POStatusTransitionFlags.None, string.Empty),
                    new POStatusTransition(POStatuses.Quote, POStatuses.Requested, POStatusTransitionFlags.None, string.Empty),

                    new POStatusTransition(POStatuses.Approved, POStatuses.Ordered, POStatusTransitionFlags.RECALC_OPEN, string.Empty),
                    new POStatusTransition(POStatuses.Approved, POStatuses.Requested, POStatusTransitionFlags.RECALC_OPEN, string.Empty),
                    new POStatusTransition(POStatuses.Approved, POStatuses.Rejected, POStatusTransitionFlags.RECALC_OPEN, string.Empty),
                    new POStatusTransition(POStatuses.Approved, POStatuses.Quote, POStatusTransitionFlags.RECALC_OPEN, string.Empty),

                    new POStatusTransition(POStatuses.Rejected, POStatuses.Approved, POStatusTransitionFlags.RECALC_OPEN | POStatusTransitionFlags.CHECKAPPROVALLIMIT, string.Empty),
                new POStatusTransition(POStatuses.Rejected, POStatuses.Closed, POStatusTransitionFlags.None, string.Empty),
                new POStatusTransition(POStatuses.Error, POStatuses.Approved, POStatusTransitionFlags.RECEIPTS_NONE | POStatusTransitionFlags.RECALC_OPEN | POStatusTransitionFlags.CHECKAPPROVALLIMIT, string.Empty),
                new POStatusTransition(POStatuses.Error, POStatuses.Closed, POStatusTransitionFlags.RECALC_OPEN, string.Empty),
            };
			// Same-status entries, one for each status listed, each with a non-empty access right.
			// GetStatusTransition never reads this table; callers use it directly.
			NullPOStatusTrans = new POStatusTransition[]{
                    new POStatusTransition(POStatuses.Ordered, POStatuses.Ordered, POStatusTransitionFlags.CHECKAPPROVALLIMIT, "Purchasing:Edit Purchase Orders"),
                    new POStatusTransition(POStatuses.Closed, POStatuses.Closed, POStatusTransitionFlags.None, "Purchasing:Edit Purchase Orders"),
                    new POStatusTransition(POStatuses.Partial, POStatuses.Partial, POStatusTransitionFlags.CHECKAPPROVALLIMIT, "Purchasing:Edit Purchase Orders"),
                    new POStatusTransition(POStatuses.Requested, POStatuses.Requested, POStatusTransitionFlags.None, "Purchasing:Approve Purchase Orders"),
                    new POStatusTransition(POStatuses.Quote, POStatuses.Quote, POStatusTransitionFlags.None, "Purchasing:Approve Purchase Orders"),
                    new POStatusTransition(POStatuses.Approved, POStatuses.Approved, POStatusTransitionFlags.CHECKAPPROVALLIMIT, "Purchasing:Approve Purchase Orders"),
                    new POStatusTransition(POStatuses.Rejected, POStatuses.Rejected, POStatusTransitionFlags.None, "Purchasing:Approve Purchase Orders"),
                    new POStatusTransition(POStatuses.Error, POStatuses.Error, POStatusTransitionFlags.None, "Purchasing:Edit Purchase Orders"),
                };
		}

        /// <summary>
        /// Declared after the static constructor but assigned inside it. Static field order does
        /// not affect this, because neither field has an initializer.
        /// </summary>
        public static readonly POStatusTransition[] NullPOStatusTrans;

        #region Privates

        /// <summary>
        /// Backing fields. They are set only by the constructor through the private setters, so an
        /// instance does not change after it is built.
        /// </summary>
        POStatuses _fromStatus;
        POStatuses _toStatus;
        POStatusTransitionFlags _flags;
        string _access;
        #endregion

        /// <summary>
        /// Nothing is validated here. An empty or null access string means HasAccess returns true
        /// without any security check.
        /// </summary>
        public POStatusTransition(POStatuses fromStatus, POStatuses toStatus, POStatusTransitionFlags flags, string access)
        {
            FromStatus = fromStatus;
            ToStatus = toStatus;
            Flags = flags;
            Access = access;
        }

        #region Public Properties

        public POStatuses FromStatus { get { return _fromStatus; } private set { _fromStatus = value; } }

        public POStatuses ToStatus { get { return _toStatus; } private set { _toStatus = value; } }

        public POStatusTransitionFlags Flags { get { return _flags; } private set { _flags = value; } }

        public string Access { get { return _access; } private set { _access = value; } }

        /// <summary>
        /// Returns whether the user has access to transition this POHeader
        /// </summary>
        /// <returns></returns>
        public bool HasAccess(int nCrib)
        {
            // An empty or null Access requires no right and gives true. Otherwise the answer comes
            // from the security manager for this right and crib number.
            bool bRet = true;
            if (!string.IsNullOrEmpty(Access))
                bRet = Security.SecurityMgrProxy.SecurityMgr.CurrentUserHasAccessTo(Access, nCrib);
            else
                bRet = true;
            return bRet;
        }

        public bool IsFlagSet(POStatusTransitionFlags flag)
        {
            // True when any bit of flag is also set in Flags. For an entry with RECEIPTS_NONE |
            // RECALC_OPEN, IsFlagSet(RECALC_OPEN) is true, and IsFlagSet(CHECKAPPROVALLIMIT) is
            // false.
            return (Flags & flag) != 0;
        }
        #endregion

       /// <summary>
       /// Linear scan of POStatusTrans for the from/to pair. When nFlags is not None, every bit in
       /// nFlags must also be set on the matching entry. For example, Closed to Ordered with
       /// RECALC_OPEN matches, while Ordered to Approved with RECALC_OPEN gives null because that
       /// entry has only RECEIPTS_NONE.
       /// </summary>
       public static POStatusTransition GetStatusTransition(POStatuses nFromStatus, POStatuses nToStatus, POStatusTransitionFlags nFlags)
        {
            foreach(POStatusTransition pst in POStatusTrans)
            {
                if(nFromStatus == pst.FromStatus && nToStatus == pst.ToStatus)
                {
                    // A flag mismatch returns null at once rather than searching further. This
                    // gives the same result as a full search only while each pair stays unique in
                    // the table.
                    if(nFlags != POStatusTransitionFlags.None && nFlags != (nFlags & pst.Flags))
                    {
                        return null;
                    }
                    return pst;
                }
            }
            // Reached when no entry has this pair, including every same-status request.
            return null;
        }
    }

}
