/*
 * Holds one asset record and persists it through an object mapper that reads and writes its fields
 * by name, with add/delete/edit/view permissions, validation rules, delete-reference rules and
 * lazily loaded child lists. Most of the logic tracks run units. AssetRunUnits stores a cumulative
 * total. The meter reading shown to users is that total modulo AssetMaxRunUnits, and setting
 * AssetMeterRunUnits turns a new reading back into a total. When a save changes the total,
 * OnSelfSaved writes a RunUnitsHistory row under the same transaction context. New records get
 * their AssetID from the nested generator, and OnSave hands a new, dirty ID to the shared key
 * generator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// Asset (BusinessClass)
	/// </summary>
	[Serializable]
	[DataObject(true)]
	[Permission(PermissionType.Add, "Asset:Add")]
	[Permission(PermissionType.Delete, "Asset:Delete")]
	[Permission(PermissionType.Edit, "Asset:Edit")]
	[Permission(PermissionType.View, "Asset:View")]
	public class Asset : PersistBase<Asset>,
										ISupportCustomFields,
										ValviVik.CribMaster.Data.Util.IUserValuePrefix,
										ValviVik.CribMaster.Data.Util.IPrimaryDescription,
										ValviVik.CribMaster.Data.Util.IActiveRecord,
										ValviVik.CribMaster.Data.Util.IUserTableDataCache,
										ValviVik.CribMaster.Data.Util.IUserTableContext,
										ValviVik.CribMaster.Data.Util.ILinkedFiles,
										Csla.WORMapper.ISimpleTransaction,
										Csla.Core.ITrackStatus,
										Wilson.ORMapper.IObjectHelper,
										IComparable<Asset>
	{
		#region const values
				/// <summary>
				/// The asset type = 0
				/// </summary>
				public const short ASSETTYPE_UNLINKED = 0;
				/// <summary>
				/// The asset type = 1
				/// </summary>
				public const short ASSETTYPE_USER1 = 1;
				/// <summary>
				/// The asset type = 2
				/// </summary>
				public const short ASSETTYPE_USER2 = 2;
				/// <summary>
				/// The asset type = 3
				/// </summary>
				public const short ASSETTYPE_USER3 = 3;
				/// <summary>
				/// The asset type = 4
				/// </summary>
				public const short ASSETTYPE_USER4 = 4;
				/// <summary>
				/// The asset type = 5
				/// </summary>
				public const short ASSETTYPE_USER5 = 5;
				/// <summary>
				/// The asset type = 6
				/// </summary>
				public const short ASSETTYPE_USER6 = 6;
				/// <summary>
				/// The asset type = 7
				/// </summary>
				public const short ASSETTYPE_SERIALID = 7;
		#endregion

		#region Business Methods
        /// <summary>
        /// Created only on first access through the IUserTableDataCache property; null means the
        /// user-table data has not been loaded.
        /// </summary>
        private ValviVik.CribMaster.Data.Util.UserTableDataCache _userTableDataCache;

		private int _assetNo;
		private string _assetID;
		private short? _assetTypeNo;
		private string _assetDescription;
		private string _assetLocation;
		private string _assetUser1;
		private string _assetUser2;
		private string _assetUser3;
		private string _assetUser4;
		private string _assetUser5;
		private string _assetUser6;
		private string _assetModelNumber;
		private string _assetSerialNumber;
		private bool _assetInactive;
		private string _assetManufacturer;
		private int? _assetRunUnits;
		private string _lockOutTagOut;
		private DateTime? _assetDateInService;
		private DateTime? _assetWarrantyDate;
		private int? _assetMaxRunUnits;
		private decimal? _assetMTBF;
		private DateTime? _assetAdddate;
		private string _assetAdduid;
		private DateTime? _assetUpdatedate;
		private string _assetUpdateuid;

        /// <summary>
        /// Runs the base create, then takes the next free AssetID from AssetIDGenerator. The value
        /// is cached under "_assetID", the field name OnSave passes to IsDirtyField. New assets
        /// start active.
        /// </summary>
        protected override void DataPortal_Create()
		{
			base.DataPortal_Create ();
            AssetIDGenerator akg = new AssetIDGenerator();
			AssetID = akg.GetNextKey<Asset>();
			CacheValue("_assetID", AssetID);
			AssetInactive = false;
		}

		/// <summary>
		/// Exposes the AssetRunUnits value as it would be determined with the current
		/// properties of this asset (modulus approach)
		/// </summary>
		public int AssetMeterRunUnits
		{
			// Reading the value reduces the stored total to a meter position. Assigning a value
			// does not store the reading; ComputeNextRunUnits folds it into AssetRunUnits.
			get { return ComputeDisplayedRunUnits(); }
			set { ComputeNextRunUnits(value); }
		}

		/// <summary>
		/// Determines whether an asset meter change is a new run units reading. When the asset
		/// has a max run units value and the new value is below it, the new value is compared
		/// with the displayed meter value; otherwise it is compared with the asset run units.
		/// </summary>
		public bool IsRunUnitsChange(int nValue)
		{
			// Example with max 1000 and a stored total of 3120, so the meter shows 120: nValue 120
			// gives false and nValue 450 gives true. With no max, or with nValue at or above the
			// max, the raw total is compared instead, so nValue 3120 gives false.
			bool blnRunUnitsChange = false;

			// asset must have max run units set to compute rollover considerations
			if (AssetMaxRunUnits != null  &&  nValue < AssetMaxRunUnits  && AssetMaxRunUnits != null)
			{
				// same run units? just leave
				if (nValue == AssetMeterRunUnits)
					blnRunUnitsChange = false;
					// apparently a rollover condition
				else
					blnRunUnitsChange = true;
			}
			// different run units? this is a run update
			else if (nValue != AssetRunUnits  ||  AssetRunUnits == null)
			{
				blnRunUnitsChange = true;
			}

			return blnRunUnitsChange;
		}

		protected override void OnSelfSaved(TransactionContext transaction)
		{
			// Runs the base post-save processing before the run units history is recorded.
			base.OnSelfSaved(transaction);

			//If the rununits have changed record a new history in the
			//RunUnitsHistory table
			if (IsDirtyField("_assetRunUnits"))
			{
				// Called only after a save that changed "_assetRunUnits". That is the field name
				// the AssetRunUnits setter passes to OnPropertyChanging, so meter assignments
				// through ComputeNextRunUnits reach this branch.
				RecordRunUnitsReading(transaction);
				// refresh history list in case it was loaded
				ClearChildProperty(RunUnitsHistoryListProperty);
			}
		}

		/// <summary>
		/// Base save processing runs first. For a new asset whose ID is dirty, the ID being saved
		/// is then passed to KeyGenerator.SetNextKey for the Asset type.
		/// </summary>
		protected override void OnSave(TransactionContext transaction)
		{
			base.OnSave (transaction);
			//if new update the key generator
			if (IsNew  &&  IsDirtyField("_assetID"))
			{
                ValviVik.CribMaster.Data.Util.KeyGenerator.SetNextKey<Asset>(_assetID);
			}
		}

        /// <summary>
        /// AssetID must be non-empty and pass UniqueName. User-field rules are added by the shared
        /// helper for the fAny context, and the dynamic-filtering rules receive an empty filter
        /// string.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            //----Asset ID----
            this.ValidationRules.AddRule(
                Csla.Validation.CommonRules.StringRequired, "AssetID");
						
			ValidationRules.AddRule<Asset>(UniqueName, "AssetID");

			// add validation rules for user fields
            ValviVik.CribMaster.Data.Validation.UserFieldRules.AddValidationRules(this, this.ValidationRules, ValviVik.CribMaster.Data.Util.UserTableInfo.context.fAny);
            ValviVik.CribMaster.Data.Validation.UserFieldRules.AddDynamicFilteringValidationRules(this, this.ValidationRules, ValviVik.CribMaster.Data.Util.UserTableInfo.context.fAny, string.Empty);
        }

		/// <summary>
		/// Add class referential integrity rules
		/// </summary>
		private static void AddClassReferentialIntegrityRules()
		{
            // Each DRT_DELETEREF rule names a related table and the column in it that refers to
            // this asset by AssetNo.
            IMPLEMENT_RELATEDTABLEEX("User1",               "AssetNo", IntegrityRule.DRT_DELETEREF);
            IMPLEMENT_RELATEDTABLEEX("User2",               "AssetNo", IntegrityRule.DRT_DELETEREF);
            IMPLEMENT_RELATEDTABLEEX("User3",               "AssetNo", IntegrityRule.DRT_DELETEREF);
            IMPLEMENT_RELATEDTABLEEX("User4",               "AssetNo", IntegrityRule.DRT_DELETEREF);
            IMPLEMENT_RELATEDTABLEEX("User5",               "AssetNo", IntegrityRule.DRT_DELETEREF);
            IMPLEMENT_RELATEDTABLEEX("User6",               "AssetNo", IntegrityRule.DRT_DELETEREF);
            IMPLEMENT_RELATEDTABLEEX("WODefSchedule",       "AssetNo", IntegrityRule.DRT_DELETEREF);
            IMPLEMENT_RELATEDTABLEEX("WO",                  "AssetNo", IntegrityRule.DRT_DELETEREF);
            IMPLEMENT_RELATEDTABLEEX("RunUnitsHistory",     "AssetNo", IntegrityRule.DRT_DELETEREF);
            // LinkedFiles has no AssetNo column. Its key column and a TableType condition are
            // joined with a newline, and the condition uses the Asset linked-table type cast to
            // int, the same value LinkedTableType returns.
            IMPLEMENT_RELATEDTABLEEX("LinkedFiles",			"KeyName\nTableType=" + ((int)ValviVik.CribMaster.Data.Util.LinkedTableTypes.Asset),	IntegrityRule.DRT_DELETEREF);
            IMPLEMENT_RELATEDTABLEEX("ItemSerial",          "AssetNo", IntegrityRule.DRT_DELETEREF);
		}

		/// <summary>
		/// The per-instance hook delegates to the static helper, which holds the full list of
		/// related tables.
		/// </summary>
		protected override void AddReferentialIntegrityRules()
		{
			AddClassReferentialIntegrityRules();
		}
		#endregion

		#region Run Unit Management Methods

		/// <summary>
		/// This method is used when the meter is changed. It does not set the asset run units since the
		/// asset run units do not increment the same way that the meter does.
		/// </summary>
		public void ComputeNextRunUnits(int runUnits)
		{
			// asMX is the meter position of the current total. It stays 0 when there is no total
			// yet, so a first reading is measured from zero.
			int asMX = 0;

			// only compute when max is set
			if (AssetMaxRunUnits.GetValueOrDefault(0) != 0)
			{
				// normalize the asset run units
				if (AssetRunUnits != null)
				{
					// Example: a total of 2350 with max 1000 gives asMX 350.
					asMX = (int) (AssetRunUnits.Value % AssetMaxRunUnits.Value);
				}

				// adjust for rollover
				if (runUnits < asMX)
				{
					// A reading below the current position means the meter wrapped. Continuing the
					// example, reading 120 adds the 650 left to reach the max plus the 120, which
					// is 770, for a total of 3120. Since 3120 % 1000 = 120, the displayed value
					// then matches the reading. With no prior total, the total becomes 770 alone.
					int newRunUnits = runUnits;
					if (AssetMaxRunUnits.GetValueOrDefault(0) != 0)
						newRunUnits += (AssetMaxRunUnits.Value - asMX);
					AssetRunUnits = AssetRunUnits.HasValue ? AssetRunUnits.Value + newRunUnits : newRunUnits;
				}
					// invalid, reset the asset units
				else if (AssetMaxRunUnits.GetValueOrDefault(0) != 0  &&  runUnits > AssetMaxRunUnits.Value)
				{
					// A reading above the max cannot be a meter position. Reading 1200 with max
					// 1000 replaces the total with 1200 instead of adding to it.
					AssetRunUnits = runUnits;
				}
					// normal update, manage Asset runu mit rollover
				else
				{
					// Forward movement adds only the difference. Reading 500 with asMX 350 turns
					// 2350 into 2500, and a reading equal to the current position adds 0.
					AssetRunUnits = (AssetRunUnits.HasValue ? AssetRunUnits.Value + (runUnits - asMX) : runUnits - asMX);
				}
			}
			// no update possible, force to meter value
			else
			{
				// With a null or zero max there is no rollover, and the reading becomes the total
				// directly.
				AssetRunUnits = runUnits;
			}
		}

		/// <summary>
		/// This method is used to recompute the meter value from the internal value for display.
		/// </summary>
		public int ComputeDisplayedRunUnits()
		{
			// With no max, the meter shows the total itself, or 0 if it is null. Otherwise it
			// shows total % max, so 3120 with max 1000 shows 120.
			int asMX = 0;

			// modulus
			if (AssetMaxRunUnits.GetValueOrDefault(0) == 0)
				asMX = AssetRunUnits.GetValueOrDefault(0);
			else
				asMX = AssetMaxRunUnits.HasValue ? (int)AssetRunUnits.GetValueOrDefault(0) % AssetMaxRunUnits.Value : AssetRunUnits.GetValueOrDefault(0);

			return asMX;
		}

		/// <summary>
		/// This method is used to record the new asset run units when the meter / run units are changed.
		/// Do not call when startup date and run units are changed since this is not a reading.
		/// </summary>
		public void RecordRunUnitsReading(TransactionContext context)
		{
			// Saves the row with the caller's transaction context, so it joins the save already in
			// progress rather than starting its own.
			RunUnitsHistory ruh = RunUnitsHistory.Create();

			InitializeRunUnitsHistory(ruh);
			ruh.Update(context);
		}
		/// <summary>
		/// Populate the run unit history with new data
		/// </summary>
		private void InitializeRunUnitsHistory(RunUnitsHistory ruh)
		{
			// Both values come from the current state, so the row stores the cumulative total and
			// the meter position derived from it. This must run after AssetRunUnits holds its
			// final value.
			int asMX = ComputeDisplayedRunUnits();
			// id for operator
			string strEmployeeID = EMPLOYEE.GetCurrentUserId();

			ruh.AssetNo = AssetNo;
			// The timestamp comes from DateTimeHelper.CurrentTime, and the operator ID comes from
			// the current user, not from the record's update fields.
			ruh.RunUnitsDate = (DateTime?)DateTimeHelper.CurrentTime;
			ruh.RunUnits = AssetRunUnits;
			ruh.MeterRunUnits = asMX;
			ruh.RunUnitsEmployeeID = strEmployeeID;
		}

		#endregion

        #region IUserValuePrefix Members

        [System.ComponentModel.Browsable(false)]
        public string UserValuePrefix
        {
            // A fixed prefix for this record type, not per instance.
            get { return "Asset"; }
        }

        #endregion

        #region IPrimaryDescription Members

        string ValviVik.CribMaster.Data.Util.IPrimaryDescription.PrimaryDescription
        {
            // Joins the ID and description, for example "PUMP-01 - Feed pump". A null description
            // leaves the text after the separator empty.
            get { return this.AssetID + " - " + this.AssetDescription; }
        }

        #endregion

        #region IActiveRecord Members

        bool ValviVik.CribMaster.Data.Util.IActiveRecord.IsActiveRecord
        {
            // The inverse of the stored inactive flag, so new assets created active report true.
            get { return !_assetInactive; }
        }

        #endregion

        #region IUserTableDataCache Members
        ValviVik.CribMaster.Data.Util.UserTableDataCache ValviVik.CribMaster.Data.Util.IUserTableDataCache.UserTableDataCache
        {
            get
            {
                // The field is assigned before LoadUserTableDataCache runs. Any access to this
                // property during loading returns this instance instead of creating another, and
                // IsCacheLoaded already reports true at that point.
                if (_userTableDataCache == null)
                {
                    _userTableDataCache = new ValviVik.CribMaster.Data.Util.UserTableDataCache();
                    ValviVik.CribMaster.Data.Util.UserTableInfo.LoadUserTableDataCache(this);
                }
                return _userTableDataCache;
            }
        }

        bool ValviVik.CribMaster.Data.Util.IUserTableDataCache.IsCacheLoaded
        {
            get { return _userTableDataCache != null; }
        }
        #endregion
        #region IUserTableContext Members

        ValviVik.CribMaster.Data.Util.UserTableInfo.context ValviVik.CribMaster.Data.Util.IUserTableContext.UserTableContext
        {
            get { return ValviVik.CribMaster.Data.Util.UserTableInfo.context.fWO; }
        }

        #endregion
        #region ILinkedFiles Members

        /// <summary>
        /// Linked file asset type - Asset
        /// </summary>
		public int LinkedTableType
		{ 
			// The same type value filters LinkedFiles in the referential integrity rule for this
			// class.
			get { return (int)ValviVik.CribMaster.Data.Util.LinkedTableTypes.Asset; } 
		}

		#endregion

		#region Properties

		/// <summary>
		/// The key column. Its internal setter keeps it out of reach of callers outside the
		/// assembly, and GetPrimaryKeyMember names its field.
		/// </summary>
		[DataObjectField(true, true)]
		[DisplayColumn("No.", 15)]
		[ReadOnly(true)]
		public int AssetNo
		{
			get { return _assetNo; }
			internal set
			{
				if (_assetNo != value)
				{
					OnPropertyChanging("AssetNo", _assetNo, "_assetNo");
					_assetNo = value;
					OnPropertyChanged("AssetNo");
				}
			}
		}

		[DisplayColumn("ID", 0)]
		public string AssetID
		{
			get { return _assetID; }
			set
			{
				// Every property setter follows this pattern. Nothing fires when the value is
				// unchanged. OnPropertyChanging gets the old value and the backing field name,
				// which must match the names used by IsDirtyField, CacheValue and the
				// IObjectHelper indexer.
				if (_assetID != value)
				{
					OnPropertyChanging("AssetID", _assetID, "_assetID");
					_assetID = value;
					OnPropertyChanged("AssetID");
				}
			}
		}

		public short? AssetTypeNo
		{
			get { return _assetTypeNo; }
			set
			{
				if (_assetTypeNo != value)
				{
					OnPropertyChanging("AssetTypeNo", _assetTypeNo, "_assetTypeNo");
					_assetTypeNo = value;
					OnPropertyChanged("AssetTypeNo");
				}
			}
		}

		[DisplayColumn("Description", 2)]
		public string AssetDescription
		{
			get { return _assetDescription; }
			set
			{
				if (_assetDescription != value)
				{
					OnPropertyChanging("AssetDescription", _assetDescription, "_assetDescription");
					_assetDescription = value;
					OnPropertyChanged("AssetDescription");
				}
			}
		}

		[DisplayColumn("Location", 1)]
		public string AssetLocation
		{
			get { return _assetLocation; }
			set
			{
				if (_assetLocation != value)
				{
					OnPropertyChanging("AssetLocation", _assetLocation, "_assetLocation");
					_assetLocation = value;
					OnPropertyChanged("AssetLocation");
				}
			}
		}

		[DisplayColumn("User1", 8)]
		public string AssetUser1
		{
			get { return _assetUser1; }
			set
			{
				if (_assetUser1 != value)
				{
					OnPropertyChanging("AssetUser1", _assetUser1, "_assetUser1");
					_assetUser1 = value;
					OnPropertyChanged("AssetUser1");
				}
			}
		}

		[DisplayColumn("User2", 9)]
		public string AssetUser2
		{
			get { return _assetUser2; }
			set
			{
				if (_assetUser2 != value)
				{
					OnPropertyChanging("AssetUser2", _assetUser2, "_assetUser2");
					_assetUser2 = value;
					OnPropertyChanged("AssetUser2");
				}
			}
		}

		[DisplayColumn("User3", 10)]
		public string AssetUser3
		{
			get { return _assetUser3; }
			set
			{
				if (_assetUser3 != value)
				{
					OnPropertyChanging("AssetUser3", _assetUser3, "_assetUser3");
					_assetUser3 = value;
					OnPropertyChanged("AssetUser3");
				}
			}
		}

		[DisplayColumn("User4", 11)]
		public string AssetUser4
		{
			get { return _assetUser4; }
			set
			{
				if (_assetUser4 != value)
				{
					OnPropertyChanging("AssetUser4", _assetUser4, "_assetUser4");
					_assetUser4 = value;
					OnPropertyChanged("AssetUser4");
				}
			}
		}

		[DisplayColumn("User5", 12)]
		public string AssetUser5
		{
			get { return _assetUser5; }
			set
			{
				if (_assetUser5 != value)
				{
					OnPropertyChanging("AssetUser5", _assetUser5, "_assetUser5");
					_assetUser5 = value;
					OnPropertyChanged("AssetUser5");
				}
			}
		}

		[DisplayColumn("User6", 13)]
		public string AssetUser6
		{
			get { return _assetUser6; }
			set
			{
				if (_assetUser6 != value)
				{
					OnPropertyChanging("AssetUser6", _assetUser6, "_assetUser6");
					_assetUser6 = value;
					OnPropertyChanged("AssetUser6");
				}
			}
		}

		[DisplayColumn("Model #", 5)]
		public string AssetModelNumber
		{
			get { return _assetModelNumber; }
			set
			{
				if (_assetModelNumber != value)
				{
					OnPropertyChanging("AssetModelNumber", _assetModelNumber, "_assetModelNumber");
					_assetModelNumber = value;
					OnPropertyChanged("AssetModelNumber");
				}
			}
		}

		[DisplayColumn("Serial Number", 3)]
		public string AssetSerialNumber
		{
			get { return _assetSerialNumber; }
			set
			{
				if (_assetSerialNumber != value)
				{
					OnPropertyChanging("AssetSerialNumber", _assetSerialNumber, "_assetSerialNumber");
					_assetSerialNumber = value;
					OnPropertyChanged("AssetSerialNumber");
				}
			}
		}

		[DisplayColumn("Inactive", 14)]
		public bool AssetInactive
		{
			get { return _assetInactive; }
			set
			{
				if (_assetInactive != value)
				{
					OnPropertyChanging("AssetInactive", _assetInactive, "_assetInactive");
					_assetInactive = value;
					OnPropertyChanged("AssetInactive");
				}
			}
		}

		[DisplayColumn("Manufacturer", 4)]
		public string AssetManufacturer
		{
			get { return _assetManufacturer; }
			set
			{
				if (_assetManufacturer != value)
				{
					OnPropertyChanging("AssetManufacturer", _assetManufacturer, "_assetManufacturer");
					_assetManufacturer = value;
					OnPropertyChanged("AssetManufacturer");
				}
			}
		}

		[DisplayColumn("Run Units", 6)]
		public int? AssetRunUnits
		{
			get { return _assetRunUnits; }
			set
			{
				// ComputeNextRunUnits writes through this setter, so meter changes are tracked
				// under "_assetRunUnits", the field OnSelfSaved tests.
				if (_assetRunUnits != value)
				{
					OnPropertyChanging("AssetRunUnits", _assetRunUnits, "_assetRunUnits");
					_assetRunUnits = value;
					OnPropertyChanged("AssetRunUnits");
				}
			}
		}

		public string LockOutTagOut
		{
			get { return _lockOutTagOut; }
			set
			{
				if (_lockOutTagOut != value)
				{
					OnPropertyChanging("LockOutTagOut", _lockOutTagOut, "_lockOutTagOut");
					_lockOutTagOut = value;
					OnPropertyChanged("LockOutTagOut");
				}
			}
		}

		[DisplayColumn("In Service", 7)]
		public DateTime? AssetDateInService
		{
			get { return _assetDateInService; }
			set
			{
				if (_assetDateInService != value)
				{
					OnPropertyChanging("AssetDateInService", _assetDateInService, "_assetDateInService");
					_assetDateInService = value;
					// Milliseconds are stripped after assignment and before OnPropertyChanged. The
					// equality test above still compares the incoming, unstripped value.
					ValviVik.CribMaster.Data.Util.Utilities.StripMilliseconds(ref _assetDateInService);
					OnPropertyChanged("AssetDateInService");
				}
			}
		}

		public DateTime? AssetWarrantyDate
		{
			get { return _assetWarrantyDate; }
			set
			{
				if (_assetWarrantyDate != value)
				{
					OnPropertyChanging("AssetWarrantyDate", _assetWarrantyDate, "_assetWarrantyDate");
					_assetWarrantyDate = value;
					ValviVik.CribMaster.Data.Util.Utilities.StripMilliseconds(ref _assetWarrantyDate);
					OnPropertyChanged("AssetWarrantyDate");
				}
			}
		}

		/// <summary>
		/// A null or zero max turns off rollover handling in ComputeNextRunUnits,
		/// ComputeDisplayedRunUnits and IsRunUnitsChange.
		/// </summary>
		public int? AssetMaxRunUnits
		{
			get { return _assetMaxRunUnits; }
			set
			{
				if (_assetMaxRunUnits != value)
				{
					OnPropertyChanging("AssetMaxRunUnits", _assetMaxRunUnits, "_assetMaxRunUnits");
					_assetMaxRunUnits = value;
					OnPropertyChanged("AssetMaxRunUnits");
				}
			}
		}

		public decimal? AssetMTBF
		{
			get { return _assetMTBF; }
			set
			{
				if (_assetMTBF != value)
				{
					OnPropertyChanging("AssetMTBF", _assetMTBF, "_assetMTBF");
					_assetMTBF = value;
					OnPropertyChanged("AssetMTBF");
				}
			}
		}

		[ReadOnly(true)]
		public DateTime? AssetAdddate
		{
			get { return _assetAdddate; }
			internal set
			{
				if (_assetAdddate != value)
				{
					OnPropertyChanging("AssetAdddate", _assetAdddate, "_assetAdddate");
					_assetAdddate = value;
					ValviVik.CribMaster.Data.Util.Utilities.StripMilliseconds(ref _assetAdddate);
					OnPropertyChanged("AssetAdddate");
				}
			}
		}

		[ReadOnly(true)]
		public string AssetAdduid
		{
			get { return _assetAdduid; }
			internal set
			{
				if (_assetAdduid != value)
				{
					OnPropertyChanging("AssetAdduid", _assetAdduid, "_assetAdduid");
					_assetAdduid = value;
					OnPropertyChanged("AssetAdduid");
				}
			}
		}

		[ReadOnly(true)]
		public DateTime? AssetUpdatedate
		{
			get { return _assetUpdatedate; }
			internal set
			{
				if (_assetUpdatedate != value)
				{
					OnPropertyChanging("AssetUpdatedate", _assetUpdatedate, "_assetUpdatedate");
					_assetUpdatedate = value;
					ValviVik.CribMaster.Data.Util.Utilities.StripMilliseconds(ref _assetUpdatedate);
					OnPropertyChanged("AssetUpdatedate");
				}
			}
		}

		[ReadOnly(true)]
		public string AssetUpdateuid
		{
			get { return _assetUpdateuid; }
			internal set
			{
				if (_assetUpdateuid != value)
				{
					OnPropertyChanging("AssetUpdateuid", _assetUpdateuid, "_assetUpdateuid");
					_assetUpdateuid = value;
					OnPropertyChanged("AssetUpdateuid");
				}
			}
		}

		#endregion

		#region Constructors

		protected Asset()
		{
		}

		/// <summary>
		/// Passes the tracking flag to the base constructor.
		/// </summary>
		public Asset(bool startTracking) : base(startTracking)
		{
		}

		#endregion

		#region Primary key

		/// <summary>
		/// Must return the value of the field named by GetPrimaryKeyMember, because both describe
		/// the same key.
		/// </summary>
		public override object GetPrimaryKeyValue()
		{
			return _assetNo;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_assetNo";
		}

		#endregion

		#region IObjectHelper Members

		/// <summary>
		/// The mapper addresses members by backing field name, not property name. Names not listed
		/// here go to the base class's unknown-member handlers.
		/// </summary>
		object Wilson.ORMapper.IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_assetNo": return _assetNo;
					case "_assetID": return _assetID;
					case "_assetTypeNo": return _assetTypeNo;
					case "_assetDescription": return _assetDescription;
					case "_assetLocation": return _assetLocation;
					case "_assetUser1": return _assetUser1;
					case "_assetUser2": return _assetUser2;
					case "_assetUser3": return _assetUser3;
					case "_assetUser4": return _assetUser4;
					case "_assetUser5": return _assetUser5;
					case "_assetUser6": return _assetUser6;
					case "_assetModelNumber": return _assetModelNumber;
					case "_assetSerialNumber": return _assetSerialNumber;
					case "_assetInactive": return _assetInactive;
					case "_assetManufacturer": return _assetManufacturer;
					case "_assetRunUnits": return _assetRunUnits;
					case "_lockOutTagOut": return _lockOutTagOut;
					case "_assetDateInService": return _assetDateInService;
					case "_assetWarrantyDate": return _assetWarrantyDate;
					case "_assetMaxRunUnits": return _assetMaxRunUnits;
					case "_assetMTBF": return _assetMTBF;
					case "_assetAdddate": return _assetAdddate;
					case "_assetAdduid": return _assetAdduid;
					case "_assetUpdatedate": return _assetUpdatedate;
					case "_assetUpdateuid": return _assetUpdateuid;
					default: return IObjectHelperUnknownGet(memberName);
				}
			}
			set
			{
				// null values are ignored while loading
				if (value == null && IsLoading)
					return;

				// Writes go straight to the fields and bypass the property setters. No change
				// notifications fire and dates keep their milliseconds. Outside loading, a null is
				// stored in nullable and string fields.
				switch (memberName)
				{
					case "_assetNo": _assetNo = (int)value; break;
					case "_assetID": _assetID = (string)value; break;
					case "_assetTypeNo": _assetTypeNo = (short?)value; break;
					case "_assetDescription": _assetDescription = (string)value; break;
					case "_assetLocation": _assetLocation = (string)value; break;
					case "_assetUser1": _assetUser1 = (string)value; break;
					case "_assetUser2": _assetUser2 = (string)value; break;
					case "_assetUser3": _assetUser3 = (string)value; break;
					case "_assetUser4": _assetUser4 = (string)value; break;
					case "_assetUser5": _assetUser5 = (string)value; break;
					case "_assetUser6": _assetUser6 = (string)value; break;
					case "_assetModelNumber": _assetModelNumber = (string)value; break;
					case "_assetSerialNumber": _assetSerialNumber = (string)value; break;
					case "_assetInactive": _assetInactive = (bool)value; break;
					case "_assetManufacturer": _assetManufacturer = (string)value; break;
					case "_assetRunUnits": _assetRunUnits = (int?)value; break;
					case "_lockOutTagOut": _lockOutTagOut = (string)value; break;
					case "_assetDateInService": _assetDateInService = (DateTime?)value; break;
					case "_assetWarrantyDate": _assetWarrantyDate = (DateTime?)value; break;
					case "_assetMaxRunUnits": _assetMaxRunUnits = (int?)value; break;
					case "_assetMTBF": _assetMTBF = (decimal?)value; break;
					case "_assetAdddate": _assetAdddate = (DateTime?)value; break;
					case "_assetAdduid": _assetAdduid = (string)value; break;
					case "_assetUpdatedate": _assetUpdatedate = (DateTime?)value; break;
					case "_assetUpdateuid": _assetUpdateuid = (string)value; break;
					default: IObjectHelperUnknownSet(memberName, value); break;
				}
			}
		}

		#endregion

		#region Child lists

		/// <summary>
		/// These registrations are static, so each child list is registered once per type and
		/// looked up by these keys in GetRelatedChildList and ClearChildProperty.
		/// </summary>
		private static Csla.PropertyInfo<WORMapperBusinessListBase<LinkedFiles>> LinkedFilesListProperty =
			RegisterProperty(new Csla.PropertyInfo<WORMapperBusinessListBase<LinkedFiles>>("LinkedFilesList"));
		private static Csla.PropertyInfo<WORMapperBusinessListBase<RunUnitsHistory>> RunUnitsHistoryListProperty =
			RegisterProperty(new Csla.PropertyInfo<WORMapperBusinessListBase<RunUnitsHistory>>("RunUnitsHistoryList"));
		private static Csla.PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>> AuditHistoryProperty =
			RegisterProperty(new Csla.PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>>("AuditHistory"));
		private static Csla.PropertyInfo<WORMapperBusinessListBase<WO>> WOListProperty =
			RegisterProperty(new Csla.PropertyInfo<WORMapperBusinessListBase<WO>>("WOList"));
		private static Csla.PropertyInfo<WORMapperBusinessListBase<WODefSchedule>> WODefScheduleListProperty =
			RegisterProperty(new Csla.PropertyInfo<WORMapperBusinessListBase<WODefSchedule>>("WODefScheduleList"));

		[Browsable(false)]
		public WORMapperBusinessListBase<LinkedFiles> LinkedFilesList
		{
			get { return GetRelatedChildList<LinkedFiles>(LinkedFilesListProperty); }
		}

		public WORMapperBusinessListBase<RunUnitsHistory> RunUnitsHistoryList
		{
			get { return GetRelatedChildList<RunUnitsHistory>(RunUnitsHistoryListProperty); }
		}

		[Browsable(false)]
		[ReadOnly(true)]
		public WORMapperBusinessListBase<TableAuditHistory> AuditHistory
		{
			get { return GetRelatedChildList<TableAuditHistory>(AuditHistoryProperty); }
		}

		[Browsable(false)]
		public WORMapperBusinessListBase<WO> WOList
		{
			get { return GetRelatedChildList<WO>(WOListProperty); }
		}

		[Browsable(false)]
		public WORMapperBusinessListBase<WODefSchedule> WODefScheduleList
		{
			get { return GetRelatedChildList<WODefSchedule>(WODefScheduleListProperty); }
		}

		#endregion

		#region IComparable Members

		/// <summary>
		/// Orders by AssetNo only. For example, 5 compared with 9 gives -1, and two assets with the
		/// same number compare as 0 whatever their IDs.
		/// </summary>
		public int CompareTo(Asset other)
		{
			int result;
			if (_assetNo == other._assetNo)
				result = 0;
			else if (_assetNo > other._assetNo)
				result = 1;
			else
				result = -1;
			return result;
		}

		#endregion

	   #region Business Methods Primary keys
		/// <summary>
		/// Supplies only the existence check. Choosing and advancing keys is left to
		/// KeyGeneratorHelper.
		/// </summary>
		private class AssetIDGenerator : ValviVik.CribMaster.Data.Util.KeyGeneratorHelper
        {
    		public override bool KeyValueExists<T>(string key)
    		{
                // Counts stored assets whose AssetID equals the candidate through the "{0}"
                // placeholder, querying Asset regardless of T. Any count above zero marks the key
                // as taken.
                return WORMapperBusinessBase<Asset>.Count(
                    "AssetID={0}", key) > 0;
    		}
		}
		#endregion

	}
}
