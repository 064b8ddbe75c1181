-- Schema of the "Base" database (and of "CNS" when it shares it): the tables that mapping.config
-- and CNS.config map, as a database at the newest schema revision has them, and the rows the
-- start of the program reads (the schema revisions; no upgrade is pending). MariaDB stands in for
-- SQL Server: table and column names are case-insensitive (lower_case_table_names=1).

CREATE TABLE `ACCESSCODE` (
  `AccessCode` VARCHAR(20) NOT NULL,
  `AccessCodeDescription` VARCHAR(255) NULL,
  PRIMARY KEY (`AccessCode`)
);

CREATE TABLE `ACTIONCODE` (
  `ActionCodeDescription` VARCHAR(255) NULL,
  `ActionCode` VARCHAR(20) NOT NULL,
  `IssueOption` TINYINT UNSIGNED NULL,
  `OvrOrderOption` TINYINT UNSIGNED NULL,
  PRIMARY KEY (`ActionCode`)
);

CREATE TABLE `ALTVENDOR` (
  `AllowAsSubstitute` TINYINT UNSIGNED NULL,
  `ALTVENDOR_AddDate` DATETIME NULL,
  `ALTVENDOR_AddUID` VARCHAR(12) NULL,
  `ALTVENDOR_UpdateDate` DATETIME NULL,
  `ALTVENDOR_UpdateUID` VARCHAR(12) NULL,
  `AutoPurchase` SMALLINT NULL,
  `BlanketPONo` INT NULL,
  `BreakQuantity1` INT NULL,
  `BreakQuantity2` INT NULL,
  `BreakQuantity3` INT NULL,
  `BreakQuantity4` INT NULL,
  `BreakQuantity5` INT NULL,
  `BreakQuantity6` INT NULL,
  `CaseSize` INT NULL,
  `Comments` VARCHAR(255) NULL,
  `Cost` DECIMAL(19,4) NULL,
  `Cost1` DECIMAL(19,4) NULL,
  `Cost2` DECIMAL(19,4) NULL,
  `Cost3` DECIMAL(19,4) NULL,
  `Cost4` DECIMAL(19,4) NULL,
  `Cost5` DECIMAL(19,4) NULL,
  `Cost6` DECIMAL(19,4) NULL,
  `DistCost` DECIMAL(19,4) NULL,
  `ItemNumber` VARCHAR(12) NULL,
  `MinOrder` INT NULL,
  `PriceExpiration` DATETIME NULL,
  `RecNumber` INT NOT NULL AUTO_INCREMENT,
  `SalesTaxable` SMALLINT NULL,
  `UnitOfMeasure` VARCHAR(20) NULL,
  `VendorItemNumber` VARCHAR(12) NULL,
  `VendorNumber` VARCHAR(12) NULL,
  PRIMARY KEY (`RecNumber`)
);

CREATE TABLE `ASN` (
  `ASNID` INT NOT NULL AUTO_INCREMENT,
  `BoxCount` INT NULL,
  `Comments` VARCHAR(255) NULL,
  `DateShipped` DATETIME NULL,
  `FileName` VARCHAR(255) NULL,
  `ImportDate` DATETIME NULL,
  `PONumber` INT NULL,
  `PackingListNumber` INT NULL,
  `RecordType` TINYINT UNSIGNED NULL,
  `ShipmentNumber` INT NULL,
  PRIMARY KEY (`ASNID`)
);

CREATE TABLE `ASNDETAIL` (
  `ASNDetailID` INT NOT NULL AUTO_INCREMENT,
  `ASNID` INT NULL,
  `BlanketPO` VARCHAR(50) NULL,
  `Comments` VARCHAR(255) NULL,
  `CribBin` VARCHAR(12) NULL,
  `CurrentStatus` TINYINT UNSIGNED NULL,
  `DateOrdered` DATETIME NULL,
  `Item` VARCHAR(12) NULL,
  `ItemDescription` VARCHAR(255) NULL,
  `PODOriginalSeqNo` INT NULL,
  `ProcessedDate` DATETIME NULL,
  `Quantity` INT NULL,
  `RecdQuantity` INT NULL,
  `ResponseStatus` VARCHAR(20) NULL,
  `ScanCode` VARCHAR(20) NULL,
  `ShipmentNumber` INT NULL,
  `UnitCost` DECIMAL(19,4) NULL,
  `VendorItemNumber` VARCHAR(12) NULL,
  `VendorNumber` VARCHAR(12) NULL,
  PRIMARY KEY (`ASNDetailID`)
);

CREATE TABLE `ASSET` (
  `ASSET_AddDate` DATETIME NULL,
  `ASSET_AddUID` VARCHAR(12) NULL,
  `AssetDateInService` DATETIME NULL,
  `AssetDescription` VARCHAR(255) NULL,
  `AssetID` VARCHAR(20) NULL,
  `AssetInactive` BOOLEAN NULL,
  `AssetLocation` VARCHAR(50) NULL,
  `AssetMTBF` DECIMAL(19,4) NULL,
  `AssetManufacturer` VARCHAR(50) NULL,
  `AssetMaxRunUnits` INT NULL,
  `AssetModelNumber` VARCHAR(20) NULL,
  `AssetNo` INT NOT NULL AUTO_INCREMENT,
  `AssetRunUnits` INT NULL,
  `AssetSerialNumber` VARCHAR(16) NULL,
  `AssetTypeNo` SMALLINT NULL,
  `ASSET_UpdateDate` DATETIME NULL,
  `ASSET_UpdateUID` VARCHAR(12) NULL,
  `AssetUser1` VARCHAR(50) NULL,
  `AssetUser2` VARCHAR(50) NULL,
  `AssetUser3` VARCHAR(50) NULL,
  `AssetUser4` VARCHAR(50) NULL,
  `AssetUser5` VARCHAR(50) NULL,
  `AssetUser6` VARCHAR(50) NULL,
  `AssetWarrantyDate` DATETIME NULL,
  `LockOutTagOut` VARCHAR(50) NULL,
  PRIMARY KEY (`AssetNo`)
);

CREATE TABLE `ATRSETTINGS` (
  `ATRSettingsNo` INT NOT NULL AUTO_INCREMENT,
  `Crib` INT NULL,
  `Int` INT NULL,
  `KeyName` VARCHAR(50) NULL,
  `LockOption` TINYINT UNSIGNED NULL,
  `SettingsTemplateNo` INT NULL,
  `SiteID` VARCHAR(12) NULL,
  `String` TEXT NULL,
  PRIMARY KEY (`ATRSettingsNo`)
);

CREATE TABLE `ATTRIBUTEDEF` (
  `AttributeClassNo` INT NULL,
  `AttributeComments` VARCHAR(255) NULL,
  `AttributeDefNo` INT NOT NULL AUTO_INCREMENT,
  `AttributeDefinition` VARCHAR(50) NULL,
  `AttributeDesc1Code` VARCHAR(20) NULL,
  `AttributeDesc2Code` VARCHAR(20) NULL,
  `AttributeIDCode` VARCHAR(20) NULL,
  `AttributeMaxValue` DECIMAL(19,4) NULL,
  `AttributeMinValue` DECIMAL(19,4) NULL,
  `AttributeName` VARCHAR(50) NULL,
  `AttributeSequence` TINYINT UNSIGNED NULL,
  `AttributeTypeNo` TINYINT UNSIGNED NULL,
  `ATTRIBUTEDEF_AddDate` DATETIME NULL,
  `ATTRIBUTEDEF_AddUID` VARCHAR(12) NULL,
  `ATTRIBUTEDEF_UpdateDate` DATETIME NULL,
  `ATTRIBUTEDEF_UpdateUID` VARCHAR(12) NULL,
  `NonUnique` BOOLEAN NULL,
  `OvrAVLAttributeDefNo` INT NULL,
  `UseValueList` BOOLEAN NULL,
  `ValueDesc1GenType` TINYINT UNSIGNED NULL,
  `ValueDesc1Len` TINYINT UNSIGNED NULL,
  `ValueDesc2GenType` TINYINT UNSIGNED NULL,
  `ValueDesc2Len` TINYINT UNSIGNED NULL,
  `ValueIDGenType` TINYINT UNSIGNED NULL,
  `ValueIDLen` TINYINT UNSIGNED NULL,
  `ValueOptional` BOOLEAN NULL,
  PRIMARY KEY (`AttributeDefNo`)
);

CREATE TABLE `ATTRIBUTETYPE` (
  `AttributeTypeName` VARCHAR(50) NULL,
  `AttributeTypeNo` TINYINT UNSIGNED NOT NULL,
  PRIMARY KEY (`AttributeTypeNo`)
);

CREATE TABLE `ATTRIBUTEVALUE` (
  `AttributeCINo` INT NULL,
  `AttributeDefNo` INT NULL,
  `AttributeValueNo` INT NOT NULL AUTO_INCREMENT,
  `CValue` VARCHAR(50) NULL,
  `FValue` DECIMAL(19,4) NULL,
  `OvrFValue` BOOLEAN NULL,
  PRIMARY KEY (`AttributeValueNo`)
);

CREATE TABLE `ATTRIBUTEVALUELIST` (
  `AVLAbbreviation` VARCHAR(50) NULL,
  `AVLAttributeDefNo` INT NULL,
  `AVLFValue` DECIMAL(19,4) NULL,
  `AVLOvrFValue` BOOLEAN NULL,
  `AVLSequence` INT NULL,
  `AVLText` VARCHAR(255) NULL,
  `AttributeValueListNo` INT NOT NULL AUTO_INCREMENT,
  PRIMARY KEY (`AttributeValueListNo`)
);

CREATE TABLE `BARCODEMAPPING` (
  `BarCodeMappingNo` INT NOT NULL AUTO_INCREMENT,
  `DestinationMask` VARCHAR(50) NULL,
  `MappingType` TINYINT UNSIGNED NULL,
  `Sequence` INT NULL,
  `SiteID` VARCHAR(12) NULL,
  `SourceMask` VARCHAR(50) NULL,
  PRIMARY KEY (`BarCodeMappingNo`)
);

CREATE TABLE `BATCHLOG` (
  `BatchCrib` SMALLINT NULL,
  `BatchDeviceId` VARCHAR(20) NULL,
  `BatchEmployee` VARCHAR(50) NULL,
  `BatchHomeCrib` SMALLINT NULL,
  `BatchIssuedTo` VARCHAR(50) NULL,
  `BatchItemQualifier` VARCHAR(50) NULL,
  `BatchLogBatchId` INT NULL,
  `BatchLogMsg` VARCHAR(50) NULL,
  `BatchLogNo` INT NOT NULL AUTO_INCREMENT,
  `BatchMode` VARCHAR(50) NULL,
  `BatchPONumber` INT NULL,
  `BatchQuantity` INT NULL,
  `BatchRFIDNo` INT NULL,
  `BatchRFIDTransNo` INT NULL,
  `BatchReasonCode` VARCHAR(255) NULL,
  `BatchSequenceNo` INT NULL,
  `BatchStatusCode` INT NULL,
  `BatchStatusDate` DATETIME NULL,
  `BatchTransDate` DATETIME NULL,
  `BatchTransferID` VARCHAR(20) NULL,
  `BatchUser1` VARCHAR(50) NULL,
  `BatchUser2` VARCHAR(50) NULL,
  `BatchUser3` VARCHAR(50) NULL,
  `BatchUser4` VARCHAR(50) NULL,
  `BatchUser5` VARCHAR(50) NULL,
  `BatchUser6` VARCHAR(50) NULL,
  `BatchWOID` VARCHAR(20) NULL,
  PRIMARY KEY (`BatchLogNo`)
);

CREATE TABLE `BINARYIMAGE` (
  `BinaryImageNo` INT NOT NULL AUTO_INCREMENT,
  `DateCreated` DATETIME NULL,
  `EmployeeID` VARCHAR(12) NULL,
  `FileExt` VARCHAR(255) NULL,
  `FileName` VARCHAR(255) NULL,
  `ImageData` LONGBLOB NULL,
  `ImageDataCRC` INT NULL,
  `ImageDescription` VARCHAR(255) NULL,
  `ImageSize` INT NULL,
  `ImageSourceType` INT NULL,
  `RetentionType` TINYINT UNSIGNED NULL,
  PRIMARY KEY (`BinaryImageNo`)
);

CREATE TABLE `BINFIFO` (
  `BinFIFOCost` DECIMAL(19,4) NULL,
  `BinFIFOCribBin` VARCHAR(12) NULL,
  `BinFIFODate` DATETIME NULL,
  `BinFIFONo` INT NOT NULL AUTO_INCREMENT,
  `BinFIFOQuantity` INT NULL,
  `BinFIFOStatus` TINYINT UNSIGNED NULL,
  `BinFIFOTransNo` INT NULL,
  `BinFIFOType` TINYINT UNSIGNED NULL,
  PRIMARY KEY (`BinFIFONo`)
);

CREATE TABLE `BINFIFOTYPE` (
  `BinFIFOType` TINYINT UNSIGNED NOT NULL,
  `BinFIFOTypeDescription` VARCHAR(255) NULL,
  PRIMARY KEY (`BinFIFOType`)
);

CREATE TABLE `BINLABEL` (
  `CribBin` VARCHAR(12) NULL,
  `DateOfRun` DATETIME NULL,
  `Description1` VARCHAR(255) NULL,
  `Description2` VARCHAR(255) NULL,
  `Id` INT NOT NULL AUTO_INCREMENT,
  `ItemNumber` VARCHAR(12) NULL,
  `Quantity` INT NULL,
  `ShortDesc` VARCHAR(50) NULL,
  `UPCCode` VARCHAR(20) NULL,
  `UniqueLabelRun` INT NULL,
  PRIMARY KEY (`Id`)
);

CREATE TABLE `BLANKETPO` (
  `BlanketNumber` VARCHAR(20) NULL,
  `BlanketPONo` INT NOT NULL AUTO_INCREMENT,
  `BlanketPOSiteID` VARCHAR(12) NULL,
  `ExpirationDate` DATETIME NULL,
  `InactiveBlanketPO` BOOLEAN NULL,
  `VendorNumber` VARCHAR(12) NULL,
  PRIMARY KEY (`BlanketPONo`)
);

CREATE TABLE `BUYERGROUP` (
  `BuyerGroupDescription` VARCHAR(255) NULL,
  `BuyerGroup` VARCHAR(50) NOT NULL,
  PRIMARY KEY (`BuyerGroup`)
);

CREATE TABLE `CALIBRATIONREFERENCE` (
  `CalibrationReferenceID` INT NOT NULL AUTO_INCREMENT,
  `CreationDate` DATETIME NULL,
  `Description` VARCHAR(255) NULL,
  `Revision` INT NULL,
  `Tolerance` DECIMAL(19,4) NULL,
  PRIMARY KEY (`CalibrationReferenceID`)
);

CREATE TABLE `CAMERA` (
  `CameraID` VARCHAR(20) NOT NULL,
  `Crib` INT NULL,
  `Description` VARCHAR(255) NULL,
  `ImageURL` VARCHAR(255) NULL,
  `Password` VARCHAR(50) NULL,
  `UserName` VARCHAR(20) NULL,
  PRIMARY KEY (`CameraID`)
);

CREATE TABLE `CHECKLIST` (
  `CheckListDescription` VARCHAR(255) NULL,
  `CheckListNo` INT NOT NULL AUTO_INCREMENT,
  `ItemNumber` VARCHAR(12) NULL,
  PRIMARY KEY (`CheckListNo`)
);

CREATE TABLE `CHECKOUT` (
  `CheckOutRFIDNo` INT NULL,
  `CheckoutFODControl` TINYINT UNSIGNED NULL,
  `Consignment` INT NULL,
  `Cost` DECIMAL(19,4) NULL,
  `CribBin` VARCHAR(12) NULL,
  `DATEDUE` DATETIME NULL,
  `DateIssued` DATETIME NULL,
  `Description1` VARCHAR(255) NULL,
  `Description2` VARCHAR(255) NULL,
  `Employee` VARCHAR(50) NULL,
  `Id` INT NOT NULL AUTO_INCREMENT,
  `Item` VARCHAR(12) NULL,
  `ItemType` SMALLINT NULL,
  `LotNo` INT NULL,
  `Quantity` SMALLINT NULL,
  `SerialID` VARCHAR(16) NULL,
  `Serialized` INT NULL,
  `User1` VARCHAR(50) NULL,
  `User2` VARCHAR(50) NULL,
  `User3` VARCHAR(50) NULL,
  `User4` VARCHAR(50) NULL,
  `User5` VARCHAR(50) NULL,
  `User6` VARCHAR(50) NULL,
  PRIMARY KEY (`Id`)
);

CREATE TABLE `CLASSDEF` (
  `ClassDesc1Code` VARCHAR(20) NULL,
  `ClassDesc2Code` VARCHAR(20) NULL,
  `ClassIDCode` VARCHAR(20) NULL,
  `ClassName` VARCHAR(50) NULL,
  `ClassNo` INT NOT NULL AUTO_INCREMENT,
  `DefaultItemTypeNo` SMALLINT NULL,
  `DefaultSerialized` BOOLEAN NULL,
  `MinSeqDigits` INT NULL,
  `NextSeqID` INT NULL,
  `ParentClassNo` INT NULL,
  `UseSeqID` BOOLEAN NULL,
  PRIMARY KEY (`ClassNo`)
);

CREATE TABLE `CLASSKEYWORD` (
  `ClassKeywordNo` INT NOT NULL AUTO_INCREMENT,
  `ClassNo` INT NULL,
  `Keyword` VARCHAR(50) NULL,
  PRIMARY KEY (`ClassKeywordNo`)
);

CREATE TABLE `CMAXREQUESTS` (
  `Action` VARCHAR(50) NULL,
  `BatchID` INT NULL,
  `BinQuantity` INT NULL,
  `ComputerName` VARCHAR(50) NULL,
  `CribBin` VARCHAR(12) NULL,
  `Id` INT NOT NULL AUTO_INCREMENT,
  `Instructions` VARCHAR(255) NULL,
  `Quantity` INT NULL,
  `RequestDate` DATETIME NULL,
  `Requestor` VARCHAR(50) NULL,
  `Status` INT NULL,
  PRIMARY KEY (`Id`)
);

CREATE TABLE `COMMONITEM` (
  `CIDateCreated` DATETIME NULL,
  `CIDateLastModified` DATETIME NULL,
  `CIDescription1` VARCHAR(255) NULL,
  `CIDescription1Ovr` BOOLEAN NULL,
  `CIDescription2` VARCHAR(255) NULL,
  `CIDescription2Ovr` BOOLEAN NULL,
  `CIGenSequence` INT NULL,
  `CILocked` BOOLEAN NULL,
  `CINo` INT NOT NULL AUTO_INCREMENT,
  `CINumber` VARCHAR(12) NULL,
  `CINumberOvr` BOOLEAN NULL,
  `CIRevision` INT NULL,
  `ClassNo` INT NULL,
  `COMMONITEM_AddDate` DATETIME NULL,
  `COMMONITEM_AddUID` VARCHAR(12) NULL,
  `COMMONITEM_UpdateDate` DATETIME NULL,
  `COMMONITEM_UpdateUID` VARCHAR(12) NULL,
  PRIMARY KEY (`CINo`)
);

CREATE TABLE `CRAFTCODE` (
  `CraftCode` VARCHAR(20) NOT NULL,
  `CraftCodeSiteID` VARCHAR(12) NULL,
  `CraftDescription` VARCHAR(255) NULL,
  `CraftHourlyRate` DECIMAL(19,4) NULL,
  PRIMARY KEY (`CraftCode`)
);

