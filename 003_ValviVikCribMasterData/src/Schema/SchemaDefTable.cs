using System;

namespace ValviVik.CribMaster.Data.Schema
{
	#region DataTypeEnum

	public enum DataTypeEnum
	{
		dbNone = 0,

		// Fixed size data types
		/// <summary>
		/// Int16
		/// </summary>
		dbBoolean = 1,
		dbByte = 2,
		/// <summary>
		/// SByte
		/// </summary>
		dbInteger = 3,  
		/// <summary>
		/// Uint16
		/// </summary>
		dbLong = 4,   
		dbCurrency = 5,
		/// <summary>
		/// Float
		/// </summary>
		dbSingle = 6,
		/// <summary>
		/// Double
		/// </summary>
		dbDouble = 7,
		/// <summary>
		/// "date (Julian date) [1.0 = 12/30/1899, 2.0 = 12/31/1899, 3.0 = 1/1/1900]"
		/// </summary>
		dbDate = 8,
		/// <summary>
		/// (UInt8[])
		/// </summary>
		dbBinary = 9,
		/// <summary>
		/// (string)
		/// </summary>
		dbText = 10,
		/// <summary>
		/// (bytes) storage = OLE
		/// </summary>
		dbLongBinary = 11,
		/// <summary>
		/// (bytes) storage = Memo
		/// </summary>
		dbMemo = 12,
		dbGUID = 15,
		dbBigInt = 16,
		dbVarBinary = 17,
		dbChar = 18,
		dbNumeric = 19,
		dbDecimal = 20,
		/// <summary>
		/// single
		/// </summary>
		dbFloat = 21,
		/// <summary>
		/// int32
		/// </summary>
		dbTime = 22,
		dbTimeStamp = 23
	}

	#endregion

	#region enum ChangeType

	/// <summary>
	/// The DCM_ values are a plain sequence from 0x01 to 0x18, not bits, so two of them cannot be
	/// ORed together. The DCF_ values sit at 0x00100000 and above, clear of that range, so one code
	/// and several DCF_ bits share a value, e.g. DCM_ADDFIELD | DCF_INDEXFIELD = 0x02000001.
	/// </summary>
	[Flags]
	public enum ChangeType
	{
		// actual change types
		DCM_ADDFIELD		= 0x00000001,
		DCM_CHGFIELDSIZE	= 0x00000002,                   
		DCM_DELETEFIELD		= 0x00000003,
		DCM_RENAMEFIELD		= 0x00000004,
		DCM_CHANGETYPE		= 0x00000005,
		DCM_EXECFUNCTION	= 0x00000006,
		DCM_ADDACCESS		= 0x00000007,
		DCM_DROPTABLE		= 0x00000008,
		DCM_RENAMEACCESS	= 0x00000009,
		DCM_EXECSQL			= 0x0000000A,
		DCM_CREATEINDEX		= 0x0000000B,
		DCM_EXECFILE		= 0x0000000C,
		DCM_ADDTRANSTYPE	= 0x0000000D,
		DCM_REMOVEACCESS	= 0x0000000E,
		DCM_ENABLEAUDIT		= 0x0000000F,
		DCM_REMOVEINDEXES	= 0x00000010,
		DCM_ADDSTATUS		= 0x00000011,
		DCM_ADDSYSTEMVALUE	= 0x00000012,
		DCM_SETFIELDTYPENULL= 0x00000013,
		DCM_ADDVIEW			= 0x00000014,
		DCM_ADDRELATIONSHIPTYPE = 0x00000015,
		DCM_ADDRPTSCHEDULEINTERVAL	= 0x00000016,      
		DCM_ADDREPORTSECTION		= 0x00000017,
		DCM_CUSTOM			= 0x00000018,
		DCF_ALL				= 0x00100000,
		DCF_RESET			= 0x00200000,
		DCF_ISPRIMARYKEY = 0x10000000,
		DCF_COMPATIBILITYCHANGE = 0x20000000,	//is a backwards compatible change
		DCF_GRANTALLACCESS	= 0x40000000,		//gives everyone even "Not Granted" access to the new table
		DCF_COPYFGRPACCESS	= 0x01000000,		//copy group access settings
		DCF_INDEXFIELD		= 0x02000000,
		DCF_DEFAULTVALUE	= 0x04000000,		// should a field take on a default value if not filled
		DCF_INITVALUE		= 0x08000000,		// should a fiend be set to an initial value when a record is created
		/// <summary>
		/// These alias DCM_ADDSTATUS (0x11) and DCM_ADDSYSTEMVALUE (0x12), so a switch cannot list
		/// an alias and its original as separate cases.
		/// </summary>
		DCM_ADDNUMERICVALUE = DCM_ADDSTATUS,
		DCM_ADDTABLE	= DCM_ADDSYSTEMVALUE,
		/// <summary>
		/// Clearing these bits leaves the change code: 0x02000001 &amp; ~0x7FFF0000 = 0x00000001.
		/// </summary>
		DCF_FLAGMASK		= 0x7FFF0000
	}


	#endregion 

	public enum SchemaUpgradeStatus
	{
		cancelled,
		complete,
		automatic
	}
}
