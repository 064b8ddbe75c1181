/*
 * Represents an item status record: a string code with a description, persisted through
 * PersistBase and the Wilson mapper. The mapper reads and writes the two private fields through
 * the IObjectHelper indexer by field name, and GetPrimaryKeyMember names the same field, so those
 * strings must stay in step. Saves, updates and deletes clear or reset the shared ItemStatusList
 * so that lookups see the change. Each instance can present itself as a code/description pair and
 * sorts by code.
 */
namespace ValviVik.CribMaster.Data
{
  using System;
  using ValviVik.CribMaster.Util;
  using Csla.Data;
	using Csla.WORMapper;
  using Csla.WORMapper.Util;
  using Csla;

	using ValviVik.CribMaster.Util.Extensions;



	using System.ComponentModel;
	/// <summary>
	/// Delete, add and edit all require the "Inventory:Edit Item" permission, while viewing needs
	/// only "Inventory:View Item".
	/// </summary>
	[System.ComponentModel.DataObject(true)]
  [System.Serializable()]
  [Csla.WORMapper.Util.PermissionAttribute(PermissionType.Delete, "Inventory:Edit Item")]
  [Csla.WORMapper.Util.PermissionAttribute(PermissionType.Add, "Inventory:Edit Item")]
  [Csla.WORMapper.Util.PermissionAttribute(PermissionType.Edit, "Inventory:Edit Item")]
  [Csla.WORMapper.Util.PermissionAttribute(PermissionType.View, "Inventory:View Item")]
  public class ItemStatus : PersistBase<ItemStatus>, INameValueBase<string, string>, Util.IPrimaryDescription, Wilson.ORMapper.IObjectHelper, System.IComparable<ItemStatus>
  {
    private String _itemStatusCode;
    private String _itemStatusDescription;

    public override ItemStatus Save()
    {
      ItemStatus ret = base.Save();
      // The cached ItemStatusList is invalidated only when base.Save hands back a different
      // instance; if the same instance comes back, the cache is left alone.
      if (!object.ReferenceEquals(ret, this))
      {
        NameValueLists.ItemStatusList.InvalidateCache();
      }
      return ret;
    }


    protected override void DataPortal_OnDataPortalInvokeComplete(DataPortalEventArgs e)
    {
      // Only delete and update operations reset the list; other data portal operations leave it as
      // is.
      if ((e.Operation == DataPortalOperations.Delete) || (e.Operation == DataPortalOperations.Update))
      {
        NameValueLists.ItemStatusList.ResetList();
      }
    }


    public Csla.NameValueListBase<string, string>.NameValuePair ToNameValuePair()
    {
      return new Csla.NameValueListBase<string, string>.NameValuePair(_itemStatusCode, _itemStatusDescription);
    }

    [System.ComponentModel.BrowsableAttribute(false)]
    public string PrimaryDescription
    {
      get
      {
        return ItemStatusDescription;
      }
    }


    private static void AddClassReferentialIntegrityRules()
    {
      // Registers the DRT_DELETEREF rule against the ItemStatusCode column of the Inventry table;
      // the override below is the hook that installs it.
      IMPLEMENT_RELATEDTABLEEX("Inventry", "ItemStatusCode", IntegrityRule.DRT_DELETEREF);
    }
    protected override void AddReferentialIntegrityRules()
    {
      AddClassReferentialIntegrityRules();
    }

    [DisplayColumnAttribute("Code", 0)]
    [DataObjectField(true, false)]
    public String ItemStatusCode
    {
      get
      {
        return _itemStatusCode;
      }
      set
      {
        // Notifications fire only on a real change, and they pass the old value and backing field
        // name, which match the member names the mapper uses.
        if (_itemStatusCode != value)
        {
          OnPropertyChanging("ItemStatusCode", _itemStatusCode, "_itemStatusCode");
          _itemStatusCode = value;
          OnPropertyChanged("ItemStatusCode");
        }
      }
    }

    [DisplayColumnAttribute("Description", 1)]
    public String ItemStatusDescription
    {
      get
      {
        return _itemStatusDescription;
      }
      set
      {
        if (_itemStatusDescription != value)
        {
          OnPropertyChanging("ItemStatusDescription", _itemStatusDescription, "_itemStatusDescription");
          _itemStatusDescription = value;
          OnPropertyChanged("ItemStatusDescription");
        }
      }
    }

    protected ItemStatus()
    {
    }

    public override object GetPrimaryKeyValue()
    {
      return _itemStatusCode;
    }
    protected override string GetPrimaryKeyMember()
    {
      return "_itemStatusCode";
    }

    #region IObjectHelper Members

    object Wilson.ORMapper.IObjectHelper.this[string memberName]
    {
      get
      {
        switch (memberName)
        {
          case "_itemStatusCode":
            return _itemStatusCode;
          case "_itemStatusDescription":
            return _itemStatusDescription;

          default:
            throw new System.Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
        }
      }
      set
      {
        // While loading, a null from the mapper is skipped, so the field keeps its current value.
        if ((value == null) && (this.IsLoading))
          return;
        switch (memberName)
        {
          case "_itemStatusCode":
            _itemStatusCode = (String)value;
            break;
          case "_itemStatusDescription":
            _itemStatusDescription = (String)value;
            break;

          default:
            throw new System.Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
        }
      }
    }

    #endregion
    #region Implementation of IComparable

    public int CompareTo(ItemStatus other)
    {
      // Codes are compared with a culture-aware string comparison, and a null code sorts before
      // any non-null code.
      return string.Compare(_itemStatusCode, other._itemStatusCode);
    }

    #endregion

  }
}