CREATE TABLE `CRIB` (
  `ATRAlertEmailAddress` VARCHAR(255) NULL,
  `AlertEMailAddress` VARCHAR(255) NULL,
  `AutoDeleteOption` TINYINT UNSIGNED NULL,
  `BinTypeOption` TINYINT UNSIGNED NULL,
  `Comments` VARCHAR(255) NULL,
  `CRIB_AddDate` DATETIME NULL,
  `CRIB_AddUID` VARCHAR(12) NULL,
  `CribArea` VARCHAR(50) NULL,
  `CribCheckOutTimeLimit` SMALLINT NULL,
  `CribFODOption` TINYINT UNSIGNED NULL,
  `Crib` SMALLINT NOT NULL,
  `CribOrderType` TINYINT UNSIGNED NULL,
  `CribSettingsTemplateNo` INT NULL,
  `CribStockFromCrib` SMALLINT NULL,
  `CribTelephone` VARCHAR(50) NULL,
  `CribType` SMALLINT NULL,
  `CRIB_UpdateDate` DATETIME NULL,
  `CRIB_UpdateUID` VARCHAR(12) NULL,
  `CribUserOverrideNo` INT NULL,
  `CribVendorNumber` VARCHAR(12) NULL,
  `CribVendorOption` TINYINT UNSIGNED NULL,
  `DeviceComputerName` VARCHAR(50) NULL,
  `DeviceCrib` INT NULL,
  `EnableSiteTransfers` BOOLEAN NULL,
  `ItemCentricOption` TINYINT UNSIGNED NULL,
  `LabelPrinterName` VARCHAR(255) NULL,
  `Name` VARCHAR(50) NULL,
  `NextSeqBin` VARCHAR(50) NULL,
  `OrderReviewOption` TINYINT UNSIGNED NULL,
  `PrimaryCrib` INT NULL,
  `RequireWOForIssue` BOOLEAN NULL,
  `ReturnToCrib` SMALLINT NULL,
  `SiteID` VARCHAR(12) NULL,
  `TrackSpaceOption` TINYINT UNSIGNED NULL,
  `TransferInPackageSize` BOOLEAN NULL,
  `User1` INT NULL,
  `User2` INT NULL,
  `CRIBBILLINGOPTION` TINYINT UNSIGNED NULL,
  `CRIBSTOPORDERING` BOOLEAN NULL,
  PRIMARY KEY (`Crib`)
);

CREATE TABLE `CRIBSPACE` (
  `AutoDeleteOption` TINYINT UNSIGNED NULL,
  `BinPrefix` VARCHAR(50) NULL,
  `BoxSize` VARCHAR(50) NULL,
  `Capacity` SMALLINT NULL,
  `Crib` INT NULL,
  `CribBinPrefix` VARCHAR(12) NULL,
  `CribSpaceId` INT NOT NULL AUTO_INCREMENT,
  `Description` VARCHAR(255) NULL,
  `FreeSpace` SMALLINT NULL,
  `StopOrderingOption` TINYINT UNSIGNED NULL,
  PRIMARY KEY (`CribSpaceId`)
);

CREATE TABLE `CRIBSTATISTICS` (
  `BinCount` INT NULL,
  `Crib` INT NULL,
  `CribBin` VARCHAR(12) NULL,
  `ItemNumber` VARCHAR(12) NULL,
  `StatisticsDate` DATETIME NULL,
  `StatisticsID` INT NOT NULL AUTO_INCREMENT,
  `StatisticsType` INT NULL,
  `StatisticsValue` DECIMAL(19,4) NULL,
  PRIMARY KEY (`StatisticsID`)
);

CREATE TABLE `CRIBTYPE` (
  `CribType` INT NOT NULL,
  `Description` VARCHAR(255) NULL,
  PRIMARY KEY (`CribType`)
);

CREATE TABLE `CUSTOMDATERANGE` (
  `BeginDate` DATETIME NULL,
  `CustomDateRangeNo` INT NOT NULL AUTO_INCREMENT,
  `EndDate` DATETIME NULL,
  `RangeName` VARCHAR(50) NULL,
  `RangeType` INT NULL,
  PRIMARY KEY (`CustomDateRangeNo`)
);

CREATE TABLE `CUSTOMDATETYPE` (
  `AllowRptScheduling` TINYINT UNSIGNED NULL,
  `CustomDateTypeNo` INT NOT NULL AUTO_INCREMENT,
  `TypeDescription` VARCHAR(255) NULL,
  PRIMARY KEY (`CustomDateTypeNo`)
);

CREATE TABLE `CYCLECOUNTCLASS` (
  `Comments` VARCHAR(255) NULL,
  `CycleCountClassID` VARCHAR(20) NULL,
  `CycleCountClassNo` INT NOT NULL AUTO_INCREMENT,
  `CYCLECOUNTCLASS_AddDate` DATETIME NULL,
  `CYCLECOUNTCLASS_AddUID` VARCHAR(12) NULL,
  `CYCLECOUNTCLASS_UpdateDate` DATETIME NULL,
  `CYCLECOUNTCLASS_UpdateUID` VARCHAR(12) NULL,
  `Description` VARCHAR(255) NULL,
  PRIMARY KEY (`CycleCountClassNo`)
);

CREATE TABLE `CYCLECOUNTDETAIL` (
  `CribBin` VARCHAR(12) NULL,
  `CycleCountDetailNo` INT NOT NULL AUTO_INCREMENT,
  `DateCounted` DATETIME NULL,
  `SerialID` VARCHAR(16) NULL,
  PRIMARY KEY (`CycleCountDetailNo`)
);

CREATE TABLE `CYCLECOUNTSETTINGS` (
  `AutoCountSerialIDBinOption` TINYINT UNSIGNED NULL,
  `AutoScheduleOption` TINYINT UNSIGNED NULL,
  `AutoUpdateSerialIDOption` TINYINT UNSIGNED NULL,
  `BinSequenceOption` TINYINT UNSIGNED NULL,
  `Crib` INT NULL,
  `CycleCountClassNo` INT NULL,
  `CycleCountSettingsNo` INT NOT NULL AUTO_INCREMENT,
  `CycleDuration` INT NULL,
  `CycleEndDate` DATETIME NULL,
  `CycleEndDay` TINYINT UNSIGNED NULL,
  `CYCLECOUNTSETTINGS_AddDate` DATETIME NULL,
  `CYCLECOUNTSETTINGS_AddUID` VARCHAR(12) NULL,
  `CYCLECOUNTSETTINGS_UpdateDate` DATETIME NULL,
  `CYCLECOUNTSETTINGS_UpdateUID` VARCHAR(12) NULL,
  `ExpectedAccuracy` TINYINT UNSIGNED NULL,
  `HideExpectedCountOption` TINYINT UNSIGNED NULL,
  `OvrCycleStartDate` DATETIME NULL,
  `SubCycleType` TINYINT UNSIGNED NULL,
  PRIMARY KEY (`CycleCountSettingsNo`)
);

CREATE TABLE `DATADICTIONARY` (
  `BaseTable` VARCHAR(50) NULL,
  `Category` VARCHAR(50) NULL,
  `ColumnDataType` SMALLINT NULL,
  `ColumnLabel` VARCHAR(255) NULL,
  `ColumnName` VARCHAR(50) NULL,
  `ColumnSequence` SMALLINT NULL,
  `DataSrcField` VARCHAR(50) NULL,
  `DataSrcTable` VARCHAR(50) NULL,
  `DictionaryID` INT NOT NULL AUTO_INCREMENT,
  `DisplayOption` TINYINT UNSIGNED NULL,
  `FieldSecEnforced` BOOLEAN NULL,
  `JoinedTable` VARCHAR(50) NULL,
  `LookupField` VARCHAR(50) NULL,
  `LookupKey` VARCHAR(50) NULL,
  `LookupTable` VARCHAR(50) NULL,
  PRIMARY KEY (`DictionaryID`)
);

CREATE TABLE `DEVICEROUTING` (
  `Comments` VARCHAR(255) NULL,
  `DeviceCrib` INT NULL,
  `DeviceID` VARCHAR(20) NOT NULL,
  `DeviceInactive` BOOLEAN NULL,
  `DeviceType` TINYINT UNSIGNED NULL,
  `HostID` VARCHAR(20) NULL,
  `HostPortNumber` INT NULL,
  `Status` TINYINT UNSIGNED NULL,
  PRIMARY KEY (`DeviceID`)
);

CREATE TABLE `DEVICESETTINGS` (
  `DeviceID` VARCHAR(20) NULL,
  `DeviceSettingsNo` INT NOT NULL AUTO_INCREMENT,
  PRIMARY KEY (`DeviceSettingsNo`)
);

CREATE TABLE `EMPLOYEE` (
  `AccessCode` VARCHAR(20) NULL,
  `BadgeNumber` VARCHAR(20) NULL,
  `EmployeeAccessLevel` TINYINT UNSIGNED NULL,
  `EMPLOYEE_AddDate` DATETIME NULL,
  `EMPLOYEE_AddUID` VARCHAR(12) NULL,
  `EmployeeFODControl` TINYINT UNSIGNED NULL,
  `EmployeeInactive` BOOLEAN NULL,
  `EmployeeLaborRate` DECIMAL(19,4) NULL,
  `EmployeeLocalID` VARCHAR(12) NULL,
  `EmployeePassword` VARCHAR(50) NULL,
  `EmployeeSiteID` VARCHAR(12) NULL,
  `EMPLOYEE_UpdateDate` DATETIME NULL,
  `EMPLOYEE_UpdateUID` VARCHAR(12) NULL,
  `FirstName` VARCHAR(50) NULL,
  `Id` VARCHAR(12) NOT NULL,
  `LastName` VARCHAR(50) NULL,
  `MonthToDate` DECIMAL(19,4) NULL,
  `Name` VARCHAR(50) NULL,
  `Supervisor` VARCHAR(12) NULL,
  `User1` VARCHAR(50) NULL,
  `User2` VARCHAR(50) NULL,
  `User3` VARCHAR(50) NULL,
  `User4` VARCHAR(50) NULL,
  `User5` VARCHAR(50) NULL,
  `User6` VARCHAR(50) NULL,
  `WeekToDate` DECIMAL(19,4) NULL,
  `WindowsUserName` VARCHAR(64) NULL,
  `YearToDate` DECIMAL(19,4) NULL,
  `DEFAULTLOCALE` VARCHAR(20) NULL,
  `VENDORNUMBER` VARCHAR(12) NULL,
  PRIMARY KEY (`Id`)
);

CREATE TABLE `EMPLOYEECRAFT` (
  `CraftCode` VARCHAR(20) NULL,
  `EmployeeCraftNo` INT NOT NULL AUTO_INCREMENT,
  `EmployeeID` VARCHAR(12) NULL,
  PRIMARY KEY (`EmployeeCraftNo`)
);

CREATE TABLE `EMPLOYEECRIB` (
  `Crib` SMALLINT NULL,
  `CribAccessOption` TINYINT UNSIGNED NULL,
  `EmployeeCribNo` INT NOT NULL AUTO_INCREMENT,
  `EmployeeID` VARCHAR(12) NULL,
  PRIMARY KEY (`EmployeeCribNo`)
);

CREATE TABLE `EMPLOYEESECURITYEXT` (
  `EmployeeID` VARCHAR(12) NULL,
  `EmployeeSecurityExtNo` INT NOT NULL AUTO_INCREMENT,
  `FunctionId` INT NULL,
  `ScopeType` TINYINT UNSIGNED NULL,
  `SecurityType` TINYINT UNSIGNED NULL,
  PRIMARY KEY (`EmployeeSecurityExtNo`)
);

CREATE TABLE `EMPLOYEESITE` (
  `CribAccessOption` TINYINT UNSIGNED NULL,
  `EmployeeID` VARCHAR(12) NULL,
  `EmployeeSiteNo` INT NOT NULL AUTO_INCREMENT,
  `SiteAccessOption` TINYINT UNSIGNED NULL,
  `SiteID` VARCHAR(12) NULL,
  PRIMARY KEY (`EmployeeSiteNo`)
);

CREATE TABLE `EVENTS` (
  `EventLogDate` DATETIME NULL,
  `EventLogKey` VARCHAR(20) NULL,
  `EventLogMessage` VARCHAR(255) NULL,
  `EventLogNo` INT NOT NULL AUTO_INCREMENT,
  `EventLogTitle` VARCHAR(255) NULL,
  `EventLogType` TINYINT UNSIGNED NULL,
  `EventLogUID` VARCHAR(12) NULL,
  `ItemNumber` VARCHAR(12) NULL,
  PRIMARY KEY (`EventLogNo`)
);

CREATE TABLE `EXTENDUSERDATA` (
  `Data1` VARCHAR(50) NULL,
  `Data10` VARCHAR(50) NULL,
  `Data11` VARCHAR(50) NULL,
  `Data12` VARCHAR(50) NULL,
  `Data13` VARCHAR(50) NULL,
  `Data14` VARCHAR(50) NULL,
  `Data15` VARCHAR(50) NULL,
  `Data16` VARCHAR(50) NULL,
  `Data17` VARCHAR(50) NULL,
  `Data18` VARCHAR(50) NULL,
  `Data2` VARCHAR(50) NULL,
  `Data3` VARCHAR(50) NULL,
  `Data4` VARCHAR(50) NULL,
  `Data5` VARCHAR(50) NULL,
  `Data6` VARCHAR(50) NULL,
  `Data7` VARCHAR(50) NULL,
  `Data8` VARCHAR(50) NULL,
  `Data9` VARCHAR(50) NULL,
  `TableType` INT NULL,
  `TemplateID` INT NULL,
  `UDKey1` VARCHAR(50) NOT NULL,
  `UDKey2` VARCHAR(50) NOT NULL,
  PRIMARY KEY (`UDKey1`, `UDKey2`)
);

CREATE TABLE `FUNCTIONNAMES` (
  `FunctionGrpName` VARCHAR(50) NULL,
  `FunctionId` INT NOT NULL AUTO_INCREMENT,
  `FunctionName` VARCHAR(50) NULL,
  `FunctionType` TINYINT UNSIGNED NULL,
  PRIMARY KEY (`FunctionId`)
);

CREATE TABLE `GAUGE` (
  `CertifyIntervalBaseDate` DATETIME NULL,
  `CertifyPending` SMALLINT NULL,
  `DateClockStart` DATETIME NULL,
  `DateClockStop` DATETIME NULL,
  `DateOutOfService` DATETIME NULL,
  `DelayedDatingOption` TINYINT UNSIGNED NULL,
  `GAUGE_AddDate` DATETIME NULL,
  `GAUGE_AddUID` VARCHAR(12) NULL,
  `GAUGE_UpdateDate` DATETIME NULL,
  `GAUGE_UpdateUID` VARCHAR(12) NULL,
  `GeneralNote` VARCHAR(255) NULL,
  `InactiveDays` INT NULL,
  `LastCertifyDate` DATETIME NULL,
  `NextCertifyDate` DATETIME NULL,
  `OvrCertifyInterval` SMALLINT NULL,
  `OvrCertifyIntervalType` SMALLINT NULL,
  `OvrMaxInactiveDays` INT NULL,
  `OvrReminderDays` SMALLINT NULL,
  `OvrUsageBeforeNextCertify` INT NULL,
  `RecType` SMALLINT NULL,
  `SerialId` VARCHAR(16) NOT NULL,
  `SpecialCertifyDate` DATETIME NULL,
  `UsageSinceLastCertify` INT NULL,
  PRIMARY KEY (`SerialId`)
);

CREATE TABLE `GAUGECERTIFY` (
  `AltMasterGaugeID` VARCHAR(20) NULL,
  `CalibrationReferenceID` INT NULL,
  `CertifiedBy` VARCHAR(50) NULL,
  `CertifyDate` DATETIME NULL,
  `CertifyReason` SMALLINT NULL,
  `DateRecorded` DATETIME NULL,
  `EndingStatus` SMALLINT NULL,
  `GeneralNotes` VARCHAR(255) NULL,
  `Id` INT NOT NULL AUTO_INCREMENT,
  `MasterGaugeID` VARCHAR(20) NULL,
  `OpeningStatus` SMALLINT NULL,
  `PreviousInactiveDays` INT NULL,
  `PreviousUsage` INT NULL,
  `ReviewedBy` VARCHAR(50) NULL,
  `SerialID` VARCHAR(16) NULL,
  PRIMARY KEY (`Id`)
);

CREATE TABLE `GAUGECERTIFYDETAIL` (
  `GaugeCertifyDetailID` INT NOT NULL AUTO_INCREMENT,
  `GaugeCertifyID` INT NULL,
  `GaugeMeasureID` INT NULL,
  `PostMeasurement` DECIMAL(19,4) NULL,
  `PreMeasurement` DECIMAL(19,4) NULL,
  PRIMARY KEY (`GaugeCertifyDetailID`)
);

