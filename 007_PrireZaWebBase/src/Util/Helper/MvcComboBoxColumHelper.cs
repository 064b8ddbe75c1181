/*
 * Fills a DevExpress combo box's value field and columns from GridViewManager's default column
 * list for a business object type. The value field is set from the type's primary key only when
 * the list has columns and no value field is already set. Column captions are resolved as resource
 * keys in WebKeywords.
 */
using DevExpress.Web.Mvc;
using System;
using System.Linq;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data;
using Csla.WORMapper;
using Csla.WORMapper.Util;

namespace PrireZa.Web.Base.Util.Helper
{
    public class MvcComboBoxColumHelper
    {
        /// <summary>
        /// Sets the value field and the columns from the default columns of the object type
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="objectType"></param>
        public static void SetDefaultColumns(ComboBoxSettings settings, Type objectType)
        {
            CachedColumnList _dataDictColumnCache = GridViewManager.GetDefaultColumns(objectType);

            if (_dataDictColumnCache.Count > 0)
            {
                if (String.IsNullOrEmpty(settings.Properties.ValueField))
                {
                    // The primary key is looked up by the type's short name and then mapped to the
                    // property name that the combo box binds to.
                    string _dataDictPrimaryKey = DataHelper.Global.GetPrimaryKey(objectType.Name);

                    Csla.WORMapper.Util.DataColumnInfo info = DatabaseHelper.GetColumnInfo(objectType, _dataDictPrimaryKey);
                    settings.Properties.ValueField = info.MappedPropertyName;
                }
                // Columns whose field name starts with "UDF" are skipped, and a caption with no
                // matching resource key gives a null header, since ResourceManager.GetString
                // returns null for missing keys.
                foreach (CachedColumn _cachedColumn in _dataDictColumnCache)
                    if (!_cachedColumn.FieldName.StartsWith("UDF"))
                        settings.Properties.Columns.Add(_cachedColumn.FieldName, PrireZa.Web.Base.Resources.WebKeywords.ResourceManager.GetString(_cachedColumn.Caption));
            }
        }
    }
}
