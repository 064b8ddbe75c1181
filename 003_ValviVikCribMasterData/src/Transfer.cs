/*
 * Holds a persisted record with an integer key Id and seven values: employee number and name, item
 * number and name, source and destination bin, and a nullable quantity. Setters notify with the
 * old value before and after each real change. The mapper reaches the backing fields by name
 * through the indexer, where "_id" matches GetPrimaryKeyMember. CompareTo orders records by Id.
 */
using System;
using System.ComponentModel;
using Wilson.ORMapper;
using Csla;
using Csla.WORMapper;
using Csla.Core;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// This class uses the Wilson ORMapper framework.
	/// </summary>
	[Serializable]
    [DataObject(true)]
    public class Transfer : PersistBase<Transfer>,
					IObjectHelper, System.IComparable<Transfer>
	{
        private int _id = default(int);
        private string _cribEmplNumber = default(string);
        private string _cribEmplName = default(string);
        private string _itemNumber = default(string);
        private string _itemName = default(string);
        private string _fromBin = default(string);
        private string _toBin = default(string);
        private int? _quantity = default(int?);

		#region Properties
		/// <summary>
		/// Id is read-only to data binding and has an internal setter; DataObjectField marks it as
		/// the primary key and an identity column.
		/// </summary>
		[ReadOnly(true)]
        [DataObjectField(true, true)]
        public int Id
        {
            get { return _id;}
			internal set
			{
				if (_id != value)
				{
					OnPropertyChanging("Id", _id, "_id");
					_id = value;
					OnPropertyChanged("Id");
				}
			}
        }

        /// <summary>
        /// Every setter ignores equal values; otherwise it raises OnPropertyChanging with the old
        /// value and field name, assigns, then raises OnPropertyChanged.
        /// </summary>
        public string CribEmplNumber
        {
            get { return _cribEmplNumber;}
			set
			{
				if (_cribEmplNumber != value)
				{
					OnPropertyChanging("CribEmplNumber", _cribEmplNumber, "_cribEmplNumber");
					_cribEmplNumber = value;
					OnPropertyChanged("CribEmplNumber");
				}
			}
        }

        public string CribEmplName
        {
            get { return _cribEmplName;}
			set
			{
				if (_cribEmplName != value)
				{
					OnPropertyChanging("CribEmplName", _cribEmplName, "_cribEmplName");
					_cribEmplName = value;
					OnPropertyChanged("CribEmplName");
				}
			}
        }

        public string ItemNumber
        {
            get { return _itemNumber;}
			set
			{
				if (_itemNumber != value)
				{
					OnPropertyChanging("ItemNumber", _itemNumber, "_itemNumber");
					_itemNumber = value;
					OnPropertyChanged("ItemNumber");
				}
			}
        }

        public string ItemName
        {
            get { return _itemName;}
			set
			{
				if (_itemName != value)
				{
					OnPropertyChanging("ItemName", _itemName, "_itemName");
					_itemName = value;
					OnPropertyChanged("ItemName");
				}
			}
        }

        public string FromBin
        {
            get { return _fromBin;}
			set
			{
				if (_fromBin != value)
				{
					OnPropertyChanging("FromBin", _fromBin, "_fromBin");
					_fromBin = value;
					OnPropertyChanged("FromBin");
				}
			}
        }

        public string ToBin
        {
            get { return _toBin;}
			set
			{
				if (_toBin != value)
				{
					OnPropertyChanging("ToBin", _toBin, "_toBin");
					_toBin = value;
					OnPropertyChanged("ToBin");
				}
			}
        }

        /// <summary>
        /// The nullable compare makes null to 4 and 4 to null both count as changes.
        /// </summary>
        public int? Quantity
        {
            get { return _quantity;}
			set
			{
				if (_quantity != value)
				{
					OnPropertyChanging("Quantity", _quantity, "_quantity");
					_quantity = value;
					OnPropertyChanged("Quantity");
				}
			}
        }
		#endregion

		#region Constructors
		protected Transfer() { }

		public Transfer(bool startTracking) : base(startTracking) { }
		#endregion

		#region Methods
		/// <summary>
		/// Returns the same field that GetPrimaryKeyMember names, so both report one key.
		/// </summary>
		public override object GetPrimaryKeyValue()
		{
			return _id;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_id";
		}

		#endregion

		#region IObjectHelper Members

		/// <summary>
		/// Reads and writes fields by backing-field name without raising notifications; any name
		/// not listed throws.
		/// </summary>
		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_id": return _id;
					case "_cribEmplNumber": return _cribEmplNumber;
					case "_cribEmplName": return _cribEmplName;
					case "_itemNumber": return _itemNumber;
					case "_itemName": return _itemName;
					case "_fromBin": return _fromBin;
					case "_toBin": return _toBin;
					case "_quantity": return _quantity;
					default: throw new Exception(string.Format("Mapping: "
						+ "IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
				// A null during loading keeps the current value; outside loading, null passes to
				// the casts, and the _id case needs a non-null value.
				if (value == null && IsLoading)
					return;

				switch (memberName)
				{
					case "_id": _id = (int)value; break;
					case "_cribEmplNumber": _cribEmplNumber = (string)value; break;
					case "_cribEmplName": _cribEmplName = (string)value; break;
					case "_itemNumber": _itemNumber = (string)value; break;
					case "_itemName": _itemName = (string)value; break;
					case "_fromBin": _fromBin = (string)value; break;
					case "_toBin": _toBin = (string)value; break;
					case "_quantity": _quantity = (int?)value; break;
					default: throw new Exception(string.Format("Mapping: "
						+ "IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<Transfer> Members

		/// <summary>
		/// Orders transfers by Id; for example, Id 12 compared with Id 7 returns 1.
		/// </summary>
		public int CompareTo(Transfer other)
		{
			if (_id == other._id) return 0;
			else if (_id > other._id) return 1;
			else return -1;
		}

		#endregion
	}
}
