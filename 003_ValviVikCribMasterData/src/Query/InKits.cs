/*
 * Describes one row of a kit contents query. Each row comes from KIT left-joined to INVENTRY where
 * the kit number equals an inventory item number, and its kit and item fields are exposed as
 * read-only display columns.
 */
using System;

using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.NameValueLists;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data.Properties;


namespace ValviVik.CribMaster.Data.Query
{
    [Serializable]
    public class InKits : FieldSet<InKits>
    {
        static InKits()
        {
            // The LEFT JOIN keeps kit rows with no matching inventory item; any columns taken from
            // INVENTRY then come back without values for those rows.
            TableSpecification = "KIT LEFT JOIN INVENTRY ON KIT.KITNUMBER=INVENTRY.ITEMNUMBER";
        }

        #region Attribs
        /// <summary>
        /// Each property's name and mapped field name are identical, so the fields of the joined
        /// table specification must carry these names.
        /// </summary>
        private static FieldMappedProperty<string> KitNumberProperty = RegisterProperty<string>(new FieldMappedProperty<string>("KitNumber", "KitNumber"));
        private static FieldMappedProperty<int> QuantityProperty = RegisterProperty<int>(new FieldMappedProperty<int>("Quantity", "Quantity"));
        private static FieldMappedProperty<string> Description1Property = RegisterProperty<string>(new FieldMappedProperty<string>("Description1", "Description1"));
        private static FieldMappedProperty<string> KitDescriptionProperty = RegisterProperty<string>(new FieldMappedProperty<string>("KitDescription", "KitDescription"));
        /// <summary>
        /// Nullable, so rows with no value in these fields still load.
        /// </summary>
        private static FieldMappedProperty<int?> KitSequenceProperty = RegisterProperty<int?>(new FieldMappedProperty<int?>("KitSequence", "KitSequence"));
        private static FieldMappedProperty<int?> SerializedProperty = RegisterProperty<int?>(new FieldMappedProperty<int?>("Serialized", "Serialized"));

        private static FieldMappedProperty<int> IdProperty = RegisterProperty<int>(new FieldMappedProperty<int>("Id", "Id"));
        #endregion

        #region Properties
        /// <summary>
        /// The DisplayColumn numbers run 0 through 6 in declaration order, from Kit through No.
        /// </summary>
        [DisplayColumn("Kit", 0)]
        public string KitNumber
        {
            get { return GetProperty<string>(KitNumberProperty); }
        }

        [DisplayColumn("Qty", 1)]
        public int Quantity
        {
            get { return GetProperty<int>(QuantityProperty); }
        }

        [DisplayColumn("Description", 2)]
        public string Description1
        {
            get { return GetProperty<string>(Description1Property); }
        }

        [DisplayColumn("Kit Description", 3)]
        public string KitDescription
        {
            get { return GetProperty<string>(KitDescriptionProperty); }
        }

        [DisplayColumn("Sequence", 4)]
        public int? KitSequence
        {
            get { return GetProperty<int?>(KitSequenceProperty); }
        }

        [DisplayColumn("Serialized", 5)]
        public int? Serialized
        {
            get { return GetProperty<int?>(SerializedProperty); }
        }

        [DisplayColumn("No.", 6)]
        public int Id
        {
            get { return GetProperty<int>(IdProperty); }
        }
        #endregion
    }
}
