/*
 * Stores named settings as records keyed by KeyName, each holding an int or a string value
 * alongside add and update audit columns. The static ReadSetting and WriteSetting helpers build
 * the key from a section and a key joined by '_'. They either read the INT column through GetField
 * or SetField, or fetch or create the record, set Int, and save it. The overloads that take a
 * TransactionContext do the same work inside that transaction, and the nested commands run those
 * overloads through the data portal. OverrideDatabaseKey lets a record created inside a
 * transaction use that transaction's database for uniqueness checks.
 */
using System;
using ValviVik.CribMaster.Data;
using System.ComponentModel;
using System.Reflection;
using Wilson.ORMapper;
using Csla;
using Csla.WORMapper;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;
using Csla.Validation;

namespace PrireZa.ImportManager.Data.Util
{
	[Serializable]
	[DataObjectAttribute(true)]
	[Csla.WORMapper.Util.DatabaseKey("Pending")]
	public class GlobalSettings : PersistBase<GlobalSettings>, IObjectHelper, IComparable<GlobalSettings>
	{
		/// <summary>
		/// Runs the overload with a configuration reset.
		/// </summary>
		public static void ForceDatabaseInitialization()
		{
			ForceDatabaseInitialization(true);
		}

		public static void ForceDatabaseInitialization(bool bReset)
		{
			// Passing false keeps the current WORMapper configuration. Reading
			// CustomFieldNameCount afterwards is done only for its side effect, and the value is
			// discarded.
			if (bReset) { Csla.WORMapper.Cfg.Reset(); }
			// force database connection to be loaded at least once to possibly kick off version setup
			int i = GlobalSettings.CustomFieldNameCount;
		}

		string _overrideDatabaseKey;
		/// <summary>
		/// An override that is null or empty falls back to the class's DatabaseKey.
		/// </summary>
		public string OverrideDatabaseKey { get { return String.IsNullOrEmpty(_overrideDatabaseKey) ? DatabaseKey : _overrideDatabaseKey; } set { _overrideDatabaseKey = value; } }

		/// <summary>
		/// Running all rules at creation applies ChangeEmptyStringToNull and any base rules before
		/// the first edit.
		/// </summary>
		[RunLocal]  // need this to make it run locally whether on client
		protected override void DataPortal_Create()
		{
			// Default Values, if any, in the declarations
			ValidationRules.CheckRules();
		}

		protected override void DataPortal_Fetch(object criteria)
		{
			base.DataPortal_Fetch(criteria);
		}

		internal static void ForceInitialize()
		{
			// The created object is discarded, so calling this only triggers whatever Create sets
			// up.
			GlobalSettings gs = GlobalSettings.Create();
		}

		protected override bool UniqueNameExists(ExistsCommand command, object propertyValue)
		{
			// The uniqueness check runs against OverrideDatabaseKey, so a record bound to a
			// transaction's database is checked in that same database.
			return command.ExecuteForType(this.GetType(), OverrideDatabaseKey, propertyValue);
		}

		/// <summary>
		/// Both CreateDefault overloads assign the fields directly, so they bypass the setters and
		/// their change notifications. The returned object has not been saved.
		/// </summary>
		internal static GlobalSettings CreateDefault(string keyName, string defaultValue)
		{
			GlobalSettings newGlobalSettings = GlobalSettings.Create();
			newGlobalSettings._keyName = keyName;
			newGlobalSettings._string = defaultValue;

			return newGlobalSettings;
		}

		internal static GlobalSettings CreateDefault(string keyName, int defaultValue)
		{
			GlobalSettings newGlobalSettings = GlobalSettings.Create();
			newGlobalSettings._keyName = keyName;
			newGlobalSettings._int = defaultValue;

			return newGlobalSettings;
		}

		/// <summary>
		/// _arg is the transaction key, _arg2 the full key name and _arg3 the default. The call
		/// therefore resolves to the ReadSetting overload that takes a key name, not the one that
		/// takes a section and key.
		/// </summary>
		[Serializable]
		internal class ReadCommand : CommandWithArg<int, ReadCommand, string, string, int>
		{

			protected override void DataPortal_Execute()
			{
				TransactionContext context = TransactionContext.GetTransactionContext(_arg);

				_result = ReadSetting(context, _arg2, _arg3);
			}

		}

		/// <summary>
		/// A missing value becomes the default. For example, section "Import" with key "Batch"
		/// looks up "Import_Batch", and if GetField returns null the result is defaultValue. Any
		/// non-null value goes through Convert.ToInt32.
		/// </summary>
		public static int ReadSetting(string section, string key, int defaultValue)
		{
			object intOrNull = GetField<object>("INT", KeyNameFromPair(section, key));
			return (intOrNull == null ? defaultValue : Convert.ToInt32(intOrNull));
		}

