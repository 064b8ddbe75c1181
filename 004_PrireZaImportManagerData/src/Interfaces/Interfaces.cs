using System;

namespace PrireZa.ImportManager.Data.Interfaces {
    /// <summary>
    /// Schema Categories are used for fast fetching of data. This is an enum
    /// to prevent the assignment of a category to different objects.
    /// </summary>
    public enum SchemaCategory {
        /// <summary>
        /// Each object class should return its own category, so add a new member rather than reuse
        /// one.
        /// </summary>
        Pending,
    }

    /// <summary>
    /// Identifies the object that is required to return a Schema Category.
    /// </summary>
    public interface ISchemaCategory {
        SchemaCategory GetSchemaCategory();
    }

    public interface IWxCustomFields {
        /// <summary>
        /// Custom fields are looked up by member name, so the key must match the field's declared
        /// name.
        /// </summary>
        string this[string memberName] { get; set; }
        int CustomFieldCount { get; }
        /// <summary>
        /// CustomFieldCount is expected to agree with the entries in this list.
        /// </summary>
        CustomFieldList FieldList { get; }
    }

    public interface IJobID {
        int JobID { get; set; }
    }

    public interface IRecordID {
        int RecordID { get; set; }
    }

    /// <summary>
    /// PL, PS and TB prefixes group properties by equipment type; a record normally fills only its
    /// own group.
    /// </summary>
    public interface IHaveSizeAttributes {
        String MfrPartNumber { get; set; }
        String ManufacturerName { get; set; }
        String DefaultIssueType { get; set; }
        String CustomerItemNumber { get; set; }
        String PLLockerSize { get; set; }
        Int32 PLMaxLockerCapacity { get; set; }
        String PSBinSize { get; set; }
        String TBCoilSlot { get; set; }
        String TBCoilSize { get; set; }
        /// <summary>
        /// Nullable flags let an unset option be told apart from an explicit false.
        /// </summary>
        Boolean? TBRiser { get; set; }
        Boolean? TBFlipBar { get; set; }
        Boolean? TBVerticalPartition { get; set; }
        Boolean? PSPieBin { get; set; }
    }
}
