/*
 * Supplies AutoLoadObjectCache with WORMapper loading. The full list comes from
 * GetEditableRootList with an empty filter, entries are keyed by primary key, misses load through
 * Get, and writes go through Save. It can also clear itself on rollback.
 */
using System.Collections;
using System.Collections.Generic;
using ValviVik.CribMaster.Util;

namespace Csla.WORMapper.Util
{
	public class ObjectCache<T, K> : AutoLoadObjectCache<T, K> where T : WORMapperBusinessBase<T>
	{
		protected override IList<T> GetObjectList()
		{
			return WORMapperBusinessBase<T>.GetEditableRootList("");
		}

		protected override K GetCacheKey(T objectToCache)
		{
			// The boxed primary key must be exactly of type K. An int key with K as long throws
			// InvalidCastException.
			return (K)objectToCache.GetPrimaryKeyValue();
		}

		protected override T GetObject(K key)
		{
			return WORMapperBusinessBase<T>.Get(key);
		}


		protected override T WriteObject(K key, T obj)
		{
			T newobj = obj.Save();
			return newobj;
		}


		private bool _autoLoad = false;

		public ObjectCache()
			: base()
		{

		}

		public bool FlushOnTransactionRollback
		{
			get
			{
				return _autoLoad;
			}
			set
			{
				if (value != _autoLoad)
				{
					_autoLoad = value;
					// The static event holds this cache while the flag is on. Removing with a new
					// delegate works because delegates compare by target and method.
					if (_autoLoad)
						TransactionContext.TransactionEvent += new TransactionContext.TransactionEventHandler(TransactionContext_TransactionEvent);
					else
						TransactionContext.TransactionEvent -= new TransactionContext.TransactionEventHandler(
							TransactionContext_TransactionEvent);
				}
			}
		}

		void TransactionContext_TransactionEvent(object sender, TransactionContext.TransactionEventArgs args)
		{
		    if (args.TransType == TransactionContext.TransactionType.Rollback && 
		        args.Context.DatabaseKey == WORMapperBusinessBase<T>.DatabaseKey )
		            {
                        ClearCache();
                    }
        }



	}
}
