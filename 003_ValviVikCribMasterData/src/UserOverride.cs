/*
 * Stores per-record overrides for six numbered user slots, each slot holding a nullable issue
 * option, a nullable WO option, a label and a default string, along with a key and a type byte.
 * GetBindableList wraps every slot in a UserOverrrideEntry, which reads and writes the slot's
 * properties by name. ApplyOverrides then copies those entries onto a UserTableInfo list, but only
 * for slots whose global UserTableInfo reports IsUsed. The mapper reaches the backing fields
 * through the IObjectHelper indexer, which skips the change notifications raised by the public
 * setters. Records sort by UserOverrideNo.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Data.Common;
using System.Data.SqlClient;
using System.ComponentModel;
using Csla;
using Csla.Data;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Util;
using Wilson.ORMapper;
using System.Transactions;
using DevExpress.XtraEditors.DXErrorProvider;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// This is a generated <see cref="UserOverride"/> business object.
	/// </summary>
	/// <remarks>
	/// This class is an item of <see cref="UserOverrideList"/> collection.
	/// </remarks>
	[Serializable]
	[DataObject (true )]
	public partial class UserOverride : PersistBase<UserOverride>, IDeferredDelete, IObjectHelper, IComparable<UserOverride>
	{
		/// <summary>
		/// DeferredDelete is a CSLA managed property kept by the base class, unlike every other
		/// value here, which lives in a plain backing field set through OnPropertyChanging and
		/// OnPropertyChanged.
		/// </summary>
		private static PropertyInfo<bool> DeferredDeleteProperty = RegisterProperty<bool>(new PropertyInfo<bool>("DeferredDelete"));

		public bool DeferredDelete
		{
			get { return GetProperty(DeferredDeleteProperty); }
			set { SetProperty(DeferredDeleteProperty, value); }
		}

		/// <summary>
		/// Each call builds a new list of six entries bound to this instance, numbered 1 to 6, so
		/// entry k edits the User{k} and DefaultUser{k} properties of this object; edits through
		/// any list's entries land in the same fields.
		/// </summary>
		public IList<UserOverrrideEntry> GetBindableList()
		{
			List<UserOverrrideEntry> entryList = new List<UserOverrrideEntry>(6);

			for (int nIndex = 1; nIndex <= 6; ++nIndex)
				entryList.Add(new UserOverrrideEntry(this, nIndex));

			return entryList;
		}

		internal void DeleteNoReferences(TransactionContext transaction)
		{
			base.DeleteObject(transaction, false);
		}

		#region Referential Integrity Rules

		/// <summary>
		/// Registers SiteProfile.SiteUserOverrideNo and Crib.CribUserOverrideNo as columns that
		/// refer to this record, both under the DRT_IGNOREREF rule; the instance override below
		/// delegates here.
		/// </summary>
		private static void AddClassReferentialIntegrityRules()
		{
            IMPLEMENT_RELATEDTABLEEX("SiteProfile", "SiteUserOverrideNo", IntegrityRule.DRT_IGNOREREF);
			IMPLEMENT_RELATEDTABLEEX("Crib", "CribUserOverrideNo", IntegrityRule.DRT_IGNOREREF);
		}

		/// <summary>
		/// Add referential integrity rules
		/// </summary>
		protected override void AddReferentialIntegrityRules()
		{
			AddClassReferentialIntegrityRules();
		}

		#endregion

		/// <summary>
		/// Walks positions 0 to 5, so both lists need at least six items, and list[i] must be the
		/// entry for slot i+1 as GetBindableList produces them. Slots whose global UserTableInfo is
		/// not used are skipped, whatever the passed list says. Name and DefaultValue are
		/// overwritten only when the override string is non-empty, so null or "" keeps the target's
		/// value. Both options are always copied: an unset option reads back as the inherited
		/// value, so a slot with stored null issue option and inherited IssueTransOption 2 writes
		/// 2.
		/// </summary>
		internal static void ApplyOverrides(IList<UserOverrrideEntry> list, IList<UserTableInfo> userTableInfoList)
		{
			for (int nIndex = 0; nIndex < 6; ++nIndex)
			{
				if (ValviVik.CribMaster.Data.Util.UserTableInfoList.GlobalList[nIndex].IsUsed())
				{
					UserOverrrideEntry entry = list[nIndex];
					if (!string.IsNullOrEmpty(entry.UserLabel)) userTableInfoList[nIndex].Name = entry.UserLabel;
					userTableInfoList[nIndex].IssueTransOption = entry.UserIssueOption;
					userTableInfoList[nIndex].WOTransOption = entry.UserWOOption;
					if (!string.IsNullOrEmpty(entry.DefaultValue)) userTableInfoList[nIndex].DefaultValue = entry.DefaultValue;
				}
			}
		}


		#region Properties

        /// <summary>
        /// Primary key field; GetPrimaryKeyMember returns its name and GetPrimaryKeyValue returns
        /// its value, and the attribute below marks the property as primary key and identity.
        /// </summary>
        int _userOverrideNo;
		/// <summary>
        /// Gets and sets the UserOverrideNo property
		/// </summary>
		[DataObjectField(true, true)]
		public int UserOverrideNo
		{
            get { return _userOverrideNo; }
			set
			{
                // Every setter in this region follows this pattern: nothing is raised when the
                // value is unchanged, otherwise OnPropertyChanging receives the old value and the
                // backing field name before the assignment and OnPropertyChanged follows it.
                // Nullable bytes compare with Equals, so null to null is no change; strings
                // compare by value.
                if (!_userOverrideNo.Equals(value))
				{
                    OnPropertyChanging("UserOverrideNo", _userOverrideNo, "_userOverrideNo");
                    _userOverrideNo = value;
                    OnPropertyChanged("UserOverrideNo");
				}
			}
		}

        byte _userOverrideType;
		/// <summary>
        /// Gets and sets the UserOverrideType property
		/// </summary>
		public byte UserOverrideType
		{
            get { return _userOverrideType; }
			set
			{
                if (!_userOverrideType.Equals(value))
				{
                    OnPropertyChanging("UserOverrideType", _userOverrideType, "_userOverrideType");
                    _userOverrideType = value;
                    OnPropertyChanged("UserOverrideType");
				}
			}
		}

        /// <summary>
        /// Null means slot 1 has no issue option override: UserOverrrideEntry.UserIssueOption then
        /// returns the inherited IssueTransOption, and setting that entry to the inherited value
        /// stores null here.
        /// </summary>
        byte? _user1IssueOption;
		/// <summary>
        /// Gets and sets the User1IssueOption property
		/// </summary>
		public byte? User1IssueOption
        {
            get { return _user1IssueOption; }
			set
			{
                if (!_user1IssueOption.Equals(value))
				{
                    OnPropertyChanging("User1IssueOption", _user1IssueOption, "_user1IssueOption");
                    _user1IssueOption = value;
                    OnPropertyChanged("User1IssueOption");
				}
			}
		}

        /// <summary>
        /// Null means no WO override for slot 1; the entry falls back to the inherited
        /// WOTransOption and stores null when given that value.
        /// </summary>
        byte? _user1WOOption;
		/// <summary>
        /// Gets and sets the User1WOOption property
		/// </summary>
		public byte? User1WOOption
        {
            get { return _user1WOOption; }
			set
			{
                if (!_user1WOOption.Equals(value))
				{
                    OnPropertyChanging("User1WOOption", _user1WOOption, "_user1WOOption");
                    _user1WOOption = value;
                    OnPropertyChanged("User1WOOption");
				}
			}
		}

        /// <summary>
        /// Read and written by the slot 1 entry as UserLabel; ApplyOverrides ignores it when null
        /// or empty, leaving the table name unchanged.
        /// </summary>
        string _user1Label;
		/// <summary>
        /// Gets and sets the User1Label property
		/// </summary>
		public string User1Label
		{
            get { return _user1Label; }
			set
			{
                if (_user1Label != value)
				{
                    OnPropertyChanging("User1Label", _user1Label, "_user1Label");
                    _user1Label = value;
                    OnPropertyChanged("User1Label");
				}
			}
		}

        /// <summary>
        /// Exposed by the slot 1 entry as DefaultValue; broken rules recorded under the name
        /// DefaultUser1 are what that entry reports as its errors.
        /// </summary>
        string _defaultUser1;
		/// <summary>
        /// Gets and sets the DefaultUser1 property
		/// </summary>
		public string DefaultUser1
		{
            get { return _defaultUser1; }
			set
			{
                if (_defaultUser1 != value)
				{
                    OnPropertyChanging("DefaultUser1", _defaultUser1, "_defaultUser1");
                    _defaultUser1 = value;
                    OnPropertyChanged("DefaultUser1");
				}
			}
		}

        /// <summary>
        /// Slots 2 to 6 repeat the slot 1 layout. UserOverrrideEntry finds these properties by
        /// names built from its index, so renaming one breaks that lookup for its slot without a
        /// compile error.
        /// </summary>
        byte? _user2IssueOption;
		/// <summary>
        /// Gets and sets the User2IssueOption property
		/// </summary>
		public byte? User2IssueOption
        {
            get { return _user2IssueOption; }
			set
			{
                if (!_user2IssueOption.Equals(value))
				{
                    OnPropertyChanging("User2IssueOption", _user2IssueOption, "_user2IssueOption");
                    _user2IssueOption = value;
                    OnPropertyChanged("User2IssueOption");
				}
			}
		}

        byte? _user2WOOption;
		/// <summary>
        /// Gets and sets the User2WOOption property
		/// </summary>
		public byte? User2WOOption
        {
            get { return _user2WOOption; }
			set
			{
                if (!_user2WOOption.Equals(value))
				{
                    OnPropertyChanging("User2WOOption", _user2WOOption, "_user2WOOption");
                    _user2WOOption = value;
                    OnPropertyChanged("User2WOOption");
				}
			}
		}

        string _user2Label;
		/// <summary>
        /// Gets and sets the User2Label property
		/// </summary>
		public string User2Label
		{
            get { return _user2Label; }
			set
			{
                if (_user2Label != value)
				{
                    OnPropertyChanging("User2Label", _user2Label, "_user2Label");
                    _user2Label = value;
                    OnPropertyChanged("User2Label");
				}
			}
		}

        string _defaultUser2;
		/// <summary>
        /// Gets and sets the DefaultUser2 property
		/// </summary>
		public string DefaultUser2
		{
            get { return _defaultUser2; }
			set
			{
                if (_defaultUser2 != value)
				{
                    OnPropertyChanging("DefaultUser2", _defaultUser2, "_defaultUser2");
                    _defaultUser2 = value;
                    OnPropertyChanged("DefaultUser2");
				}
			}
		}

        byte? _user3IssueOption;
		/// <summary>
        /// Gets and sets the User3IssueOption property
		/// </summary>
		public byte? User3IssueOption
        {
            get { return _user3IssueOption; }
			set
			{
                if (!_user3IssueOption.Equals(value))
				{
                    OnPropertyChanging("User3IssueOption", _user3IssueOption, "_user3IssueOption");
                    _user3IssueOption = value;
                    OnPropertyChanged("User3IssueOption");
				}
			}
		}

        byte? _user3WOOption;
		/// <summary>
        /// Gets and sets the User3WOOption property
		/// </summary>
		public byte? User3WOOption
        {
            get { return _user3WOOption; }
			set
			{
                if (!_user3WOOption.Equals(value))
				{
                    OnPropertyChanging("User3WOOption", _user3WOOption, "_user3WOOption");
                    _user3WOOption = value;
                    OnPropertyChanged("User3WOOption");
				}
			}
		}

        string _user3Label;
		/// <summary>
        /// Gets and sets the User3Label property
		/// </summary>
		public string User3Label
		{
            get { return _user3Label; }
			set
			{
                if (_user3Label != value)
				{
                    OnPropertyChanging("User3Label", _user3Label, "_user3Label");
                    _user3Label = value;
                    OnPropertyChanged("User3Label");
				}
			}
		}

        string _defaultUser3;
		/// <summary>
        /// Gets and sets the DefaultUser3 property
		/// </summary>
		public string DefaultUser3
		{
            get { return _defaultUser3; }
			set
			{
                if (_defaultUser3 != value)
				{
                    OnPropertyChanging("DefaultUser3", _defaultUser3, "_defaultUser3");
                    _defaultUser3 = value;
                    OnPropertyChanged("DefaultUser3");
				}
			}
		}

        byte? _user4IssueOption;
		/// <summary>
        /// Gets and sets the User4IssueOption property
		/// </summary>
		public byte? User4IssueOption
        {
            get { return _user4IssueOption; }
			set
			{
                if (!_user4IssueOption.Equals(value))
				{
                    OnPropertyChanging("User4IssueOption", _user4IssueOption, "_user4IssueOption");
                    _user4IssueOption = value;
                    OnPropertyChanged("User4IssueOption");
				}
			}
		}

        byte? _user4WOOption;
		/// <summary>
        /// Gets and sets the User4WOOption property
		/// </summary>
		public byte? User4WOOption
        {
            get { return _user4WOOption; }
			set
			{
                if (!_user4WOOption.Equals(value))
				{
                    OnPropertyChanging("User4WOOption", _user4WOOption, "_user4WOOption");
                    _user4WOOption = value;
                    OnPropertyChanged("User4WOOption");
				}
			}
		}

        string _user4Label;
		/// <summary>
        /// Gets and sets the User4Label property
		/// </summary>
		public string User4Label
		{
            get { return _user4Label; }
			set
			{
                if (_user4Label != value)
				{
                    OnPropertyChanging("User4Label", _user4Label, "_user4Label");
                    _user4Label = value;
                    OnPropertyChanged("User4Label");
				}
			}
		}

        string _defaultUser4;
		/// <summary>
        /// Gets and sets the DefaultUser4 property
		/// </summary>
		public string DefaultUser4
		{
            get { return _defaultUser4; }
			set
			{
                if (_defaultUser4 != value)
				{
                    OnPropertyChanging("DefaultUser4", _defaultUser4, "_defaultUser4");
                    _defaultUser4 = value;
                    OnPropertyChanged("DefaultUser4");
				}
			}
		}

        byte? _user5IssueOption;
		/// <summary>
        /// Gets and sets the User5IssueOption property
		/// </summary>
		public byte? User5IssueOption
        {
            get { return _user5IssueOption; }
			set
			{
                if (!_user5IssueOption.Equals(value))
				{
                    OnPropertyChanging("User5IssueOption", _user5IssueOption, "_user5IssueOption");
                    _user5IssueOption = value;
                    OnPropertyChanged("User5IssueOption");
				}
			}
		}

        byte? _user5WOOption;
		/// <summary>
        /// Gets and sets the User5WOOption property
		/// </summary>
		public byte? User5WOOption
        {
            get { return _user5WOOption; }
			set
			{
                if (!_user5WOOption.Equals(value))
				{
                    OnPropertyChanging("User5WOOption", _user5WOOption, "_user5WOOption");
                    _user5WOOption = value;
                    OnPropertyChanged("User5WOOption");
				}
			}
		}

        string _user5Label;
		/// <summary>
        /// Gets and sets the User5Label property
		/// </summary>
		public string User5Label
		{
            get { return _user5Label; }
			set
			{
                if (_user5Label != value)
				{
                    OnPropertyChanging("User5Label", _user5Label, "_user5Label");
                    _user5Label = value;
                    OnPropertyChanged("User5Label");
				}
			}
		}

        string _defaultUser5;
		/// <summary>
        /// Gets and sets the DefaultUser5 property
		/// </summary>
		public string DefaultUser5
		{
            get { return _defaultUser5; }
			set
			{
                if (_defaultUser5 != value)
				{
                    OnPropertyChanging("DefaultUser5", _defaultUser5, "_defaultUser5");
                    _defaultUser5 = value;
                    OnPropertyChanged("DefaultUser5");
				}
			}
		}

        byte? _user6IssueOption;
		/// <summary>
        /// Gets and sets the User6IssueOption property
		/// </summary>
		public byte? User6IssueOption
        {
            get { return _user6IssueOption; }
			set
			{
                if (!_user6IssueOption.Equals(value))
				{
                    OnPropertyChanging("User6IssueOption", _user6IssueOption, "_user6IssueOption");
                    _user6IssueOption = value;
                    OnPropertyChanged("User6IssueOption");
				}
			}
		}

        byte? _user6WOOption;
		/// <summary>
        /// Gets and sets the User6WOOption property
		/// </summary>
		public byte? User6WOOption
        {
            get { return _user6WOOption; }
			set
			{
                if (!_user6WOOption.Equals(value))
				{
                    OnPropertyChanging("User6WOOption", _user6WOOption, "_user6WOOption");
                    _user6WOOption = value;
                    OnPropertyChanged("User6WOOption");
				}
			}
		}

        string _user6Label;
		/// <summary>
        /// Gets and sets the User6Label property
		/// </summary>
		public string User6Label
		{
            get { return _user6Label; }
			set
			{
                if (_user6Label != value)
				{
                    OnPropertyChanging("User6Label", _user6Label, "_user6Label");
                    _user6Label = value;
                    OnPropertyChanged("User6Label");
				}
			}
		}

        string _defaultUser6;
		/// <summary>
        /// Gets and sets the DefaultUser6 property
		/// </summary>
		public string DefaultUser6
		{
            get { return _defaultUser6; }
			set
			{
                if (_defaultUser6 != value)
				{
                    OnPropertyChanging("DefaultUser6", _defaultUser6, "_defaultUser6");
                    _defaultUser6 = value;
                    OnPropertyChanged("DefaultUser6");
				}
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="UserOverride"/> class.
		/// </summary>
		/// <remarks> Do not use to create a Csla compliant object. Use data access instead </remarks>
		protected UserOverride() { }
		/// <summary>
		/// Public constructor for new records, forwarding startTracking to PersistBase; the
		/// parameterless one above is protected.
		/// </summary>
		public UserOverride(bool startTracking) : base(startTracking) {}

		#endregion

		#region Base Overrides and Utilities

		/// Method used to get the primary key value
        public override object GetPrimaryKeyValue()
		{
			// Returns the key boxed as int; it must stay consistent with the field name returned
			// by GetPrimaryKeyMember, which is also a case key of the indexer below.
			return _userOverrideNo;
		}

		/// Method used to get primary key member variable string name
		protected override string GetPrimaryKeyMember() { return "_userOverrideNo"; }

		/// <summary>
		/// Name-based access for the mapper, keyed by backing field names with the underscore
		/// rather than property names; any other name throws. Reads box the values, so an unset
		/// nullable byte or string comes back as null.
		/// </summary>
		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_userOverrideNo": return this._userOverrideNo;
					case "_userOverrideType": return this._userOverrideType;
					case "_user1IssueOption": return this._user1IssueOption;
					case "_user1WOOption": return this._user1WOOption;
					case "_user1Label": return this._user1Label;
					case "_defaultUser1": return this._defaultUser1;
					case "_user2IssueOption": return this._user2IssueOption;
					case "_user2WOOption": return this._user2WOOption;
					case "_user2Label": return this._user2Label;
					case "_defaultUser2": return this._defaultUser2;
					case "_user3IssueOption": return this._user3IssueOption;
					case "_user3WOOption": return this._user3WOOption;
					case "_user3Label": return this._user3Label;
					case "_defaultUser3": return this._defaultUser3;
					case "_user4IssueOption": return this._user4IssueOption;
					case "_user4WOOption": return this._user4WOOption;
					case "_user4Label": return this._user4Label;
					case "_defaultUser4": return this._defaultUser4;
					case "_user5IssueOption": return this._user5IssueOption;
					case "_user5WOOption": return this._user5WOOption;
					case "_user5Label": return this._user5Label;
					case "_defaultUser5": return this._defaultUser5;
					case "_user6IssueOption": return this._user6IssueOption;
					case "_user6WOOption": return this._user6WOOption;
					case "_user6Label": return this._user6Label;
					case "_defaultUser6": return this._defaultUser6;
                    default: throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
				// While loading, a null value is skipped and the field keeps its default. Unboxing
				// null into the int or byte fields would throw, and nullable and string fields
				// already start as null. Outside loading, a null for _userOverrideNo or
				// _userOverrideType throws.
				if (value == null && base.IsLoading)
					return;
				switch (memberName)
				{
					// Casts unbox exactly, so the value must arrive as the matching type: a boxed
					// int for _userOverrideType would throw InvalidCastException.
					case "_userOverrideNo": this._userOverrideNo = (int)value; break;
					case "_userOverrideType": this._userOverrideType = (byte)value; break;
					case "_user1IssueOption": this._user1IssueOption = (byte?)value; break;
					case "_user1WOOption": this._user1WOOption = (byte?)value; break;
					case "_user1Label": this._user1Label = (string)value; break;
					case "_defaultUser1": this._defaultUser1 = (string)value; break;
					case "_user2IssueOption": this._user2IssueOption = (byte?)value; break;
					case "_user2WOOption": this._user2WOOption = (byte?)value; break;
					case "_user2Label": this._user2Label = (string)value; break;
					case "_defaultUser2": this._defaultUser2 = (string)value; break;
					case "_user3IssueOption": this._user3IssueOption = (byte?)value; break;
					case "_user3WOOption": this._user3WOOption = (byte?)value; break;
					case "_user3Label": this._user3Label = (string)value; break;
					case "_defaultUser3": this._defaultUser3 = (string)value; break;
					case "_user4IssueOption": this._user4IssueOption = (byte?)value; break;
					case "_user4WOOption": this._user4WOOption = (byte?)value; break;
					case "_user4Label": this._user4Label = (string)value; break;
					case "_defaultUser4": this._defaultUser4 = (string)value; break;
					case "_user5IssueOption": this._user5IssueOption = (byte?)value; break;
					case "_user5WOOption": this._user5WOOption = (byte?)value; break;
					case "_user5Label": this._user5Label = (string)value; break;
					case "_defaultUser5": this._defaultUser5 = (string)value; break;
					case "_user6IssueOption": this._user6IssueOption = (byte?)value; break;
					case "_user6WOOption": this._user6WOOption = (byte?)value; break;
					case "_user6Label": this._user6Label = (string)value; break;
					case "_defaultUser6": this._defaultUser6 = (string)value; break;
                    default: throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<UserOverride> Members

		/// <summary>
		/// Orders by UserOverrideNo ascending and returns only -1, 0 or +1; for example, 3 against
		/// 7 gives -1. A null other throws NullReferenceException.
		/// </summary>
		public int CompareTo(UserOverride other)
		{
			int nResult;

			if (this._userOverrideNo == other._userOverrideNo)
				nResult = 0;
			else if (this._userOverrideNo > other._userOverrideNo)
				nResult = +1;
			else
				nResult = -1;

			return nResult;
		}

		#endregion
	}

}
