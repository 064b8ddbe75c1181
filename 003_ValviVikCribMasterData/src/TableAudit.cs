/*
 * Stores which tables are audited and at what level, and rebuilds the in-memory audit rules for
 * one database key. LoadAuditRules clears that key's rules, adds a rule for each audited table,
 * excludes audit-stamp columns from concurrency checks, then adds per-field rules from
 * TableAuditField. For the Base category it adds referential rules that tie audited tables to
 * TableAuditHistory's KeyValue column. The rebuild is skipped for unknown keys, other schemas and
 * Access providers, but the OnAuditRulesLoaded event is raised either way. The class names
 * LoadAuditRules in its DatabaseReset attribute, and it exposes the table's field rows as a
 * related child list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Wilson.ORMapper;
using Wilson.ORMapper.Internals;
using Csla.WORMapper;
using Csla.Validation;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Util;


namespace ValviVik.CribMaster.Data
  {
////////////////////////////////////////////////////////////////////////////////
//      Class - TableAudit
////////////////////////////////////////////////////////////////////////////////


[Serializable]
[DataObject(true)]
[DatabaseReset("LoadAuditRules", "")]
public class TableAudit : PersistBase<TableAudit>, IObjectHelper, IComparable<TableAudit>
  {
    
    /// <summary>
    /// Static event raised at the end of every LoadAuditRules call, whether or not rules were
    /// loaded; handlers get a null sender.
    /// </summary>
    public static event EventHandler OnAuditRulesLoaded;

    /// <summary>
    /// Used only by UniqueNameExists, so that the name check can target a database other than this
    /// object's own.
    /// </summary>
    private string _overrideDatabaseKey;
    private string _tableName;
    /// <summary>
    /// Nullable in storage, but LoadAuditRules reads .Value, so an audited table row with no type
    /// throws there.
    /// </summary>
    private Byte? _tableAuditType;
    private Int32? _tableAuditSchemaID;

    public static void LoadAuditRules(string databaseKey)
      {
      // Assigned inside the condition below; short-circuit evaluation means it is set whenever the
      // branch body runs.
      SchemaCategory category;

      // The key must be a defined SchemaCategory member name, matched case-sensitively, and in the
      // same schema as Base; otherwise no rules are touched.
      if ( Enum.IsDefined(typeof(SchemaCategory), databaseKey) && DatabaseSettingsInitializer.InSameSchema(category = (SchemaCategory)Enum.Parse(typeof(SchemaCategory), databaseKey), SchemaCategory.Base) )
        {
        // Clearing first makes a reload replace this key's rules instead of adding to them.
        AuditRules.Clear(databaseKey);
        // The limit defaults to 255 when column info for TableAuditHistory.PreviousValue cannot be
        // found; otherwise that column's size is used and copied into each table rule.
        Int32 maxAuditLength = 255;
        DataColumnInfo colInfo = DatabaseHelper.GetColumnInfo(typeof(TableAuditHistory), "PreviousValue");
        if (colInfo != null) maxAuditLength = colInfo.ColumnSize;

        // For an Access provider the rules stay cleared and nothing is loaded.
        if (DatabaseHelper.GetProvider(databaseKey).Provider != Wilson.ORMapper.Provider.Access)
          {
          // This same list is later merged against the sorted history rules, and the merge
          // compares the two lists by table name.
          IList<TableAudit> tableAuditList = GetAll("TABLENAME");

          Type type;

          foreach (TableAudit tableAudit in tableAuditList)
            {
            type = DataHelper.Global.GetEntityType(tableAudit.TableName);
            // Runs the entity type's static constructor, if it has not run yet, before its
            // database key and mappings are read.
            RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            // Tables whose entity type maps to a different database key are skipped.
            if ( !String.Equals(databaseKey, Cfg.GetDatabaseKey(type)) )
              continue;

            AuditTableRules table = AuditRules.AddRule(type, (DataAuditType)tableAudit.TableAuditType.Value);
            table.MaxAuditLength = maxAuditLength;

            EntityMap classMap = Cfg.GetObjectSpace(databaseKey).Context.Mappings[type];
            // Fields ending in _AddDate, _UpdateDate, _AddUID or _UpdateUID are set to
            // ConcurrencyType.Ignore, so those audit-stamp columns are left out of optimistic
            // concurrency checks.
            foreach ( FieldMap fieldMap in classMap.Fields )
              {
              if ( fieldMap.Field.EndsWith("_AddDate") || fieldMap.Field.EndsWith("_UpdateDate") || fieldMap.Field.EndsWith("_AddUID") || fieldMap.Field.EndsWith("_UpdateUID") )
                fieldMap.ConcurrencyType = Wilson.ORMapper.ConcurrencyType.Ignore;
              }
            }

          // Field rules are added only after all table rules, and they are filtered by database
          // key in the same way.
          IList<TableAuditField> fieldList = TableAuditField.GetAll();
          foreach ( TableAuditField tableAuditField in fieldList )
            {
            type = DataHelper.Global.GetEntityType(tableAuditField.TableName);
            if ( !String.Equals(databaseKey, Cfg.GetDatabaseKey(type)) )
              continue;
            AuditRules.AddRule(type, tableAuditField.FieldName, (DataAuditType)tableAuditField.FieldAuditType.Value);
            }
          

          // Other categories in the same schema load table and field rules but no referential
          // rules.
          if ( category == SchemaCategory.Base )
            LoadAuditRefIntRules(tableAuditList);
          }
        }

      if ( OnAuditRulesLoaded != null )
        {
        OnAuditRulesLoaded(null, EventArgs.Empty);
        }
      }



    internal static void LoadAuditRefIntRules(IList<TableAudit> tables)
      {
      // The rules are sorted so the merge can walk them in step with the table list.
      List<ReferentialIntegrityRule> rules = Csla.WORMapper.Util.ReferentialIntegrityRules.GetForeignKeyRules(typeof(TableAuditHistory));
      rules.Sort();

      RefIntRulesAdder.AddRules(tables, rules);
      }

    /// <summary>
    /// Merges audited tables (left) with TableAuditHistory's foreign-key rules (right). A table
    /// that already has a matching KeyValue rule is passed over. A table without one gets a new
    /// ignore-reference rule, if it shares TableAuditHistory's schema.
    /// </summary>
    private class RefIntRulesAdder : ListMergeEngine<TableAudit, ReferentialIntegrityRule>
      {
      private RefIntRulesAdder(IEnumerable<TableAudit> tableList,
                               IEnumerable<ReferentialIntegrityRule> ruleList)
        {
        _tableList = tableList;
        _ruleList = ruleList;
        }

      public static void AddRules(IList<TableAudit> tableList, IList<ReferentialIntegrityRule> ruleList)
        {
        RefIntRulesAdder adder = new RefIntRulesAdder(tableList, ruleList);
        adder.DoMerge();

        // Runs after the merge, with the same table list.
        EMPLOYEE.AddAuditReferentialIntegrityRules(tableList);
        }


      IEnumerable<TableAudit> _tableList;
      IEnumerable<ReferentialIntegrityRule> _ruleList;

      protected override int Compare(TableAudit leftItem, ReferentialIntegrityRule rightItem)
        {
        // Compares table names case-insensitively; "Item" against a rule on "ITEM" for KeyValue
        // gives 0, but a rule on the same table for another column gives 1, so it never counts as
        // a match.
        int comp = String.Compare(leftItem.TableName, rightItem.PrimaryKeyTable, true);
        if (comp == 0 && rightItem.ForeignColumnName != "KeyValue")
          comp = 1;

        return comp;
        }

      protected override IEnumerable<TableAudit> GetLeftList()
        {
        return _tableList;
        }

      protected override IEnumerable<ReferentialIntegrityRule> GetRightList()
        {
        return _ruleList;
        }

      protected override AdvanceFlag MatchedItem(TableAudit leftItem, ReferentialIntegrityRule rightItem)
        {
        // An existing KeyValue rule covers this table, so nothing is added and both lists move on.
        return AdvanceFlag.left | AdvanceFlag.right;
        }

      protected override AdvanceFlag UnmatchedLeftItem(TableAudit leftItem)
        {
        // For table "Item" the new rule filters history rows with TABLENAME='ITEM'.
        if (DatabaseSettingsInitializer.InSameSchema(leftItem.TableName, "TableAuditHistory"))
          {
          Type table = DataHelper.Global.GetEntityType(leftItem.TableName);
          Csla.WORMapper.Util.ReferentialIntegrityRules.GetManager(table, true)
            .AddRule(table, typeof(TableAuditHistory), "KeyValue", IntegrityRule.DRT_IGNOREREF, String.Format("TABLENAME='{0}'", leftItem.TableName.ToUpperInvariant()) );
          }

        // Only the table list advances, so the same rule is compared with the next table.
        return AdvanceFlag.left; 
        }
      }




    [DataObjectField(true, false)]
    [ReadOnly(true)]
    public  string TableName
            {
              get  { return _tableName; }
        internal set
          {
          if (_tableName != value)
            {
            OnPropertyChanging("TableName", _tableName, "_tableName");
            _tableName= value;
            OnPropertyChanged("TableName");
            }
          }
            }
    [ReadOnly(true)]
    public  Nullable<Byte> TableAuditType
            {
              get  { return _tableAuditType; }
        internal set
          {
          if (_tableAuditType != value)
            {
            OnPropertyChanging("TableAuditType", _tableAuditType, "_tableAuditType");
            _tableAuditType= value;
            OnPropertyChanged("TableAuditType");
            }
          }
            }
    [ReadOnly(true)]
    public  Nullable<Int32> TableAuditSchemaID
            {
              get  { return _tableAuditSchemaID; }
        internal set
          {
          if (_tableAuditSchemaID != value)
            {
            OnPropertyChanging("TableAuditSchemaID", _tableAuditSchemaID, "_tableAuditSchemaID");
            _tableAuditSchemaID= value;
            OnPropertyChanged("TableAuditSchemaID");
            }
          }
            }

    #region Constructor

      protected TableAudit()
        {
        }
    #endregion

		#region Unique Name Exists Override

    public string OverrideDatabaseKey
      {
      // A null or empty override falls back to the object's own DatabaseKey.
      get { return String.IsNullOrEmpty(_overrideDatabaseKey) ? DatabaseKey : _overrideDatabaseKey; }
      set { _overrideDatabaseKey = value; }
      }

    protected override bool UniqueNameExists(ExistsCommand command, object propertyValue)
    {
      return command.ExecuteForType(typeof(TableAudit), OverrideDatabaseKey, propertyValue);
    }

    #endregion

    #region Database Integrity Rules

    static void AddClassReferentialIntegrityRules()
      {
      IMPLEMENT_RELATEDTABLEEX("TableAuditField", "TableName", IntegrityRule.DRT_DELETEREF);
      }

    protected override void AddReferentialIntegrityRules()
      {
      AddClassReferentialIntegrityRules();
      }
    #endregion
    #region Identity Support

      public override object GetPrimaryKeyValue() { return _tableName; }
      protected override string GetPrimaryKeyMember() { return "_tableName";}

    #endregion


    #region IObjectHelper Members

    // Member variables get persisted by the O/R mapper engine using
    // the Persist (custom serialization) background process.
    // As such, they should be accessed through a common, generic interface.

    object IObjectHelper.this[string memberName]
        {
            get
                {
                switch (memberName) 
                    {
                    case "_tableName":
                        return _tableName;
                    case "_tableAuditType":
                        return _tableAuditType;
                    case "_tableAuditSchemaID":
                        return _tableAuditSchemaID;
                    default: 
                        throw new Exception(
                            string.Format("Mapping: IObjectHelper Get is missing member case {0}", 
                                          memberName ));
                    }
            }
            set
            {
                // During loading a null value is skipped; the nullable fields are then left null
                // anyway.
                if (value == null && IsLoading) return;
                
                switch (memberName) 
                    {
                    case "_tableName":
                        _tableName = (String)value;
                        break;
                    case "_tableAuditType":
                        _tableAuditType = (Nullable<Byte>)value;
                        break;
                    case "_tableAuditSchemaID":
                        _tableAuditSchemaID = (Nullable<Int32>)value;
                        break;
                    default: 
                        throw new Exception(
                            string.Format("Mapping: IObjectHelper Set is missing member case {0}", 
                                          memberName ));
                    }
            }
        }
		#endregion

    /// <summary>
    /// Read-only child list of this table's TableAuditField rows, fetched through
    /// GetRelatedChildList.
    /// </summary>
    private static Csla.PropertyInfo<WORMapperBusinessListBase<TableAuditField>> FieldCollectionProperty = RegisterProperty(new Csla.PropertyInfo<WORMapperBusinessListBase<TableAuditField>>("FieldCollection"));
    [Browsable(false)]
    [ReadOnly(true)]
    public WORMapperBusinessListBase<TableAuditField> FieldCollection
      {
      get
        {
        return GetRelatedChildList<TableAuditField>(FieldCollectionProperty);
        }
      }

    #region IComparable Members
      public int CompareTo(TableAudit other)
        {
        // Orders by table name with a culture-sensitive comparison; a null name sorts first.
        return String.Compare(_tableName, other._tableName);
        }
    #endregion
  }


}
