/*
 * Keeps data and entity lists reachable for callers that only have a key or a runtime type.
 * BinaryImageDictionary and BinaryImageHelper turn values into BinaryFormatter bytes stored in a
 * BinaryImage row, and read them back from it. LotNumberSelector queries an item's lots.
 * ObjectListFactory calls the static list and count methods of WORMapperBusinessBase<T> through
 * reflection. TableReferenceObject reads and caches an entity's foreign-key references and deletes
 * the entity only when none of them is required.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using Csla.Validation;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Security;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.BOL.Util
{
    /// <summary>
    /// Named values kept in a binary image row (a user profile, for example): the row of a source
    /// type and id holds them serialized.
    /// </summary>
    [Serializable]
    public class BinaryImageDictionary
    {
        /// <summary>
        /// Get replaces this whole map when the stored bytes deserialize as a Dictionary&lt;string,
        /// object&gt;.
        /// </summary>
        Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>
        /// The value of the key; null when there is none.
        /// </summary>
        public object this[string key]
        {
            get
            {
                object value;
                // A null key reads as null instead of reaching TryGetValue, which would throw; the
                // setter has no such check.
                return key != null && _values.TryGetValue(key, out value) ? value : null;
            }
            // Adds the key or overwrites its value.
            set { _values[key] = value; }
        }

        public bool Remove(string key)
        {
            return _values.Remove(key);
        }

        public int Count { get { return _values.Count; } }

        static BinaryImage Find(BinaryImage.ImageSourceTypes type, string id)
        {
            // When several rows share the type and id, the highest BINARYIMAGENO wins, so Get and
            // Save both work on the same newest row.
            return WORMapperBusinessBase<BinaryImage>.GetFirst("IMAGESOURCETYPE={0} AND FILENAME={1}", "BINARYIMAGENO DESC", (int)type, id);
        }

        /// <summary>
        /// The values saved for the type and id; an empty one when none were saved.
        /// </summary>
        public static T Get<T>(BinaryImage.ImageSourceTypes type, string id) where T : BinaryImageDictionary, new()
        {
            // A fresh T is returned in every case; it stays empty when the id is empty, no row
            // matches, the row has no bytes, or the bytes are not a Dictionary<string, object>.
            T result = new T();
            BinaryImage image = string.IsNullOrEmpty(id) ? null : Find(type, id);
            if (image != null && image.ImageData != null && image.ImageData.Length > 0)
            {
                using (MemoryStream ms = new MemoryStream(image.ImageData))
                {
                    // The `as` cast makes an object of another type leave the result empty rather
                    // than throw.
                    Dictionary<string, object> values = new BinaryFormatter().Deserialize(ms) as Dictionary<string, object>;
                    if (values != null)
                        result._values = values;
                }
            }
            return result;
        }

        public void Save(BinaryImage.ImageSourceTypes type, string id)
        {
            // Reuses the row that Get would read; otherwise a new row is keyed by the id, which
            // also goes into EmployeeID.
            BinaryImage image = Find(type, id);
            if (image == null)
            {
                image = BinaryImage.Create();
                image.ImageSourceType = (int)type;
                image.FileName = id;
                image.EmployeeID = id;
                // The creation date is set only on new rows; later saves keep the first date.
                image.DateCreated = DateTimeHelper.Now;
            }
            using (MemoryStream ms = new MemoryStream())
            {
                new BinaryFormatter().Serialize(ms, _values);
                image.ImageData = ms.ToArray();
            }
            // ImageSize is kept equal to the byte length just written.
            image.ImageSize = image.ImageData.Length;
            image.Save();
        }
    }

    /// <summary>
    /// Stores an object serialized in a binary image row.
    /// </summary>
    public static class BinaryImageHelper<T> where T : BinaryImage
    {
        public enum ImageSourceTypes
        {
            /// <summary>
            /// Uses the same numeric value as WebGridLayout, so a cast between the two enums finds
            /// the same rows.
            /// </summary>
            GridViewLayoutCache = BinaryImage.ImageSourceTypes.WebGridLayout
        }

        public static object DeserializeBinary(T image)
        {
            // Returns null for a missing row or empty bytes, so callers must check before casting.
            if (image == null || image.ImageData == null || image.ImageData.Length == 0)
                return null;
            using (MemoryStream ms = new MemoryStream(image.ImageData))
                return new BinaryFormatter().Deserialize(ms);
        }

        /// <summary>
        /// Only fills ImageData and ImageSize; the row is not saved here, so the caller must save
        /// it.
        /// </summary>
        public static void SerializeBinary(T image, object value)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                new BinaryFormatter().Serialize(ms, value);
                image.ImageData = ms.ToArray();
            }
            image.ImageSize = image.ImageData.Length;
        }
    }

    public static class BinHelperFunctions
    {
        /// <summary>
        /// Records in the event log that an item was asked for and found out of stock.
        /// </summary>
        public static void RecordOutOfStock(string employeeId, string itemNumber, string description)
        {
            // The employee falls back to the logged-in user when none is given, and the crib is
            // always the context's current crib.
            EventLog.LogAnEvent("Item {0} ({1}) is out of stock in crib {2}", EventLogTypes.Medium, "Out Of Stock", itemNumber,
                itemNumber, description, ContextHelper.CurrentCrib, string.IsNullOrEmpty(employeeId) ? ContextHelper.UserID : employeeId);
        }
    }

    /// <summary>
    /// Picks a lot of an item.
    /// </summary>
    [Serializable]
    public class LotNumberSelector : TransactionableObject<LotNumberSelector>
    {
        string _itemNumber;

        protected LotNumberSelector()
        {
        }

        public static object Create(string itemNumber)
        {
            // The constructor is protected, so instances come only from here, already bound to the
            // item.
            return new LotNumberSelector { _itemNumber = itemNumber };
        }

        public string ItemNumber { get { return _itemNumber; } }

        /// <summary>
        /// False by default, which makes GetLotNumberList apply the active and expiry filters.
        /// </summary>
        public bool IncludeInactive { get; set; }

        /// <summary>
        /// The item's lots, newest first: active, unexpired ones unless inactive ones are asked for.
        /// </summary>
        public IList<LotNumber> GetLotNumberList()
        {
            if (IncludeInactive)
                return WORMapperBusinessBase<LotNumber>.GetList("LOTITEMNUMBER={0}", "LOTCREATIONDATE DESC", _itemNumber);
            // A lot is kept when LOTINACTIVE is null or 0 and its expiration is null or later than
            // now; a lot that expired yesterday is left out unless IncludeInactive drops both
            // filters.
            return WORMapperBusinessBase<LotNumber>.GetList(
                "LOTITEMNUMBER={0} AND (LOTINACTIVE IS NULL OR LOTINACTIVE=0) AND (LOTEXPIRATIONDATE IS NULL OR LOTEXPIRATIONDATE > {1})",
                "LOTCREATIONDATE DESC", _itemNumber, DateTimeHelper.CurrentTime);
        }
    }

    /// <summary>
    /// Loads entity lists by type (for grids that are given a type).
    /// </summary>
    public static class ObjectListFactory
    {
        public static int ServerModeThreshold
        {
            // Falls back to 5000 when the Options setting is absent; MaximumRecordsToReturn falls
            // back to 10000.
            get { return GlobalSettingsCache.Get("Options", "ServerModeThreshold", 5000); }
        }

        public static int MaximumRecordsToReturn
        {
            get { return GlobalSettingsCache.Get("Options", "MaximumRecordsToReturn", 10000); }
        }

        static Type BaseOf(Type entityType)
        {
            // For example, STATION gives WORMapperBusinessBase<STATION>, whose static methods
            // Invoke then calls.
            return typeof(WORMapperBusinessBase<>).MakeGenericType(entityType);
        }

        static object Invoke(Type owner, string method, Type[] signature, object[] args)
        {
            // FlattenHierarchy also finds public statics declared on base classes; the signature
            // must match exactly, and a missing method raises MissingMethodException.
            MethodInfo m = owner.GetMethod(method, BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy, null, signature, null);
            if (m == null)
                throw new MissingMethodException(owner.Name, method);
            try
            {
                return m.Invoke(null, args);
            }
            catch (TargetInvocationException ex)
            {
                // Unwraps the reflection wrapper so callers see the exception the list method
                // threw; it is thrown anew, so its stack trace starts here.
                throw ex.InnerException ?? ex;
            }
        }

        /// <summary>
        /// Matches the (where, sort, parameters) overloads that GetList, GetReadOnlyList,
        /// GetEditableRootList and the paged Get share.
        /// </summary>
        static readonly Type[] WhereSortParams = { typeof(string), typeof(string), typeof(object[]) };

        internal static IList GetList(Type entityType, string where, string sort, object[] parameters)
        {
            // Null arguments become an empty string or an empty array, so the reflected call
            // always gets non-null values.
            return (IList)Invoke(BaseOf(entityType), "GetList", WhereSortParams, new object[] { where ?? string.Empty, sort ?? string.Empty, parameters ?? new object[0] });
        }

        public static IList GetReadOnlyList(Type entityType, string where, string sort)
        {
            return GetReadOnlyList(entityType, where, sort, new object[0]);
        }

        public static IList GetReadOnlyList(Type entityType, string where, string sort, object[] parameters)
        {
            return (IList)Invoke(BaseOf(entityType), "GetReadOnlyList", WhereSortParams, new object[] { where ?? string.Empty, sort ?? string.Empty, parameters ?? new object[0] });
        }

        public static IList GetEditableRootList(Type entityType, string where, string sort, object[] parameters)
        {
            return (IList)Invoke(BaseOf(entityType), "GetEditableRootList", WhereSortParams, new object[] { where ?? string.Empty, sort ?? string.Empty, parameters ?? new object[0] });
        }

        public static IList GetPagedEditableRootList(Type entityType, string where, string sort, object[] parameters)
        {
            // Paged lists come from PagedEditableRootListBase<T>.Get rather than from the business
            // base.
            Type paged = typeof(PagedEditableRootListBase<>).MakeGenericType(entityType);
            return (IList)Invoke(paged, "Get", WhereSortParams, new object[] { where ?? string.Empty, sort ?? string.Empty, parameters ?? new object[0] });
        }

        /// <summary>
        /// A read-only list for a lookup (drop-down) of the entity.
        /// </summary>
        public static IList GetLookupList(Type entityType, string where, string sort)
        {
            // The same as GetReadOnlyList with no parameters; where and sort pass through
            // unchanged.
            return GetReadOnlyList(entityType, where, sort, new object[0]);
        }

        /// <summary>
        /// Large lists are better paged by the server.
        /// </summary>
        public static bool ServerModeRecommended(Type entityType, string where, int threshold, object[] parameters)
        {
            // Counts the rows matching the filter. With a threshold of 5000, 5001 rows give true
            // and exactly 5000 give false.
            int count = (int)Invoke(BaseOf(entityType), "Count", new[] { typeof(string), typeof(object[]) }, new object[] { where ?? string.Empty, parameters ?? new object[0] });
            return count > threshold;
        }

        public static DefaultSortAttribute GetDefaultSortOrderAttribute(Type entityType)
        {
            // Inherited attributes count; returns null when the type and its bases have none.
            return (DefaultSortAttribute)Attribute.GetCustomAttribute(entityType, typeof(DefaultSortAttribute), true);
        }
    }

    /// <summary>
    /// What refers to an entity (its foreign key references), and deleting it when nothing
    /// required refers to it.
    /// </summary>
    public class TableReferenceObject
    {
        readonly object _entity;
        /// <summary>
        /// Cached by GetReferenceList until RefreshReferences clears it.
        /// </summary>
        ForeignKeyReferenceList _references;

        public TableReferenceObject(object entity)
        {
            _entity = entity;
        }

        public void RefreshReferences()
        {
            _references = null;
        }

        public IEnumerable<ForeignKeyReference> GetReferenceList()
        {
            if (_references == null)
            {
                // A null entity, or one without a public parameterless GetReferenceList, yields an
                // empty sequence instead of an error.
                MethodInfo m = _entity == null ? null : _entity.GetType().GetMethod("GetReferenceList", Type.EmptyTypes);
                _references = m == null ? null : (ForeignKeyReferenceList)m.Invoke(_entity, null);
            }
            return _references == null ? Enumerable.Empty<ForeignKeyReference>() : _references.Cast<ForeignKeyReference>();
        }

        /// <summary>
        /// Deletes the entity; refused while a required reference to it exists.
        /// </summary>
        public void DeleteObject()
        {
            // Only a required reference blocks the delete; optional ones are ignored, and the
            // first required one is named in the message.
            ForeignKeyReference required = GetReferenceList().FirstOrDefault(r => r.IsRequired);
            if (required != null)
                throw new InvalidOperationException(string.Format("The record is still referenced ({0}) and cannot be deleted.", required));
            // The entity must be a CSLA BusinessBase. Delete marks it for deletion, and the Save
            // called through reflection afterwards carries it out, so the two steps must stay in
            // this order.
            Csla.Core.BusinessBase bo = (Csla.Core.BusinessBase)_entity;
            bo.Delete();
            MethodInfo save = _entity.GetType().GetMethod("Save", Type.EmptyTypes);
            save.Invoke(_entity, null);
        }
    }
}
