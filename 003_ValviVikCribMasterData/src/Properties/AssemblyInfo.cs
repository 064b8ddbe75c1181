using System.Runtime.CompilerServices;

// The business layer writes the entities' columns that have internal setters.
[assembly: InternalsVisibleTo("ValviVik.CribMaster.BOL")]
// Cfg runs the [DatabaseReset] classes only of assemblies that carry the attribute themselves
// (the settings initializer, the schema upgrade check, the caches and name/value lists here).
[assembly: Csla.WORMapper.Util.DatabaseReset]
