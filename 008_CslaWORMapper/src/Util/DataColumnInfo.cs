using System;
using Csla;

namespace Csla.WORMapper.Util
{
    /// <summary>
    /// Data Column information used for Data Binding where defaults, validation, and reference data is required.
    /// What this is really doing is providing metadata about the database columns and their associative properties/field on the matching class.
    /// </summary>
    [Serializable()]
    public class DataColumnInfo
    {
        #region Instance Variables

        private String _columnName;
        private Int32 _columnOrdinal;
        private Int32 _columnSize;
        private Int32 _numericPrecision;
        private Int32 _numericScale;
        private Boolean _nullable;
        /// <summary>
        /// May stay null when no type was assigned; IsString, IsDecimal and IsInteger then all
        /// return false.
        /// </summary>
        private Type _dataType;
        private String _mappedPropertyName;
        private String _mappedFieldName;
        private Boolean _isCustom;

        //Foreign Key Information
        
        private string _foreignTableName;
        /// <summary>
        /// Both foreign key fields are left null by the constructor and change only through their
        /// protected internal setters.
        /// </summary>
        private string _foreignColumnName;
        #endregion

        #region Constructors

        /// <summary>
        /// Only this assembly can create instances, and it fills them through the internal setters.
        /// Sizes start at 0 and Nullable at true, while the name, DataType and mapped names stay
        /// null until set.
        /// </summary>
        internal DataColumnInfo()
        {
            this._columnSize = 0;
            this._numericPrecision = 0;
            this._numericScale = 0;
            this._nullable = true;
            this._isCustom = false;
        }
        #endregion

        #region Accessors

        /// <summary>
        /// ColumnName
        /// </summary>
        public String ColumnName
        {
            get
            {
                return _columnName;
            }
            internal set
            {
                _columnName = value;
            }
        }
		
		/// <summary>
		/// Ordinal position of the column
		/// </summary>
        public Int32 ColumnOrdinal
        {
            get
            {
                return _columnOrdinal;
            }
            internal set
            {
                _columnOrdinal = value;
            }
        }
		
		/// <summary>
		/// Column size
		/// Only relevant to string datatypes
		/// </summary>
        public Int32 ColumnSize
        {
            get
            {
                return _columnSize;
            }
            internal set
            {
                _columnSize = value;
            }
        }

		/// <summary>
		/// Column precision
		/// Only relevant to numeric datatypes
		/// </summary>
        public Int32 NumericPrecision
        {
            get
            {
                return _numericPrecision;
            }
            internal set
            {
                _numericPrecision = value;
            }
        }

		/// <summary>
		/// Column scale
		/// Only relevant to numeric datatypes
		/// </summary>
        public Int32 NumericScale
        {
            get
            {
                return _numericScale;
            }
            internal set
            {
                _numericScale = value;
            }
        }

		/// <summary>
		/// Is Column Nullable
		/// </summary>
        public Boolean Nullable
        {
            get
            {
                return _nullable;
            }
            internal set
            {
                _nullable = value;
            }
        }

		/// <summary>
		/// Column DataType
		/// </summary>
        public Type DataType
        {
            get
            {
                return _dataType;
            }
            internal set
            {
                _dataType = value;
            }
        }

		/// <summary>
		/// The Property on the class which this column maps to
		/// </summary>
        public String MappedPropertyName
        {
            get
            {
                return _mappedPropertyName;
            }
            internal set
            {
                _mappedPropertyName = value;
            }
        }

		/// <summary>
		/// The Backing Field on the class which this column maps to
		/// </summary>
        public String MappedFieldName
        {
            get
            {
                return _mappedFieldName;
            }
            internal set
            {
                _mappedFieldName = value;
            }
        }
        /// <summary>
        /// Is Custom, which indicates this is NOT displayed as a default column
        /// </summary>
        public Boolean IsCustom
        {
            get
            {
                return _isCustom;
            }
            internal set
            {
                _isCustom = value;
            }
        }
        #endregion

        public Boolean IsString
        {
            get
            {
                // The type must match exactly, so a Nullable<String> wrapper or a subclass would
                // not count. A null DataType gives false here and in every Is* check.
                return (this._dataType == typeof(String));
            }
        }

        public Boolean IsDecimal
        {
            get
            {
                // Double counts as decimal here, but Single does not.
                return (this._dataType == typeof(Decimal) || this._dataType == typeof(Double));
            }
        }

        public Boolean IsInteger
        {
            get
            {
                // Only Int32, Byte and Int16 count, so Int64, SByte, the unsigned types and any
                // Nullable<T> make IsInteger and IsNumeric false.
                return (this._dataType == typeof(Int32) || this._dataType == typeof(Byte) || this._dataType == typeof(Int16));
            }
        }

        public Boolean IsNumeric
        {
            get
            {
                // True for any type matched by IsInteger or IsDecimal; false when DataType is
                // null.
                return (this.IsInteger || this.IsDecimal);
            }
        }

        public String ForeignTableName
        {
            get => _foreignTableName;
            // protected internal means code in this assembly or in any derived class can set this.
            protected internal set => _foreignTableName = value;
        }

        public String ForeignColumnName
        {
            get => _foreignColumnName;
            protected internal set => _foreignColumnName = value;
        }

        #region Methods

        public override String ToString()
        {
            // A null or empty name shows as "<>", so the text is never blank.
            return (String.IsNullOrEmpty(this.ColumnName)) ? "<>" : this.ColumnName;
        }

        #endregion
    }
}
