using System;
using System.IO;
using DataAccess = System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Reflection;
using ValviVik.CribMaster.Data.Util;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Wilson.ORMapper;
using Csla.Core;

namespace ValviVik.CribMaster.Data.Schema
{
    /// <summary>
    /// Database schema version manager.
    /// </summary>
    /// <remarks>
    /// This class tracks the database schema version and performs database
    /// upgrades to a later schema via an external mechanism.
    /// </remarks>
    [DatabaseReset("OnDatabaseReset")]
    public class SchemaChangeMgr : TransactionableObject<SchemaChangeMgr>, ISimpleTransaction, ITrackStatus
    {
        //These constants must be updated with each schema release.  If a schema revision creates
        //first usable datatbase, LAST_GEN1_REVISION must be greater than MIN_GEN1_REVISION.  Also,
        //the first usable Gen2 database revision must be LAST_GEN1_REVISION+1. Following this scheme
        //will help maintain database compatibity across revision levels. 
        public const int MIN_GEN1_REVISION = 604;
        public const int LAST_GEN1_REVISION = 631;
        /// <summary>
        /// FIRST_GEN2_REVISION is the pivot that UpdateRevision uses: a stored UpdateRevision2
        /// below 700 makes the getter fall back to the legacy UpdateRevision key. Most Base entries
        /// from release 700 on are written as offsets from it, so FIRST_GEN2_REVISION+31 is
        /// revision 731.
        /// </summary>
        public const int FIRST_GEN2_REVISION = 700;
        /// <summary>
        /// Used as the revision of the SiteCribAccessOption entry in BaseSchemaChangeList. 815
        /// equals FIRST_GEN2_REVISION+115, so that entry sits in sequence between the +114 and +116
        /// entries.
        /// </summary>
        public const int LAST_96_REVISION = 815;

