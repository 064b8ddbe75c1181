/*
 * Describes one referential-integrity link from a foreign entity type's column or columns to a
 * primary entity type, and turns it into SQL filters and commands. The constructor parses the
 * foreign column spec, which may be composite and ';'-separated or carry a condition after a
 * newline. GetWhereClause is a replaceable delegate that defaults to
 * GetWhereClauseDefaultProvider. It builds the filter that matches referencing rows for a parent
 * key, and the delete, rename, merge, count and list methods translate that filter into parameters
 * and run it through a TransactionContext. The Flags bits decide whether references are ignored,
 * block a delete, or are deleted, cleared with '!'-prefixed values or set to NULL. GetPurgeSQL and
 * GetOrphanClause build set-based SQL for foreign rows whose key has no primary row. The static
 * PrimaryKeyExists overloads check that a key exists and cache hits in a shared PrimaryKeyCache
 * whose duration comes from app settings.
 */
using System;
using System.Collections;
using System.Data;
using System.Reflection;
using System.Diagnostics;
using System.Configuration;
using System.Text;
using Wilson.ORMapper;
using ValviVik.CribMaster.Util;
using System.ComponentModel;
using Wilson.ORMapper.Internals;
using Csla.WORMapper.Internals;
using QueryHelper = Csla.WORMapper.Internals.QueryHelper;

namespace Csla.WORMapper.Util
{
  /// <summary>
  /// Describes a referential integrity rule between a primary and a foreign table.
  /// </summary>
  [Serializable()]
  public class ReferentialIntegrityRule : IComparable
  {
    /// <summary>
    /// The Name of this type is used as the primary table name in all generated SQL.
    /// </summary>
    Type _primaryType;
    Type _foreignType;
    /// <summary>
    /// Holds a single column name, or several separated by ';' for a composite key, kept in the
    /// same order as the elements of an array key value.
    /// </summary>
    string _foreignColumnName;
    IntegrityRule _flags;
    string _condition;
    string _primaryColumnName;
    /// <summary>
    /// A ';'-separated column list that GetMergeExcludeColumns splits to match rows during a merge.
    /// </summary>
    string _mergeExcludeColumns;

    #region Constructor

    /// <summary>
    /// A newline inside foreignPropertyName overrides the condition argument. For example,
    /// "OrderId\nStatus = 1" gives column "OrderId" and condition "Status = 1", and the passed
    /// condition is then ignored.
    /// </summary>
    public ReferentialIntegrityRule(
      Type primaryTable, Type foreignTable,
      string foreignPropertyName,
      string condition, IntegrityRule flags)
    {
      _primaryType = primaryTable;
      _foreignType = foreignTable;
      int nIdx = foreignPropertyName.IndexOf('\n');
      if (nIdx >= 0)
      {
        _foreignColumnName = foreignPropertyName.Substring(0, nIdx);
        _condition = foreignPropertyName.Substring(nIdx + 1);
      }
      else
      {
        _foreignColumnName = foreignPropertyName;
        _condition = condition;
      }
      _flags = flags;
      // The test is IndexOf > 0, so "A;B" sets DRT_COMPOSITEKEY, while a name that starts with ';'
      // does not.
      if (_foreignColumnName.IndexOf(';') > 0)
        _flags |= IntegrityRule.DRT_COMPOSITEKEY;
      // Until a caller assigns GetWhereClause, every filter comes from
      // GetWhereClauseDefaultProvider.
      _getWhereClauseProvider = GetWhereClauseDefaultProvider;
    }

    /// <summary>
    /// Passes an empty condition, but a newline in PropertyName still supplies one through the main
    /// constructor.
    /// </summary>
    public ReferentialIntegrityRule(
      Type PrimaryTable, Type ForeignTable,
      string PropertyName, IntegrityRule Flags)
      : this(PrimaryTable, ForeignTable, PropertyName, string.Empty, Flags)
    {
    }
    #endregion

    #region Properties

    [Browsable(false)]
    public Type PrimaryType
    {
      get { return _primaryType; }
      internal set { _primaryType = value; }
    }
    public virtual string PrimaryKeyTable
    {
      get { return _primaryType.Name; }
    }

    [Browsable(false)]
    public Type ForeignType
    {
      get { return _foreignType; }
      internal set { _foreignType = value; }
    }

    /// <summary>
    /// The foreign type's Name is used directly as the table name in the SQL built below.
    /// </summary>
    public virtual string ForeignKeyTable
    {
      get { return _foreignType.Name; }
    }

    public string ForeignColumnName
    {
      get { return _foreignColumnName; }
      internal set { _foreignColumnName = value; }
    }

    /// <summary>
    /// With the composite flag, "A;B" gives "A". Ordering, the purge and orphan SQL, and the
    /// column-type lookups use only this first column.
    /// </summary>
    [Browsable(false)]
    public string FirstForeignColumnName
    {
      get
      {
        string name;
        if ((this.Flags & IntegrityRule.DRT_COMPOSITEKEY) == IntegrityRule.DRT_COMPOSITEKEY)
          name = ForeignColumnName.Substring(0, ForeignColumnName.IndexOf(';'));
        else
          name = ForeignColumnName;
        return name;
      }
    }

