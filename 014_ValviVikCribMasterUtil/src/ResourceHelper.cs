/*
 * Finds an embedded manifest resource whose name ends with a given file name and opens it as a
 * stream. It looks in the calling assembly first and, if asked, in every loaded non-dynamic
 * assembly.
 */
using System;
using System.IO;
using System.Reflection;


namespace ValviVik.CribMaster.Util
{
    public class ResourceHelper
    {
        public static bool ResolveResourceName(Assembly a, string fileName, out string resourceName)
        {
            bool bResolved = false;
            resourceName = null;
            string[] sources = a.GetManifestResourceNames();

            foreach (string name in sources)
            {
                // The loop does not stop at a match, so when several names end with fileName the
                // last one listed wins.
                if (name.EndsWith(fileName))
                {
                    bResolved = true;
                    resourceName = name;
                }
            }
               
            return bResolved;
        }
        public static Stream GetResourceStream(string fileName, bool bAllAssemblies)
        {
            // try by assembly of the caller
            Assembly a = Assembly.GetCallingAssembly();
            Stream stream = null;

            if (null != (stream = GetResourceStream(a, fileName)))
                return stream;

            // try all assemblies that aren't dynamic

            if (bAllAssemblies)
            {
                Assembly[] assemblys = AppDomain.CurrentDomain.GetAssemblies();
            
                foreach (Assembly b in assemblys)
                {
                    // Dynamic assemblies are skipped, because listing the manifest resources of a
                    // dynamic assembly is not supported.
                    if (!b.IsDynamic)
                    {
                        if (null != (stream = GetResourceStream(b, fileName)))
                            return stream;
                    }
                }
            }

            // Not finding the resource throws here, whereas the Assembly overload below returns
            // null when no name matches.
            throw new ApplicationException("Explorer: NodeStream was not Found - " + fileName);
        }

        public static Stream GetResourceStream(Assembly a, string fileName)
        {
            Stream stream = null;
            string resourceName = null;

            // first, determine the name of the resource, or if we found one.
            
            if (ResolveResourceName(a, fileName, out resourceName))
            {
                stream = a.GetManifestResourceStream(resourceName);
            }

            return stream;
        }
    }

}
