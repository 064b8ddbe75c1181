/*
 * Builds a per-type key, "__ByPassRequiredReferences+" plus the type's simple name, and passes it
 * with true to AutoLocalContext.
 */
using System;

namespace Csla.WORMapper.Util
{
	public class BypassRequiredReferences : AutoLocalContext<bool>
	{
		public BypassRequiredReferences(Type type )
			: base(true, GetBypassTypeString(type))
		{
		}


        internal static string GetBypassTypeString(Type type)
        {
            return "__ByPassRequiredReferences+" + type.Name; 
        }
	}
}
