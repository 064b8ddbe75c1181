/*
 * Maps one row of the VEmployeeSiteCrib view, pairing an employee with a site and a crib and the
 * access option held for each. Each column is registered once as a static FieldMappedProperty
 * linking a property name to a column name, and the static constructor names the view as the row
 * source.
 */
using System;
using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data.Security
{
  /// <summary>
  /// Represents the VEmployeeSiteCrib view.
  /// This object is only useful for providing all the permissions that an employee holds related to site and crib access.
  /// It doesn't define the permission for the employee to access his own secrurity.
  /// </summary>
  [Serializable]
  public class VEmployeeSiteCrib : FieldSet<VEmployeeSiteCrib>
  {
    #region Properties

    #region FieldMappedProperty SiteID

    /// <summary>
    /// The first argument is the property name and the second the column it is read from; the two
    /// match here, as in every property of this class.
    /// </summary>
    private static readonly FieldMappedProperty<string> SiteIDProperty = RegisterProperty(new FieldMappedProperty<string>("SiteID", "SiteID"));

    public string SiteID
    {
      get { return GetProperty(SiteIDProperty); }
      // LoadProperty stores the value without the authorization, validation and change tracking
      // that SetProperty would apply, so assigning it does not mark the object as edited.
      set { LoadProperty(SiteIDProperty, value); }
    }
    #endregion

    #region FieldMappedProperty EmployeeID

    private static readonly FieldMappedProperty<string> EmployeeIDProperty = RegisterProperty(new FieldMappedProperty<string>("EmployeeID", "EmployeeID"));

    public string EmployeeID
    {
      get { return GetProperty(EmployeeIDProperty); }
      set { LoadProperty(EmployeeIDProperty, value); }
    }
    #endregion

    #region FieldMappedProperty SiteAccessOption

    private static readonly FieldMappedProperty<Nullable<byte>> SiteAccessOptionProperty = RegisterProperty(new FieldMappedProperty<Nullable<byte>>("SiteAccessOption", "SiteAccessOption"));

    public Nullable<byte> SiteAccessOption
    {
      get { return GetProperty(SiteAccessOptionProperty); }
      set { LoadProperty(SiteAccessOptionProperty, value); }
    }
    #endregion

    #region FieldMappedProperty Crib

    /// <summary>
    /// Crib is a plain int, unlike the nullable access options, so it cannot hold null.
    /// </summary>
    private static readonly FieldMappedProperty<int> CribProperty = RegisterProperty(new FieldMappedProperty<int>("Crib", "Crib"));

    public int Crib
    {
      get { return GetProperty(CribProperty); }
      set { LoadProperty(CribProperty, value); }
    }
    #endregion

    #region FieldMappedProperty CribAccessOption

    private static readonly FieldMappedProperty<Nullable<byte>> CribAccessOptionProperty = RegisterProperty(new FieldMappedProperty<Nullable<byte>>("CribAccessOption", "CribAccessOption"));

    public Nullable<byte> CribAccessOption
    {
      get { return GetProperty(CribAccessOptionProperty); }
      set { LoadProperty(CribAccessOptionProperty, value); }
    }
    #endregion



    #endregion

    #region Constructors

    /// <summary>
    /// Static field initializers run before this body, so every property is registered before the
    /// view name is assigned.
    /// </summary>
    static VEmployeeSiteCrib()
    {
      TableSpecification = "VEmployeeSiteCrib";
    }

    public VEmployeeSiteCrib()
    {
    }

    #endregion
  }
}
