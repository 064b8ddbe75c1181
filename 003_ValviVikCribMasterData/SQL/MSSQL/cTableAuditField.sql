-- TABLEAUDITFIELD: created by the schema check of a database without it (SchemaChangeMgr.CheckGlobalSettingsTable).
CREATE TABLE TABLEAUDITFIELD (
  `FieldAuditType` TINYINT UNSIGNED NULL,
  `FieldName` VARCHAR(50) NULL,
  `TableAuditFieldNo` INT NOT NULL AUTO_INCREMENT,
  `TableName` VARCHAR(50) NULL,
  PRIMARY KEY (`TableAuditFieldNo`)
);
GO