CREATE TABLE `GAUGEMEASUREMENT` (
  `CalibrationReferenceID` INT NULL,
  `Description` VARCHAR(255) NULL,
  `GaugeMeasureID` INT NOT NULL AUTO_INCREMENT,
  `MaxValue` DECIMAL(19,4) NULL,
  `MinValue` DECIMAL(19,4) NULL,
  `Standard` DECIMAL(19,4) NULL,
  `Tolerance` DECIMAL(19,4) NULL,
  `Units` VARCHAR(50) NULL,
  PRIMARY KEY (`GaugeMeasureID`)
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

CREATE TABLE `IMAGE` (
  `CameraID` VARCHAR(20) NULL,
  `CaptureDate` DATETIME NULL,
  `Event` VARCHAR(50) NULL,
  `FileName` VARCHAR(255) NULL,
  `ImageNo` INT NOT NULL AUTO_INCREMENT,
  `Sequence` INT NULL,
  PRIMARY KEY (`ImageNo`)
);

CREATE TABLE `INTERVALTYPE` (
  `IntervalDescription` VARCHAR(255) NULL,
  `IntervalFlag` TINYINT UNSIGNED NULL,
  `IntervalType` TINYINT UNSIGNED NOT NULL,
  PRIMARY KEY (`IntervalType`)
);

CREATE TABLE `INVENTRY` (
  `AccessCode` VARCHAR(20) NULL,
  `AllowMaintenance` TINYINT UNSIGNED NULL,
  `AllowOvrTimeLimit` TINYINT UNSIGNED NULL,
  `AltVendorNo` INT NULL,
  `AutoScrapOption` TINYINT UNSIGNED NULL,
  `BuyerGroupID` VARCHAR(20) NULL,
  `CINo` INT NULL,
  `CINumber` VARCHAR(12) NULL,
  `CIRevision` INT NULL,
  `CertifiedSystem` SMALLINT NULL,
  `CheckOutTimeLimit` SMALLINT NULL,
  `ClassNo` INT NULL,
  `Comments` VARCHAR(255) NULL,
  `CriticalItemOption` TINYINT UNSIGNED NULL,
  `CycleCountClassNo` INT NULL,
  `DefaultQty` INT NULL,
  `Description1` VARCHAR(255) NULL,
  `Description2` VARCHAR(255) NULL,
  `InactiveItem` BOOLEAN NULL,
  `IncludeReworked` INT NULL,
  `INVENTRY_AddDate` DATETIME NULL,
  `INVENTRY_AddUID` VARCHAR(12) NULL,
  `INVENTRY_UpdateDate` DATETIME NULL,
  `INVENTRY_UpdateUID` VARCHAR(12) NULL,
  `IssueUnitOfMeasure` VARCHAR(20) NULL,
  `ItemClass` VARCHAR(50) NULL,
  `ItemFODControl` TINYINT UNSIGNED NULL,
  `ItemNumber` VARCHAR(12) NOT NULL,
  `ItemStatusCode` VARCHAR(20) NULL,
  `ItemStockFromCrib` SMALLINT NULL,
  `ItemType` SMALLINT NULL,
  `LastYear` DECIMAL(19,4) NULL,
  `LinkCIDescription1` BOOLEAN NULL,
  `LinkCIDescription2` BOOLEAN NULL,
  `LinkCINumber` BOOLEAN NULL,
  `Locked` SMALLINT NULL,
  `Manufacturer` VARCHAR(50) NULL,
  `MfrNumber` VARCHAR(20) NULL,
  `MonthToDate` DECIMAL(19,4) NULL,
  `MonthlyRedFlag` DECIMAL(19,4) NULL,
  `NoInterSiteTransfers` BOOLEAN NULL,
  `Price` DECIMAL(19,4) NULL,
  `PriceType` SMALLINT NULL,
  `ReceiveNewAsRework` INT NULL,
  `RequiresInspection` TINYINT UNSIGNED NULL,
  `Restricted` SMALLINT NULL,
  `ReworkedItemNumber` VARCHAR(12) NULL,
  `Serialized` INT NULL,
  `ShortDesc` VARCHAR(50) NULL,
  `Special` VARCHAR(50) NULL,
  `TrackLotNumber` BOOLEAN NOT NULL DEFAULT 0,
  `TrackUsage` BOOLEAN NULL,
  `UPCCode` VARCHAR(20) NULL,
  `UseCheckList` BOOLEAN NULL,
  `UseInPlantQuantity` INT NULL,
  `VendorNumber` VARCHAR(12) NULL,
  `WeekToDate` DECIMAL(19,4) NULL,
  `WeeklyRedFlag` DECIMAL(19,4) NULL,
  `YearToDate` DECIMAL(19,4) NULL,
  `YearlyRedFlag` DECIMAL(19,4) NULL,
  PRIMARY KEY (`ItemNumber`)
);

CREATE TABLE `INVENTRYGAUGE` (
  `CalibrationReferenceID` INT NULL,
  `CertifyAverageTime` SMALLINT NULL,
  `CertifyCost` DECIMAL(19,4) NULL,
  `CertifyInterval` SMALLINT NULL,
  `CertifyIntervalType` SMALLINT NULL,
  `CertifyNotes` VARCHAR(255) NULL,
  `CertifyStandards` VARCHAR(50) NULL,
  `GaugeType` VARCHAR(20) NULL,
  `ItemNumber` VARCHAR(12) NOT NULL,
  `Manufacturer` VARCHAR(50) NULL,
  `MaxInactiveDays` INT NULL,
  `Model` VARCHAR(50) NULL,
  `ReminderDays` SMALLINT NULL,
  `UsageBeforeNextCertify` INT NULL,
  PRIMARY KEY (`ItemNumber`)
);

CREATE TABLE `ITEMCLASS` (
  `DefaultBuyerGroupID` VARCHAR(20) NULL,
  `ItemClass` VARCHAR(50) NULL,
  `ItemClassDescription` VARCHAR(255) NULL,
  `ItemClassNo` INT NOT NULL AUTO_INCREMENT,
  `ItemRestrictionOption` TINYINT UNSIGNED NULL,
  PRIMARY KEY (`ItemClassNo`)
);

CREATE TABLE `ITEMINVENTORY` (
  `BinCount` INT NULL,
  `BinQuantity` INT NULL,
  `Crib` SMALLINT NULL,
  `CribBin` VARCHAR(12) NOT NULL,
  `CurrentBinQuantity` INT NULL,
  `CycleCountSettingsNo` INT NULL,
  `DateCounted` DATETIME NULL,
  `DateDue` DATETIME NULL,
  `DateLastCount` DATETIME NULL,
  `DateReconciled` DATETIME NULL,
  `DateRequested` DATETIME NULL,
  `Description1` VARCHAR(255) NULL,
  `EmployeeNumber` VARCHAR(12) NULL,
  `ItemNumber` VARCHAR(12) NULL,
  `ItemType` SMALLINT NULL,
  `Serialized` INT NULL,
  PRIMARY KEY (`CribBin`)
);

CREATE TABLE `ITEMLIMIT` (
  `CraftCode` VARCHAR(20) NULL,
  `ItemLimit` INT NULL,
  `ItemLimitInterval` INT NULL,
  `ItemLimitIntervalType` TINYINT UNSIGNED NULL,
  `ItemLimitNo` INT NOT NULL AUTO_INCREMENT,
  `ItemLimitOption` TINYINT UNSIGNED NULL,
  `ItemNumber` VARCHAR(12) NULL,
  PRIMARY KEY (`ItemLimitNo`)
);

CREATE TABLE `ITEMLIMITGRP` (
  `GrpComments` VARCHAR(255) NULL,
  `GrpDescription` VARCHAR(255) NULL,
  `GrpInactive` BOOLEAN NULL,
  `GrpName` VARCHAR(50) NULL,
  `ItemLimitGrpNo` INT NOT NULL AUTO_INCREMENT,
  `SiteID` VARCHAR(12) NULL,
  PRIMARY KEY (`ItemLimitGrpNo`)
);

CREATE TABLE `ITEMLIMITGRPEXT` (
  `ItemLimitGrpExtNo` INT NOT NULL AUTO_INCREMENT,
  `ItemLimitGrpNo` INT NULL,
  `ItemNumber` VARCHAR(12) NULL,
  PRIMARY KEY (`ItemLimitGrpExtNo`)
);

CREATE TABLE `ITEMLIMITGRPLIMIT` (
  `CraftCode` VARCHAR(20) NULL,
  `ItemLimit` INT NULL,
  `ItemLimitGrpLimitNo` INT NOT NULL AUTO_INCREMENT,
  `ItemLimitGrpNo` INT NULL,
  `ItemLimitInterval` INT NULL,
  `ItemLimitIntervalType` TINYINT UNSIGNED NULL,
  `ItemLimitOption` TINYINT UNSIGNED NULL,
  PRIMARY KEY (`ItemLimitGrpLimitNo`)
);

CREATE TABLE `ITEMRELATIONSHIP` (
  `Comments` VARCHAR(255) NULL,
  `DefaultQty` INT NULL,
  `Description1` VARCHAR(255) NULL,
  `Description2` VARCHAR(255) NULL,
  `InactiveItem` BOOLEAN NULL,
  `InvComments` VARCHAR(255) NULL,
  `IssueUnitOfMeasure` VARCHAR(20) NULL,
  `ItemClass` VARCHAR(50) NULL,
  `ItemNumber` VARCHAR(12) NULL,
  `ItemRelationshipId` INT NOT NULL AUTO_INCREMENT,
  `ItemType` SMALLINT NULL,
  `Manufacturer` VARCHAR(50) NULL,
  `MfrNumber` VARCHAR(20) NULL,
  `Precedence` INT NULL,
  `RelatedItemNumber` VARCHAR(12) NULL,
  `RelatedQuantity` INT NULL,
  `RelationshipCode` VARCHAR(20) NULL,
  `RelationshipTypeId` INT NULL,
  `RelationshipWODefNo` INT NULL,
  `ReworkedItemNumber` VARCHAR(12) NULL,
  `Serialized` INT NULL,
  `SpecialInstructions` VARCHAR(255) NULL,
  PRIMARY KEY (`ItemRelationshipId`)
);

CREATE TABLE `ITEMSERIAL` (
  `AltScanCode` VARCHAR(20) NULL,
  `AssemblyStatus` TINYINT UNSIGNED NULL,
  `AssetNo` INT NULL,
  `CertifiedSystem` SMALLINT NULL,
  `Comments` VARCHAR(255) NULL,
  `CribBin` VARCHAR(12) NULL,
  `DateInService` DATETIME NULL,
  `DateLastCount` DATETIME NULL,
  `DateLastIssue` DATETIME NULL,
  `Description1` VARCHAR(255) NULL,
  `Description2` VARCHAR(255) NULL,
  `ExpirationDate` DATETIME NULL,
  `HomeCrib` INT NULL,
  `InvComments` VARCHAR(255) NULL,
  `ItemClass` VARCHAR(50) NULL,
  `ItemNumber` VARCHAR(12) NULL,
  `ItemSerialCost` DECIMAL(19,4) NULL,
  `ItemType` SMALLINT NULL,
  `ITEMSERIAL_AddDate` DATETIME NULL,
  `ITEMSERIAL_AddUID` VARCHAR(16) NULL,
  `ITEMSERIAL_UpdateDate` DATETIME NULL,
  `ITEMSERIAL_UpdateUID` VARCHAR(16) NULL,
  `Locked` SMALLINT NULL,
  `LotNo` INT NULL,
  `Manufacturer` VARCHAR(50) NULL,
  `MfrNumber` VARCHAR(20) NULL,
  `ParentID` VARCHAR(20) NULL,
  `RepairCalCycle` SMALLINT NULL,
  `ReturnOption` TINYINT UNSIGNED NULL,
  `RunUnits` INT NULL,
  `Sequence` SMALLINT NULL,
  `SerialID` VARCHAR(16) NOT NULL,
  `SerialIDEmployee` VARCHAR(50) NULL,
  `SerialNumber` VARCHAR(16) NULL,
  `Status` INT NULL,
  `StatusDate` DATETIME NULL,
  `StatusReasonCode` VARCHAR(255) NULL,
  PRIMARY KEY (`SerialID`)
);

CREATE TABLE `ITEMSTATUS` (
  `ItemStatusCode` VARCHAR(20) NOT NULL,
  `ItemStatusDescription` VARCHAR(255) NULL,
  PRIMARY KEY (`ItemStatusCode`)
);

CREATE TABLE `ITEMTYPE` (
  `ItemTypeDesc` VARCHAR(50) NULL,
  `ItemType` INT NOT NULL,
  PRIMARY KEY (`ItemType`)
);

CREATE TABLE `KEYWORD` (
  `KeywordNo` INT NOT NULL AUTO_INCREMENT,
  `KeywordValue` VARCHAR(50) NULL,
  `ObjectType` INT NULL,
  PRIMARY KEY (`KeywordNo`)
);

CREATE TABLE `KIT` (
  `CertifiedSystem` SMALLINT NULL,
  `Description1` VARCHAR(255) NULL,
  `Description2` VARCHAR(255) NULL,
  `Id` INT NOT NULL AUTO_INCREMENT,
  `ItemNumber` VARCHAR(12) NULL,
  `ItemType` SMALLINT NULL,
  `KIT_AddDate` DATETIME NULL,
  `KIT_AddUID` VARCHAR(12) NULL,
  `KitDescription` VARCHAR(255) NULL,
  `KitNumber` VARCHAR(12) NULL,
  `KitSequence` INT NULL,
  `KIT_UpdateDate` DATETIME NULL,
  `KIT_UpdateUID` VARCHAR(12) NULL,
  `Quantity` SMALLINT NULL,
  `Serialized` INT NULL,
  PRIMARY KEY (`Id`)
);

CREATE TABLE `LICENSE` (
  `CheckInTime` DATETIME NULL,
  `Expiration` DATETIME NULL,
  `Id` INT NOT NULL AUTO_INCREMENT,
  `KeyGuard` INT NULL,
  `LicenseEmployeeID` VARCHAR(12) NULL,
  `LicenseFlag` INT NULL,
  `LicenseSiteID` VARCHAR(12) NULL,
  `LicenseType` SMALLINT NULL,
  `MachineID` VARCHAR(20) NULL,
  `RefreshTime` DATETIME NULL,
  `RemainingTime` INT NULL,
  PRIMARY KEY (`Id`)
);

CREATE TABLE `LICENSETYPE` (
  `Description` VARCHAR(255) NULL,
  `LicenseType` INT NOT NULL,
  PRIMARY KEY (`LicenseType`)
);

CREATE TABLE `LINKEDFILES` (
  `Description` VARCHAR(255) NULL,
  `FileName` VARCHAR(255) NULL,
  `KeyName` VARCHAR(50) NULL,
  `LinkedFilesNo` INT NOT NULL AUTO_INCREMENT,
  `PrintCodes` INT NULL,
  `TableType` INT NULL,
  PRIMARY KEY (`LinkedFilesNo`)
);

CREATE TABLE `LINKEDKEYWORD` (
  `KeyName` VARCHAR(50) NULL,
  `KeywordNo` INT NULL,
  `LinkedKeywordNo` INT NOT NULL AUTO_INCREMENT,
  PRIMARY KEY (`LinkedKeywordNo`)
);

CREATE TABLE `LOGINHISTORY` (
  `Application` VARCHAR(20) NULL,
  `EmployeeID` VARCHAR(12) NULL,
  `LoginEventType` INT NULL,
  `LoginHistoryDate` DATETIME NULL,
  `LoginHistoryNo` INT NOT NULL AUTO_INCREMENT,
  `TerminalID` VARCHAR(50) NULL,
  PRIMARY KEY (`LoginHistoryNo`)
);

CREATE TABLE `LOTNUMBER` (
  `Description1` VARCHAR(255) NULL,
  `ItemType` SMALLINT NULL,
  `LotComments` VARCHAR(255) NULL,
  `LotCreationDate` DATETIME NULL,
  `LotExpirationDate` DATETIME NULL,
  `LotInactive` BOOLEAN NULL,
  `LotItemNumber` VARCHAR(12) NULL,
  `LotLastTransDate` DATETIME NULL,
  `LotNo` INT NOT NULL AUTO_INCREMENT,
  `LotNumber` VARCHAR(20) NULL,
  `LotTotalQuantity` INT NULL,
  `Serialized` INT NULL,
  PRIMARY KEY (`LotNo`)
);

CREATE TABLE `NAMEDSEARCH` (
  `EmployeeID` VARCHAR(12) NULL,
  `ExtraSearchCriteria` TINYINT UNSIGNED NULL,
  `IsPublicSearch` TINYINT UNSIGNED NULL,
  `NamedSearchNo` INT NOT NULL AUTO_INCREMENT,
  `SearchName` VARCHAR(50) NULL,
  `SearchText` VARCHAR(255) NULL,
  `ViewPaneClassId` INT NULL,
  PRIMARY KEY (`NamedSearchNo`)
);

CREATE TABLE `NAMEDSEARCHFIELD` (
  `FieldName` VARCHAR(50) NULL,
  `IncludeInSearch` TINYINT UNSIGNED NULL,
  `NamedSearchFieldNo` INT NOT NULL AUTO_INCREMENT,
  `NamedSearchNo` INT NULL,
  `SearchCriteria` TEXT NULL,
  PRIMARY KEY (`NamedSearchFieldNo`)
);

CREATE TABLE `NAMEDSEARCHTBFILTER` (
  `NamedSearchNo` INT NULL,
  `NamedSearchTBFilterNo` INT NOT NULL AUTO_INCREMENT,
  `Status` TINYINT UNSIGNED NULL,
  `ToolbarFilterButtonId` INT NULL,
  PRIMARY KEY (`NamedSearchTBFilterNo`)
);

CREATE TABLE `NETSTAT` (
  `Action` VARCHAR(50) NULL,
  `LogTime` DATETIME NULL,
  `StationName` VARCHAR(50) NOT NULL,
  PRIMARY KEY (`StationName`)
);

CREATE TABLE `NETSTATX` (
  `Action` VARCHAR(50) NULL,
  `ClientVersion` VARCHAR(30) NULL,
  `HomeData` VARCHAR(50) NULL,
  `LastSyncDate` DATETIME NULL,
  `LogTime` DATETIME NULL,
  `NotifyStatus` TINYINT UNSIGNED NULL,
  `NotifyStatusDate` DATETIME NULL,
  `StationNumber` INT NOT NULL,
  `StationOwner` INT NULL,
  `StationType` INT NULL,
  PRIMARY KEY (`StationNumber`)
);

CREATE TABLE `PENDINGORDER` (
  `AltVendorNo` INT NULL,
  `Comments` VARCHAR(255) NULL,
  `ConfirmNumber` VARCHAR(20) NULL,
  `Cost` DECIMAL(19,4) NULL,
  `CostFlag` INT NULL,
  `Crib` SMALLINT NULL,
  `CribBin` VARCHAR(12) NULL,
  `DatePromised` DATETIME NULL,
  `DateRequired` DATETIME NULL,
  `Description1` VARCHAR(255) NULL,
  `Description2` VARCHAR(255) NULL,
  `DistCost` DECIMAL(19,4) NULL,
  `Id` INT NOT NULL AUTO_INCREMENT,
  `ItemNumber` VARCHAR(12) NULL,
  `ItemWithOrder` BOOLEAN NULL,
  `MinOrderQuantity` INT NULL,
  `NeedQuantity` INT NULL,
  `OriginalPODetail` INT NULL,
  `PendingOrderBatchID` INT NULL,
  `PendingOrderDate` DATETIME NULL,
  `PendingOrderType` TINYINT UNSIGNED NULL,
  `PendingOrderUPCCode` VARCHAR(20) NULL,
  `Quantity` INT NULL,
  `ReqDetNo` INT NULL,
  `RequiresInspection` TINYINT UNSIGNED NULL,
  `SalesTaxable` SMALLINT NULL,
  `Special` VARCHAR(50) NULL,
  `SuggestedQuantity` INT NULL,
  `Type` INT NULL,
  `User1` VARCHAR(50) NULL,
  `User2` VARCHAR(50) NULL,
  `User3` VARCHAR(50) NULL,
  `User4` VARCHAR(50) NULL,
  `User5` VARCHAR(50) NULL,
  `User6` VARCHAR(50) NULL,
  `VendorItemNumber` VARCHAR(12) NULL,
  `VendorNumber` VARCHAR(12) NULL,
  `WONo` INT NULL,
  PRIMARY KEY (`Id`)
);

CREATE TABLE `PENDINGORDERTYPE` (
  `PendingOrderTypeDescription` VARCHAR(255) NULL,
  `PendingOrderTypeNo` INT NOT NULL,
  PRIMARY KEY (`PendingOrderTypeNo`)
);

CREATE TABLE `PENDINGPRICE` (
  `Consignment` INT NULL,
  `CribBin` VARCHAR(12) NULL,
  `DateCreated` DATETIME NULL,
  `EmployeeID` VARCHAR(12) NULL,
  `IssuePrice` DECIMAL(19,4) NULL,
  `PendingPriceID` INT NOT NULL AUTO_INCREMENT,
  `PriceType` INT NULL,
  `Quantity` INT NULL,
  PRIMARY KEY (`PendingPriceID`)
);

CREATE TABLE `PICKLIST` (
  `CribBin` VARCHAR(12) NULL,
  `CribEmplName` VARCHAR(50) NULL,
  `CribEmplNumber` VARCHAR(12) NULL,
  `EmployeeName` VARCHAR(50) NULL,
  `EmployeeNumber` VARCHAR(12) NULL,
  `Id` INT NOT NULL AUTO_INCREMENT,
  `ItemName` VARCHAR(50) NULL,
  `ItemNumber` VARCHAR(12) NULL,
  `KitItemNumber` VARCHAR(12) NULL,
  `PickListBatchID` INT NULL,
  `Quantity` INT NULL,
  `SerialID` VARCHAR(16) NULL,
  `User1` VARCHAR(50) NULL,
  `User1Desc` VARCHAR(50) NULL,
  `User2` VARCHAR(50) NULL,
  `User2Desc` VARCHAR(50) NULL,
  `User3` VARCHAR(50) NULL,
  `User3Desc` VARCHAR(50) NULL,
  `User4` VARCHAR(50) NULL,
  `User4Desc` VARCHAR(50) NULL,
  `User5` VARCHAR(50) NULL,
  `User5Desc` VARCHAR(50) NULL,
  `User6` VARCHAR(50) NULL,
  `User6Desc` VARCHAR(50) NULL,
  PRIMARY KEY (`Id`)
);

CREATE TABLE `PO` (
  `Buyer` VARCHAR(12) NULL,
  `Comments` VARCHAR(255) NULL,
  `PODate` DATETIME NULL,
  `PONumber` INT NOT NULL,
  `POStatusNo` SMALLINT NULL,
  `PO_AddDate` DATETIME NULL,
  `PO_AddUID` VARCHAR(12) NULL,
  `PO_UpdateDate` DATETIME NULL,
  `PO_UpdateUID` VARCHAR(12) NULL,
  `PrintCount` INT NULL,
  `SiteID` VARCHAR(12) NULL,
  `Type` INT NULL,
  `Vendor` VARCHAR(12) NULL,
  `VendorPO` VARCHAR(50) NULL,
  PRIMARY KEY (`PONumber`)
);

CREATE TABLE `PODETAIL` (
  `AltVendorNo` INT NULL,
  `Comments` VARCHAR(255) NULL,
  `ConfirmNumber` VARCHAR(20) NULL,
  `Cost` DECIMAL(19,4) NULL,
  `Crib` SMALLINT NULL,
  `CribBin` VARCHAR(12) NULL,
  `DateOrdered` DATETIME NULL,
  `Description2` VARCHAR(255) NULL,
  `Id` INT NOT NULL AUTO_INCREMENT,
  `Item` VARCHAR(12) NULL,
  `ItemDescription` VARCHAR(255) NULL,
  `PONumber` INT NULL,
  `PODETAIL_AddDate` DATETIME NULL,
  `PODETAIL_AddUID` VARCHAR(12) NULL,
  `PODETAIL_UpdateDate` DATETIME NULL,
  `PODETAIL_UpdateUID` VARCHAR(12) NULL,
  `PromisedDate` DATETIME NULL,
  `Quantity` INT NULL,
  `Received` DATETIME NULL,
  `ReqDetNo` INT NULL,
  `RequiredDate` DATETIME NULL,
  `RequiresInspection` TINYINT UNSIGNED NULL,
  `ReturnedDate` DATETIME NULL,
  `Special` VARCHAR(50) NULL,
  `ToInspectionDate` DATETIME NULL,
  `Type` INT NULL,
  `UPCCode` VARCHAR(20) NULL,
  `User1` VARCHAR(50) NULL,
  `User2` VARCHAR(50) NULL,
  `User3` VARCHAR(50) NULL,
  `User4` VARCHAR(50) NULL,
  `User5` VARCHAR(50) NULL,
  `User6` VARCHAR(50) NULL,
  `VendorItemNumber` VARCHAR(12) NULL,
  `VendorNumber` VARCHAR(12) NULL,
  `VendorPONumber` VARCHAR(50) NULL,
  `WONo` INT NULL,
  PRIMARY KEY (`Id`)
);

CREATE TABLE `PODETAILREASONCODE` (
  `PODetailReasonCode` VARCHAR(255) NOT NULL,
  `PODetailReasonDescription` VARCHAR(255) NULL,
  PRIMARY KEY (`PODetailReasonCode`)
);

CREATE TABLE `POTYPE` (
  `PoTypeDescription` VARCHAR(255) NULL,
  `PoType` INT NOT NULL,
  PRIMARY KEY (`PoType`)
);

CREATE TABLE `PRICETYPE` (
  `PriceTypeDesc` VARCHAR(50) NULL,
  `PriceType` SMALLINT NOT NULL,
  PRIMARY KEY (`PriceType`)
);

CREATE TABLE `REASONCODE` (
  `MachineStatus` INT NULL,
  `ReasonCode` VARCHAR(255) NOT NULL,
  `ReasonDescription` VARCHAR(255) NULL,
  PRIMARY KEY (`ReasonCode`)
);

CREATE TABLE `RECOVERYBILL` (
  `RecBillApproveDate` DATETIME NULL,
  `RecBillApprovedByID` VARCHAR(20) NULL,
  `RecBillComments` VARCHAR(255) NULL,
  `RecBillCreateDate` DATETIME NULL,
  `RecBillCreatedByID` VARCHAR(20) NULL,
  `RecBillDateOption` TINYINT UNSIGNED NULL,
  `RecBillEndDate` DATETIME NULL,
  `RecBillInvoiceDate` DATETIME NULL,
  `RecBillInvoicedByID` VARCHAR(20) NULL,
  `RecBillNumber` VARCHAR(20) NULL,
  `RecBillSiteID` VARCHAR(12) NULL,
  `RecBillStartDate` DATETIME NULL,
  `RecBillStatusDate` DATETIME NULL,
  `RecBillStatusNo` TINYINT UNSIGNED NULL,
  `RecBillVendorNumber` VARCHAR(12) NULL,
  `RecoveryBillNo` INT NOT NULL AUTO_INCREMENT,
  PRIMARY KEY (`RecoveryBillNo`)
);

CREATE TABLE `RECOVERYBILLDETAIL` (
  `CurrentBinQuantity` INT NULL,
  `CurrentConsignedQuantity` INT NULL,
  `DateLastIssue` DATETIME NULL,
  `DateLastReceipt` DATETIME NULL,
  `Description1` VARCHAR(255) NULL,
  `Description2` VARCHAR(255) NULL,
  `ItemType` SMALLINT NULL,
  `RecBillBinQuantity` INT NULL,
  `RecBillConsignedQuantity` INT NULL,
  `RecBillCribBin` VARCHAR(12) NULL,
  `RecBillDetailComments` VARCHAR(255) NULL,
  `RecBillItemNumber` VARCHAR(12) NULL,
  `RecBillTransNo` INT NULL,
  `RecoveryBillDetailNo` INT NOT NULL AUTO_INCREMENT,
  `RecoveryBillNo` INT NULL,
  `RecoveryPrice` DECIMAL(19,4) NULL,
  `RecoveryPriceExt` DECIMAL(19,4) NULL,
  `RecoveryQuantity` INT NULL,
  PRIMARY KEY (`RecoveryBillDetailNo`)
);

CREATE TABLE `RELATIONSHIPTYPE` (
  `Predefined` BOOLEAN NULL,
  `RelationshipTypeDescription` VARCHAR(255) NULL,
  `RelationshipTypeId` INT NOT NULL,
  `UsageType` INT NULL,
  PRIMARY KEY (`RelationshipTypeId`)
);

CREATE TABLE `REPORTS` (
  `InteractiveOption` TINYINT UNSIGNED NULL,
  `RenderCount` INT NULL,
  `ReportAutoSelect` BOOLEAN NULL,
  `ReportDescription` VARCHAR(255) NULL,
  `ReportDisableSort` BOOLEAN NULL,
  `ReportFilename` VARCHAR(255) NULL,
  `ReportFooter` VARCHAR(255) NULL,
  `ReportHeader` VARCHAR(255) NULL,
  `ReportId` INT NOT NULL AUTO_INCREMENT,
  `ReportInactive` BOOLEAN NULL,
  `ReportName` VARCHAR(50) NULL,
  `ReportSectionId` INT NULL,
  `ReportSequence` INT NULL,
  `ReportSiteOption` TINYINT UNSIGNED NULL,
  `SensitivityLevel` INT NULL,
  PRIMARY KEY (`ReportId`)
);

CREATE TABLE `REPORTSCHEDULE` (
  `BinaryImageNo` INT NULL,
  `CreationDate` DATETIME NULL,
  `CustomDateType` INT NULL,
  `EmailAddress` VARCHAR(255) NULL,
  `EmployeeID` VARCHAR(12) NULL,
  `ExecuteInterval` TINYINT UNSIGNED NULL,
  `ExecuteTime` VARCHAR(50) NULL,
  `FaxPhone` VARCHAR(50) NULL,
  `LastExecuteDate` DATETIME NULL,
  `NextExecuteDate` DATETIME NULL,
  `ParameterFileName` VARCHAR(255) NULL,
  `PrinterName` VARCHAR(50) NULL,
  `ReportDescription` VARCHAR(255) NULL,
  `ReportScheduleNo` INT NOT NULL AUTO_INCREMENT,
  `ServerPrint` BOOLEAN NULL,
  PRIMARY KEY (`ReportScheduleNo`)
);

CREATE TABLE `REPORTSCHEDULEINTERVAL` (
  `IntervalDescription` VARCHAR(255) NULL,
  `ReportScheduleIntervalNo` INT NOT NULL AUTO_INCREMENT,
  PRIMARY KEY (`ReportScheduleIntervalNo`)
);

CREATE TABLE `REPORTSECTION` (
  `ReportSectionId` INT NOT NULL,
  `ReportSectionName` VARCHAR(50) NULL,
  `ReportSectionSchemaId` TINYINT UNSIGNED NULL,
  PRIMARY KEY (`ReportSectionId`)
);

CREATE TABLE `REPORTSECURITY` (
  `FunctionId` INT NULL,
  `ReportId` INT NULL,
  `ReportSecurityId` INT NOT NULL AUTO_INCREMENT,
  `REPORTSECURITYTYPE` TINYINT UNSIGNED NULL,
  PRIMARY KEY (`ReportSecurityId`)
);

CREATE TABLE `REPORTSITE` (
  `ReportId` INT NULL,
  `ReportSiteNo` INT NOT NULL AUTO_INCREMENT,
  `SiteID` VARCHAR(12) NULL,
  `SITEACCESSOPTION` TINYINT UNSIGNED NULL,
  PRIMARY KEY (`ReportSiteNo`)
);

CREATE TABLE `REQDETREASONCODE` (
  `ReqDetReasonCode` VARCHAR(255) NOT NULL,
  `ReqDetReasonDescription` VARCHAR(255) NULL,
  PRIMARY KEY (`ReqDetReasonCode`)
);

CREATE TABLE `REQDETREASONCODEEXT` (
  `ReqDetReasonCode` VARCHAR(255) NOT NULL,
  `ReqDetStatusNo` INT NOT NULL,
  PRIMARY KEY (`ReqDetReasonCode`, `ReqDetStatusNo`)
);

CREATE TABLE `REQUEST` (
  `ReqAllowChangeOption` TINYINT UNSIGNED NULL,
  `ReqApproverID` VARCHAR(12) NULL,
  `ReqAssignedToID` VARCHAR(20) NULL,
  `ReqComments` VARCHAR(255) NULL,
  `ReqCreatedByID` VARCHAR(20) NULL,
  `ReqCreatedDate` DATETIME NULL,
  `ReqCrib` INT NULL,
  `ReqDeliverTo` VARCHAR(50) NULL,
  `ReqNo` INT NOT NULL AUTO_INCREMENT,
  `ReqOriginalReqNo` INT NULL,
  `ReqRequestorID` VARCHAR(12) NULL,
  `ReqRequiredDate` DATETIME NULL,
  `ReqResearcherID` VARCHAR(20) NULL,
  `ReqStatusDate` DATETIME NULL,
  `ReqStatusNo` TINYINT UNSIGNED NULL,
  `ReqUser1` VARCHAR(50) NULL,
  `ReqUser2` VARCHAR(50) NULL,
  `ReqUser3` VARCHAR(50) NULL,
  `ReqUser4` VARCHAR(50) NULL,
  `ReqUser5` VARCHAR(50) NULL,
  `ReqUser6` VARCHAR(50) NULL,
  `REQUEST_AddDate` DATETIME NULL,
  `REQUEST_AddUID` VARCHAR(12) NULL,
  `REQUEST_UpdateDate` DATETIME NULL,
  `REQUEST_UpdateUID` VARCHAR(12) NULL,
  PRIMARY KEY (`ReqNo`)
);

CREATE TABLE `REQUESTDETAIL` (
  `ReqDetAltVendorNo` INT NULL,
  `ReqDetComments` VARCHAR(255) NULL,
  `ReqDetCost` DECIMAL(19,4) NULL,
  `ReqDetDescription1` VARCHAR(255) NULL,
  `ReqDetDescription2` VARCHAR(255) NULL,
  `ReqDetItemNumber` VARCHAR(12) NULL,
  `ReqDetManufacturer` VARCHAR(50) NULL,
  `ReqDetMfrNumber` VARCHAR(20) NULL,
  `ReqDetNo` INT NOT NULL AUTO_INCREMENT,
  `ReqDetOrderQty` INT NULL,
  `ReqDetOrderType` TINYINT UNSIGNED NULL,
  `ReqDetOrderUOM` VARCHAR(20) NULL,
  `ReqDetPromiseDate` DATETIME NULL,
  `ReqDetQuantity` INT NULL,
  `ReqDetReasonCode` VARCHAR(4) NULL,
  `ReqDetReceiveQty` INT NULL,
  `ReqDetRequiredDate` DATETIME NULL,
  `ReqDetSequence` INT NULL,
  `ReqDetStatusDate` DATETIME NULL,
  `ReqDetStatusNo` TINYINT UNSIGNED NULL,
  `ReqDetUOM` VARCHAR(20) NULL,
  `ReqDetVendorItemNumber` VARCHAR(12) NULL,
  `ReqDetVendorNumber` VARCHAR(12) NULL,
  `ReqNo` INT NULL,
  `REQUESTDETAIL_AddDate` DATETIME NULL,
  `REQUESTDETAIL_AddUID` VARCHAR(12) NULL,
  `REQUESTDETAIL_UpdateDate` DATETIME NULL,
  `REQUESTDETAIL_UpdateUID` VARCHAR(12) NULL,
  PRIMARY KEY (`ReqDetNo`)
);

CREATE TABLE `REQUESTREMARKHISTORY` (
  `ReqDetNo` INT NULL,
  `ReqNo` INT NULL,
  `ReqRemDate` DATETIME NULL,
  `ReqRemEmployeeID` VARCHAR(12) NULL,
  `ReqRemEmployeeName` VARCHAR(50) NULL,
  `ReqRemHistoryNo` INT NOT NULL AUTO_INCREMENT,
  `ReqRemPrivateOption` TINYINT UNSIGNED NULL,
  `ReqRemarkText` VARCHAR(255) NULL,
  PRIMARY KEY (`ReqRemHistoryNo`)
);

CREATE TABLE `REQUESTSTATUSHISTORY` (
  `ReqDetNo` INT NULL,
  `ReqDetStatusNo` TINYINT UNSIGNED NULL,
  `ReqDetStatusReasonCode` VARCHAR(255) NULL,
  `ReqNo` INT NULL,
  `ReqStatApprovalOption` TINYINT UNSIGNED NULL,
  `ReqStatAssignedToID` VARCHAR(20) NULL,
  `ReqStatAssignedToName` VARCHAR(50) NULL,
  `ReqStatEmployeeID` VARCHAR(12) NULL,
  `ReqStatEmployeeName` VARCHAR(50) NULL,
  `ReqStatHistoryNo` INT NOT NULL AUTO_INCREMENT,
  `ReqStatusDate` DATETIME NULL,
  `ReqStatusNo` TINYINT UNSIGNED NULL,
  PRIMARY KEY (`ReqStatHistoryNo`)
);

CREATE TABLE `RESERVATION` (
  `ApprovedByEmployee` VARCHAR(50) NULL,
  `CreatedByEmployee` VARCHAR(50) NULL,
  `DateCreated` DATETIME NULL,
  `DateRequired` DATETIME NULL,
  `ExpirationDate` DATETIME NULL,
  `ExternalID` VARCHAR(20) NULL,
  `ExternalSyncDate` DATETIME NULL,
  `ReservationComments` VARCHAR(255) NULL,
  `ReservationNo` INT NOT NULL AUTO_INCREMENT,
  `ReservationOrderOption` TINYINT UNSIGNED NULL,
  `ReservationPriority` TINYINT UNSIGNED NULL,
  `ReservationSpecialInstructions` VARCHAR(255) NULL,
  `ReservationStatus` TINYINT UNSIGNED NULL,
  `ReservationStatusDate` DATETIME NULL,
  `ReservationType` TINYINT UNSIGNED NULL,
  `ReservationUser1` VARCHAR(50) NULL,
  `ReservationUser2` VARCHAR(50) NULL,
  `ReservationUser3` VARCHAR(50) NULL,
  `ReservationUser4` VARCHAR(50) NULL,
  `ReservationUser5` VARCHAR(50) NULL,
  `ReservationUser6` VARCHAR(50) NULL,
  `ReservationWOCreateOption` TINYINT UNSIGNED NULL,
  `ReservationWODefScheduleNo` INT NULL,
  `ReservationWONo` INT NULL,
  `ReservedForEmployee` VARCHAR(50) NULL,
  `ReservedForEmployeeName` VARCHAR(50) NULL,
  PRIMARY KEY (`ReservationNo`)
);

CREATE TABLE `RESERVATIONDETAIL` (
  `BinQuantity` INT NULL,
  `Description1` VARCHAR(255) NULL,
  `Description2` VARCHAR(255) NULL,
  `ItemClass` VARCHAR(50) NULL,
  `ItemType` SMALLINT NULL,
  `OnOrder` INT NULL,
  `OriginalItemNumber` VARCHAR(12) NULL,
  `OvrOrderOption` TINYINT UNSIGNED NULL,
  `ReservationActualQuantity` INT NULL,
  `ReservationCrib` SMALLINT NULL,
  `ReservationCribBin` VARCHAR(12) NULL,
  `ReservationDetailComments` VARCHAR(255) NULL,
  `ReservationDetailNo` INT NOT NULL AUTO_INCREMENT,
  `ReservationDetailStatus` TINYINT UNSIGNED NULL,
  `ReservationItemNumber` VARCHAR(12) NULL,
  `ReservationNo` INT NULL,
  `ReservationPriority` TINYINT UNSIGNED NULL,
  `ReservationQuantity` INT NULL,
  `ReservationSerialID` VARCHAR(16) NULL,
  `Serialized` INT NULL,
  `UsageCribBin` VARCHAR(12) NULL,
  `UsageItemNumber` VARCHAR(12) NULL,
  `UsageType` TINYINT UNSIGNED NULL,
  PRIMARY KEY (`ReservationDetailNo`)
);

CREATE TABLE `RESERVATIONHISTORY` (
  `ReservationEmployeeId` VARCHAR(12) NULL,
  `ReservationEmployeeName` VARCHAR(50) NULL,
  `ReservationHistoryNo` INT NOT NULL AUTO_INCREMENT,
  `ReservationNo` INT NULL,
  `ReservationStatusDate` DATETIME NULL,
  `ReservationStatusNo` TINYINT UNSIGNED NULL,
  PRIMARY KEY (`ReservationHistoryNo`)
);

CREATE TABLE `RESERVATIONSTATUS` (
  `ReservationStatusDesc` VARCHAR(50) NULL,
  `ReservationStatus` TINYINT UNSIGNED NOT NULL,
  PRIMARY KEY (`ReservationStatus`)
);

CREATE TABLE `RFID` (
  `CribBin` VARCHAR(12) NULL,
  `EmployeeID` VARCHAR(12) NULL,
  `ItemNumber` VARCHAR(12) NULL,
  `LastCrib` INT NULL,
  `LastEmployee` VARCHAR(50) NULL,
  `LastTransaction` DATETIME NULL,
  `LotNo` INT NULL,
  `OverrideCrib` INT NULL,
  `ParentRFIDNo` INT NULL,
  `RFID` VARCHAR(24) NULL,
  `RFIDNo` INT NOT NULL AUTO_INCREMENT,
  `ReadCount` INT NULL,
  `RFID_AddDate` DATETIME NULL,
  `RFID_AddUID` VARCHAR(12) NULL,
  `RFID_UpdateDate` DATETIME NULL,
  `RFID_UpdateUID` VARCHAR(12) NULL,
  `SerialID` VARCHAR(16) NULL,
  `Status` SMALLINT NULL,
  `TID` VARCHAR(32) NULL,
  PRIMARY KEY (`RFIDNo`)
);

CREATE TABLE `RFIDACTIVITY` (
  `RFID` VARCHAR(24) NULL,
  `RFIDActivityNo` INT NOT NULL AUTO_INCREMENT,
  `RFIDTransNo` INT NULL,
  PRIMARY KEY (`RFIDActivityNo`)
);

CREATE TABLE `RFIDCOUNTDETAIL` (
  `FirstSeen` DATETIME NULL,
  `Hits` INT NULL,
  `LastSeen` DATETIME NULL,
  `RFID` VARCHAR(24) NULL,
  `RFIDCountDetailNo` INT NOT NULL AUTO_INCREMENT,
  `RFIDCountSessionNo` INT NULL,
  PRIMARY KEY (`RFIDCountDetailNo`)
);

CREATE TABLE `RFIDCOUNTSESSION` (
  `Crib` INT NULL,
  `EmployeeID` VARCHAR(12) NULL,
  `RFIDCountSessionNo` INT NOT NULL AUTO_INCREMENT,
  `ScheduledTime` DATETIME NULL,
  PRIMARY KEY (`RFIDCountSessionNo`)
);

CREATE TABLE `RFIDLASTSEENHISTORY` (
  `RFIDDateFirstSeen` DATETIME NULL,
  `RFIDDateLastSeen` DATETIME NULL,
  `RFIDLastSeenHistoryNo` INT NOT NULL AUTO_INCREMENT,
  `RFIDNo` INT NULL,
  `RFIDNotation` VARCHAR(50) NULL,
  `RFIDReaderName` VARCHAR(50) NULL,
  PRIMARY KEY (`RFIDLastSeenHistoryNo`)
);

CREATE TABLE `RFIDTRANS` (
  `CaptureDate` DATETIME NULL,
  `Direction` VARCHAR(50) NULL,
  `Image1No` INT NULL,
  `Image2No` INT NULL,
  `Image3No` INT NULL,
  `Image4No` INT NULL,
  `Location` VARCHAR(50) NULL,
  `RFIDTransNo` INT NOT NULL AUTO_INCREMENT,
  `TagCount` INT NULL,
  `XMLText` TEXT NULL,
  PRIMARY KEY (`RFIDTransNo`)
);

CREATE TABLE `RUNUNITSHISTORY` (
  `AssetNo` INT NULL,
  `MeterRunUnits` INT NULL,
  `RunUnits` INT NULL,
  `RunUnitsDate` DATETIME NULL,
  `RunUnitsEmployeeID` VARCHAR(12) NULL,
  `RunUnitsHistoryNo` INT NOT NULL AUTO_INCREMENT,
  PRIMARY KEY (`RunUnitsHistoryNo`)
);

CREATE TABLE `SECAUDITHISTORY` (
  `AuditDescriptor1` VARCHAR(50) NULL,
  `AuditDescriptor2` VARCHAR(50) NULL,
  `Crib` INT NULL,
  `EmployeeId` VARCHAR(12) NULL,
  `FunctionId` INT NULL,
  `SecAuditDate` DATETIME NULL,
  `SecAuditHistoryNo` INT NOT NULL AUTO_INCREMENT,
  `SecAuditType` TINYINT UNSIGNED NULL,
  `SecAuditUID` VARCHAR(12) NULL,
  `SecScopeType` TINYINT UNSIGNED NULL,
  `SecurityGrpId` INT NULL,
  `SiteID` VARCHAR(12) NULL,
  PRIMARY KEY (`SecAuditHistoryNo`)
);

CREATE TABLE `SECURITYGRP` (
  `SecurityGrpId` INT NOT NULL AUTO_INCREMENT,
  `SecurityGrpName` VARCHAR(50) NULL,
  PRIMARY KEY (`SecurityGrpId`)
);

CREATE TABLE `SECURITYGRPACCESS` (
  `FunctionId` INT NULL,
  `SecurityGrpAccessNo` INT NOT NULL AUTO_INCREMENT,
  `SecurityGrpId` INT NULL,
  PRIMARY KEY (`SecurityGrpAccessNo`)
);

CREATE TABLE `SERIALSTATUS` (
  `SerialStatusDescription` VARCHAR(255) NULL,
  `SerialStatusNo` INT NOT NULL,
  PRIMARY KEY (`SerialStatusNo`)
);

CREATE TABLE `SERIALSTATUSHISTORY` (
  `CribBin` VARCHAR(12) NULL,
  `EmployeeId` VARCHAR(12) NULL,
  `ParentId` VARCHAR(20) NULL,
  `SerialIDEmployee` VARCHAR(50) NULL,
  `SerialId` VARCHAR(16) NULL,
  `SerialStatusHistoryNo` INT NOT NULL AUTO_INCREMENT,
  `Status` INT NULL,
  `StatusDate` DATETIME NULL,
  `StatusReasonCode` VARCHAR(255) NULL,
  PRIMARY KEY (`SerialStatusHistoryNo`)
);

CREATE TABLE `SETTINGSTEMPLATE` (
  `SettingsTemplateNo` INT NOT NULL AUTO_INCREMENT,
  `TemplateComments` VARCHAR(255) NULL,
  `TemplateDescription` VARCHAR(255) NULL,
  `TemplateID` VARCHAR(20) NULL,
  `TemplateInactive` BOOLEAN NULL,
  PRIMARY KEY (`SettingsTemplateNo`)
);

CREATE TABLE `SITEPROFILE` (
  `BarCodeMappingOption` TINYINT UNSIGNED NULL,
  `DefaultTheme` VARCHAR(100) NULL,
  `Latitude` DECIMAL(19,4) NULL,
  `Longitude` DECIMAL(19,4) NULL,
  `NextRecoveryBillNumber` VARCHAR(12) NULL,
  `ParentSiteID` VARCHAR(12) NULL,
  `RecoveryVendorNumber` VARCHAR(12) NULL,
  `SiteBillTo1` VARCHAR(50) NULL,
  `SiteBillTo2` VARCHAR(50) NULL,
  `SiteBillTo3` VARCHAR(50) NULL,
  `SiteBillTo4` VARCHAR(50) NULL,
  `SiteBuyerID` VARCHAR(20) NULL,
  `SiteCompanyName` VARCHAR(50) NULL,
  `SiteCribAccessOption` TINYINT UNSIGNED NULL,
  `SiteDefaultLocale` VARCHAR(20) NULL,
  `SiteDescription` VARCHAR(255) NULL,
  `SiteFaxPhone` VARCHAR(50) NULL,
  `SiteGroupID` VARCHAR(12) NULL,
  `SiteID` VARCHAR(12) NOT NULL,
  `SiteInactive` BOOLEAN NULL,
  `SiteName` VARCHAR(50) NULL,
  `SiteOvrAutoPurchaseDays` INT NULL,
  `SiteOvrBroadcastMsg` VARCHAR(255) NULL,
  `SitePOApprovalOption` TINYINT UNSIGNED NULL,
  `SitePOApproverID` VARCHAR(12) NULL,
  `SitePOComment` VARCHAR(255) NULL,
  `SitePOEMailAddress` VARCHAR(255) NULL,
  `SitePhone` VARCHAR(50) NULL,
  `SitePrefix` VARCHAR(3) NULL,
  `SiteSettingsTemplateNo` INT NULL,
  `SiteShipTo1` VARCHAR(50) NULL,
  `SiteShipTo2` VARCHAR(50) NULL,
  `SiteShipTo3` VARCHAR(50) NULL,
  `SiteShipTo4` VARCHAR(50) NULL,
  `SiteShipping` VARCHAR(50) NULL,
  `SiteTimeZoneID` VARCHAR(32) NULL,
  `SiteUserOverrideNo` INT NULL,
  `SiteWebLicenseCount` INT NULL,
  `SITESALESTAXPERCENT` DECIMAL(19,4) NULL,
  PRIMARY KEY (`SiteID`)
);

CREATE TABLE `STATION` (
  `AutoDelete` BOOLEAN NULL,
  `AvgBinQuantity` DECIMAL(19,4) NULL,
  `AvgLeadTime` INT NULL,
  `Bin` VARCHAR(12) NULL,
  `BinCapacity` INT NULL,
  `BinQuantity` INT NULL,
  `BinType` TINYINT UNSIGNED NULL,
  `BurnQuantity` INT NULL,
  `CINo` INT NULL,
  `CINumber` VARCHAR(12) NULL,
  `Comments` VARCHAR(255) NULL,
  `ConsignedPrice` DECIMAL(19,4) NULL,
  `ConsignedQuantity` INT NULL,
  `Consignment` INT NULL,
  `ConsignmentOption` TINYINT UNSIGNED NULL,
  `CountType` INT NULL,
  `Crib` SMALLINT NULL,
  `CribBin` VARCHAR(12) NOT NULL,
  `CribSpaceId` INT NULL,
  `CriticalPoint` INT NULL,
  `DateLastCount` DATETIME NULL,
  `DateLastIssue` DATETIME NULL,
  `DateLastRecalculated` DATETIME NULL,
  `DateLastReceipt` DATETIME NULL,
  `DefaultQty` INT NULL,
  `Description2` VARCHAR(255) NULL,
  `ExcessFloor` INT NULL,
  `ExcessQuantity` INT NULL,
  `FIFOTrackingOption` TINYINT UNSIGNED NULL,
  `ForceOrder` INT NULL,
  `InactiveItem` BOOLEAN NULL,
  `InvComments` VARCHAR(255) NULL,
  `IsSurplus` BOOLEAN NULL,
  `IssueUnitOfMeasure` VARCHAR(20) NULL,
  `Item` VARCHAR(12) NULL,
  `ItemType` SMALLINT NULL,
  `Manufacturer` VARCHAR(50) NULL,
  `MaxLeadTime` INT NULL,
  `Maximum` INT NULL,
  `MfrNumber` VARCHAR(20) NULL,
  `MinOrder` INT NULL,
  `MonthlyUsage` INT NULL,
  `OnOrder` INT NULL,
  `OrderNowQuantity` INT NULL,
  `OrderPoint` INT NULL,
  `OrderQuantity` INT NULL,
  `OverrideAvgLeadTime` INT NULL,
  `OverrideDefaultQty` INT NULL,
  `OverrideExcessFloor` INT NULL,
  `OverrideIssuePrice` DECIMAL(19,4) NULL,
  `OverrideMaxLeadTime` INT NULL,
  `OverrideMonthlyUsage` INT NULL,
  `OverrideOrderPoint` INT NULL,
  `OverrideOrderQuantity` INT NULL,
  `OverrideSafetyStock` INT NULL,
  `OvrAltVendorNo` INT NULL,
  `OvrCycleCountClassNo` INT NULL,
  `PendingRework` INT NULL,
  `PriceType` SMALLINT NULL,
  `PrimaryCribBin` VARCHAR(12) NULL,
  `Quantity` INT NULL,
  `ReservationAddQty` INT NULL,
  `ReservationMinQty` INT NULL,
  `ReworkedItemNumber` VARCHAR(12) NULL,
  `SafetyStock` INT NULL,
  `Serialized` INT NULL,
  `STATION_AddDate` DATETIME NULL,
  `STATION_AddUID` VARCHAR(12) NULL,
  `StationAutoPurchase` BOOLEAN NULL,
  `StationCheckOutTimeLimit` SMALLINT NULL,
  `StationLotNo` INT NULL,
  `STATION_UpdateDate` DATETIME NULL,
  `STATION_UpdateUID` VARCHAR(12) NULL,
  `StockFromCribBin` VARCHAR(12) NULL,
  `StopIssue` BOOLEAN NULL,
  `StopOrdering` BOOLEAN NOT NULL DEFAULT 0,
  `StorageSpace` SMALLINT NULL,
  `TotalPrice` DECIMAL(19,4) NULL,
  `TotalValue` DECIMAL(19,4) NULL,
  `TransfersIn` INT NULL,
  `TransfersOut` INT NULL,
  `UnitWeight` DECIMAL(19,4) NULL,
  `UsageThisMonth` INT NULL,
  `UNITWEIGHTQUANTITY` SMALLINT NULL,
  `SCALECAPACITY` SMALLINT NULL,
  `STATIONBILLINGOPTION` TINYINT UNSIGNED NULL,
  -- The bin's item under the name the return screen's bin filter uses (ReturnItemsController).
  `ItemNumber` VARCHAR(12) AS (`Item`) VIRTUAL,
  PRIMARY KEY (`CribBin`)
);

CREATE TABLE `STATIONHISTORY` (
  `CribBin` VARCHAR(12) NOT NULL,
  `Prev1` INT NULL,
  `Prev10` INT NULL,
  `Prev11` INT NULL,
  `Prev12` INT NULL,
  `Prev13` INT NULL,
  `Prev14` INT NULL,
  `Prev15` INT NULL,
  `Prev16` INT NULL,
  `Prev17` INT NULL,
  `Prev18` INT NULL,
  `Prev19` INT NULL,
  `Prev2` INT NULL,
  `Prev20` INT NULL,
  `Prev21` INT NULL,
  `Prev22` INT NULL,
  `Prev23` INT NULL,
  `Prev24` INT NULL,
  `Prev3` INT NULL,
  `Prev4` INT NULL,
  `Prev5` INT NULL,
  `Prev6` INT NULL,
  `Prev7` INT NULL,
  `Prev8` INT NULL,
  `Prev9` INT NULL,
  PRIMARY KEY (`CribBin`)
);

CREATE TABLE `STATUSREASONCODE` (
  `StatusReasonCode` VARCHAR(255) NOT NULL,
  `StatusReasonDescription` VARCHAR(255) NULL,
  PRIMARY KEY (`StatusReasonCode`)
);

CREATE TABLE `STATUSREASONCODEEXT` (
  `SerialStatusNo` INT NOT NULL,
  `StatusReasonCode` VARCHAR(255) NOT NULL,
  PRIMARY KEY (`StatusReasonCode`, `SerialStatusNo`)
);

CREATE TABLE `SYSTEMVALUE` (
  `SVDescription` VARCHAR(255) NULL,
  `SVName` VARCHAR(50) NULL,
  `SVNumber` INT NOT NULL,
  `SVType` INT NOT NULL,
  PRIMARY KEY (`SVNumber`, `SVType`)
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

CREATE TABLE `TASK` (
  `CraftCode` VARCHAR(20) NULL,
  `TASK_AddDate` DATETIME NULL,
  `TASK_AddUID` VARCHAR(12) NULL,
  `TaskComment` VARCHAR(255) NULL,
  `TaskDescription` VARCHAR(255) NULL,
  `TaskEstimatedCost` DECIMAL(19,4) NULL,
  `TaskEstimatedDuration` DECIMAL(19,4) NULL,
  `TaskID` VARCHAR(20) NULL,
  `TaskInactive` BOOLEAN NULL,
  `TaskNo` INT NOT NULL AUTO_INCREMENT,
  `TaskRevision` INT NULL,
  `TASK_UpdateDate` DATETIME NULL,
  `TASK_UpdateUID` VARCHAR(12) NULL,
  PRIMARY KEY (`TaskNo`)
);

CREATE TABLE `TASKITEM` (
  `ActionCode` VARCHAR(20) NULL,
  `TaskItemNo` INT NOT NULL AUTO_INCREMENT,
  `TaskItemNumber` VARCHAR(12) NULL,
  `TaskItemQuantity` INT NULL,
  `TaskNo` INT NULL,
  `TASKITEM_AddDate` DATETIME NULL,
  `TASKITEM_AddUID` VARCHAR(12) NULL,
  `TASKITEM_UpdateDate` DATETIME NULL,
  `TASKITEM_UpdateUID` VARCHAR(12) NULL,
  `WODefNo` INT NULL,
  PRIMARY KEY (`TaskItemNo`)
);

CREATE TABLE `TEMPLATE` (
  `Label1` VARCHAR(255) NULL,
  `Label10` VARCHAR(255) NULL,
  `Label11` VARCHAR(255) NULL,
  `Label12` VARCHAR(255) NULL,
  `Label13` VARCHAR(255) NULL,
  `Label14` VARCHAR(255) NULL,
  `Label15` VARCHAR(255) NULL,
  `Label16` VARCHAR(255) NULL,
  `Label17` VARCHAR(255) NULL,
  `Label18` VARCHAR(255) NULL,
  `Label2` VARCHAR(255) NULL,
  `Label3` VARCHAR(255) NULL,
  `Label4` VARCHAR(255) NULL,
  `Label5` VARCHAR(255) NULL,
  `Label6` VARCHAR(255) NULL,
  `Label7` VARCHAR(255) NULL,
  `Label8` VARCHAR(255) NULL,
  `Label9` VARCHAR(255) NULL,
  `TableName` VARCHAR(50) NULL,
  `TemplateID` INT NOT NULL AUTO_INCREMENT,
  `TemplateName` VARCHAR(50) NULL,
  PRIMARY KEY (`TemplateID`)
);

CREATE TABLE `TOOLBAG` (
  `EmployeeID` VARCHAR(12) NULL,
  `Name` VARCHAR(50) NULL,
  `SiteID` VARCHAR(12) NULL,
  `ToolBagNo` INT NOT NULL AUTO_INCREMENT,
  `User1` VARCHAR(50) NULL,
  `User2` VARCHAR(50) NULL,
  `User3` VARCHAR(50) NULL,
  `User4` VARCHAR(50) NULL,
  `User5` VARCHAR(50) NULL,
  `User6` VARCHAR(50) NULL,
  PRIMARY KEY (`ToolBagNo`)
);

CREATE TABLE `TOOLBAGDETAIL` (
  `Description1` VARCHAR(255) NULL,
  `Description2` VARCHAR(255) NULL,
  `ItemClass` VARCHAR(50) NULL,
  `ItemNumber` VARCHAR(12) NULL,
  `ItemType` SMALLINT NULL,
  `Quantity` SMALLINT NULL,
  `Serialized` INT NULL,
  `ToolBagDetailNo` INT NOT NULL AUTO_INCREMENT,
  `ToolBagNo` INT NULL,
  PRIMARY KEY (`ToolBagDetailNo`)
);

CREATE TABLE `TOOLBARFILTERBUTTON` (
  `ToolbarFilterButtonId` INT NOT NULL AUTO_INCREMENT,
  `ToolbarName` VARCHAR(50) NULL,
  `ViewPaneClassId` INT NULL,
  PRIMARY KEY (`ToolbarFilterButtonId`)
);

CREATE TABLE `TRANS` (
  `BatchId` INT NULL,
  `Bin` VARCHAR(12) NULL,
  `Binqty` INT NULL,
  `Consignment` INT NULL,
  `Cost` DECIMAL(19,4) NULL,
  `Crib` SMALLINT NULL,
  `CribBin` VARCHAR(12) NULL,
  `CycleCountClassNo` INT NULL,
  `Description1` VARCHAR(255) NULL,
  `Description2` VARCHAR(255) NULL,
  `Employee` VARCHAR(50) NULL,
  `ExpectedAccuracy` INT NULL,
  `IssuedTo` VARCHAR(50) NULL,
  `Item` VARCHAR(12) NULL,
  `ItemClass` VARCHAR(50) NULL,
  `LocalTransDate` DATETIME NULL,
  `LotNo` INT NULL,
  `OldItem` VARCHAR(50) NULL,
  `OtherCribBin` VARCHAR(12) NULL,
  `OtherSiteNo` INT NULL,
  `Quantity` INT NULL,
  `RelatedKey` VARCHAR(20) NULL,
  `RepairCalCycle` SMALLINT NULL,
  `ReservationNo` INT NULL,
  `SerialID` VARCHAR(16) NULL,
  `Station` VARCHAR(50) NULL,
  `Status` SMALLINT NULL,
  `SubType` INT NULL,
  `TransRFIDNo` INT NULL,
  `TransUsage` INT NULL,
  `Transdate` DATETIME NULL,
  `Transnumber` INT NOT NULL AUTO_INCREMENT,
  `Transtime` VARCHAR(50) NULL,
  `Type` VARCHAR(20) NULL,
  `TypeDescription` VARCHAR(255) NULL,
  `UsageCribBin` VARCHAR(12) NULL,
  `UsageItemNumber` VARCHAR(12) NULL,
  `UsageType` TINYINT UNSIGNED NULL,
  `User1` VARCHAR(50) NULL,
  `User2` VARCHAR(50) NULL,
  `User3` VARCHAR(50) NULL,
  `User4` VARCHAR(50) NULL,
  `User5` VARCHAR(50) NULL,
  `User6` VARCHAR(50) NULL,
  `WONo` INT NULL,
  PRIMARY KEY (`Transnumber`)
);

CREATE TABLE `TRANSACTION` (
  `IDSeg` VARCHAR(50) NULL,
  `Id` INT NULL,
  `Loop` INT NULL,
  `MaxUse` INT NULL,
  `Position` VARCHAR(50) NULL,
  `Required` VARCHAR(50) NULL,
  `TSet` VARCHAR(50) NULL,
  `Table` VARCHAR(50) NULL
);

CREATE TABLE `TRANSDETAIL` (
  `ConfirmationNumber` VARCHAR(50) NULL,
  `TransComment` VARCHAR(255) NULL,
  `TransDetailDate` DATETIME NULL,
  `TransDetailEmployeeID` VARCHAR(12) NULL,
  `TransDetailNo` INT NOT NULL AUTO_INCREMENT,
  `TransNo` INT NULL,
  `TransReasonCode` VARCHAR(255) NULL,
  PRIMARY KEY (`TransDetailNo`)
);

CREATE TABLE `TRANSFER` (
  `CribEmplName` VARCHAR(50) NULL,
  `CribEmplNumber` VARCHAR(12) NULL,
  `FromBin` VARCHAR(50) NULL,
  `Id` INT NOT NULL AUTO_INCREMENT,
  `ItemName` VARCHAR(50) NULL,
  `ItemNumber` VARCHAR(12) NULL,
  `Quantity` INT NULL,
  `ToBin` VARCHAR(50) NULL,
  PRIMARY KEY (`Id`)
);

CREATE TABLE `TRANSFERS` (
  `BinQuantity` INT NULL,
  `CINo` INT NULL,
  `Counter` INT NOT NULL AUTO_INCREMENT,
  `CribBinFrom` VARCHAR(12) NULL,
  `CribBinTo` VARCHAR(12) NULL,
  `CribFrom` SMALLINT NULL,
  `CribTo` SMALLINT NULL,
  `DateInitiated` DATETIME NULL,
  `DateOrdered` DATETIME NULL,
  `Description1` VARCHAR(255) NULL,
  `Description2` VARCHAR(255) NULL,
  `FromSiteNo` SMALLINT NULL,
  `ItemNumber` VARCHAR(12) NULL,
  `ItemType` SMALLINT NULL,
  `KitSerialId` VARCHAR(16) NULL,
  `LastModifiedTime` DATETIME NULL,
  `LotNo` INT NULL,
  `OnOrderSet` BOOLEAN NULL,
  `OrderingEmployee` VARCHAR(50) NULL,
  `OriginalItemNumber` VARCHAR(12) NULL,
  `PODetailID` INT NULL,
  `PendingOrderID` INT NULL,
  `Quantity` INT NULL,
  `SaveForceOrder` INT NULL,
  `SerialId` VARCHAR(16) NULL,
  `Serialized` INT NULL,
  `SiteTransferBatchID` INT NULL,
  `SiteTransferNo` INT NULL,
  `SiteTransferSyncTime` DATETIME NULL,
  `SyncGeneration` INT NULL,
  `TimeOrdered` VARCHAR(50) NULL,
  `ToSiteNo` SMALLINT NULL,
  `TrackLotNumber` BOOLEAN NULL,
  `TrackingCrib` SMALLINT NULL,
  `TrackingCribBin` VARCHAR(12) NULL,
  `TransferBatchId` INT NULL,
  `TransferStatus` TINYINT UNSIGNED NULL,
  `TransferType` INT NULL,
  `UnitCost` DECIMAL(19,4) NULL,
  `UsageCribBin` VARCHAR(12) NULL,
  `UsageItemNumber` VARCHAR(12) NULL,
  `UsageType` TINYINT UNSIGNED NULL,
  `Why` VARCHAR(50) NULL,
  PRIMARY KEY (`Counter`)
);

CREATE TABLE `TRANSFERSTATUS` (
  `TransferStatusDescription` VARCHAR(255) NULL,
  `TransferStatusNo` INT NOT NULL,
  PRIMARY KEY (`TransferStatusNo`)
);

CREATE TABLE `TRANSREASON` (
  `TransReasonCode` VARCHAR(255) NOT NULL,
  `TransReasonDescription` VARCHAR(255) NULL,
  PRIMARY KEY (`TransReasonCode`)
);

CREATE TABLE `TRANSRECEIPT` (
  `AuthorizationType` VARCHAR(20) NULL,
  `CardNumber` VARCHAR(30) NULL,
  `CardType` VARCHAR(20) NULL,
  `EmailAddress` VARCHAR(255) NULL,
  `LastSentDate` DATETIME NULL,
  `OrderID` VARCHAR(50) NULL,
  `PostDate` DATETIME NULL,
  `RecipientName` VARCHAR(50) NULL,
  `SalesTax1` DECIMAL(19,4) NULL,
  `SalesTax2` DECIMAL(19,4) NULL,
  `SalesTax3` DECIMAL(19,4) NULL,
  `Tax1Label` VARCHAR(20) NULL,
  `Tax2Label` VARCHAR(20) NULL,
  `Tax3Label` VARCHAR(20) NULL,
  `Total` DECIMAL(19,4) NULL,
  `TransNo` INT NULL,
  `TransReceiptBatchId` INT NULL,
  `TransReceiptNo` INT NOT NULL AUTO_INCREMENT,
  `TransactionDate` DATETIME NULL,
  PRIMARY KEY (`TransReceiptNo`)
);

CREATE TABLE `TRANSTYPE` (
  `BinQuantityFactor` SMALLINT NULL,
  `QuantityFactor` SMALLINT NULL,
  `TransType` VARCHAR(20) NOT NULL,
  `TypeDescription` VARCHAR(255) NULL,
  PRIMARY KEY (`TransType`)
);

CREATE TABLE `USER1` (
  `AssetNo` INT NULL,
  `Comments` VARCHAR(255) NULL,
  `DynamicFilterOption` INT NULL,
  `ExcludeUnrestricted` SMALLINT NULL,
  `Id` VARCHAR(12) NOT NULL,
  `LastYear` DECIMAL(19,4) NULL,
  `MonthToDate` DECIMAL(19,4) NULL,
  `MonthlyRedFlag` DECIMAL(19,4) NULL,
  `Name` VARCHAR(50) NULL,
  `UserInactive` BOOLEAN NULL,
  `UserLocalID` VARCHAR(12) NULL,
  `UserSiteID` VARCHAR(12) NULL,
  `WeekToDate` DECIMAL(19,4) NULL,
  `WeeklyRedFlag` DECIMAL(19,4) NULL,
  `YearToDate` DECIMAL(19,4) NULL,
  `YearlyRedFlag` DECIMAL(19,4) NULL,
  PRIMARY KEY (`Id`)
);

CREATE TABLE `USER2` (
  `AssetNo` INT NULL,
  `Comments` VARCHAR(255) NULL,
  `DynamicFilterOption` INT NULL,
  `ExcludeUnrestricted` SMALLINT NULL,
  `Id` VARCHAR(12) NOT NULL,
  `LastYear` DECIMAL(19,4) NULL,
  `MonthToDate` DECIMAL(19,4) NULL,
  `MonthlyRedFlag` DECIMAL(19,4) NULL,
  `Name` VARCHAR(50) NULL,
  `UserInactive` BOOLEAN NULL,
  `UserLocalID` VARCHAR(12) NULL,
  `UserSiteID` VARCHAR(12) NULL,
  `WeekToDate` DECIMAL(19,4) NULL,
  `WeeklyRedFlag` DECIMAL(19,4) NULL,
  `YearToDate` DECIMAL(19,4) NULL,
  `YearlyRedFlag` DECIMAL(19,4) NULL,
  PRIMARY KEY (`Id`)
);

CREATE TABLE `USER3` (
  `AssetNo` INT NULL,
  `Comments` VARCHAR(255) NULL,
  `DynamicFilterOption` INT NULL,
  `ExcludeUnrestricted` SMALLINT NULL,
  `Id` VARCHAR(12) NOT NULL,
  `LastYear` DECIMAL(19,4) NULL,
  `MonthToDate` DECIMAL(19,4) NULL,
  `MonthlyRedFlag` DECIMAL(19,4) NULL,
  `Name` VARCHAR(50) NULL,
  `UserInactive` BOOLEAN NULL,
  `UserLocalID` VARCHAR(12) NULL,
  `UserSiteID` VARCHAR(12) NULL,
  `WeekToDate` DECIMAL(19,4) NULL,
  `WeeklyRedFlag` DECIMAL(19,4) NULL,
  `YearToDate` DECIMAL(19,4) NULL,
  `YearlyRedFlag` DECIMAL(19,4) NULL,
  PRIMARY KEY (`Id`)
);

CREATE TABLE `USER4` (
  `AssetNo` INT NULL,
  `Comments` VARCHAR(255) NULL,
  `DynamicFilterOption` INT NULL,
  `ExcludeUnrestricted` SMALLINT NULL,
  `Id` VARCHAR(12) NOT NULL,
  `LastYear` DECIMAL(19,4) NULL,
  `MonthToDate` DECIMAL(19,4) NULL,
  `MonthlyRedFlag` DECIMAL(19,4) NULL,
  `Name` VARCHAR(50) NULL,
  `UserInactive` BOOLEAN NULL,
  `UserLocalID` VARCHAR(12) NULL,
  `UserSiteID` VARCHAR(12) NULL,
  `WeekToDate` DECIMAL(19,4) NULL,
  `WeeklyRedFlag` DECIMAL(19,4) NULL,
  `YearToDate` DECIMAL(19,4) NULL,
  `YearlyRedFlag` DECIMAL(19,4) NULL,
  PRIMARY KEY (`Id`)
);

CREATE TABLE `USER5` (
  `AssetNo` INT NULL,
  `Comments` VARCHAR(255) NULL,
  `DynamicFilterOption` INT NULL,
  `ExcludeUnrestricted` SMALLINT NULL,
  `Id` VARCHAR(12) NOT NULL,
  `LastYear` DECIMAL(19,4) NULL,
  `MonthToDate` DECIMAL(19,4) NULL,
  `MonthlyRedFlag` DECIMAL(19,4) NULL,
  `Name` VARCHAR(50) NULL,
  `UserInactive` BOOLEAN NULL,
  `UserLocalID` VARCHAR(12) NULL,
  `UserSiteID` VARCHAR(12) NULL,
  `WeekToDate` DECIMAL(19,4) NULL,
  `WeeklyRedFlag` DECIMAL(19,4) NULL,
  `YearToDate` DECIMAL(19,4) NULL,
  `YearlyRedFlag` DECIMAL(19,4) NULL,
  PRIMARY KEY (`Id`)
);

CREATE TABLE `USER6` (
  `AssetNo` INT NULL,
  `Comments` VARCHAR(255) NULL,
  `DynamicFilterOption` INT NULL,
  `ExcludeUnrestricted` SMALLINT NULL,
  `Id` VARCHAR(12) NOT NULL,
  `LastYear` DECIMAL(19,4) NULL,
  `MonthToDate` DECIMAL(19,4) NULL,
  `MonthlyRedFlag` DECIMAL(19,4) NULL,
  `Name` VARCHAR(50) NULL,
  `UserInactive` BOOLEAN NULL,
  `UserLocalID` VARCHAR(12) NULL,
  `UserSiteID` VARCHAR(12) NULL,
  `WeekToDate` DECIMAL(19,4) NULL,
  `WeeklyRedFlag` DECIMAL(19,4) NULL,
  `YearToDate` DECIMAL(19,4) NULL,
  `YearlyRedFlag` DECIMAL(19,4) NULL,
  PRIMARY KEY (`Id`)
);

CREATE TABLE `USERITEM1` (
  `Id` VARCHAR(12) NOT NULL,
  `ItemNumber` VARCHAR(12) NOT NULL,
  PRIMARY KEY (`Id`, `ItemNumber`)
);

CREATE TABLE `USERITEM2` (
  `Id` VARCHAR(12) NOT NULL,
  `ItemNumber` VARCHAR(12) NOT NULL,
  PRIMARY KEY (`Id`, `ItemNumber`)
);

CREATE TABLE `USERITEM3` (
  `Id` VARCHAR(12) NOT NULL,
  `ItemNumber` VARCHAR(12) NOT NULL,
  PRIMARY KEY (`Id`, `ItemNumber`)
);

CREATE TABLE `USERITEM4` (
  `Id` VARCHAR(12) NOT NULL,
  `ItemNumber` VARCHAR(12) NOT NULL,
  PRIMARY KEY (`Id`, `ItemNumber`)
);

CREATE TABLE `USERITEM5` (
  `Id` VARCHAR(12) NOT NULL,
  `ItemNumber` VARCHAR(12) NOT NULL,
  PRIMARY KEY (`Id`, `ItemNumber`)
);

CREATE TABLE `USERITEM6` (
  `Id` VARCHAR(12) NOT NULL,
  `ItemNumber` VARCHAR(12) NOT NULL,
  PRIMARY KEY (`Id`, `ItemNumber`)
);

CREATE TABLE `USEROVERRIDE` (
  `DefaultUser1` VARCHAR(50) NULL,
  `DefaultUser2` VARCHAR(50) NULL,
  `DefaultUser3` VARCHAR(50) NULL,
  `DefaultUser4` VARCHAR(50) NULL,
  `DefaultUser5` VARCHAR(50) NULL,
  `DefaultUser6` VARCHAR(50) NULL,
  `User1IssueOption` TINYINT UNSIGNED NULL,
  `User1Label` VARCHAR(255) NULL,
  `User1WOOption` TINYINT UNSIGNED NULL,
  `User2IssueOption` TINYINT UNSIGNED NULL,
  `User2Label` VARCHAR(255) NULL,
  `User2WOOption` TINYINT UNSIGNED NULL,
  `User3IssueOption` TINYINT UNSIGNED NULL,
  `User3Label` VARCHAR(255) NULL,
  `User3WOOption` TINYINT UNSIGNED NULL,
  `User4IssueOption` TINYINT UNSIGNED NULL,
  `User4Label` VARCHAR(255) NULL,
  `User4WOOption` TINYINT UNSIGNED NULL,
  `User5IssueOption` TINYINT UNSIGNED NULL,
  `User5Label` VARCHAR(255) NULL,
  `User5WOOption` TINYINT UNSIGNED NULL,
  `User6IssueOption` TINYINT UNSIGNED NULL,
  `User6Label` VARCHAR(255) NULL,
  `User6WOOption` TINYINT UNSIGNED NULL,
  `UserOverrideNo` INT NOT NULL AUTO_INCREMENT,
  `UserOverrideType` TINYINT UNSIGNED NULL,
  PRIMARY KEY (`UserOverrideNo`)
);

CREATE TABLE `USERXREF` (
  `FromID` VARCHAR(20) NULL,
  `FromIDType` TINYINT UNSIGNED NULL,
  `ToID` VARCHAR(20) NULL,
  `ToIDType` TINYINT UNSIGNED NULL,
  `UserXRefNo` INT NOT NULL AUTO_INCREMENT,
  PRIMARY KEY (`UserXRefNo`)
);

CREATE TABLE `VENDOR` (
  `AlertEMailAddress` VARCHAR(255) NULL,
  `AvgBuildTime` INT NULL,
  `Comments` VARCHAR(255) NULL,
  `ContactInfo` VARCHAR(50) NULL,
  `Daterequired` VARCHAR(50) NULL,
  `EDIFormat` TINYINT UNSIGNED NULL,
  `EDIPhone` VARCHAR(50) NULL,
  `EMailAddress` VARCHAR(255) NULL,
  `FaxPhone` VARCHAR(50) NULL,
  `MinAmount` DECIMAL(19,4) NULL,
  `OrderMethod` SMALLINT NULL,
  `OverrideBuildTime` INT NULL,
  `OverrideRptRexPO` VARCHAR(30) NULL,
  `OvrAutoPurchaseDays` INT NULL,
  `POComment` VARCHAR(255) NULL,
  `POExpiration` DATETIME NULL,
  `POPrinterName` VARCHAR(50) NULL,
  `POReleaseNumber` INT NULL,
  `Phone` VARCHAR(50) NULL,
  `PurchaseAddress1` VARCHAR(255) NULL,
  `PurchaseAddress2` VARCHAR(255) NULL,
  `PurchaseCity` VARCHAR(50) NULL,
  `PurchaseState` VARCHAR(50) NULL,
  `PurchaseZip` VARCHAR(50) NULL,
  `Shipping` VARCHAR(50) NULL,
  `TPName` VARCHAR(50) NULL,
  `Terms` VARCHAR(50) NULL,
  `VENDOR_AddDate` DATETIME NULL,
  `VENDOR_AddUID` VARCHAR(12) NULL,
  `VendorInactive` BOOLEAN NULL,
  `VendorName` VARCHAR(50) NULL,
  `VendorNumber` VARCHAR(12) NOT NULL,
  `VendorPO` VARCHAR(50) NULL,
  `VENDOR_UpdateDate` DATETIME NULL,
  `VENDOR_UpdateUID` VARCHAR(12) NULL,
  PRIMARY KEY (`VendorNumber`)
);

CREATE TABLE `VIEWPANECLASS` (
  `ViewName` VARCHAR(50) NULL,
  `ViewPaneClassId` INT NOT NULL,
  PRIMARY KEY (`ViewPaneClassId`)
);

CREATE TABLE `WO` (
  `ActualQuantity` INT NULL,
  `AssetDescription` VARCHAR(255) NULL,
  `AssetID` VARCHAR(20) NULL,
  `AssetLocation` VARCHAR(50) NULL,
  `AssetNo` INT NULL,
  `AssignedToEmployee` VARCHAR(50) NULL,
  `CreatedByEmployee` VARCHAR(50) NULL,
  `DateAssigned` DATETIME NULL,
  `DateClosed` DATETIME NULL,
  `DateCreated` DATETIME NULL,
  `DateRequired` DATETIME NULL,
  `DownTime` DECIMAL(19,4) NULL,
  `DrawingNumber` VARCHAR(20) NULL,
  `OutputItemNumber` VARCHAR(12) NULL,
  `PartsCrib` INT NULL,
  `ReasonCode` VARCHAR(255) NULL,
  `RequestedQuantity` INT NULL,
  `ReservationNo` INT NULL,
  `RunUnits` INT NULL,
  `SpecialInstructions` VARCHAR(255) NULL,
  `WOAdditionalCost` DECIMAL(19,4) NULL,
  `WOBatchId` INT NULL,
  `WOCloseComment` VARCHAR(255) NULL,
  `WOComment` VARCHAR(255) NULL,
  `WOCost` DECIMAL(19,4) NULL,
  `WOCostOvr` DECIMAL(19,4) NULL,
  `WOCraftCode` VARCHAR(20) NULL,
  `WODefNo` INT NULL,
  `WODescription` VARCHAR(255) NULL,
  `WOID` VARCHAR(20) NULL,
  `WOLocationID` VARCHAR(20) NULL,
  `WONo` INT NOT NULL AUTO_INCREMENT,
  `WOPriority` TINYINT UNSIGNED NULL,
  `WOStatusNo` TINYINT UNSIGNED NULL,
  `WOTypeNo` TINYINT UNSIGNED NULL,
  `WOUser1` VARCHAR(50) NULL,
  `WOUser2` VARCHAR(50) NULL,
  `WOUser3` VARCHAR(50) NULL,
  `WOUser4` VARCHAR(50) NULL,
  `WOUser5` VARCHAR(50) NULL,
  `WOUser6` VARCHAR(50) NULL,
  `WO_AddDate` DATETIME NULL,
  `WO_AddUID` VARCHAR(12) NULL,
  `WO_UpdateDate` DATETIME NULL,
  `WO_UpdateUID` VARCHAR(12) NULL,
  PRIMARY KEY (`WONo`)
);

CREATE TABLE `WODEF` (
  `DateCreated` DATETIME NULL,
  `DrawingNumber` VARCHAR(20) NULL,
  `OutputItemNumber` VARCHAR(12) NULL,
  `SpecialInstructions` VARCHAR(255) NULL,
  `WODefComment` VARCHAR(255) NULL,
  `WODefDescription` VARCHAR(255) NULL,
  `WODefEstimatedCost` DECIMAL(19,4) NULL,
  `WODefID` VARCHAR(20) NULL,
  `WODefInactive` BOOLEAN NULL,
  `WODefNo` INT NOT NULL AUTO_INCREMENT,
  `WODefOwner` VARCHAR(50) NULL,
  `WODefRevision` INT NULL,
  `WODefUser1` VARCHAR(50) NULL,
  `WODefUser2` VARCHAR(50) NULL,
  `WODefUser3` VARCHAR(50) NULL,
  `WODefUser4` VARCHAR(50) NULL,
  `WODefUser5` VARCHAR(50) NULL,
  `WODefUser6` VARCHAR(50) NULL,
  `WOTypeNo` TINYINT UNSIGNED NULL,
  `WODEF_AddDate` DATETIME NULL,
  `WODEF_AddUID` VARCHAR(12) NULL,
  `WODEF_UpdateDate` DATETIME NULL,
  `WODEF_UpdateUID` VARCHAR(12) NULL,
  PRIMARY KEY (`WODefNo`)
);

CREATE TABLE `WODEFSCHEDULE` (
  `AssetDescription` VARCHAR(255) NULL,
  `AssetID` VARCHAR(20) NULL,
  `AssetLocation` VARCHAR(50) NULL,
  `AssetNo` INT NULL,
  `BaseDate` DATETIME NULL,
  `BaseRunUnits` INT NULL,
  `EquipmentType` TINYINT UNSIGNED NULL,
  `FloatSchedule` BOOLEAN NULL,
  `Interval` INT NULL,
  `IntervalType` TINYINT UNSIGNED NULL,
  `LastRunUnits` INT NULL,
  `LastWODate` DATETIME NULL,
  `NextRunUnits` INT NULL,
  `NextWODate` DATETIME NULL,
  `OverrideNextRunUnits` INT NULL,
  `OverrideNextWODate` DATETIME NULL,
  `OvrWODueDays` INT NULL,
  `PartsCrib` INT NULL,
  `PreferredDay` TINYINT UNSIGNED NULL,
  `Priority` TINYINT UNSIGNED NULL,
  `ReasonCode` VARCHAR(255) NULL,
  `RunUnitsInterval` INT NULL,
  `WODefDescription` VARCHAR(255) NULL,
  `WODefID` VARCHAR(20) NULL,
  `WODefNo` INT NULL,
  `WODefOwner` VARCHAR(50) NULL,
  `WODefScheduleInactive` BOOLEAN NULL,
  `WODefScheduleNo` INT NOT NULL AUTO_INCREMENT,
  `WONo` INT NULL,
  `WODEFSCHEDULE_AddDate` DATETIME NULL,
  `WODEFSCHEDULE_AddUID` VARCHAR(12) NULL,
  `WODEFSCHEDULE_UpdateDate` DATETIME NULL,
  `WODEFSCHEDULE_UpdateUID` VARCHAR(12) NULL,
  PRIMARY KEY (`WODefScheduleNo`)
);

CREATE TABLE `WODEFTASK` (
  `TaskNo` INT NULL,
  `TaskSequence` SMALLINT NULL,
  `WODefNo` INT NULL,
  `WODefTaskNo` INT NOT NULL AUTO_INCREMENT,
  PRIMARY KEY (`WODefTaskNo`)
);

CREATE TABLE `WOLABOR` (
  `WOLaborComment` VARCHAR(255) NULL,
  `WOLaborCost` DECIMAL(19,4) NULL,
  `WOLaborCostOvr` DECIMAL(19,4) NULL,
  `WOLaborCraftCode` VARCHAR(20) NULL,
  `WOLaborDate` DATETIME NULL,
  `WOLaborDuration` DECIMAL(19,4) NULL,
  `WOLaborEmployeeID` VARCHAR(12) NULL,
  `WOLaborEmployeeName` VARCHAR(50) NULL,
  `WOLaborEndTime` DATETIME NULL,
  `WOLaborEstDuration` DECIMAL(19,4) NULL,
  `WOLaborNo` INT NOT NULL AUTO_INCREMENT,
  `WOLaborPayType` TINYINT UNSIGNED NULL,
  `WOLaborRate` DECIMAL(19,4) NULL,
  `WOLaborStartTime` DATETIME NULL,
  `WOLaborUser1` VARCHAR(50) NULL,
  `WOLaborUser2` VARCHAR(50) NULL,
  `WOLaborUser3` VARCHAR(50) NULL,
  `WOLaborUser4` VARCHAR(50) NULL,
  `WOLaborUser5` VARCHAR(50) NULL,
  `WOLaborUser6` VARCHAR(50) NULL,
  `WONo` INT NULL,
  `WOTaskNo` INT NULL,
  PRIMARY KEY (`WOLaborNo`)
);

CREATE TABLE `WOLOCATION` (
  `Comments` VARCHAR(255) NULL,
  `Description` VARCHAR(255) NULL,
  `WOLocationId` VARCHAR(20) NOT NULL,
  PRIMARY KEY (`WOLocationId`)
);

CREATE TABLE `WOLOCATIONHISTORY` (
  `Description` VARCHAR(255) NULL,
  `WOEmployeeId` VARCHAR(12) NULL,
  `WOEmployeeName` VARCHAR(50) NULL,
  `WOLocationEndTime` DATETIME NULL,
  `WOLocationHistoryNo` INT NOT NULL AUTO_INCREMENT,
  `WOLocationId` VARCHAR(20) NULL,
  `WOLocationStartTime` DATETIME NULL,
  `WONo` INT NULL,
  PRIMARY KEY (`WOLocationHistoryNo`)
);

CREATE TABLE `WOSTATUS` (
  `WOStatusDescription` VARCHAR(255) NULL,
  `WOStatusNo` TINYINT UNSIGNED NOT NULL,
  PRIMARY KEY (`WOStatusNo`)
);

CREATE TABLE `WOSTATUSHISTORY` (
  `WOEmployeeID` VARCHAR(12) NULL,
  `WOEmployeeName` VARCHAR(50) NULL,
  `WONo` INT NULL,
  `WOStatusDate` DATETIME NULL,
  `WOStatusHistoryNo` INT NOT NULL AUTO_INCREMENT,
  `WOStatusNo` TINYINT UNSIGNED NULL,
  PRIMARY KEY (`WOStatusHistoryNo`)
);

CREATE TABLE `WOTASK` (
  `DateCompleted` DATETIME NULL,
  `TaskNo` INT NULL,
  `WONo` INT NULL,
  `WOTaskCloseComment` VARCHAR(255) NULL,
  `WOTaskComplete` BOOLEAN NOT NULL DEFAULT 0,
  `WOTaskNo` INT NOT NULL AUTO_INCREMENT,
  `WOTaskSequence` SMALLINT NULL,
  PRIMARY KEY (`WOTaskNo`)
);

CREATE TABLE `WOTASKITEM` (
  `ActualActionCode` VARCHAR(20) NULL,
  `ActualQuantity` INT NULL,
  `Description1` VARCHAR(255) NULL,
  `ItemNumber` VARCHAR(12) NULL,
  `TaskActionCode` VARCHAR(20) NULL,
  `TaskItemNo` INT NULL,
  `TaskNo` INT NULL,
  `TaskQuantity` INT NULL,
  `WONo` INT NULL,
  `WOTIComplete` BOOLEAN NOT NULL DEFAULT 0,
  `WOTIStatusDate` DATETIME NULL,
  `WOTaskItemNo` INT NOT NULL AUTO_INCREMENT,
  `WOTaskNo` INT NULL,
  PRIMARY KEY (`WOTaskItemNo`)
);

CREATE TABLE `WOTYPE` (
  `WOTypeDescription` VARCHAR(255) NULL,
  `WOTypeNo` TINYINT UNSIGNED NOT NULL,
  PRIMARY KEY (`WOTypeNo`)
);

CREATE TABLE `_SESSIONDATA` (
  `SessionDataKey` VARCHAR(255) NOT NULL,
  `SessionDataValue` TEXT NULL,
  PRIMARY KEY (`SessionDataKey`)
);

-- Tables the given SQL names that no class maps: an employee's security groups per scope.
CREATE TABLE `EMPLOYEESECURITY` (
  `EmployeeID` VARCHAR(12) NOT NULL,
  `SecurityGrpId` INT NOT NULL,
  `ScopeType` TINYINT UNSIGNED NULL
);

-- Views the V* classes read, worked out from their columns (the product's view scripts are not in
-- the repository).
CREATE VIEW VALTVENDORWITHBLANKETPO AS
SELECT a.RecNumber, a.ItemNumber, a.VendorNumber, a.VendorItemNumber, a.UnitOfMeasure, a.Cost, a.DistCost,
  a.MinOrder, a.CaseSize, a.AutoPurchase, a.AllowAsSubstitute, a.SalesTaxable, a.PriceExpiration, a.Comments,
  a.BreakQuantity1, a.BreakQuantity2, a.BreakQuantity3, a.BreakQuantity4, a.BreakQuantity5, a.BreakQuantity6,
  a.Cost1, a.Cost2, a.Cost3, a.Cost4, a.Cost5, a.Cost6,
  a.BlanketPONo, b.BlanketNumber, b.InactiveBlanketPO AS BlanketPOInactive, b.ExpirationDate
FROM ALTVENDOR a LEFT JOIN BLANKETPO b ON b.BlanketPONo = a.BlanketPONo;

-- One row per crib and item: the item's data and the sums over its bins in the crib.
CREATE VIEW VCRIBITEMSUMMARY AS
SELECT s.Crib, s.Item, c.Name, c.EnableSiteTransfers, i.CINo, i.CINumber, i.ClassNo, i.Description1,
  i.Description2, i.ItemType, i.Manufacturer, i.MfrNumber, i.Serialized,
  SUM(s.BinQuantity) AS SumBinQuantity, SUM(s.MonthlyUsage) AS SumMonthlyUsage,
  SUM(s.OnOrder) AS SumOnOrder, SUM(s.Quantity) AS SumQuantity
FROM STATION s INNER JOIN INVENTRY i ON i.ItemNumber = s.Item INNER JOIN CRIB c ON c.Crib = s.Crib
GROUP BY s.Crib, s.Item, c.Name, c.EnableSiteTransfers, i.CINo, i.CINumber, i.ClassNo, i.Description1,
  i.Description2, i.ItemType, i.Manufacturer, i.MfrNumber, i.Serialized;

-- An item's related items (ITEMRELATIONSHIP) with the related item's data and, per crib, the sums
-- over the related item's bins.
CREATE VIEW VCRIBRELATEDITEMSUMMARY AS
SELECT r.ItemRelationshipId, r.ItemNumber, r.RelatedItemNumber, r.RelatedQuantity, r.RelationshipCode,
  r.RelationshipTypeId, t.RelationshipTypeDescription AS RelationshipTypeName, t.Predefined, t.UsageType,
  r.Precedence, r.SpecialInstructions, s.Crib, c.Name, c.EnableSiteTransfers,
  i.AccessCode, i.AltVendorNo, i.CINo, i.CINumber, i.CIRevision, i.ClassNo, i.Comments, i.DefaultQty,
  i.Description1, i.Description2, i.InactiveItem, i.IssueUnitOfMeasure, i.ItemClass, i.ItemFODControl,
  i.ItemStatusCode, i.ItemType, i.Manufacturer, i.MfrNumber, i.Price, i.PriceType, i.RequiresInspection,
  i.Restricted, i.ReworkedItemNumber, i.TrackLotNumber, i.UPCCode, i.VendorNumber,
  SUM(s.BinQuantity) AS SumBinQuantity, SUM(s.MonthlyUsage) AS SumMonthlyUsage,
  SUM(s.OnOrder) AS SumOnOrder, SUM(s.Quantity) AS SumQuantity
FROM ITEMRELATIONSHIP r INNER JOIN INVENTRY i ON i.ItemNumber = r.RelatedItemNumber
  INNER JOIN STATION s ON s.Item = r.RelatedItemNumber INNER JOIN CRIB c ON c.Crib = s.Crib
  LEFT JOIN RELATIONSHIPTYPE t ON t.RelationshipTypeId = r.RelationshipTypeId
GROUP BY r.ItemRelationshipId, r.ItemNumber, r.RelatedItemNumber, r.RelatedQuantity, r.RelationshipCode,
  r.RelationshipTypeId, t.RelationshipTypeDescription, t.Predefined, t.UsageType, r.Precedence,
  r.SpecialInstructions, s.Crib, c.Name, c.EnableSiteTransfers, i.AccessCode, i.AltVendorNo, i.CINo,
  i.CINumber, i.CIRevision, i.ClassNo, i.Comments, i.DefaultQty, i.Description1, i.Description2,
  i.InactiveItem, i.IssueUnitOfMeasure, i.ItemClass, i.ItemFODControl, i.ItemStatusCode, i.ItemType,
  i.Manufacturer, i.MfrNumber, i.Price, i.PriceType, i.RequiresInspection, i.Restricted,
  i.ReworkedItemNumber, i.TrackLotNumber, i.UPCCode, i.VendorNumber;

-- An item's related items with each bin that holds the related item.
CREATE VIEW VITEMWITHRELATEDCRIBBIN AS
SELECT r.ItemRelationshipId, r.ItemNumber, r.RelatedItemNumber, r.RelatedQuantity, r.RelationshipCode,
  r.Comments AS RelationshipComment, r.RelationshipWODefNo, r.RelationshipTypeId,
  t.RelationshipTypeDescription AS RelationshipTypeName, t.Predefined, t.UsageType, r.Precedence,
  r.SpecialInstructions, s.Crib, s.CribBin, s.BinCapacity, s.Comments AS BinComments, s.BinQuantity,
  s.OnOrder, s.PendingRework, s.Quantity, s.StopOrdering,
  i.AccessCode, i.AltVendorNo, i.CINo, i.CINumber, i.CIRevision, i.ClassNo, i.Comments, i.DefaultQty,
  i.Description1, i.Description2, i.InactiveItem, i.IssueUnitOfMeasure, i.ItemClass, i.ItemFODControl,
  i.ItemStatusCode, i.ItemType, i.Manufacturer, i.MfrNumber, i.Price, i.PriceType, i.RequiresInspection,
  i.Restricted, i.ReworkedItemNumber, i.Serialized, i.TrackLotNumber, i.UPCCode, i.UseCheckList,
  i.VendorNumber
FROM ITEMRELATIONSHIP r INNER JOIN INVENTRY i ON i.ItemNumber = r.RelatedItemNumber
  INNER JOIN STATION s ON s.Item = r.RelatedItemNumber
  LEFT JOIN RELATIONSHIPTYPE t ON t.RelationshipTypeId = r.RelationshipTypeId;

-- Pending orders with the supplier (ALTVENDOR) row, its blanket order, the item and the bin.
CREATE VIEW VPENDINGWITHALTVENDOR AS
SELECT p.Id, p.ItemNumber, p.CribBin, p.Crib, p.Quantity, p.NeedQuantity, p.SuggestedQuantity,
  p.MinOrderQuantity, p.VendorNumber, p.VendorItemNumber, p.AltVendorNo, p.Cost, p.DistCost, p.CostFlag,
  p.Comments, p.ConfirmNumber, p.DatePromised, p.DateRequired, p.Description1, p.Description2,
  p.ItemWithOrder, p.OriginalPODetail, p.PendingOrderBatchID, p.PendingOrderDate, p.PendingOrderType,
  p.PendingOrderUPCCode, p.ReqDetNo, p.RequiresInspection, p.SalesTaxable, p.Special, p.Type, p.WONo,
  p.User1, p.User2, p.User3, p.User4, p.User5, p.User6,
  a.Cost AS AVCost, a.MinOrder AS AVMinOrder, a.SalesTaxable AS AVSalesTaxable, a.AllowAsSubstitute,
  a.Comments AS AltVendorComment, a.AutoPurchase, a.BlanketPONo, b.BlanketNumber, b.ExpirationDate,
  a.BreakQuantity1, a.BreakQuantity2, a.BreakQuantity3, a.BreakQuantity4, a.BreakQuantity5, a.BreakQuantity6,
  a.CaseSize, a.Cost1, a.Cost2, a.Cost3, a.Cost4, a.Cost5, a.Cost6, a.MinOrder, a.PriceExpiration,
  a.UnitOfMeasure,
  i.BuyerGroupID, i.CINo, i.CINumber, i.Comments AS InventryComment, i.ItemClass, i.ItemType,
  i.ReworkedItemNumber, i.ShortDesc, i.UPCCode,
  s.AvgLeadTime, s.BinCapacity, s.Comments AS BinComment, s.Consignment, s.MonthlyUsage,
  s.OverrideAvgLeadTime, s.OverrideMonthlyUsage, s.PendingRework, s.StationAutoPurchase,
  s.Quantity AS StationQuantity, s.StockFromCribBin, s.UsageThisMonth
FROM PENDINGORDER p LEFT JOIN ALTVENDOR a ON a.RecNumber = p.AltVendorNo
  LEFT JOIN BLANKETPO b ON b.BlanketPONo = a.BlanketPONo
  LEFT JOIN INVENTRY i ON i.ItemNumber = p.ItemNumber
  LEFT JOIN STATION s ON s.CribBin = p.CribBin;

-- The request-detail statuses (system values of category 40).
CREATE VIEW VREQUESTDETAILSTATUS AS
SELECT SVNumber, SVName, SVDescription FROM SYSTEMVALUE WHERE SVType = 40;

-- RFID tags with their serial, item, bin crib and last employee.
CREATE VIEW VRFIDSTATUS AS
SELECT r.RFIDNo AS RFIDNO, r.RFID, r.ParentRFIDNo AS PARENTRFIDNO, r.ItemNumber AS ITEMNUMBER,
  r.SerialID AS SERIALID, r.CribBin AS CRIBBIN, s.Crib AS CRIB, r.Status AS STATUS,
  r.EmployeeID AS EMPLOYEEID, r.LastCrib AS LASTCRIB, r.LastEmployee AS LASTEMPLOYEE,
  e.Name AS LASTEMPLOYEENAME, r.LastTransaction AS LASTTRANSACTION, r.ReadCount AS READCOUNT,
  i.Description1 AS DESCRIPTION1, i.Description2 AS DESCRIPTION2, ser.HomeCrib AS HOMECRIB,
  ser.CribBin AS SERIALIDCRIBBIN, ser.Status AS SERIALSTATUS
FROM RFID r LEFT JOIN INVENTRY i ON i.ItemNumber = r.ItemNumber
  LEFT JOIN ITEMSERIAL ser ON ser.SerialID = r.SerialID
  LEFT JOIN STATION s ON s.CribBin = r.CribBin
  LEFT JOIN EMPLOYEE e ON e.ID = r.LastEmployee;

-- Security audit entries with the names of the employee, the changer, crib, function and group,
-- and the action (system values of category 30).
CREATE VIEW VSECAUDITHISTORY AS
SELECT h.SecAuditHistoryNo, h.SecAuditDate, h.SecAuditType, sv.SVName, h.SecAuditUID,
  u.Name AS AuditUIDName, h.EmployeeId, e.Name AS NAME, h.SecScopeType,
  CASE h.SecScopeType WHEN 1 THEN 'Secondary' ELSE 'Primary' END AS SecScopeTypeDescription,
  h.Crib AS CRIB, c.Name AS CribName, h.FunctionId, f.FunctionGrpName, f.FunctionName,
  h.SecurityGrpId, g.SecurityGrpName, g.SecurityGrpName AS SecurityGrpDescription,
  h.AuditDescriptor1, h.AuditDescriptor2
FROM SECAUDITHISTORY h LEFT JOIN EMPLOYEE e ON e.ID = h.EmployeeId
  LEFT JOIN EMPLOYEE u ON u.ID = h.SecAuditUID
  LEFT JOIN CRIB c ON c.Crib = h.Crib
  LEFT JOIN FUNCTIONNAMES f ON f.FunctionId = h.FunctionId
  LEFT JOIN SECURITYGRP g ON g.SecurityGrpId = h.SecurityGrpId
  LEFT JOIN SYSTEMVALUE sv ON sv.SVType = 30 AND sv.SVNumber = h.SecAuditType;

-- The cribs of each employee's sites (the view the site filters of the given SQL read): the
-- employee's access to the site, and to the crib (its crib row, else the site's access).
CREATE VIEW VEMPLOYEESITECRIB AS
SELECT es.EmployeeID, c.SiteID, c.Crib, es.SiteAccessOption,
  COALESCE(ec.CribAccessOption, es.SiteAccessOption) AS CribAccessOption
FROM EMPLOYEESITE es JOIN CRIB c ON c.SiteID = es.SiteID
  LEFT JOIN EMPLOYEECRIB ec ON ec.EmployeeID = es.EmployeeID AND ec.Crib = c.Crib;

-- The dashboards' summary tables (cDashboardSummaryTables.sql, filled by a procedure not in this
-- code), as views over the transactions and bins: a row a transaction, at its day or month (its Cost
-- is already quantity x price; item name and group from the item).
CREATE VIEW XTRANSDAY AS
SELECT c.SiteID, t.Crib, t.Item, i.Description1, i.ItemClass, i.ItemType, t.TypeDescription, t.Consignment,
  t.IssuedTo AS EmployeeID, CAST(t.Transdate AS DATE) AS TransDate, t.Cost AS CostSum,
  t.Quantity AS QtySum, t.Quantity AS ItemCount, t.User1, t.User2, t.User3, t.User4, t.User5, t.User6
