// Cfg runs the [DatabaseReset] classes only of assemblies that carry the attribute themselves
// (DatabaseHelper and ReferentialIntegrityRules here).
[assembly: Csla.WORMapper.Util.DatabaseReset]
