/*
 * Persistent customer record tagged with database key "Pending", holding a string ID, a name and a
 * read-only list of pSiteProfile entries. The public setters raise change events. The ORM moves
 * data through the IObjectHelper indexer by backing-field name, which bypasses those setters.
 * Sorting compares customers by CustomerID.
 */
using System;
using ValviVik.CribMaster.Data;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;

using System.Xml.Serialization;
using System.ComponentModel;

using Wilson.ORMapper;
using ValviVik.CribMaster;
using Csla.WORMapper;

namespace PrireZa.ImportManager.Data
{
	[Serializable]
	[DataObject(true)]
	[Csla.WORMapper.Util.DatabaseKey("Pending")]
	public class Customer : PersistBase<Customer>, IObjectHelper, IComparable<Customer>
	{
		#region Private Members

		private string _customerID;
		private string _customerName;

		#region Branches

		/// <summary>
		/// The property has no setter, so in this class only the IObjectHelper indexer assigns this
		/// list.
		/// </summary>
		private IList<pSiteProfile> _pSiteProfileList;
		#endregion
		#endregion

		#region Public Properties
		
        [DataObjectField(true, false)]
		public string CustomerID
		{
			get
			{
				return this._customerID;
			}
			set
			{
				// When the value is unchanged, neither notification fires. The third argument to
				// OnPropertyChanging is the backing-field name, which matches the indexer cases.
				if (this._customerID != value)
				{
					OnPropertyChanging("CustomerID", this._customerID, "_customerID");
					this._customerID = value;
					OnPropertyChanged("CustomerID");
				}
			}
		}
		
		public string CustomerName
		{
			get
			{
				return this._customerName;
			}
			set
			{
				if (this._customerName != value)
				{
					OnPropertyChanging("CustomerName", this._customerName, "_customerName");
					this._customerName = value;
					OnPropertyChanged("CustomerName");
				}
			}
		}

		public IList<pSiteProfile> PSiteProfileList
		{
			get
			{
				return this._pSiteProfileList;
			}
		}
		#endregion

		#region Constructors

		protected Customer()
		{}

		#endregion

		#region Public Methods

		public override object GetPrimaryKeyValue()
		{
			return _customerID;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_customerID";
		}

		#endregion

		#region IObjectHelper Members

		object IObjectHelper.this [string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_customerID":
						return _customerID;
					case "_customerName":
						return _customerName;
					case "_pSiteProfileList":
						return _pSiteProfileList;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
				// A null while loading is ignored and the field keeps its current value. At other
				// times a null is stored, since every field here is a reference type.
				if (value == null && IsLoading )
					return;
				switch (memberName)
				{
					case "_customerID":
						_customerID = (string) value;
						break;
					case "_customerName":
						_customerName = (string) value;
						break;
					case "_pSiteProfileList":
						_pSiteProfileList = (IList<pSiteProfile>)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<Customer> Members

		public int CompareTo(Customer other)
		{
			// This is a culture-sensitive string comparison, and a null ID sorts before any
			// non-null ID. For example, "A10" sorts before "A9" because '1' precedes '9'.
			return string.Compare(_customerID, other._customerID);
		}
		#endregion
	}
}
