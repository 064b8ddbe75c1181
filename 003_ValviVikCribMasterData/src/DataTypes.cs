/*
 * Shared vocabulary for the data layer: enums for ASN records, batches, cribs, events, security,
 * gauges, items, orders, pricing, permissions, RFID, recovery bills, schema categories, transfers
 * and work orders, plus small interfaces that let generic code reach a batch id, employee id,
 * schema category, serial id, session key and value, or custom fields on any implementing object.
 * Explicit numbers on most enums fix each member's integer value, so reordering members does not
 * change it. The backing type (byte, short or int) limits the range each enum can hold.
 */
using System;
using System.Data.Common;

namespace ValviVik.CribMaster.Data
{
	#region enumCASNRecordType
	/// <summary>
	/// Backed by byte, so every value must lie in 0–255; Unknown is 0 and is what a
	/// default-initialized field holds.
	/// </summary>
	public enum ASNRecordType : byte
	{
		Unknown = 0,
		POAcknowledgement = 1,
		AdvancedShippingNotice = 2
	}
	#endregion

	#region enumCASNDetailStatus
	/// <summary>
	/// Byte-backed; Unknown (0) is the default value.
	/// </summary>
	public enum ASNDetailStatus : byte
	{
		Unknown = 0,
		Open = 1,
		Closed = 2,
		Inspection = 3
	}
	#endregion

	#region enumBatchStatusCode
	/// <summary>
	/// Pending is 0, so a zeroed status reads as Pending until it is set to Completed or Error.
	/// </summary>
	public enum BatchStatusCode : int
	{
		Pending = 0,
		Completed = 1,
		Error = 2
	}
	#endregion

	#region enumCribFODOptions
	/// <summary>
	/// Plain values rather than bit flags: ItemAndEmployee is its own member (1), while Item |
	/// Employee would be 3 | 2 = 3, which is Item.
	/// </summary>
	public enum CribFODOptions : int
	{
		Disable = 0,
		ItemAndEmployee = 1,
		Employee = 2,
		Item = 3,
		All = 4
	}
	#endregion

	#region enumCribOrderTypes
	/// <summary>
	/// Normal (0) is the default order type.
	/// </summary>
	public enum CribOrderTypes : int
	{
		Normal = 0,
		Surplus = 1,
		Rework = 2,
		NoExcess = 3,
		CentralStocking = 4
	}
	#endregion

	#region enumCribTypes
	/// <summary>
	/// Each crib type has a fixed int from 0 to 29 with no gaps; a member added after FlexSense
	/// gets 30 unless it is given another value.
	/// </summary>
	public enum CribTypes : int
	{
		Manual = 0,
		Rowe = 1,
		Sentinel = 2,
		Shuttle = 3,
		TDS = 4,
		ToolBox = 5,
		AccuPort = 6,
		AccuCab = 7,
		AccuDrawer = 8,
		MultiStore = 9,
		ProStock = 10,
		WeighStation = 11,
		MultiLock = 12,
		ProLock = 13,
		ModuLock = 14,
		CabLock = 15,
		AMSToolbox = 16,
		Hybrid = 17,
		MagLockOne = 18,
		MultiStoreEL = 19,
		ToolCube = 20,
		RFIDKiosk = 21,
		PointOfUse = 22,
		eDrawerGen2 = 23,
		RFIDKanban = 24,
		FreeStock = 25,
		WalkInWeighStation = 26,
		ExpressToolbox = 27,
		eCab = 28,
		FlexSense = 29
		//also update CrisisManager.Engine.DeviceCribTypeFactory.MakeDeviceCribType 
		//as well as CorpUI.DataszetGuiValues corresponding methods
	}
	#endregion

	#region enumCribVendorOptions
	/// <summary>
	/// No explicit values: Default is 0, PreferredOnly is 1 and Any is 2, so inserting a member
	/// before Any would renumber it.
	/// </summary>
	public enum CribVendorOptions
	{
		Default,
		PreferredOnly,
		Any
	}
	#endregion