    /// <summary>
    /// Delegates to Cfg using the two type names as table names.
    /// </summary>
    public bool InSameSchema
    {
      get { return Cfg.InSameSchema(PrimaryKeyTable, ForeignKeyTable); }
    }

    public IntegrityRule Flags
    {
      get { return _flags; }
      internal set { _flags = value; }
    }

    public string Condition
    {
      get { return _condition; }
      internal set { _condition = value; }
    }

    int _sequence;
    internal int Sequence
    {
      get { return _sequence; }
      set { _sequence = value; }
    }

    /// <summary>
    /// When set, the rule references this alternate column instead of the primary key.
    /// AddReferences and DeleteReferences then map the incoming key through GetAlternateKey.
    /// </summary>
    public string PrimaryColumnName
    {
      get { return _primaryColumnName; }
      internal set { _primaryColumnName = value; }
    }

    public void SetPrimaryColumnName(string primaryColumnName)
    {
      this.PrimaryColumnName = primaryColumnName;
    }

    /// <summary>
    /// Falls back to the value of a property named "PrimaryKey" read by ReflectHelper from the
    /// primary type. The 'as string' cast gives null if that value is not a string.
    /// </summary>
    public string DisplayPrimaryColumn
    {
      get
      {
        if (!string.IsNullOrEmpty(this._primaryColumnName))
        {
          return _primaryColumnName;
        }
        else
        {
          return ReflectHelper.GetPropertyValue(this._primaryType, "PrimaryKey") as string;
        }
      }
    }

    public string MergeExcludeColumns
    {
      get { return _mergeExcludeColumns; }
      internal set { _mergeExcludeColumns = value; }
    }

    public void SetMergeExclusionColumns(string columns)
    {
      this.MergeExcludeColumns = columns;
    }

    /// <summary>
    /// Matches the property case-insensitively against the first foreign column, so composite keys
    /// report only the first column's type. Returns null when no public instance property matches.
    /// </summary>
    public virtual Type GetForeignKeyColumnType()
    {
      PropertyInfo propertyInfo =
        ForeignType.GetProperty(FirstForeignColumnName, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);
      if (propertyInfo != null)
        return propertyInfo.PropertyType;

      return null;
    }

    public virtual string GetForeignTablePrimaryKey()
    {
      return (string)ReflectHelper.GetPropertyValue(ForeignType, "PrimaryKey");
    }

    public virtual Type GetPrimaryKeyColumnType()
    {
      // Column names may differ from property names, so the column is first resolved to a property
      // through the primary type's column info.
      string propName = DatabaseHelper.GetColumnInfoCollection(PrimaryType).ResolveProperty(PrimaryType, this.DisplayPrimaryColumn);
      PropertyInfo propertyInfo =
        PrimaryType.GetProperty(propName, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);
      if (propertyInfo != null)
        return propertyInfo.PropertyType;

      return null;
    }
    #endregion

    /// <summary>
    /// Loads only the first page of 100 referencing rows. Exactly 100 results add a placeholder to
    /// signal there may be more. For example, 37 rows add 37 references and no placeholder, and 100
    /// rows add 100 references plus a placeholder.
    /// </summary>
    internal void AddReferences(ForeignKeyReferenceList list, object keyValue)
    {
      string databaseKey = Cfg.GetDatabaseKey(_foreignType);

      if (!string.IsNullOrEmpty(PrimaryColumnName))
      {
        keyValue = GetAlternateKey(keyValue);
      }

      IList references = GetForeignKeyReadOnlyList(keyValue, 100, 1);
      for (int i = 0, n = Math.Min(references.Count, 100); i < n; i++)
      {
        list.AddReference(this, keyValue, references[i]);
      }
      if (references.Count == 100)
      {
        list.AddPlaceHolder(this, 100);
      }
    }

    /// <summary>
    /// Uses SQLCommandScalar&lt;PrimaryType, string&gt;.Execute, called by reflection, to read the
    /// PrimaryColumnName value for the given key. A null result or any exception leaves the
    /// original key in place.
    /// </summary>
    protected virtual object GetAlternateKey(object keyValue)
    {
      object originalKeyValue = keyValue;
      try
      {
        Debug.Assert(!string.IsNullOrEmpty(this.PrimaryColumnName));
        Type t = typeof(SQLCommandScalar<,>).MakeGenericType(new Type[] { this.PrimaryType, typeof(string) });
        keyValue = MethodCaller.CallMethod(t, "Execute", BindingFlags.Static|BindingFlags.Public, PrimaryColumnName, keyValue);
        if (keyValue == null)
          keyValue = originalKeyValue;
      }
      catch { /* bury any exceptions */ }
      return keyValue;
    }