        /// <summary>
        /// Returned by DatabaseKey and passed to the redirected settings commands. It is also
        /// compared by name in CheckGlobalSettingsTable and CheckGlobalSettingsAuditable. The
        /// constructor sets it for every category it accepts, so the initializer only matters until
        /// the constructor body runs.
        /// </summary>
        private string _databaseKey = "Base";
        /// <summary>
        /// Section under which all revision keys (Revision, UpdateRevision, UpdateRevision2,
        /// AttemptedRevision2) are stored. Base keeps "Database", while CNS, Pending and WH switch
        /// to their own sections so each category's revisions stay apart even when they share a
        /// GLOBALSETTINGS table.
        /// </summary>
        private string _revisionSection = "Database";
        /// <summary>
        /// True when the category's database is not in the same schema as Base. ReadSetting and
        /// WriteSetting then go through commands bound to DatabaseKey instead of the Base-level
        /// GlobalSettings helpers. The Base branch of the constructor never sets it, so Base stays
        /// false.
        /// </summary>
        private bool _redirect=false;
        /// <summary>
        /// Overrides the base class's token requirement so it is false for every category this
        /// manager serves.
        /// </summary>
        protected override bool TokenRequired
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Holds a reference to one of the four static arrays, assigned in the constructor, so
        /// every instance of a category reads the same shared array. PendingChanges,
        /// MinimumRevision and NewUpdateRevision all index into it. The pending tail starts at the
        /// first entry whose Revision exceeds the stored one, so entries must stay in ascending
        /// revision order.
        /// </summary>
        private IList<SchemaChange> _schemaChangeList;
        /// <summary>
        /// Static, so one handler serves every category and instance. It is set through
        /// SchemaUpgradeInterface or created once by CheckDatabase from the configured provider
        /// type, and then reused by later checks.
        /// </summary>
        private static IUpgradeDatabaseSchema _upgrader;
        /// <summary>
        /// Warehouse changes with revisions 1, 2, 3, 5, 6, 7 and 8. MinimumRevision is therefore 0
        /// and NewUpdateRevision is 8. A database stored at 3 gets the four entries from revision 5
        /// onward.
        /// </summary>
        public static SchemaChange[] WHSchemaChangeList = {
		    //warehouse changes
			new SQLFileSchemaChange("cSiteTransfers.sql", ChangeType.DCM_EXECFILE, 1),
			new SQLFileSchemaChange("vSiteInfo.sql", ChangeType.DCM_EXECFILE, 2),
            new SQLFileSchemaChange("cTransferStatus.sql", ChangeType.DCM_EXECFILE, 3),
            new SQLFileSchemaChange("WH_vBinType.sql", ChangeType.DCM_EXECFILE, 5),
            new SQLFileSchemaChange("WH_VAssemblyStatus.sql", ChangeType.DCM_EXECFILE, 6),
            new SQLFileSchemaChange("WH_VReservationType.sql", ChangeType.DCM_EXECFILE, 7),
            new SQLFileSchemaChange("WH_vCribItemSummary2.sql", ChangeType.DCM_EXECFILE, 8),
        };
        /// <summary>
        /// Several CNS entries share a revision number: all six create scripts are revision 1, and
        /// revision 8 holds three audit-table scripts followed by three EnableAuditSchemaChange
        /// entries. The automatic path applies the array strictly in index order, so within a
        /// revision the table scripts run before auditing is enabled.
        /// </summary>
        public static SchemaChange[] CNSSchemaChangeList = {
			//CNS changes
			new SQLFileSchemaChange("cAttributeDef.sql", ChangeType.DCM_EXECFILE, 1 ),
			new SQLFileSchemaChange("cAttributeType.sql", ChangeType.DCM_EXECFILE,1 ),
			new SQLFileSchemaChange("cAttributeValue.sql", ChangeType.DCM_EXECFILE, 1 ),
			new SQLFileSchemaChange("cAttributeValueList.sql", ChangeType.DCM_EXECFILE, 1 ),
			new SQLFileSchemaChange("cClassDef.sql", ChangeType.DCM_EXECFILE, 1 ),
			new SQLFileSchemaChange("cCommonItem.sql", ChangeType.DCM_EXECFILE, 1 ),
			new SchemaChange("AttributeValueList", "AVLFValue", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbDouble, 0, 2 ),
			new SchemaChange("AttributeValueList", "AVLOvrFValue", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbBoolean, 0, 2 ),
			new SchemaChange("AttributeValue", "OvrFValue", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbBoolean, 0, 2 ),
			new SQLFileSchemaChange("cClassKeyword.sql", ChangeType.DCM_EXECFILE, 3 ),
			new SQLFileSchemaChange("uAuditClassDef.sql", ChangeType.DCM_EXECFILE, 4 ),
			new SQLFileSchemaChange("uAuditAttributeDef.sql", ChangeType.DCM_EXECFILE, 5 ),
			new SQLFileSchemaChange("uAuditCommonItem.sql", ChangeType.DCM_EXECFILE, 6 ),
			new SchemaChange("AttributeDef", "NonUnique", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbBoolean, 0, 7 ),
			new SQLFileSchemaChange("cTableAudit.sql", ChangeType.DCM_EXECFILE, 8),
			new SQLFileSchemaChange("cTableAuditField.sql", ChangeType.DCM_EXECFILE, 8),
			new SQLFileSchemaChange("cTableAuditHistory.sql", ChangeType.DCM_EXECFILE, 8),
			new EnableAuditSchemaChange("AttributeDef", ChangeType.DCM_ENABLEAUDIT, 8, SchemaCategory.CNS),
			new EnableAuditSchemaChange("ClassDef", ChangeType.DCM_ENABLEAUDIT, 8, SchemaCategory.CNS),
			new EnableAuditSchemaChange("CommonItem", ChangeType.DCM_ENABLEAUDIT, 8, SchemaCategory.CNS),
		};
        /// <summary>
        /// Base changes start at MIN_GEN1_REVISION (604), so MinimumRevision is 603 and a Base
        /// database reporting anything lower is refused. Revisions jump from the 62x range to 700.
        /// The last entry is FIRST_GEN2_REVISION+217, so NewUpdateRevision for Base is 917. Entries
        /// may repeat a revision or even a script file; pending selection only compares each
        /// entry's Revision with the stored value.
        /// </summary>
        public static SchemaChange[] BaseSchemaChangeList = {
			new SQLFileSchemaChange("VKitBOM1-9.sql", ChangeType.DCM_ADDVIEW, MIN_GEN1_REVISION),
			new SQLFileSchemaChange("VKitBOM.sql", ChangeType.DCM_ADDVIEW, MIN_GEN1_REVISION+1),
			new SQLFileSchemaChange("VKitBOMCost.sql", ChangeType.DCM_ADDVIEW, MIN_GEN1_REVISION+2),
			new SQLFileSchemaChange("VItemCostWithBOM.sql", ChangeType.DCM_ADDVIEW, MIN_GEN1_REVISION+3),
			new SQLFileSchemaChange("VAsmblyTfrAdjQtyIn.sql", ChangeType.DCM_ADDVIEW, MIN_GEN1_REVISION+4),
			new SQLFileSchemaChange("VAsmblyTfrAdjQtyOut.sql", ChangeType.DCM_ADDVIEW, MIN_GEN1_REVISION+5),
			new SQLFileSchemaChange("VAsmblyTfrAdjQtyInOut.sql", ChangeType.DCM_ADDVIEW, MIN_GEN1_REVISION+6),                             
			new SQLFileSchemaChange("VAsmblyTfrAdjQtyTotals.sql", ChangeType.DCM_ADDVIEW, MIN_GEN1_REVISION+7),
            new SQLFileSchemaChange("VAsmblyTfrAdjQtyOut.sql", ChangeType.DCM_ADDVIEW, 612),
			new SQLFileSchemaChange("VAsmblyTfrAdjValues.sql", ChangeType.DCM_ADDVIEW, 612),
			
			new SchemaChange( "Inventry",  "AutoScrapOption", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbByte, 0, 614  ),
			new SystemValueSchemaChange( "Auto-scrap Option", ChangeType.DCM_ADDSYSTEMVALUE, 0, SystemValueType.AutoScrapOption, 615 ), 
			new SystemValueSchemaChange( "None", ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.AutoScrapOption, 0, 615 ),
			new SystemValueSchemaChange( "Due date", ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.AutoScrapOption, 1, 615 ), 
			new SystemValueSchemaChange( "Immediately", ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.AutoScrapOption, 2, 615 ), 
			new SQLFileSchemaChange( "VAutoScrapOption.sql", ChangeType.DCM_ADDVIEW, 616),

            new SQLFileSchemaChange("VItemPrice.sql", ChangeType.DCM_ADDVIEW, 616),
            new SQLFileSchemaChange("VKitBOMPrice.sql", ChangeType.DCM_ADDVIEW, 617),
            new SQLFileSchemaChange("VItemPriceWithBOM.sql", ChangeType.DCM_ADDVIEW, 618),
            new SQLFileSchemaChange("VBinPrice.sql", ChangeType.DCM_ADDVIEW, 619),
			new SQLFileSchemaChange("VAsmblyTfrAdjPrices.sql", ChangeType.DCM_ADDVIEW, 620),
			new SQLFileSchemaChange("VAsmblyTfrAdjPricesByBin.sql", ChangeType.DCM_ADDVIEW, 621),
            new SQLFileSchemaChange("VRFIDStatus2.sql", ChangeType.DCM_ADDVIEW, 622),
			new EnableAuditSchemaChange("Kit", ChangeType.DCM_ENABLEAUDIT, 623),
			


            //schema changes for release 700
            new SchemaChange("Employee", "WindowsUserName", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 64, FIRST_GEN2_REVISION),
            //schema changes for release 701
            new SchemaChange("ASN", "ShipmentNumber", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbLong, 0, FIRST_GEN2_REVISION+1),
            new SchemaChange("Database Utilities", "RFID Definitions (View)", ChangeType.DCM_ADDACCESS, DataTypeEnum.dbNone, 0, FIRST_GEN2_REVISION+2, "Database Utilities", "RFID Definitions", null),
            new SchemaChange("ASNDetail", "ShipmentNumber", ChangeType.DCM_ADDFIELD,  DataTypeEnum.dbLong, 0, FIRST_GEN2_REVISION+3),
            //release 704
            new SchemaChange("ASN", "PackingListNumber", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbLong, 0, FIRST_GEN2_REVISION+4),
            //release 705
            new SchemaChange("Start Page", "", ChangeType.DCM_ADDREPORTSECTION, DataTypeEnum.dbNone, (int)Report.RPT_Start_Page, FIRST_GEN2_REVISION+5),
            //release 706
            new ExecuteFunctionSchemaChange( new SchemaChangeExecute(CustomChanges.CorrectLegacyUpdateRevision), "CorrectLegacyUpdateRevision", ChangeType.DCM_EXECFUNCTION, FIRST_GEN2_REVISION+6),
            //release 707
            new SchemaChange("Employee", "EmployeeSiteID", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 12, FIRST_GEN2_REVISION+7),
            new SchemaChange("User1", "UserSiteID", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 12, FIRST_GEN2_REVISION+7),
            new SchemaChange("User2", "UserSiteID", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 12, FIRST_GEN2_REVISION+7),
            new SchemaChange("User3", "UserSiteID", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 12, FIRST_GEN2_REVISION+7),
            new SchemaChange("User4", "UserSiteID", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 12, FIRST_GEN2_REVISION+7),
            new SchemaChange("User5", "UserSiteID", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 12, FIRST_GEN2_REVISION+7),
            new SchemaChange("User6", "UserSiteID", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 12, FIRST_GEN2_REVISION+7),
            //release 708
            new SchemaChange("Station", "UnitWeight", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbDouble, 0, FIRST_GEN2_REVISION+8),
            new SchemaChange("RFIDLastSeenHistory", "RFIDDateFirstSeen", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbDate, 0, FIRST_GEN2_REVISION+8),
            //release 709
            new SQLFileSchemaChange("VAltVendorWithBlanketPO.sql", ChangeType.DCM_ADDVIEW, FIRST_GEN2_REVISION+9),
            //release 710
            new SQLFileSchemaChange("VPendingWithAltVendor.sql", ChangeType.DCM_ADDVIEW, FIRST_GEN2_REVISION+10),
            //release 711
            new SQLFileSchemaChange("VItemWithRelatedCribBin.sql", ChangeType.DCM_ADDVIEW, FIRST_GEN2_REVISION+11),
            //release 712
            new SchemaChange("Vendor", "OverrideRptRexPO", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 30, FIRST_GEN2_REVISION+12),
            new AddReportSchemaChange((int)Report.RPT_Batch_Log, "Export Transactions (Csv)","Transactions.Rex",FIRST_GEN2_REVISION+13 ),
            new AddReportSchemaChange((int)Report.RPT_Batch_Log, "Export P21","P21.Rex",FIRST_GEN2_REVISION+13 ),
            new AddReportSchemaChange((int)Report.RPT_PO_Receipt, "Export Receipts (Csv)","POReceipts.Rex",FIRST_GEN2_REVISION+13 ),
            new AddReportSchemaChange((int)Report.RPT_Purchase_Order, "Export PO (Csv)","POFull.Rex",FIRST_GEN2_REVISION+13 ),
            //release 714
            new ExecuteFunctionSchemaChange(new SchemaChangeExecute(CustomChanges.AddReportScheduleInterval), "", ChangeType.DCM_EXECFUNCTION, FIRST_GEN2_REVISION+14 ){FieldSize=15, Table = "Hourly" ,RefName1="Add 'Hourly' report schedule interval"},
            //release 716
            new SQLFileSchemaChange("VCribRelatedItemSummary.sql", ChangeType.DCM_ADDVIEW, 716),
            
            //release 717
            new EnableAuditSchemaChange("RFID", ChangeType.DCM_ENABLEAUDIT, 717),
			new SchemaChange("CRIBTYPE", "CribMaster AccuPort", ChangeType.DCM_ADDSTATUS, DataTypeEnum.dbNone, 6, 718, "CRIBTYPE", "DESCRIPTION" ), 
			new SchemaChange("CRIBTYPE", "CribMaster AccuCab", ChangeType.DCM_ADDSTATUS, DataTypeEnum.dbNone, 7, 718, "CRIBTYPE", "DESCRIPTION" ), 
			new SchemaChange("CRIBTYPE", "CribMaster AccuDrawer", ChangeType.DCM_ADDSTATUS, DataTypeEnum.dbNone, 8, 718, "CRIBTYPE", "DESCRIPTION" ), 
			new SchemaChange("CRIBTYPE", "CribMaster MultiStore", ChangeType.DCM_ADDSTATUS, DataTypeEnum.dbNone, 9, 718, "CRIBTYPE", "DESCRIPTION" ), 
			new SchemaChange("CRIBTYPE", "CribMaster ProStock", ChangeType.DCM_ADDSTATUS, DataTypeEnum.dbNone, 10, 718, "CRIBTYPE", "DESCRIPTION" ), 
			new SchemaChange("CRIBTYPE", "CribMaster Weigh Station", ChangeType.DCM_ADDSTATUS, DataTypeEnum.dbNone, 11, 718, "CRIBTYPE", "DESCRIPTION" ), 
			new SchemaChange("CRIBTYPE", "CribMaster MultiLock", ChangeType.DCM_ADDSTATUS, DataTypeEnum.dbNone, 12, 718, "CRIBTYPE", "DESCRIPTION" ), 

			new EnableAuditSchemaChange("Vendor", ChangeType.DCM_ENABLEAUDIT, 719),
			
			new SchemaChange("DeviceRouting", "DeviceCrib", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbLong, 0, FIRST_GEN2_REVISION+20),
            new SQLFileSchemaChange("cDeviceSettings.sql", ChangeType.DCM_EXECFILE, FIRST_GEN2_REVISION+21),
             new SchemaChange("STATION", "ConsignedQuantity", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbLong, 0, FIRST_GEN2_REVISION+22),
			new SchemaChange("STATION", "ConsignedPrice", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbDouble, 0, FIRST_GEN2_REVISION+23),
			new SchemaChange("STATION", "BurnQuantity", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbLong, 0, FIRST_GEN2_REVISION+24),
			new SchemaChange("STATION", "ConsignmentOption", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbByte, 0, FIRST_GEN2_REVISION+25),

			new ChangeFieldSizeSchemaChange("EMPLOYEE","EmployeePassword", 32 , FIRST_GEN2_REVISION+26),
			new SQLFileSchemaChange("VPendingWithAltVendor.sql", ChangeType.DCM_ADDVIEW, FIRST_GEN2_REVISION+27),

			new ChangeFieldSizeSchemaChange("BinLabel", "CribBin", 30, FIRST_GEN2_REVISION+30),
			//release 731
			new ExecuteFunctionSchemaChange(new SchemaChangeExecute(CustomChanges.CleanRecoveryBillingChanges),"", ChangeType.DCM_EXECFUNCTION, FIRST_GEN2_REVISION+31), 
			new SystemValueSchemaChange( "Recovery Bill Status", ChangeType.DCM_CHGFIELDSIZE|ChangeType.DCM_REMOVEINDEXES|ChangeType.DCF_RESET, 0, SystemValueType.RecoveryBillStatus, FIRST_GEN2_REVISION+31 ), 
			new SystemValueSchemaChange( "Open", ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.RecoveryBillStatus, 0, FIRST_GEN2_REVISION+31 ),
			new SystemValueSchemaChange( "Review", ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.RecoveryBillStatus, 1, FIRST_GEN2_REVISION+31 ), 
			new SystemValueSchemaChange( "Approved", ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.RecoveryBillStatus, 2, FIRST_GEN2_REVISION+31 ),
			new SystemValueSchemaChange( "Rejected", ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.RecoveryBillStatus, 3, FIRST_GEN2_REVISION+31 ), 
			new SystemValueSchemaChange( "Closed", ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.RecoveryBillStatus, 4, FIRST_GEN2_REVISION+31 ), 
			new SQLFileSchemaChange( "VRecoveryBillStatus.sql", ChangeType.DCM_ADDVIEW, FIRST_GEN2_REVISION+31 ),

			new SchemaChange( "Recovery Bill",  "Add", ChangeType.DCM_ADDACCESS, DataTypeEnum.dbNone, 0, FIRST_GEN2_REVISION+32 ),
			new SchemaChange( "Recovery Bill",  "Edit", ChangeType.DCM_ADDACCESS, DataTypeEnum.dbNone, 0, FIRST_GEN2_REVISION+32 ),
			new SchemaChange( "Recovery Bill",  "Delete", ChangeType.DCM_ADDACCESS, DataTypeEnum.dbNone, 0, FIRST_GEN2_REVISION+32 ),
			new SchemaChange( "Recovery Bill",  "View", ChangeType.DCM_ADDACCESS, DataTypeEnum.dbNone, 0, FIRST_GEN2_REVISION+32 ),
			new SchemaChange( "Recovery Bill",  "Approve", ChangeType.DCM_ADDACCESS, DataTypeEnum.dbNone, 0, FIRST_GEN2_REVISION+32 ),
			new SchemaChange( "Recovery Bill",  "Close", ChangeType.DCM_ADDACCESS, DataTypeEnum.dbNone, 0, FIRST_GEN2_REVISION+32 ),
			
			new SchemaChange("SiteProfile", "RecoveryVendorNumber", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 12, FIRST_GEN2_REVISION+33 ), 
			new SchemaChange("SiteProfile", "NextRecoveryBillNumber", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 12, FIRST_GEN2_REVISION+34 ), 
			new AddTransTypeSchemaChange("TOBRN", "Change to Burn Quantity",  FIRST_GEN2_REVISION+35 ), 

			new SQLFileSchemaChange("cRecoveryBill.sql", ChangeType.DCM_ADDSYSTEMVALUE, FIRST_GEN2_REVISION+36 ), 
			new SQLFileSchemaChange("cRecoveryBillDetail.sql", ChangeType.DCM_ADDSYSTEMVALUE, FIRST_GEN2_REVISION+37 ),

             new AddReportSchemaChange((int)Report.RPT_Inventory_Report,"Recovery Bill","Recovery Bill.rpt",FIRST_GEN2_REVISION+38 ),
             new AddReportSchemaChange((int)Report.RPT_Inventory_Report,"Recovery Bill Detail","Recovery Bill Detail.rpt",FIRST_GEN2_REVISION+38 ),

			 new SchemaChange("SiteProfile", "SiteOvrAutoPurchaseDays", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbLong, 0, 739 ), 
			 new SchemaChange("RecoveryBill", "RecBillDateOption", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbByte, 0, 740 ), 
			 new SchemaChange("BlanketPO", "BlanketPOSiteID", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 12, 741),

			 new SchemaChange("SiteProfile", "SitePOApprovalOption", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbByte, 0, 742 ), 
             new SchemaChange("ReportSection", "ReportSectionSchemaId", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbByte, 0, 743 ), 
			 new SchemaChange("SiteProfile", "SitePOApproverID", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 12, 744, "EMPLOYEE", "ID" ), 
			 new SchemaChange("SiteProfile", "SitePOEMailAddress", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 255, 745 ), 
			
             new SQLFileSchemaChange("uReportsSection92.sql", ChangeType.DCM_EXECFILE, 746), 

			 new AddReportSchemaChange((int)Report.RPT_Inventory_Report, "RFID Items Out","RFIDItemsOut.rpt", FIRST_GEN2_REVISION+47 ), 
			 new AddReportSchemaChange((int)Report.RPT_Inventory_Report, "RFID Items Out Landscape","RFIDItemsOut Wide.rpt", FIRST_GEN2_REVISION+48 ), 
			 new AddReportSchemaChange((int)Report.RPT_Inventory_Report, "RFID List","RFIDList.rpt", FIRST_GEN2_REVISION+49 ), 
			 new AddReportSchemaChange((int)Report.RPT_Inventory_Report, "Last Point Read By SerialID","LPRbySerialID.rpt", FIRST_GEN2_REVISION+50 ), 
			 new AddReportSchemaChange((int)Report.RPT_Inventory_Report, "Last Point Read By Station","LPRbyStation.rpt", FIRST_GEN2_REVISION+51 ), 

			 new SchemaChange("Misc", "ATR Options", ChangeType.DCM_ADDACCESS, DataTypeEnum.dbNone, 0, FIRST_GEN2_REVISION+52 ), 
			 new SchemaChange("SiteProfile", "SiteWebLicenseCount", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbLong, 0, 753 ),

            new ExecuteFunctionSchemaChange(new SchemaChangeExecute(CustomChanges.AddWebLicenseType), "", ChangeType.DCM_EXECFUNCTION, FIRST_GEN2_REVISION+54 ),
            new SchemaChange("License", "LicenseSiteID", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 12, FIRST_GEN2_REVISION+55),

			new SchemaChange("NETSTATX", "LastSyncDate", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbDate, 0, FIRST_GEN2_REVISION+56),
            new SchemaChange("NETSTATX", "ClientVersion", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 30, FIRST_GEN2_REVISION+57),
            
			new SchemaChange("PendingOrder", "ReqDetNo", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbLong, 0, FIRST_GEN2_REVISION+58),
			new SchemaChange("PODETAIL", "ReqDetNo", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbLong, 0, FIRST_GEN2_REVISION+59),
			new SQLFileSchemaChange("cRequest.sql", ChangeType.DCM_ADDSYSTEMVALUE, FIRST_GEN2_REVISION+60 ),
			new SQLFileSchemaChange("cRequestDetail.sql", ChangeType.DCM_ADDSYSTEMVALUE, FIRST_GEN2_REVISION+61 ),
			new SQLFileSchemaChange("cRequestStatusHistory.sql", ChangeType.DCM_ADDSYSTEMVALUE, FIRST_GEN2_REVISION+62 ),
			new SQLFileSchemaChange("cRequestRemarkHistory.sql", ChangeType.DCM_ADDSYSTEMVALUE, FIRST_GEN2_REVISION+63 ),

			new SystemValueSchemaChange("Request Status",     ChangeType.DCM_CHGFIELDSIZE|ChangeType.DCM_REMOVEINDEXES|ChangeType.DCF_RESET, 0, SystemValueType.RequestStatus, FIRST_GEN2_REVISION+64),
			new SystemValueSchemaChange("New",                ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.RequestStatus, 0, FIRST_GEN2_REVISION+64),
			new SystemValueSchemaChange("Researching",        ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.RequestStatus, 1, FIRST_GEN2_REVISION+64),
			new SystemValueSchemaChange("Clarification",      ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.RequestStatus, 2, FIRST_GEN2_REVISION+64),
			new SystemValueSchemaChange("Partially Released", ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.RequestStatus, 3, FIRST_GEN2_REVISION+64),
			new SystemValueSchemaChange("Released",           ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.RequestStatus, 4, FIRST_GEN2_REVISION+64),
			new SystemValueSchemaChange("Rejected",           ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.RequestStatus, 5, FIRST_GEN2_REVISION+64),
			new SystemValueSchemaChange("Closed",             ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.RequestStatus, 6, FIRST_GEN2_REVISION+64),
			new SQLFileSchemaChange("VRequestStatus.sql",     ChangeType.DCM_ADDVIEW,FIRST_GEN2_REVISION+64 ),

			//release 766
			new SchemaChange("Purchasing",  "Research Requests", ChangeType.DCM_ADDACCESS, DataTypeEnum.dbNone, 0, FIRST_GEN2_REVISION+66  ),
			new SchemaChange("Purchasing",  "Approve Requests", ChangeType.DCM_ADDACCESS, DataTypeEnum.dbNone, 0, FIRST_GEN2_REVISION+66  ),

			//release 767-773
			new SchemaChange("Employee", "EmployeeLocalID", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText,12, FIRST_GEN2_REVISION+67, "Employee", "ID"),
			new SchemaChange("User1", "UserLocalID", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 12, FIRST_GEN2_REVISION+68, "User1", "ID"),
			new SchemaChange("User2", "UserLocalID", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 12, FIRST_GEN2_REVISION+69, "User2", "ID"),
			new SchemaChange("User3", "UserLocalID", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 12, FIRST_GEN2_REVISION+70, "User3", "ID"),
			new SchemaChange("User4", "UserLocalID", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 12, FIRST_GEN2_REVISION+71, "User4", "ID"),
			new SchemaChange("User5", "UserLocalID", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 12, FIRST_GEN2_REVISION+72, "User5", "ID"),
			new SchemaChange("User6", "UserLocalID", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 12, FIRST_GEN2_REVISION+73, "User6", "ID"),

			new SchemaChange("SiteProfile", "SitePrefix", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 3, FIRST_GEN2_REVISION+74 ), //Release #: 774
			new SchemaChange("RFID", "ParentRFIDNo", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbLong, 0, FIRST_GEN2_REVISION+75), //Release #: 775
			new SQLFileSchemaChange("VPendingWithAltVendor2.sql", ChangeType.DCM_ADDVIEW, FIRST_GEN2_REVISION+76), //Release #: 776
			new SchemaChange("SiteProfile", "SiteGroupID", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 12, FIRST_GEN2_REVISION+77 ), //Release #: 777
			new SQLFileSchemaChange("VRFIDStatus3.sql", ChangeType.DCM_ADDVIEW, FIRST_GEN2_REVISION+78), //Release #: 778

			new AddReportSchemaChange((int)Report.RPT_Labels_Bin_Label, "DataMax 3x1 CribBin Bar Code","DataMax 3x1 CribBin Bar Code.rpt" ,FIRST_GEN2_REVISION+79 ), 
			new AddReportSchemaChange((int)Report.RPT_Labels_Bin_Label, "DataMax 3x1 Item Bar Code","DataMax 3x1 Item Bar Code.rpt" ,FIRST_GEN2_REVISION+80 ), 
			new AddReportSchemaChange((int)Report.RPT_Bin_Labels, "Label DataMax 3x1 CribBin Bar Code","Label DataMax 3x1 CribBin Bar Code.rpt" ,FIRST_GEN2_REVISION+81 ), 
			new AddReportSchemaChange((int)Report.RPT_Bin_Labels, "Label DataMax 3x1 Item Bar Code","Label DataMax 3x1 Item Bar Code.rpt" ,FIRST_GEN2_REVISION+82 ), 

			new SchemaChange("Request Detail", "", ChangeType.DCM_ADDREPORTSECTION, DataTypeEnum.dbNone, (int)Report.RPT_Request_Detail, FIRST_GEN2_REVISION + 83 ), 
			new AddReportSchemaChange((int)Report.RPT_Request_Detail, "Request Detail", "Request Detail.rpt", FIRST_GEN2_REVISION + 84),
			new SchemaChange("RequestDetail", "ReqDetStatusDate", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbDate, 0, FIRST_GEN2_REVISION+85),

			new SQLFileSchemaChange("cReqDetReasonCode.sql", ChangeType.DCM_ADDSYSTEMVALUE, FIRST_GEN2_REVISION+88),
            new SchemaChange("RequestDetail", "ReqDetReasonCode", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 4, FIRST_GEN2_REVISION+89),
			new AddReportSchemaChange((int)Report.RPT_Labels_Bin_Label, "Bin Item Bar Code Listing", "Bin Item Bar.rpt", FIRST_GEN2_REVISION+90, true),
			/*Site Profile*/new SchemaChange("SiteProfile", "SiteInactive", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbBoolean, 0, FIRST_GEN2_REVISION+94 ),
			/*Request Detail*/new SchemaChange("RequestDetail", "ReqDetOrderType", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbByte, 0, FIRST_GEN2_REVISION+95 ),


            new SystemValueSchemaChange("Request Detail Status",     ChangeType.DCM_CHGFIELDSIZE|ChangeType.DCM_REMOVEINDEXES|ChangeType.DCF_RESET, 0, SystemValueType.RequestDetailStatus, FIRST_GEN2_REVISION+96),
			new SystemValueSchemaChange("Pending",                ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.RequestDetailStatus, 0, FIRST_GEN2_REVISION+96),
			new SystemValueSchemaChange("Rejected",                ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.RequestDetailStatus, 1, FIRST_GEN2_REVISION+96),
			new SystemValueSchemaChange("Deferred",        ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.RequestDetailStatus, 2, FIRST_GEN2_REVISION+96),
			new SystemValueSchemaChange("Released",      ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.RequestDetailStatus, 3, FIRST_GEN2_REVISION+96),
			new SystemValueSchemaChange("Cancelled",           ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.RequestDetailStatus, 4, FIRST_GEN2_REVISION+96),
			new SystemValueSchemaChange("Ordered",           ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.RequestDetailStatus, 5, FIRST_GEN2_REVISION+96),
			new SystemValueSchemaChange("Received",             ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.RequestDetailStatus, 6, FIRST_GEN2_REVISION+96),
			new SystemValueSchemaChange("Closed",             ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.RequestDetailStatus, 7, FIRST_GEN2_REVISION+96),
			new SQLFileSchemaChange("VRequestDetailStatus.sql",     ChangeType.DCM_ADDVIEW,FIRST_GEN2_REVISION+96 ),

			new AddReportSchemaChange((int)Report.RPT_Request_Detail, "Request", "Request.rpt", FIRST_GEN2_REVISION + 97),

			new SystemValueSchemaChange("Partially Received",     ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.RequestDetailStatus, 8, FIRST_GEN2_REVISION+98),
			new SystemValueSchemaChange("Unknown",     ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.RequestDetailStatus, 9, FIRST_GEN2_REVISION+98),

			new EnableAuditSchemaChange("Request", ChangeType.DCM_ENABLEAUDIT, FIRST_GEN2_REVISION+99, SchemaCategory.Base, EnableAuditSchemaChange.ChangeOption.Fields),
			new EnableAuditSchemaChange("RequestDetail", ChangeType.DCM_ENABLEAUDIT, FIRST_GEN2_REVISION+100, SchemaCategory.Base, EnableAuditSchemaChange.ChangeOption.Fields),


			new SchemaChange("RFID", "OverrideCrib", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbInteger, 0, FIRST_GEN2_REVISION + 101),
			new SQLFileSchemaChange("VRFIDStatus4.sql",     ChangeType.DCM_ADDVIEW,FIRST_GEN2_REVISION + 102 ),
			new SchemaChange("Reports", "Request",  ChangeType.DCM_ADDACCESS, DataTypeEnum.dbNone, 0, FIRST_GEN2_REVISION + 103),
			new ExecuteFunctionSchemaChange(new SchemaChangeExecute(CustomChanges.AddReportScheduleInterval), "", ChangeType.DCM_EXECFUNCTION, FIRST_GEN2_REVISION + 104 ){FieldSize=16, Table = "Plus 5 Mins" ,RefName1="Add 'Plus 5 Mins' report schedule interval"},
			new ExecuteFunctionSchemaChange(new SchemaChangeExecute(CustomChanges.AddReportScheduleInterval), "", ChangeType.DCM_EXECFUNCTION, FIRST_GEN2_REVISION + 104 ){FieldSize=17, Table = "Plus 10 Mins" ,RefName1="Add 'Plus 10 Mins' report schedule interval"},

			new SchemaChange("Employee", "DefaultLocale", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, FIRST_GEN2_REVISION + 105),
			new SchemaChange("Camera", "UserName", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, FIRST_GEN2_REVISION + 106),
			new SchemaChange("Camera", "ImageURL", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 255, FIRST_GEN2_REVISION + 107),
			
			new SchemaChange("Camera", "Crib", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbInteger, 0, FIRST_GEN2_REVISION +108),
			new ChangeFieldSizeSchemaChange("Camera","Password", 30, FIRST_GEN2_REVISION + 108),

			new SchemaChange("Request", "ReqAllowChangeOption", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbByte, 0, FIRST_GEN2_REVISION + 109),

			new SchemaChange("SiteProfile", "SiteDefaultLocale", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, FIRST_GEN2_REVISION + 110),

			new SchemaChange("Station", "UnitWeightQuantity", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbInteger, 0, FIRST_GEN2_REVISION + 111),
			new SchemaChange("Station", "ScaleCapacity", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbInteger, 0, FIRST_GEN2_REVISION + 111),
            
			new SchemaChange("ItemLimit", "ItemLimitOption", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbByte, 0, FIRST_GEN2_REVISION + 112),

			new SchemaChange("Misc", "RFID Assignments", ChangeType.DCM_ADDACCESS, DataTypeEnum.dbNone, 0, FIRST_GEN2_REVISION + 113, "Database Utilities", "RFID Definitions"),

			new SchemaChange("SiteProfile", "SiteTimeZoneID", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 32, FIRST_GEN2_REVISION + 114),

			new SchemaChange("SiteProfile", "SiteCribAccessOption", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbByte, 50, LAST_96_REVISION),

			new SchemaChange("SiteProfile", "ParentSiteID", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 12, FIRST_GEN2_REVISION + 116),

			new SchemaChange("SiteProfile", "SiteOvrBroadcastMsg", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 255, FIRST_GEN2_REVISION + 117),

			new SchemaChange("License", "LicenseEmployeeID", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 12, FIRST_GEN2_REVISION + 118),

			new SchemaChange("RFID", "TID", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 32, FIRST_GEN2_REVISION + 119),

			new SQLFileSchemaChange("cBarCodeMapping.sql", ChangeType.DCM_ADDSYSTEMVALUE, FIRST_GEN2_REVISION + 120 ),
			
			new SchemaChange("Reports", "ReportSiteOption", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbByte, 0, FIRST_GEN2_REVISION + 121 ), 

            new SQLFileSchemaChange("cReportSite.sql", ChangeType.DCM_ADDSYSTEMVALUE, FIRST_GEN2_REVISION + 121 ),
			
			new SQLFileSchemaChange("cCheckListHistory.sql", ChangeType.DCM_ADDSYSTEMVALUE, FIRST_GEN2_REVISION + 122 ),

			new SchemaChange("Employee", "VendorNumber", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 12, FIRST_GEN2_REVISION + 123),

			new SQLFileSchemaChange("cUserOverride.sql", ChangeType.DCM_ADDSYSTEMVALUE, FIRST_GEN2_REVISION + 124 ),

			new SchemaChange("DataDictionary", "Category", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 50, FIRST_GEN2_REVISION + 125 ),
			new SchemaChange("UPDATE DATADICTIONARY SET CATEGORY='General'", "", ChangeType.DCM_EXECSQL, DataTypeEnum.dbNone, 0, FIRST_GEN2_REVISION + 126 ),

			new SQLFileSchemaChange("cSettingsTemplate.sql", ChangeType.DCM_ADDSYSTEMVALUE, FIRST_GEN2_REVISION + 127 ),
			new SQLFileSchemaChange("cATRSettings.sql", ChangeType.DCM_ADDSYSTEMVALUE, FIRST_GEN2_REVISION + 128 ),
			
			new SchemaChange("SiteProfile", "SiteUserOverrideNo", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbLong, 0, FIRST_GEN2_REVISION + 129 ),
			new SchemaChange("Crib", "CribUserOverrideNo", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbLong, 0, FIRST_GEN2_REVISION + 130),

			new SchemaChange("SiteProfile", "SiteSettingsTemplateNo", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbLong, 0, FIRST_GEN2_REVISION + 131),
			new SchemaChange("Crib", "CribSettingsTemplateNo", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbLong, 0, FIRST_GEN2_REVISION + 132),

			new SchemaChange("EmployeeCrib", "CribAccessOption", ChangeType.DCM_ADDFIELD | ChangeType.DCF_DEFAULTVALUE, DataTypeEnum.dbByte, 1, FIRST_GEN2_REVISION + 133),

			new SchemaChange("Crib", "DeviceCrib", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbLong, 0, FIRST_GEN2_REVISION + 134 ),

			new SQLFileSchemaChange("uBatchLogDeviceID.sql", ChangeType.DCM_EXECFILE, FIRST_GEN2_REVISION + 135 ),

            new SQLFileSchemaChange("cEmployeeSite.sql", ChangeType.DCM_ADDSYSTEMVALUE, FIRST_GEN2_REVISION + 136),

			new SchemaChange("Crib", "CribBillingOption", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbByte, 0, FIRST_GEN2_REVISION + 138),

			new SchemaChange("Station", "StationBillingOption", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbByte, 0, FIRST_GEN2_REVISION + 138 ),

			new SchemaChange("TransDetail", "ConfirmationNumber", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 50, FIRST_GEN2_REVISION + 138 ),

            new SetFieldNullabilitySchemaChange("Request", "ReqApproverID", DataTypeEnum.dbText, true, FIRST_GEN2_REVISION + 139 ),

			new SchemaChange("Station", "AvgBinQuantity", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbDecimal, 0, FIRST_GEN2_REVISION + 140 ),

			new SystemValueSchemaChange( "Crib Statistics Type", ChangeType.DCM_ADDSYSTEMVALUE, 0, SystemValueType.CribStatisticsType, FIRST_GEN2_REVISION + 141 ), 
			new SystemValueSchemaChange( "Weekly Total Value (Crib)", ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.CribStatisticsType, 1, FIRST_GEN2_REVISION + 141 ), 
			new SystemValueSchemaChange( "Weekly Dead Stock (Crib)", ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.CribStatisticsType, 2, FIRST_GEN2_REVISION + 141 ), 
			new SystemValueSchemaChange( "Weekly Over Stock (Crib)", ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.CribStatisticsType, 3, FIRST_GEN2_REVISION + 141 ), 
			new SystemValueSchemaChange( "Weekly Average Quantity (Bin)", ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.CribStatisticsType, 4, FIRST_GEN2_REVISION + 141 ), 
			new SystemValueSchemaChange( "Monthly Total Value (Crib)", ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.CribStatisticsType, 11, FIRST_GEN2_REVISION + 141 ), 
			new SystemValueSchemaChange( "Monthly Dead Stock (Crib)", ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.CribStatisticsType, 12, FIRST_GEN2_REVISION + 141 ), 
			new SystemValueSchemaChange( "Monthly Over Stock (Crib)", ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.CribStatisticsType, 13, FIRST_GEN2_REVISION + 141 ), 
			new SystemValueSchemaChange( "Monthly Average Quantity (Bin)", ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.CribStatisticsType, 14, FIRST_GEN2_REVISION + 141 ), 
			new SQLFileSchemaChange("VStatisticsType.sql", ChangeType.DCM_ADDVIEW, FIRST_GEN2_REVISION + 141),

			new SchemaChange("CribStatistics", "CribBin", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 12, FIRST_GEN2_REVISION + 142, "STATION", "CribBin" ), 
			new ExecuteFunctionSchemaChange( new SchemaChangeExecute(CustomChanges.RenameCMServerLicenseType), "", ChangeType.DCM_EXECFUNCTION, FIRST_GEN2_REVISION + 143){RefName1="Rename license type from 'CM Server' to 'CM Agent'"},
			
			new SchemaChange("Reports", "ReportInactive", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbBoolean, 0, FIRST_GEN2_REVISION + 144),
			
			new SchemaChange("SiteProfile", "SiteSalesTaxPercent", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbDecimal, 0, FIRST_GEN2_REVISION + 145 ),

			new SchemaChange("PendingOrder", "PendingOrderDate", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbDate, 0, FIRST_GEN2_REVISION + 146 ),
			new SQLFileSchemaChange("VPendingWithAltVendor3.sql", ChangeType.DCM_ADDVIEW, FIRST_GEN2_REVISION + 147),

			new SchemaChange("SiteProfile", "BarCodeMappingOption", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbByte, 0, FIRST_GEN2_REVISION + 148),

			new SchemaChange("CribStatistics", "ItemNumber", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 12, FIRST_GEN2_REVISION + 149, "INVENTRY", "ItemNumber" ), 

			new ExecuteFunctionSchemaChange( new SchemaChangeExecute(CustomChanges.InstallVEmployeePermissions), "", ChangeType.DCM_EXECFUNCTION, FIRST_GEN2_REVISION + 150){RefName1="Add database view VEmployeePermissions"},
			new ExecuteFunctionSchemaChange( new SchemaChangeExecute(CustomChanges.RemoveDuplicateFunctionNames), "", ChangeType.DCM_EXECFUNCTION, FIRST_GEN2_REVISION + 151){RefName1="Remove duplicate entries from FUNCTIONNAMES table"},

			new SchemaChange("Employee", "EmployeeAccessLevel", ChangeType.DCM_ADDFIELD | ChangeType.DCF_DEFAULTVALUE, DataTypeEnum.dbByte, 0, FIRST_GEN2_REVISION + 152 ), 
			new SystemValueSchemaChange( "Employee Access Level Type", ChangeType.DCM_ADDSYSTEMVALUE, 0, SystemValueType.EmployeeAccessLevel, FIRST_GEN2_REVISION + 153 ), 
			new SystemValueSchemaChange( "Restricted", ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.EmployeeAccessLevel, 0, FIRST_GEN2_REVISION + 153 ), 
			new SystemValueSchemaChange( "Limited", ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.EmployeeAccessLevel, 1, FIRST_GEN2_REVISION + 153 ), 
			new SystemValueSchemaChange( "General", ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.EmployeeAccessLevel, 2, FIRST_GEN2_REVISION + 153 ), 
			new SystemValueSchemaChange( "Global", ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.EmployeeAccessLevel, 3, FIRST_GEN2_REVISION + 153 ),

			new SchemaChange("Misc", "Data Manager (CMWeb)", ChangeType.DCM_ADDACCESS, DataTypeEnum.dbNone, 0, FIRST_GEN2_REVISION + 154),
			new SchemaChange("TRANS", "LocalTransDate", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbDate, 0, FIRST_GEN2_REVISION + 155),

			new AddTransTypeSchemaChange("STOCK", "Stock items in bin", FIRST_GEN2_REVISION + 156),

			new SchemaChange("ReportSecurity", "ReportSecurityType", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbByte, 0, FIRST_GEN2_REVISION + 157 ), 
			new SchemaChange("ReportSite", "SiteAccessOption", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbByte, 0, FIRST_GEN2_REVISION + 158 ), 

			new SQLFileSchemaChange("cItemLimitGrp.sql", ChangeType.DCM_ADDSYSTEMVALUE, FIRST_GEN2_REVISION + 159 ), 
			new SQLFileSchemaChange("cItemLimitGrpExt.sql", ChangeType.DCM_ADDSYSTEMVALUE, FIRST_GEN2_REVISION + 160 ), 

			new SchemaChange("CraftCode", "CraftCodeSiteID", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 12, FIRST_GEN2_REVISION + 161), 

			new SQLFileSchemaChange("VEmployeeSite.sql", ChangeType.DCM_ADDVIEW, FIRST_GEN2_REVISION + 162),
			new SQLFileSchemaChange("VEmployeeSiteCrib.sql", ChangeType.DCM_ADDVIEW, FIRST_GEN2_REVISION + 163),

			new ExecuteFunctionSchemaChange( new SchemaChangeExecute(CustomChanges.InitializeEmployeeAccessLevel), "", ChangeType.DCM_EXECFUNCTION, FIRST_GEN2_REVISION + 164){RefName1="Initialize employee access level"},
			new ExecuteFunctionSchemaChange( new SchemaChangeExecute(CustomChanges.InitializeParentSiteID), "", ChangeType.DCM_EXECFUNCTION, FIRST_GEN2_REVISION + 165){RefName1="Initialize Parent Site ID"},

			new SQLFileSchemaChange("cSiteInventory.sql", ChangeType.DCM_ADDSYSTEMVALUE, FIRST_GEN2_REVISION + 166 ), 
			
			new ExecuteFunctionSchemaChange( new SchemaChangeExecute(CustomChanges.UpgradePerCribSecurity), "", ChangeType.DCM_EXECFUNCTION, FIRST_GEN2_REVISION + 167){RefName1="Upgrade site access for per crib security (if applicable)"},
			
			new SQLFileSchemaChange("cDashboardSummaryTables.sql", ChangeType.DCM_ADDSYSTEMVALUE, FIRST_GEN2_REVISION + 168 ), 
			new SQLFileSchemaChange("VUsageSum_Crib_Item.sql", ChangeType.DCM_EXECFILE, FIRST_GEN2_REVISION + 170), 
			new SQLFileSchemaChange("VOnHandAvgSum_Item_Crib.sql", ChangeType.DCM_EXECFILE, FIRST_GEN2_REVISION + 171 ), 
			new AddReportSchemaChange((int)Report.RPT_Inventory_Report, "Last 6 Months Turns by Crib", "AddRpts\\Last6MonthsTurns by Crib.rpt", FIRST_GEN2_REVISION + 172, true),
			new AddReportSchemaChange((int)Report.RPT_Inventory_Report, "Last 6 Months Turns by Item", "AddRpts\\Last6MonthsTurns by Item.rpt", FIRST_GEN2_REVISION + 172, true),
			new AddReportSchemaChange((int)Report.RPT_Inventory_Report, "Last Year Turns by Crib", "AddRpts\\LastYearTurns by Crib.rpt", FIRST_GEN2_REVISION + 172, true),
			new AddReportSchemaChange((int)Report.RPT_Inventory_Report, "Last Year Turns by Item", "AddRpts\\LastYearTurns by Item.rpt", FIRST_GEN2_REVISION + 172, true),
			new AddReportSchemaChange((int)Report.RPT_Inventory_Report, "4th Quarter Turns by Crib", "AddRpts\\4th QtrTurns by Crib.rpt", FIRST_GEN2_REVISION + 172, true),
			new AddReportSchemaChange((int)Report.RPT_Inventory_Report, "3rd Quarter Turns by Crib", "AddRpts\\3rd QtrTurns by Crib.rpt", FIRST_GEN2_REVISION + 172, true),
			new AddReportSchemaChange((int)Report.RPT_Inventory_Report, "2nd Quarter Turns by Crib", "AddRpts\\2nd QtrTurns by Crib.rpt", FIRST_GEN2_REVISION + 172, true),
			new AddReportSchemaChange((int)Report.RPT_Inventory_Report, "1st Quarter Turns by Crib", "AddRpts\\1st QtrTurns by Crib.rpt", FIRST_GEN2_REVISION + 172, true),
			new AddReportSchemaChange((int)Report.RPT_Inventory_Report, "Last Month Turns by Crib", "AddRpts\\LastMonthTurns by Crib.rpt", FIRST_GEN2_REVISION + 172, true),
			new AddReportSchemaChange((int)Report.RPT_Inventory_Report, "Last Month Turns by Item", "AddRpts\\LastMonthTurns by Item.rpt", FIRST_GEN2_REVISION + 172, true),
			new SchemaChange("Dashboards", "View",  ChangeType.DCM_ADDACCESS, DataTypeEnum.dbNone, 0, FIRST_GEN2_REVISION + 173),

			new SQLFileSchemaChange("cItemLimitGrpLimit.sql", ChangeType.DCM_ADDSYSTEMVALUE, FIRST_GEN2_REVISION + 174), 
			new SQLFileSchemaChange("VTransExceededLimit.sql", ChangeType.DCM_ADDVIEW, FIRST_GEN2_REVISION + 175),
			new AddReportSchemaChange((int)Report.RPT_Batch_Log, "Transactions Exceeding Item Limits","ItemLimitsExceeded.rpt", FIRST_GEN2_REVISION + 175 ), 
			new AddReportSchemaChange((int)Report.RPT_Inventory_Report, "Transactions Exceeding Item Limits", "AddRpts\\ItemLimitOverrides.rpt", FIRST_GEN2_REVISION + 175),

			new SQLFileSchemaChange("cTransReceipt.sql", ChangeType.DCM_ADDSYSTEMVALUE, FIRST_GEN2_REVISION + 176 ),
			new AddReportSchemaChange((int)Report.RPT_Batch_Log,"Credit Card Transaction Receipt","TransCreditReceipt.rpt", FIRST_GEN2_REVISION + 177 ), 
			new SchemaChange("TransReceipt", "CardNumber", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 30, FIRST_GEN2_REVISION + 178),
			new SchemaChange("TransReceipt", "CardType", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, FIRST_GEN2_REVISION + 179),
			new SchemaChange("TransReceipt", "OrderID", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 50, FIRST_GEN2_REVISION + 180),
			new SchemaChange("TransReceipt", "AuthorizationType", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, FIRST_GEN2_REVISION + 181),
			new SchemaChange("TransReceipt", "Tax1Label", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, FIRST_GEN2_REVISION + 182),
			new SchemaChange("TransReceipt", "Tax2Label", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, FIRST_GEN2_REVISION + 183),
			new SchemaChange("TransReceipt", "Tax3Label", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, FIRST_GEN2_REVISION + 184),

			new SchemaChange("SecAuditHistory", "SiteID", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 12, FIRST_GEN2_REVISION + 185 ),
			new SystemValueSchemaChange( "Add Crib Access",     ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.SecAuditAction, 9, FIRST_GEN2_REVISION + 186),
			new SystemValueSchemaChange( "Remove Crib Access",     ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.SecAuditAction, 10, FIRST_GEN2_REVISION + 186),
			new SystemValueSchemaChange( "Add Site Access",     ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.SecAuditAction, 11, FIRST_GEN2_REVISION + 186),
			new SystemValueSchemaChange( "Remove Site Access",     ChangeType.DCM_ADDSYSTEMVALUE, SystemValueType.SecAuditAction, 12, FIRST_GEN2_REVISION + 186),
			new SQLFileSchemaChange("VSecAuditHistory2.sql", ChangeType.DCM_ADDVIEW, FIRST_GEN2_REVISION + 187),

			new SchemaChange("SiteProfile", "DefaultTheme", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 100, FIRST_GEN2_REVISION + 188),

			new SchemaChange("XTransDay", "User1", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, FIRST_GEN2_REVISION + 189, "TRANS", "User1"),
			new SchemaChange("XTransDay", "User2", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, FIRST_GEN2_REVISION + 189, "TRANS", "User2"),
			new SchemaChange("XTransDay", "User3", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, FIRST_GEN2_REVISION + 189, "TRANS", "User3"),
			new SchemaChange("XTransDay", "User4", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, FIRST_GEN2_REVISION + 189, "TRANS", "User4"),
			new SchemaChange("XTransDay", "User5", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, FIRST_GEN2_REVISION + 189, "TRANS", "User5"),
			new SchemaChange("XTransDay", "User6", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, FIRST_GEN2_REVISION + 189, "TRANS", "User6"),
			new SchemaChange("XTransMonth", "User1", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, FIRST_GEN2_REVISION + 189, "TRANS", "User1"),
			new SchemaChange("XTransMonth", "User2", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, FIRST_GEN2_REVISION + 189, "TRANS", "User2"),
			new SchemaChange("XTransMonth", "User3", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, FIRST_GEN2_REVISION + 189, "TRANS", "User3"),
			new SchemaChange("XTransMonth", "User4", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, FIRST_GEN2_REVISION + 189, "TRANS", "User4"),
			new SchemaChange("XTransMonth", "User5", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, FIRST_GEN2_REVISION + 189, "TRANS", "User5"),
			new SchemaChange("XTransMonth", "User6", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, FIRST_GEN2_REVISION + 189, "TRANS", "User6"),

			new SchemaChange("XEmployeeDay", "User1", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, FIRST_GEN2_REVISION + 190, "TRANS", "User1"),
			new SchemaChange("XEmployeeDay", "User2", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, FIRST_GEN2_REVISION + 190, "TRANS", "User2"),
			new SchemaChange("XEmployeeDay", "User3", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, FIRST_GEN2_REVISION + 190, "TRANS", "User3"),
			new SchemaChange("XEmployeeDay", "User4", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, FIRST_GEN2_REVISION + 190, "TRANS", "User4"),
			new SchemaChange("XEmployeeDay", "User5", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, FIRST_GEN2_REVISION + 190, "TRANS", "User5"),
			new SchemaChange("XEmployeeDay", "User6", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, FIRST_GEN2_REVISION + 190, "TRANS", "User6"),
			new SchemaChange("XEmployeeMonth", "User1", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, FIRST_GEN2_REVISION + 190, "TRANS", "User1"),
			new SchemaChange("XEmployeeMonth", "User2", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, FIRST_GEN2_REVISION + 190, "TRANS", "User2"),
			new SchemaChange("XEmployeeMonth", "User3", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, FIRST_GEN2_REVISION + 190, "TRANS", "User3"),
			new SchemaChange("XEmployeeMonth", "User4", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, FIRST_GEN2_REVISION + 190, "TRANS", "User4"),
			new SchemaChange("XEmployeeMonth", "User5", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, FIRST_GEN2_REVISION + 190, "TRANS", "User5"),
			new SchemaChange("XEmployeeMonth", "User6", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, FIRST_GEN2_REVISION + 190, "TRANS", "User6"),

			new SQLFileSchemaChange("p_GenerateDashboardSummaries.sql", ChangeType.DCM_EXECFILE, FIRST_GEN2_REVISION + 191 ), 

			new SQLFileSchemaChange("VGrpItemLimit.sql", ChangeType.DCM_ADDVIEW, FIRST_GEN2_REVISION + 192),

			new SchemaChange("Crib", "ATRAlertEmailAddress", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 255, FIRST_GEN2_REVISION + 193),

			new SQLFileSchemaChange("VEmployeeSiteCrib2.sql", ChangeType.DCM_ADDVIEW, FIRST_GEN2_REVISION + 194),

			new SchemaChange("DataDictionary", "LookupField", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 50, FIRST_GEN2_REVISION + 195 ),
			new SchemaChange("DataDictionary", "LookupTable", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 50, FIRST_GEN2_REVISION + 196 ),
			new SchemaChange("DataDictionary", "LookupKey", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 50, FIRST_GEN2_REVISION + 196 ),

			new SchemaChange("Transfers",	"DateInitiated", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbDate,0, FIRST_GEN2_REVISION + 197),

			new SchemaChange("RFID", "", ChangeType.DCM_ADDREPORTSECTION, DataTypeEnum.dbNone, (int)Report.RPT_RFID_Activity, FIRST_GEN2_REVISION + 198 ), 

			new SQLFileSchemaChange("VEmployeePermissions2.sql", ChangeType.DCM_ADDVIEW, FIRST_GEN2_REVISION + 199),
			
			new SQLFileSchemaChange("p_GenerateDashboardSummaries_Opt.sql", ChangeType.DCM_EXECFILE, FIRST_GEN2_REVISION + 200 ), 

			//Item Analyzer renamed as Solution Generator
			new SchemaChange("Item Analyzer",  "Manage Opportunities", ChangeType.DCM_ADDACCESS, DataTypeEnum.dbNone, 0, FIRST_GEN2_REVISION + 201 ),
			new SchemaChange("Item Analyzer",  "Manage Item Repository", ChangeType.DCM_ADDACCESS, DataTypeEnum.dbNone, 0, FIRST_GEN2_REVISION + 201 ),
			new SchemaChange("Misc", "Item Analyzer (CMWeb)", ChangeType.DCM_REMOVEACCESS, DataTypeEnum.dbNone, 0, FIRST_GEN2_REVISION + 201 ),
			
			new SQLFileSchemaChange("XTablesCreateIndexes.sql", ChangeType.DCM_EXECFILE, FIRST_GEN2_REVISION + 202 ),
			new SQLFileSchemaChange("xp_GenerateDashboardSummaries.sql", ChangeType.DCM_EXECFILE, FIRST_GEN2_REVISION + 203 ),

			new SchemaChange("Solution Generator",  "", ChangeType.DCM_RENAMEACCESS, DataTypeEnum.dbNone, 0, FIRST_GEN2_REVISION + 204, "Item Analyzer", "" ),
			new SchemaChange("Solution Generator",  "Manage Opportunities", ChangeType.DCM_RENAMEACCESS, DataTypeEnum.dbNone, 0, FIRST_GEN2_REVISION + 204, "Item Analyzer", "Manage Opportunities" ),
			new SchemaChange("Solution Generator",  "Manage Item Repository", ChangeType.DCM_RENAMEACCESS, DataTypeEnum.dbNone, 0, FIRST_GEN2_REVISION + 204, "Item Analyzer", "Manage Item Repository"  ),

			//Dashboards
			new SchemaChange("Dashboards",  "Edit", ChangeType.DCM_ADDACCESS, DataTypeEnum.dbNone, 0, FIRST_GEN2_REVISION + 205 ),
			new SchemaChange("Dashboard", "", ChangeType.DCM_ADDREPORTSECTION, DataTypeEnum.dbNone, (int)Report.RPT_Dashboard, FIRST_GEN2_REVISION + 206 ), 

			//Site Dashboard
			new SchemaChange("SiteProfile", "Latitude", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbDouble, 0, FIRST_GEN2_REVISION + 207 ),
			new SchemaChange("SiteProfile", "Longitude", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbDouble, 0, FIRST_GEN2_REVISION + 207 ),

			//Item Information Analyzer
			new SchemaChange("Dashboards",  "Modify Data Source", ChangeType.DCM_ADDACCESS, DataTypeEnum.dbNone, 0, FIRST_GEN2_REVISION + 208 ),

			//Toolbag Management
			new SQLFileSchemaChange("cToolBag.sql", ChangeType.DCM_EXECFILE, FIRST_GEN2_REVISION + 209 ),
			new SQLFileSchemaChange("cToolBagDetail.sql", ChangeType.DCM_EXECFILE, FIRST_GEN2_REVISION + 209 ),

			new SchemaChange("Misc",  "Toolbag Management", ChangeType.DCM_ADDACCESS, DataTypeEnum.dbNone, 0, FIRST_GEN2_REVISION + 210 ),

			//Keyword Management
			new SchemaChange("Misc",  "Keyword Management", ChangeType.DCM_ADDACCESS, DataTypeEnum.dbNone, 0, FIRST_GEN2_REVISION + 211 ),
			new SQLFileSchemaChange("cKeyword.sql", ChangeType.DCM_EXECFILE, FIRST_GEN2_REVISION + 211 ),
			new SQLFileSchemaChange("cLinkedKeyword.sql", ChangeType.DCM_EXECFILE, FIRST_GEN2_REVISION + 211 ),
			
			//Dashboards APAC
			new SQLFileSchemaChange("xp_GenerateDashboardSummaries_20170419.sql", ChangeType.DCM_EXECFILE, FIRST_GEN2_REVISION + 212 ),

			//Dashboard Templates
			new AddReportSchemaChange((int)Report.RPT_Dashboard, "ATR Status","ATR Status.xml", FIRST_GEN2_REVISION + 213 ), 
			new AddReportSchemaChange((int)Report.RPT_Dashboard, "ATR Status Europe","ATR Status Europe.xml", FIRST_GEN2_REVISION + 213 ), 
			new AddReportSchemaChange((int)Report.RPT_Dashboard, "Inventory Health","Inventory Health.xml", FIRST_GEN2_REVISION + 213 ), 
			new AddReportSchemaChange((int)Report.RPT_Dashboard, "Item Performance","Item Performance.xml", FIRST_GEN2_REVISION + 213 ), 
			new AddReportSchemaChange((int)Report.RPT_Dashboard, "Ordering Trends","Ordering Trends.xml", FIRST_GEN2_REVISION + 213 ), 
			new AddReportSchemaChange((int)Report.RPT_Dashboard, "Performance","Performance.xml", FIRST_GEN2_REVISION + 213 ), 

			new SchemaChange("Crib", "CribStopOrdering", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbBoolean, 0, FIRST_GEN2_REVISION + 214 ),
			
			new SQLFileSchemaChange("cDeviceStatus.sql", ChangeType.DCM_EXECFILE, FIRST_GEN2_REVISION + 215),
			new SchemaChange("DeviceRouting", "Status", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbByte, 0, FIRST_GEN2_REVISION + 215),
			new ExecuteFunctionSchemaChange (new SchemaChangeExecute(CustomChanges.UpdateLPRDeviceRoutingType), "", ChangeType.DCM_EXECFUNCTION, FIRST_GEN2_REVISION + 216 ){RefName1="Update LPR records"},

			new SchemaChange("Reports", "RenderCount", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbInteger, 0, FIRST_GEN2_REVISION + 217),
		};	
        /// <summary>
        /// Pending-database changes, revisions 1 to 12, beginning with the script that creates the
        /// pending database. A database stored at 10 has seven pending entries: the six revision-11
        /// OpportunityItem fields and the revision-12 Notes field.
        /// </summary>
        public static SchemaChange[] PendingSchemaChangeList = {
			new SQLFileSchemaChange("c_CreateCMPendingDB.sql", ChangeType.DCM_EXECFILE, 1),

			//Solution Generator custom fields
			new ExecuteFunctionSchemaChange(new SchemaChangeExecute(CustomChanges.EnableDataManagerFields), "", ChangeType.DCM_EXECFUNCTION, 1 ){RefName1="Add custom fields for Item Size"},
			new SchemaChange("pEmployee", "EmployeeAccessLevel", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 12, 2 ), 

			new SQLFileSchemaChange("cSystemValue.sql", ChangeType.DCM_ADDSYSTEMVALUE, 3 ),

			new SQLFileSchemaChange("cSalesItemStatus.sql", ChangeType.DCM_ADDSYSTEMVALUE, 3 ),
			new SQLFileSchemaChange("cSalesItemDetail.sql", ChangeType.DCM_ADDSYSTEMVALUE, 3 ),
			new SQLFileSchemaChange("cOpportunity.sql", ChangeType.DCM_ADDSYSTEMVALUE, 3 ),
			new SQLFileSchemaChange("cOpportunityItem.sql", ChangeType.DCM_ADDSYSTEMVALUE, 3 ),
			new SQLFileSchemaChange("cOpportunityItemDetail.sql", ChangeType.DCM_ADDSYSTEMVALUE, 3 ),

			//Opportunity
			new ExecuteFunctionSchemaChange( new SchemaChangeExecute(CustomChanges.UpdatepSalesItem), "", ChangeType.DCM_EXECFUNCTION, 3 ){RefName1="Remove unused columns in pSalesItem"},
			new SchemaChange("pSalesItem", "PSBinSize", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, 3 ), 
			new SchemaChange("pSalesItem", "TBCoilSize", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, 3 ), 
			new SchemaChange("pSalesItem", "TBCoilSlot", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, 3 ), 
			new SchemaChange("pSalesItem", "TBAccessories", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, 3 ), 
			new SchemaChange("pSalesItem", "TBType", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbInteger, 0, 3 ), 
			new SchemaChange("pSalesItem", "WSBinSize", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, 3 ), 
			new SchemaChange("pSalesItem", "PLLockerSize", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, 3 ), 
			new SchemaChange("pSalesItem", "PLMaxLockerCapacity", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbInteger, 0, 3 ), 
			new SchemaChange("pSalesItem", "DefaultIssueType", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 12, 3 ), 
			new SchemaChange("pSalesItem", "CustomerItemNumber", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 30, 3 ), 
			new ExecuteFunctionSchemaChange( new SchemaChangeExecute(CustomChanges.AddSolGenUsageTypes), "", ChangeType.DCM_EXECFUNCTION, 3 ){RefName1="Add Usage Types to Solution Generator"},
			new SchemaChange("pSalesItem", "PSPieBin", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbBoolean, 0, 4 ), 

			//Opportunity Item
			new SchemaChange("OpportunityItem", "PLPushover", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbBoolean, 0, 4 ), 
			new SchemaChange("OpportunityItem", "PSPieBin", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbBoolean, 0, 4 ),

			//Opportunity
			new SchemaChange("Opportunity", "SafetyStockLevel",ChangeType.DCM_ADDFIELD, DataTypeEnum.dbByte, 0, 5 ), 
			new ExecuteFunctionSchemaChange( new SchemaChangeExecute(CustomChanges.AddSolGenStockLevelTypes), "", ChangeType.DCM_EXECFUNCTION, 5 ){RefName1="Add Safety Stock Level types to Solution Generator"},
			
			//Opportunity Item
			new SchemaChange("OpportunityItem", "OvrWeeklyReplen", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbInteger, 0, 6 ), 
			new SchemaChange("OpportunityItem", "UsePSLocker", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbBoolean, 0, 6 ), 

			//Opportunity
			new SchemaChange("Opportunity", "MachineType",ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, 7 ), 

			//Opportunity Item
			new SchemaChange("OpportunityItem", "EndUserNumber",ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 30, 8 ), 
			new SchemaChange("OpportunityItem", "PSLockerSizeType",ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 20, 9 ), 
			new SchemaChange("OpportunityItem", "PSNoOfLockers",ChangeType.DCM_ADDFIELD, DataTypeEnum.dbInteger, 0, 9 ), 
			new SchemaChange("OpportunityItem", "TBRiser", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbBoolean, 0, 10 ), 
			new SchemaChange("OpportunityItem", "TBFlipBar", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbBoolean, 0, 10 ), 
			new SchemaChange("OpportunityItem", "TBVerticalPartition", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbBoolean, 0, 10 ), 
			new SchemaChange("pSalesItem", "TBRiser", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbBoolean, 0, 10 ), 
			new SchemaChange("pSalesItem", "TBFlipBar", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbBoolean, 0, 10 ), 
			new SchemaChange("pSalesItem", "TBVerticalPartition", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbBoolean, 0, 10 ), 
			new SchemaChange("OpportunityItem", "BiWeeklyReplen",ChangeType.DCM_ADDFIELD, DataTypeEnum.dbInteger, 0, 11 ), 
			new SchemaChange("OpportunityItem", "PSBiWeeklyBinsNeeded",ChangeType.DCM_ADDFIELD, DataTypeEnum.dbInteger, 0, 11 ), 
			new SchemaChange("OpportunityItem", "TBBiWeeklyCoilsNeeded",ChangeType.DCM_ADDFIELD, DataTypeEnum.dbInteger, 0, 11 ),
			new SchemaChange("OpportunityItem", "WSBinSizeBiWeekly", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 24, 11 ), 
			new SchemaChange("OpportunityItem", "WSBiWeeklyBinsNeeded", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbInteger, 0, 11 ), 
			new SchemaChange("OpportunityItem", "PLBiWeeklyBinsNeeded",ChangeType.DCM_ADDFIELD, DataTypeEnum.dbInteger, 0, 11 ),

			new SchemaChange("pSalesItem", "Notes", ChangeType.DCM_ADDFIELD, DataTypeEnum.dbText, 255, 12 ), 
		};
        /// <summary>
        /// Names the IUpgradeDatabaseSchema type that CheckDatabase instantiates through reflection
        /// when no handler has been assigned.
        /// </summary>
        public static string AutomaticUpgradeProvider
        {
            get
            {
                // Reads the application configuration's SchemaUpgradeProvider setting; a missing
                // key yields null.
                string strProvider = ConfigurationManager.AppSettings["SchemaUpgradeProvider"];
                // Null is turned into string.Empty because CheckDatabase tests against
                // string.Empty to decide that no provider is configured.
                if (strProvider == null) strProvider = string.Empty;
                return strProvider;
            }
        }

