/*
 * Reads per-bin totals from the STATION table as read-only records. Each mapped property names a
 * column or SQL expression to select, and the getters return what the mapper loaded.
 */
using System;
using Csla;
using Csla.Validation;
using Csla.WORMapper;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data.Query
{
    [Serializable()]
    public class SumBinCapacity : FieldSet<SumBinCapacity>
    {
        #region Attributes

		private static FieldMappedProperty<string> PrimaryCribBinProperty = RegisterProperty<string>(new FieldMappedProperty<string>("PrimaryCribBin", "PrimaryCribBin"));
		/// <summary>
		/// The mapped expression is an SQL aggregate; it is typed int? because SUM returns NULL
		/// when it sums no non-null values.
		/// </summary>
		private static FieldMappedProperty<int?> TotalCapacityProperty = RegisterProperty<int?>(new FieldMappedProperty<int?>("TotalCapacity", "SUM(BINCAPACITY)"));
		private static FieldMappedProperty<int?> TotalBinQuantityProperty = RegisterProperty<int?>(new FieldMappedProperty<int?>("TotalBinQuantity", "SUM(BINQUANTITY)"));

        #endregion

        #region Static Constructor

        static SumBinCapacity()
        {
			TableSpecification = "STATION";
        }

        #endregion

        #region Properties

		public string PrimaryCribBin { get { return GetProperty<string>(PrimaryCribBinProperty); } }
		public int? TotalCapacity { get { return GetProperty<int?>(TotalCapacityProperty); } }
		public int? TotalBinQuantity { get { return GetProperty<int?>(TotalBinQuantityProperty); } }

        #endregion
    }
}
