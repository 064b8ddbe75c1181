/*
 * Collects the contracts that the data layer's business objects and UI share: validation hooks,
 * alternate vendor pricing, permission granting, attributes, audit column names, bin quantity
 * changes, crib, employee and site context, gauge date recalculation, item limits, serial status
 * changes, asset links, linked files, local settings, PO delivery details, descriptions, red-flag
 * totals, user tables and cross-reference usage. Each interface gives generic code a narrow view
 * of any implementing object. Several also extend ISimpleTransaction and ICslaValidation, so their
 * implementers take part in the transaction and validation flow.
 */
using System;
using System.Collections.Generic;
using Csla.WORMapper;
using Csla.Core;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data.Util
{
	#region Interface
	public interface IAddBusinessRulesProxy
	{
		/// <summary>
		/// Lets another object add its rules to a CSLA ValidationRules set that it is handed.
		/// </summary>
		void AddBusinessRules(Csla.Validation.ValidationRules rules);
	}
	#endregion

	#region IAltVendorData
	/// <summary>
	/// Read-only view of one alternate vendor's terms, with BreakQuantity1–6 and Cost1–6 in
	/// matching numbered sets; every member except the two strings is nullable, so callers must
	/// handle null.
	/// </summary>
	public interface IAltVendorData
	{
		Nullable<byte> AllowAsSubstitute { get;}
		Nullable<short> AutoPurchase { get;}
		Nullable<int> BlanketPONo { get;}
		Nullable<int> BreakQuantity1 { get;}
		Nullable<int> BreakQuantity2 { get;}
		Nullable<int> BreakQuantity3 { get;}
		Nullable<int> BreakQuantity4 { get;}
		Nullable<int> BreakQuantity5 { get;}
		Nullable<int> BreakQuantity6 { get;}
		Nullable<int> CaseSize { get;}
		Nullable<decimal> Cost { get;}
		Nullable<decimal> Cost1 { get;}
		Nullable<decimal> Cost2 { get;}
		Nullable<decimal> Cost3 { get;}
		Nullable<decimal> Cost4 { get;}
		Nullable<decimal> Cost5 { get;}
		Nullable<decimal> Cost6 { get;}
		Nullable<decimal> DistCost { get;}
		Nullable<int> MinOrder { get;}
		Nullable<DateTime> PriceExpiration { get;}
		Nullable<short> SalesTaxable { get;}
		string UnitOfMeasure { get;}
		string VendorItemNumber { get;}
	}
	#endregion

	#region IAssignPermission
	public interface IAssignPermission
	{
		/// <summary>
		/// Takes PermissionAssignType flags, so one call can pass a combination such as fDirect |
		/// fIndividual (0x09).
		/// </summary>
		void Grant(PermissionAssignType type);
	}
	#endregion

	#region IAttributeValue
	/// <summary>
	/// An attribute value given as a from/to pair of strings for an attribute definition number;
	/// NonUnique is nullable.
	/// </summary>
	public interface IAttributeValue
	{
		int AttributeDefNo { get;}
		string FromValue { get;}
		string ToValue { get;}
		Nullable<bool> NonUnique { get;}
	}
	#endregion

	#region IAuditRecordLevelDetail
	/// <summary>
	/// Supplies the audit table name and the member names of the add and update user and date
	/// fields, so auditing code can locate those fields by name.
	/// </summary>
	public interface IAuditRecordLevelDetail
	{
		string AuditTableName { get;}
		string AddUIDMemberName { get;}
		string UpdateUIDMemberName { get;}
		string AddDateMemberName { get;}
		string UpdateDateMemberName { get;}
	}
	#endregion
	
	#region IBinQuantityChange
	/// <summary>
	/// A bin quantity change that is also a transaction, an editable business object and
	/// CSLA-validated; the old quantity, adjusted usage, plant quantity and crib bin are read-only,
	/// while the new quantity, adjustment, reason, comment and consignment option are set by the
	/// caller.
	/// </summary>
	public interface IBinQuantityChange : 
		ISimpleTransaction
		, IEditableBusinessObject
		, Csla.WORMapper.Util.ICslaValidation
	{
		int AdjustedUsage { get;}
		int AdjustmentAmount { get; set;}
		string Comment { get; set;}
		int ConsignmentOption { get; set;}
		string CribBin { get;}
		int NewBinQuantity { get; set;}
		int OldBinQuantity { get;}
		int PlantQuantity { get;}
		string ReasonCode { get; set;}
		bool UpdateLastCount { get; set;}
	}
	#endregion

	#region IContainsComponent
	public interface IContainsComponent<T>
	{
		/// <summary>
		/// Generic accessor through which an implementer hands out one component of type T.
		/// </summary>
		T GetComponent();
	}
	#endregion

	#region ICribContext
	public interface ICribContext
	{
		/// <summary>
		/// Returns an int crib number; ICurrentCribProvider exposes the same kind of value as a
		/// settable property with a change event.
		/// </summary>
		int GetCrib();
	}
	#endregion

	#region ICurrentCribProvider
	public interface ICurrentCribProvider
	{
		/// <summary>
		/// The event uses plain EventHandler and carries no crib, so handlers read the new value
		/// from CurrentCrib.
		/// </summary>
		event EventHandler CribChanged;
		int CurrentCrib { get; set;}
	}
	#endregion

	#region IEmployeeIDContext
	public interface IEmployeeIDContext
	{
		/// <summary>
		/// Same pattern as ICribContext and ISiteIDContext, here returning an employee id string.
		/// </summary>
		string GetEmployeeID();
	}
	#endregion

	#region IGaugeDateCalculator
	/// <summary>
	/// Denotes the object when passed to the OnValidateDataGaugeCal will compute dates 
	/// </summary>
	public interface IGaugeDateCalculator
	{
		/// <summary>
		/// Takes the Gauge whose dates are recalculated and returns an int result.
		/// </summary>
		int RecalcGaugeDates(Gauge g);
	}
	#endregion

	#region IItemLimit
	/// <summary>
	/// Object referenced by the UI to represent a row in the view for a ItemLimit
	/// </summary>
	public interface IItemLimit : IDeferredDelete
	{
		int ItemLimitNo { get;}
		string CraftCode { get;}
		/// <summary>
		/// Limit and Days are nullable and settable, so a limit row can exist with neither a count
		/// nor a period filled in.
		/// </summary>
		Nullable<int> Limit { get; set;}
		Nullable<int> Days { get; set;}
		/// <summary>
		/// The employee crafts tied to this limit, held as a mapper business list.
		/// </summary>
		WORMapperBusinessListBase<EmployeeCraft> EmployeeCraftList { get;}
		bool HaveData { get;}
		//used to indicate if this limit is being used or not (within context)
		bool ItemLimitOption { get; set;}
	}
	#endregion

	#region IItemLimitParent
	/// <summary>
	/// Object referenced by the UI.  Indicates an object as a parent of a user table (e.g. employee, item, item xref)
	/// </summary>
	public interface IItemLimitParent
	{
		/// <summary>
		/// AddLimit takes a craft code and returns the new IItemLimit; GetLimitList yields the
		/// limits as an enumerable, and ResetLimitList resets that list.
		/// </summary>
		IItemLimit AddLimit(string CraftCode);
		bool IsGroup { get;}
		IEnumerable<IItemLimit> GetLimitList();
		void ResetLimitList();			
	}
	#endregion

	#region IItemSerialStatusSetter
	/// <summary>
	/// UI use
	/// </summary>
	public interface IItemSerialStatusSetter : ISimpleTransaction, Csla.WORMapper.Util.ICslaValidation, Csla.WORMapper.IBusinessObject
	{
		/// <summary>
		/// Typed as GaugeStatuses, so NULL (-1) is a possible value alongside the real statuses
		/// 0–12.
		/// </summary>
		GaugeStatuses Status { get; set;}
		string StatusReasonCode { get; set;}
		string CribBin { get; set;}
		string ErrorMessage { get; set;}
		string SerialId { get; set;}
		SerialStatusTransitionFlags Flags { get; set;}
		/// <summary>
		/// Allow UI to get error validation messages
		/// </summary>
		ItemSerial ItemSerialObject { get; set;}
	}
	#endregion

	#region ILinkToAsset
	/// <summary>
	/// Interface module to provide for Item, Item XRef (useage) and Serial Item's handling 'Link to Asset feature'.
	/// </summary>
	public interface ILinkToAsset
	{
		/// <summary>
		/// AssetNo is nullable, so callers must handle null; AssetObject, InitializeLinkedAsset and
		/// CreateLinkedAsset work on the Asset side of the link.
		/// </summary>
		Nullable<int> AssetNo { get;}
		Asset AssetObject { get; set;}
		int AssetType { get;}
		void InitializeLinkedAsset(Asset asset);
		bool EnablePreventiveMaintenance { get; set;}
		bool UnlinkPending { get; set;}
		string AssetID { get;}
		Asset CreateLinkedAsset();
	}
	#endregion

	#region ILinkedFiles
	/// <summary>
	/// Interface used to provide common methods PO and WO transaction objects must implement to handle linked files.
	/// </summary>
	public interface ILinkedFiles : ISimpleTransaction
	{
		int LinkedTableType { get;}
		/// <summary>
		/// The linked files are carried as a mapper business list on the transaction object, which
		/// extends ISimpleTransaction.
		/// </summary>
		WORMapperBusinessListBase<LinkedFiles> LinkedFilesList { get;}
	}
	#endregion

	#region ILocalSettingProvider
	public interface ILocalSettingProvider
	{
		/// <summary>
		/// Settings are keyed by section and key. Write and Get have overloads for int, string and
		/// bool, and the type of the default passed to Get selects the overload and its return
		/// type.
		/// </summary>
		void Write(string section, string key, int value);
		void Write(string section, string key, string value);
		void Write(string section, string key, bool value);
		string Get(string section, string key, string defaultValue);
		Int32 Get(string section, string key, Int32 defaultValue);
		bool Get(string section, string key, bool defaultValue);
		void Reset();
	}
	#endregion

	#region IPODeliveryInfo
	/// <summary>
	/// Internal, so only this assembly can see it; it bundles how and where a PO is sent: the order
	/// method, EDI format and phone, e-mail address, report override and printer name.
	/// </summary>
	internal interface IPODeliveryInfo
	{
		ValviVik.Crystal.Interface.OrderMethodType OrderMethod { get;}
		ValviVik.Crystal.Interface.EdiFormatType EDIFormatType { get;}
		string EdiPhone { get;}
		string EMailAddress { get;}
		string OverrideRptRexPO { get;}
		string POPrinterName { get;}
	}
	#endregion

	#region IPrimaryDescription
	public interface IPrimaryDescription
	{
		string PrimaryDescription { get;}
	}
	#endregion

	#region IAcceptRfidAssignment
	/// <summary>
	/// Extends IPrimaryDescription, so an RFID-assignable object also offers a friendly type name
	/// and its id through GetId.
	/// </summary>
	public interface IAcceptRfidAssignment : IPrimaryDescription
	{
		string FriendlyTypeName { get;}
		string GetId();
	}
	#endregion

	#region IExtendedDescription
	public interface IExtendedDescription
	{
		string GetExtendedDescription();
	}
	#endregion

	#region IActiveRecord
	public interface IActiveRecord
	{
		bool IsActiveRecord { get;}
	}
	#endregion
		
	#region IRecordDescription
	public interface IRecordDescription
	{
		/// <summary>
		/// Three strings that describe a record: its key, name and description.
		/// </summary>
		string RecordKey { get;}
		string RecordName { get;}  
		string RecordDescription { get;}
	}
	#endregion

	#region IRedFlagTotals
	public interface IRedFlagTotals
	{
		/// <summary>
		/// The three running totals are nullable; UpdateTotals takes the transaction context and a
		/// total cost to apply.
		/// </summary>
		Nullable<decimal> MonthToDate { get;}
		Nullable<decimal> WeekToDate { get;}
		Nullable<decimal> YearToDate { get;}
		void UpdateTotals(TransactionContext context, decimal totalCost);
	}
	#endregion

	#region ISettingsValue
	public interface ISettingsValue
	{
		/// <summary>
		/// A setting value with both an int slot and a string slot; Int is nullable.
		/// </summary>
		Nullable<int> Int { get; set;}
		string String { get; set;}
	}
	#endregion
	#region ISiteIDContext
	public interface ISiteIDContext
	{
		string GetSiteID();
	}
	#endregion

	#region IUserFieldData
	public interface IUserFieldData
	{
		/// <summary>
		/// Six numbered user fields, matching the six descriptions in IUserTableDescription.
		/// </summary>
		string User1 { get; set;}
		string User2 { get; set;}
		string User3 { get; set;}
		string User4 { get; set;}
		string User5 { get; set;}
		string User6 { get; set;}
	}
	#endregion

	#region IUserItemData
	/// <summary>
	/// Extends IDeferredDelete, as IItemLimit does.
	/// </summary>
	public interface IUserItemData : IDeferredDelete
	{
		string Id { get; set;}
		string ItemNumber { get; set;}
	}
	#endregion

	#region IUserOverride
	public interface IUserOverride
	{
		UserOverride UserOverrideObject { get;}
		/// <summary>
		/// GetBindableList returns the UserOverride entries as an IList; GetUserTableInfo returns
		/// the matching table information list.
		/// </summary>
		IList<UserOverride.UserOverrrideEntry> GetBindableList();
		UserTableInfoList GetUserTableInfo();
	}
	#endregion

	#region IUserTableContext
	public interface IUserTableContext
	{
		UserTableInfo.context UserTableContext { get;}
	}
	#endregion

	#region IUserTableData
	/// <summary>
	/// Editable view of a user table row: id, name, comments, asset, red-flag limits and running
	/// totals, and site and local ids; all numeric members are nullable.
	/// </summary>
	public interface IUserTableData
	{
		Nullable<int> AssetNo { get; set;}
		string Comments { get; set;}
		Nullable<int> DynamicFilterOption { get; set;}
		Nullable<short> ExcludeUnrestricted { get; set;}
		string Id { get; set;}
		Nullable<decimal> LastYear { get; set;}
		Nullable<decimal> MonthlyRedFlag { get; set;}
		Nullable<decimal> MonthToDate { get; set;}
		string Name { get; set;}
		Nullable<bool> UserInactive { get; set;}
		Nullable<decimal> WeeklyRedFlag { get; set;}
		Nullable<decimal> WeekToDate { get; set;}
		Nullable<decimal> YearlyRedFlag { get; set;}
		Nullable<decimal> YearToDate { get; set;}
		string UserSiteID { get; set; }
		string UserLocalID { get; set; }
		UserTableInfo GetUserTableInfo();
		/// <summary>
		/// Items and cross-references are assigned through Is, Add and Remove triples, keyed by
		/// item number or by from id respectively.
		/// </summary>
		bool IsAssignedItem(string itemNumber);
		void AddAssignedItem(string itemNumber);
		void RemoveAssignedItem(string itemNumber);
		bool IsAssignedXRef(string fromId);
		void AddAssignedXRef(string fromId);
		void RemoveAssignedXRef(string fromId);
	}
	#endregion

	#region IUserTableDataCache
	public interface IUserTableDataCache
	{
		UserTableDataCache UserTableDataCache { get;}
		/// <summary>
		/// Pairs the cache with a flag, so callers can check whether it is loaded before reading
		/// from it.
		/// </summary>
		bool IsCacheLoaded { get;}
	}
	#endregion

	#region IUserTableDescription
	public interface IUserTableDescription
	{
		string User1Description { get;}
		string User2Description { get;}
		string User3Description { get;}
		string User4Description { get;}
		string User5Description { get;}
		string User6Description { get;}
	}
	#endregion

	#region IUserValuePrefix
	public interface IUserValuePrefix
	{
		string UserValuePrefix { get;}
	}
	#endregion

	#region IXRefUsage
	public interface IXRefUsage
	{
		// use to generalized usage in user tables
		string ItemNumber {get;}
		string RelatedItemNumber { get;}
		string CribBin { get;}
		/// <summary>
		/// Crib is a short number, while CribBin is a string; UsageType is nullable.
		/// </summary>
		short Crib { get;}
		Nullable<int> UsageType { get;}
		string SpecialInstructions { get;}
	}
	#endregion
	#region IPOPostProcessor
	/// <summary>
	/// The PORecieve TransactionTask checks to see if current configuration requires 
	/// extended post-processing with Advanced functionality.
	/// </summary>
	public interface IPOPostProcessor 
	{
		bool IsTransactionable { get;}
		/// <summary>
		/// ProcessPO is handed only the PO number as an int.
		/// </summary>
		void ProcessPO(int PONumber);
	}
	#endregion
}
