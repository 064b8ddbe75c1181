using System;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Util;
using System.Collections.Generic;
using Csla;
using CslaValidation = Csla.Validation;
using Wilson.ORMapper;

namespace ValviVik.CribMaster.Data.Custom
{
  /// <summary>
  /// Custom implementation of referential integrity rule.
  /// </summary>
  /// <remarks>
  /// This implementation uses imported meta data to check for referentiual
  /// integrity. Imported meta data tables do not have defined business objects
  /// or Winform UIs. These tables and screens can be added by a customer and
  /// maintained by customers without the need to upgrade the CRIBMaster meta data.
  /// </remarks>
  [Serializable]
  public class CustomReferentialIntegrityRule : ReferentialIntegrityRule
  {
    private string _foreignKeyTable;
    private string _primaryTable;
    /// <summary>
    /// Constructs an instance
    /// </summary>
    /// <param name="item">DataDictionary item that is the target of the rule</param>
    public CustomReferentialIntegrityRule(DataDictionary item) : base( typeof(CustomTableData),
      item.BaseTable.StartsWith("UDT") ? typeof(CustomTableData) : DataHelper.Global.GetEntityType(item.BaseTable),
      item.ColumnName, IntegrityRule.DRT_NULLIFYREF)
    {
      // Valid only when a joined table exists or the data source is a UDT table; otherwise
      // construction throws.
      if (!String.IsNullOrEmpty(item.JoinedTable) ||
        (!String.IsNullOrEmpty(item.DataSrcTable) && item.DataSrcTable.StartsWith("UDT")))
      {
        _foreignKeyTable = item.BaseTable;
        // The joined table is preferred over the data source table as the primary side.
        _primaryTable = !String.IsNullOrEmpty(item.JoinedTable)?item.JoinedTable:item.DataSrcTable;
      }
      else
      {
        throw new ArgumentException(String.Format("Field {0}.{1} not valid for custom referential integrity rule", item.BaseTable, item.ColumnName));
      }
      _foreignKeyTable = item.BaseTable;
      if (String.IsNullOrEmpty(_primaryTable))
        _primaryTable = item.JoinedTable;

      // the following tells how to get where clause for deletion/update
      this.GetWhereClause = GetCustomWhereClauseDefaultProvider;
    }
    /// <summary>
    /// Foreign key table for a rule.
    /// </summary>
    public override string ForeignKeyTable
    {
      get
      {
        return _foreignKeyTable;
      }
    }
    /// <summary>
    /// Primary table for a rule.
    /// </summary>
    public override string PrimaryKeyTable
    {
      get
      {
        return _primaryTable;
      }
    }

    /// <summary>
    /// There is no alternate key for custom tables
    /// </summary>
    /// <param name="keyValue">key value that should be converted to alternative key value</param>
    /// <returns>altenate key value</returns>
    protected override object GetAlternateKey(object keyValue)
    {
      return keyValue; // no alternate key for custom tables
    }

    /// <summary>
    /// Returns the value of the foreign key for the source property
    /// </summary>
    /// <param name="source">Instance for which to get the property value</param>
    /// <param name="property">Property to get the value of</param>
    /// <returns>Value of the specified property</returns>
    public override object GetPropertyValue(IForeignKeyRules source, string property)
    {
      if (source is IWxCustomFields)
      {
        // Custom tables expose their columns through the custom field indexer, not through
        // properties.
        return ((IWxCustomFields)source)[property];
      }
      else
        throw new InvalidOperationException(String.Format("Type {0} does not have custom fields", source.GetType()));
    }
    /// <summary>
    /// returns the foreign key column type from the target type
    /// </summary>
    /// <returns>Type of the target column of the foreign key field</returns>
    public override Type GetForeignKeyColumnType()
    {
      // Custom table columns are handled as strings; entity tables use the base column type.
      if (ForeignType == typeof (CustomTableData))
        return typeof (string);
      else
        return base.GetForeignKeyColumnType();
    }
    /// <summary>
    /// This method returns the type fo the column from which the foreign
    /// key references (primary key column).
    /// </summary>
    /// <returns></returns>
    public override Type GetPrimaryKeyColumnType()
    {
      return typeof(string);
    }

    private SQLFilterBuilder GetCustomWhereClauseDefaultProvider(object primaryKeyValue, ObjectSpace objectSpace, bool bExcludeSelf)
    {
      return GetCustomTableWhereClause(primaryKeyValue);
    }

    private SQLFilterBuilder GetCustomTableWhereClause(object primaryKeyValue)
    {
      SQLFilterBuilder filter = new SQLFilterBuilder();
      filter.Append(ForeignKeyTable);
      filter.Append('.');
      filter.Append(this.FirstForeignColumnName);
      // AppendFormat passes the key value as a parameter of the filter.
      filter.AppendFormat("= {0}", primaryKeyValue);
      return filter;
    }
    /// <summary>
    /// Delete/null out the referenced column in a custom table with a given key value
    /// </summary>
    /// <param name="keyValue">Value of the key in the custom field, which is to be deleted/nulled out</param>
    /// <param name="trans">Transaction context in which to run this rule</param>
    public override void DeleteReferences(object keyValue, TransactionContext trans)
    {
      // For custom tables, references are cleared by setting the column to NULL rather than
      // deleting rows.
      if (ForeignType == typeof(CustomTableData))
      {
        SQLFilterBuilder filter = new SQLFilterBuilder();
        filter.Append(String.Format("UPDATE {0} SET {1} = NULL WHERE ",
          ForeignKeyTable, this.FirstForeignColumnName));
        filter.AppendField(this.FirstForeignColumnName, keyValue);
        trans.ExecuteCommand(filter.GetFilterString(), (object[])filter.Parameters);
      }
      else
        base.DeleteReferences(keyValue, trans);

    }

    protected override System.Collections.IList GetForeignKeyReadOnlyList(object keyValue, int pageSize, int pageIndex)
    {
      if (ForeignType == typeof(CustomTableData))
      {
        // The list for a custom table is fetched through the generic custom table list, filtered
        // with the same clause as the rule.
        var filter = new CustomTableEditableRootList.Criteria(ForeignKeyTable,
          DataDictionary.GetUDTTableKeyColumn(ForeignKeyTable), DataDictionary.GetUDTTableDescriptionColumn(ForeignKeyTable))
        {
          Condition = GetCustomTableWhereClause(keyValue).ToString()
        };
        return DataPortal.Fetch<CustomTableEditableRootList>(filter);
      }
      else
        return base.GetForeignKeyReadOnlyList(keyValue, pageSize, pageIndex);
    }
    /// <summary>
    /// returns the primary key of the target table
    /// </summary>
    /// <returns></returns>
    public override string GetForeignTablePrimaryKey()
    {
      return DataDictionary.GetUDTTableKeyColumn(this.ForeignKeyTable);
    }
  }
}
