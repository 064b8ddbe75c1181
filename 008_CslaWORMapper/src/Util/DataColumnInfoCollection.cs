using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Text;
using Wilson.ORMapper;
using Wilson.ORMapper.Internals;
using ValviVik.CribMaster.Util;
using ProviderNS = Csla.WORMapper.Util.Schema;

namespace Csla.WORMapper.Util
{

	/// <summary>
	/// Contains a list of columns for a database table.
	/// </summary>
	[Serializable]
	public class DataColumnInfoCollection
	{
		#region Private Fields

        /// <summary>
        /// Read once when the type is first used. A missing or non-integer "VarCharMaxSizeFactor"
        /// setting gives 1, and only values above 1 shrink Oracle string sizes below.
        /// </summary>
        internal static readonly int VarCharMaxSizeFactor = GetMaxSizeFactor();
        internal static readonly bool IsDebugEnabled = Cfg.Logger.IsDebugEnabled;
		private List<DataColumnInfo> _columns;
		private string _tableName;
		private Hashtable _hashTable;
		private Hashtable _propertyHashTable;
		#endregion

		#region Constructor

		internal DataColumnInfoCollection()
		{
			KeyGenerateType = KeyType.None;
		}

		public KeyType KeyGenerateType { get; internal set; }

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the list of columns.
		/// </summary>
		public List<DataColumnInfo> Columns
		{
            get
            {
                if (_columns == null) _columns = new List<DataColumnInfo>();
                return _columns;
            }
		}

		/// <summary>
		/// Gets or sets the name of the underlying database table.
		/// </summary>
		public string BaseTableName
		{
			get
			{ 
				return _tableName;
			}
			set
			{
				_tableName = value;
			}
		}

		/// <summary>
		/// Keys are the exact strings passed to the indexer, compared case-sensitively, while
		/// FindColumn ignores case. "Name" and "NAME" therefore get separate entries for the same
		/// column.
		/// </summary>
		private Hashtable HashTable
		{
			get
			{
				if (_hashTable == null)
					_hashTable = new Hashtable(Columns.Count);
				return _hashTable;
			}
		}