FROM TRANS t JOIN CRIB c ON c.Crib = t.Crib LEFT JOIN INVENTRY i ON i.ItemNumber = t.Item;
CREATE VIEW XEMPLOYEEDAY AS
SELECT x.*, e.Name AS EmployeeName FROM XTRANSDAY x JOIN EMPLOYEE e ON e.ID = x.EmployeeID;
CREATE VIEW XTRANSMONTH AS
SELECT SiteID, Crib, Item, Description1, ItemClass, ItemType, TypeDescription, Consignment, EmployeeID,
  CAST(DATE_FORMAT(TransDate, '%Y-%m-01') AS DATE) AS TransDate, CostSum, QtySum, ItemCount
FROM XTRANSDAY;
-- A bin's concerns (0 or 1 each), as the concerns' bin lists of the inventory-concerns API find them.
CREATE VIEW XINVENTORYHEALTH AS
SELECT c.SiteID, s.Crib, s.CribBin,
  CASE WHEN s.Quantity > 0 AND s.Quantity + IFNULL(s.OnOrder, 0) > IFNULL(s.Maximum, 0) THEN 1 ELSE 0 END AS Overstock,
  CASE WHEN s.BinQuantity > 0 AND IFNULL(GREATEST(IFNULL(s.DateLastIssue, s.DateLastReceipt), IFNULL(s.DateLastReceipt, s.DateLastIssue)), 0) <= NOW()
    - INTERVAL IFNULL((SELECT `Int` FROM GLOBALSETTINGS WHERE KeyName = 'Dashboard_DeadStockNotIssuedOffset'), 150) DAY THEN 1 ELSE 0 END AS `Dead Stock`,
  CASE WHEN s.StopOrdering <> 1 AND s.BinQuantity < IFNULL(s.OverrideOrderPoint, s.OrderPoint)
    AND IFNULL(s.OverrideOrderPoint, s.OrderPoint) <> -1 THEN 1 ELSE 0 END AS `Below Min`,
  CASE WHEN s.StopOrdering <> 1 AND s.BinQuantity < s.CriticalPoint AND IFNULL(s.OverrideOrderPoint, s.OrderPoint) <> -1 THEN 1 ELSE 0 END AS `Below Critical`,
  CASE WHEN s.StopOrdering <> 1 AND s.BinQuantity = 0 AND IFNULL(s.OverrideOrderPoint, s.OrderPoint) <> -1 THEN 1 ELSE 0 END AS `Out Of Stock`
