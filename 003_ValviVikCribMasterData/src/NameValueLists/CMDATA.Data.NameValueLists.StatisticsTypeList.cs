using System;

namespace ValviVik.CribMaster.Data.NameValueLists {
    /// <summary>Summary description for StatisticsTypeList</summary>
    [Serializable()]
	public class StatisticsTypeList
	  : SystemValueList<StatisticsTypeList> {
		/// <summary>
		/// The public parameterless constructor is kept so the data portal can create the list.
		/// Only rows whose SVType equals 41 appear.
		/// </summary>
		public StatisticsTypeList() {
		}

		/// <summary>
		/// This is the value in the SystemValues table
		/// used for Statistics Types
		/// </summary>
		protected override int SVType {
			// Overriding member
			get { return 41; }
		}
	}
}