		private Hashtable PropertyHashTable
		{
			get
			{
				if (_propertyHashTable == null)
					_propertyHashTable = new Hashtable(Columns.Count);
				return _propertyHashTable;
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// A parsed 0 or negative value is returned as is, but it leaves sizes unchanged, because
		/// GetColumnInfo only divides when the factor is above 1.
		/// </summary>
		private static int GetMaxSizeFactor()
		{
			// Use maxsize uses one, increase it to be on the safe side.
			return Int32.TryParse(
				ConfigurationManager.AppSettings["VarCharMaxSizeFactor"],
				out var factor) ? factor : 1;
		}
		#endregion

		/// <summary>
		/// Returns column info for a given column name.
		/// </summary>
		/// <param name="columnName">The name of the column.</param>
		/// <returns></returns>
		public DataColumnInfo FindColumn(string columnName)
		{
			foreach (DataColumnInfo info in Columns)
			{
				if (info.ColumnName.Equals(columnName, StringComparison.OrdinalIgnoreCase))
					return info;
			}
			return null;
		}

		/// <summary>
		/// Returns column info for a given property name.
		/// </summary>
		/// <param name="property">The mapped property name.</param>
		public DataColumnInfo FindMappedProperty(string property)
		{
			// Only hits are cached. A property name that matches no column rescans Columns on
			// every call.
			var info = (DataColumnInfo) PropertyHashTable[property];
			if (info == null) // Does not exist in cache
				foreach (DataColumnInfo i in Columns)
				{
					if (i.MappedPropertyName.Equals(property,
						StringComparison.OrdinalIgnoreCase))
					{
						info = i;
						PropertyHashTable[property] = info;	// Cache it
						break;
					}
				}
			return info;
		}

		/// <summary>
		/// Returns the column name for a given property.
		/// </summary>
		/// <param name="propertyName">The name of the mapped property.</param>
		/// <returns>Returns the column name.</returns>
		public string GetColumnName(string propertyName)
		{
			var info = FindMappedProperty(propertyName);			
			return info == null ? string.Empty : info.ColumnName;
		}

		/// <summary>
		/// A semicolon list is resolved part by part and joined in the same order. Each part first
		/// goes to TypeHelper against the type, then falls back to the mapped property of the
		/// column with that name.
		/// </summary>
		public string ResolveProperty(Type type, string columnName)
		{
			if (columnName.IndexOf(';') >= 0)
			{
				var parts = columnName.Split(';');
				var sb = new StringBuilder();
				foreach (var part in parts)
				{
					if (sb.Length > 0) sb.Append(';');
					sb.Append(ResolveProperty(type, part));
				}
				return sb.ToString();
			}
			else
			{
				var info = TypeHelper.GetCaseInsensitivePropertyName(type, columnName);
				if (String.IsNullOrEmpty(info))
				{
					var column = this[columnName];
					if (column != null)
						info = column.MappedPropertyName;
				}	
				return info;
			}
		}

		/// <summary>
		/// Returns an item from the current list by column name.
		/// </summary>
		public DataColumnInfo this[string columnName]
		{
			get
			{
				DataColumnInfo info;
				// A column that is not found is not cached, so every later lookup for it scans the
				// whole list again.
				if (HashTable.ContainsKey((object) columnName))
				{
					info = (DataColumnInfo) HashTable[(object) columnName];
					return info;
				}
				info = FindColumn(columnName);
				if (info != null)
					HashTable.Add(columnName, info);
				return info;
			}
		}

		/// <summary>
		/// Returns a DataColumnInfoCollection for a table	
		/// </summary>
		/// <param name="context"></param>
		/// <param name="entityType"></param>
		/// <returns></returns>
		public static DataColumnInfoCollection GetColumnInfo(TransactionContext context, 
			Type entityType)
		{
			// The "1=0" filter returns no rows, but the reader still carries the column schema.
			// Inside a running transaction, the read runs in its own transaction on the object
			// space at the lowest isolation level and is committed at once.
			var os = context.ObjectSpace;
			var commands = os.Context.Mappings.Commands(entityType.ToString());
			var entityMap = os.Context.Mappings[entityType];
			DataTable dataTable = null;
		    ProviderNS.Provider provider = null;
            if (dataTable == null)
			{
				// Create a 'blank' query - the query will return a schema tables.
				var query = new ObjectQuery(entityType, "1=0", String.Empty, -1, 1, true);
			    IDataReader dataReader = null;
			    if (context.TransactionInProgress)
				{
					using (var tx = context.ObjectSpace.BeginTransaction(DatabaseHelper.MinTransactionIsolationLevel(context.ObjectSpace)))
					{
						dataReader = tx.GetDataReader(entityType, CommandInfo.Select,
							commands.Select(query));
                        
                        // The reader is closed before Commit, so the commit does not run on a
                        // connection with an open reader.
                        using (dataReader)
                            dataTable = dataReader.GetSchemaTable();
					    tx.Commit();
					}
				}
				else
				{
					dataReader = os.Context.Connection.GetDataReader(entityType, CommandInfo.Select,
						commands.Select(query));
                    using (dataReader)
                        dataTable = dataReader.GetSchemaTable();
				}
				provider = new ProviderNS.GetSchemaTableProvider();
			}
			var colInfoCollection = new DataColumnInfoCollection();
		    colInfoCollection.KeyGenerateType = entityMap.KeyType;
			colInfoCollection.BaseTableName = entityMap.Table;
			if (dataTable.Rows.Count > 0)
				colInfoCollection._propertyHashTable = new Hashtable(dataTable.Rows.Count);

			// Add column to schema.
		    if (IsDebugEnabled)
		    {
		        Cfg.Logger.DebugFormat("GetColumnInfo ({0}):", entityType.Name);
                if (VarCharMaxSizeFactor > 1)
                {
                    Cfg.Logger.DebugFormat("VarCharMaxSizeFactor is {0}", VarCharMaxSizeFactor);
                }
            }
			// Schema rows are paired with map entries by position. The select must return columns
			// in the same order as the entity map's entries.
			int nCol = 0;
			foreach (DataRow row in dataTable.Rows)
			{
				var ci = GetColumnInfo(provider, row);
				var map = entityMap[nCol++];
					ci.MappedPropertyName = map.PropertyName;
				ci.MappedFieldName = map.Member;
				ci.IsCustom = map.IsCustom;
				if (map.IsLookup)
				{
					var lookupMap = (LookupMap) (AttributeMap) map;
					ci.ForeignTableName = lookupMap.Table;
					ci.ForeignColumnName = lookupMap.Field;
				}

				// This changes the shared entity map, not just this collection, so it affects
				// every later use of that mapping.
				if (ci.DataType == typeof (string) && ci.ColumnSize > 1000)
					map.ConcurrencyType = ConcurrencyType.IncludeAll;

                // If using maxsize, decrease the maximum size....
                // Oracle's nvarchar2 is limited to 4000 characters, not 4000 bytes as 
                // varchar2 is.
		        if (VarCharMaxSizeFactor > 1 && ci.IsString && context.IsOracleDatabase())
		        {
					// Integer division truncates: 4000 with factor 2 gives 2000, and 4000 with
					// factor 3 gives 1333.
					ci.ColumnSize = ci.ColumnSize / VarCharMaxSizeFactor;
		            if (IsDebugEnabled)
		                Cfg.Logger.DebugFormat("Size of column {0} adjusted to {1}", ci.ColumnName, ci.ColumnSize);
                 }
                if (IsDebugEnabled)
					Cfg.Logger.DebugFormat("{0} - {1}, {2}, {3}", nCol, ci.ColumnName, ci.DataType, ci.ColumnSize);				
				colInfoCollection.Columns.Add(ci);
				if (!string.IsNullOrEmpty(ci.MappedPropertyName))
				{
					// Hashtable.Add throws ArgumentException if two columns map to the same
					// property name. Keys are case-sensitive.
					colInfoCollection.PropertyHashTable.Add(ci.MappedPropertyName, ci);
				}
			}
			return colInfoCollection;
		}

		/// <summary>
		/// Returns a DataColumnInfo from a DataRow.
		/// </summary>
		/// <param name="provider"></param>
		/// <param name="row"></param>
		/// <returns></returns>
		public static DataColumnInfo GetColumnInfo(ProviderNS.Provider provider, DataRow row)
		{
			// The provider holds the current row, so one provider instance must not be shared
			// between threads. Precision is read only for numeric columns and scale only for
			// decimal ones; other columns keep default values.
			provider.DataRow = row;
			var ci = new DataColumnInfo()
			{
				ColumnName = provider.ColumnName,
				ColumnOrdinal = provider.ColumnOrdinal,
				ColumnSize = provider.ColumnSize,
				DataType = provider.DataType,
				Nullable = provider.Nullable
			};
			// Only if numeric
			if (ci.IsNumeric)
			{
				ci.NumericPrecision = provider.NumericPrecision;
				if (ci.IsDecimal)
				{
                    ci.NumericScale = provider.NumericScale;
				}
			}
			return ci;
		}

		/// <summary>
		/// Returns a DataColumnInfoCollection for a table	
		/// </summary>
		/// <param name="context">The transaction context.</param>
		/// <param name="tableName">The table to retrieve column information for.</param>
		public static DataColumnInfoCollection GetColumnInfo(TransactionContext context, string tableName)
		{
			return GetColumnInfo(context, DataHelper.Global.GetEntityType(tableName));
		}

		/// <summary>
		/// Only string columns get rules. The exact-case property lookup comes first, and the
		/// case-insensitive fallback is tried only for non-custom columns. StringRequired is added
		/// only for non-nullable columns with a real property. Columns without a property get the
		/// custom-field rule, keyed by mapped property and field name.
		/// </summary>
		internal void AddFieldLengthValidationRules(Csla.Validation.ValidationRules ValidationRules, Type objectType)
		{

			foreach (DataColumnInfo colInfo in this.Columns)
			{
				if (colInfo.IsString)
				{
					System.Reflection.PropertyInfo prop = objectType.GetProperty(colInfo.MappedPropertyName,
					System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
					if (prop == null && !colInfo.IsCustom)
						prop = objectType.GetProperty(colInfo.MappedPropertyName, 
							System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.Instance | 
							System.Reflection.BindingFlags.Public);

					if (!colInfo.Nullable && prop != null)
						ValidationRules.AddRule(Csla.Validation.CommonRules.StringRequired, prop.Name);

					if (prop == null)
					{
						ValidationRules.AddRule(Csla.WORMapper.Validation.CommonRules.CustomFieldMaxLength, new WORMapper.Validation.CommonRules.CustomFieldMaxLengthRuleArgs(colInfo.MappedPropertyName, colInfo.MappedFieldName, colInfo.ColumnSize));
					}
					else
						ValidationRules.AddRule(Csla.Validation.CommonRules.StringMaxLength,
							new Csla.Validation.CommonRules.MaxLengthRuleArgs(prop.Name, colInfo.ColumnSize));
				}
			}
		}
	}
}
