/*
 * Defines a persistable line item of a tool bag that records one inventory item number and a
 * quantity, plus read-only descriptive fields copied from the matching inventory record. Changing
 * ItemNumber looks the item up through INVENTRY.Get and refreshes the copied fields in one step.
 * The mapping layer reads and writes every backing field by its string name through the
 * IObjectHelper indexer. Those same names are passed to OnPropertyChanging and returned as the
 * primary key member, so all of these strings must stay in step with the field names.
 */
using System;
using Wilson.ORMapper;
using Csla;
using System.Xml.Serialization;
using System.ComponentModel;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data {
  ///<summary>
  ///This is a bussiness object class for the view named <i>ToolBagDetailView</i>
  ///</summary> 
  [Serializable]
  [DataObject(true)]
  public class ToolBagDetail : PersistBase<ToolBagDetail>, IObjectHelper, IComparable<ToolBagDetail> {
    #region Factory Methods
    /// <summary>
    /// Builds a new detail through the base Create, which runs DataPortal_Create, and only then
    /// assigns the bag number, so defaulting during creation cannot overwrite it.
    /// </summary>
    public static ToolBagDetail Create(int ToolBagNo) {
      ToolBagDetail result = Csla.WORMapper.WORMapperBusinessBase<ToolBagDetail>.Create();
      result.ToolBagNo = ToolBagNo;
      return result;
    }

    /// <summary>
    /// New details start with a quantity of 1; the assignment goes through the Quantity setter, so
    /// change notification is raised as for any edit.
    /// </summary>
    protected override void DataPortal_Create() {
      base.DataPortal_Create();
      Quantity = 1;
    }
    #endregion // Factory Methods

    #region Reaction to property changes
    /// <summary>
    /// Fills the descriptive fields from the inventory record for the current ItemNumber, or clears
    /// them when no record is found: strings become empty and the nullable numbers become null.
    /// </summary>
    private void OnItemNumberChanged() {
      INVENTRY item = INVENTRY.Get(ItemNumber);
      if (item != null) {
        _description1 = item.Description1;
        _description2 = item.Description2;
        _serialized = item.Serialized;
        _itemType = item.ItemType;
        _itemClass = item.ItemClass;
      } else {
        _description1 = String.Empty;
        _description2 = String.Empty;
        _serialized = null;
        _itemType = null;
        _itemClass = String.Empty;
      }
      // The backing fields above are written directly, without per-field notifications, so one
      // general change notification is raised instead.
      OnUnknownPropertyChanged();
    }
    #endregion // Reaction to property changes

    #region Base Properties
    /// <summary>
    /// Each field name below is the key used by the IObjectHelper indexer and by the
    /// OnPropertyChanging calls.
    /// </summary>
    private int _toolBagDetailNo;
    private int _toolBagNo;
    private string _itemNumber;
    private short? _quantity;
    private string _description1;
    private string _description2;
    private int? _serialized;
    private short? _itemType;
    private string _itemClass;
    #endregion // Base Properties

    #region Properties

    [DataObjectField(true, true)]
    [ReadOnly(true)]
    [DisplayColumn("No.", 8)]
    public int ToolBagDetailNo {
      get { return _toolBagDetailNo; }
      // The setter is internal, so outside code cannot assign the key; nothing is raised when the
      // value is unchanged.
      internal set {
        if (_toolBagDetailNo != value) {
          OnPropertyChanging("ToolBagDetailNo", _toolBagDetailNo, "_toolBagDetailNo");
          _toolBagDetailNo = value;
          OnPropertyChanged("ToolBagDetailNo");
        }
      }
    }

    [ReadOnly(true)]
    [DisplayColumn("Toolbag No.", 7)]
    public int ToolBagNo {
      get { return _toolBagNo; }
      internal set {
        if (_toolBagNo != value) {
          OnPropertyChanging("ToolBagNo", _toolBagNo, "_toolBagNo");
          _toolBagNo = value;
          OnPropertyChanged("ToolBagNo");
        }
      }
    }

    [DisplayColumn("Item Number", 0)]
    public string ItemNumber {
      get { return _itemNumber; }
      set {
        if (_itemNumber != value) {
          OnPropertyChanging("ItemNumber", _itemNumber, "_itemNumber");
          _itemNumber = value;
          OnPropertyChanged("ItemNumber");
          // Runs after the ItemNumber change is announced, so the lookup sees the new number;
          // setting the same number again skips the lookup.
          OnItemNumberChanged();
        }
      }
    }

    [DisplayColumn("Quantity", 1)]
    public short? Quantity {
      get { return _quantity; }
      set {
        if (_quantity != value) {
          OnPropertyChanging("Quantity", _quantity, "_quantity");
          _quantity = value;
          OnPropertyChanged("Quantity");
        }
      }
    }

    /// <summary>
    /// Has no setter; its value comes only from OnItemNumberChanged or from loading through the
    /// IObjectHelper indexer.
    /// </summary>
    [DisplayColumn("Description", 2)]
    public string Description1 {
      get { return _description1; }
    }

    [DisplayColumn("Description2", 3)]
    public string Description2 {
      get { return _description2; }
    }

    [DisplayColumn("Serialized", 6)]
    public int? Serialized {
      get { return _serialized; }
    }

    [DisplayColumn("Item Type", 4)]
    public short? ItemType {
      get { return _itemType; }
    }

    [DisplayColumn("Item Class", 5)]
    public string ItemClass {
      get { return _itemClass; }
    }

    #endregion // Properties

    #region Constructors
    protected ToolBagDetail() { }

    public ToolBagDetail(bool startTracking)
      : base(startTracking) {
    }

    #endregion // Constructors

    #region Base Overrides

    /// <summary>
    /// This method return the primary key to
    /// the setter of the <i>PrimaryKey</i> proeprty.
    /// </summary>
    /// <returns>A value that will serve as a primary key.</returns>
    public override object GetPrimaryKeyValue() {
      return _toolBagDetailNo;
    }

    /// <summary>
    /// This method identifies what property is the primary key of the
    /// business object.
    /// </summary>
    /// <returns>The name of the primary.</returns>
    protected override string GetPrimaryKeyMember() {
      return "_toolBagDetailNo";
    }
    #endregion // Base Overrides

    #region IObjectHelper Members
    /// <summary>
    /// Gives name-based access to each backing field without going through the property setters, so
    /// no change events or item lookups occur; an unknown name throws in either direction.
    /// </summary>
    object IObjectHelper.this[string memberName] {
      get {
        switch (memberName) {
          case "_toolBagDetailNo": return _toolBagDetailNo;
          case "_toolBagNo": return _toolBagNo;
          case "_itemNumber": return _itemNumber;
          case "_quantity": return _quantity;
          case "_description1": return _description1;
          case "_description2": return _description2;
          case "_serialized": return _serialized;
          case "_itemType": return _itemType;
          case "_itemClass": return _itemClass;
          default: throw new Exception($"Mapping: IObjectHelper Get is missing member case {memberName}");
        }
      }
      set {
        // A null arriving while the object is loading is ignored, so the field keeps its default,
        // for example 0 for the int keys.
        if (value == null && IsLoading) return;
        switch (memberName) {
          case "_toolBagDetailNo": _toolBagDetailNo = (int)value; break;
          case "_toolBagNo": _toolBagNo = (int)value; break;
          case "_itemNumber": _itemNumber = (string)value; break;
          case "_quantity": _quantity = (short?)value; break;
          case "_description1": _description1 = (string)value; break;
          case "_description2": _description2 = (string)value; break;
          case "_serialized": _serialized = (int?)value; break;
          case "_itemType": _itemType = (short?)value; break;
          case "_itemClass": _itemClass = (string)value; break;
          default: throw new Exception($"Mapping: IObjectHelper Set is missing member case {memberName}");
        }
      }
    }
    #endregion // IObjectHelper Members

    #region IComparable<ToolBagDetail> Members
    /// <summary>
    /// Orders details by ToolBagDetailNo in ascending order; other must not be null, because its
    /// field is read directly.
    /// </summary>
    public int CompareTo(ToolBagDetail other) {
      return _toolBagDetailNo.CompareTo(other._toolBagDetailNo);
    }
    #endregion
  }
}