    protected virtual IList GetForeignKeyReadOnlyList(object keyValue, int pageSize, int pageIndex)
    {
      // The foreign type must expose a public static GetReadOnlyList taking filter, order-by, page
      // size, page index and parameters. Otherwise InvokeMember throws MissingMethodException.
      string databaseKey = Cfg.GetDatabaseKey(_foreignType);

      // Create Query from the Where Clause and Call GetReadOnlyList with 
      // pageSize (e.g. 100) and pageIndex (e.g. 1)
      SQLFilterBuilder filter = GetWhereClause(keyValue, Cfg.GetObjectSpace(databaseKey), true);
      // Orders by "ForeignTypeName.FirstForeignColumn" so paging is stable across calls.
      string orderBy = _foreignType.Name + '.' + this.FirstForeignColumnName;

      Type businessCollection = _foreignType;
      IList values = (IList)businessCollection.InvokeMember("GetReadOnlyList",
        BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy | BindingFlags.InvokeMethod,
        null, null, new object[] { filter.GetFilterString(), orderBy, pageSize, pageIndex, filter.Parameters });
      return values;
    }

    /// <summary>
    /// Counts matching foreign rows inside the caller's transaction, with self-rows excluded.
    /// Unlike DeleteReferences, the key is used as given and is not mapped through GetAlternateKey.
    /// </summary>
    public int GetReferenceCount(object keyValue, TransactionContext context)
    {
      ObjectSpace objectSpace = context.ObjectSpace;
      SQLFilterBuilder sf = GetWhereClause(keyValue, objectSpace, true);

      string filter;      
      Wilson.ORMapper.Internals.Parameter[] parameters = sf.GetTranslatedParameters(this.ForeignType, out filter);
      Wilson.ORMapper.Internals.Commands commands = objectSpace.Context.Mappings.Commands(this.ForeignType);
      string sql = commands.RecordCount(filter);
      object result = context.ExecuteScalar(sql, parameters);
      return Convert.ToInt32(result);
    }

    protected bool IsBypassRequiredReferences
    {
      get
      {
        // The ambient flag is keyed by a string derived from the primary type, so a bypass affects
        // only rules whose primary type matches.
        return AutoLocalContext<bool>.GetCurrent(BypassRequiredReferences.GetBypassTypeString(PrimaryType));
      }
    }

    public virtual void DeleteReferences(object keyValue, TransactionContext trans)
    {
      // The order matters: ignore check, alternate-key mapping, filter building, the
      // required-reference check, then at most one write. That write is a delete if DRT_DELETEREF
      // is set, else a clear, else a nullify.
      if ((Flags & IntegrityRule.DRT_IGNOREREF) != 0)
        return;

      if (!string.IsNullOrEmpty(PrimaryColumnName))
      {
        keyValue = GetAlternateKey(keyValue);
      }

      SQLFilterBuilder sf = GetWhereClause(keyValue, trans.ObjectSpace, true);

      string filter;
      Wilson.ORMapper.Internals.Parameter[] parameters = sf.GetTranslatedParameters(this.ForeignType, out filter);

      // This check runs before any write, so a blocked delete throws with the referencing rows
      // untouched.
      if ((Flags & IntegrityRule.DRT_REQUIRED) != 0 && !IsBypassRequiredReferences)
      {
        // See whether there is such a record
        Wilson.ORMapper.Internals.Commands commands = trans.ObjectSpace.Context.Mappings.Commands(ForeignType);
        string sql = commands.RecordCount(filter);
        int cnt = Convert.ToInt32(trans.ExecuteScalar(sql, parameters));
        if (cnt > 0)
        {
          throw new InvalidOperationException(
            string.Format("Delete not allowed. {0} references to dependent object {1} ('{2}') exist.",
            cnt, ForeignType, ForeignColumnName));
        }
      }

      if ((Flags & IntegrityRule.DRT_DELETEREF) != 0)
      {
        trans.ExecuteDelete(ForeignType, filter, parameters);
      }
      else if ((Flags & IntegrityRule.DRT_CLEARREF) != 0)
      {
        // Clearing sets each foreign key column to its ghost value, which is the old value
        // prefixed with '!' for string columns.
        SQLFilterBuilder ucterms = GetClearClause(keyValue, trans);
        string updateClause;
        Wilson.ORMapper.Internals.Parameter[] updateParams = ucterms.GetTranslatedParameters(this.ForeignType, out updateClause);
        if (updateParams.Length > 0)
        {
          // The filter parameters are translated again with numbering that starts after the update
          // parameters, so the combined list does not reuse a parameter index.
          parameters = sf.GetTranslatedParameters(ForeignType, out filter, updateParams.Length);
          parameters = QueryHelper.CombineParameters(updateParams, parameters);
        }

        trans.ExecuteUpdate(ForeignType, filter, updateClause, parameters);
      }
      else if ((Flags & IntegrityRule.DRT_NULLIFYREF) != 0)
      {
	      // Passes the full ForeignColumnName, so every column of a composite key is set to NULL.
	      trans.ExecuteUpdate(ForeignType, filter, GetNullUpdateClause(ForeignColumnName), parameters);
      }
    }

