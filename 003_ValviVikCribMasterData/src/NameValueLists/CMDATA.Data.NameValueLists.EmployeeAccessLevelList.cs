using System;

namespace ValviVik.CribMaster.Data.NameValueLists {
    /// <summary>Summary description for EmployeeAccessLevelList</summary>
    [Serializable()]
	public class EmployeeAccessLevelList
	  : SystemValueList<EmployeeAccessLevelList> {
		/// <summary>
		/// The public parameterless constructor is kept so the data portal can create the list.
		/// Only rows whose SVType equals 42 appear.
		/// </summary>
		public EmployeeAccessLevelList() {
		}

		/// <summary>
		/// This is the value in the SystemValues table
		/// used for Employee Access Levels
		/// </summary>
		protected override int SVType {
			// Overriding member
			get { return 42; }
		}
	}
}
