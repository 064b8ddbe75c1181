-- GLOBALSETTINGS: created by the schema check of a database without it (SchemaChangeMgr.CheckGlobalSettingsTable).
CREATE TABLE GLOBALSETTINGS (
  `GLOBALSETTINGS_AddDate` DATETIME NULL,
  `GLOBALSETTINGS_AddUID` VARCHAR(12) NULL,
  `GLOBALSETTINGS_UpdateDate` DATETIME NULL,
  `GLOBALSETTINGS_UpdateUID` VARCHAR(12) NULL,
  `Int` INT NULL,
  `KeyName` VARCHAR(50) NOT NULL,
  `String` TEXT NULL,
  PRIMARY KEY (`KeyName`)
);
GO