	#region enumEventLogTypes
	/// <summary>
	/// Members start at 1, so a zero (default) value is not any named log type.
	/// </summary>
	public enum EventLogTypes : byte
	{
		High = 1,
		Medium = 2,
		Low = 3,
		Information = 4,
		PDTConnection = 5,
		CMGate = 6,
		Error = 7
	}
	#endregion

	#region enumExtSecurityType
	/// <summary>
	/// Deny is 1 and Grant is 2; zero, the default, is neither.
	/// </summary>
	public enum ExtSecurityType
	{
		Deny = 1,
		Grant = 2
	}
	#endregion

	#region enumGaugeStatuses
	/// <summary>
	/// Int-backed so it can carry NULL (-1), which lies outside the 0–12 range of the real
	/// statuses.
	/// </summary>
	public enum GaugeStatuses : int
	{
		Unassigned = 0,
		CheckedIn = 1,
		CheckedOut = 2,
		Inactive = 3,
		OutOfService = 4,
		Scrapped = 5,
		Assembled = 6,
		InCalibration = 7,
		Lost = 8,
		OffSite = 9,
		InRepair = 10,
		Unusable = 11,
		AssemblyCheckout = 12,
		NULL = -1
	}
	#endregion

	#region enumGrantType
	/// <summary>
	/// NPDeny (3) equals NPGrant | Deny (2 | 1), so its two bits can be tested separately; Grant is
	/// the value with no bits set.
	/// </summary>
	[Flags]
	public enum GrantType
	{
		Grant = 0,
		Deny = 1,
		NPGrant = 2, //Neither
		NPDeny = 3  //Neither
	}
	#endregion

	#region interface IBatchId
	public interface IBatchId
	{
		/// <summary>
		/// Nullable, so implementers may hold no batch id and callers must handle null.
		/// </summary>
		Nullable<int> BatchId { get; set;}
	}
	#endregion

	#region interface IEmployeeID
	public interface IEmployeeID
	{
		string UserID { get; }
	}
	#endregion

	#region interface ISchemaCategory
	public interface ISchemaCategory
	{
		/// <summary>
		/// Lets generic code ask an object for its SchemaCategory, declared further down in this
		/// file.
		/// </summary>
		SchemaCategory GetSchemaCategory();
	}
	#endregion

	#region interface ISerialized
	public interface ISerialized
	{
		string SerialIdProperty { get;}
	}
	#endregion

	#region interface ISessionData
	public interface ISessionData
	{
		/// <summary>
		/// Key and value are both strings; _SessionData implements this contract and uses the key
		/// as its primary key.
		/// </summary>
		String SessionDataKey { get; set;}
		String SessionDataValue {get; set; }
	}
	#endregion

	#region interface IWxCustomFields
	public interface IWxCustomFields
	{
		/// <summary>
		/// Custom fields can be reached by position through SetCustomField or by member name
		/// through the indexer, and CustomFieldCount reports how many there are.
		/// </summary>
		void SetCustomField(int nIndex, string fieldValue);
		string this[string memberName] { get; set;}
		int CustomFieldCount { get;}
		CustomFieldList FieldList { get;}
	}
	#endregion

	#region enumItemTypes
	/// <summary>
	/// Short-backed; the numbers 2–4 match SerializableItemTypes, so casting between the two enums
	/// keeps Durable, Gauge and Kit.
	/// </summary>
	public enum ItemTypes : short
	{
		Expendable = 0,
		Reworkable = 1,
		Durable = 2,
		Gauge = 3,
		Kit = 4,
		/// <summary>
		/// The names the web site's serial ID list reads for its Durable and Kit toggles.
		/// </summary>
		WeldTorch = Durable,
		InspectionTool = Kit
	}
	#endregion

	#region enumOrderType
	public enum OrderType : int
	{
		Oldest = 0,//actually does not have effect on how PO's are made - VENS / XREF's setting proceeds this
		Fewest = 1,
		Proximity = 2,
		Cost = 3,
		All = 4,
		None = 5
	}
	#endregion
		
