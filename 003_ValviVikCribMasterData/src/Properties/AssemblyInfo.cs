using System.Runtime.CompilerServices;

// The business layer writes the entities' columns that have internal setters.
[assembly: InternalsVisibleTo("ValviVik.CribMaster.BOL")]