		public static void WriteSetting(string section, string key, int newValue)
		{
			string keyName = KeyNameFromPair(section, key);

			// When no record exists for the key, a new one is created with that KeyName. Either
			// way Int is set and Save persists it.
			GlobalSettings gs = GlobalSettings.Get(keyName);

			if (gs == null)
			{
				gs = GlobalSettings.Create();
				gs.KeyName = keyName;
			}

			gs.Int = newValue;
			gs.Save();
		}

		[Serializable]
		internal class WriteCommand : CommandWithArg<bool, WriteCommand, string, string, int>
		{

			/// <summary>
			/// _arg names the transaction and _arg2 is passed through as the full key name. _result
			/// becomes true only after ExecuteInTransaction returns, so a failure inside the
			/// delegate leaves it unset.
			/// </summary>
			protected override void DataPortal_Execute()
			{
				TransactionContext.ExecuteInTransaction(_arg,
					delegate(TransactionContext context)
					{
						WriteSetting(context, _arg2, _arg3);
					}
				  );

				_result = true;
			}
		}

		/// <summary>
		/// Joins the section and key, then delegates to the key-name overload. The two overloads
		/// are told apart by their argument count.
		/// </summary>
		public static int ReadSetting(TransactionContext transaction, string section, string key, int defaultValue)
		{
			return ReadSetting(transaction, KeyNameFromPair(section, key), defaultValue);
		}

		public static void WriteSetting(TransactionContext transaction, string keyName, int newValue)
		{
			// The record is looked up through the transaction. A new one gets the transaction's
			// database key before KeyName is set, and Update(transaction) writes it within that
			// transaction instead of through Save.
			GlobalSettings gs = transaction.GetObject<GlobalSettings>(keyName);

			if (gs == null)
			{
				gs = GlobalSettings.Create();
				gs.OverrideDatabaseKey = transaction.DatabaseKey;
				gs.KeyName = keyName;
			}

			gs.Int = newValue;

			gs.Update(transaction);
		}

		public static int ReadSetting(TransactionContext transaction, string keyName, int defaultValue)
		{
			object intOrNull = GetField<object>(transaction, "INT", keyName);

			return (intOrNull == null ? defaultValue : Convert.ToInt32(intOrNull));
		}

		/// <summary>
		/// Unlike the key-name overload, this one writes the INT column through SetField without
		/// loading or creating a GlobalSettings object.
		/// </summary>
		public static void WriteSetting(TransactionContext transaction, string section, string key, int newValue)
		{
			SetField(transaction, "INT", KeyNameFromPair(section, key), newValue);
		}

		public static string KeyNameFromPair(string section, string key)
		{
			// The char '_' is concatenated as a string, so section "A" with key "B" gives "A_B". A
			// null section gives "_B".
			return section + '_' + key;
		}


		/// <summary>
		/// The rule is attached to the String property, so it runs whenever that property's rules
		/// are checked.
		/// </summary>
		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();

			// for legacy DataStore users, convert empty strings to database Nulls for this column
			ValidationRules.AddRule<GlobalSettings>(ChangeEmptyStringToNull, "String");
		}

		private static bool ChangeEmptyStringToNull(GlobalSettings target, RuleArgs args)
		{
			// Only an exact empty string is replaced. Null stays null and whitespace stays as it
			// is, and because the rule always returns true it never marks the object invalid.
			if (target.String == String.Empty)
			{
				target.String = null;
			}
			return true; // nothing to check, conversion is harmless
		}

		/// <summary>
		/// Marked as the primary key and not as an identity column. The setter is internal, so only
		/// this assembly can assign the key.
		/// </summary>
		[DataObjectField(true, false)]
		[DisplayColumn("Name", 0), ReadOnly(true)]
		public string KeyName
		{
			get { return _keyName; }
			internal set
			{
				if (_keyName != value)
				{
					OnPropertyChanging("KeyName", _keyName, "_keyName");
					_keyName = value;
					OnPropertyChanged("KeyName");
				}
			}
		}


		[ReadOnly(true)]
		public int? Int
		{
			get { return _int; }
			internal set
			{
				int? convTemp = _int;
				int? convTemp2 = value;
				if (convTemp != convTemp2)
				{
					OnPropertyChanging("Int", _int, "_int");
					_int = value;
					OnPropertyChanged("Int");
				}
			}
		}


		[ReadOnly(true)]
		public string String
		{
			get { return _string; }
			internal set
			{
				if (_string != value)
				{
					OnPropertyChanging("String", _string, "_string");
					_string = value;
					OnPropertyChanged("String");
				}
			}
		}


		[ReadOnly(true)]
		public DateTime? GlobalsettingsAdddate
		{
			get { return _globalsettingsAdddate; }
			internal set
			{
				DateTime? convTemp = _globalsettingsAdddate;
				DateTime? convTemp2 = value;
				if (convTemp != convTemp2)
				{
					OnPropertyChanging("GlobalsettingsAdddate", _globalsettingsAdddate, "_globalsettingsAdddate");
					_globalsettingsAdddate = value;
					// Milliseconds are removed after the assignment, but the equality test above
					// compares against the incoming value before they are removed.
					ValviVik.CribMaster.Data.Util.Utilities.StripMilliseconds(ref _globalsettingsAdddate);
					OnPropertyChanged("GlobalsettingsAdddate");
				}
			}
		}


