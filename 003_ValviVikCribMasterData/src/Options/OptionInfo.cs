using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Csla;
using Csla.WORMapper;

namespace ValviVik.CribMaster.Data.Options
{
    /// <summary>
    /// Definition of one option: its name, the crib type it is for (empty: all cribs), category,
    /// value type (full type name such as "System.Int32"), the assembly that declares it and its
    /// default value as text. Stored values are ATRSettings rows keyed by CreateKey(Name, CribType).
    /// </summary>
    [Serializable()]
    public class OptionInfo
    {
        public string Name { get; internal set; }
        public string CribType { get; internal set; }
        public string Category { get; internal set; }
        public string Type { get; internal set; }
        public string Assembly { get; internal set; }
        public string DefaultValue { get; internal set; }

        public string Key
        {
            get { return CreateKey(Name, CribType); }
        }

        /// <summary>
        /// The option key: the name alone, or name and crib type joined by a colon ("Speed:2").
        /// </summary>
        public static string CreateKey(string name, string cribType)
        {
            return string.IsNullOrEmpty(cribType) ? name : name + ":" + cribType;
        }

        /// <summary>
        /// The value of a text of this option, typed as ATRSettings.ExtractValue gives stored
        /// values: int and Boolean options as int (a Boolean true is 1), the others as text.
        /// </summary>
        public object ExtractValue(string text)
        {
            if (text == null)
                return null;
            if (Type == typeof(int).ToString() || Type == typeof(Boolean).ToString())
            {
                int n;
                bool b;
                if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
                    return n;
                if (bool.TryParse(text, out b))
                    return b ? 1 : 0;
                return null;
            }
            return text;
        }

        /// <summary>
        /// Option values are equal when both are null, or equal, or have the same text.
        /// </summary>
        public static new bool Equals(object value1, object value2)
        {
            if (value1 == null || value2 == null)
                return value1 == null && value2 == null;
            return value1.Equals(value2)
                || string.Equals(Convert.ToString(value1, CultureInfo.InvariantCulture), Convert.ToString(value2, CultureInfo.InvariantCulture));
        }

        public override string ToString()
        {
            return Key;
        }
    }

    /// <summary>
    /// All option definitions (table OPTIONINFO), ordered by key as the option value lists merge
    /// stored rows against them.
    /// </summary>
    [Serializable()]
    public class OptionInfoList : ReadOnlyListBase<OptionInfoList, OptionInfo>
    {
        private static OptionInfoList _globalList;
        private static readonly object _syncLock = new object();

        private OptionInfoList()
        {
        }

        /// <summary>
        /// The definitions, read once.
        /// </summary>
        public static OptionInfoList GlobalList
        {
            get
            {
                if (_globalList == null)
                {
                    lock (_syncLock)
                    {
                        if (_globalList == null)
                            _globalList = DataPortal.Fetch<OptionInfoList>();
                    }
                }
                return _globalList;
            }
        }

        /// <summary>
        /// Drops the definitions read, so the next use reads them again.
        /// </summary>
        public static void InvalidateCache()
        {
            lock (_syncLock)
            {
                _globalList = null;
                OptionInfoLookUp.Clear();
            }
        }

        protected override void DataPortal_Fetch(object criteria)
        {
            List<OptionInfo> list = new List<OptionInfo>();
            TransactionContext ctx = TransactionContext.GetTransactionContext(SchemaCategory.Base.ToString());
            using (IDataReader reader = ctx.GetDataReader("SELECT NAME, CRIBTYPE, CATEGORY, TYPE, ASSEMBLY, DEFAULTVALUE FROM OPTIONINFO"))
            {
                while (reader.Read())
                {
                    list.Add(new OptionInfo
                    {
                        Name = reader.IsDBNull(0) ? null : reader.GetString(0),
                        CribType = reader.IsDBNull(1) ? string.Empty : Convert.ToString(reader.GetValue(1), CultureInfo.InvariantCulture),
                        Category = reader.IsDBNull(2) ? null : reader.GetString(2),
                        Type = reader.IsDBNull(3) ? typeof(string).ToString() : reader.GetString(3),
                        Assembly = reader.IsDBNull(4) ? null : reader.GetString(4),
                        DefaultValue = reader.IsDBNull(5) ? null : reader.GetString(5)
                    });
                }
            }
            // The same order as the option values' merge with the stored rows (string.CompareTo).
            list.Sort((x, y) => x.Key.CompareTo(y.Key));

            IsReadOnly = false;
            foreach (OptionInfo info in list)
                Add(info);
            IsReadOnly = true;
        }

        /// <summary>
        /// Definitions by key.
        /// </summary>
        public static class OptionInfoLookUp
        {
            private static Dictionary<string, OptionInfo> _byKey;

            public static OptionInfo GetOptionInfo(string key)
            {
                Dictionary<string, OptionInfo> byKey = _byKey;
                if (byKey == null)
                {
                    byKey = new Dictionary<string, OptionInfo>(StringComparer.OrdinalIgnoreCase);
                    foreach (OptionInfo info in GlobalList)
                        byKey[info.Key] = info;
                    _byKey = byKey;
                }
                OptionInfo result;
                return key != null && byKey.TryGetValue(key, out result) ? result : null;
            }

            internal static void Clear()
            {
                _byKey = null;
            }
        }
    }

    /// <summary>
    /// The option values of one crib, read for download to the crib (see CribOptionsForDownload).
    /// </summary>
    [Serializable()]
    public class OptionValueListForDownLoad : ReadOnlyListBase<OptionValueListForDownLoad, OptionValue>
    {
        private OptionValueListForDownLoad()
        {
        }

        private void Child_Fetch(CribOptionsForDownload.Criteria criteria)
        {
            IsReadOnly = false;
            foreach (OptionValue value in OptionValueList.GetOptionListForCrib(criteria.Crib, 0))
                Add(value);
            IsReadOnly = true;
        }
    }
}