FROM STATION s JOIN CRIB c ON c.Crib = s.Crib
WHERE s.Item IS NOT NULL AND (s.BinType = 0 OR s.BinType IS NULL);
-- Vending cribs (a NETSTATX row): online when synced within the hour; their logins by month.
CREATE VIEW VXATRSTATUS AS
SELECT c.Crib, c.SiteID, sp.Latitude, sp.Longitude, n.LogTime,
  CASE WHEN n.LogTime >= NOW() - INTERVAL 1 HOUR THEN 'Online' ELSE 'Offline' END AS CribStatus
FROM NETSTATX n JOIN CRIB c ON c.Crib = n.StationNumber LEFT JOIN SITEPROFILE sp ON sp.SiteID = c.SiteID;
CREATE VIEW VXATRLOGINHISTORY AS
SELECT c.SiteID, c.Crib, CAST(DATE_FORMAT(l.LoginHistoryDate, '%Y-%m-01') AS DATE) AS `Login Month`, COUNT(*) AS `# of Logins`
FROM LOGINHISTORY l JOIN CRIB c ON c.DeviceComputerName = l.TerminalID
WHERE l.Application = 'CMVEND'
GROUP BY c.SiteID, c.Crib, CAST(DATE_FORMAT(l.LoginHistoryDate, '%Y-%m-01') AS DATE);

