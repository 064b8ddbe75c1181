/*
 * Contract for report-producing business objects, plus enums that select a print job, a report
 * dialog, a saved-list kind, a list key type and a key/value usage. An implementer is a
 * transaction, is CSLA-validated and is a mapper business object. It carries a binary image, the
 * chosen reports with a report file name and section id, accepts reports one at a time through
 * AddReport, and takes an employee id for its site filter.
 */
using Csla;
using Csla.Core;
using Csla.WORMapper;
using Wilson.ORMapper;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data.Ranger
{
	/// <summary>
	/// Defines what is expected from a Ranger BO
	/// </summary>
	public interface IRangerBO : ISimpleTransaction, ICslaValidation, Csla.WORMapper.IBusinessObject
	{
		BinaryImage BinaryImageObject { get; set; }
		ChosenReportsList ReportsChoosen { get; }
		string ReportRptName { get; }
		int SectionId { get; }

        void SetEmployeeForSiteFilter(string employeeID);
		void AddReport(Reports r);
		
	}
	#region enumPrintJobType
	public enum PrintJobType
	{
		PJT_PrintOneReport = 0,
		PJT_PrintAReport = 1,
		PJT_PrintOnePO = 2
	}
	#endregion

	#region enumRptDlg
	/// <summary>
	/// Serializable, so a chosen dialog value can be serialized with whatever holds it; members are
	/// numbered implicitly from 0, with None first.
	/// </summary>
	[System.Serializable()]
		public enum RptDlg
	{
		None,
		Analyze,
		Assets,
		BinInv,
		BinLabel,
		BinStatus,
		Checkout,
		CommonNumber,
		Employee,
		EmployeeCards,
		Expire,
		Inventory,
		Kit,
		KitComponents,
		Labor,
		LotNo,
		PendingOrder,
		PODetail,
		Receipts,
		RedFlag,
		Reserve,
		Rework,
		Serial,
		SerialLabels,
		Tasks,
		Transactions,
		User,
		Vendor,
		Wo,
		WoDef,
		WoSchedule,
		WoTrans,
		Transfers,
		EventLog,
		AdditionalRpts,
		User1,
		User2,
		User3,
		User4,
		User5,
		User6,
		POLabels,
		PO,
		RequestDetail,
		RFIDLabel
	}
	#endregion
	
	#region enumSaveListType
	/// <summary>
	/// Implicit values from SLS_AllSavings (0) upward; the trailing comma after the last member is
	/// allowed by C#.
	/// </summary>
	public enum SaveListType
	{
			SLS_AllSavings,
			SLS_ReportList,
			SLS_ItemType,
			SLS_TransType,
			SLS_POStatus,
			SLS_POType,
			SLS_SerialStatus,
			SLS_AssemblyStatus,
			SLS_PendingOrderType,
			SLS_ReservationStatus,
			SLS_WOType,
			SLS_WOStatus,
			SLS_EventLogType,
	}
	#endregion
	#region enumListKeyType
	public enum enumListKeyType
	{
		ktShort,
		ktString,
		ktByte,
		ktEnum,
	}
	#endregion

	#region enumKVUse
	public enum enumKVUse
	{
		/// <summary>
		/// Four members declared on one line: KV is 0, KK is 1, VV is 2 and VK is 3.
		/// </summary>
		KV,KK,VV,VK
	}
	#endregion
	
}