    public virtual void PurgeReferences(TransactionContext trans)
    {
      string sql = GetPurgeSQL();
      trans.ExecuteCommand(sql);
    }

    /// <summary>
    /// Throws NotSupportedException unless one of the delete, clear or nullify flags is set.
    /// DRT_DELETEREF takes priority when several are set.
    /// </summary>
    public string GetPurgeSQL()
    {
      // delete foreign where clause does not exist in primary table's primary key position)
      string sql = string.Empty;
      bool bDelete = false;
      if ((Flags & IntegrityRule.DRT_DELETEREF) != 0)
      {
        bDelete = true;
      }
      else if ((Flags & IntegrityRule.DRT_CLEARREF) != 0 || (Flags & IntegrityRule.DRT_NULLIFYREF) != 0)
      {
        bDelete = false;
      }
      else
        throw new NotSupportedException();

      string filter = GetOrphanClause();
      if (bDelete)
      {
        sql = string.Concat("DELETE FROM ", ForeignKeyTable, " WHERE ", filter);
      }
      else
      {
        if ((Flags & IntegrityRule.DRT_NULLIFYREF) != 0)
        {
          // Only the first foreign column is set to NULL here, unlike DeleteReferences, which
          // nulls every column.
          sql = string.Format("UPDATE {0} SET {1} = {2} WHERE {3}", ForeignKeyTable, FirstForeignColumnName,
            "NULL", filter);
        }
        else if ((Flags & IntegrityRule.DRT_CLEARREF) != 0)
        {
          Wilson.ORMapper.CustomProvider provider = DatabaseHelper.GetProvider(Cfg.GetDatabaseKey(PrimaryType));
          // Prefixes the existing value with '!' using the provider's concatenation operator. With
          // "+" this gives "SET Col = '!' + Col".
          sql = string.Format("UPDATE {0} SET {1} = '!' {3} {1}  WHERE {2}", ForeignKeyTable, FirstForeignColumnName,
            filter, provider.ConcatenationOperator);
        }
      }
      return sql;
    }

    /// <summary>
    /// The placeholders are {0} foreign table, {1} primary table, {2} primary display column, {3}
    /// first foreign column and {4} the LIKE wildcard. Rows count as orphans only if their key is
    /// non-null, not a sentinel and has no matching primary row.
    /// </summary>
    public string GetOrphanClause()
    {
      // cretieria:
      // 1. Non-Null Foreign Key
      // 2. Rowcount=0 from Primary Table for Foreign Key
      // 3. SpecialKey exclusion for any String

      string primaryTable = null;
      string foreignTable = null;
      string displayKey = null;
      string foreignKey = null;

        foreignTable = ForeignKeyTable;
        primaryTable = PrimaryKeyTable;

      displayKey = DisplayPrimaryColumn;
      foreignKey = FirstForeignColumnName;

      string filter = "{0}.{3} IS NOT NULL ";

      PropertyInfo propertyInfo =
        ForeignType.GetProperty(foreignKey,
        BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);
      Type columnType = GetPrimaryKeyColumnType();
      // String keys skip the '*DELETED*' literal and any value starting with '!', which is the
      // prefix GetKeyGhostValue and the clear purge write. As a result, already-cleared rows are
      // not purged again.
      if (columnType == typeof(string))
      {
        filter += "AND NOT ({0}.{3} = '*DELETED*' OR {0}.{3} LIKE '!{4}') ";
      }
      else
      {
        // Non-string keys treat a single space (for char references) or zero as "no reference".
        if ((Flags & IntegrityRule.DRT_REFISCHAR) != 0)
        {
          // special case: char type reference (empty space value)
          filter += "AND NOT ({0}.{3} = ' ') ";
        }
        else
          filter += "AND NOT ({0}.{3} = 0) ";
      }
      if (!string.IsNullOrEmpty(Condition))
        filter += " AND (" + Condition + ")";
      Wilson.ORMapper.Provider provider = DatabaseHelper.GetProvider().Provider;
      // Oracle and ODBC get the table alias without the AS keyword.
      if (provider != Wilson.ORMapper.Provider.Oracle && provider != Wilson.ORMapper.Provider.Odbc)
      {
        filter += "AND NOT EXISTS (SELECT * FROM {1} AS TABLE2 WHERE TABLE2.{2} = {0}.{3})";
      }
      else
      {
        filter += "AND NOT EXISTS (SELECT * FROM {1} TABLE2 WHERE TABLE2.{2} = {0}.{3})";
      }
      filter = string.Format(filter, foreignTable, primaryTable, displayKey, foreignKey,
        DatabaseHelper.LikeCharacter);
      return filter;
    }

