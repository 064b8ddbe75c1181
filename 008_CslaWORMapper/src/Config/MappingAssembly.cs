/*
 * Pairs a loaded assembly with its mapping file path and caches the assembly's simple name as
 * ShortName.
 */
using System.Reflection;

namespace Csla.WORMapper.Config
{
    internal class MappingAssembly
    {
        public MappingAssembly(Assembly assembly, string mappingFile)
        {
            Assembly = assembly;
            MappingFile = mappingFile;
            // Computed once here; assigning Assembly later does not update ShortName, and a null
            // assembly fails at GetName().
            ShortName = assembly.GetName().Name;
        }


        private Assembly _assembly;
        public Assembly Assembly
        {
            get { return _assembly; }
            set { _assembly = value; }
        }


        private string _mappingFile;        
        public string MappingFile
        {
            get { return _mappingFile; }
            set { _mappingFile = value; }
        }


        private string _shortName;


        
        public string ShortName
        {
            get { return _shortName; }
            protected set { _shortName = value; }
        }

    }
}
