-- Schema of the "WH" database (the data warehouse), as far as its jobs need it: the warehouse copy of
-- the site profiles (with their site numbers), the site transfers, the settings and audit tables
-- every database has, and the schema revision rows the start reads (no upgrade is pending).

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
  `SiteID` VARCHAR(12) NULL,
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
  `SiteNo` INT NOT NULL,
  PRIMARY KEY (`SiteNo`)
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

CREATE TABLE `SITETRANSFERS` (
  `ApproverID` VARCHAR(12) NULL,
  `CINo` INT NULL,
  `DateApproved` DATETIME NULL,
  `DateCompleted` DATETIME NULL,
  `DateCreated` DATETIME NULL,
  `DateInitiated` DATETIME NULL,
  `FromCrib` INT NULL,
  `FromCribBin` VARCHAR(12) NULL,
  `FromSiteName` VARCHAR(50) NULL,
  `FromSiteNo` INT NULL,
  `FromSiteSyncTime` DATETIME NULL,
  `FromSiteTransferStatus` TINYINT UNSIGNED NULL,
  `LASTMODIFIEDTIMESTAMP` DATETIME NULL,
  `OriginatingSiteNo` INT NULL,
  `QtyActual` INT NULL,
  `QtyMinAccepted` INT NULL,
  `QtyRequested` INT NULL,
  `RecordType` TINYINT UNSIGNED NULL,
  `RequestorID` VARCHAR(12) NULL,
  `SerialID` VARCHAR(16) NULL,
  `SiteTransferBatchID` INT NULL,
  `SiteTransferNo` INT NOT NULL AUTO_INCREMENT,
  `SyncGeneration` INT NULL,
  `ToCrib` INT NULL,
  `ToCribBin` VARCHAR(12) NULL,
  `ToSiteName` VARCHAR(50) NULL,
  `ToSiteNo` INT NULL,
  `ToSiteSyncTime` DATETIME NULL,
  `ToSiteTransferStatus` TINYINT UNSIGNED NULL,
  PRIMARY KEY (`SiteTransferNo`)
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

-- SQL Server functions that the given SQL calls.
CREATE FUNCTION DB_NAME() RETURNS VARCHAR(64) DETERMINISTIC RETURN DATABASE();
CREATE FUNCTION GETDATE() RETURNS DATETIME NOT DETERMINISTIC RETURN NOW();
CREATE FUNCTION SERVERPROPERTY(property VARCHAR(128)) RETURNS VARCHAR(128) DETERMINISTIC RETURN VERSION();

-- Schema revisions (SchemaChangeMgr, section "WHDatabase"; the warehouse list stays below the
-- second-generation numbers, so the legacy key holds it).
INSERT INTO GLOBALSETTINGS (KeyName, `Int`) VALUES
  ('WHDatabase_UpdateRevision2', 0),
  ('WHDatabase_UpdateRevision', 8);
-- The settings table is audited (the revision check enables it on every start).
INSERT INTO TABLEAUDIT (TableName, TableAuditType) VALUES ('GLOBALSETTINGS', 3);