    /// <summary>
    /// For a composite field list with an array key, field i is paired with element i and the pairs
    /// are joined by the separator. For example, "A;B" with {1, 2} and " AND " gives A=1 AND B=2. A
    /// composite list with a scalar key uses only the first field.
    /// </summary>
    private static SQLFilterBuilder GetClause(Commands commands, object keyValue, string fieldList, string separator)
    {
      SQLFilterBuilder sf = new SQLFilterBuilder();
      if (fieldList.IndexOf(';') > 0)
      {
        string[] fields = fieldList.Split(';');
        if (keyValue.GetType().IsArray)
        {
          for (int i = 0; i < fields.Length; i++)
          {
            if (i > 0)
              sf.Append(separator);
            sf.AppendField(commands.GetDelimited(commands.TableName, fields[i]), ((object[])keyValue)[i]);
          }
        }
        else
        {
          sf.AppendField(commands.GetDelimited(commands.TableName, fields[0]), keyValue);
        }
      }
      else
      {
        sf.AppendField(commands.GetDelimited(commands.TableName, fieldList), GetIndexZeroOrValue(keyValue));
      }
      return sf;
    }

    /// <summary>
    /// An array key is assumed to be object[]. Its first element stands for the whole key in
    /// single-column filters.
    /// </summary>
    private static object GetIndexZeroOrValue(object keyValue)
    {
      return keyValue.GetType().IsArray ? ((object[])keyValue)[0] : keyValue;
    }

    /// <summary>
    /// "A;B" gives "A = NULL, B = NULL". Column names are used as given, without delimiting.
    /// </summary>
    private static string GetNullUpdateClause(string fieldList)
    {
      // Build Null Update Clause
      StringBuilder sb = new StringBuilder();
      if (fieldList.IndexOf(';') > 0)
      {
        string[] fields = fieldList.Split(';');
        for (int i = 0; i < fields.Length; i++)
        {
          if (i > 0)
            sb.Append(", ");
          sb.AppendFormat("{0} = NULL", fields[i]);
        }
      }
      else
      {
        sb.AppendFormat("{0} = NULL", fieldList);
      }
      return sb.ToString();
    }

    /// <summary>
    /// Reuses GetClause with a ", " separator, so the same field/value pairs form a SET list
    /// instead of a filter.
    /// </summary>
    internal SQLFilterBuilder GetUpdateClause(object keyValue, TransactionContext trans)
    {
      Commands commands = trans.ObjectSpace.Context.Mappings.Commands(this.ForeignType);
      return GetClause(commands, keyValue, ForeignColumnName, ", ");
    }

    private SQLFilterBuilder GetClearClause(object keyValue, TransactionContext trans)
    {
      // For composite keys, each value gets its own ghost, matched by position to the columns
      // split from ForeignColumnName.
      if (!keyValue.GetType().IsArray)
      {
        return this.GetUpdateClause(GetKeyGhostValue(this.ForeignColumnName, keyValue), trans);
      }
      else
      {
        string[] columnNames = ForeignColumnName.Split(';');
        object[] values = (object[])keyValue;
        object[] gValues = new object[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
          gValues[i] = GetKeyGhostValue(columnNames[i], values[i]);
        }
        return this.GetUpdateClause(gValues, trans);
      }
    }

    /// <summary>
    /// Returns a format string whose {0} the caller fills. For example, "Orders.CustId = {0} AND
    /// (cond)".
    /// </summary>
    public string GetChildListClause(string foreignColumnName)
    {
      string clause = ForeignKeyTable + "." + foreignColumnName + " = {0}";
      if (!string.IsNullOrEmpty(Condition))
      {
        clause += " AND (" + Condition + ")";
      }
      return clause;
    }

    /// <summary>
    /// Backing field for GetWhereClause. Its arguments are the key value, the object space and
    /// whether to exclude the row's own key.
    /// </summary>
    Func<object, ObjectSpace, bool, SQLFilterBuilder> _getWhereClauseProvider;

    public Func<object, ObjectSpace, bool, SQLFilterBuilder> GetWhereClause
    {
      get { return _getWhereClauseProvider; }
      set { _getWhereClauseProvider = value; }
    }

