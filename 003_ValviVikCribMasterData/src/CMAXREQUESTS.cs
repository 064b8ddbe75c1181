/*
 * Represents one row of request data as a Csla/Wilson ORMapper entity with ten data fields and an
 * integer key. Each public property setter compares the incoming value with its backing field, and
 * only on a real change does it raise change notifications around the assignment. The mapper
 * instead reads and writes the backing fields by name through the IObjectHelper indexer, which
 * skips those notifications. The key is both the value and the member name reported to
 * PersistBase, and it is also the sort order.
 */
using System;
using System.Data.SqlClient;
using ValviVik.CribMaster.Data.Util;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Wilson.ORMapper;

namespace ValviVik.CribMaster.Data
{
	[Serializable()]
	[System.ComponentModel.DataObject(true)]
	public class CMAXREQUESTS : PersistBase<CMAXREQUESTS>, Wilson.ORMapper.IObjectHelper, IComparable<CMAXREQUESTS>
	{
		#region Type Information
		#region Variables
		private int _id;
		/// <summary>
		/// Marks Id as primary key and identity for data-bound designers; the internal setter keeps
		/// code outside this assembly from changing it.
		/// </summary>
		[System.ComponentModel.DataObjectField(true, true)]
		[System.ComponentModel.ReadOnly(true)]
		public int Id
		{
			get { return _id; }
			internal set
			{
				// Every setter follows this pattern. OnPropertyChanging receives the old value and
				// the backing field name, the same string the indexer and GetPrimaryKeyMember use.
				// Assigning an equal value raises nothing.
				if (_id != value)
				{
					OnPropertyChanging("Id", _id, "_id");
					_id = value;
					OnPropertyChanged("Id");
				}
			}
		}

		private int? _status;
		public int? Status
		{
			get { return _status; }
			set
			{
				if (_status != value)
				{
					OnPropertyChanging("Status", _status, "_status");
					_status = value;
					OnPropertyChanged("Status");
				}
			}
		}

		private string _computerName;
		public string ComputerName
		{
			get { return _computerName; }
			set
			{
				if (_computerName != value)
				{
					OnPropertyChanging("ComputerName", _computerName, "_computerName");
					_computerName = value;
					OnPropertyChanged("ComputerName");
				}
			}
		}

		private DateTime? _requestDate;
		public DateTime? RequestDate
		{
			get { return _requestDate; }
			set
			{
				if (_requestDate != value)
				{
					OnPropertyChanging("RequestDate", _requestDate, "_requestDate");
					_requestDate = value;
					//coerce the date to strip the milliseconds so
					//that WOR does not attempt to update the value on a save
					//when the values are really the same except for milliseconds
					Utilities.StripMilliseconds(ref _requestDate);
					// The comparison above uses the unstripped value. So assigning 10:00:00.500
					// over a stored 10:00:00.000 still raises both notifications, even though the
					// stored value ends up the same after stripping.
					OnPropertyChanged("RequestDate");
				}
			}
		}

		private string _requestor;
		public string Requestor
		{
			get { return _requestor; }
			set
			{
				if (_requestor != value)
				{
					OnPropertyChanging("Requestor", _requestor, "_requestor");
					_requestor = value;
					OnPropertyChanged("Requestor");
				}
			}
		}

		private string _action;
		public string Action
		{
			get { return _action; }
			set
			{
				if (_action != value)
				{
					OnPropertyChanging("Action", _action, "_action");
					_action = value;
					OnPropertyChanged("Action");
				}
			}
		}

		private string _cribBin;
		public string CribBin
		{
			get { return _cribBin; }
			set
			{
				if (_cribBin != value)
				{
					OnPropertyChanging("CribBin", _cribBin, "_cribBin");
					_cribBin = value;
					OnPropertyChanged("CribBin");
				}
			}
		}