        /// <summary>
        /// Raised for every refused or cancelled upgrade in this class. Because it derives from
        /// InvalidOperationException, callers that catch that type also catch these.
        /// </summary>
        [Serializable]
        public class SchemaChangeException : System.InvalidOperationException
        {
            /// <summary>
            /// Internal, so only code in this assembly can raise it.
            /// </summary>
            internal SchemaChangeException(string message):base(message)
            {
            }
        }

        /// <summary>
        /// Static handler asked to perform each upgrade. Assigning it before CheckDatabase runs
        /// bypasses the configured AutomaticUpgradeProvider, and it affects every category.
        /// </summary>
        public static IUpgradeDatabaseSchema SchemaUpgradeInterface
        {
            get
            {
                return _upgrader;
            }
            set
            {
                _upgrader = value;
            }
        }

        /// <summary>
        /// Supplies the category key chosen in the constructor to the base class and to the
        /// settings commands.
        /// </summary>
        protected internal override string DatabaseKey
        {
            get
            {
                return _databaseKey;
            }
        }
        /// <summary>
        /// Exposes the category's settings section (for example "CNSDatabase") to other code in the
        /// assembly.
        /// </summary>
        internal string RevisionSection
        {
            get
            {
                return _revisionSection;
            }
        }

        /// <summary>
        /// Command whose bool argument switches FIFO costing on (true) or off (false) by running
        /// SQL scripts within the command's transaction context.
        /// </summary>
        [Serializable]
        public class EnableFIFOCommand : TransactionalCommand<EnableFIFOCommand, bool>
        {
            protected override void Execute(TransactionContext context)
            {
                // Enabling first runs the removal script and then installs the procedures and
                // trigger, so a database that already had FIFO is reset before reinstalling rather
                // than doubling objects.
                if (_arg)
                {
                    // Access databases are refused with InvalidOperationException before any
                    // script runs.
                    if (context.IsAccessDatabase()) throw new InvalidOperationException();
                    SchemaChange.ExecuteSQLFile(context, "RemoveFIFO.sql");
                    SchemaChange.ExecuteSQLFile(context, "sp_MoveFIFO.tsq" );
                    SchemaChange.ExecuteSQLFile(context, "sp_TransFIFO.tsq" );
                    SchemaChange.ExecuteSQLFile(context, "trg_TransFIFO.tsq" );
                    // After the scripts, a FIFO price type row is added if none exists, so
                    // repeated enabling does not create duplicates.
                    AddFIFOCostType(context);
                }
                else
                {
                    // Disabling only runs the removal script and needs no provider check.
                    SchemaChange.ExecuteSQLFile(context, "RemoveFIFO.sql");
                }
            }
        }