    /// <summary>
    /// Get a filter builder that would filter records of the child table
    /// based on the value of the parent's primary key.
    /// </summary>
    /// <param name="primaryKeyValue"></param>
    /// <param name="bExcludeSelf">true to exclude the record of the child with the primary key value</param>
    /// <returns></returns>
    private SQLFilterBuilder GetWhereClauseDefaultProvider(object primaryKeyValue, ObjectSpace objectSpace, bool bExcludeSelf)
    {
      // Mappings come from the given object space, so column delimiting follows that space's
      // provider.
      Commands commands = objectSpace.Context.Mappings.Commands(this.ForeignType);
      SQLFilterBuilder clause = new SQLFilterBuilder();
      object key;
      // With DRT_REFISCHAR the key is compared as text. For example, 42 becomes "42".
      if ((_flags & IntegrityRule.DRT_REFISCHAR) == IntegrityRule.DRT_REFISCHAR)
        key = GetIndexZeroOrValue(primaryKeyValue).ToString();
      else
        key = GetIndexZeroOrValue(primaryKeyValue);
      // The full array is passed only when the rule is composite and the key is an array.
      // Otherwise the scalar or first element is used.
      clause.Append(GetClause(commands,
        (_flags & IntegrityRule.DRT_COMPOSITEKEY) != 0 && primaryKeyValue.GetType().IsArray ? primaryKeyValue : key,
        ForeignColumnName, " AND "));

      // For self-referencing tables, this stops a row from matching itself. The "{{0}}" escape
      // leaves a literal {0} for AppendFormat to bind to the key, compared against the entity's
      // first key field.
      if (bExcludeSelf && this.PrimaryType == this.ForeignType)
      {
        EntityMap em = Csla.WORMapper.DataHelper.Global.GetEntityMap(this.PrimaryType, objectSpace);
        clause.AppendFormat(
          string.Format(
              " AND {0} <> {{0}}",
            ((AttributeMap)em.KeyFields[0]).Field),
          key);
      }
      // Parentheses keep an OR inside the condition from escaping the AND chain.
      if (!string.IsNullOrEmpty(this.Condition))
      {
        clause.Append(" AND (" + this.Condition);
        clause.Append(')');
      }
      return clause;
    }

    [Obsolete("This is not used")]
    internal string GetFirstForeignColumnParameterizedWhereClause()
    {
      return FirstForeignColumnName + " = {0}";
    }

    /// <summary>
    /// String columns get '!' plus the value, cut so the result fits ColumnSize. With ColumnSize
    /// 10, "ABCDEFGHIJ" becomes "!ABCDEFGHI", and a 9-character value keeps all 9. Non-string
    /// values are returned unchanged.
    /// </summary>
    private object GetKeyGhostValue(string columnName, object keyValue)
    {
      DataColumnInfo colInfo = DatabaseHelper.GetColumnInfo(this.ForeignType, columnName);
      if (colInfo.IsString)
      {
        string val = keyValue.ToString();
        string ghost = string.Concat('!', val.Length < colInfo.ColumnSize ? val : val.Substring(0, colInfo.ColumnSize - 1));
        return ghost;
      }
      else
        return keyValue;
    }

    public void SetCondition(string newCondition)
    {
      this.Condition = newCondition;
    }

    /// <summary>
    /// Points every row that matched the old key at the new key. Self-rows are included
    /// (bExcludeSelf is false), and no alternate-key mapping is applied.
    /// </summary>
    public virtual void RenameReferences(object prevKeyValue, object KeyValue, TransactionContext trans)
    {
      if ((Flags & IntegrityRule.DRT_IGNOREREF) != 0)
        return;

      SQLFilterBuilder ucterms = GetUpdateClause(KeyValue, trans);
      string updateClause;
      Wilson.ORMapper.Internals.Parameter[] updateParams = ucterms.GetTranslatedParameters(this.ForeignType, out updateClause);

      // The filter parameters are numbered after the update parameters so both sets can be
      // combined into one list.
      SQLFilterBuilder sf = GetWhereClause(prevKeyValue, trans.ObjectSpace, false);
      string filter;
      Wilson.ORMapper.Internals.Parameter[] parameters = sf.GetTranslatedParameters(this.ForeignType, out filter, updateParams.Length);
      parameters = QueryHelper.CombineParameters(updateParams, parameters);

      Debug.Assert(!GetUpdateClause(KeyValue, trans).ToString().Contains("!Csla"));
      trans.ExecuteUpdate(ForeignType, filter, updateClause, parameters);
    }

