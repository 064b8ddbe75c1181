/*
 * Adds to pItem the fields filled from machine configuration sheets. Each sits behind a property
 * that, only when the value really changes, raises OnPropertyChanging with the old value and the
 * field name and then raises OnPropertyChanged. GetSheetMember and SetSheetMember reach the same
 * fields by backing-field name and touch them directly, so they raise no change events. The
 * field-name strings in the setters and in both switches must agree, or a lookup ends in the
 * missing-member exception.
 */
namespace PrireZa.ImportManager.Data
{
    using System;

    /// <summary>
    /// The columns of the machine configuration sheets that an item of a machine is staged with:
    /// a ProStock sheet gives the order data, a toolbox sheet the location, serial number and date
    /// on hand; both the account and cost centre.
    /// </summary>
    public partial class pItem
    {
		private string _description;
		private string _orderNo;
		/// <summary>
		/// OrderQty and IssueType default to 0, while UnitPrice and OnHandSince are nullable and
		/// start as null.
		/// </summary>
		private int _orderQty;
		private double? _unitPrice;
		private string _comments;
		private string _unit;
		private int _issueType;
		private string _accountNo;
		private string _costCenter;
		private string _cribBinNO;
		private string _serialNo;
		private DateTime? _onHandSince;

		public string Description
		{
			get { return _description; }
			set
			{
				if (_description != value)
				{
					OnPropertyChanging("Description", _description, "_description");
					_description = value;
					this.OnPropertyChanged("Description");
				}
			}
		}

		public string OrderNo
		{
			get { return _orderNo; }
			set
			{
				if (_orderNo != value)
				{
					OnPropertyChanging("OrderNo", _orderNo, "_orderNo");
					_orderNo = value;
					this.OnPropertyChanged("OrderNo");
				}
			}
		}

		public int OrderQty
		{
			get { return _orderQty; }
			set
			{
				if (_orderQty != value)
				{
					OnPropertyChanging("OrderQty", _orderQty, "_orderQty");
					_orderQty = value;
					this.OnPropertyChanged("OrderQty");
				}
			}
		}

		public double? UnitPrice
		{
			get { return _unitPrice; }
			// The lifted != treats two nulls as equal, but NaN never equals itself, so assigning
			// NaN again raises the events every time.
			set
			{
				if (_unitPrice != value)
				{
					OnPropertyChanging("UnitPrice", _unitPrice, "_unitPrice");
					_unitPrice = value;
					this.OnPropertyChanged("UnitPrice");
				}
			}
		}

		public string Comments
		{
			get { return _comments; }
			set
			{
				if (_comments != value)
				{
					OnPropertyChanging("Comments", _comments, "_comments");
					_comments = value;
					this.OnPropertyChanged("Comments");
				}
			}
		}

		public string Unit
		{
			get { return _unit; }
			set
			{
				if (_unit != value)
				{
					OnPropertyChanging("Unit", _unit, "_unit");
					_unit = value;
					this.OnPropertyChanged("Unit");
				}
			}
		}

		public int IssueType
		{
			get { return _issueType; }
			set
			{
				if (_issueType != value)
				{
					OnPropertyChanging("IssueType", _issueType, "_issueType");
					_issueType = value;
					this.OnPropertyChanged("IssueType");
				}
			}
		}

		public string AccountNo
		{
			get { return _accountNo; }
			set
			{
				if (_accountNo != value)
				{
					OnPropertyChanging("AccountNo", _accountNo, "_accountNo");
					_accountNo = value;
					this.OnPropertyChanged("AccountNo");
				}
			}
		}

		public string CostCenter
		{
			get { return _costCenter; }
			set
			{
				if (_costCenter != value)
				{
					OnPropertyChanging("CostCenter", _costCenter, "_costCenter");
					_costCenter = value;
					this.OnPropertyChanged("CostCenter");
				}
			}
		}

		public string CribBinNO
		{
			get { return _cribBinNO; }
			set
			{
				if (_cribBinNO != value)
				{
					OnPropertyChanging("CribBinNO", _cribBinNO, "_cribBinNO");
					_cribBinNO = value;
					this.OnPropertyChanged("CribBinNO");
				}
			}
		}

		public string SerialNo
		{
			get { return _serialNo; }
			set
			{
				if (_serialNo != value)
				{
					OnPropertyChanging("SerialNo", _serialNo, "_serialNo");
					_serialNo = value;
					this.OnPropertyChanged("SerialNo");
				}
			}
		}

		public DateTime? OnHandSince
		{
			get { return _onHandSince; }
			// DateTime equality compares ticks and ignores Kind, so assigning a value with the
			// same ticks but another Kind raises no events.
			set
			{
				if (_onHandSince != value)
				{
					OnPropertyChanging("OnHandSince", _onHandSince, "_onHandSince");
					_onHandSince = value;
					this.OnPropertyChanged("OnHandSince");
				}
			}
		}

		/// <summary>
		/// Returns the field for a backing-field name such as "_orderNo". A property name like
		/// "OrderNo" is not matched and throws.
		/// </summary>
		object GetSheetMember(string memberName)
		{
			switch (memberName)
			{
				case "_description": return _description;
				case "_orderNo": return _orderNo;
				case "_orderQty": return _orderQty;
				case "_unitPrice": return _unitPrice;
				case "_comments": return _comments;
				case "_unit": return _unit;
				case "_issueType": return _issueType;
				case "_accountNo": return _accountNo;
				case "_costCenter": return _costCenter;
				case "_cribBinNO": return _cribBinNO;
				case "_serialNo": return _serialNo;
				case "_onHandSince": return _onHandSince;
				// Any name outside these twelve throws instead of returning null, so a caller can
				// tell a missing mapping from an empty value.
				default:
					throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
			}
		}

		/// <summary>
		/// Writes straight to the field with no change events and no IsLoading check, so every
		/// value, null included, reaches the cast.
		/// </summary>
		void SetSheetMember(string memberName, object value)
		{
			switch (memberName)
			{
				case "_description": _description = (string)value; break;
				case "_orderNo": _orderNo = (string)value; break;
				// Unboxing to int needs a boxed int: a null throws NullReferenceException, and a
				// boxed long such as 3L throws InvalidCastException.
				case "_orderQty": _orderQty = (int)value; break;
				// A boxed double or a null casts to double?, but a boxed decimal such as 2.5m
				// throws InvalidCastException.
				case "_unitPrice": _unitPrice = (double?)value; break;
				case "_comments": _comments = (string)value; break;
				case "_unit": _unit = (string)value; break;
				case "_issueType": _issueType = (int)value; break;
				case "_accountNo": _accountNo = (string)value; break;
				case "_costCenter": _costCenter = (string)value; break;
				case "_cribBinNO": _cribBinNO = (string)value; break;
				case "_serialNo": _serialNo = (string)value; break;
				case "_onHandSince": _onHandSince = (DateTime?)value; break;
				default:
					throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
			}
		}
    }
}
