/*
 * Bit-valued enums for price kinds and for the options that control a PO status transition.
 */
using System;

namespace ValviVik.CribMaster.Data.Util
{
	#region PriceFlags
	public enum PriceFlags
	{
		fItem		= 1,
		fBlanket	= 2
	}
	#endregion
	#region POStatusTransitionFlags
	[Flags]
	public enum POStatusTransitionFlags
	{
		None = 0x00,
		MANUAL = 0x01,
		AUTOMATIC						= 0x02,
		RECEIPTS_NONE					= 0x04,
		RECEIPTS_PARTIAL				= 0x08,
		RECEIPTS_ALL					= 0x10,
		RECALC_OPEN						= 0x20,
		FORCE_RECALC_OPEN				= 0x40,
		NORECEIPTCHECK					= 0x1000,
		CHECKAPPROVALLIMIT				= 0x2000,
		/// <summary>
		/// RECEIPTS_MASK is 0x1C, so flags &amp; RECEIPTS_MASK isolates the receipt state: (MANUAL
		/// | RECEIPTS_PARTIAL) is 0x09, and 0x09 &amp; 0x1C gives 0x08.
		/// </summary>
		RECEIPTS_MASK	= (POStatusTransitionFlags.RECEIPTS_NONE | POStatusTransitionFlags.RECEIPTS_PARTIAL | POStatusTransitionFlags.RECEIPTS_ALL)
	}
	#endregion
}
