/*
 * Serves as the generic persistent base for numbered user-table records. The mapper reads and
 * writes the typed fields by member name through the IObjectHelper indexer, and the typed public
 * setters raise change notifications only when a value actually differs. A second set of string
 * fields is reachable only through the IUserTableData explicit properties and a few public string
 * properties, and the indexer has no case for any of them. The record is keyed by _recordID, and
 * GetTableNumber takes the table's number from the last character of the concrete type name.
 */
using System;
using ValviVik.CribMaster.Data;
using Csla.WORMapper;
using PrireZa.ImportManager.Data.Interfaces;
using PrireZa.ImportManager.Data.Util;

namespace PrireZa.ImportManager.Data
{
	/// <summary>
	/// T is the concrete subclass itself, so typeof(T) in GetTableNumber names the derived table
	/// type and not this base class.
	/// </summary>
	[Serializable]
	public class UserTable<T> : PersistBase<T>, ISupportCustomFields, IUserTableData, IRecordID, IJobID, Wilson.ORMapper.IObjectHelper where T : UserTable<T>
	{
		/// <summary>
		/// Primary key, handed to the mapper through GetPrimaryKeyValue and GetPrimaryKeyMember.
		/// </summary>
		private int _recordID;
		private int _jobID;
		private string _name;
		private string _comments;
		private decimal? _monthlyRedFlag;
		private decimal? _yearlyRedFlag;
		private decimal? _weeklyRedFlag;
		private short? _excludeUnrestricted;
		private string _id;
		private bool? _userInactive;
		private int? _dynamicFilterOption;
		private string _userSiteID;
		private string _userLocalID;

		/// <summary>
		/// These text fields sit alongside the typed fields of the same meaning, but they are never
		/// read or written by the IObjectHelper indexer and never raise change notifications.
		/// </summary>
		private string _assetNo;
		private string _dynamicFilterOptionText;
		private string _excludeUnrestrictedText;
		private string _recordIDText;
		private string _lastYear;
		private string _monthlyRedFlagText;
		private string _monthToDate;
		private string _userInactiveText;
		private string _weeklyRedFlagText;
		private string _weekToDate;
		private string _yearlyRedFlagText;
		private string _yearToDate;

		/// <summary>
		/// The base create runs first, and then UserInactive is set through its property. A new
		/// record therefore starts with false instead of null and records the change like any other
		/// edit.
		/// </summary>
		protected override void DataPortal_Create()
		{
			base.DataPortal_Create();
			UserInactive = false;
		}

		/// <summary>
		/// No new key value is produced here. The current _id is passed to CacheValue under its
		/// member name, and returning true lets the save continue.
		/// </summary>
		protected override bool GenerateKey()
		{
			CacheValue("_id", _id);
			return true;
		}

		protected override void OnSave(TransactionContext transaction)
		{
			base.OnSave(transaction);
		}

		/// <summary>
		/// Only the final character of T's name is converted, so the result is a single digit from
		/// 0 to 9. For example, a type named UserTable3 gives 3, and a name that ends in a
		/// non-digit makes Convert.ToInt32 throw a FormatException.
		/// </summary>
		public static int GetTableNumber()
		{
			string typeName = typeof(T).Name;
			int tableNumber = Convert.ToInt32(typeName.Substring(typeName.Length - 1));
			return tableNumber;
		}

		public string AssetNo
		{
			get { return _assetNo; }
			set { _assetNo = value; }
		}

		/// <summary>
		/// The explicit IUserTableData members share their names with the typed public properties
		/// but return the separate text fields. A caller holding the interface sees strings, while
		/// a caller holding the class sees the typed values.
		/// </summary>
		string IUserTableData.DynamicFilterOption
		{
			get { return _dynamicFilterOptionText; }
			set { _dynamicFilterOptionText = value; }
		}

		string IUserTableData.ExcludeUnrestricted
		{
			get { return _excludeUnrestrictedText; }
			set { _excludeUnrestrictedText = value; }
		}

		string IUserTableData.RecordID
		{
			get { return _recordIDText; }
			set { _recordIDText = value; }
		}