    /// <summary>
    /// Without DRT_CHECKFORSAMERECORD this is a plain update from the old key to the new one.
    /// </summary>
    public virtual void MergeReferences(object prevKeyValue, object KeyValue, TransactionContext trans)
    {
      if ((Flags & IntegrityRule.DRT_IGNOREREF) != 0)
        return;

	    // The check whether a row already exists is only done if the DRT_CHECKFORSAMERECORD
	    // flag is set...IF it is NOT set then the code does not leave unmerged rows in the table
      
	    // If a row already exists in the source table, the merge of the new row data
	    // into the table will fail on the key.  Thus, the first step us to check to
	    // see whether the same row exists in the source table.  If so, only delete
	    // the new row.  If not, go ahead and merge the row in the new data table
      SQLFilterBuilder sf = GetWhereClause(prevKeyValue, trans.ObjectSpace, false);
      if ((Flags & IntegrityRule.DRT_CHECKFORSAMERECORD) != 0)
      {
        Commands commands = trans.ObjectSpace.Context.Mappings.Commands(this.ForeignType);
        // Rows whose new-key counterpart already exists in the foreign table are excluded from the
        // update, so they cannot collide on the key.
        sf.Append(string.Format(" AND NOT EXISTS (SELECT * FROM {0} t2 WHERE t2.{1} = ", this.ForeignKeyTable, this.ForeignColumnName));

        sf.AppendFormat("{0}", KeyValue);  
      
        // Now, check any additional fields that are used to identify a record in the ForeignKeyTable
        string[] columns = GetMergeExcludeColumns();
        // The extra identifying columns compare the outer row with t2. The foreign column itself
        // is skipped because the NOT EXISTS already compares it.
        if (columns != null && columns.GetLength(0) > 0)
        {
          foreach (string col in columns)
          {
            if (!string.Equals(ForeignColumnName, col, StringComparison.OrdinalIgnoreCase))
            {
              sf.Append(string.Format(" AND {0}.{1} = {2}", commands.GetDelimited(this.ForeignKeyTable), commands.GetDelimited(col), commands.GetDelimited("t2", col)));
            }
          }
        }
        sf.Append(')');
      }

      SQLFilterBuilder ucterms = GetUpdateClause(KeyValue, trans);
      string updateClause;
      Wilson.ORMapper.Internals.Parameter[] updateParams = ucterms.GetTranslatedParameters(this.ForeignType, out updateClause);
      Debug.Assert(!updateClause.Contains("!Csla"));

      string filter;
      Wilson.ORMapper.Internals.Parameter[] parameters = sf.GetTranslatedParameters(this.ForeignType, out filter, updateParams.Length);
      parameters = QueryHelper.CombineParameters(updateParams, parameters);

      trans.ExecuteUpdate(ForeignType, filter, updateClause, parameters);

      // Rows skipped by the NOT EXISTS still carry the old key. A fresh filter is built, because
      // sf was extended above, and those rows are deleted.
      if ((Flags & IntegrityRule.DRT_CHECKFORSAMERECORD) != 0)
      {
        // Now we delete any left over old rows 
        sf = GetWhereClause(prevKeyValue, trans.ObjectSpace, false);
        parameters = sf.GetTranslatedParameters(this.ForeignType, out filter);
        trans.ExecuteDelete(this.ForeignType, filter, parameters);
      }
    }

    /// <summary>
    /// An explicit MergeExcludeColumns list wins. Otherwise the foreign type's primary keys are
    /// used, but a single key gives null, because it is taken to be the foreign column itself.
    /// </summary>
    private string[] GetMergeExcludeColumns()
    {
      string[] columns = null;

      // The user has provided us a list of columns to use to exclusively identify records
      if (!string.IsNullOrEmpty(MergeExcludeColumns))
      {
        columns = MergeExcludeColumns.Split(';');
      }
      // Otherwise we assume that the primary key IS the column we're merging
      else
      {
        columns = Csla.WORMapper.DataHelper.Global.GetPrimaryKeys(ForeignType);
        // If the primary key is single, assume it is the foreign key
        // If this is the assumption, return null
        if (columns.GetLength(0) <= 1)
          columns = null;
      }
      return columns;
    }

    /// <summary>
    /// -1 means the setting has not been read yet. A missing, unparsable or negative setting gives
    /// 30 seconds, while "0" stays 0 and turns caching off.
    /// </summary>
    static int _keyCacheDuration = -1;
    internal static int KeyCacheDuration
    {
      get
      {
        if (_keyCacheDuration == -1)
        {
          string s = ConfigurationManager.AppSettings["KeyCacheDuration"];
          if (string.IsNullOrEmpty(s) || !int.TryParse(s, out _keyCacheDuration) || _keyCacheDuration < 0)
            _keyCacheDuration = 30; // seconds
        }
        return _keyCacheDuration;
      }
    }

    /// <summary>
    /// Created on first use with room for 50 keys. With a duration of 0, KeyCache throws, and
    /// PrimaryKeyExists never touches it.
    /// </summary>
    static PrimaryKeyCache _keyCache;
    internal static PrimaryKeyCache KeyCache
    {
      get
      {
        if (_keyCache == null)
        {
          int cacheDuration = KeyCacheDuration;
          if (cacheDuration <= 0)
            throw new System.InvalidOperationException("Key cache has been disabled");
          _keyCache = new PrimaryKeyCache
          {
            Capacity = 50,
            CacheDuration = KeyCacheDuration
          };
        }
        return _keyCache;
      }
    }

    internal static bool PrimaryKeyExists(Type tableType, string primaryKeyColumn, object foreignValue,
      out object actualValue)
    {
      string databaseKey = Cfg.GetDatabaseKey(tableType);
      return PrimaryKeyExists(databaseKey, tableType.Name, primaryKeyColumn, foreignValue, out actualValue);
    }

    /// <summary>
    /// Only hits are cached, so a missing key is looked up in the database every time.
    /// </summary>
    internal static bool PrimaryKeyExists(string databaseKey, string tableName, string primaryKeyColumn,
      object foreignValue, out object actualValue)
    {

      CachedPrimaryKey cachedKey;
      if (KeyCacheDuration > 0)
      {
        cachedKey = KeyCache.GetCachedKey(tableName, foreignValue);
        if (cachedKey != null)
        {
          actualValue = cachedKey.KeyValue;
          return true;
        }
      }

