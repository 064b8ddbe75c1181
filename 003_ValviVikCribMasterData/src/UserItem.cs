/*
 * Generic base for persisted records keyed by an Id and an ItemNumber, where T is the concrete
 * subclass. Before a save, new records and records whose Id or ItemNumber changed are checked
 * against the database for another row with the same pair. The object's identity joins both values
 * as "id:item", while GetPrimaryKeyValue and CompareTo use Id alone. Setters raise notifications
 * only on real changes; the IObjectHelper indexer reads and writes the two backing fields directly
 * and throws on any other member name.
 */
using System;
using Csla.WORMapper.Util;
using Wilson.ORMapper;
using Csla;
using Csla.Data;
using Csla.WORMapper;
using Csla.Validation;
using ValviVik.CribMaster.Data.NameValueLists;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;
using System.ComponentModel;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// Base class for ItemNumber/User relationship tables (Supervisor and Users)
	/// </summary>
    [Serializable, DataObject(true)]
    public class UserItem<T> : PersistBase<T>, IUserItemData, IDeferredDelete, IObjectHelper, IComparable<T>
        where T : UserItem<T>
    {
        /// <summary>
        /// Held as a registered property through GetProperty and SetProperty rather than a backing
        /// field, and not reachable through the IObjectHelper indexer.
        /// </summary>
        private static PropertyInfo<bool> DeferredDeleteProperty = RegisterProperty(new PropertyInfo<bool>("DeferredDelete"));

        protected override void DataPortal_Create()
        {
            base.DataPortal_Create();
        }

        protected override object GetIdValue()
        {
            // For example, Id "E1" and ItemNumber "100" give "E1:100"; a null part concatenates as
            // empty, so a null Id gives ":100".
            return Id + ":" + ItemNumber;
        }

        public bool DeferredDelete
        {
            get { return GetProperty(DeferredDeleteProperty); }
            set { SetProperty(DeferredDeleteProperty, value); }
        }

        #region Validation Rules

        protected override void AddKeyValidationRules()
        {
            // The same rule is attached to both key properties, so a change to either one runs the
            // check again.
            ValidationRules.AddRule<UserItem<T>>(UniqueRecord, "Id");
            ValidationRules.AddRule<UserItem<T>>(UniqueRecord, "ItemNumber");
        }

        protected static bool UniqueRecord(UserItem<T> target, RuleArgs e)
        {
            // Saved records with neither key changed skip the query, so they are never counted
            // against their own row.
            if (target.IsNew || target.IsDirtyProperty("Id") || target.IsDirtyProperty("ItemNumber"))
            {
                // Any row with this pair fails the rule; e.g. a new record with Id "E1" and
                // ItemNumber "100" fails once such a row exists.
                if (Count("ID={0} AND ITEMNUMBER={1}", target.Id, target.ItemNumber) > 0)
                {
                    e.Description = String.Format("Record of type {0} with {1} key/value '{2};{3}' already exists. Value must be unique.", "UserItem<T>", "Id;ItemNumber", target.Id, target.ItemNumber);
                    return false;
                }
            }

            return true;

        }

        #endregion

        #region Properties
		private string _id;
		private string _itemNumber;

        /// <summary>
        /// Both Id and ItemNumber are marked as key fields for data binding, though
        /// GetPrimaryKeyValue reports only Id.
        /// </summary>
        [System.ComponentModel.DataObjectField(true, false)]
		public string Id
		{
			get { return _id; }
			set
			{
				if(_id != value)
				{
					OnPropertyChanging("Id", _id, "_id");
					_id = value;
					OnPropertyChanged("Id");
				}
			}
		}

		[Indexable()]
		[System.ComponentModel.DataObjectField(true, false)]
		public string ItemNumber
		{
			get { return _itemNumber; }
			set
			{
				if(_itemNumber != value)
				{
					OnPropertyChanging("ItemNumber", _itemNumber, "_itemNumber");
					_itemNumber = value;
					OnPropertyChanged("ItemNumber");
				}
			}
		}

		#endregion

		#region Constructors

		protected UserItem()
		{
			// Prevent direct creation
		}

		#endregion

        #region "IObjectHelper Members"

        public override object GetPrimaryKeyValue()
        {
			return _id;
		}

        protected override string GetPrimaryKeyMember()
        {
			return "_id";
        }

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_id": return _id;
					case "_itemNumber": return _itemNumber;
					// Unlike CraftCode, there is no base handler for other names; any unlisted
					// field name throws here.
					default: throw new Exception("Mapping: IObjectHelper Get is missing member case " + memberName);
				}
			}
			set
			{
				// During loading a null value is skipped, leaving the field unchanged.
				if (value == null && IsLoading)
					return;
				switch (memberName)
				{
					case "_id": _id = (string) value; break;
					case "_itemNumber": _itemNumber = (string) value; break;
					default: throw new Exception("Mapping: IObjectHelper Set is missing member case " + memberName); 
				}
			}
		}
        #endregion

        #region "IComparable" Implementations
	        public int CompareTo(T other)
	        {
		        // Records with the same Id but different ItemNumbers compare as equal (0).
		        return string.Compare(_id, other._id);
	        }
        #endregion    
    }
}
