/*
 * Int-keyed, string-valued name/value list over LicenseType, adding nothing to its base.
 */
using System;

using Csla;
using Csla.WORMapper;

namespace ValviVik.CribMaster.Data.NameValueLists
{
	[Serializable()]
	public class LicenseTypeList : WORMapperNameValueListBase<int, string, LicenseType, LicenseTypeList>
	{
		public LicenseTypeList() { }
   }
}
