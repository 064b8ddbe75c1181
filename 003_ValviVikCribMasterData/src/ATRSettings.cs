/*
 * Maps one settings row to a business object whose value lives in either the Int or the String
 * column, depending on the option's type name. ExtractValue and CaptureValue translate between an
 * option value and those two columns, guided by the option metadata. AddBusinessRules attaches a
 * duplicate check on KeyName that also reruns when its inputs change. The IObjectHelper indexer
 * gives the mapper direct, notification-free access to the private fields by field name, and
 * CompareTo orders instances by primary key.
 */
using System;
using System.Security;
using System.ComponentModel;
using Csla;
using Csla.Core;
using Csla.Data;
using Csla.WORMapper;
using Wilson.ORMapper;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
    /// Business Object and Data Access for ATRSettings
    /// </summary>
    [Serializable()]
    [System.ComponentModel.DataObjectAttribute(true)]
    public class ATRSettings : PersistBase<ATRSettings>, Csla.WORMapper.Util.IDeferredDelete, IObjectHelper, IComparable<ATRSettings>
    {

        #region Business Methods
		/// <summary>
		/// Unlike the other properties, which sit in plain fields, this flag is a CSLA-managed
		/// property; UniqueRecord reads it to skip the duplicate check for rows marked for deferred
		/// deletion.
		/// </summary>
		private static PropertyInfo<bool> DeferredDeleteProperty = RegisterProperty<bool>(new PropertyInfo<bool>("DeferredDelete"));
        /// <summary>
        /// To enable deferred deletion of this object.
        /// </summary>
        public bool DeferredDelete
        {
            get { return GetProperty<bool>(DeferredDeleteProperty); }
            set { SetProperty<bool>(DeferredDeleteProperty, value); }
        }
        

        /// <summary>
        /// Compares the metadata type name with full CLR names such as "System.Int32". Int and
        /// Boolean options read the Int column; string, Font and StringCollection read the String
        /// column. Any other type name throws. A Boolean comes back as the stored int (for example
        /// 1), not as a bool, and a null column comes back as null.
        /// </summary>
        internal object ExtractValue(ValviVik.CribMaster.Data.Options.OptionInfo MetaData)
        {
            if(MetaData.Type == typeof(int).ToString())
            {
                return this.Int;
            }
            else if(MetaData.Type == typeof(string).ToString())
            {
                return this.String;
            }
            else if(MetaData.Type == typeof(Boolean).ToString())
            {
                return this.Int;
            }
            else if(MetaData.Type == typeof(System.Drawing.Font).ToString())
            {
                return this.String;
            }
            else if(MetaData.Type == typeof(System.Collections.Specialized.StringCollection).ToString())
            {
                return this.String;
            }
            else
                throw new InvalidOperationException(String.Format("Unsupported type encountered: {0}",MetaData.Type));
        }

        /// <summary>
        /// This is the write-side counterpart of ExtractValue. Int and Boolean go through
        /// Convert.ToInt32, so true is stored as 1, false as 0, and a null value as 0. Every other
        /// type, including ones ExtractValue rejects, is stored as value.ToString(), so a null
        /// value there fails.
        /// </summary>
        internal void CaptureValue(ValviVik.CribMaster.Data.Options.OptionInfo MetaData, object value)
        {
            if(MetaData.Type.Equals( typeof(int).ToString()))
            {
                this.Int = Convert.ToInt32(value);
            }
            else if(MetaData.Type.Equals(typeof(Boolean).ToString()))
            {
                this.Int = Convert.ToInt32(value);
            }
            else
                this.String = value.ToString();
        }

		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();
			// The rule is attached to KeyName, so it runs whenever KeyName changes.
			ValidationRules.AddRule<ATRSettings>(UniqueRecord, "KeyName");
			// UniqueRecord also reads SettingsTemplateNo and DeferredDelete, so changing either
			// must rerun the KeyName rule; otherwise a stale broken or valid state would remain.
			ValidationRules.AddDependentProperty("SettingsTemplateNo", "KeyName");
			ValidationRules.AddDependentProperty("DeferredDelete", "KeyName");
		}

		/// <summary>
		/// Validate if the record exists and is unique
		/// </summary>
		protected static bool UniqueRecord(ATRSettings target, Csla.Validation.RuleArgs e)
		{
			// Starts as valid; every path that skips the query leaves the record valid.
			bool valid = true;			
			// Check to see if the ATRSettings already exists or if it is being inserted
            if (!string.IsNullOrEmpty(target.KeyName) && target.IsNew && !target.DeferredDelete) 
            {
                int ct;
                // A null template becomes 0 through GetValueOrDefault and is skipped, so rows
                // without a template are never flagged as duplicates.
                if (target.SettingsTemplateNo.GetValueOrDefault(0) != 0)
                {
                    // Counts stored rows with the same template and key; the {0}/{1} placeholders
                    // are filled from the arguments rather than spliced into the text here.
                    // Example: template 5 with key "X" and one matching row gives ct = 1, so the
                    // record is invalid.
                    ct = WORMapperBusinessBase<ATRSettings>.Count(
                        "SETTINGSTEMPLATENO={0} AND KEYNAME={1}",
                        target.SettingsTemplateNo, target.KeyName);
                    if(ct > 0)
                    {
                        valid = false;
                        // The description becomes the broken-rule message shown for KeyName.
                        e.Description = String.Format("ATRSettings record already exists for template #{0}, keyname '{1}'",
                            target.SettingsTemplateNo,target.KeyName);
                    }
                }
			}
			return valid;
		}
        #endregion // Business Methods



        #region Fields


        private int _aTRSettingsNo;
        /// <summary>
        /// PK
        /// </summary>
        [System.ComponentModel.DataObjectFieldAttribute(true, true)]
        public int ATRSettingsNo
        {
            get { return this._aTRSettingsNo; }
            set
            {
                // Every setter in this region follows the same pattern: it acts only when the
                // value differs, passes the old value and backing field name to OnPropertyChanging
                // before assigning, and then raises OnPropertyChanged. Assigning an equal value
                // raises no events.
                if (this._aTRSettingsNo != value)
                {
                    OnPropertyChanging("ATRSettingsNo", _aTRSettingsNo, "_aTRSettingsNo");
                    this._aTRSettingsNo = value;
                    this.OnPropertyChanged("ATRSettingsNo");
                }
            }
        }

        private int? _settingsTemplateNo;
        /// <summary>
        /// SettingsTemplateNo in table ATRSETTINGS
        /// </summary>
        public int? SettingsTemplateNo
        {
            get { return this._settingsTemplateNo; }
            set
            {
                // Nullable comparison: null to 0 counts as a change, null to null does not.
                if (this._settingsTemplateNo != value)
                {
                    OnPropertyChanging("SettingsTemplateNo", _settingsTemplateNo, "_settingsTemplateNo");
                    this._settingsTemplateNo = value;
                    this.OnPropertyChanged("SettingsTemplateNo");
                }
            }
        }

        private string _siteID;
        /// <summary>
        /// SiteID in table ATRSETTINGS
        /// </summary>
        public string SiteID
        {
            get { return this._siteID; }
            set
            {
                // String comparison here is by value and case-sensitive, so "a" to "A" raises
                // change events.
                if (this._siteID != value)
                {
                    OnPropertyChanging("SiteID", _siteID, "_siteID");
                    this._siteID = value;
                    this.OnPropertyChanged("SiteID");
                }
            }
        }

        private int? _crib;
        /// <summary>
        /// Crib in table ATRSETTINGS
        /// </summary>
        public int? Crib
        {
            get { return this._crib; }
            set
            {
                if (this._crib != value)
                {
                    OnPropertyChanging("Crib", _crib, "_crib");
                    this._crib = value;
                    this.OnPropertyChanged("Crib");
                }
            }
        }

        private string _keyName;
        /// <summary>
        /// KeyName in table ATRSETTINGS
        /// </summary>
        public string KeyName
        {
            get { return this._keyName; }
            set
            {
                if (this._keyName != value)
                {
                    OnPropertyChanging("KeyName", _keyName, "_keyName");
                    this._keyName = value;
                    this.OnPropertyChanged("KeyName");
                }
            }
        }

        private int? _int;
        /// <summary>
        /// Int in table ATRSETTINGS
        /// </summary>
        public int? Int
        {
            get { return this._int; }
            set
            {
                if (this._int != value)
                {
                    OnPropertyChanging("Int", _int, "_int");
                    this._int = value;
                    this.OnPropertyChanged("Int");
                }
            }
        }

        private string _string;
        /// <summary>
        /// String in table ATRSETTINGS
        /// </summary>
        public string String
        {
            get { return this._string; }
            set
            {
                if (this._string != value)
                {
                    OnPropertyChanging("String", _string, "_string");
                    this._string = value;
                    this.OnPropertyChanged("String");
                }
            }
        }

        private byte? _lockOption;
        /// <summary>
        /// LockOption in table ATRSETTINGS
        /// </summary>
        public byte? LockOption
        {
            get { return this._lockOption; }
            set
            {
                if (this._lockOption != value)
                {
                    OnPropertyChanging("LockOption", _lockOption, "_lockOption");
                    this._lockOption = value;
                    this.OnPropertyChanged("LockOption");
                }
            }
        }
        #endregion // Fields


        #region Constructors/finalizers

        /// <summary>
        /// No-arg constructor for serialization
        /// </summary>
        protected ATRSettings() {}

        /// <summary>
        /// Standard constructor with flag if object should have editing
        /// states being tracked.
        /// </summary>
        /// <remarks>
        /// If you are creating a read-only instance then you
        /// will want to set startTracking to false or use
        /// the constructor that doesn't take a start tracking
        /// argument. The default for startTracking is false.
        /// </remarks>
        public ATRSettings(bool startTracking) : base(startTracking) { }
        #endregion // Constructors/finalizers


        #region Primary Key


        /// <summary>
        /// Returns the primary key of the class.
        /// </summary>
        public override object GetPrimaryKeyValue()
        {
            // Returns the backing field, boxed, which is 0 until a key is assigned.
            return this._aTRSettingsNo;
        }

        /// <summary>
        /// Returns the primary key member variable
        /// </summary>
        protected override string GetPrimaryKeyMember()
        {
            // This name must match the indexer case "_aTRSettingsNo" so the mapper can reach the
            // key through IObjectHelper.
            return "_aTRSettingsNo";
        }

        #endregion // Primary Key

        #region IObjectHelper Members

        /// <summary>
        /// IObjectHelper property interface, allowing mapping of members to db columns
        /// </summary>
        object IObjectHelper.this[string memberName]
        {
            get
            {
                // Keys are backing field names, not property names. An unknown name throws, so a
                // new mapped field needs a case here and in the setter.
                switch (memberName)
                {
                    case "_aTRSettingsNo": return _aTRSettingsNo;
                    case "_settingsTemplateNo": return _settingsTemplateNo;
                    case "_siteID": return _siteID;
                    case "_crib": return _crib;
                    case "_keyName": return _keyName;
                    case "_int": return _int;
                    case "_string": return _string;
                    case "_lockOption": return _lockOption;
                    default: throw new Exception(
						String.Format("Mapping: IObjectHelper Get is missing member case {0}",memberName));
                }
            }
            set
            {
				// While loading, a null column leaves the field at its default. This also prevents
				// unboxing null into the non-nullable _aTRSettingsNo. Outside loading, a null for
				// that field throws.
				if (value == null && IsLoading) return;
                switch (memberName)
                {
                    // Unboxing requires the exact boxed type; for example, a boxed long for
                    // _aTRSettingsNo or an int for _lockOption throws InvalidCastException. These
                    // writes bypass the property setters, so no change events fire.
                    case "_aTRSettingsNo": _aTRSettingsNo = (int)value; break;
                    case "_settingsTemplateNo": _settingsTemplateNo = (int?)value; break;
                    case "_siteID": _siteID = (string)value; break;
                    case "_crib": _crib = (int?)value; break;
                    case "_keyName": _keyName = (string)value; break;
                    case "_int": _int = (int?)value; break;
                    case "_string": _string = (string)value; break;
                    case "_lockOption": _lockOption = (byte?)value; break;
                    default: throw new Exception(
						String.Format("Mapping: IObjectHelper Set is missing member case {0}",memberName));
                }
            }
        }

        /// <summary>
        /// Provides default comparison capability, for generic sort implementation
        /// </summary>
        public int CompareTo(ATRSettings other)
        {
            // Orders by primary key alone. Two unsaved objects both with key 0 compare equal, and
            // a null other throws.
            if(this._aTRSettingsNo == other._aTRSettingsNo) return 0;
            else if(this._aTRSettingsNo > other._aTRSettingsNo) return 1;
            else return -1;
        }

        #endregion
    }
}
