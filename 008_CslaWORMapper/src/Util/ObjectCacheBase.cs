using System;
using System.Collections.Generic;

namespace Csla.WORMapper.Util
{
    /// <summary>
    /// Value key for the primary-key cache. Two instances are equal when table name and key value
    /// are both equal, so a new instance finds an existing entry.
    /// </summary>
    internal class CachedPrimaryKey
    {
        private string _tableName;
        private object _keyValue;

        internal CachedPrimaryKey(string t, object key)
        {
            this.TableName = t;
            this.KeyValue = key;
        }
        public string TableName
        {
            get { return _tableName; }
            protected set { _tableName = value; }
        }
        public object KeyValue
        {
            get { return _keyValue; }
            protected set { _keyValue = value; }
        }
        /// <summary>Determines whether the specified Object is equal to the current Object.</summary>
        /// <returns>
        ///   <see langword="true" /> if the specified Object is equal to the current Object; otherwise, <see langword="false" />.</returns>
        /// <param name="obj">The Object to compare with the current Object. </param>
        public override bool Equals(object obj)
        {
            // Object.Equals compares boxed values by type as well, so int 5 and long 5 are
            // different keys.
            CachedPrimaryKey cp = obj as CachedPrimaryKey;
            if (cp != null)
                return Object.Equals(this.TableName, cp.TableName)
                    && Object.Equals(this.KeyValue, cp.KeyValue);
            return false;
        }
        /// <summary>Serves as a hash function for a particular type. <see cref="GetHashCode"></see> is suitable for use in hashing algorithms and data structures like a hash table.</summary>
        /// <returns>A hash code for the current Object.</returns>
        public override int GetHashCode()
        {
            // Shift binds tighter than XOR, so this is (table hash << 1) ^ key hash. A null part
            // hashes as 0.
            return (TableName == null ? 0 : TableName.GetHashCode()) << 1 ^ (KeyValue == null ? 0 : KeyValue.GetHashCode());
        }
        
    }

    /// <summary>
    /// Abstract Thread safe object cache base
    /// </summary>
    public abstract class ObjectCacheBase<T,K>     
    {
        /// <summary>
        /// In seconds. It is read when an entry is stored, so changing it leaves the expiry of
        /// stored entries as it was.
        /// </summary>
        private int _cacheDuration = 60;
        /// <summary>
        /// Zero means no limit. The FIFO key list is kept only when this is above zero.
        /// </summary>
        private int _capacity = 0;

        /// <summary>
        /// Time of the last cache operation.
        /// </summary>
        protected DateTime _lastCacheOperation;

        /// <summary>
        /// Lock object guarding the cache.
        /// </summary>
        protected object _syncLock = new object();
        /// <summary>
        /// Both are created on first use. ClearCache sets them to null, so the next access builds
        /// fresh ones.
        /// </summary>
        private volatile Dictionary<K, ObjectCacheObj> _lookupCache = null;
        private volatile LinkedList<K> _list = null;

        /// <summary>
        /// Ensuring normal locking of access of all read and writes to the cache.
        /// </summary>
        protected object SyncRoot
        {
            get
            {
                return _syncLock;
            }
        }

        /// <summary>
        /// Lookup of cached objects by key.
        /// </summary>
        protected Dictionary<K, ObjectCacheObj> LookupCache
        {
            get
            {
                // Double-checked creation: the outer test skips the lock once the dictionary
                // exists. OnCreateCache runs inside the lock once per creation, including after
                // ClearCache.
                if (_lookupCache == null) lock (SyncRoot)
                    {
                        if (_lookupCache == null)
                        {
                            _lookupCache = new Dictionary<K, ObjectCacheObj>();
                            OnCreateCache();
                        }
                    }
                return _lookupCache;
            }
        }

        /// <summary>
        /// FIFO list of cached keys.
        /// </summary>
        protected LinkedList<K> KeyList
        {
            get
            {
                if (_list == null) lock (SyncRoot)
                        if (_list == null)
                        {
                            _list = new LinkedList<K>();
                        }
                return _list;
            }
        }

        /// <summary>
        /// Is key cacheable.
        /// </summary>
        /// <returns>yes.</returns>
        protected virtual bool IsCacheable(K cacheKey)
        {
            return true;
        }

