using System;
using System.ComponentModel;
using Csla;
using Csla.Validation;
using Csla.WORMapper;

using Wilson.ORMapper;

// Csla.Security namespace is only needed if there are user validation rules
// Enables the LoadProperty method using the PropertyInfo class
using Csla.Security;

// all new tablesets should use the ValviVik.CribMaster.Data namespace so that they are know to the Util functions.
namespace ValviVik.CribMaster.Data
{
  #region class SettingsTemplate

  /// <summary>
  /// SettingsTemplate description
  /// </summary>
  [Serializable()]
  [DataObject(true)]
  [DisplayName("ATR Option Template")]
  public class SettingsTemplate : PersistBase<SettingsTemplate>, ISettingsTemplate, IObjectHelper, IComparable<SettingsTemplate>
  {
    int _settingsTemplateNo = 0; // Primary Key
    string _templateID;
    string _templateDescription;
    string _templateComments;
    Boolean? _templateInactive;

    /// <summary>
    /// Updates the template as part of the given transaction.
    /// </summary>
    /// <param name="transaction"></param>
    public override void Update(TransactionContext transaction)
    {
      base.Update(transaction);
    }

    #region implementation details

    private static PropertyInfo<ValviVik.CribMaster.Data.Options.OptionValueList> OptionValueListProperty = RegisterProperty<ValviVik.CribMaster.Data.Options.OptionValueList>(new PropertyInfo<ValviVik.CribMaster.Data.Options.OptionValueList>("OptionValueList"));

    /// <summary>
    /// The readonly collection of option values defined as property/value/... triples corresponding to the ATRSettings table.  These values are only stored with the class and have no
    /// behavior at the database level.
    /// </summary>
    public ValviVik.CribMaster.Data.Options.OptionValueList OptionValueList
    {
      get
      {
        // The list is loaded once, on first access, for whatever SettingsTemplateNo holds then.
        // Changing the number later does not reload it.
        if (!this.FieldManager.FieldExists(OptionValueListProperty))
        {
          ValviVik.CribMaster.Data.Options.OptionValueList lst = ValviVik.CribMaster.Data.Options.OptionValueList.GetOptionListForTemplate(SettingsTemplateNo);
          this.LoadProperty(OptionValueListProperty, lst);
        }
        return base.GetProperty(OptionValueListProperty);
      }
    }

    static void AddClassReferentialIntegrityRules()
    {
      // On delete, ATRSettings rows that point here have their reference set to null. The delete
      // is rejected while any SiteProfile or Crib still refers to this template.
      IMPLEMENT_RELATEDTABLEEX("ATRSettings", "SettingsTemplateNo", Csla.WORMapper.Util.IntegrityRule.DRT_NULLIFYREF);
      IMPLEMENT_RELATEDTABLEEX("SiteProfile", "SiteSettingsTemplateNo", Csla.WORMapper.Util.IntegrityRule.DRT_REQUIRED);
      IMPLEMENT_RELATEDTABLEEX("Crib", "CribSettingsTemplateNo", Csla.WORMapper.Util.IntegrityRule.DRT_REQUIRED);
    }

    protected override void AddReferentialIntegrityRules()
    {
      AddClassReferentialIntegrityRules();
    }

    #region ISettingsTemplate Members

    void ISettingsTemplate.AttachOption(ValviVik.CribMaster.Data.ATRSettings value)
    {
      // Attaching an option stamps this template's current number on it. While the number is still
      // 0, that is what gets stamped.
      value.SettingsTemplateNo = SettingsTemplateNo;
    }

    Nullable<int> ISettingsTemplate.SettingsTemplateNo
    {
      get { return SettingsTemplateNo; }
      // The number can only be read through the interface.
      set { throw new NotSupportedException(); }
    }
    #endregion
    #endregion

    #region AttachedProperties

    /// <summary>
    /// Number is a primary key that will be present in ATR records as a foreign key when this template is used as the basis for ATR-based SiteProfile and Crib settings
    /// at the time of an Update
    /// </summary>
    [ValviVik.CribMaster.Util.DisplayColumn("No.", 4)]
    [DataObjectField(true, true)]
    [ReadOnly(true)]
    public int SettingsTemplateNo
    {
      get
      {
        return _settingsTemplateNo;
      }

      internal set
      {
        // Change notifications fire only when the value actually differs.
        if (!Object.Equals(_settingsTemplateNo, value))
        {
          // The backing field name passed here must match the member names used by IObjectHelper
          // and GetPrimaryKeyMember.
          OnPropertyChanging("SettingsTemplateNo", _settingsTemplateNo, "_settingsTemplateNo");
          _settingsTemplateNo = value;
          OnPropertyChanged("SettingsTemplateNo");
        }
      }
    }