		public string LastYear
		{
			get { return _lastYear; }
			set { _lastYear = value; }
		}

		string IUserTableData.MonthlyRedFlag
		{
			get { return _monthlyRedFlagText; }
			set { _monthlyRedFlagText = value; }
		}

		public string MonthToDate
		{
			get { return _monthToDate; }
			set { _monthToDate = value; }
		}

		string IUserTableData.UserInactive
		{
			get { return _userInactiveText; }
			set { _userInactiveText = value; }
		}

		string IUserTableData.WeeklyRedFlag
		{
			get { return _weeklyRedFlagText; }
			set { _weeklyRedFlagText = value; }
		}

		public string WeekToDate
		{
			get { return _weekToDate; }
			set { _weekToDate = value; }
		}

		string IUserTableData.YearlyRedFlag
		{
			get { return _yearlyRedFlagText; }
			set { _yearlyRedFlagText = value; }
		}

		public string YearToDate
		{
			get { return _yearToDate; }
			set { _yearToDate = value; }
		}

		/// <summary>
		/// OnPropertyChanging is given the old value and the field name before the assignment, and
		/// OnPropertyChanged follows it. Assigning an equal value skips both calls.
		/// </summary>
		public int RecordID
		{
			get { return _recordID; }
			set
			{
				if (_recordID != value)
				{
					OnPropertyChanging("RecordID", _recordID, "_recordID");
					_recordID = value;
					OnPropertyChanged("RecordID");
				}
			}
		}