        /// <summary>
        /// Keeps track of FIFO items in the cache. Manages the FIFO list of items
        /// </summary>
        /// <param name="key"></param>
        protected void UpdateFIFOList(K key)
        {
            // With Capacity 0, no order is tracked and nothing is evicted. For example, with
            // Capacity 2 and keys A then B, adding C evicts A. If A is read before C is added, A
            // moves last and B is evicted instead.
            if (Capacity > 0)
                lock (SyncRoot)
                {
                    // Find scans the list, so each call costs time in proportion to the number of
                    // keys.
                    LinkedListNode<K> current = KeyList.Find(key);
                    if (current != null)
                    {
                        KeyList.Remove(current);
                        KeyList.AddLast(current);
                    }
                    else
                    {
                        KeyList.AddLast(key);
                        // At most one key is evicted per call.
                        if (KeyList.Count > Capacity)
                        {
                            K k = KeyList.First.Value;
                            KeyList.RemoveFirst();
                            LookupCache.Remove(k);
                        }
                    }
                }
        }

        /// <summary>
        /// Adds an object to the cache.
        /// </summary>
        protected virtual void CacheObject(K cacheKey, T objectToCache)
        {
            if (IsCacheable(cacheKey))
            {
                DateTime now = GetCurrentTime();
                lock (SyncRoot)
                {
                    ObjectCacheObj cacheObj = new ObjectCacheObj();
                    cacheObj._cachedObj = objectToCache;
                    _lastCacheOperation = now;
                    // Expiry is store time plus CacheDuration, so an entry stored at t with 60
                    // seconds expires at t + 60 s.
                    cacheObj._expiration = _lastCacheOperation + TimeSpan.FromSeconds((double)CacheDuration);
                    // The indexer replaces an existing entry for the key instead of throwing.
                    LookupCache[cacheKey] = cacheObj;
                    UpdateFIFOList(cacheKey);
                }
            }
        }

        /// <summary>
        /// Returns the current time.
        /// </summary>
        protected virtual DateTime GetCurrentTime()
        {
            return DateTimeHelper.Now;
        }

        /// <summary>
        /// Maximum number of items to cache. A value of zero means 
        /// no limit (limited to available memory).
        /// </summary>
        public virtual int Capacity
        {
            get { return _capacity; }
            set { _capacity = value; }
        }

        /// <summary>
        /// Time-to-live value in seconds. 
        /// (Time cached items are considered valid.)
        /// </summary>
        public int CacheDuration
        {
            get { return _cacheDuration; }
            set { _cacheDuration = value; }
        }