-- SQL Server functions that the given SQL calls.
CREATE FUNCTION DB_NAME() RETURNS VARCHAR(64) DETERMINISTIC RETURN DATABASE();
CREATE FUNCTION GETDATE() RETURNS DATETIME NOT DETERMINISTIC RETURN NOW();
CREATE FUNCTION SERVERPROPERTY(property VARCHAR(128)) RETURNS VARCHAR(128) DETERMINISTIC RETURN VERSION();
CREATE FUNCTION CHARINDEX(expressionToFind VARCHAR(4000), expressionToSearch VARCHAR(8000)) RETURNS INT DETERMINISTIC RETURN LOCATE(expressionToFind, expressionToSearch);

-- A bin's Quantity ("Bin Qty + Ckd Out", STATION.Quantity) is kept by the database: the bin's
-- stock plus what is checked out of it (CHECKOUT), written on each write of the bin; a change of
-- its checkouts writes the bin again, so every stock job keeps it whatever order it writes in.
CREATE TRIGGER STATION_Quantity_New BEFORE INSERT ON STATION FOR EACH ROW SET NEW.Quantity = IFNULL(NEW.BinQuantity, 0) + (SELECT IFNULL(SUM(Quantity), 0) FROM CHECKOUT WHERE CribBin = NEW.CribBin);
CREATE TRIGGER STATION_Quantity BEFORE UPDATE ON STATION FOR EACH ROW SET NEW.Quantity = IFNULL(NEW.BinQuantity, 0) + (SELECT IFNULL(SUM(Quantity), 0) FROM CHECKOUT WHERE CribBin = NEW.CribBin);
CREATE TRIGGER CHECKOUT_New AFTER INSERT ON CHECKOUT FOR EACH ROW UPDATE STATION SET Quantity = NULL WHERE CribBin = NEW.CribBin;
CREATE TRIGGER CHECKOUT_Changed AFTER UPDATE ON CHECKOUT FOR EACH ROW UPDATE STATION SET Quantity = NULL WHERE CribBin IN (NEW.CribBin, OLD.CribBin);
CREATE TRIGGER CHECKOUT_Gone AFTER DELETE ON CHECKOUT FOR EACH ROW UPDATE STATION SET Quantity = NULL WHERE CribBin = OLD.CribBin;

