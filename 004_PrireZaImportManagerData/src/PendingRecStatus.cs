/*
 * Lookup row for a pending-record status, tagged with database key "Pending": a byte number and a
 * description. Both setters are internal, and the ORM fills the fields through the IObjectHelper
 * indexer. Each instance can become a name/value pair for CSLA name/value lists. Statuses sort by
 * number. At class setup one referential integrity rule is registered against pEmployee.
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
    public class PendingRecStatus: PersistBase<PendingRecStatus>, INameValueBase<Int16, String>, IObjectHelper, IComparable<PendingRecStatus>
	{
		#region Private Members

		private byte _pendingRecStatusNo;
		private string _pendingRecStatusDescription;
        #endregion

		public Csla.NameValueListBase<Int16, String>.NameValuePair ToNameValuePair()
		{
			// Widens the byte to Int16 without loss, since 0 to 255 fits. Status 200 becomes the
			// pair (200, description).
			return new Csla.NameValueListBase<Int16, String>.NameValuePair((Int16)_pendingRecStatusNo,_pendingRecStatusDescription);
		}

		#region Initialization

		private static void AddClassReferentialIntegrityRules()
		{
			// Passes pEmployee, the member name "PendingRecStatusNo" and DRT_REQUIRED to the base
			// class's AddRefIntRule. This is the only rule this type registers.
			AddRefIntRule(typeof(pEmployee), "PendingRecStatusNo", Csla.WORMapper.Util.IntegrityRule.DRT_REQUIRED);
		}
		
		protected override void AddReferentialIntegrityRules()
		{
			AddClassReferentialIntegrityRules();
		}

		#endregion
		
		#region Public Properties
		
		/// <summary>
		/// ReadOnly(true) marks the property as not editable for property grids and binding. The
		/// internal setter still lets code in this assembly assign it.
		/// </summary>
		[ReadOnly(true)]
        [DataObjectField(true, false)]
		public byte PendingRecStatusNo
		{
			get
			{
				return this._pendingRecStatusNo;
			}
			internal set
			{
				if (this._pendingRecStatusNo != value)
				{
					OnPropertyChanging("PendingRecStatusNo", this._pendingRecStatusNo, "_pendingRecStatusNo");
					this._pendingRecStatusNo = value;
					OnPropertyChanged("PendingRecStatusNo");
				}
			}
		}

		[ReadOnly(true)]
		public string PendingRecStatusDescription
		{
			get
			{
				return this._pendingRecStatusDescription;
			}
			internal set
			{
				if (this._pendingRecStatusDescription != value)
				{
					OnPropertyChanging("PendingRecStatusDescription", this._pendingRecStatusDescription, "_pendingRecStatusDescription");
					this._pendingRecStatusDescription = value;
					OnPropertyChanged("PendingRecStatusDescription");
				}
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// The constructor is protected, so code outside the class hierarchy cannot create statuses
		/// directly.
		/// </summary>
		protected PendingRecStatus() 
		{}

		#endregion

		#region Public Methods

		public override object GetPrimaryKeyValue() 
		{
			return _pendingRecStatusNo;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_pendingRecStatusNo";
		}
		#endregion


		#region IObjectHelper Members

		object IObjectHelper.this [string memberName]
		{
			get
			{
				switch(memberName)
				{
					case "_pendingRecStatusNo":
						return _pendingRecStatusNo;
					case "_pendingRecStatusDescription":
						return _pendingRecStatusDescription;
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
					case "_pendingRecStatusNo":
						_pendingRecStatusNo = (byte) value;
						break;
					case "_pendingRecStatusDescription":
						_pendingRecStatusDescription = (string) value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<PendingRecStatus> Members

		public int CompareTo(PendingRecStatus other)
		{
			// A byte comparison that yields -1, 0 or 1. Statuses 3 and 1 give 1.
			return _pendingRecStatusNo == other._pendingRecStatusNo
				? 0
				: (_pendingRecStatusNo > other._pendingRecStatusNo
					? 1
					: -1);
		}
        #endregion
    }
}
