-- TABLEAUDIT: created by the schema check of a database without it (SchemaChangeMgr.CheckGlobalSettingsTable).
CREATE TABLE TABLEAUDIT (
  `TableAuditSchemaID` INT NULL,
  `TableAuditType` TINYINT UNSIGNED NULL,
  `TableName` VARCHAR(50) NOT NULL,
  PRIMARY KEY (`TableName`)
);
GO