-- Schema revisions (SchemaChangeMgr): Base is at the last change of its list; CNS keeps its
-- revision in the legacy key (its list stays below the second-generation numbers).
INSERT INTO GLOBALSETTINGS (KeyName, `Int`) VALUES
  ('Database_UpdateRevision2', 917),
  ('CNSDatabase_UpdateRevision2', 0),
  ('CNSDatabase_UpdateRevision', 8);
-- The settings table is audited (the CNS revision check enables it on every start).
INSERT INTO TABLEAUDIT (TableName, TableAuditType) VALUES ('GLOBALSETTINGS', 1);
-- The tables with audit columns are listed as enabling their audit writes them (EnableAuditSchemaChange:
-- the columns and a row of type 0, auditing off): their audit histories read through the rule each row gives.
INSERT INTO TABLEAUDIT (TableName, TableAuditType) VALUES ('ALTVENDOR', 0), ('ASSET', 0), ('CRIB', 0),
  ('CYCLECOUNTCLASS', 0), ('CYCLECOUNTSETTINGS', 0), ('EMPLOYEE', 0), ('GAUGE', 0), ('INVENTRY', 0), ('ITEMSERIAL', 0),
  ('KIT', 0), ('PO', 0), ('PODETAIL', 0), ('RFID', 0), ('STATION', 0), ('TASK', 0), ('TASKITEM', 0), ('VENDOR', 0),
  ('WO', 0), ('WODEF', 0), ('WODEFSCHEDULE', 0);
