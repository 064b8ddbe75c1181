/*
 * Loads the rows of a database table named at runtime into a bindable list of CustomTableData
 * items, and saves items one at a time. The nested Criteria builds the SELECT statement.
 * DataPortal_Fetch stores that criteria, runs the query and hands the reader to Add, which turns
 * each row into an item using the same criteria. New items share the list's criteria, and
 * ITypedList gives data binding the item properties taken from a sample item.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Data;
using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;

#endregion

namespace ValviVik.CribMaster.Data.Custom
{
[Serializable]
public class CustomTableEditableRootList : EditableRootListBase<CustomTableData>, ICustomTableDataCriteria, ITypedList
{
    [Serializable]
    public class Criteria : CustomTableData.Criteria
    {
        string es;
        public Criteria(string tableName, string keyName, string DescriptionFieldName) 
        {
            this.TableName = tableName;
            this.KeyName = keyName;
            this.ColumnName = DescriptionFieldName;
        }
        public string Condition
        {
            get 
            {
                return this.es;
            }
            set
            {
                this.es = value;
            }
        }
        public virtual string GetSelectSQL()
        {

            string sql;
            if (this.IsAnonymous != true)
            {
                GetCustomFieldSelect();
                // CustomFieldSelect is placed right after the column name with no separator added
                // here. With key ID, column Name, table T and extra text ", X", the result is
                // SELECT ID, Name, X FROM T.
                sql =  string.Format("SELECT {0}, {1}{3} FROM {2}", this.KeyName, this.ColumnName, this.TableName, this.CustomFieldSelect);

            }
            else
                sql = string.Format("SELECT * FROM {0}", this.TableName);

            // A null or empty Condition leaves the query unfiltered; otherwise its text is
            // appended verbatim as the WHERE clause.
            if ((string.IsNullOrEmpty(this.Condition)))
                return sql;
            else
                return sql + " WHERE " + this.Condition;
        }

    }
    public Criteria RowCriteria
    {
        get { return this._criteria; }
        protected set { this._criteria = value; }
    }
    private Criteria _criteria;

    private CustomTableEditableRootList()
    {
        this.AllowNew = true;
    }
    #region Data Access

    protected override void DataPortal_Fetch(object criteria)
    {
        if (criteria is Criteria)
        {
            Criteria sc = ((Criteria)criteria);
            // The criteria must be stored before Add runs, because Add reads its IsAnonymous flag.
            // Any other criteria type leaves the list empty.
            this._criteria = sc;
            TransactionContext ctx = TransactionContext.GetTransactionContext(SchemaCategory.Base.ToString());
            using (IDataReader reader = ctx.GetDataReader(sc.GetSelectSQL()))
            {
                this.Add(reader);
            }
            // A SELECT * result is made read-only: no edits, new rows or removals.
            if(sc.IsAnonymous)
            {
                this.AllowEdit = false;
                this.AllowNew = false;
                this.AllowRemove = false;
            }
        }
    }
    protected override void OnAddingNew(AddingNewEventArgs e)
    {
      base.OnAddingNew(e);
      // An item is created only when no handler supplied one, and it shares the list's criteria so
      // it maps to the same table.
      if(e.NewObject == null)
      {
        CustomTableData ctd =  CustomTableData.Create();
        ctd.RowCriteria = this.RowCriteria;
        e.NewObject  = ctd;
      }
    }
    public void Add(IDataReader reader)
    {
        // Notifications are off while rows are added, so bound controls are not refreshed per row.
        // They are turned back on after the last row.
        this.RaiseListChangedEvents = false;
        bool isanonymos = this._criteria.IsAnonymous;
        while (reader.Read())
        {
            CustomTableData data = new CustomTableData();
            if(isanonymos)
                data.ReadAnonymousData(this.RowCriteria, reader);
            else
                data.ReadData(this.RowCriteria, reader);
            data.Init();
            this.Add(data);
        }

        this.RaiseListChangedEvents = true;
    }

    public override CustomTableData SaveItem(int index)
    {
        try
        {
            if (!(index < 0))
                base.SaveItem(index);
        }
        catch (Exception ex)
        {
            // A negative index skips the save and returns null. With handlers present,
            // ThrowException rethrows. Reload replaces the item with a fresh fetch by its own
            // criteria and ignores any failure of that fetch. Any other action returns the unsaved
            // item. With no handlers the exception is rethrown.
            if (SaveErrorEventProxy.HasEvents)
            {
                var e = new SaveErrorEventProxy.SaveErrorEventArgs(this[index], ex);
                SaveErrorEventProxy.Invoke(this, e);
                if (e.ExceptionAction == SaveErrorEventProxy.Action.ThrowException)
                    throw;
                else if (e.ExceptionAction == SaveErrorEventProxy.Action.Reload)
                {
                    try
                    {
                        this[index] = DataPortal.Fetch<CustomTableData>(this[index].RowCriteria);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else
                throw;
        }

        return (index >= 0) ? this[index] : null;
    }

    #endregion
    /// <summary>
    /// Not serialized, so it is rebuilt after deserialization. CachedProperties and
    /// GetItemProperties share this cache.
    /// </summary>
    [NonSerialized]
    private PropertyDescriptorCollection _properties;
    private PropertyDescriptorCollection CachedProperties
    {
        get
        {
            if (this._properties == null)
                this._properties = TypeDescriptor.GetProperties(typeof(CustomTableData), new Attribute[] { new BrowsableAttribute(true) });
            return this._properties;
        }
    }
    public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
    {
        CustomTableData ctd = null;
        if (null == listAccessors && this._properties != null)
            return this._properties;
        else
        {
            // Properties come from a sample item through ICustomTypeDescriptor, so they can differ
            // per instance. An empty list uses a new blank item.
            if (this.Count == 0)
            {
                ctd = new CustomTableData();

            }
            else
                ctd = this[0];
            if (ctd != null)
            {
                this._properties = ((ICustomTypeDescriptor)ctd).GetProperties(new Attribute[] { new BrowsableAttribute(true) });
                return this._properties;
            }
            else
            {
                if (listAccessors == null)
                    return this.CachedProperties;
                else
                    return ListBindingHelper.GetListItemProperties(listAccessors[0].PropertyType);
            }
        }


    }
    public string GetListName(PropertyDescriptor[] listAccessors)
    {
        return typeof(CustomTableData).Name;
    }

    /// <summary>
    /// Exposes RowCriteria through the interface as its base criteria type.
    /// </summary>
    CustomTableData.Criteria ICustomTableDataCriteria.GetCustomCriteria()
    {
        return this.RowCriteria;
    }
}
}