		private int? _quantity;
		public int? Quantity
		{
			get { return _quantity; }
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

		private int? _binQuantity;
		public int? BinQuantity
		{
			get { return _binQuantity; }
			set
			{
				if (_binQuantity != value)
				{
					OnPropertyChanging("BinQuantity", _binQuantity, "_binQuantity");
					_binQuantity = value;
					OnPropertyChanged("BinQuantity");
				}
			}
		}

		private int? _batchID;
		public int? BatchID
		{
			get { return _batchID; }
			set
			{
				if (_batchID != value)
				{
					OnPropertyChanging("BatchID", _batchID, "_batchID");
					_batchID = value;
					OnPropertyChanged("BatchID");
				}
			}
		}

		private string _instructions;
		public string Instructions
		{
			get { return _instructions; }
			set
			{
				if (_instructions != value)
				{
					OnPropertyChanging("Instructions", _instructions, "_instructions");
					_instructions = value;
					OnPropertyChanged("Instructions");
				}
			}
		}
		#endregion
		#endregion

		#region Constructors
		/// <summary>
		/// Takes no tracking argument. The public constructor below forwards startTracking to
		/// PersistBase.
		/// </summary>
		protected CMAXREQUESTS()
		{
		}

		public CMAXREQUESTS(bool startTracking)
			: base(startTracking)
		{
		}
		#endregion

		#region Primary Key(s)
		/// <summary>
		/// Returns the boxed _id; this is 0 until a key has been assigned.
		/// </summary>
		public override object GetPrimaryKeyValue()
		{
			return _id;
		}

		/// <summary>
		/// Must match the "_id" case in the indexer, since both identify the key by field name.
		/// </summary>
		protected override string GetPrimaryKeyMember()
		{
			return "_id";
		}
		#endregion

		#region IObjectHelper Impl
		/// <summary>
		/// Lets the mapper get or set fields by backing field name. Writes here bypass the property
		/// setters, so they raise no change notifications and do not strip milliseconds from
		/// _requestDate. Any name without a case throws.
		/// </summary>
		object Wilson.ORMapper.IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_id":
						return _id;
					case "_status":
						return _status;
					case "_computerName":
						return _computerName;
					case "_requestDate":
						return _requestDate;
					case "_requestor":
						return _requestor;
					case "_action":
						return _action;
					case "_cribBin":
						return _cribBin;
					case "_quantity":
						return _quantity;
					case "_binQuantity":
						return _binQuantity;
					case "_batchID":
						return _batchID;
					case "_instructions":
						return _instructions;
					default:
						throw new System.Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
				// A null arriving while loading leaves the field at its current value, for example
				// 0 for _id or null for the others. Outside loading, a null for "_id" fails the
				// unboxing cast to int.
				if (value == null && this.IsLoading) return;
				switch (memberName)
				{
					case "_id":
						// Each cast requires the boxed value to be exactly that type. For example,
						// a long for "_id" or a DateTime passed where int? is expected throws
						// InvalidCastException.
						_id = (int)(value);
						break;
					case "_status":
						_status = (int?)(value);
						break;
					case "_computerName":
						_computerName = (string)(value);
						break;
					case "_requestDate":
						_requestDate = (DateTime?)(value);
						break;
					case "_requestor":
						_requestor = (string)(value);
						break;
					case "_action":
						_action = (string)(value);
						break;
					case "_cribBin":
						_cribBin = (string)(value);
						break;
					case "_quantity":
						_quantity = (int?)(value);
						break;
					case "_binQuantity":
						_binQuantity = (int?)(value);
						break;
					case "_batchID":
						_batchID = (int?)(value);
						break;
					case "_instructions":
						_instructions = (string)(value);
						break;
					default:
						throw new System.Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}
		#endregion

		#region IComparable<CMAXREQUESTS> Impl
		/// <summary>
		/// Orders by _id alone, so ids 3 and 7 give a negative result. A null other throws because
		/// its field is read directly.
		/// </summary>
		public int CompareTo(CMAXREQUESTS other)
		{
			return this._id.CompareTo(other._id);
		}
		#endregion
	}
}
