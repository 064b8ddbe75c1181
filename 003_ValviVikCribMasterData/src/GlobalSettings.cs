using System;
using System.Data.SqlClient;
using System.Linq;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.Data;
using Wilson.ORMapper; // used for IObjectHelper

using Csla.Validation; // for rules

using System.ComponentModel;
using Csla.WORMapper;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Util;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// This is a persistent class.  It maps onto table GLOBALSETTINGS.
	/// </summary>
	[Serializable]
	[System.ComponentModel.DataObject]
	public class GlobalSettings : PersistBase<GlobalSettings>, IObjectHelper, IComparable<GlobalSettings>
	{
		#region Business Properties
		/// <summary>
		/// Each field name below is also the member name used by the IObjectHelper indexer and by
		/// OnPropertyChanging; renaming a field means updating those strings too.
		/// </summary>
		private string _overrideDatabaseKey;
		private string _keyName;
		/// <summary>
		/// A setting holds either an integer in INT or text in STRING; the integer read and write
		/// routines only touch INT.
		/// </summary>
		private int? _int;
		private string _string;
		private DateTime? _globalsettingsAdddate;
		private string _globalsettingsAdduid;
		private DateTime? _globalsettingsUpdatedate;
		private string _globalsettingsUpdateuid;

		/// <summary>
		/// This property controls which database the reads & writes will be executed against.
		/// If null or blank then DatabaseKey is used.
		/// If set, this should always be set right after instantiating the class.
		/// </summary>
		public string OverrideDatabaseKey
		{
			get
			{
				// Falls back to DatabaseKey when the override is null or empty, so an empty string
				// never selects a database of its own.
				return (String.IsNullOrEmpty(_overrideDatabaseKey)) ? DatabaseKey : _overrideDatabaseKey;
			}
			set
			{
				_overrideDatabaseKey = value;
			}
		}


		#region KeyName
		/// <summary>
		/// Key name of the setting.
		/// </summary>
		/// <returns></returns>
		[ReadOnly( true )]
		[CribMaster.Util.DisplayColumn( "Name", 0 )]
		[DataObjectField( true, false )]
		public string KeyName
		{
			get
			{
				return _keyName;
			}
            internal set
			{
                // Change notifications fire only when the value really differs, so assigning the
                // same key again does not mark the object dirty.
                if (_keyName != value)
				{
					OnPropertyChanging( "KeyName", _keyName, "_keyName" );
					_keyName = value;
					OnPropertyChanged( "KeyName" );
				}
			}
		}
		#endregion

		#region Int
		/// <summary>
		/// Int.  
		/// </summary>
		/// <returns></returns>
		[ReadOnly( true )]
		public int? Int
		{
			get
			{
				return _int;
			}
            internal set
			{
                if (_int != value)
				{
					OnPropertyChanging( "Int", _int, "_int" );
					_int = value;
					OnPropertyChanged( "Int" );
				}
			}
		}
		#endregion

		#region String
		/// <summary>
		/// String.  
		/// </summary>
		/// <returns></returns>
		[ReadOnly( true )]
		public string String
		{
			get
			{
				return _string;
			}
            internal set
			{
                if (_string != value)
				{
					OnPropertyChanging( "String", _string, "_string" );
					_string = value;
					OnPropertyChanged( "String" );
				}
			}
		}
		#endregion

		#region GlobalsettingsAdddate
		/// <summary>
		/// Date record was added on.       
		/// </summary>
		/// <returns></returns>
		[ReadOnly( true )]
		public DateTime? GlobalsettingsAdddate
		{
			get
			{
				return _globalsettingsAdddate;
			}
            internal set
			{
                DateTime? dNewValue = value;
                // Compares by HasValue first so that a null on either side never reaches .Value.
                if (_globalsettingsAdddate.HasValue != dNewValue.HasValue || 
                    (_globalsettingsAdddate.HasValue && _globalsettingsAdddate.Value != dNewValue.Value))
				{
					OnPropertyChanging( "GlobalsettingsAdddate", _globalsettingsAdddate, "_globalsettingsAdddate" );
					_globalsettingsAdddate = value;
					// Milliseconds are stripped after the assignment, so a stored value can differ
					// from the one passed in by less than a second.
					Utilities.StripMilliseconds( ref _globalsettingsAdddate );
					OnPropertyChanged( "GlobalsettingsAdddate" );
				}
			}
		}
		#endregion

		#region GlobalsettingsAdduid
		/// <summary>
		/// User ID that added the record.
		/// </summary>
		/// <returns></returns>
		[ReadOnly( true )]
		public string GlobalsettingsAdduid
		{
			get
			{
				return _globalsettingsAdduid;
			}
            internal set
			{
                if (_globalsettingsAdduid != value)
				{
					OnPropertyChanging( "GlobalsettingsAdduid", _globalsettingsAdduid, "_globalsettingsAdduid" );
					_globalsettingsAdduid = value;
					OnPropertyChanged( "GlobalsettingsAdduid" );
				}
			}
		}
		#endregion

		#region GlobalsettingsUpdatedate
		/// <summary>
		/// Date record was last updated on.       
		/// </summary>
		/// <returns></returns>
		[ReadOnly( true )]
		public DateTime? GlobalsettingsUpdatedate
		{
			get
			{
				return _globalsettingsUpdatedate;
			}
            internal set
			{
                DateTime? dNewValue = value;
                if (_globalsettingsUpdatedate.HasValue != dNewValue.HasValue || 
                    (_globalsettingsUpdatedate.HasValue && _globalsettingsUpdatedate.Value != dNewValue.Value))
				{
					OnPropertyChanging( "GlobalsettingsUpdatedate", _globalsettingsUpdatedate, "_globalsettingsUpdatedate" );
					_globalsettingsUpdatedate = value;
					// Same millisecond trimming as the add date, so reloaded values compare equal
					// to the ones saved.
					Utilities.StripMilliseconds( ref _globalsettingsUpdatedate );
					OnPropertyChanged( "GlobalsettingsUpdatedate" );
				}
			}
		}
		#endregion

		#region GlobalsettingsUpdateuid
		/// <summary>
		/// User ID that last updated the record.
		/// </summary>
		/// <returns></returns>
		[ReadOnly( true )]
		public string GlobalsettingsUpdateuid
		{
			get
			{
				return _globalsettingsUpdateuid;
			}
            internal set
			{
                if (_globalsettingsUpdateuid != value)
				{
					OnPropertyChanging( "GlobalsettingsUpdateuid", _globalsettingsUpdateuid, "_globalsettingsUpdateuid" );
					_globalsettingsUpdateuid = value;
					OnPropertyChanged( "GlobalsettingsUpdateuid" );
				}
			}
		}
		#endregion

		#endregion

		#region Base Overrides

        protected GlobalSettings()
        {
        }

        /// <summary>
        /// Forces the initialization of the table in the database.
        /// </summary>
        public static void ForceDatabaseInitialization()
        {
            // The parameterless form always resets the configuration first.
            ForceDatabaseInitialization(true);
        }

        /// <summary>
        /// Forces the initialization of the table in the database.
        /// </summary>
        /// <param name="bReset">Whether to reset the Cfg before initializing.</param>
        public static void ForceDatabaseInitialization(bool bReset)
        {
            if (bReset) Cfg.Reset();
            // Use a property to get the table name, that will force
            // the automatic check & creation of the table
            int ncFields = CustomFieldNameCount;

            // Also probe the database to force the server connection 
            // pool to spin up
            Exists(null);
        }

        [RunLocal]
		protected override void DataPortal_Create()
		{
            // Running the rules at creation applies ChangeEmptyStringToNull to a new object
            // straight away.
            ValidationRules.CheckRules();
		}

        protected override void DataPortal_Fetch(object criteria)
        {
            base.DataPortal_Fetch(criteria);
        }

        /// <summary>
        /// Forces the initialization of the table. This gives power to the
        /// administrator to make sure that the table is set up before 
        /// anyone else attempts to do anything.
        /// </summary>
        internal static void ForceInitialize()
        {
            GlobalSettings settings = GlobalSettings.Create();
        }

        /// <summary>
        /// Creates a new default setting.
        /// </summary>
        internal static GlobalSettings CreateDefault(string keyName, string defaultValue)
        {
            GlobalSettings settings = GlobalSettings.Create();
            // Writes the fields directly, bypassing the setters, so no property-change
            // notifications are raised for these defaults.
            settings._keyName = keyName;
            settings._string = defaultValue;
            return settings;
        }

        /// <summary>
        /// Creates a new default setting.
        /// </summary>
        internal static GlobalSettings CreateDefault(string keyName, int defaultValue)
        {
            GlobalSettings settings = GlobalSettings.Create();
            settings._keyName = keyName;
            settings._int = defaultValue;
            return settings;
        }

        #endregion

        #region Read/Write Routines

        /// <summary>
        /// Reads a setting from its section and key. If the setting
        /// does not exist, the supplied default value is returned.
        /// </summary>
        /// <param name="section">The section name (such as "POP").</param>
        /// <param name="key">The key name (such as "Mapping").
        /// <param name="defaultValue">The default value to return
        /// if the setting has not been set yet.</param>
        public static int ReadSetting(string section, string key, int defaultValue)
        {
            // The value is read as object because a missing row yields null; Convert.ToInt32 then
            // handles whatever numeric type the provider returns.
            object val = GlobalSettings.GetField<object>(
                "INT",
                KeyNameFromPair(section, key));
            // Only a null result falls back to the default, so a stored zero is returned as zero.
            return (val == null) ? defaultValue : Convert.ToInt32(val);
        }

		/// <summary>
		/// Writes a new value to the table for the supplied section and key.
		/// </summary>
        /// <param name="section">The section name (such as "POP").</param>
        /// <param name="key">The key name (such as "Mapping").
        /// <param name="newValue">The new value.</param>
		public static void WriteSetting(string section, string key, int newValue)
		{
            // Section "POP" with key "Mapping" becomes the key name "POP_Mapping".
            string keyName = KeyNameFromPair(section, key);
            GlobalSettings gs = GlobalSettings.Get(keyName);
            // No row yet means a new record is created under this key; otherwise the existing row
            // is updated in place.
            if (gs == null)
            {
                gs = GlobalSettings.Create();
                gs.KeyName = keyName;
            }
            gs.Int = newValue;
            gs.Save();
		}


        /// <summary>
        /// Reads a setting from its section and key. If the setting
        /// does not exist, the supplied default value is returned.
        /// This command will execute in the current transaction.
        /// </summary>
        /// <param name="transaction">A transaction context that the
        /// command will execute in.</param>
        /// <param name="section">The section name (such as "POP").</param>
        /// <param name="key">The key name (such as "Mapping").
        /// <param name="defaultValue">The default value to return
        /// if the setting has not been set yet.</param>
        public static int ReadSetting(
            TransactionContext transaction,
            string section,
            string key,
            int defaultValue)
        {
            return ReadSetting(
                transaction,
                KeyNameFromPair(section, key),
                defaultValue);
        }

        /// <summary>
        /// Writes a new value to the table for the supplied key.
        /// This command will execute in the current transaction.
        /// </summary>
        /// <param name="transaction">A transaction context that the
        /// command will execute in.</param>
        /// <param name="keyName">The key name.</param>
        /// <param name="newValue">The new value.</param>
        public static void WriteSetting(
            TransactionContext transaction,
            string keyName,
            int newValue)
        {
            // The lookup goes through the transaction so the read sees uncommitted work in the
            // same context.
            GlobalSettings gs = transaction.GetObject<GlobalSettings>(keyName);
            if (gs == null)
            {
                gs = GlobalSettings.Create();
                // A new record must target the transaction's database; without this it would save
                // against the default DatabaseKey.
                gs.OverrideDatabaseKey = transaction.DatabaseKey;
                gs.KeyName = keyName;
            }
            gs.Int = newValue;
            // Update within the caller's transaction; committing or rolling back is left to the
            // caller.
            gs.Update(transaction);
        }

        /// <summary>
        /// Reads a setting from its key. If the setting
        /// does not exist, the supplied default value is returned.
        /// This command will execute in the current transaction.
        /// </summary>
        /// <param name="transaction">A transaction context that the
        /// command will execute in.</param>
        /// <param name="keyName">The key name.</param>
        /// <param name="defaultValue">The default value to return
        /// if the setting has not been set yet.</param>
        public static int ReadSetting(
            TransactionContext transaction,
            string keyName,
            int defaultValue)
        {
            object val = GlobalSettings.GetField<object>(
                transaction,
                "INT",
                keyName);
            return (val == null) ? defaultValue : Convert.ToInt32(val);
        }

        /// <summary>
        /// Writes a new value to the table for the supplied section and key.
        /// This command will execute in the current transaction.
        /// </summary>
        /// <param name="transaction">A transaction context that the
        /// command will execute in.</param>
        /// <param name="section">The section name (such as "POP").</param>
        /// <param name="key">The key name (such as "Mapping").
        /// <param name="newValue">The new value.</param>
        public static void WriteSetting(
            TransactionContext transaction,
            string section,
            string key,
            int newValue)
        {
            // Unlike the keyName overload, this writes the single column directly instead of
            // loading and updating the object.
            GlobalSettings.SetField(transaction, "INT", GlobalSettings.KeyNameFromPair(section, key), newValue);
        }

        public static string KeyNameFromPair(string section, string key)
        {
            // The underscore joins the parts without escaping, so section "A_B" with key "C" and
            // section "A" with key "B_C" both give "A_B_C".
            return section + "_" + key;
        }


        /// <summary>
        /// This class is serializable and will be passed between the client & 
        /// application server via Remoting.
        /// </summary>
        [Serializable]
        internal class ReadCommand : CommandWithArg<int, ReadCommand, string, string, int>
        {
            protected override void DataPortal_Execute()
            {
                // The first argument names the transaction context; the second and third are the
                // key name and the default value.
                TransactionContext context = TransactionContext.GetTransactionContext(_arg);
                _result = GlobalSettings.ReadSetting(
                    context, _arg2, _arg3);
            }
        }

        /// <summary>
        /// This command always executes in its own transaction.
        /// </summary>
        [Serializable]
        internal class WriteCommand : CommandWithArg<bool, WriteCommand, string, string, int>
        {
            protected override void DataPortal_Execute()
            {
                // Wraps the write in a fresh transaction named by the first argument, so it
                // commits or rolls back on its own.
                TransactionContext.ExecuteInTransaction(_arg, delegate(TransactionContext context)
                {
                    GlobalSettings.WriteSetting(context, _arg2, _arg3);
                });

                // Set only after the transaction block returns; if the write throws, no result is
                // set.
                _result = true;
            }
        }

        #endregion

        #region Initialize

        /// <summary>
        /// Adds the validation rules of this class.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // The rule runs on validation of String so an empty text is stored as null rather than
            // as an empty string.
            ValidationRules.AddRule<GlobalSettings>(ChangeEmptyStringToNull, "String");

        }

        /// <summary>
        /// Changes an empty string to null.
        /// </summary>
        private static bool ChangeEmptyStringToNull(GlobalSettings target, RuleArgs args)
        {
            if (target.String == String.Empty)
            {
                target.String = null;
            }
            // Always reports valid; the rule only normalises the value and never blocks a save.
            return true;
        }

        /// <summary>
        /// True if a row exists with the desired unique key, but a different xid.
        /// </summary>
        protected override bool UniqueNameExists(ExistsCommand command, object propertyValue)
        {
            // Checks against the overridden database, so uniqueness is tested where this record
            // will actually be written.
            return command.ExecuteForType(GetType(), OverrideDatabaseKey, propertyValue);
        }


        /// <summary>
        /// When saved, update our cache with the latest setting
        /// </summary>
        /// <param name="transaction"></param>
        protected override void OnSaved(TransactionContext transaction)
        {
            base.OnSaved(transaction);
            // Only the "Base" and "CNS" databases have a cache; saves to any other database key
            // leave the caches untouched.
            if (String.Equals("Base", transaction.DatabaseKey))
                GlobalSettingsCache.Base.CacheObject(this);
            else if (String.Equals("CNS", transaction.DatabaseKey))
                GlobalSettingsCache.CNS.CacheObject(this);
        }

        #endregion

		#region IObjectHelper Members
		public override object GetPrimaryKeyValue()
		{
			return _keyName;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_keyName";
		}

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch ( memberName )
				{
					case "_keyName":
						return _keyName;
					case "_int":
						return _int;
					case "_string":
						return _string;
					case "_globalsettingsAdddate":
						return _globalsettingsAdddate;
					case "_globalsettingsAdduid":
						return _globalsettingsAdduid;
					case "_globalsettingsUpdatedate":
						return _globalsettingsUpdatedate;
					case "_globalsettingsUpdateuid":
						return _globalsettingsUpdateuid;
					default:
						// Every mapped member needs a case here and in the setter; a missing case
						// throws at mapping time.
						throw new System.Exception( String.Format( "Mapping: IObjectHelper Get is missing member case {0}", memberName ) );
				}
			}
			set
			{
                // Null column values are skipped while loading, so the field keeps its default
                // instead of being overwritten.
                if (value == null && IsLoading)
                    return;
				switch ( memberName )
				{
					case "_keyName":
						_keyName = (string)value;
						break;
					case "_int":
						_int = (int?)value;
						break;
					case "_string":
						_string = (string)value;
						break;
					case "_globalsettingsAdddate":
						_globalsettingsAdddate = (DateTime?)value;
						break;
					case "_globalsettingsAdduid":
						_globalsettingsAdduid = (string)value;
						break;
					case "_globalsettingsUpdatedate":
						_globalsettingsUpdatedate = (DateTime?)value;
						break;
					case "_globalsettingsUpdateuid":
						_globalsettingsUpdateuid = (string)value;
						break;
					default:
						throw new System.Exception( String.Format( "Mapping: IObjectHelper Set is missing member case {0}", memberName ) );
				}
			}
		}
		#endregion

		#region AuditHistory
		private static PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>> AuditHistoryProperty =
			RegisterProperty<WORMapperBusinessListBase<TableAuditHistory>>(new PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>>("AuditHistory"));

		[ReadOnly( true )]
		[Browsable( false )]
		public WORMapperBusinessListBase<TableAuditHistory> AuditHistory
		{
			get
			{
				return GetRelatedChildList<TableAuditHistory>(AuditHistoryProperty);
			}
		}
		#endregion

		#region IComparable<GlobalSettings> Members

		public int CompareTo(GlobalSettings other)
		{
			// String.Compare orders a null key name before any non-null one.
			return String.Compare(_keyName, other._keyName);
		}
		#endregion
    }
}
