-- Schema of the "Pending" database (the tables mapping.config names), in MariaDB's dialect; the
-- settings and audit tables every database has are as 003's Base.sql makes them.
CREATE TABLE Job (
  `JobID` INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `JobDate` DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  `SiteID` VARCHAR(255) NULL,
  `EmployeeID` VARCHAR(255) NULL,
  `JobStatusNo` TINYINT UNSIGNED NULL
);
CREATE TABLE pEmployee (
  `RecordID` INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `JobID` INT NOT NULL DEFAULT 0,
  `EmpId` VARCHAR(255) NULL,
  `LastName` VARCHAR(255) NULL,
  `FirstName` VARCHAR(255) NULL,
  `Name` VARCHAR(255) NULL,
  `EmployeePassword` VARCHAR(255) NULL,
  `User1` VARCHAR(255) NULL,
  `User2` VARCHAR(255) NULL,
  `User3` VARCHAR(255) NULL,
  `User4` VARCHAR(255) NULL,
  `User5` VARCHAR(255) NULL,
  `User6` VARCHAR(255) NULL,
  `EmployeeSiteID` VARCHAR(255) NULL,
  `EmployeeLocalID` VARCHAR(255) NULL,
  `EmployeeAccessLevel` VARCHAR(255) NULL,
  `PendingRecStatusNo` TINYINT UNSIGNED NULL
);
CREATE TABLE pStation (
  `RecordID` INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `MachineID` INT NULL,
  `CribBin` VARCHAR(255) NULL,
  `Crib` VARCHAR(255) NULL,
  `Bin` VARCHAR(255) NULL,
  `Item` VARCHAR(255) NULL,
  `BinQuantity` VARCHAR(255) NULL,
  `Quantity` VARCHAR(255) NULL,
  `Comments` VARCHAR(255) NULL,
  `StopOrdering` TINYINT(1) NOT NULL DEFAULT 0,
  `OverrideOrderPoint` VARCHAR(255) NULL,
  `Maximum` VARCHAR(255) NULL,
  `OverrideOrderQuantity` VARCHAR(255) NULL,
  `OverrideAvgLeadTime` VARCHAR(255) NULL,
  `OverrideMaxLeadTime` VARCHAR(255) NULL,
  `OverrideMonthlyUsage` VARCHAR(255) NULL,
  `OverrideSafetyStock` VARCHAR(255) NULL,
  `BinCapacity` VARCHAR(255) NULL,
  `MinOrder` VARCHAR(255) NULL,
  `StockFromCribBin` VARCHAR(255) NULL,
  `CountType` VARCHAR(255) NULL,
  `OverrideDefaultQty` VARCHAR(255) NULL,
  `Consignment` VARCHAR(255) NULL,
  `OverrideIssuePrice` VARCHAR(255) NULL,
  `PriceType` VARCHAR(255) NULL,
  `StationAutoPurchase` VARCHAR(255) NULL,
  `CriticalPoint` VARCHAR(255) NULL,
  `IsSurplus` VARCHAR(255) NULL,
  `OverrideExcessFloor` VARCHAR(255) NULL,
  `BinType` VARCHAR(255) NULL,
  `StationCheckOutTimeLimit` VARCHAR(255) NULL,
  `StorageSpace` VARCHAR(255) NULL,
  `CribSpaceId` VARCHAR(255) NULL,
  `PrimaryCribBin` VARCHAR(255) NULL,
  `AutoDelete` VARCHAR(255) NULL,
  `FIFOTrackingOption` VARCHAR(255) NULL,
  `OvrAltVendorNo` VARCHAR(255) NULL,
  `StopIssue` VARCHAR(255) NULL,
  `OvrCycleCountClassNo` VARCHAR(255) NULL,
  `StationLotNo` VARCHAR(255) NULL,
  `ConsignmentOption` VARCHAR(255) NULL,
  `ScaleCapacity` VARCHAR(255) NULL,
  `JobID` INT NOT NULL DEFAULT 0,
  `PendingRecStatusNo` TINYINT UNSIGNED NULL
);
CREATE TABLE pUser1 (
  `RecordID` INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `JobID` INT NOT NULL DEFAULT 0,
  `Name` VARCHAR(255) NULL,
  `Comments` VARCHAR(255) NULL,
  `MonthlyRedFlag` VARCHAR(255) NULL,
  `YearlyRedFlag` VARCHAR(255) NULL,
  `WeeklyRedFlag` VARCHAR(255) NULL,
  `ExcludeUnrestricted` SMALLINT NULL,
  `User1ID` VARCHAR(255) NULL,
  `UserInactive` TINYINT(1) NULL,
  `DynamicFilterOption` INT NULL,
  `UserSiteID` VARCHAR(255) NULL,
  `UserLocalID` VARCHAR(255) NULL,
  `PendingRecStatusNo` TINYINT UNSIGNED NULL
);
CREATE TABLE pUser2 (
  `RecordID` INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `JobID` INT NOT NULL DEFAULT 0,
  `Name` VARCHAR(255) NULL,
  `Comments` VARCHAR(255) NULL,
  `MonthlyRedFlag` VARCHAR(255) NULL,
  `YearlyRedFlag` VARCHAR(255) NULL,
  `WeeklyRedFlag` VARCHAR(255) NULL,
  `ExcludeUnrestricted` SMALLINT NULL,
  `User2ID` VARCHAR(255) NULL,
  `UserInactive` TINYINT(1) NULL,
  `DynamicFilterOption` INT NULL,
  `UserSiteID` VARCHAR(255) NULL,
  `UserLocalID` VARCHAR(255) NULL,
  `PendingRecStatusNo` TINYINT UNSIGNED NULL
);
CREATE TABLE pUser3 (
  `RecordID` INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `JobID` INT NOT NULL DEFAULT 0,
  `Name` VARCHAR(255) NULL,
  `Comments` VARCHAR(255) NULL,
  `MonthlyRedFlag` VARCHAR(255) NULL,
  `YearlyRedFlag` VARCHAR(255) NULL,
  `WeeklyRedFlag` VARCHAR(255) NULL,
  `ExcludeUnrestricted` SMALLINT NULL,
  `User3ID` VARCHAR(255) NULL,
  `UserInactive` TINYINT(1) NULL,
  `DynamicFilterOption` INT NULL,
  `UserSiteID` VARCHAR(255) NULL,
  `UserLocalID` VARCHAR(255) NULL,
  `PendingRecStatusNo` TINYINT UNSIGNED NULL
);
CREATE TABLE pUser4 (
  `RecordID` INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `JobID` INT NOT NULL DEFAULT 0,
  `Name` VARCHAR(255) NULL,
  `Comments` VARCHAR(255) NULL,
  `MonthlyRedFlag` VARCHAR(255) NULL,
  `YearlyRedFlag` VARCHAR(255) NULL,
  `WeeklyRedFlag` VARCHAR(255) NULL,
  `ExcludeUnrestricted` SMALLINT NULL,
  `User4ID` VARCHAR(255) NULL,
  `UserInactive` TINYINT(1) NULL,
  `DynamicFilterOption` INT NULL,
  `UserSiteID` VARCHAR(255) NULL,
  `UserLocalID` VARCHAR(255) NULL,
  `PendingRecStatusNo` TINYINT UNSIGNED NULL
);
CREATE TABLE pUser5 (
  `RecordID` INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `JobID` INT NOT NULL DEFAULT 0,
  `Name` VARCHAR(255) NULL,
  `Comments` VARCHAR(255) NULL,
  `MonthlyRedFlag` VARCHAR(255) NULL,
  `YearlyRedFlag` VARCHAR(255) NULL,
  `WeeklyRedFlag` VARCHAR(255) NULL,
  `ExcludeUnrestricted` SMALLINT NULL,
  `User5ID` VARCHAR(255) NULL,
  `UserInactive` TINYINT(1) NULL,
  `DynamicFilterOption` INT NULL,
  `UserSiteID` VARCHAR(255) NULL,
  `UserLocalID` VARCHAR(255) NULL,
  `PendingRecStatusNo` TINYINT UNSIGNED NULL
);
CREATE TABLE pUser6 (
  `RecordID` INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `JobID` INT NOT NULL DEFAULT 0,
  `Name` VARCHAR(255) NULL,
  `Comments` VARCHAR(255) NULL,
  `MonthlyRedFlag` VARCHAR(255) NULL,
  `YearlyRedFlag` VARCHAR(255) NULL,
  `WeeklyRedFlag` VARCHAR(255) NULL,
  `ExcludeUnrestricted` SMALLINT NULL,
  `User6ID` VARCHAR(255) NULL,
  `UserInactive` TINYINT(1) NULL,
  `DynamicFilterOption` INT NULL,
  `UserSiteID` VARCHAR(255) NULL,
  `UserLocalID` VARCHAR(255) NULL,
  `PendingRecStatusNo` TINYINT UNSIGNED NULL
);
CREATE TABLE Machine (
  `MachineID` INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `JobID` INT NOT NULL DEFAULT 0,
  `MachineName` VARCHAR(255) NULL,
  `MachineType` TINYINT UNSIGNED NULL,
  `CribNumber` SMALLINT NULL,
  `ProcessingStatus` TINYINT UNSIGNED NULL,
  `StartingDrawerNo` INT NOT NULL DEFAULT 0,
  `RowCount` INT NOT NULL DEFAULT 0
);
CREATE TABLE pItem (
  `ItemID` INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `MachineID` INT NOT NULL DEFAULT 0,
  `ItemNumber` VARCHAR(255) NULL,
  `QtyPerBin` INT NOT NULL DEFAULT 0,
  `TotalBins` INT NOT NULL DEFAULT 0,
  `SlotSize` INT NOT NULL DEFAULT 0,
  `MIN` INT NOT NULL DEFAULT 0,
  `MAX` INT NOT NULL DEFAULT 0,
  `IssuePrice` DECIMAL(19,4) NOT NULL DEFAULT 0,
  `CoilType` TINYINT UNSIGNED NOT NULL DEFAULT 0,
  `CoilPitch` TINYINT UNSIGNED NOT NULL DEFAULT 0,
  `DesiredRow` TINYINT UNSIGNED NOT NULL DEFAULT 0,
  `DesiredSlot` TINYINT UNSIGNED NOT NULL DEFAULT 0,
  `GroupCoils` TINYINT(1) NOT NULL DEFAULT 0,
  `Description` VARCHAR(255) NULL,
  `OrderNo` VARCHAR(255) NULL,
  `OrderQty` INT NOT NULL DEFAULT 0,
  `UnitPrice` DOUBLE NULL,
  `Comments` VARCHAR(255) NULL,
  `Unit` VARCHAR(255) NULL,
  `IssueType` INT NOT NULL DEFAULT 0,
  `AccountNo` VARCHAR(255) NULL,
  `CostCenter` VARCHAR(255) NULL,
  `CribBinNO` VARCHAR(255) NULL,
  `SerialNo` VARCHAR(255) NULL,
  `OnHandSince` DATETIME NULL
);
CREATE TABLE Customer (
  `CustomerID` VARCHAR(50) NOT NULL PRIMARY KEY,
  `CustomerName` VARCHAR(255) NULL
);
CREATE TABLE pSiteProfile (
  `RecordID` INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `CustomerID` VARCHAR(255) NULL,
  `SiteID` VARCHAR(255) NULL
);
CREATE TABLE Opportunity (
  `OpportunityDate` DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  `Name` VARCHAR(255) NULL,
  `SiteID` VARCHAR(255) NULL,
  `EmployeeID` VARCHAR(255) NULL,
  `OpportunityDescription` VARCHAR(255) NULL,
  `OpportunityID` INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `OpportunityStatusNo` TINYINT UNSIGNED NULL,
  `OpportunityOwner` VARCHAR(255) NULL,
  `UsageType` TINYINT UNSIGNED NULL,
  `SortBy` VARCHAR(255) NULL,
  `Approved` TINYINT UNSIGNED NULL,
  `SafetyStockLevel` TINYINT UNSIGNED NULL,
  `MachineType` VARCHAR(255) NULL,
  `Notes` VARCHAR(255) NULL,
  `ApprovedBy` VARCHAR(255) NULL,
  `ApprovedDate` DATETIME NULL
);
CREATE TABLE OpportunityItem (
  `OpportunityItemID` INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `OpportunityID` INT NOT NULL DEFAULT 0,
  `SalesItemID` INT NOT NULL DEFAULT 0,
  `CurrentUsage` VARCHAR(255) NULL,
  `DefaultIssueType` VARCHAR(255) NULL,
  `DefaultIssueQty` VARCHAR(255) NULL,
  `CustomerItemNumber` VARCHAR(255) NULL,
  `EndUserNumber` VARCHAR(255) NULL,
  `WeeklyReplen` VARCHAR(255) NULL,
  `BiWeeklyReplen` VARCHAR(255) NULL,
  `WeeklyReplen2x` VARCHAR(255) NULL,
  `WeeklyReplen3x` VARCHAR(255) NULL,
  `WeeklyReplen4x` VARCHAR(255) NULL,
  `WeeklyReplen5x` VARCHAR(255) NULL,
  `PSWeeklyBinsNeeded` VARCHAR(255) NULL,
  `PSBiWeeklyBinsNeeded` VARCHAR(255) NULL,
  `PSWeekly2xBinsNeeded` VARCHAR(255) NULL,
  `PSWeekly3xBinsNeeded` VARCHAR(255) NULL,
  `PSWeekly4xBinsNeeded` VARCHAR(255) NULL,
  `PSWeekly5xBinsNeeded` VARCHAR(255) NULL,
  `TBWeeklyCoilsNeeded` VARCHAR(255) NULL,
  `TBBiWeeklyCoilsNeeded` VARCHAR(255) NULL,
  `TBWeekly2xCoilsNeeded` VARCHAR(255) NULL,
  `TBWeekly3xCoilsNeeded` VARCHAR(255) NULL,
  `TBWeekly4xCoilsNeeded` VARCHAR(255) NULL,
  `TBWeekly5xCoilsNeeded` VARCHAR(255) NULL,
  `WSBinSizeWeekly` VARCHAR(255) NULL,
  `WSBinSizeBiWeekly` VARCHAR(255) NULL,
  `WSBinSize2xWeekly` VARCHAR(255) NULL,
  `WSBinSize3xWeekly` VARCHAR(255) NULL,
  `WSBinSize4xWeekly` VARCHAR(255) NULL,
  `WSBinSize5xWeekly` VARCHAR(255) NULL,
  `WSWeeklyBinsNeeded` VARCHAR(255) NULL,
  `WSBiWeeklyBinsNeeded` VARCHAR(255) NULL,
  `WSWeekly2xBinsNeeded` VARCHAR(255) NULL,
  `WSWeekly3xBinsNeeded` VARCHAR(255) NULL,
  `WSWeekly4xBinsNeeded` VARCHAR(255) NULL,
  `WSWeekly5xBinsNeeded` VARCHAR(255) NULL,
  `PLWeeklyBinsNeeded` VARCHAR(255) NULL,
  `PLBiWeeklyBinsNeeded` VARCHAR(255) NULL,
  `PLWeekly2xBinsNeeded` VARCHAR(255) NULL,
  `PLWeekly3xBinsNeeded` VARCHAR(255) NULL,
  `PLWeekly4xBinsNeeded` VARCHAR(255) NULL,
  `PLWeekly5xBinsNeeded` VARCHAR(255) NULL,
  `ManufacturerName` VARCHAR(255) NULL,
  `MfrPartNumber` VARCHAR(255) NULL,
  `ItemDescription` VARCHAR(255) NULL,
  `PSBinSize` VARCHAR(255) NULL,
  `TBCoilSize` VARCHAR(255) NULL,
  `TBCoilSlot` VARCHAR(255) NULL,
  `TBAccessories` VARCHAR(255) NULL,
  `TBType` INT NOT NULL DEFAULT 0,
  `PLLockerSize` VARCHAR(255) NULL,
  `PLMaxLockerCapacity` INT NOT NULL DEFAULT 0,
  `SalesItemStatusNo` TINYINT UNSIGNED NULL,
  `Notes` VARCHAR(255) NULL,
  `PLPushover` TINYINT(1) NULL,
  `OvrWeeklyReplen` INT NULL,
  `PSPieBin` TINYINT(1) NULL,
  `UsePSLocker` TINYINT(1) NULL,
  `PSLockerSizeType` VARCHAR(255) NULL,
  `PSNoOfLockers` INT NULL,
  `TBRiser` TINYINT(1) NULL,
  `TBFlipBar` TINYINT(1) NULL,
  `TBVerticalPartition` TINYINT(1) NULL,
  `ItemHeight` DECIMAL(19,4) NULL,
  `ItemLength` DECIMAL(19,4) NULL,
  `ItemWidth` DECIMAL(19,4) NULL,
  `ItemWeight` DECIMAL(19,4) NULL,
  `PSSizingComplete` TINYINT(1) NULL,
  `WSSizingComplete` TINYINT(1) NULL
);
CREATE TABLE OpportunityItemDetail (
  `OpportunityItemDetailID` INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `SalesItemDetailID` INT NOT NULL DEFAULT 0,
  `OpportunityItemID` INT NOT NULL DEFAULT 0,
  `PSBinSize` VARCHAR(255) NULL,
  `TBCoilSize` VARCHAR(255) NULL,
  `TBCoilSlot` VARCHAR(255) NULL,
  `WSBinSize` VARCHAR(255) NULL,
  `WSMaxBinCapacity` INT NOT NULL DEFAULT 0,
  `PSLockerSize` VARCHAR(255) NULL,
  `PSMaxLockerCapacity` INT NOT NULL DEFAULT 0
);
CREATE TABLE pSalesItem (
  `SalesItemID` INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `ManufacturerName` VARCHAR(255) NULL,
  `MfrPartNumber` VARCHAR(255) NULL,
  `ItemDescription` VARCHAR(255) NULL,
  `PSBinSize` VARCHAR(255) NULL,
  `TBCoilSize` VARCHAR(255) NULL,
  `TBCoilSlot` VARCHAR(255) NULL,
  `TBType` INT NOT NULL DEFAULT 0,
  `WSBinSize` VARCHAR(255) NULL,
  `PLLockerSize` VARCHAR(255) NULL,
  `PLMaxLockerCapacity` INT NOT NULL DEFAULT 0,
  `DefaultIssueType` VARCHAR(255) NULL,
  `CustomerItemNumber` VARCHAR(255) NULL,
  `PSPieBin` TINYINT(1) NULL,
  `TBRiser` TINYINT(1) NULL,
  `TBFlipBar` TINYINT(1) NULL,
  `TBVerticalPartition` TINYINT(1) NULL,
  `Notes` VARCHAR(255) NULL,
  `ItemHeight` DECIMAL(19,4) NULL,
  `ItemLength` DECIMAL(19,4) NULL,
  `ItemWidth` DECIMAL(19,4) NULL,
  `ItemWeight` DECIMAL(19,4) NULL
);
CREATE TABLE SalesItemDetail (
  `SalesItemDetailID` INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `SalesItemID` INT NOT NULL DEFAULT 0,
  `PSBinSize` VARCHAR(255) NULL,
  `TBCoilSize` VARCHAR(255) NULL,
  `TBCoilSlot` VARCHAR(255) NULL,
  `WSBinSize` VARCHAR(255) NULL,
  `WSMaxBinCapacity` INT NOT NULL DEFAULT 0,
  `PSLockerSize` VARCHAR(255) NULL,
  `PSMaxLockerCapacity` INT NOT NULL DEFAULT 0
);
CREATE TABLE pSalesMachine (
  `MachineID` INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `SalesItemID` INT NOT NULL DEFAULT 0,
  `WSBinSize` VARCHAR(255) NULL,
  `WSMaxQtyTyperBin` VARCHAR(255) NULL,
  `TBCoilSize` VARCHAR(255) NULL,
  `TBType` VARCHAR(255) NULL,
  `TBAccessories` VARCHAR(255) NULL,
  `TBPreferredRow` VARCHAR(255) NULL,
  `PSBinSize` VARCHAR(255) NULL,
  `PLLockerSize` VARCHAR(255) NULL,
  `PLMaxFitinBin` VARCHAR(255) NULL,
  `MSLockerSize` VARCHAR(255) NULL,
  `MSMaxFitinBin` VARCHAR(255) NULL
);
CREATE TABLE JobStatus (
  `JobStatusNo` TINYINT UNSIGNED NOT NULL PRIMARY KEY,
  `JobStatusDescription` VARCHAR(255) NULL
);
CREATE TABLE MachineType (
  `MachineNo` TINYINT UNSIGNED NOT NULL PRIMARY KEY,
  `MachineDescription` VARCHAR(255) NULL
);
CREATE TABLE CoilType (
  `CoilTypeNo` TINYINT UNSIGNED NOT NULL PRIMARY KEY,
  `CoilTypeDescription` VARCHAR(255) NULL
);
CREATE TABLE PendingRecStatus (
  `PendingRecStatusNo` TINYINT UNSIGNED NOT NULL PRIMARY KEY,
  `PendingRecStatusDescription` VARCHAR(255) NULL
);
CREATE TABLE SalesItemStatus (
  `SalesItemStatusNo` TINYINT UNSIGNED NOT NULL PRIMARY KEY,
  `SalesItemStatusDescription` VARCHAR(255) NULL
);
CREATE TABLE `GLOBALSETTINGS` (
  `GLOBALSETTINGS_AddDate` DATETIME NULL,
  `GLOBALSETTINGS_AddUID` VARCHAR(12) NULL,
  `GLOBALSETTINGS_UpdateDate` DATETIME NULL,
  `GLOBALSETTINGS_UpdateUID` VARCHAR(12) NULL,
  `Int` INT NULL,
  `KeyName` VARCHAR(50) NOT NULL,
  `String` TEXT NULL,
  PRIMARY KEY (`KeyName`)
);
CREATE TABLE `TABLEAUDIT` (
  `TableAuditSchemaID` INT NULL,
  `TableAuditType` TINYINT UNSIGNED NULL,
  `TableName` VARCHAR(50) NOT NULL,
  PRIMARY KEY (`TableName`)
);
CREATE TABLE `TABLEAUDITFIELD` (
  `FieldAuditType` TINYINT UNSIGNED NULL,
  `FieldName` VARCHAR(50) NULL,
  `TableAuditFieldNo` INT NOT NULL AUTO_INCREMENT,
  `TableName` VARCHAR(50) NULL,
  PRIMARY KEY (`TableAuditFieldNo`)
);
CREATE TABLE `TABLEAUDITHISTORY` (
  `AuditDate` DATETIME NULL,
  `AuditType` TINYINT UNSIGNED NULL,
  `AuditUID` VARCHAR(12) NULL,
  `CurrentValue` VARCHAR(50) NULL,
  `FieldName` VARCHAR(50) NULL,
  `KeyValue` VARCHAR(50) NULL,
  `PreviousValue` VARCHAR(50) NULL,
  `TableAuditHistoryNo` INT NOT NULL AUTO_INCREMENT,
  `TableName` VARCHAR(50) NULL,
  PRIMARY KEY (`TableAuditHistoryNo`)
);
CREATE TABLE SYSTEMVALUE (
  `SVNumber` INT NOT NULL,
  `SVType` INT NOT NULL,
  `SVName` VARCHAR(50) NULL,
  `SVDescription` VARCHAR(255) NULL,
  PRIMARY KEY (SVType, SVNumber)
);
-- The lookup rows: the staged-row and sales-item statuses as their enums in crm.cs number them, the
-- coil types as pItem.CoilType numbers them, the machine types MachineConfigController tells apart,
-- and the usage and safety stock system values (SVType 1 and 2) of the Solution Generator.
INSERT INTO PendingRecStatus (PendingRecStatusNo, PendingRecStatusDescription) VALUES (0, 'New'), (1, 'Valid'), (2, 'Broken'), (3, 'Imported');
INSERT INTO SalesItemStatus (SalesItemStatusNo, SalesItemStatusDescription) VALUES (0, 'New'), (1, 'Match'), (2, 'Multiple'), (3, 'Not Found');
INSERT INTO CoilType (CoilTypeNo, CoilTypeDescription) VALUES (0, 'Small'), (1, 'Large'), (2, 'Dual');
INSERT INTO MachineType (MachineNo, MachineDescription) VALUES (1, 'ProStock'), (2, 'Toolbox');
INSERT INTO SYSTEMVALUE VALUES (1, 0, 'UsageType', 'Usage Type'), (0, 1, 'Weekly', 'Weekly Usage'), (1, 1, 'Monthly', 'Monthly Usage'), (2, 1, 'Annual', 'Annual Usage');
INSERT INTO SYSTEMVALUE VALUES (2, 0, 'Safety Stock', NULL), (0, 2, 'Two Weeks', NULL), (1, 2, 'Three Weeks', NULL), (2, 2, 'One Month', NULL);
-- A staged row comes in New (0), the status the rule check and the import read for a row not yet checked.
CREATE TRIGGER pEmployee_New BEFORE INSERT ON pEmployee FOR EACH ROW SET NEW.PendingRecStatusNo = IFNULL(NEW.PendingRecStatusNo, 0);
CREATE TRIGGER pStation_New BEFORE INSERT ON pStation FOR EACH ROW SET NEW.PendingRecStatusNo = IFNULL(NEW.PendingRecStatusNo, 0);
CREATE TRIGGER pUser1_New BEFORE INSERT ON pUser1 FOR EACH ROW SET NEW.PendingRecStatusNo = IFNULL(NEW.PendingRecStatusNo, 0);
CREATE TRIGGER pUser2_New BEFORE INSERT ON pUser2 FOR EACH ROW SET NEW.PendingRecStatusNo = IFNULL(NEW.PendingRecStatusNo, 0);
CREATE TRIGGER pUser3_New BEFORE INSERT ON pUser3 FOR EACH ROW SET NEW.PendingRecStatusNo = IFNULL(NEW.PendingRecStatusNo, 0);
CREATE TRIGGER pUser4_New BEFORE INSERT ON pUser4 FOR EACH ROW SET NEW.PendingRecStatusNo = IFNULL(NEW.PendingRecStatusNo, 0);
CREATE TRIGGER pUser5_New BEFORE INSERT ON pUser5 FOR EACH ROW SET NEW.PendingRecStatusNo = IFNULL(NEW.PendingRecStatusNo, 0);
CREATE TRIGGER pUser6_New BEFORE INSERT ON pUser6 FOR EACH ROW SET NEW.PendingRecStatusNo = IFNULL(NEW.PendingRecStatusNo, 0);
-- Schema revision (SchemaChangeMgr): the Pending list stays below the second-generation numbers, so
-- its revision is kept in the legacy key, at the list's last change; the settings table is audited
-- (as the revision check enables it: with the Pending schema's number, 3).
INSERT INTO GLOBALSETTINGS (KeyName, `Int`) VALUES ('PendingDatabase_UpdateRevision2', 0), ('PendingDatabase_UpdateRevision', 12);
INSERT INTO TABLEAUDIT (TableName, TableAuditType) VALUES ('GLOBALSETTINGS', 3);
-- SQL Server functions that the framework's own SQL calls.
CREATE FUNCTION DB_NAME() RETURNS VARCHAR(64) DETERMINISTIC RETURN DATABASE();
CREATE FUNCTION GETDATE() RETURNS DATETIME NOT DETERMINISTIC RETURN NOW();