      // String keys select the column itself, so actualValue returns the value as stored. An empty
      // or null result counts as not found.
      if (foreignValue is string)
      {
        string sql = string.Format("SELECT {0} FROM {1} WHERE {2}={{0}}", primaryKeyColumn, tableName, primaryKeyColumn);
        string actual = SQLCommandScalarStringParams.ExecuteEx(databaseKey, sql, foreignValue); 
        actualValue = actual;

        bool exists = !string.IsNullOrEmpty(actual);
        if (exists && KeyCacheDuration > 0)
          KeyCache.CachePrimaryKey(tableName, actualValue);
        return exists;
      }
      else
      {
        // Non-string keys run a COUNT through DataPortal, and a found key is reported back
        // unchanged as actualValue.
        string sql = string.Format("SELECT COUNT(*) FROM {0} WHERE {1} = {{0}}", tableName, primaryKeyColumn);

        var exec = new SQLCommandScalarParamsEx<int>(sql, databaseKey, foreignValue);
        exec = DataPortal.Execute<SQLCommandScalarParamsEx<int>>(exec);

        int result = exec._result.GetValueOrDefault(0);
        if (result > 0)
          actualValue = foreignValue;
        else
          actualValue = null;

        if (result > 0 && KeyCacheDuration > 0)
          KeyCache.CachePrimaryKey(tableName, actualValue);
        return result > 0;
      }
    }

    /// <summary>
    /// Determines whether the specified key exists or not
    /// </summary>
    /// <param name="foreignValue"></param>
    /// <param name="actualValue"></param>
    /// <returns></returns>
    protected internal virtual bool PrimaryKeyExists(IForeignKeyRules source, object foreignValue, 
      out object actualValue)
    {
      // The database key comes from the primary type when it is an ITableMappedClass, and
      // otherwise from the source object's type.
      Type tableType = typeof(ITableMappedClass).IsAssignableFrom(PrimaryType) ?
        PrimaryType : source.GetType();

      return PrimaryKeyExists(Cfg.GetDatabaseKey(tableType), 
        this.PrimaryKeyTable, this.DisplayPrimaryColumn, foreignValue, out actualValue);
    }

    public virtual object GetPropertyValue(IForeignKeyRules source, string property)
    {
      // With DRT_RESOLVENAME, the property argument is replaced by the property mapped to the
      // first foreign column.
      if ((Flags & IntegrityRule.DRT_RESOLVENAME) != 0)
        property = DatabaseHelper.ResolveProperty(ForeignKeyTable, FirstForeignColumnName);
      return ReflectHelper.GetPropertyValue(source, property);
    }

    /// <summary>
    /// Acts only on non-empty string values that are not already all upper case. It reads the
    /// stored primary value and writes it back if it differs; for example, "abc" becomes "ABC" when
    /// the lookup returns "ABC".
    /// </summary>
    internal void CheckForeignKeyCase(object source, string foreignKey)
    {
      if (!string.IsNullOrEmpty(foreignKey))
      {
        object propertyValue = ReflectHelper.GetPropertyValue(source, foreignKey);
        if (propertyValue is string)
        {
          string current = (string)propertyValue;
          if (!string.IsNullOrEmpty(current) && !current.Equals(current.ToUpperInvariant()))
          {
            string sql = string.Format("SELECT {0} FROM {1} WHERE {2}={{0}}", this.DisplayPrimaryColumn,
              this.PrimaryKeyTable, this.DisplayPrimaryColumn);
            string actualValue = SQLCommandScalarStringParams.Execute(sql, current);
            if (!string.IsNullOrEmpty(actualValue) && !string.Equals(actualValue, current))
            {
              ReflectHelper.SetPropertyValue(source, foreignKey, actualValue);
            }
          }
        }
      }
    }

    #region IComparable Members

    /// <summary>
    /// Sorts by primary table, then foreign table, then foreign column, all case-insensitive. Any
    /// object that is not a ReferentialIntegrityRule throws InvalidCastException.
    /// </summary>
    int IComparable.CompareTo(object obj)
    {
      ReferentialIntegrityRule dr = (ReferentialIntegrityRule)obj;
      int rc = string.Compare(PrimaryKeyTable, dr.PrimaryKeyTable, StringComparison.OrdinalIgnoreCase);
      if (rc == 0)
      {
        rc = string.Compare(ForeignKeyTable, dr.ForeignKeyTable, StringComparison.OrdinalIgnoreCase);
        if (rc == 0)
        {
          rc = string.Compare(this._foreignColumnName, dr._foreignColumnName, StringComparison.OrdinalIgnoreCase);
        }
      }
      return rc;
    }

    #endregion

    /// <summary>
    /// For example, "REF:Orders.CustId-&gt;Customers.Code". The last part is empty when no
    /// PrimaryColumnName is set.
    /// </summary>
    public override string ToString()
    {
      return string.Format("REF:{0}.{1}->{2}.{3}", ForeignKeyTable, ForeignColumnName,
        PrimaryKeyTable, PrimaryColumnName);
    }

  }
}
