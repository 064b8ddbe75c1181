/*
 * Builds default grid column lists for business object types and keeps grid layouts in a
 * per-session dictionary backed by stored BinaryImage records. Column lists come from properties
 * tagged with DisplayColumnAttribute, sorted by visibility index, or from plain browsable
 * value-type and string properties when none are tagged. Valid custom fields from the custom field
 * manager are appended after them. Layouts enter the session dictionary through CacheLayout, are
 * read by GetCachedLayout (falling back to the user's stored record, then to a record without that
 * filter) and are written to storage by SaveLayout. ShowRowBrokenRules marks data row cells whose
 * property has broken validation rules.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PrireZa.Web.Base.Resources;
using Csla.Validation;
using Csla.Core;
using DevExpress.Data.Filtering;
using Csla.WORMapper;
using DevExpress.Web;
using DevExpress.Web.Mvc;
using DevExpress.Web.Rendering;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.BOL.Util;
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.Util;
using PrireZa.Web.Base.Util;
using System.Collections;
using System.Reflection;

namespace PrireZa.Web.Base.Util.Helper
{
    public static class GridViewManager
    {
        public static readonly int MaxBestFitColumnWidth = 500;
        public static int ServerModeThrehold
        {
            get
            {
                return ObjectListFactory.ServerModeThreshold;
            }
        }

        public static int MaximumRecordsToReturn
        {
            get
            {
                return ObjectListFactory.MaximumRecordsToReturn;
            }
        }

        /// <summary>
        /// One dictionary per session, kept under the "GridLayoutCache" key and created on first
        /// read, mapping grid name to layout string; it needs a current HttpContext with session
        /// state.
        /// </summary>
        public static Dictionary<string, string> LayoutCache
        {
            get
            {
                if (HttpContext.Current.Session["GridLayoutCache"] == null)
                    HttpContext.Current.Session["GridLayoutCache"] = new Dictionary<string, string>();

                return HttpContext.Current.Session["GridLayoutCache"] as Dictionary<String, String>;
            }
            private set { }
        }

        /// <summary>
        /// Type-keyed lookup shared by all requests; both GetDefaultColumnAttributes overloads read
        /// it before building a list from property descriptors, and a type missing from it is
        /// rebuilt on every call.
        /// </summary>
        public static Dictionary<Type, List<KeyValuePair<PropertyDescriptor, DisplayColumnAttribute>>> DefaultColumnsLookup
        {
            get
            {
                if (_defaultColumnsLookup == null)
                    _defaultColumnsLookup = new Dictionary<Type, List<KeyValuePair<PropertyDescriptor, DisplayColumnAttribute>>>();
                return _defaultColumnsLookup;
            }
        }

        private static Dictionary<Type, List<KeyValuePair<PropertyDescriptor, DisplayColumnAttribute>>> _defaultColumnsLookup;

        public static IList<KeyValuePair<PropertyDescriptor, DisplayColumnAttribute>> GetDefaultColumnAttributes(Type type)
        {
            List<KeyValuePair<PropertyDescriptor, DisplayColumnAttribute>> props = null;

            // On a miss the type's descriptors are read here and passed to the two-argument
            // overload, which checks the lookup once more before building the list.
            if (DefaultColumnsLookup.TryGetValue(type, out props) == false)
            {
                PropertyDescriptorCollection descriptors = TypeDescriptor.GetProperties(type);
                return GetDefaultColumnAttributes(type, descriptors);
            }

            return props;
        }

        public static IList<KeyValuePair<PropertyDescriptor, DisplayColumnAttribute>> GetDefaultColumnAttributes(Type type, PropertyDescriptorCollection props)
        {
            List<KeyValuePair<PropertyDescriptor, DisplayColumnAttribute>> properties = null;

            if (DefaultColumnsLookup.TryGetValue(type, out properties) == false)
            {
                properties = GetDefaultColumnAttributes(props);
            }
            return properties;
        }

        /// <summary>
        /// Sorted by the DisplayColumnAttribute.VisibilityIndex
        /// -1 indexes come last.
        /// </summary>
        private static List<KeyValuePair<PropertyDescriptor, DisplayColumnAttribute>> GetDefaultColumnAttributes(PropertyDescriptorCollection props)
        {
            List<KeyValuePair<PropertyDescriptor, DisplayColumnAttribute>> properties = new List<KeyValuePair<PropertyDescriptor, DisplayColumnAttribute>>();

            foreach (PropertyDescriptor p in props)
            {
                // Properties without a DisplayColumnAttribute are left out, so an untagged type
                // yields an empty list, which GetDefaultColumns treats as the signal to use its
                // fallback.
                DisplayColumnAttribute cell = p.Attributes[typeof(DisplayColumnAttribute)] as DisplayColumnAttribute;
                if (cell != null)
                {
                    properties.Add(new KeyValuePair<PropertyDescriptor, DisplayColumnAttribute>(p, cell));
                }
            }

            // Visible indexes sort ascending, -1 sorts after all of them, and equal indexes fall
            // back to caption order; for indexes 2, -1 and 0 the result is 0, 2, -1.
            properties.Sort(
                delegate (KeyValuePair<PropertyDescriptor, DisplayColumnAttribute> x, KeyValuePair<PropertyDescriptor, DisplayColumnAttribute> y)
                {
                    if (x.Value.VisibilityIndex == y.Value.VisibilityIndex)
                        return x.Value.Caption.CompareTo(y.Value.Caption);
                    else if (x.Value.VisibilityIndex == -1)
                        return 1;
                    else if (y.Value.VisibilityIndex == -1)
                        return -1;
                    else
                        return x.Value.VisibilityIndex.CompareTo(y.Value.VisibilityIndex);
                }
            );

            List<KeyValuePair<PropertyDescriptor, DisplayColumnAttribute>> retVal = properties;
            return retVal;
        }


        /// <summary>
        /// The resulting list has best-fit column sizing switched on, and each column's display
        /// sequence is either a visible position or -1.
        /// </summary>
        public static CachedColumnList GetDefaultColumns(Type type)
        {
            CachedColumnList list = new CachedColumnList();
            list.AutoBestFitColumns = true;

            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(type);

            // a browsable attribute that has a lower-level like "Advanced"
            EditorBrowsableAttribute att = new EditorBrowsableAttribute(EditorBrowsableState.Advanced);

            IList<KeyValuePair<PropertyDescriptor, DisplayColumnAttribute>> PropertyInfo = GridViewManager.GetDefaultColumnAttributes(type, props);

            if (PropertyInfo.Count > 0)
            {
                int index = 0;
                foreach (KeyValuePair<PropertyDescriptor, DisplayColumnAttribute> pair in PropertyInfo)
                {
                    // Visible entries are renumbered consecutively in sorted order while -1 stays
                    // hidden, so attribute indexes 5, 9 and -1 become sequences 0, 1 and -1.
                    int sequence = pair.Value.VisibilityIndex;
                    if (sequence >= 0)
                        sequence = index++;
                    list.Add(new CachedColumn(pair.Key.Name, pair.Value.Caption, sequence));
                }
            }
            else
            {
                // Used only when no property carries a DisplayColumnAttribute: each browsable
                // value-type or string property becomes a column captioned with its own name at
                // sequence 0.
                foreach (PropertyDescriptor info2 in props)
                {
                    if (!info2.IsBrowsable || (!info2.PropertyType.IsValueType && info2.PropertyType != typeof(string)))
                        continue;
                    if (info2.Attributes.Matches(att)) continue;
                    CachedColumn col = new CachedColumn(info2.Name, info2.Name, 0);
                    list.Add(col);
                }
            }


            // add in any uddfs relevent to this table.
            int defaultVisibleIndex = list.GetMaxDisplaySequence() + 1;

            // Custom fields are looked up by the type's short name, not its full name.
            string objectName = type.Name;

            IList<DataDictionary> udfList = ContextHelper.CustomFieldManager.GetFieldList(objectName);

            if (udfList != null)
            {
                foreach (DataDictionary udf in udfList)
                {
                    if (udf.SchemaStatus == DataDictionary.SchemaStatusType.Valid)
                    {
                        // Only fields with a valid schema are added; a field is visible only when
                        // DisplayOption is set and equals 1, taking the next number after the
                        // highest existing sequence (with a maximum of 2, the first such field
                        // gets 3 and the next 4), and all others get -1.
                        list.Add(new CachedColumn(udf.ColumnName, udf.ColumnLabel, udf.DisplayOption.GetValueOrDefault() != (byte)1 || !udf.DisplayOption.HasValue ? -1 : defaultVisibleIndex++));
                    }
                }
            }

            return list;
        }


        /// <summary>
        /// Returns null when the type has no tagged properties or none matches propertyName, which
        /// is compared ignoring case under the current culture.
        /// </summary>
        public static KeyValuePair<PropertyDescriptor, DisplayColumnAttribute>? GetColumAttribute(Type type, string propertyName)
        {
            KeyValuePair<PropertyDescriptor, DisplayColumnAttribute>? attribute = null;

            IList<KeyValuePair<PropertyDescriptor, DisplayColumnAttribute>> l = GetDefaultColumnAttributes(type);

            if (l.Count > 0)
            {
                KeyValuePair<PropertyDescriptor, DisplayColumnAttribute> match = l.Where(q => q.Key.Name.Equals(propertyName, StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
                // FirstOrDefault on a KeyValuePair yields a default pair with a null Key rather
                // than null, so the Key test is what detects no match.
                if (match.Key != null)
                    attribute = match;
            }

            return attribute;
        }

        /// <summary>
        /// Returns null when no stored record exists, when deserializing throws, or when the stored
        /// object is not a string; a null userId reads a record without filtering by employee.
        /// </summary>
        internal static string ReadColumnWidthData(string tableName, string userId = null)
        {
            String layout = String.Empty;
            BinaryImage bin = BinaryImageReadColumnWidthData(userId, tableName);

            if (bin != null)
            {
                try
                {
                    layout = BinaryImageHelper<BinaryImage>.DeserializeBinary(bin) as string;
                }
                catch (Exception)
                {
                    layout = null;
                }
            }
            else
                layout = null;

            return layout;
        }

        internal static BinaryImage BinaryImageReadColumnWidthData(string tableName)
        {
            return BinaryImageReadColumnWidthData(null, tableName);
        }

        /// <summary>
        /// File names are stored and queried upper-cased invariantly, so grid names differing only
        /// in case share a record; with a userId the query also requires that EMPLOYEEID.
        /// </summary>
        internal static BinaryImage BinaryImageReadColumnWidthData(string userId, string tableName)
        {
            BinaryImage bin = null;

            if (!String.IsNullOrEmpty(userId))
            {
                bin = WORMapperBusinessBase<BinaryImage>.GetFirst(
                    "IMAGESOURCETYPE={0} AND FILENAME={1} AND EMPLOYEEID={2}",
                    string.Empty,
                    (int)BinaryImageHelper<BinaryImage>.ImageSourceTypes.GridViewLayoutCache,
                    tableName.ToUpperInvariant(),
                    userId);
            }
            else
            {
                bin = WORMapperBusinessBase<BinaryImage>.GetFirst(
                    "IMAGESOURCETYPE={0} AND FILENAME={1}",
                    string.Empty,
                    (int)BinaryImageHelper<BinaryImage>.ImageSourceTypes.GridViewLayoutCache,
                    tableName.ToUpperInvariant());
            }

            return bin;
        }

        /// <summary>
        /// An empty or null layout deletes the matching record if there is one, while a non-empty
        /// layout updates it or creates a new one. Without userId the lookup is not filtered by
        /// employee, so the record found and then changed or deleted may carry any employee's ID.
        /// </summary>
        internal static void SaveColumnWidthData(string viewName, string layout, string userId = null)
        {
            BinaryImage bin = BinaryImageReadColumnWidthData(userId, viewName);

            if (bin == null)
            {
                if (!String.IsNullOrEmpty(layout))
                {
                    bin = WORMapperBusinessBase<BinaryImage>.Create();
                    bin.ImageSourceType = (int)BinaryImageHelper<BinaryImage>.ImageSourceTypes.GridViewLayoutCache;
                    bin.FileName = viewName.ToUpperInvariant();
                }
            }

            if (String.IsNullOrEmpty(layout))
            {
                if (bin != null)
                    bin.Delete();
            }
            else
            {
                // The timestamp is refreshed on every save, including updates to an existing
                // record.
                bin.DateCreated = DateTime.Now;
                BinaryImageHelper<BinaryImage>.SerializeBinary(bin, layout);

                if (!String.IsNullOrEmpty(userId))
                    bin.EmployeeID = userId;

                bin.Save();
            }
        }

        /// <summary>
        /// For each grid in the session cache, a grid with no stored record found by the unfiltered
        /// lookup has its layout saved without an employee ID so it serves as the shared default;
        /// otherwise it is saved under userId. Each write happens only when the cached value
        /// differs, ignoring case, from both the unfiltered record and the record for the chosen
        /// owner. Example: no stored record, so layout is null, the owner becomes null, "X" differs
        /// from null twice, and "X" is saved with no employee ID.
        /// </summary>
        public static void SaveLayout(string userId)
        {
            foreach (KeyValuePair<string, string> kvp in LayoutCache)
            {
                string layoutUserId = userId;
                string layout = ReadColumnWidthData(kvp.Key);

                // indicate that we want to be the default layout for all users
                if (String.IsNullOrEmpty(layout))
                    layoutUserId = null;

                // modified second parameter ignore case - this was coming back false when one was empty and caching occured for the second time
                // we could have a better fix for that, by setting value to null perhaps
                if (kvp.Value.Equals(layout, StringComparison.CurrentCultureIgnoreCase) == false)
                {
                    layout = ReadColumnWidthData(kvp.Key, layoutUserId);

                    if (kvp.Value.Equals(layout, StringComparison.CurrentCultureIgnoreCase) == false)
                        SaveColumnWidthData(kvp.Key, kvp.Value, layoutUserId);
                }
            }
        }

        /// <summary>
        /// Adds or overwrites the session entry only; nothing reaches storage until SaveLayout
        /// runs.
        /// </summary>
        public static void CacheLayout(string gridName, string layout)
        {
            if (LayoutCache.ContainsKey(gridName))
                LayoutCache[gridName] = layout;
            else
                LayoutCache.Add(gridName, layout);
        }
        /// <summary>
        /// Empty session entries count as missing, and the result is never null: an empty string
        /// comes back when neither the current user's record nor the unfiltered record has a
        /// layout.
        /// </summary>
        public static string GetCachedLayout(string gridName)
        {
            string layout = null;
            LayoutCache.TryGetValue(gridName, out layout);

            if (String.IsNullOrEmpty(layout))
            {
                layout = ReadColumnWidthData(gridName, ContextHelper.UserID);
                if (String.IsNullOrEmpty(layout))
                    layout = ReadColumnWidthData(gridName, null);
            }

            return layout ?? String.Empty;
        }

        /// <summary>
        /// Runs only for data rows. Each broken rule is matched to a grid column by its property
        /// name and then to the row cell bound to the same field name, and that cell's tooltip and
        /// text are replaced. When several rules name the same property, the last one in the
        /// collection sets the final tooltip and icon.
        /// </summary>
        public static void ShowRowBrokenRules(ASPxGridView grid, BusinessBase tr, ASPxGridViewTableRowEventArgs e)
        {
            // Optimize for the most common case
            if (e.RowType == GridViewRowType.Data)
            {
                if (tr != null && tr.BrokenRulesCollection.Count > 0)
                {
                        foreach (Csla.Validation.BrokenRule rule in tr.BrokenRulesCollection)
                        {
                            GridViewColumn column = grid.Columns[rule.Property];

                            if (column != null && e.Row.Cells.Count > column.Index)
                            {
                                // Resources have the view / modal attribute data prefixed to the actual underlying column
                                // so we take our literal here and search for matching columns
                                GridViewTableDataCell cell = null;
                                for (int i = 0; i < e.Row.Cells.Count; i++)
                                {
                                    cell = e.Row.Cells[i] as GridViewTableDataCell;
                                    // The column is cast through MVCxGridViewColumn to
                                    // GridViewDataColumn, so matched columns need to be MVC data
                                    // columns for FieldName to be read.
                                    if (cell != null && ((DevExpress.Web.GridViewDataColumn)(column as DevExpress.Web.Mvc.MVCxGridViewColumn)).FieldName == cell.DataColumn.FieldName)
                                    {
                                        break;
                                    }
                                    cell = null;
                                }

                                if (cell != null)
                                {
                                    cell.ToolTip = rule.Description;

                                    string icon = "error";

                                    // Determine if the validation rule has a warning or information level
                                    if (rule.Severity == RuleSeverity.Warning)
                                        icon = "warning";
                                    else if (rule.Severity == RuleSeverity.Information)
                                        icon = "information";
                                    else
                                        icon = "error";


                                    // The cell keeps showing the object's current value for that
                                    // field, with null shown as an empty string.
                                    object value = ReflectHelper.GetPropertyValue(tr, ((DevExpress.Web.GridViewDataColumn)(column as DevExpress.Web.Mvc.MVCxGridViewColumn)).FieldName);

                                    if (value == null)
                                        value = string.Empty;

                                    // The value is HTML-encoded because the cell text is emitted
                                    // as markup containing the severity icon and a label span.
                                    cell.Text = string.Concat(new object[] { @"<span class='iconHolder'>", PrireZa.Web.Base.Html.IconExtension.Icon(null, @"~/dist/img/validation/" + icon + ".svg", null), @"<span class='label'>", HttpUtility.HtmlEncode(value.ToString()), @"</span></span>" });
                                }
                            }
                        }
                }
            }
        }
    }
}