    /// <summary>
    /// TemplateID is the short identifier of the template.
    /// </summary>
    [ValviVik.CribMaster.Util.DisplayColumn("Template ID", 0)]
    public string TemplateID
    {
      get
      {
        return _templateID;
      }
      set
      {
        if (_templateID != value)
        {
          OnPropertyChanging("TemplateID", _templateID, "_templateID");
          _templateID = value;
          OnPropertyChanged("TemplateID");
        }
      }
    }

    /// <summary>
    /// The description of the template.
    /// </summary>
    [ValviVik.CribMaster.Util.DisplayColumn("Description",1)]
    public string TemplateDescription
    {
      get
      {
        return _templateDescription;
      }
      set
      {
        if (_templateDescription != value)
        {
          OnPropertyChanging("TemplateDescription", _templateDescription, "_templateDescription");
          _templateDescription = value;
          OnPropertyChanged("TemplateDescription");
        }
      }
    }

    /// <summary>
    /// Comments about the template.
    /// </summary>
    [ValviVik.CribMaster.Util.DisplayColumn("Comments",2)]
    public string TemplateComments
    {
      get
      {
        return _templateComments;
      }
      set
      {
        if (_templateComments != value)
        {
          OnPropertyChanging("TemplateComments", _templateComments, "_templateComments");
          _templateComments = value;
          OnPropertyChanged("TemplateComments");
        }
      }
    }

    /// <summary>
    /// This template is inactive
    /// </summary>
    [ValviVik.CribMaster.Util.DisplayColumn("Inactive",3)]
    public Boolean? TemplateInactive
    {
      get
      {
        return _templateInactive;
      }
      set
      {
        if (_templateInactive != value)
        {
          OnPropertyChanging("TemplateInactive", _templateInactive, "_templateInactive");
          _templateInactive = value;
          OnPropertyChanged("TemplateInactive");
        }
      }
    }
    #endregion


    #region Constructors

    /// <summary>
    /// Basic Constructor
    /// </summary>
    protected SettingsTemplate()
    {
    }

    /// <summary>
    /// Constructor that initializes Identity system for later items to appear as they would from the database.
    /// </summary>
    /// <param name="startTracking"></param>
    public SettingsTemplate(bool startTracking)
      : base(startTracking)
    {
    }

    #endregion

    #region Service Method Overrides - for identity

    public override object GetPrimaryKeyValue()
    {
      return this._settingsTemplateNo;
    }

    protected override string GetPrimaryKeyMember()
    {
      // This must equal the "_settingsTemplateNo" case in the IObjectHelper indexer, or key
      // lookups throw.
      return "_settingsTemplateNo";
    }


    #endregion

    #region IObjectHelper Members

    object IObjectHelper.this[string memberName]
    {
      get
      {
        switch (memberName)
        {
          case "_settingsTemplateNo": return this._settingsTemplateNo;
          case "_templateID": return this._templateID;
          case "_templateDescription": return this._templateDescription;
          case "_templateComments": return this._templateComments;
          case "_templateInactive": return this._templateInactive;
        }
        // Every mapped field needs a case in both get and set; any unknown name throws.
        throw new Exception(String.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
      }
      set
      {
        // While loading, a null column leaves the field at its current value, so the number stays
        // 0 and the strings stay null. Outside loading, a null for _settingsTemplateNo throws on
        // the int cast.
        if (value == null && this.IsLoading)
          return;

        switch (memberName)
        {
          case "_settingsTemplateNo": this._settingsTemplateNo = (int)value; break;
          case "_templateID": this._templateID = (string)value; break;
          case "_templateDescription": this._templateDescription = (string)value; break;
          case "_templateComments": this._templateComments = (string)value; break;
          case "_templateInactive": this._templateInactive = (Boolean?)value; break;
          default: throw new Exception(String.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
        }
      }
    }

    #endregion

    #region IComparable<SettingsTemplate> Members

    public int CompareTo(SettingsTemplate other)
    {
      // Templates are ordered by number alone, so two templates with the same number compare as
      // equal. A null other throws NullReferenceException.
      return this._settingsTemplateNo == other._settingsTemplateNo ? 0
        : (this._settingsTemplateNo > other._settingsTemplateNo ? 1 : -1);
    }

    #endregion
  }
  #endregion
}