        /// <summary>
        /// Command that, when its argument is true, adds a Virtual Crib Zone custom field to CRIB.
        /// When a global setting enables the interface, it also builds a CSV listing of assigned
        /// RFID tags. A false argument does nothing.
        /// </summary>
        [Serializable]
        public class EnableViewTechnologyCommand : TransactionalCommand<EnableViewTechnologyCommand, bool>
        {
            protected override void Execute(TransactionContext context)
            {
                // As in the other feature commands, Access databases are rejected with
                // InvalidOperationException before any change is made.
                if (_arg)
                {
                    if (context.IsAccessDatabase()) throw new InvalidOperationException();
                    // Creates the custom field VTZONENAME (size 30) on CRIB before the interface
                    // setting is checked, so the field exists even if the listing step is skipped.
                    DataDictionary.CreateCustomField("CRIB", "VTZONENAME", "Virtual Crib Zone", 30, true, true, "View Technologies Interface");
                    // Returns early unless global setting VT/EnableInterface is true (default
                    // false).
                    if (!GlobalSettingsCache.Get("VT", "EnableInterface", false)) return;
                    // Selects RFID rows where any of the four assignment columns differs from the
                    // literal text 'NULL'.
                    string whereClause = "EmployeeID <> 'NULL' or ItemNumber <> 'NULL' or SerialID <> 'NULL' or CribBin <> 'NULL'";
                    string orderby = "";
                    var rfids = RFID.GetReadOnlyList(whereClause, orderby, "");
                    string line = string.Empty;
                    var sb = new System.Text.StringBuilder();
                    line = "id, itemNumber";
                    sb.AppendLine(line);
                    // Each tag adds one line made of RFIDNo, a comma, RFIDMember and a trailing
                    // comma, under the "id, itemNumber" header line.
                    foreach (RFID rfid in rfids)
                    {
                        line = string.Format(rfid.RFIDNo + "," + rfid.RFIDMember + ",", "");
                        sb.AppendLine(line);
                    }
                }
            }
        }