        /// <summary>
        /// Clears the cache of any objects.
        /// </summary>
        public void ClearCache()
        {
            // Resets the last-operation time to MinValue, so IsAnyExpired reports true on the
            // now-empty cache.
            lock (SyncRoot)
            {
                if (_lookupCache != null)
                {
                    _lookupCache.Clear();
                    _lookupCache = null;
                }
                if (_list != null)
                {
                    _list.Clear();
                    _list = null;
                }
                _lastCacheOperation = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Called when the cache is first created.
        /// </summary>
        protected virtual void OnCreateCache()
        {
        }

        /// <summary>
        /// Retrieves an object that is not cached.
        /// </summary>
        protected virtual T GetObject(K key)
        {
            // Reads that miss end here unless overridden, so ReadCache needs a subclass that loads
            // objects.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Writes an object to its store.
        /// </summary>
        protected virtual T WriteObject(K key, T obj)
        {
            // WriteCache needs a subclass that overrides this.
            throw new NotSupportedException();
        }

        /// <returns>true if cache has entries that are expired or the Cache is empty and has CacheExpiration has expired</returns>
        public virtual bool IsAnyExpired
        {
            get
            {
                bool expired = false;
                lock (SyncRoot)
                {
                    // Only reports; expired entries stay in the dictionary. With entries present,
                    // one expired entry is enough. When empty, it is true once CacheDuration has
                    // passed since the last store or clear.
                    if (LookupCache.Count > 0)
                    {
                        foreach (ObjectCacheObj obj in LookupCache.Values)
                        {
                            DateTime d = obj._expiration;
                            if (obj._expiration < GetCurrentTime())
                            {
                                expired = true;
                                break;
                            }
                        }
                    }
                    else
                        expired = _lastCacheOperation < (GetCurrentTime() - TimeSpan.FromSeconds((double)CacheDuration));
                }
                return expired;
            }
        }

        /// <returns>true if an unexpired object is cached for the key.</returns>
        public virtual bool PeekCache(K cacheKey, out T obj)
        {
            // Never loads on a miss and leaves FIFO order as it is, so a key that is only peeked
            // can still be evicted first.
            bool found = false;
            obj = default(T);
            if (IsCacheable(cacheKey))
            {
                ObjectCacheObj cacheObj = null;

                lock (SyncRoot)
                if (LookupCache.ContainsKey(cacheKey))
                {
                    cacheObj = LookupCache[cacheKey];
                    DateTime d = cacheObj._expiration;
                    if (cacheObj._expiration > GetCurrentTime())
                    {
                        obj = cacheObj._cachedObj;
                        found = true;
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Fetch any cached objects.
        /// </summary>
        /// <returns>null if key is not cached.</returns>
        public virtual T ReadCache(K cacheKey)
        {
            T rv;
            rv = default(T);
            // A null key returns default(T) without touching the cache or GetObject.
            if (cacheKey != null)
            {
                bool isCacheable = IsCacheable(cacheKey);
                bool cacheHit = false;
                if (isCacheable)
                {
                    ObjectCacheObj cacheObj = null;

                    lock (SyncRoot)
                    if (LookupCache.ContainsKey(cacheKey))
                    {
                        cacheObj = LookupCache[cacheKey];
                        DateTime d = cacheObj._expiration;
                        if (cacheObj._expiration > GetCurrentTime())
                        {
                            rv = cacheObj._cachedObj;
                            cacheHit = true;
                        }
                    }
                }
                // A cached null counts as a miss and reloads. A loaded null is not cached, so each
                // read of that key calls GetObject again.
                if (!cacheHit || rv == null)
                {
                    rv = GetObject(cacheKey);
                    if (rv != null && isCacheable)
                        CacheObject(cacheKey, rv);
                }
                else if (isCacheable && rv != null)
                    UpdateFIFOList(cacheKey);
            }
            return rv;
        }

        /// <summary>
        /// Writes an object and updates the cache.
        /// </summary>
        /// <param name="cacheKey"></param>
        /// <param name="obj"></param>
        public virtual T WriteCache(K cacheKey, T obj)
        {
            ObjectCacheObj cacheObj = null;
            bool isCacheable = IsCacheable(cacheKey);
            if (isCacheable)
            {                
                // The entry is found before the write so it can be updated in place afterwards.
                lock (SyncRoot)
                if (LookupCache.ContainsKey(cacheKey))
                {
                    cacheObj = LookupCache[cacheKey];
                }
            }
            try
            {
                obj = WriteObject(cacheKey, obj);
            }
            catch (Exception)
            {
                // On failure the key is dropped before rethrowing, so the old value can't be read
                // back as current.
                RemoveKey(cacheKey);
                throw;
            }
            // An in-place update restarts the expiry but leaves the FIFO position as it was.
            if (cacheObj != null) lock (SyncRoot)
            {
                cacheObj._cachedObj = obj;
                cacheObj._expiration = GetCurrentTime() + TimeSpan.FromSeconds((double)CacheDuration);
            }
            else if (isCacheable)
            {
                CacheObject(cacheKey, obj);
            }
            return obj;
        }

        /// <summary>
        /// Remove all cached object based on key
        /// </summary>
        /// <param name="cacheKey"></param>
        public void RemoveKey(K cacheKey)
        {
            lock (SyncRoot)
            {
                LookupCache.Remove(cacheKey);
                // Removes the first match only. UpdateFIFOList moves an existing key instead of
                // adding it again, so the list holds no duplicates.
                KeyList.Remove(cacheKey);
            }
        }

        /// <summary>
        /// Holds specified object and expiration time.
        /// </summary>
        protected class ObjectCacheObj
        {
#pragma warning disable 162
            /// <summary>
            /// Object to be cached.
            /// </summary>
            public T _cachedObj;
            /// <summary>
            /// Expiration time of the cached object.
            /// </summary>
            public DateTime _expiration;

        }

    }

    /// <summary>
    /// Cache of known primary keys.
    /// </summary>
    internal class PrimaryKeyCache : ObjectCacheBase<CachedPrimaryKey, CachedPrimaryKey>
    {
        /// <summary>
        /// Determine if a primary key is cached.
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="foreignValue"></param>
        /// <returns></returns>
        public bool PrimaryKeyExists(string tableName, object foreignValue)
        {
            // True only for an unexpired entry, so a key past its CacheDuration counts as unknown.
            return GetCachedKey(tableName, foreignValue) != null;
        }

        /// <summary>
        /// Determine if cached key exists
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="foreignValue"></param>
        /// <returns></returns>
        public CachedPrimaryKey GetCachedKey(string tableName, object foreignValue)
        {          
                CachedPrimaryKey k;
                // A new key instance finds the stored one through value equality, and the stored
                // instance is returned.
                if (PeekCache(new CachedPrimaryKey(tableName, foreignValue), out k))
                    return k;
                else
                    return null;           
        }

        /// <summary>
        /// Cache a primary key
        /// </summary>
        /// <param name="foreignValue"></param>
        /// <param name="tableName"></param>
        public void CachePrimaryKey(string tableName, object foreignValue)
        {
            CachedPrimaryKey key = new CachedPrimaryKey(tableName, foreignValue);
            // The key is its own value. Storing it again replaces the entry and restarts its
            // expiry.
            CacheObject(key, key);
        }
    }
}