		[ReadOnly(true)]
		public string GlobalsettingsAdduid
		{
			get { return _globalsettingsAdduid; }
			internal set
			{
				if (_globalsettingsAdduid != value)
				{
					OnPropertyChanging("GlobalsettingsAdduid", _globalsettingsAdduid, "_globalsettingsAdduid");
					_globalsettingsAdduid = value;
					OnPropertyChanged("GlobalsettingsAdduid");
				}
			}
		}


		[ReadOnly(true)]
		public DateTime? GlobalsettingsUpdatedate
		{
			get { return _globalsettingsUpdatedate; }
			internal set
			{
				DateTime? convTemp = _globalsettingsUpdatedate;
				DateTime? convTemp2 = value;
				if (convTemp != convTemp2)
				{
					OnPropertyChanging("GlobalsettingsUpdatedate", _globalsettingsUpdatedate, "_globalsettingsUpdatedate");
					_globalsettingsUpdatedate = value;
					ValviVik.CribMaster.Data.Util.Utilities.StripMilliseconds(ref _globalsettingsUpdatedate);
					OnPropertyChanged("GlobalsettingsUpdatedate");
				}
			}
		}


		[ReadOnly(true)]
		public string GlobalsettingsUpdateuid
		{
			get { return _globalsettingsUpdateuid; }
			internal set
			{
				if (_globalsettingsUpdateuid != value)
				{
					OnPropertyChanging("GlobalsettingsUpdateuid", _globalsettingsUpdateuid, "_globalsettingsUpdateuid");
					_globalsettingsUpdateuid = value;
					OnPropertyChanged("GlobalsettingsUpdateuid");
				}
			}
		}


		private string _keyName;
		private int? _int;
		private string _string;
		private DateTime? _globalsettingsAdddate;
		private string _globalsettingsAdduid;
		private DateTime? _globalsettingsUpdatedate;
		private string _globalsettingsUpdateuid;

		protected GlobalSettings() : base()
		{ }



#pragma warning disable 1591 // disable XML documentation warnings

		/// <summary>
		/// The audit history is registered as a CSLA property and loaded as a related child list of
		/// TableAuditHistory on each get.
		/// </summary>
		private static PropertyInfo<WORMapperBusinessListBase<ValviVik.CribMaster.Data.TableAuditHistory>> AuditHistoryProperty = RegisterProperty<WORMapperBusinessListBase<ValviVik.CribMaster.Data.TableAuditHistory>>(new PropertyInfo<WORMapperBusinessListBase<ValviVik.CribMaster.Data.TableAuditHistory>>("AuditHistory"));
		[Browsable(false), ReadOnly(true)]
		public WORMapperBusinessListBase<ValviVik.CribMaster.Data.TableAuditHistory> AuditHistory
		{
			get { return GetRelatedChildList<ValviVik.CribMaster.Data.TableAuditHistory>(AuditHistoryProperty); }
		}
#pragma warning restore 1591 // restore XML documentation warnings

		/// <summary>
		/// The setting's key name is its primary key, paired with the member name "_keyName".
		/// </summary>
		public override object GetPrimaryKeyValue()
		{
			return _keyName;
		}
		protected override string GetPrimaryKeyMember()
		{
			return "_keyName";
		}


		#region IObjectHelper Members
		object Wilson.ORMapper.IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_keyName": return _keyName;
					case "_int": return _int;
					case "_string": return _string;
					case "_globalsettingsAdddate": return _globalsettingsAdddate;
					case "_globalsettingsAdduid": return _globalsettingsAdduid;
					case "_globalsettingsUpdatedate": return _globalsettingsUpdatedate;
					case "_globalsettingsUpdateuid": return _globalsettingsUpdateuid;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
				// The same loading rule as in UserTable applies, so a null arriving during loading
				// leaves the field unchanged.
				if (value == null && IsLoading) return; // skip unsetting values on object initialization
				switch (memberName)
				{
					case "_keyName": _keyName = (string)value; break;
					case "_int": _int = (int?)value; break;
					case "_string": _string = (string)value; break;
					case "_globalsettingsAdddate": _globalsettingsAdddate = (DateTime?)value; break;
					case "_globalsettingsAdduid": _globalsettingsAdduid = (string)value; break;
					case "_globalsettingsUpdatedate": _globalsettingsUpdatedate = (DateTime?)value; break;
					case "_globalsettingsUpdateuid": _globalsettingsUpdateuid = (string)value; break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}
		#endregion

		// Custom Logic
		public int CompareTo(GlobalSettings other)
		{
			// Comparison is ordinal and ignores case, so "import_a" and "IMPORT_A" compare as 0.
			// The other record must not be null, because its field is read directly.
			return String.Compare(_keyName, other._keyName, StringComparison.OrdinalIgnoreCase);
		}

	}
}
