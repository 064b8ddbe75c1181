/*
 * Represents a numeric item type with a description, mapped like other PersistBase records: the
 * mapper reads and writes fields through the IObjectHelper indexer by field name, and the key
 * member is _itemTypeMember. Both properties have internal setters and are marked read-only for
 * display. Two static helpers answer rules about ItemTypes enum values without touching the
 * database.
 */
namespace ValviVik.CribMaster.Data
{
  using System;
  using ValviVik.CribMaster.Util;
  using Csla.WORMapper;
  using Csla.WORMapper.Util;
  using Csla;
  using Csla.Data;



	using ValviVik.CribMaster.Util.Extensions;

	using System.ComponentModel;
	[System.ComponentModel.DataObject(true)]
  [System.Serializable()]
  public class ItemType : PersistBase<ItemType>, INameValueBase<short, string>, Wilson.ORMapper.IObjectHelper, System.IComparable<ItemType>
  {
    /// <summary>
    /// These are directed from/to pairs, and a change is allowed only if its exact order is listed.
    /// Expendable to Gauge is allowed, but Gauge to Expendable is not, and no type is listed as
    /// compatible with itself.
    /// </summary>
    private static ItemTypes[,] _compatibleTypes = new ItemTypes[,]
    {
      { ItemTypes.Expendable, ItemTypes.Durable },
      { ItemTypes.Expendable, ItemTypes.Reworkable },
      { ItemTypes.Durable, ItemTypes.Expendable },
      { ItemTypes.Durable, ItemTypes.Reworkable },
      { ItemTypes.Reworkable, ItemTypes.Expendable },
      { ItemTypes.Reworkable, ItemTypes.Durable },
      { ItemTypes.Expendable, ItemTypes.Gauge },
      { ItemTypes.Durable, ItemTypes.Gauge }
    };

    private Int32 _itemTypeMember;
    private String _itemTypeDesc;

    public static bool IsCompatibleItemType(ItemTypes FromType, ItemTypes ToType)
    {
      // Linear scan over the 8 rows; for example, Durable to Reworkable matches the fourth row and
      // returns true.
      for (int x = 0; x < _compatibleTypes.GetLength(0); x++)
      {
        if (_compatibleTypes[x, 0] == FromType && _compatibleTypes[x, 1] == ToType)
        {
          return true;
        }
      }
      return false;
    }

    public static bool IsSerializableItemType(ItemTypes nItemType)
    {
      // True only for Gauge, Durable and Kit; Expendable or Reworkable give false.
      return ((nItemType == ItemTypes.Gauge) ||
        (nItemType == ItemTypes.Durable) ||
        (nItemType == ItemTypes.Kit));
    }

    public Csla.NameValueListBase<short, string>.NameValuePair ToNameValuePair()
    {
      // The int key is narrowed to short to fit the short key type of the name/value list.
      return new Csla.NameValueListBase<short, string>.NameValuePair((short)_itemTypeMember, _itemTypeDesc);
    }

    private static void AddClassReferentialIntegrityRules()
    {
      // Registers the DRT_DELETEREF rule against the ItemType column of the Inventry table.
      IMPLEMENT_RELATEDTABLEEX("Inventry", "ItemType", IntegrityRule.DRT_DELETEREF);
    }
    protected override void AddReferentialIntegrityRules()
    {
      AddClassReferentialIntegrityRules();
    }


    [DataObjectField(true, false)]
    [System.ComponentModel.ReadOnly(true)]
    [DisplayColumnAttribute("Type", 1)]
    public Int32 ItemTypeMember
    {
      get
      {
        return _itemTypeMember;
      }
      internal set
      {
        // Notifications fire only when the value actually changes.
        if (_itemTypeMember != value)
        {
          OnPropertyChanging("ItemTypeMember", _itemTypeMember, "_itemTypeMember");
          _itemTypeMember = value;
          OnPropertyChanged("ItemTypeMember");
        }
      }
    }

    [DisplayColumnAttribute("Item Type", 0)]
    [System.ComponentModel.ReadOnly(true)]
    public String ItemTypeDesc
    {
      get
      {
        return _itemTypeDesc;
      }
      internal set
      {
        if (_itemTypeDesc != value)
        {
          OnPropertyChanging("ItemTypeDesc", _itemTypeDesc, "_itemTypeDesc");
          _itemTypeDesc = value;
          OnPropertyChanged("ItemTypeDesc");
        }
      }
    }

    protected ItemType()
    {
    }

    public override object GetPrimaryKeyValue()
    {
      return _itemTypeMember;
    }
    protected override string GetPrimaryKeyMember()
    {
      return "_itemTypeMember";
    }

    #region IObjectHelper Members

    object Wilson.ORMapper.IObjectHelper.this[string memberName]
    {
      get
      {
        switch (memberName)
        {
          case "_itemTypeMember":
            return _itemTypeMember;
          case "_itemTypeDesc":
            return _itemTypeDesc;

          default:
            throw new System.Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
        }
      }
      set
      {
        // While loading, null values are skipped and the field is left unchanged.
        if ((value == null) && (this.IsLoading))
          return;
        switch (memberName)
        {
          case "_itemTypeMember":
            _itemTypeMember = (Int32)value;
            break;
          case "_itemTypeDesc":
            _itemTypeDesc = (String)value;
            break;

          default:
            throw new System.Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
        }
      }
    }

    #endregion

    public int CompareTo(ItemType other)
    {
      // Orders by numeric key: keys 3 and 5 give -1, keys 5 and 3 give 1, and equal keys give 0.
      if (_itemTypeMember == other._itemTypeMember)
      {
        return 0;
      }
      else if (_itemTypeMember > other._itemTypeMember)
      {
        return 1;
      }

      return -1;
    }

  }
}