-- The default site (SiteProfile.DEFAULTID, a system record new cribs take) and crib 1, the crib
-- the data layer reports as current until one is chosen: the site's pages run in the current crib,
-- which without a choice is the first crib there is (WebCurrentCribProvider), so the home page
-- needs one.
INSERT INTO SITEPROFILE (SiteID, SiteName) VALUES ('DEFAULT', 'Default site');
INSERT INTO CRIB (Crib, Name, SiteID) VALUES (1, 'Crib 1', 'DEFAULT');
-- The transaction types the stock jobs write (TRANS.TypeDescription must name one): issue,
-- returns, receipts, scrap, adjustments and counts, cancels, transfers and rework.
INSERT INTO TRANSTYPE (TransType, TypeDescription) VALUES
  ('ISSUE', 'Issue'), ('ISSRT', 'Issue Return'), ('RETN', 'Return'), ('RETNW', 'Return New'),
  ('SCRAP', 'Scrap'), ('SCRPR', 'Scrap Receipt'), ('RECVE', 'Receive'), ('ADJUS', 'Adjustment'),
  ('COUNT', 'Count'), ('CANCL', 'Cancel'), ('TRIN', 'Transfer In'), ('TROUT', 'Transfer Out'),
  ('TRIX', 'Transfer In Cancel'), ('TROX', 'Transfer Out Cancel'), ('REWRK', 'Rework'), ('XTRAN', 'Changed');
-- The kinds of purchase order lines and of pending orders (PoType.Types, PendingOrderType.Types):
-- the lines name one (a failed inspection's return request is a manual pending order of a return).
INSERT INTO POTYPE (PoType, PoTypeDescription) VALUES (0, 'PO'), (1, 'RQ'), (2, 'Return');
INSERT INTO PENDINGORDERTYPE (PendingOrderTypeNo, PendingOrderTypeDescription) VALUES
  (0, 'Auto'), (1, 'Manual'), (2, 'Temp'), (3, 'Off Site Available'), (4, 'No More Transfers'), (5, 'Open Transfer'), (6, 'Rework');
-- The reservation statuses (ReservationStatus.Statuses): a reservation names one.
INSERT INTO RESERVATIONSTATUS (ReservationStatus, ReservationStatusDesc) VALUES
  (0, 'Open'), (1, 'Approved'), (2, 'Partial'), (3, 'Closed'), (4, 'Rejected'), (5, 'Deferred');
-- The statuses of a serial ID (GaugeStatuses): a serial record names one.
INSERT INTO SERIALSTATUS (SerialStatusNo, SerialStatusDescription) VALUES
  (0, 'Unassigned'), (1, 'Checked In'), (2, 'Checked Out'), (3, 'Inactive'), (4, 'Out Of Service'), (5, 'Scrapped'), (6, 'Assembled'),
  (7, 'In Calibration'), (8, 'Lost'), (9, 'Off Site'), (10, 'In Repair'), (11, 'Unusable'), (12, 'Assembly Checkout');
-- The item types (ItemTypes): an item's type description is read by its position in this list.
INSERT INTO ITEMTYPE (ItemType, ItemTypeDesc) VALUES
  (0, 'Expendable'), (1, 'Reworkable'), (2, 'Durable'), (3, 'Gauge'), (4, 'Kit'), (5, 'Weld Torch'), (6, 'Inspection Tool');
-- A cycle-count class with its system-wide settings (crib 0): the cycle-count configuration page,
-- where classes are added, opens on the first of these settings.
INSERT INTO CYCLECOUNTCLASS (CycleCountClassID, Description) VALUES ('A', 'Class A');
INSERT INTO CYCLECOUNTSETTINGS (Crib, CycleCountClassNo, CycleDuration, SubCycleType, ExpectedAccuracy) VALUES (0, 1, 12, 0, 95);
-- The report sections of the report pages with one report each: its file in the reports
-- folder of the Options_DataPath setting (a new site has none, so the site folder's Reports/).
INSERT INTO REPORTSECTION (ReportSectionId, ReportSectionName) VALUES
  (3, 'Cycle Counting'), (4, 'Bin Labels'), (5, 'Bin Master'), (6, 'Items Checked Out'), (8, 'Employee Master'),
  (11, 'Inventory Master'), (12, 'Kits'), (16, 'Pending Orders'), (17, 'PO Detail'), (18, 'Receiving'), (19, 'Red Flag'),
  (23, 'Serial-ID Labels'), (25, 'Transactions'), (27, 'Supplier Master'), (32, 'Transfers'), (35, 'User1'), (36, 'User2'),
  (37, 'User3'), (38, 'User4'), (39, 'User5'), (40, 'User6'), (42, 'Print Purchase Orders');
-- The sections the report designer's templates put a new report in that the pages have not: Bins and Purchasing.
INSERT INTO REPORTSECTION (ReportSectionId, ReportSectionName) VALUES (1, 'Bins'), (29, 'Purchasing');
-- The report schedules' run intervals (ReportSchedule.GetNextScheduledReportDate): a schedule names one.
INSERT INTO REPORTSCHEDULEINTERVAL (ReportScheduleIntervalNo, IntervalDescription) VALUES
  (1, 'Once'), (2, 'Custom'), (3, 'Daily'), (5, 'Monthly'), (6, 'Annual'), (14, 'Semimonthly'), (15, 'Hourly'),
  (16, 'Plus 5 Mins'), (17, 'Plus 10 Mins');
-- The custom date type a "Custom" schedule chooses (ReportSchedule runs it the day after the range of
-- the type that holds the present, GetNextScheduledReportDate of the type + 20; type 0 is the one whose
-- present and next ranges that code both finds) and its ranges: the calendar months of ten years from
-- the database's creation. Its number 0 is set after the insert (an insert takes 0 for a new auto value).
INSERT INTO CUSTOMDATETYPE (CustomDateTypeNo, TypeDescription, AllowRptScheduling) VALUES (1, 'Budget Month', 1);
UPDATE CUSTOMDATETYPE SET CustomDateTypeNo = 0 WHERE CustomDateTypeNo = 1;
INSERT INTO CUSTOMDATERANGE (RangeType, RangeName, BeginDate, EndDate)
  WITH RECURSIVE m (b) AS (SELECT CAST(DATE_FORMAT(CURDATE(), '%Y-%m-01') AS DATETIME) UNION ALL SELECT b + INTERVAL 1 MONTH FROM m WHERE b < CURDATE() + INTERVAL 10 YEAR)
  SELECT 0, DATE_FORMAT(b, '%Y-%m'), b, b + INTERVAL 1 MONTH - INTERVAL 1 SECOND FROM m;
INSERT INTO REPORTS (ReportSectionId, ReportName, ReportFilename) VALUES
  (3, 'Bins to count', 'CycleCount.mrt'), (4, 'Bin labels', 'BinLabels.mrt'), (5, 'Bin list', 'BinMaster.mrt'),
  (6, 'Items checked out', 'ItemsCheckedOut.mrt'), (8, 'Employee list', 'EmployeeMaster.mrt'), (11, 'Item list', 'InventoryMaster.mrt'),
  (12, 'Kit list', 'Kits.mrt'), (16, 'Pending orders', 'PendingOrders.mrt'), (17, 'PO lines', 'PODetail.mrt'),
  (18, 'Receipts', 'Receipts.mrt'), (19, 'Red flag items', 'RedFlag.mrt'), (23, 'Serial-ID labels', 'SerialLabels.mrt'),
  (25, 'Transaction list', 'Transactions.mrt'), (27, 'Supplier list', 'SupplierMaster.mrt'), (32, 'Transfer list', 'Transfers.mrt'),
  (35, 'User1 list', 'User1.mrt'), (36, 'User2 list', 'User2.mrt'), (37, 'User3 list', 'User3.mrt'), (38, 'User4 list', 'User4.mrt'),
  (39, 'User5 list', 'User5.mrt'), (40, 'User6 list', 'User6.mrt'), (42, 'Purchase orders', 'PurchaseOrders.mrt');
