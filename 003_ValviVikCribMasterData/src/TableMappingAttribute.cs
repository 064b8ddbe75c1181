using System;

namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// Whether a mapped column is only read or also written.
    /// </summary>
    public enum ReadWrite
    {
        Read,
        Write
    }

    /// <summary>
    /// The kind of a mapped column: a column stored in the table.
    /// </summary>
    public enum FieldType
    {
        StoredField
    }

    /// <summary>
    /// The database a mapped table lives in.
    /// </summary>
    public enum TargetDatabase
    {
        CRIBMASTER,
        CRIBMASTERSET,
        CMUTIL,
        DASHBOARD
    }

    /// <summary>
    /// Describes how a property maps to a column: column name and type, the field member the
    /// mapper fills, the table, read/write access, whether it is mapped and may be null, the field
    /// kind, whether it is a custom field, and the database.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class TableMappingAttribute : Attribute
    {
        public TableMappingAttribute(string columnName, string dataType, string memberName, string tableName, ReadWrite access,
            bool isMapped, bool allowNull, FieldType fieldType, bool isCustom, TargetDatabase database)
        {
            ColumnName = columnName;
            DataType = dataType;
            MemberName = memberName;
            TableName = tableName;
            Access = access;
            IsMapped = isMapped;
            AllowNull = allowNull;
            FieldType = fieldType;
            IsCustom = isCustom;
            Database = database;
        }

        public string ColumnName { get; }
        public string DataType { get; }
        public string MemberName { get; }
        public string TableName { get; }
        public ReadWrite Access { get; }
        public bool IsMapped { get; }
        public bool AllowNull { get; }
        public FieldType FieldType { get; }
        public bool IsCustom { get; }
        public TargetDatabase Database { get; }
    }
}
