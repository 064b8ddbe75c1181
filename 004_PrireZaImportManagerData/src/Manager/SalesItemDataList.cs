/*
 * Holds the SalesItemData children of a SalesItemManager, with a back reference to that manager,
 * and exposes them through IBusinessObjectCollection. The list's validity is derived from its
 * children. Searches are linear scans. The predicate-based Find does the scanning, and FindItem
 * uses it to match an item on MfrPartNumber. The overloads that take nStart and return nIndex let
 * a caller resume the scan after a previous match.
 */
using System;
using System.Linq;
using PrireZa.ImportManager.Data.NameValueLists;
using Csla;
using Csla.Serialization;


using Csla.WORMapper;
using Wilson.ORMapper;

namespace PrireZa.ImportManager.Data.Manager
{
	[Serializable]
	public class SalesItemDataList : TransactionalObjectEditableRootListBase<SalesItemDataList, SalesItemData>, IBusinessObjectCollection
	{
        #region IBusinessObjectCollection explicit

        IBusinessObject IBusinessObjectCollection.this[int nIndex] { get { return this[nIndex]; } }
        /// <summary>
        /// Stops at the first invalid child and returns false. An empty list counts as valid.
        /// </summary>
        bool IBusinessObjectCollection.IsValid { get { foreach (SalesItemData item in this) if (!item.IsValid) return false; return true; } }
        int IBusinessObjectCollection.Count { get { return Count; } }

        #endregion IBusinessObjectCollection explicit

        #region Manager

        private SalesItemManager _manager = null;

        public SalesItemManager Manager
        {
            get { return _manager; }
            set
            {
                // Assigning the manager already held does nothing, and no change notification is
                // raised in either case.
                if (!Object.Equals(_manager, value))
                {
                    _manager = value;
                }
            }
        }

        #endregion Manager

        /// <summary>
        /// Gets a value indicating whether this object is valid.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this object is valid; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsValid
        {
            get
            {
                return this.FirstOrDefault(child => !child.IsValid) == null;
            }
        }

        /// <summary>
        /// Returns the child at the given index as it stands.
        /// </summary>
        public override SalesItemData SaveItem(int index)
        {
            return this[index];
        }

        #region Find Issue Item

        public SalesItemData FindItem(string ItemNumber)
        {
            int nIndex = 0;

            // Scans from position 0 and discards the index of the match.
            return FindItem(ItemNumber, 0, out nIndex);
        }

        public SalesItemData FindItem(string ItemNumber, int nStart, out int nIndex)
        {
            // string.Equals with no comparison argument is ordinal and case-sensitive, so "ab-1"
            // does not match "AB-1". A null ItemNumber matches only items whose MfrPartNumber is
            // null.
            return Find(x => string.Equals(x.MfrPartNumber, ItemNumber), nStart, out nIndex);
        }

        #endregion Find Issue Item

        #region Find/Filter
        // allows a caller to decide what child row is being searched for
        public SalesItemData Find(Func<SalesItemData, bool> decide)
        {
            int nIndex = 0;

            return Find(decide, 0, out nIndex);
        }

        public SalesItemData Find(Func<SalesItemData, bool> decide, int nStart, out int nIndex)
        {
            // nIndex stays -1 whenever no match is found, including when nStart is at or beyond
            // Count. For example, with Count 3 and nStart 5 the result is null and nIndex is -1.
            nIndex = -1;

            if (nStart < Count)
            {
                for (int i = nStart; i < Count; i++)
                {
                    // The first match wins. If items 1 and 2 both match and nStart is 0, the
                    // result is item 1 with nIndex 1. Calling again with nStart 2 returns item 2.
                    if (decide(this[i]))
                    {
                        nIndex = i;

                        return this[i];
                    }
                }
            }

            return null;
        }

        #endregion Find/Filter
    }
}