        /// <summary>
        /// Command that, when its argument is true, adds five MobileView custom fields to each of
        /// five tables, 25 CreateCustomField calls in all. A false argument does nothing.
        /// </summary>
        [Serializable]
        public class EnableMobileViewCommand : TransactionalCommand<EnableMobileViewCommand, bool>
        {
            protected override void Execute(TransactionContext context)
            {
                if (_arg)
                {
                    if (context.IsAccessDatabase()) throw new InvalidOperationException();                    
                    // Tables that receive the fields; adding a name here adds all five fields to
                    // that table.
                    string[] tableapply = { "EMPLOYEE", "STATION", "ASSET", "CRIB", "ITEMSERIAL" };
                    // Each row holds the prefixed field name, the display caption and the size as
                    // text.
                    string[,] UDFfield = {{"UDFMVSerialNumber","MV Serial #","30"}
                                         ,{"UDFMVLocation","MV Location","128"}
                                         ,{"UDFMVLocationTime","MV Location Time","30"}
                                         ,{"UDFMVTemperature","MV Temperature","10"}
                                         ,{"UDFMVTagId","MV Tag Id","15"}};
                                           
                    // GetUpperBound(0) returns the last index, which is why both loops use <=
                    // instead of < with a length.
                    for (int tblidx = 0; tblidx <= tableapply.GetUpperBound(0); tblidx++)
                    {
                        for (int idx = 0; idx <= UDFfield.GetUpperBound(0); idx++)
                        {
                            // Remove(0, 3) drops the first three characters, so "UDFMVLocation"
                            // becomes "MVLocation", and int.Parse turns the third column "128"
                            // into the field size 128.
                            DataDictionary.CreateCustomField(tableapply[tblidx], UDFfield[idx, 0].Remove(0, 3), UDFfield[idx, 1], int.Parse(UDFfield[idx, 2]), true, true, "MobileView Interface");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Command whose first argument enables (true) or disables (false) SQL Server change
        /// tracking, and whose second argument is the retention period in days. Either way, any
        /// existing tracking is cleared first, so enabling always rebuilds tracking for exactly the
        /// tables listed below.
        /// </summary>
        [Serializable]
        public class EnableSQLChangeTrackingViewCommand : TransactionalCommand<EnableSQLChangeTrackingViewCommand, bool, int>
        {
            protected override void Execute(TransactionContext context)
            {
                string DisableCTOnDBSQL = "ALTER DATABASE {0} SET CHANGE_TRACKING = OFF";
                string DisableCTOnTablesSQL = "ALTER TABLE {0} DISABLE CHANGE_TRACKING";
                string EnableCTOnTablesSQL = "ALTER TABLE {0} ENABLE CHANGE_TRACKING WITH (TRACK_COLUMNS_UPDATED = ON)";                
                // Formatted with the database name and _arg2, so a retention of 3 yields
                // CHANGE_RETENTION = 3 DAYS with automatic cleanup.
                string EnableCTOnDBSQL = "ALTER DATABASE {0} SET CHANGE_TRACKING = ON (CHANGE_RETENTION = {1} DAYS, AUTO_CLEANUP = ON)";
                string GetTablesWithCTEnabledSQL = "SELECT t.name FROM sys.change_tracking_tables tt join sys.tables t on t.object_id = tt.object_id";
                string GetCTDatabaseStatusSQL = "SELECT count(*) FROM sys.change_tracking_databases WHERE database_id=DB_ID('{0}')";
                string CheckDatabaseCompatibilityLevelSQL = "SELECT compatibility_level from sys.databases where name='{0}'";

                // The database name always comes from the Base category configuration, whatever
                // key the context uses.
                string DBName = Cfg.GetDatabaseName(SchemaCategory.Base.ToString());
                List<string> tableList = new List<string>(){"EMPLOYEE", "STATION", "CRIB", "EMPLOYEECRIB", "INVENTRY",
                                                            "LINKEDFILES", "CHECKOUT", "USER1", "USER2", "USER3",
                                                            "USER4", "USER5", "USER6"};
                // Access and Oracle are refused before the try block, so this
                // InvalidOperationException is not wrapped by the catch below.
                if (context.IsAccessDatabase() || context.IsOracleDatabase()) throw new InvalidOperationException();
                try
                {
                    //get database compatibility level -- ChangeTracking requires compatibility level >= 100 (SQL Server 2008)
                    var compatLevel = SQLCommand<object, SQLCommandScalar>.Execute(string.Format(CheckDatabaseCompatibilityLevelSQL, DBName));
                    // compatibility_level is a tinyint column, which is why the scalar is unboxed
                    // as byte. A level of 90 throws here; 100 or higher continues. This plain
                    // Exception is not a SqlException, so the catch rethrows it unchanged.
                    if ((byte)compatLevel < 100) 
                        throw new Exception("Change Tracking requires a minimum Database Compatibility Level set to SQL Server 2008 (100)");

                    //Disable CHANGE TRACKING on tables and database
                    Object changeTrackingStatus = SQLCommand<object, SQLCommandScalar>.Execute(string.Format(GetCTDatabaseStatusSQL, DBName));
                    // count(*) returns int, so a non-zero count means database-level tracking is
                    // on. SQL Server requires tracking to be disabled on every table before it can
                    // be turned off for the database, hence tables first, then the database.
                    if ((int)changeTrackingStatus > 0)
                    {
                        // Lists every table that currently has tracking, not just the ones in
                        // tableList, so tables enabled by other means are also disabled.
                        var changeTrackingTables = SQLCommand<IEnumerable<object[]>, SQLCommandDataEnumerableObject>.Execute(GetTablesWithCTEnabledSQL);
                        foreach (var ctTable in changeTrackingTables)
                            SQLCommand<Int32, SQLCommand>.Execute(string.Format(DisableCTOnTablesSQL, ctTable[0]));
                        // Runs only after all tables have been disabled in the loop above.
                        SQLCommand<Int32, SQLCommand>.Execute(string.Format(DisableCTOnDBSQL, DBName));
                    }

                    // Enabling is the reverse order: database-level tracking must be on before any
                    // table can be enabled.
                    if (_arg)
                    {
                        //Enable CHANGE TRACKING on database and tables
                        SQLCommand<Int32, SQLCommand>.Execute(string.Format(EnableCTOnDBSQL, DBName, _arg2));
                        // Each listed table is enabled with TRACK_COLUMNS_UPDATED, so column-level
                        // change information is recorded.
                        foreach (var table in tableList)
                            SQLCommand<int, SQLCommand>.Execute(string.Format(EnableCTOnTablesSQL, table));
                    }
                }
                catch (Exception ex)
                {
                    // Only failures whose innermost exception is a SqlException are replaced with
                    // a message about version and permissions. The new exception carries the
                    // original message and stack trace as text but has no inner exception. All
                    // other exceptions propagate unchanged through the bare throw.
                    if (ex.GetBaseException() is System.Data.SqlClient.SqlException)
                    {
                        var errMsg = "Make sure your SQL Server version supports Change Tracking and User is granted permission to alter database." +
                                     "\nA minimum Database Compability Level: SQL Server 2008 (100) is required." +
                                     "\n\nServer message: " + ex.Message + "\n" + ex.StackTrace;
                        throw new Exception(errMsg);
                    }
                    else
                        throw;
                }
            }
        }

        /// <summary>
        /// Command that rejects Access databases and SQL Server 7 and 2000, and is used by
        /// CheckDatabase on every upgrade pass. Its bool argument is not read.
        /// </summary>
        [Serializable]
        public class CheckDatabaseVersionCommand : TransactionalCommand<CheckDatabaseVersionCommand, bool>
        {
            /// <summary>
            /// The command runs without an automatic transaction; assigning this property throws
            /// NotSupportedException rather than being ignored.
            /// </summary>
            public override bool AutoBeginTrans
            {
                get { return false; }
                set { throw new NotSupportedException(); }
            }
            protected override void Execute(TransactionContext context)
            {
                 // Access is refused outright; Oracle and other non-SQL providers skip the version
                 // test and pass.
                 if (context.IsAccessDatabase()) throw new NotSupportedException("Access databases are not supported");
                 if (context.IsSQLDatabase())
                 {
                    // SERVERPROPERTY('PRODUCTVERSION') returns text such as "8.00.2039", whose
                    // major version 8 is rejected. "9.00.1399" or "10.50.1600" pass, because
                    // StartsWith("8.") does not match "10." and later majors.
                    string sversion = context.ExecuteScalar("SELECT SERVERPROPERTY('PRODUCTVERSION')").ToString();
                    if (sversion.StartsWith("8.") || sversion.StartsWith("7."))
                        throw new NotSupportedException("SQL Server version 2005 is required by this application. SQL 2000 and earlier are not supported");
                }
            }
        }

        /// <summary>
        /// Reads an integer setting for this category. Not redirected, it uses GlobalSettings with
        /// the section and subkey as given. Redirected, it combines them with KeyNameFromPair and
        /// reads through a command bound to DatabaseKey. Either way nDefault comes back when the
        /// key is absent.
        /// </summary>
        private int ReadSetting(string section, string subkey, int nDefault)
        {
            if (!_redirect)
                return GlobalSettings.ReadSetting(section, subkey, nDefault); //assumes Base database
            else
                return CommandWithArg<int, GlobalSettings.ReadCommand, string, string, int>.Execute(DatabaseKey, GlobalSettings.KeyNameFromPair(section,subkey), nDefault);
        }

        /// <summary>
        /// Writes an integer setting through the same two paths as ReadSetting.
        /// </summary>
        private void WriteSetting(string section, string subkey, int nValue)
        {
            // This branch writes under _revisionSection; every caller in this class passes
            // _revisionSection as section, so both branches write under the same section.
            if (!_redirect)
                GlobalSettings.WriteSetting(_revisionSection, subkey, nValue); //assumes Base database
            else
                CommandWithArg<bool, GlobalSettings.WriteCommand, string, string, int>.Execute(_databaseKey, GlobalSettings.KeyNameFromPair(section,subkey), nValue);
        }

        /// <summary>
        /// Stored compatibility revision, or 0 when the Revision key is absent. CheckDatabase
        /// compares it with NewUpdateRevision after upgrading.
        /// </summary>
        public int CompatibilityRevision
        {
            get
            {
                // Read through ReadSetting, so for a redirected category this comes from that
                // category's own database.
                return ReadSetting(_revisionSection, "Revision", 0);
            }
        }

        /// <summary>
        /// Update Revision from 7.0 centric update revision.
        /// The 7.0 centric revision is stored in "UpdateRevision" if
        /// it exists.  If it does not, then if "UpdateRevision2" is not empty
        /// the 8.0 centric revision is returned.  Otherwise, the 7.0 centric
        /// revision is returned.
        /// </summary>
        public int UpdateRevision
        {
            // Resolves the current revision, with side effects. Example: UpdateRevision2 = 750
            // returns 750. UpdateRevision2 missing (0) runs the audit check, writes 0 so the key
            // exists, and returns LegacyUpdateRevision, such as 631 for an older database or -1
            // when that key is also missing. PendingChanges calls this every time, so each
            // CheckDatabase pass on a database below 700 repeats the audit save.
            get
            {
                // Missing keys read as 0, which is below FIRST_GEN2_REVISION and falls into the
                // legacy branch.
                int rev2 = ReadSetting(_revisionSection, "UpdateRevision2", 0);
                // Any value below 700, including 0, is treated as a first-generation revision, and
                // the value returned comes from the UpdateRevision key.
                if (rev2 < FIRST_GEN2_REVISION)
                {
                    //establish that Global Settings are auditable if this is a 7.0 database
                    CheckGlobalSettingsAuditable();
                    //the read for the update revision is using the master's sql connection
                    //so avoid multiple processes trying to writing to the db when multiple 
                    //clients connecting. Also initializing it with 0, it was determined that 
                    //if a invalid config file exist before = version compatibility conflict,
                    //rev would not be overwritten. 
                    if(rev2 == 0)
                    {
                        // Writes 0 only when the read gave 0, creating the key so it exists for
                        // later reads; the value returned is still the legacy one.
                        WriteSetting(_revisionSection, "UpdateRevision2", 0);
                    }
                    // LegacyUpdateRevision may itself write -1 when its key is missing, so this
                    // read can also change stored settings.
                    rev2 = LegacyUpdateRevision;
                }
                return rev2;
            }
        }
        
        /// <summary>
        /// Saves an EnableAuditSchemaChange for GLOBALSETTINGS at revision 0 through a
        /// SimpleSchemaChangeProxy. The change gets category CNS when the key is "CNS" (a
        /// case-sensitive Equals) and Pending for every other key, including Base and WH.
        /// </summary>
        private void CheckGlobalSettingsAuditable()
        {
            // This change checks the schema records to see if the GLOBALSETTINGS table is auditable. 
            // If not, the table is marked as audilable and the change is aggregated.
            EnableAuditSchemaChange ch = new EnableAuditSchemaChange("GlobalSettings", ChangeType.DCM_ENABLEAUDIT, 0, DatabaseKey.Equals("CNS")? SchemaCategory.CNS : SchemaCategory.Pending);
            // The proxy, not this method, decides whether auditing is already on; this method
            // always builds and saves the change.
            SchemaChangeProxy p = new SimpleSchemaChangeProxy(this,ch);
            p = p.Save();
        }

        /// <summary>
        /// Ensures a non-Base database has its own GLOBALSETTINGS table before revisions are read
        /// from it, since redirected reads and writes target that database. It does nothing when
        /// the table already exists.
        /// </summary>
        private void CheckGlobalSettingsTable()
        {
            // Base is skipped by a case-insensitive comparison, so "base" or "BASE" is also
            // skipped.
            if (!string.Equals(DatabaseKey, "Base", StringComparison.OrdinalIgnoreCase))
            {
                var ctx = TransactionContext.GetTransactionContext(DatabaseKey);
                // Checks the table in the context for this key, not in Base.
                if (!SchemaChange.IsExistentTable(ctx, "GLOBALSETTINGS"))
                {
                    SchemaChange ch = new SQLFileSchemaChange("cGlobalSettings.sql", ChangeType.DCM_EXECFILE, 0);
                    SchemaChangeProxy p = new SimpleSchemaChangeProxy(this, ch);
                    p = p.Save();

                    //create sequence and trigger for globalsettings table for oracle
                    if (ctx.IsOracleDatabase())
                    {
                        // Oracle also needs the sequence and trigger script, run after the table
                        // exists.
                        ch = new SQLFileSchemaChange("CrtSeqTr.sql", ChangeType.DCM_EXECFILE, 0);
                        p = new SimpleSchemaChangeProxy(this, ch);
                        p = p.Save();
                    }
                    
                    //Create audit tables for cns and pend
                    if (string.Equals(DatabaseKey, "CNS", StringComparison.OrdinalIgnoreCase) || string.Equals(DatabaseKey, "Pending", StringComparison.OrdinalIgnoreCase))
                    {
                        // Only CNS and Pending get the three audit-table scripts, in table, field,
                        // history order; WH gets GLOBALSETTINGS without them.
                        ch = new SQLFileSchemaChange("cTableAudit.sql", ChangeType.DCM_EXECFILE, 0);
                        p = new SimpleSchemaChangeProxy(this, ch);
                        p = p.Save();

                        ch = new SQLFileSchemaChange("cTableAuditField.sql", ChangeType.DCM_EXECFILE, 0);
                        p = new SimpleSchemaChangeProxy(this, ch);
                        p = p.Save();

                        ch = new SQLFileSchemaChange("cTableAuditHistory.sql", ChangeType.DCM_EXECFILE, 0);
                        p = new SimpleSchemaChangeProxy(this, ch);
                        p = p.Save();
                    }
                }
            }
        }

        /// <summary>
        /// Revision stored under the older UpdateRevision key. -2 is used only as the "absent"
        /// default, which the getter replaces with a stored -1.
        /// </summary>
        [Browsable(false)]
        public int LegacyUpdateRevision
        {
            get
            {
                // Reads with -2 so an absent key can be told apart from a stored -1.
                int nRev = ReadSetting(_revisionSection, "UpdateRevision", -2);
                // On first read the key is created with -1 and -1 is returned, so callers see -1
                // for "no revision" rather than -2.
                if (nRev == -2) //non existent, initialize it
                {
                    WriteSetting(_revisionSection, "UpdateRevision", -1);
                    nRev = -1;
                }
                return nRev;
            }
            // Protected, so only this class or subclasses can move the legacy revision; the value
            // is written under this category's section.
            protected set
            {
                WriteSetting(_revisionSection, "UpdateRevision", value);
            }
        }

        /// <summary>
        /// Attempted-revision marker under the older AttemptedRevision key, -1 when absent. Any
        /// other value makes GetFirstPendingChangeIndex refuse the upgrade.
        /// </summary>
        [Browsable(false)]
        public int LegacyAttemptedRevision
        {
            get
            {
                return ReadSetting(_revisionSection, "AttemptedRevision", -1);
            }
        }

        /// <summary>
        /// RevisionOrdinalNumber of the change being applied, stored as AttemptedRevision2, with -1
        /// for none. Execute and AutomaticUpgrade set it before each save. While it is not -1, the
        /// pending list starts at the entry with that ordinal instead of being found by revision.
        /// </summary>
        public int AttemptedRevision
        {
            get
            {
                // A missing key reads as -1, the same value as "no attempt in progress".
                int nValue = ReadSetting(_revisionSection, "AttemptedRevision2", -1);
                return nValue;
            }
            set
            {
                WriteSetting(_revisionSection, "AttemptedRevision2", value);
            }
        }

        /// <summary>
        /// True when Options/DisableDatabaseUpgrade holds any non-zero value; a missing key reads
        /// 0, so upgrades stay enabled. CheckDatabase throws when this is set and changes are
        /// pending.
        /// </summary>
        public bool UpgradeDisabled
        {
            get
            {
                // For a redirected category this reads the option from that category's database.
                bool bIsDisabled = (ReadSetting("Options", "DisableDatabaseUpgrade", 0) == 0 ? false : true);
                return bIsDisabled;
            }
        }

        /// <summary>
        /// Revision of the last array entry: 917 for Base, 8 for CNS and WH, 12 for Pending. It
        /// relies on the list being in ascending order and non-empty.
        /// </summary>
        public int NewUpdateRevision
        {
            get
            {
                return SchemaChangeList[SchemaChangeList.Count-1].Revision;
            }
        }

        /// <summary>
        /// Starts from the stored CompatibilityRevision and replaces it with the position of the
        /// last entry flagged IsCompatibilityChange.
        /// </summary>
        public int NewCompatibilityRevision
        {
            get
            {
                int nRevision = CompatibilityRevision;
                // Walks down from the end but stops before index 0, so the first entry is never
                // examined.
                for (int i = SchemaChangeList.Count - 1; i > 0; i--)
                {
                    if (SchemaChangeList[i].IsCompatibilityChange)
                    {
                        // The value kept is the list position i, so a match at position 5 returns
                        // 5.
                        nRevision = i;
                        break;
                    }
                }
                return nRevision;
            }
        }

        /// <summary>
        /// The array chosen by the constructor, exposed as an IList; Browsable(false) keeps it out
        /// of designer property grids.
        /// </summary>
        [Browsable(false)]
        public IList<SchemaChange> SchemaChangeList
        {
            get
            {
                return _schemaChangeList;
            }
        }
        /// <summary>
        /// Returns a new list with every entry from the first pending index to the end, or null
        /// when nothing is pending. CheckDatabase loops until this returns null. Reading it can
        /// throw SchemaChangeException and can write settings through UpdateRevision.
        /// </summary>
        [Browsable(false)]
        public IList<SchemaChange> PendingChanges
        {
            get
            {
                int nFromIndex = GetFirstPendingChangeIndex();
                // -1 (no entry beyond the stored revision, or no ordinal match) and out-of-range
                // indexes both return null, which callers treat as up to date.
                if (nFromIndex >= 0 && nFromIndex < SchemaChangeList.Count)
                {
                    List<SchemaChange> upgradeList = new List<SchemaChange>(SchemaChangeList.Count - nFromIndex);
                    // Copies entries in array order, so handlers see changes in the order they
                    // must be applied; the capacity was preset to exactly that count.
                    while (nFromIndex < SchemaChangeList.Count)
                    {
                        upgradeList.Add(SchemaChangeList[nFromIndex++]);
                    }
                    return (upgradeList);
                }
                else
                    return (null);
            }
        }
        /// <summary>
        /// Linear search by RevisionOrdinalNumber; returns -1 when no entry carries the ordinal,
        /// which PendingChanges turns into null.
        /// </summary>
        private int FindRevisionOrdinalIndex(int nOrdinalRevision)
        {
            for (int i = 0; i < SchemaChangeList.Count; i++)
            {
                if (SchemaChangeList[i].RevisionOrdinalNumber == nOrdinalRevision)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Picks where upgrading starts, in a fixed order. A legacy attempt in progress throws.
        /// Then a revision below the minimum throws. Then an interrupted attempt resumes at its
        /// recorded ordinal. Otherwise the first entry with Revision greater than the stored
        /// revision is used, and -1 means nothing is pending.
        /// </summary>
        private int GetFirstPendingChangeIndex()
        {
            int nValue = -1;
            int nRevision = UpdateRevision;
            int nAttemptedRevision = LegacyAttemptedRevision;
            string strMessage;
            // A non -1 value under the older AttemptedRevision key blocks upgrading entirely,
            // before any revision comparison.
            if (nAttemptedRevision != -1)
            {
                strMessage = string.Format("Database upgrade is already in progress using a previous generation of CribMaster software and cannot be upgrade by this application. The revision index in progress is [{0}].", nAttemptedRevision);
                throw new SchemaChangeException(strMessage);
            }
            // Base has MinimumRevision 603, so any stored value below it, including -1, throws.
            // The other lists start at revision 1, giving MinimumRevision 0; there a stored -1
            // passes because both parts of the second test are false, and every entry is then
            // pending since revision 1 exceeds -1.
            if ((nRevision < MinimumRevision) && (nRevision != -1 || MinimumRevision != 0))
            {
                strMessage = string.Format("Database at revision level {0} cannot be upgrade by this application. The minimum supported revision level is {1}", nRevision, MinimumRevision);
                throw new SchemaChangeException(strMessage);
            }

            // When an attempt is recorded, the position comes only from its ordinal, and the
            // stored revision is not consulted.
            int nAttemptedOrdinal = AttemptedRevision;
            if (nAttemptedOrdinal != -1)
            {
                nValue = FindRevisionOrdinalIndex(nAttemptedOrdinal);
            }
            else
            {
                // Example: Base stored at 915 gives the entry at FIRST_GEN2_REVISION+216 as the
                // start, leaving two entries, 916 and 917.
                for (int i = 0; i < SchemaChangeList.Count; i++)
                {
                    if (SchemaChangeList[i].Revision > nRevision)
                    {
                        nValue = i;
                        break;
                    }
                }
            }
            return (nValue);
        }

        /// <summary>
        /// One less than the first entry's revision: 603 for Base and 0 for the other three lists.
        /// </summary>
        [Browsable(false)]
        public int MinimumRevision
        {
            get
            {
                return (SchemaChangeList[0].Revision - 1);
            }
        }

        /// <summary>
        /// Brings this category's database up to the end of its change list, then checks its stored
        /// compatibility revision against what the list reaches. On success it raises a general
        /// property change so bound views refresh. Every refusal surfaces as a
        /// SchemaChangeException or the exception of the failing step.
        /// </summary>
        public void CheckDatabase()
        {
            // Runs before the first PendingChanges read, because redirected revision reads need
            // GLOBALSETTINGS in the category database.
            CheckGlobalSettingsTable();

            IList<SchemaChange> upgradeList;
            // PendingChanges is re-read after each pass, so the loop continues while stored
            // revisions still leave entries pending. A handler that returns complete without
            // moving the revisions is therefore asked again.
            while ((upgradeList=PendingChanges) != null)
            {
                // The server check, the disabled option and the replication check run on every
                // pass, not just once, before any handler is involved.
                CheckDatabaseVersion();
                if (UpgradeDisabled)
                {
                    throw new SchemaChangeException("Database upgrade is not currently enabled");
                }
                // A database flagged as a replication subscriber for this key is never upgraded
                // here.
                if (DatabaseHelper.IsReplicable(DatabaseKey))
                {
                    throw new SchemaChangeException("Database is currently a replication subscriber and cannot be upgraded");
                }
                // A handler is created only when none is set; once created it is stored statically
                // and reused for all later checks and categories.
                if (SchemaUpgradeInterface == null)
                {
                    // No handler and no configured provider means an upgrade is required but
                    // cannot run, so this throws.
                    if (AutomaticUpgradeProvider == string.Empty) throw new SchemaChangeException("Database upgrade required and no handler provided");
                    // Type.GetType searches the calling assembly and mscorlib unless the name is
                    // assembly-qualified. A name it cannot find yields null, and
                    // Activator.CreateInstance then throws ArgumentNullException.
                    Type type = Type.GetType(AutomaticUpgradeProvider);
                    SchemaUpgradeInterface = (IUpgradeDatabaseSchema)(Activator.CreateInstance(type));
                }

                // The handler receives this manager and can read PendingChanges or call Execute
                // itself. Only cancelled and automatic lead to action here; complete simply lets
                // the loop re-evaluate.
                switch (SchemaUpgradeInterface.UpgradeDatabase(this ))
                {
                    case SchemaUpgradeStatus.cancelled: throw new SchemaChangeException("Database upgrade cancelled by user");
                    case SchemaUpgradeStatus.complete: break;
                    // The automatic path applies the list captured at the top of this pass, not a
                    // freshly computed one.
                    case SchemaUpgradeStatus.automatic:
                        AutomaticUpgrade(upgradeList);
                        break;
                }
            }
            // n2 is the revision this list ends at and n1 the stored compatibility revision.
            // Example: n1 = 920 with n2 = 917 throws, naming 917; equal values pass.
            int n2 = NewUpdateRevision;
            int n1 = CompatibilityRevision;
            if (n2 < n1)
            {
                throw new SchemaChangeException(string.Format("This database requires CribMaster compatibility level {0} or greater", n2));
            }
            // Raised only after all checks succeed, to notify bound consumers that any property
            // may have changed.
            OnUnknownPropertyChanged();

        }

        /// <summary>
        /// Runs CheckDatabaseVersionCommand without an automatic transaction; its argument false is
        /// not read by the command.
        /// </summary>
        private void CheckDatabaseVersion()
        {
            TransactionalCommand<CheckDatabaseVersionCommand, bool>.Execute(false);
        }

        /// <summary>
        /// Applies each change in order, recording its ordinal as AttemptedRevision before the
        /// save. A failed or interrupted save leaves that ordinal stored, so the next CheckDatabase
        /// resumes at the same entry. An exception from Save stops the remaining changes.
        /// </summary>
        private void AutomaticUpgrade(IList<SchemaChange> changeList)
        {
            foreach (var change in changeList)
			{
                // Written before Save so the marker already points at this change if Save throws.
                this.AttemptedRevision = change.RevisionOrdinalNumber;
                SchemaChangeProxy p = new SchemaChangeProxy(this, change); 
                // The proxy performs the change against the manager's key; whatever it does to the
                // stored revisions decides what PendingChanges returns next.
                p.Save();
            }
        }

        /// <summary>
        /// Binds the instance to one category. Base keeps the "Database" section and no redirect.
        /// The other three switch to their own section and redirect when their database is not in
        /// the Base schema.
        /// </summary>
        public SchemaChangeMgr(SchemaCategory category)
        {
            switch (category)
            {
                case SchemaCategory.Base:
                    _databaseKey = "Base";
                    _schemaChangeList = BaseSchemaChangeList;
                    break;
                case SchemaCategory.CNS:
                    _databaseKey = "CNS";
                    _schemaChangeList = CNSSchemaChangeList;
                    _revisionSection = "CNSDatabase";
                    // InSameSchema false means the category lives elsewhere, so its revision
                    // settings are read from and written to its own database.
                    _redirect=!DatabaseSettingsInitializer.InSameSchema(SchemaCategory.Base, SchemaCategory.CNS);
                    break;
                case SchemaCategory.Pending:
                    _databaseKey = "Pending";
                    _schemaChangeList = PendingSchemaChangeList;
                    _revisionSection = "PendingDatabase";
                    _redirect=!DatabaseSettingsInitializer.InSameSchema(SchemaCategory.Base, SchemaCategory.Pending);
                    break;
                case SchemaCategory.WH:
                    _databaseKey = "WH";
                    _schemaChangeList = WHSchemaChangeList;
                    _revisionSection = "WHDatabase";
                    _redirect=!DatabaseSettingsInitializer.InSameSchema(SchemaCategory.Base, SchemaCategory.WH);
                    break;
                // Any value outside the four handled categories throws before the instance can be
                // used.
                default:
                    throw new ArgumentOutOfRangeException("category");
            }
        }

        /// <summary>
        /// Hook named by the DatabaseReset attribute; it runs a full CheckDatabase for the reset
        /// key when the key names a SchemaCategory member, and ignores other keys.
        /// </summary>
        public static void OnDatabaseReset(string databaseKey)
        {
            // Enum.IsDefined matches names exactly, so only keys spelled like the members (for
            // example "CNS") pass. The ignoreCase argument of the following Parse therefore never
            // changes the outcome.
            if (Enum.IsDefined(typeof(SchemaCategory), databaseKey))
            {
                // A fresh manager per reset, so its category, section and redirect flag come from
                // the key, while the upgrade handler stays the shared static one.
                var schema = new SchemaChangeMgr((SchemaCategory)Enum.Parse(typeof(SchemaCategory), databaseKey, true));
                schema.CheckDatabase();
            }
        }

        /// <summary>
        /// Applies one change for a handler or caller that walks the pending list itself. It
        /// records the ordinal in AttemptedRevision before saving, the same rule the automatic path
        /// follows.
        /// </summary>
        public void Execute(SchemaChange change, bool bSingleRevision)
        {
            SchemaChangeProxy prx = new SchemaChangeProxy(this, change);
            // Passes the caller's single-revision flag to the proxy, which decides how it is used.
            prx.SingleRevision = bSingleRevision;
            // Set before Save so an interrupted change is resumed from this entry by
            // GetFirstPendingChangeIndex.
            AttemptedRevision = change.RevisionOrdinalNumber;
            prx.Save();
        }

        /// <summary>
        /// Root folder for SQL scripts. The appSettings SQLPath takes precedence, then the local
        /// setting Settings/SQLPath, then an SQL folder next to the executing assembly.
        /// </summary>
        public static string SQLPath
        {
            get
            {
                string strSQLPath = ConfigurationManager.AppSettings["SQLPath"];
                // Both null and empty values fall through to the next source.
                if (string.IsNullOrEmpty(strSQLPath))
                    strSQLPath = LocalSettingsCache.Get<String>("Settings", "SQLPath", string.Empty);
                if (string.IsNullOrEmpty(strSQLPath))
                {
                    // The fallback uses the executing assembly's directory, so an assembly in
                    // <folder> resolves to <folder>\SQL.
                    Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
                    strSQLPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(asm.Location), "SQL");
                }
                return strSQLPath;
            }
        }

        /// <summary>
        /// Builds the full path of a script for a provider. Example: "VKitBOM.sql" with SqlDotNet
        /// becomes SQLPath\MSSQL\VKitBOM.sql.
        /// </summary>
        public static string GetSQLFilePath(string filename, Provider provider)
        {
            string strProvider;
            // Two Oracle providers share the ORACLE folder, and two SQL Server providers share
            // MSSQL; any other provider throws NotSupportedException naming it.
            switch (provider)
            {
                case Provider.Access: strProvider = "ACCESS"; break;
                case Provider.OracleDotNET:
                case Provider.OleDbOracle: strProvider = "ORACLE"; break;
                case Provider.Sql2000:
                case Provider.SqlDotNet: strProvider = "MSSQL"; break;
                default: throw new NotSupportedException(string.Format("Database type '{0}' not supported", provider));
            }
            // Combines SQLPath, the provider folder and the file name; the script file itself is
            // not checked for existence here.
            return System.IO.Path.Combine(System.IO.Path.Combine(SQLPath, strProvider), filename);
        }

        /// <summary>
        /// Adds the FIFO price type in the given context when no PriceType with that key exists.
        /// </summary>
        static void AddFIFOCostType(TransactionContext context)
        {
            // The lookup by the FIFO key makes the method idempotent: a second call finds the row
            // and creates nothing.
            if (null == context.GetObject<PriceType>((Int16)PriceTypes.FIFO))
            {
                var pt = PriceType.Create();
                pt.PriceTypeMember = (Int16)PriceTypes.FIFO;
                pt.PriceTypeDesc = "FIFO";
                pt.Update(context);
            }
        }
    }
}
