/*
 * Represents one option's effective value for a settings scope: an inherited value from defaults
 * or outer layers, plus an optional local override stored as an ATRSettings child record.
 * Child_Fetch seeds the name, crib type and default from OptionInfo metadata, and LoadValue then
 * applies each loaded layer, default layers before override layers. Edits to CurrentValue,
 * IsOverride and Locked keep the override flag and the ATRSettings record in step, and flag the
 * record for deferred deletion when the value falls back to the inherited one. Update later
 * deletes, attaches or saves that record inside the caller's transaction.
 */
using System;
using Csla;
using Csla.Serialization;
using Csla.Validation;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data.NameValueLists;
using System.ComponentModel;
using Csla.WORMapper;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data.Options
{
    /// <summary>
    /// OptionValue is the value of an Option
    /// </summary>
    [Serializable()]
    public class OptionValue : TransactionableObject<OptionValue>, ISettingsValue
    {

        #region Attrib
        /// <summary>
        /// Excluded from serialization and undo, so after a round trip it is null and the MetaData
        /// getter looks it up again by Key.
        /// </summary>
        [NonSerialized]
        [NotUndoable()]
        private OptionInfo _metaData;

        private static PropertyInfo<string> NameProperty = RegisterProperty<string>(new PropertyInfo<string>("Name"));
        private static PropertyInfo<string> CribTypeProperty = RegisterProperty<string>(new PropertyInfo<string>("CribType"));
        private static PropertyInfo<object> InheritedValueProperty = RegisterProperty<object>(new PropertyInfo<object>("InheritedValue"));
        /// <summary>
        /// Registered under the name "CurrentValue" but holds only the local override; null means
        /// the option falls back to InheritedValue.
        /// </summary>
        private static PropertyInfo<object> ValueProperty = RegisterProperty<object>(new PropertyInfo<object>("CurrentValue"));
        private static PropertyInfo<bool> OverrideProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsOverride"));
        private static PropertyInfo<bool> LockedProperty = RegisterProperty<bool>(new PropertyInfo<bool>("Locked"));
        private static PropertyInfo<int?> ATRSettingsNoProperty = RegisterProperty<int?>(new PropertyInfo<int?>("ATRSettingsNo"));
        /// <summary>
        /// The getter resolves the record through ATRSettingsNo, and the setter hands
        /// ATRSettingsNoProperty to SetDependencyProperty together with the record.
        /// </summary>
        private static DependencyPropertyInfo<ATRSettings, int?> ATRSettingsObjectProperty = (DependencyPropertyInfo<ATRSettings, int?>)RegisterProperty<ATRSettings>(new DependencyPropertyInfo<ATRSettings, int?>("ATRSettingsObject"));

        #endregion

        #region Properties

        [DisplayColumn("Name", 3)]
        public string Name
        {
            get { return GetProperty<string>(NameProperty); }
        }

        [DisplayColumn("Crib Type", -1)]
        public string CribType
        {
            get { return GetProperty<string>(CribTypeProperty); }
        }

        [Browsable(false)]
        public string Key
        {
            // Combines Name and CribType; the list's string indexer and the merge with ATRSettings
            // rows both match entries on this key.
            get { return OptionInfo.CreateKey(Name, CribType); }
        }

        [DisplayColumn("Category", 2)]
        public string Category
        {
            get
            {
                // Returns "Misc" when the category would only repeat the Option Group column, for
                // example for a negative crib type, where OptionGroup itself returns the category.
                return System.String.Equals(MetaData.Category, OptionGroup) ? "Misc" : MetaData.Category;
            }
        }

        public object InheritedValue
        {
            get { return GetProperty<object>(InheritedValueProperty); }
            set { SetProperty<object>(InheritedValueProperty, value); }
        }

        [DisplayColumn("Value", 4)]
        public object CurrentValue
        {
            get
            {
                // A null local value means there is no override, so the inherited value shows
                // through.
                object oValue = GetProperty<object>(ValueProperty);
                if (oValue == null)
                    return InheritedValue;
                else
                    return oValue;
            }

            set
            {
                // Assigning the value already shown does nothing, so re-entering the inherited
                // value on a non-overridden option creates no record.
                if (!OptionInfo.Equals(value, CurrentValue))
                {
                    // Read before the store, so the override test compares the new value with the
                    // inherited one and not with the new current value.
                    object oInherited = InheritedValue;
                    SetProperty<object>(ValueProperty, value);
                    UpdateATRSetting(value, false);
                    // Example: with inherited 5 and current 7, assigning 5 clears IsOverride, and
                    // its setter then assigns null here, leaving no stored local value; assigning
                    // 9 instead sets IsOverride true.
                    IsOverride = value != null && !OptionInfo.Equals(value, oInherited);
                }
            }
        }

        /// <summary>
        /// Brings the ATRSettings record into line with a value in memory only. Unless bForce is
        /// set, a null value or one equal to InheritedValue just flags an existing record for
        /// deletion at save time. Otherwise an existing record is un-flagged and given the value,
        /// or a new one is created with the value and key, and either way its LockOption is copied
        /// from Locked.
        /// </summary>
        private void UpdateATRSetting(object value, bool bForce)
        {
            if (!bForce && (OptionInfo.Equals(value, InheritedValue) || value == null))
            {
                if (ATRSettingsObject != null)
                    ATRSettingsObject.DeferredDelete = true;
            }
            else
            {
                if (ATRSettingsObject != null)
                {
                    ATRSettingsObject.DeferredDelete = false;
                    ATRSettingsObject.CaptureValue(MetaData, value);
                }
                else
                {
                    // A new record gets the same name and crib-type key the list merges on, and
                    // stays new until Update attaches and saves it.
                    ATRSettingsObject = ATRSettings.CreateChild();
                    ATRSettingsObject.CaptureValue(MetaData, value);
                    ATRSettingsObject.KeyName = OptionInfo.CreateKey(MetaData.Name, MetaData.CribType);
                }
                ATRSettingsObject.LockOption = (byte)(this.Locked ? 1 : 0);
            }
        }

        /// <summary>
        /// Called from Update before a new record's first save, so the parent, when it is an
        /// ISettingsTemplate, can attach the record.
        /// </summary>
        internal void SaveParentInfo()
        {
            ISettingsTemplate parent = GetBaseObject() as ISettingsTemplate;
            if (parent != null)
            {
                parent.AttachOption(this.ATRSettingsObject);
            }
        }

        [DisplayColumn("Override", 5)]
        public bool IsOverride
        {
            get { return GetProperty<bool>(OverrideProperty); }
            set
            {
                if (value != IsOverride)
                {
                    SetProperty<bool>(OverrideProperty, value);

                    // Clearing the flag clears the local value; the CurrentValue setter then flags
                    // the record for deletion.
                    if (value == false)
                    {
                        CurrentValue = null;
                    }
                    else
                        UpdateATRSetting(CurrentValue, true);
                }
            }
        }

        [DisplayColumn("Option Group", 1)]
        public string OptionGroup
        {
            get
            {
                // An empty crib type means a general option. Otherwise the text must convert to a
                // short: "-1" yields the category, "2" the crib type description when the list has
                // more than two entries, and a number at or past the list's count the metadata's
                // assembly.
                if (!string.IsNullOrEmpty(this.MetaData.CribType))
                {
                    short nCribType = System.Convert.ToInt16(MetaData.CribType);
                    if (nCribType < 0)
                        return MetaData.Category;
                    else if (nCribType < CribTypeList.GetList().Count)
                        return CribTypeList.GetDescription(nCribType);
                    else
                        return this.MetaData.Assembly;
                }
                else
                    return "General";
            }
        }

        [DisplayColumn("Locked", 6)]
        public bool Locked
        {
            get { return GetProperty<bool>(LockedProperty); }
            set
            {
                if (value != Locked)
                {
                    SetProperty<bool>(LockedProperty, value);
                    // Locking passes bForce true, so even an inherited value gets a record
                    // carrying the lock; unlocking passes false, so a record whose value equals
                    // the inherited one is flagged for deletion.
                    UpdateATRSetting(CurrentValue, value);
                }
            }
        }

        [Browsable(false)]
        public OptionInfo MetaData
        {
            get
            {
                if (_metaData == null)
                {
                    // Looked up from the global OptionInfo list by Key when Child_Fetch did not
                    // set it, for example after deserialization.
                    _metaData = OptionInfoList.OptionInfoLookUp.GetOptionInfo(Key);
                }
                return _metaData;
            }
        }
        internal int? ATRSettingsNo
        {
            get { return GetProperty<int?>(ATRSettingsNoProperty); }
            set { SetProperty<int?>(ATRSettingsNoProperty, value); }
        }

        [Browsable(false)]
        public ATRSettings ATRSettingsObject
        {
            get { return GetDependencyProperty<ATRSettings, int?>(ATRSettingsObjectProperty, ATRSettingsNo); }
            internal set { this.SetDependencyProperty<ATRSettings, int?>(ATRSettingsObjectProperty, value, ATRSettingsNoProperty); }
        }

        #endregion

        #region LoadValue
        /// <summary>
        /// Applies one stored ATRSettings row. As an override (bApplyDefault false) the row becomes
        /// this option's record, its value the local value, and Locked is true only when its
        /// LockOption is 1. As a default layer it only replaces InheritedValue and clears override
        /// and lock, so after several default layers the last one wins.
        /// </summary>
        internal void LoadValue(ATRSettings atrSet, bool bApplyDefault)
        {
            if (!bApplyDefault)
            {
                this.ATRSettingsObject = atrSet;
                base.LoadProperty<object>(ValueProperty, atrSet.ExtractValue(MetaData));
                base.LoadProperty<bool>(OverrideProperty, true);
                base.LoadProperty<bool>(LockedProperty, atrSet.LockOption == 1 && atrSet.LockOption != null);
            }
            else
            {
                // Default layers must be applied before any override, since a stored local value
                // would hide any inherited value loaded after it.
                System.Diagnostics.Debug.Assert(!FieldManager.FieldExists(OptionValue.ValueProperty));

                LoadProperty<object>(InheritedValueProperty, atrSet.ExtractValue(MetaData));
                LoadProperty<bool>(OverrideProperty, false);
                LoadProperty<bool>(LockedProperty, false);
            }

            // Loaded values are not pending edits, so the object is marked as neither new nor
            // dirty.
            MarkOld();
        }
        #endregion
        #region Misc
        public override string ToString()
        {
            return (CurrentValue != null)? Name + "[" + CurrentValue.ToString() + "]" : Name;
        }
        #endregion
        #region Parent Implementation
        /// <summary>
        /// Protected, so instances come from the data portal, whose FetchChild runs Child_Fetch.
        /// </summary>
        protected OptionValue()
        {
            DisableIEditableObject = true;
        }

        protected void Child_Fetch(OptionInfo metadata)
        {

            _metaData = metadata;

            LoadProperty<string>(NameProperty, _metaData.Name);
            LoadProperty<string>(CribTypeProperty, string.IsNullOrEmpty(_metaData.CribType) ? string.Empty : _metaData.CribType);
            // Only the inherited default is set here; no local value and no record exist until
            // LoadValue or an edit supplies them.
            LoadProperty<object>(InheritedValueProperty, _metaData.ExtractValue(_metaData.DefaultValue));
        }

        /// <summary>
        /// Saves within the caller's transaction. A deleted option, or a record flagged by
        /// UpdateATRSetting, has its record deleted and both the record and its number cleared.
        /// Otherwise a new record is first attached to the parent template and then saved. With no
        /// record, only MarkOld runs.
        /// </summary>
        public override void Update(TransactionContext transaction)
        {
            if (ATRSettingsObject != null)
            {
                if (IsDeleted || ATRSettingsObject.DeferredDelete)
                {
                    ATRSettingsObject.Delete(transaction);
                    LoadProperty<ATRSettings>(ATRSettingsObjectProperty, null);
                    LoadProperty<int?>(ATRSettingsNoProperty, null);
                }
                else
                {
                    if (ATRSettingsObject.IsNew)
                        this.SaveParentInfo();
                    ATRSettingsObject.Update(transaction);
                }
            }
            MarkOld();
        }
        #endregion

        #region Business Rules
        protected override void AddBusinessRules()
        {
            ValidationRules.AddRule<OptionValue>(ValidateDataType, ValueProperty);
        }

        /// <summary>
        /// Checks only options whose metadata type is "System.Int32": the current value, converted
        /// to text, must parse as an int, so "42" passes while "4.2" or an empty value fails with a
        /// message naming the option.
        /// </summary>
        protected static bool ValidateDataType(OptionValue target, RuleArgs e)
        {
            bool bSucceed = true;
            if (string.Equals(target.MetaData.Type, "System.Int32"))
            {
                int nValue;
                if (!int.TryParse(System.Convert.ToString(target.CurrentValue), out nValue))
                {
                    e.Description = string.Format("Value of option '{0}' must be an integer", target.Name);
                    bSucceed = false;
                }
            }
            return bSucceed;
        }
        #endregion

        #region ISettingsValue Members

        int? ISettingsValue.Int
        {
            get
            {
                // Returns a value only for a boxed int; a string such as "5" gives null. Both
                // setters throw, so this interface is read-only.
                if (CurrentValue is int)
                    return (int?)CurrentValue;
                return null;
            }
            set { throw new NotSupportedException(); }
        }

        string ISettingsValue.String
        {
            get
            {
                // Any value that is not a string gives null.
                return CurrentValue as string;
            }
            set { throw new NotSupportedException(); }
        }

        #endregion
    }



}