		public int JobID
		{
			get { return _jobID; }
			set
			{
				if (_jobID != value)
				{
					OnPropertyChanging("JobID", _jobID, "_jobID");
					_jobID = value;
					OnPropertyChanged("JobID");
				}
			}
		}

		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					OnPropertyChanging("Name", _name, "_name");
					_name = value;
					OnPropertyChanged("Name");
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
					OnPropertyChanged("Comments");
				}
			}
		}

		public decimal? MonthlyRedFlag
		{
			get { return _monthlyRedFlag; }
			set
			{
				// Comparing the two nullables treats null and null as equal, while null and 0 or 5
				// and 6 count as different. Clearing a value to null therefore still raises a
				// change.
				decimal? convTemp = _monthlyRedFlag;
				decimal? convTemp2 = value;
				if (convTemp != convTemp2)
				{
					OnPropertyChanging("MonthlyRedFlag", _monthlyRedFlag, "_monthlyRedFlag");
					_monthlyRedFlag = value;
					OnPropertyChanged("MonthlyRedFlag");
				}
			}
		}

		public decimal? YearlyRedFlag
		{
			get { return _yearlyRedFlag; }
			set
			{
				decimal? convTemp = _yearlyRedFlag;
				decimal? convTemp2 = value;
				if (convTemp != convTemp2)
				{
					OnPropertyChanging("YearlyRedFlag", _yearlyRedFlag, "_yearlyRedFlag");
					_yearlyRedFlag = value;
					OnPropertyChanged("YearlyRedFlag");
				}
			}
		}

		public decimal? WeeklyRedFlag
		{
			get { return _weeklyRedFlag; }
			set
			{
				decimal? convTemp = _weeklyRedFlag;
				decimal? convTemp2 = value;
				if (convTemp != convTemp2)
				{
					OnPropertyChanging("WeeklyRedFlag", _weeklyRedFlag, "_weeklyRedFlag");
					_weeklyRedFlag = value;
					OnPropertyChanged("WeeklyRedFlag");
				}
			}
		}

		public short? ExcludeUnrestricted
		{
			get { return _excludeUnrestricted; }
			set
			{
				short? convTemp = _excludeUnrestricted;
				short? convTemp2 = value;
				if (convTemp != convTemp2)
				{
					OnPropertyChanging("ExcludeUnrestricted", _excludeUnrestricted, "_excludeUnrestricted");
					_excludeUnrestricted = value;
					OnPropertyChanged("ExcludeUnrestricted");
				}
			}
		}

		public string Id
		{
			get { return _id; }
			set
			{
				if (_id != value)
				{
					OnPropertyChanging("Id", _id, "_id");
					_id = value;
					OnPropertyChanged("Id");
				}
			}
		}

		public bool? UserInactive
		{
			get { return _userInactive; }
			set
			{
				bool? convTemp = _userInactive;
				bool? convTemp2 = value;
				if (convTemp != convTemp2)
				{
					OnPropertyChanging("UserInactive", _userInactive, "_userInactive");
					_userInactive = value;
					OnPropertyChanged("UserInactive");
				}
			}
		}

		public int? DynamicFilterOption
		{
			get { return _dynamicFilterOption; }
			set
			{
				int? convTemp = _dynamicFilterOption;
				int? convTemp2 = value;
				if (convTemp != convTemp2)
				{
					OnPropertyChanging("DynamicFilterOption", _dynamicFilterOption, "_dynamicFilterOption");
					_dynamicFilterOption = value;
					OnPropertyChanged("DynamicFilterOption");
				}
			}
		}

		public string UserSiteID
		{
			get { return _userSiteID; }
			set
			{
				if (_userSiteID != value)
				{
					OnPropertyChanging("UserSiteID", _userSiteID, "_userSiteID");
					_userSiteID = value;
					OnPropertyChanged("UserSiteID");
				}
			}
		}

		public string UserLocalID
		{
			get { return _userLocalID; }
			set
			{
				if (_userLocalID != value)
				{
					OnPropertyChanging("UserLocalID", _userLocalID, "_userLocalID");
					_userLocalID = value;
					OnPropertyChanged("UserLocalID");
				}
			}
		}

		public UserTable()
		{ }

		/// <summary>
		/// The key value is the integer _recordID, which GetPrimaryKeyMember names as "_recordID"
		/// so the mapper can find the same field through the indexer.
		/// </summary>
		public override object GetPrimaryKeyValue()
		{
			return _recordID;
		}
		protected override string GetPrimaryKeyMember()
		{
			return "_recordID";
		}

		#region IObjectHelper Members
		/// <summary>
		/// The indexer gives the mapper access to fields by their private names. The getter boxes
		/// the field value, and the setter unboxes the incoming value into the field's exact type,
		/// so a boxed value of any other type fails the cast.
		/// </summary>
		object Wilson.ORMapper.IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_recordID": return _recordID;
					case "_jobID": return _jobID;
					case "_name": return _name;
					case "_comments": return _comments;
					case "_monthlyRedFlag": return _monthlyRedFlag;
					case "_yearlyRedFlag": return _yearlyRedFlag;
					case "_weeklyRedFlag": return _weeklyRedFlag;
					case "_excludeUnrestricted": return _excludeUnrestricted;
					case "_id": return _id;
					case "_userInactive": return _userInactive;
					case "_dynamicFilterOption": return _dynamicFilterOption;
					case "_userSiteID": return _userSiteID;
					case "_userLocalID": return _userLocalID;
					default:
						// A member name without a case, including any of the text fields, throws
						// here instead of being ignored.
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
				// During loading, a null value leaves the field as it is, so a field that is still
				// at its default stays that way. Outside loading, a null reaching _recordID or
				// _jobID would fail the cast to int.
				if (value == null && IsLoading) return; // skip unsetting values on object initialization
				switch (memberName)
				{
					case "_recordID": _recordID = (int)value; break;
					case "_jobID": _jobID = (int)value; break;
					case "_name": _name = (string)value; break;
					case "_comments": _comments = (string)value; break;
					case "_monthlyRedFlag": _monthlyRedFlag = (decimal?)value; break;
					case "_yearlyRedFlag": _yearlyRedFlag = (decimal?)value; break;
					case "_weeklyRedFlag": _weeklyRedFlag = (decimal?)value; break;
					case "_excludeUnrestricted": _excludeUnrestricted = (short?)value; break;
					case "_id": _id = (string)value; break;
					case "_userInactive": _userInactive = (bool?)value; break;
					case "_dynamicFilterOption": _dynamicFilterOption = (int?)value; break;
					case "_userSiteID": _userSiteID = (string)value; break;
					case "_userLocalID": _userLocalID = (string)value; break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}
		#endregion
	}
}
