/*
 * Persisted business object for a work-order type, with a byte number as primary key and a
 * description. It exposes itself as an Int16/string name-value pair and registers
 * referential-integrity rules tying WO and WODef rows to a type. The O/R mapper gets and sets its
 * two fields by member name through IObjectHelper, and instances are ordered by number.
 */
using System;
using System.ComponentModel;
using Csla.WORMapper;
using Wilson.ORMapper;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data
{
	[Serializable()]
	[DataObject(true)]
	public class WOType : PersistBase<WOType>, Csla.WORMapper.INameValueBase<Int16, string>, Wilson.ORMapper.IObjectHelper, IComparable<WOType>
	{
		#region Business Methods

		private byte _wOTypeNo;
		private string _wOTypeDescription;

		public Csla.NameValueListBase<Int16, string>.NameValuePair ToNameValuePair()
		{
			// Widens the byte number to Int16 so the pair fits NameValueListBase<Int16, string>;
			// for example, type 3 becomes the key 3 with its description as the value.
			return new Csla.NameValueListBase<Int16, string>.NameValuePair((Int16)_wOTypeNo, _wOTypeDescription);
		}
		/// <summary>
		/// Static, so the rules can be registered without an instance; both WO and WODef reference
		/// WOTypeNo with DRT_REQUIRED, and the instance override below only delegates here.
		/// </summary>
		static void AddClassReferentialIntegrityRules()
		{
			IMPLEMENT_RELATEDTABLEEX("WO", "WOTypeNo", IntegrityRule.DRT_REQUIRED);
			IMPLEMENT_RELATEDTABLEEX("WODef", "WOTypeNo", IntegrityRule.DRT_REQUIRED);
		}
		protected override void AddReferentialIntegrityRules()
		{
			AddClassReferentialIntegrityRules();
		}
		#endregion



		#region Public Properties

		[DataObjectField(true, false)]
		[System.ComponentModel.ReadOnly(true)]
		public byte WOTypeNo
		{
			get
			{
				return this._wOTypeNo;
			}
			internal set
			{
				// Raises notifications only when the value differs: first OnPropertyChanging with
				// the old value and field name, then the assignment, then PropertyHasChanged.
				if (!this._wOTypeNo.Equals(value))
				{
					this.OnPropertyChanging("WOTypeNo", this._wOTypeNo, "_wOTypeNo");
					this._wOTypeNo = value;
					PropertyHasChanged("WOTypeNo");
				}
			}
		}

		[System.ComponentModel.ReadOnly(true)]
		public string WOTypeDescription
		{
			get
			{
				return this._wOTypeDescription;
			}
			internal set
			{
				// Strings are compared by value, and null to null counts as unchanged, so no
				// notification is raised.
				if (this._wOTypeDescription != value)
				{
					this.OnPropertyChanging("WOTypeDescription", this._wOTypeDescription, "_wOTypeDescription");
					this._wOTypeDescription = value;
					PropertyHasChanged("WOTypeDescription");
				}
			}
		}

		#endregion

		#region Constructors
		protected WOType()
		{
			/* Force use of Factory Methods */
		}
		#endregion


		#region IBusinessObject Members

		public override object GetPrimaryKeyValue()
		{
			// Returned boxed as a byte; it is the field named by GetPrimaryKeyMember.
			return this._wOTypeNo;
		}

		protected override String GetPrimaryKeyMember()
		{
			// The same string that the IObjectHelper indexer switches on.
			return "_wOTypeNo";
		}
		#endregion

		#region IObjectHelper Members
		object IObjectHelper.this[string memberName]
		{
			get
			{
				// An unknown member name throws instead of returning null.
				switch (memberName)
				{
					case "_wOTypeNo":
						return this._wOTypeNo;
					case "_wOTypeDescription":
						return this._wOTypeDescription;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
				// While loading, a null from the data source leaves the field as it is and skips
				// the casts below; outside loading, a null reaches the switch, where (byte)null
				// throws and (string)null stores null.
				if (value == null && base.IsLoading)
					return;
				switch (memberName)
				{
					case "_wOTypeNo":
						this._wOTypeNo = (byte)value;
						break;
					case "_wOTypeDescription":
						this._wOTypeDescription = (string)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}
		#endregion

		#region IComparableMembers
		public int CompareTo(WOType other)
		{
			// Compares by number only and ignores descriptions, so two types with equal numbers
			// compare as 0; a null other throws when its field is read.
			if (this._wOTypeNo == other._wOTypeNo)
				return 0;
			else if (this._wOTypeNo > other._wOTypeNo)
				return 1;

			else
				return -1;
		}
		#endregion
	}


}
