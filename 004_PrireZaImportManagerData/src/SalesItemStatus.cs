/*
 * Lookup row for a sales-item status, tagged with database key "Pending": a byte number and a
 * description. It has internal setters, and the ORM fills it through the IObjectHelper indexer.
 * Each status converts to an Int16/String pair for CSLA name/value lists. Statuses sort by number.
 * At class setup one referential integrity rule is registered against pEmployee.
 */
using System;
using ValviVik.CribMaster.Data;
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
    public class SalesItemStatus: PersistBase<SalesItemStatus>, INameValueBase<Int16, String>, IObjectHelper, IComparable<SalesItemStatus>
	{
		#region Private Members

		private byte _salesItemStatusNo;
		private string _salesItemStatusDescription;
		#endregion

		public Csla.NameValueListBase<Int16, String>.NameValuePair ToNameValuePair()
		{
			// Widens the byte to Int16 without loss, since 0 to 255 fits. Status 7 becomes the
			// pair (7, description).
			return new Csla.NameValueListBase<Int16, String>.NameValuePair((Int16)_salesItemStatusNo,_salesItemStatusDescription);
		}

		#region Initialization

		private static void AddClassReferentialIntegrityRules()
		{
			// Passes pEmployee, the member name "SalesItemStatusNo" and DRT_REQUIRED to the base
			// class's AddRefIntRule. This is the only rule this type registers.
			AddRefIntRule(typeof(pEmployee), "SalesItemStatusNo", Csla.WORMapper.Util.IntegrityRule.DRT_REQUIRED);
		}
		
		protected override void AddReferentialIntegrityRules()
		{
			AddClassReferentialIntegrityRules();
		}

		#endregion
		
		#region Public Properties
		
		/// <summary>
		/// ReadOnly(true) marks the property as not editable for grids and binding. Code in this
		/// assembly can still assign it through the internal setter.
		/// </summary>
		[ReadOnly(true)]
        [DataObjectField(true, false)]
		public byte SalesItemStatusNo
		{
			get
			{
				return this._salesItemStatusNo;
			}
			internal set
			{
				if (this._salesItemStatusNo != value)
				{
					OnPropertyChanging("SalesItemStatusNo", this._salesItemStatusNo, "_salesItemStatusNo");
					this._salesItemStatusNo = value;
					OnPropertyChanged("SalesItemStatusNo");
				}
			}
		}

		[ReadOnly(true)]
		public string SalesItemStatusDescription
		{
			get
			{
				return this._salesItemStatusDescription;
			}
			internal set
			{
				if (this._salesItemStatusDescription != value)
				{
					OnPropertyChanging("SalesItemStatusDescription", this._salesItemStatusDescription, "_salesItemStatusDescription");
					this._salesItemStatusDescription = value;
					OnPropertyChanged("SalesItemStatusDescription");
				}
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// The constructor is protected, so code outside the class hierarchy cannot create statuses
		/// directly.
		/// </summary>
		protected SalesItemStatus() 
		{}

		#endregion

		#region Public Methods

		public override object GetPrimaryKeyValue() 
		{
			return _salesItemStatusNo;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_salesItemStatusNo";
		}
		#endregion


		#region IObjectHelper Members

		object IObjectHelper.this [string memberName]
		{
			get
			{
				switch(memberName)
				{
					case "_salesItemStatusNo":
						return _salesItemStatusNo;
					case "_salesItemStatusDescription":
						return _salesItemStatusDescription;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
				// A null during loading is skipped. Otherwise (byte)value unboxes and needs a
				// boxed byte, so a boxed Int16 or int fails the cast.
				if (value == null && IsLoading )
					return;
				switch(memberName)
				{
					case "_salesItemStatusNo":
						_salesItemStatusNo = (byte) value;
						break;
					case "_salesItemStatusDescription":
						_salesItemStatusDescription = (string) value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<SalesItemStatus> Members

		public int CompareTo(SalesItemStatus other)
		{
			// A byte comparison that yields -1, 0 or 1. Statuses 2 and 4 give -1.
			return _salesItemStatusNo == other._salesItemStatusNo
				? 0
				: (_salesItemStatusNo > other._salesItemStatusNo
					? 1
					: -1);
		}
        #endregion
    }
}
