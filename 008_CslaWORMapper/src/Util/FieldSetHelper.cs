/*
 * Builds comma-separated column lists from the CSLA managed properties that implement
 * IFieldMappedProperty, wraps them in a SELECT statement, and opens a data reader through the
 * TransactionContext for a database key. The reader's columns follow the order of the field-mapped
 * properties, and LoadData copies row values back into an object by that position. ToString
 * renders at most the first three field values for display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Csla.Server;
using Csla.DataPortalClient;
using System.Data;
using Wilson.ORMapper;
using Csla.Core.FieldManager;
using Csla.Core;

namespace Csla.WORMapper.Util
{
    public static class FieldSetHelper
    {

        /// <summary>
        /// Appends the FieldName of each field-mapped property in list order and skips all other
        /// properties. The trailing comma is removed, so an empty or field-less list gives an empty
        /// string.
        /// </summary>
        public static string GetFieldList(List<IPropertyInfo> properties)
        {
            StringBuilder fields = new StringBuilder();
            IFieldMappedProperty fieldDataProperty;
            foreach (IPropertyInfo propertyInfo in properties)
            {
                // get field properties only
                fieldDataProperty = propertyInfo as IFieldMappedProperty;
                if (fieldDataProperty != null)
                { 
                    fields.Append(fieldDataProperty.FieldName);
                    fields.Append(',');
                }
            }
            if (fields.Length > 0)
                fields.Remove(fields.Length - 1, 1);

            return fields.ToString();
        }

        public static string GetFieldList(Type type)
        {
            List<IPropertyInfo> properties = FieldDataManager.GetConsolidatedList(type);
            return GetFieldList(properties);
        }

        public static string GetSelectClause(Type type)
        {
                return "SELECT " + GetFieldList(type);
            }

        public static IDataReader GetDataReader(Type objectType, string tables, string databaseKey, ObjectQueryCriteria criteria)
        {
			string selectClause = GetSelectClause(objectType);
			ObjectQueryCriteria searchCriteria = criteria;
		
			TransactionContext tx = TransactionContext.GetTransactionContext(databaseKey);
			
			// Paging inserts TOP at index 6, right after "SELECT", and asks for every row up to
			// the end of the requested page. With PageSize 10 and PageIndex 3 the query takes 30
			// rows, and the loop below then skips (3-1)*10 = 20 of them, leaving rows 21 to 30.
			// PageIndex is therefore treated as 1-based.
			if (searchCriteria.PageSize > 0) 
				selectClause = selectClause.Insert(6, string.Format(" TOP {0}", searchCriteria.PageSize * searchCriteria.PageIndex));			

			IDataReader dr;
			string sql;

				sql = selectClause + " FROM " + tables;
				if (!string.IsNullOrEmpty(searchCriteria.WhereClause))
					sql = sql + " WHERE " + searchCriteria.WhereClause;
				if (!string.IsNullOrEmpty(searchCriteria.SortClause))
					sql = sql + " ORDER BY " + searchCriteria.SortClause;

				// The overload taking parameters is used only when the criteria carry them.
				if (searchCriteria.Parameters == null)
				{
					dr = tx.GetDataReader(sql);
				}
				else
				{
					dr = tx.GetDataReader(sql, searchCriteria.Parameters);
				}
				// The rows of the pages before the requested one are read past.
				if (searchCriteria.PageSize > 0)
					for (int skip = (searchCriteria.PageIndex - 1) * searchCriteria.PageSize; skip > 0 && dr.Read(); skip--) { }

            return dr;
        }

        public static int GetMaxOrdinal(IList<IPropertyInfo> list)
        {
            // Scans from the end of the list and returns the Ordinal of the last field-mapped
            // property, or 0 if there is none.
            for (int i = list.Count - 1; i >= 0; i--)
            {
                IFieldMappedProperty fd = list[i] as IFieldMappedProperty;
                if (fd != null)
                    return fd.Ordinal;
            }
            return 0;
        }

        public static void LoadData(IManageProperties ro, IDataReader dr)
        {
            // i counts only the field-mapped properties, so it acts as the reader column index.
            // This assumes the reader's columns are in the same order as these properties.
            int i = 0;
            List<IPropertyInfo> list = ro.GetManagedProperties();
            IFieldMappedProperty fieldDataProperty;
            foreach (IPropertyInfo prop in list)
            {
                // get field properties only
                fieldDataProperty = prop as IFieldMappedProperty;
                if (fieldDataProperty != null)
                {
                    LoadProperty(ro, dr, i, prop);
                    i++;
                }
            }
        }

        public static  void LoadProperty(IManageProperties ro, IDataReader dr, int i, IPropertyInfo p)
        {
                // A DBNull value becomes null for a reference type and a default instance for a
                // value type, so an int property gets 0. Any other value is converted to the
                // property's type by QueryHelper.ChangeType.
                if (dr.IsDBNull(i))
                {
                    if (!p.Type.IsValueType)
                        ro.LoadProperty(p, null);
                    else
                        ro.LoadProperty(p, Activator.CreateInstance(p.Type));
                }
                else
                    ro.LoadProperty(p, QueryHelper.ChangeType(dr[i], p.Type));
            }

        public static string ToString(IManageProperties ro)
        {
            StringBuilder fields = new StringBuilder();
            List<IPropertyInfo> list = ro.GetManagedProperties();
            IFieldMappedProperty fieldDataProperty;
            int i = 0;
            foreach (IPropertyInfo prop in list)
            {
                // get field properties only
                fieldDataProperty = prop as IFieldMappedProperty;
                if (fieldDataProperty != null)
                {
                    fields.Append(Convert.ToString(ro.ReadProperty(prop)));
                    fields.Append(',');
                    i++;
                }
                // Only field-mapped properties raise i, so the loop stops after three field values
                // however many other properties come before them.
                if (i >= 3)
                    break;
            }
            if (fields.Length > 0)
                fields.Remove(fields.Length - 1, 1);

            return fields.ToString();
        }
    }
}
