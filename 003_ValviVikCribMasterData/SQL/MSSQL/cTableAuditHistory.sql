-- TABLEAUDITHISTORY: created by the schema check of a database without it (SchemaChangeMgr.CheckGlobalSettingsTable).
CREATE TABLE TABLEAUDITHISTORY (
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
GO
