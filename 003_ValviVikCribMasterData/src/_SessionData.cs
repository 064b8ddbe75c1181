/*
 * Persisted key/value session record that implements ISessionData, with the string key as its
 * primary key. Property setters raise change notifications only on a real change. The O/R mapper
 * reads and writes both fields by member name through IObjectHelper, and instances sort by key,
 * ignoring case.
 */
using System;
using System.ComponentModel;
using Csla.WORMapper;
using Wilson.ORMapper;

namespace ValviVik.CribMaster.Data
{
	[Serializable()]
	[DataObject(true)]
	public class _SessionData : PersistBase<_SessionData>, ISessionData, Wilson.ORMapper.IObjectHelper, IComparable<_SessionData>
	{
		private String _sessionDataKey;
		private String _sessionDataValue;

		/// <summary>
		/// The key is the data key, and its setter is public, unlike the internal setters on
		/// WOType, so any caller can change the primary key.
		/// </summary>
		[DataObjectField(true, false)]
		public String SessionDataKey
		{
			get { return this._sessionDataKey; }
			set
			{
				// String value comparison, so assigning an equal string raises no
				// OnPropertyChanging or PropertyHasChanged.
				if (this._sessionDataKey != value)
				{
					this.OnPropertyChanging("SessionDataKey", this._sessionDataKey, "_sessionDataKey");
					this._sessionDataKey = value;
					PropertyHasChanged("SessionDataKey");
				}
			}
		}
		public String SessionDataValue
		{
			get
			{
				return this._sessionDataValue;
			}
			set
			{
				if (this._sessionDataValue != value)
				{
					this.OnPropertyChanging("SessionDataValue", this._sessionDataValue, "_sessionDataValue");
					this._sessionDataValue = value;
					PropertyHasChanged("SessionDataValue");
				}
			}
		}

		protected _SessionData()
		{
			/* Force use of Factory Methods */
		}

		#region IBusinessObject Members

		public override object GetPrimaryKeyValue()
		{
			// Returns the key string itself, which is null until a key is set or loaded.
			return this._sessionDataKey;
		}

		protected override String GetPrimaryKeyMember()
		{
			return "_sessionDataKey";
		}
		#endregion

		#region IObjectHelper Members
		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_sessionDataKey":
						return this._sessionDataKey;
					case "_sessionDataValue":
						return this._sessionDataValue;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
				// A null during loading leaves the field unchanged; outside loading, a null is
				// stored, since both casts are to String.
				if (value == null && base.IsLoading)
					return;
				switch (memberName)
				{
					case "_sessionDataKey":
						this._sessionDataKey = (String)value;
						break;
					case "_sessionDataValue":
						this._sessionDataValue = (String)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}
		#endregion

		#region IComparableMembers
		public int CompareTo(_SessionData other)
		{
			// Ordinal and case-insensitive, so "abc" and "ABC" compare as 0; String.Compare sorts
			// a null key before any non-null key.
			return String.Compare(this._sessionDataKey, other._sessionDataKey, StringComparison.OrdinalIgnoreCase);
		}
		#endregion

	}


}
