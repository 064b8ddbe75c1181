using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using ValviVik.CribMaster.Util;
using System.ComponentModel;
using Csla;

namespace Csla.WORMapper.Util
{
	/// <summary>
	/// Provides a caching pattern that can be used to store any collection
	/// of objects
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <typeparam name="K"></typeparam>
	public abstract class AutoLoadObjectCache<T, K> : ObjectCacheBase<T, K>
	{
		private bool _autoLoad = false;

		#region Virtuals

		/// <summary>
		/// Returns the list of objects to load into the cache.
		/// </summary>
		/// <returns></returns>
		protected abstract IList<T> GetObjectList();

		/// <summary>
		/// Provides indexing for cached objects.
		/// </summary>
		/// <param name="objectToCache"></param>
		/// <returns></returns>
		protected abstract K GetCacheKey(T objectToCache);

		#endregion
		#region Overrides
		protected override void OnCreateCache()
		{
			// Auto-loading fills the cache completely when it is created.
			if (AutoLoad)
				LoadCache();
		}

		/// <summary>
		/// Optionally flush the object cache and load from objects.
		/// </summary>
		/// <param name="bFlush"></param>
		public void LoadCache(bool bFlush)
		{
			// The list is fetched outside the lock so that a slow load does not block readers, and
			// the cache is then cleared and refilled in one locked step.
			IList<T> tList = GetObjectList();

            lock (SyncRoot)
            {
                if (bFlush)
                    LookupCache.Clear();
                foreach (T t in tList)
                {
                    CacheObject(GetCacheKey(t), t);
                }
            }
		}
		/// <summary>
		/// Flush the object cache and load from objects.
		/// </summary>
		public void LoadCache()
		{
			LoadCache(true);
		}

		public void CacheObject(T obj)
		{
			CacheObject(GetCacheKey(obj), obj);
		}

		public T WriteCache(T obj)
		{
			return WriteCache(GetCacheKey(obj), obj);
		}
		#endregion
		#region Public Properties
		/// <summary>
		/// Call LoadCache on creation of cache
		/// </summary>
		public bool AutoLoad
		{
			get { return _autoLoad; }
			set
			{
				// Auto-load and a capacity limit exclude each other, since a full load could
				// exceed the capacity. The order in which they are set does not matter, because
				// each setter checks the other.
				if (value && this.Capacity > 0)
					throw new ArgumentException("AutoLoad can not be set for capacity-limited cache");
				_autoLoad = value;
			}
		}

		/// <summary>
		/// Capacity is the maximum number of objects that can be cached.
		/// Default is zero (cache all objects)
		/// 
		/// NOTE: this can not be set for a read-all from database
		/// scenario (AutoLoad == true)
		/// </summary>
		public override int Capacity
		{
			get
			{
				return base.Capacity;
			}
			set
			{
                if (value > 0 && AutoLoad)
                    throw new ArgumentException("Capacity can not be set for auto-loading cache");
                base.Capacity = value;
			}
		}
		#endregion
		#region Public Methods

		/// <summary>
		/// Returns a snapshot of the list of cached objects.
		/// 
		/// PropertyNameObjectChanged events will propagate. But relationships
		/// added/removed won't unless the FK key value changes.
		/// </summary>
		/// <returns></returns>
		public IList<T> GetList()
		{
			// An automatic reload happens only for auto-loading caches that have an expired entry;
			// all other caches return their current contents.
			return GetList(AutoLoad && IsAnyExpired);
		}

		/// <summary>
		/// Returns a snapshot of the list of cached objects.
		/// 
		/// PropertyNameObjectChanged events will propagate. But relationships
		/// added/removed won't unless the FK key value changes.
		/// </summary>
		/// <returns></returns>
		public IList<T> GetList(bool bForceReload)
		{
			if (bForceReload)
				LoadCache();

			// Sorting needs T to be comparable, or Array.Sort throws.
			T[] objList = GetCacheContents(true);

			// Make BindingList so that
			// list is synchronized with PropertyChanged
			// events in the cached object.
			BindingList<T> list = new BindingList<T>(objList);
			return list;
		}

		/// <summary>
		/// Returns snapshot of cache contents as an array.
		/// </summary>
		/// <param name="bSort">Whether to sort the resulting array.</param>
		/// <returns></returns>
		public T[] GetCacheContents(bool bSort)
		{
            T[] objList;
            int nIndex;

            lock (SyncRoot)
            {
                objList = new T[LookupCache.Count];
                nIndex = 0;
                foreach (ObjectCacheObj objCacheObj in LookupCache.Values)
                {
                    objList[nIndex++] = objCacheObj._cachedObj;
                }
            }

			// sort if not yet sorted
			if (bSort)
				Array.Sort<T>(objList);

			return objList;
		}

        /// <summary>
        /// Locates an object in the cache based on the supplied decision delegate
        /// </summary>
        /// <param name="decide">Delegate that makes a decision on what is the right object.</param>
        /// <returns></returns>
		public T LocateCacheEntry(Func<T, bool> decide)
		{
            // The delegate runs while the cache lock is held, so it must not call back into this
            // cache from another thread.
            lock (SyncRoot)
            {
                foreach (ObjectCacheObj objCacheObj in LookupCache.Values)
                    if (decide(objCacheObj._cachedObj))
                        return objCacheObj._cachedObj;
            }
            // When nothing matches, the result is default(T), which is null for reference types.
            return default(T);
		}
		#endregion
	}
}
