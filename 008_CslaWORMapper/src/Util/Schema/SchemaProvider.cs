/*
 * Reads the facts about one database column (name, ordinal, size, precision, scale, nullability
 * and CLR type) from a schema-metadata DataRow, whatever database produced it. Each provider
 * subclass has a static constructor that writes its own schema column names into static fields
 * declared on the base class, so those names are shared by every Provider type. The base class's
 * virtual properties then index the current DataRow through those names. A caller gets a subclass
 * from GetProvider (chosen by connection type) or from ProviderFactory.GetProvider (chosen by
 * provider enum), assigns DataRow, and then reads the properties.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;

namespace Csla.WORMapper.Util.Schema
{
	/// <summary>
	/// Summary description for SchemaProvider.
	/// </summary>
	public class Provider
	{
		/// <summary>
		/// The constructor is protected, so instances are created only as subclasses, by the two
		/// factory methods.
		/// </summary>
		protected Provider(){}

		/// <summary>
		/// These names are the keys used to index _dataRow; only the static constructors of the
		/// subclasses assign them.
		/// </summary>
		private static string _columnName;
		private static string _columnOrdinal;
		private static string _columnSize;
		private static string _dataType;
		private static string _isNullable;
		private static string _numericScale;
		private static string _numericPrecisions;

		/// <summary>
		/// This row must be assigned before any column property is read; otherwise each getter
		/// dereferences null.
		/// </summary>
		private DataRow _dataRow;

		/// <summary>
		/// Any connection that is neither a SqlConnection nor an OleDbConnection gets
		/// OracleProvider, including null, because the is test is false for null.
		/// </summary>
		public static Provider GetProvider( IDbConnection connection )
		{
			if( connection is SqlConnection )
				return new SQLServerProvider();
			else if( connection is OleDbConnection )
				return new JetOLEDbProvider();
			else
				return new OracleProvider();
		}

		protected static string ColumnNameString
		{
			get {return _columnName;}
			set {_columnName = value;}
		}

		protected static string ColumnOrdinalString
		{
			get {return _columnOrdinal;}
			set {_columnOrdinal = value;}
		}

		protected static string ColumnSizeString
		{
			get {return _columnSize;}
			set{_columnSize = value;}
		}

		protected static string DataTypeString
		{
			get {return _dataType;}
			set {_dataType = value;}
		}

		protected static string IsNullableString
		{
			get {return _isNullable;}
			set {_isNullable = value;}
		}

		protected static string NumericScaleString
		{
			get {return _numericScale;}
			set {_numericScale = value;}
		}

		protected static string NumericPrecisionString
		{
			get {return _numericPrecisions;}
			set {_numericPrecisions = value;}
		}

		public DataRow DataRow
		{
			get { return _dataRow; }
			set { _dataRow = value; }
		}

		public virtual string ColumnName
		{
			get {return (string) _dataRow[ColumnNameString];}
		}

		public virtual int ColumnOrdinal
		{
			// There is no DBNull guard here, so a DBNull ordinal makes Convert.ToInt32 throw
			// InvalidCastException.
			get {return Convert.ToInt32( _dataRow[ColumnOrdinalString] );}
		}

		public virtual int ColumnSize
		{
			get {return GetSafeInteger(_dataRow[ColumnSizeString]);}
		}

        private static int GetSafeInteger(object obj)
        {
            // Null or DBNull gives 0. For example, a DBNull CHARACTER_MAXIMUM_LENGTH on an integer
            // column yields a ColumnSize of 0. Any other value goes through Convert.ToInt32.
            return obj == null || obj is DBNull ? 0 : Convert.ToInt32(obj);
        }

		public virtual int NumericPrecision
		{
			get {return GetSafeInteger(_dataRow[NumericPrecisionString]);}
		}

		public virtual int NumericScale
		{
			get {return GetSafeInteger(_dataRow[NumericScaleString]);}
		}

		public virtual bool Nullable
		{
			get {return Convert.ToBoolean( _dataRow[IsNullableString] );}
		}

		public virtual Type DataType
		{
			// The cell must hold a System.Type instance, or the cast throws InvalidCastException.
			get {return (Type) _dataRow[DataTypeString];}
		}
	}

	internal class JetOLEDbProvider: Provider
	{
		/// <summary>
		/// This runs once, before the type is first used, and overwrites the shared names for every
		/// Provider instance.
		/// </summary>
		static JetOLEDbProvider()
		{
			ColumnNameString = "COLUMN_NAME";
			ColumnOrdinalString = "ORDINAL_POSITION";
			ColumnSizeString = "CHARACTER_MAXIMUM_LENGTH";
			DataTypeString = "DATA_TYPE";
			NumericPrecisionString = "NUMERIC_PRECISION";
			NumericScaleString = "NUMERIC_SCALE";
			IsNullableString = "IS_NULLABLE";
		}		
	}

	internal class GetSchemaTableProvider : Provider
	{
		static GetSchemaTableProvider()
		{
			ColumnNameString = "ColumnName";
			ColumnOrdinalString = "ColumnOrdinal";
			ColumnSizeString = "ColumnSize";
			DataTypeString = "DataType";
			NumericPrecisionString = "NumericPrecision";
			NumericScaleString = "NumericScale";
			IsNullableString = "AllowDBNull";
		}
	}

	internal class OracleProvider: Provider
	{
		static OracleProvider()
		{
			ColumnNameString = "COLUMN_NAME";
			ColumnOrdinalString = "ID";
			ColumnSizeString = "LENGTH";
			DataTypeString = "DATATYPE";
			NumericPrecisionString = "PRECISION";
			NumericScaleString = "SCALE";
			IsNullableString = "NULLABLE";
		}
	}

	/// <summary>
	/// Summary description for ProviderFactory.
	/// </summary>
	internal class ProviderFactory
	{
		/// <summary>
		/// SQLClient and SQLClientXml map to the same SQL Server names. Any other enum value throws
		/// ArgumentException.
		/// </summary>
		public static Provider GetProvider( Wilson.ORMapper.Provider providerType )
		{
			switch( providerType )
			{
				case Wilson.ORMapper.Provider.JetOLEDB:
					return new JetOLEDbProvider();
				case Wilson.ORMapper.Provider.SQLClient:
				case Wilson.ORMapper.Provider.SQLClientXml:
					return new SQLServerProvider();
				case Wilson.ORMapper.Provider.Oracle:
					return new OracleProvider();
				default:
					throw new ArgumentException( "Invalid provider argument - " + providerType.ToString() );
			}
		}
	}

	internal class SQLServerProvider: Provider
	{
		static SQLServerProvider()
		{
			ColumnNameString = "COLUMN_NAME";
			ColumnOrdinalString = "ORDINAL_POSITION";
			ColumnSizeString = "CHARACTER_MAXIMUM_LENGTH";
			DataTypeString = "DATA_TYPE";
			NumericPrecisionString = "NUMERIC_PRECISION";
			NumericScaleString = "NUMERIC_SCALE";
			IsNullableString = "IS_NULLABLE";
		}
	}

	internal class SchemaOnlyProvider : Provider
	{
		static SchemaOnlyProvider()
		{
			ColumnNameString = "ColumnName";
			ColumnOrdinalString = "ColumnOrdinal";
			ColumnSizeString = "ColumnSize";
			DataTypeString = "DataType";
			NumericPrecisionString = "NumericPrecision";
			NumericScaleString = "NumericScale";
			// These names are the same as GetSchemaTableProvider's except for the casing of
			// AllowDbNull.
			IsNullableString = "AllowDbNull";
		}
	}
}