	#region enumPOStatuses
	/// <summary>
	/// Short-backed PO statuses; Max marks the top of the core range 0–7.
	/// </summary>
	public enum POStatuses : short
	{
		Ordered = 0,
		Closed = 1,
		Partial = 2,
		Requested = 3,
		Quote = 4,
		Approved = 5,
		Rejected = 6,
		Error = 7,
		/// <summary>
		/// Max shares the value 7 with Error, so a check such as status &lt;= Max accepts Ordered
		/// through Error and rejects Replenished (8) and Kitted (9).
		/// </summary>
		Max = 7,
		/// <summary>
		/// Statuses the web site's PO filter offers (replenished and kitted orders), past Max.
		/// </summary>
		Replenished = 8,
		Kitted = 9
	}
	#endregion
		
	#region enumPriceTypes

	/// <summary>
	/// Fixed (0) is the default pricing method.
	/// </summary>
	public enum PriceTypes : short
	{
		Fixed = 0,
		CostRatio = 1,
		Surcharge = 2,
		AverageCost = 3,
		FIFO = 4
	}
	#endregion

	#region enumPermissionAssignType
	/// <summary>
	/// [Flags] with one bit per member, so assignments combine: fDirect | fGroup is 0x05, and fNone
	/// (0) means no bit is set.
	/// </summary>
	[Flags]
	public enum PermissionAssignType
	{
		fNone = 0 ,
		fDirect = 0x01 ,
		fIndirect = 0x02  ,
		fGroup = 0x04 ,
		fIndividual = 0x08 
	}
	#endregion
		
	#region enumRFIDStatus
	public enum RFIDStatus
	{
		Unknown = 0,
		In = 1,
		Out = 2
	}
	#endregion
		
	#region enumRFIDTransType
	public enum RFIDTransType
	{
		Issue = 0,
		Return = 1,
		ReturnNew = 2,
		ReturnUnusable = 3,
		CompleteTransfer = 4,
		ReturnScrap = 5
	}
	#endregion

	#region enumRecoveryBillStatus
	/// <summary>
	/// Byte-backed; Open (0) is the default state.
	/// </summary>
	public enum RecoveryBillStatus : byte
	{
		Open = 0,
		Review = 1,
		Approved = 2,
		Rejected = 3,
		Closed = 4
	}
	#endregion
	
	#region enumSchemaCategory
	public enum SchemaCategory
	{
		Base = 0,
		CNS = 1,
		WH = 2,
		Pending = 3,
		WebDshBrd = 4,
		WebDshBrdExt = 5
	}
	#endregion

	#region enumSecurityScope
	/// <summary>
	/// Implicit values: Primary is 0 and Secondary is 1.
	/// </summary>
	public enum SecurityScope
	{
		Primary,
		Secondary
	}
	#endregion
		
	#region enumSerializableItemTypes
		/// <summary>
		/// Holds only the serializable subset of ItemTypes with the same numbers; Expendable (0)
		/// and Reworkable (1) have no member here.
		/// </summary>
		public enum SerializableItemTypes : short
	{
		Durable = 2,
		Gauge = 3,
		Kit = 4
	}
	#endregion
		
	#region enumTransferStatuses
	public enum TransferStatuses
	{
		TFS_OPEN = 0,
		TFS_INTRANSIT = 1,
		TFS_APPROVED = 2,
		TFS_OFFSITE = 3,
		TFS_COMPLETE = 4,
		TFS_CANCELLED = 5,
		TFS_DELETE = 6
	}
	#endregion

	#region enumValueGenTypes
	/// <summary>
	/// Implicit values run from None (0) to Number (4) and are stored in a byte.
	/// </summary>
	public enum valueGenTypes : byte
	{
		None,
		Prefix,
		All,
		Abbreviation,
		Number
	}
	#endregion

	#region enumWODefSchedulePriority
	/// <summary>
	/// Implicit values low 0, normal 1 and high 2, so numeric order follows priority.
	/// </summary>
	public enum WODefSchedulePriority : int
	{
		low,
		normal,
		high
	}
	#endregion

	#region enumWOTypes
	/// <summary>
	/// Short-backed; Scheduled (0) is the default.
	/// </summary>
	public enum WOTypes : short
	{
		Scheduled = 0,
		ServiceRequest = 1,
		Emergency = 2,
		Manufacturing = 3
	}
	#endregion
}
