using System;

using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data.Query
{
    /// <summary>
    /// Read-only row from the VGRPITEMLIMIT view, giving one item limit entry per limit group.
    /// Every property simply maps the view column of the same name.
    /// </summary>
    [Serializable]
    public class VGrpItemLimit : FieldSet<VGrpItemLimit>
    {
        #region Mapped Properities

        /// <summary>
        /// This is the only non-nullable column, so the view must always return a group number. A
        /// null would fail to load into an int.
        /// </summary>
        private static FieldMappedProperty<int> ItemLimitGrpNoProperty =
            RegisterProperty<int>(
                new FieldMappedProperty<int>(
                    "ItemLimitGrpNo",               // maps to this column
                    "ItemLimitGrpNo"));        // maps to this actual column

        private static FieldMappedProperty<string> GrpNameProperty =
           RegisterProperty<string>(
               new FieldMappedProperty<string>(
                   "GrpName",               // maps to this column
                   "GrpName"));        // maps to this actual column

        private static FieldMappedProperty<string> SiteIDProperty =
           RegisterProperty<string>(
               new FieldMappedProperty<string>(
                   "SiteID",               // maps to this column
                   "SiteID"));        // maps to this actual column

        /// <summary>
        /// Nullable, so a group with no inactive flag reads as null, which is not the same as
        /// false.
        /// </summary>
        private static FieldMappedProperty<bool?> GrpInactiveProperty =
           RegisterProperty<bool?>(
               new FieldMappedProperty<bool?>(
                   "GrpInactive",               // maps to this column
                   "GrpInactive"));        // maps to this actual column

        private static FieldMappedProperty<string> ItemNumberProperty =
            RegisterProperty<string>(
                new FieldMappedProperty<string>(
                    "ItemNumber",               // maps to this column
                    "ItemNumber"));        // maps to this actual column

        private static FieldMappedProperty<string> CraftCodeProperty =
           RegisterProperty<string>(
               new FieldMappedProperty<string>(
                   "CraftCode",               // maps to this column
                   "CraftCode"));        // maps to this actual column

        /// <summary>
        /// ItemLimit, ItemLimitInterval and the two byte codes may all be null when the group sets
        /// no limit for the item.
        /// </summary>
        private static FieldMappedProperty<int?> ItemLimitProperty =
           RegisterProperty<int?>(
               new FieldMappedProperty<int?>(
                   "ItemLimit",               // maps to this column
                   "ItemLimit"));        // maps to this actual column

        private static FieldMappedProperty<int?> ItemLimitIntervalProperty =
           RegisterProperty<int?>(
               new FieldMappedProperty<int?>(
                   "ItemLimitInterval",               // maps to this column
                   "ItemLimitInterval"));        // maps to this actual column

        /// <summary>
        /// Kept as the raw byte stored in the view. This class gives no meaning to the codes.
        /// </summary>
        private static FieldMappedProperty<byte?> ItemLimitIntervalTypeProperty =
           RegisterProperty<byte?>(
               new FieldMappedProperty<byte?>(
                   "ItemLimitIntervalType",               // maps to this column
                   "ItemLimitIntervalType"));        // maps to this actual column

        private static FieldMappedProperty<byte?> ItemLimitOptionProperty =
           RegisterProperty<byte?>(
               new FieldMappedProperty<byte?>(
                   "ItemLimitOption",               // maps to this column
                   "ItemLimitOption"));        // maps to this actual column

        #endregion

        #region Properities

        public int ItemLimitGrpNo
        {
            get { return GetProperty(ItemLimitGrpNoProperty); }
        }
        public string GrpName
        {
            get { return GetProperty(GrpNameProperty); }
        }
        public string SiteID
        {
            get { return GetProperty(SiteIDProperty); }
        }
        public bool? GrpInactive
        {
            get { return GetProperty(GrpInactiveProperty); }
        }
        public string ItemNumber
        {
            get { return GetProperty(ItemNumberProperty); }
        }
        public string CraftCode
        {
            get { return GetProperty(CraftCodeProperty); }
        }
        public int? ItemLimit
        {
            get { return GetProperty(ItemLimitProperty); }
        }
        public int? ItemLimitInterval
        {
            get { return GetProperty(ItemLimitIntervalProperty); }
        }
        public byte? ItemLimitIntervalType
        {
            get { return GetProperty(ItemLimitIntervalTypeProperty); }
        }
        public byte? ItemLimitOption
        {
            get { return GetProperty(ItemLimitOptionProperty); }
        }
        #endregion

        /// <summary>
        /// No DatabaseKey is set here, unlike SumStationHistory, so the base class decides which
        /// connection is used.
        /// </summary>
        static VGrpItemLimit()
        {
            TableSpecification = "VGRPITEMLIMIT";
        }
    }
}
