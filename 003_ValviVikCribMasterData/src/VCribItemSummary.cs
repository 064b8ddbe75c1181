/*
 * Read-only summary row for one item in one crib. It holds the crib number and name, summed bin
 * quantity, quantity, computed monthly usage and on-order amounts, plus the item's descriptive
 * fields. A mapper fills and reads the private fields by name through the IObjectHelper indexer,
 * and the properties only expose them. No single column identifies a row, so the primary key value
 * is built from the crib and item.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel;

using Csla;
using Csla.WORMapper;
using ValviVik.CribMaster.Util;
using Wilson.ORMapper;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data
{
	[global::System.Serializable]
	[DataObject(true)]
	public class VCribItemSummary : RetrieveBase<VCribItemSummary>, IObjectHelper
	{
		#region Members
		#endregion
		#region Methods
		/// <summary>
		/// Combines crib and item into a string key. Example: Crib 3 and Item "A100" give "3-A100";
		/// a null or empty Item gives "3-".
		/// </summary>
		public override object GetPrimaryKeyValue()
		{
			return this.Crib.ToString() + "-" + (string.IsNullOrEmpty(this.Item) ? string.Empty :this.Item);
		}
		#endregion
		#region ObjectProperties

		#endregion

		#region DependentProperties

		#endregion

		#region DisplayMembers

		#endregion

		#region Properties
		private short _crib;
		[ReadOnly(true)]
		[DisplayColumn("Crib", 0)]
		public short Crib
		{
			get { return _crib; }
		}
		private string _name;
		[DisplayColumn("Name", 1)]
		[ReadOnly(true)]
		public string Name
		{
			get { return _name; }
		}
		private string _item;
		[DisplayColumn("Item Number", 2)]
		[ReadOnly(true)]
		public string Item
		{
			get { return _item; }
		}
		private int? _sumBinQuantity;
		[DisplayColumn("Bin Qty", 3)]
		[ReadOnly(true)]
		public int? SumBinQuantity
		{
			get { return _sumBinQuantity; }
		}
		private int? _sumQuantity;
		[DisplayColumn("Quantity", 4)]
		[ReadOnly(true)]
		public int? SumQuantity
		{
			get { return _sumQuantity; }
		}
		private int? _sumMonthlyUsage;
		[DisplayColumn("Monthly Usage (Computed)", 5)]
		[ReadOnly(true)]
		public int? SumMonthlyUsage
		{
			get { return _sumMonthlyUsage; }
		}
		private int? _sumOnOrder;
		[DisplayColumn("On Order", 6)]
		[ReadOnly(true)]
		public int? SumOnOrder
		{
			get { return _sumOnOrder; }
		}
		private bool? _enableSiteTransfers;
		[ReadOnly(true)]
		public bool? EnableSiteTransfers
		{
			get { return _enableSiteTransfers; }
		}
		private string _description1;
		[DisplayColumn("Description", 8)]
		public string Description1
		{
			get { return _description1; }
		}
		private string _description2;
		public string Description2
		{
			get { return _description2; }
		}
		private string _mfrNumber;
		public string MfrNumber
		{
			get { return _mfrNumber; }
		}
		private int? _serialized;
		public int? Serialized
		{
			get { return _serialized; }
		}
		private string _manufacturer;
		public string Manufacturer
		{
			get { return _manufacturer; }
		}
		private short? _itemType;
		public short? ItemType
		{
			get { return _itemType; }
		}
		private int? _cINo;
		[DisplayColumn("CINo", 9)]
		public int? CINo
		{
			get { return _cINo; }
		}
		private int? _classNo;
		public int? ClassNo
		{
			get { return _classNo; }
		}
		private string _cINumber;
		public string CINumber
		{
			get { return _cINumber; }
		}
		#endregion
		
		#region Constructors

		/// <summary>
		/// Protected, so outside code cannot construct rows; values arrive only through the
		/// IObjectHelper setter.
		/// </summary>
		protected VCribItemSummary()
		{}

		#endregion

		/// <summary>
		/// Keys are the private field names with their underscore. An unknown name throws in both
		/// get and set, so a new field needs a case in both switches.
		/// </summary>
		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_crib":
						return _crib;
					case "_name":
						return _name;
					case "_item":
						return _item;
					case "_sumBinQuantity":
						return _sumBinQuantity;
					case "_sumQuantity":
						return _sumQuantity;
					case "_sumMonthlyUsage":
						return _sumMonthlyUsage;
					case "_sumOnOrder":
						return _sumOnOrder;
					case "_enableSiteTransfers":
						return _enableSiteTransfers;
					case "_description1":
						return _description1;
					case "_description2":
						return _description2;
					case "_mfrNumber":
						return _mfrNumber;
					case "_serialized":
						return _serialized;
					case "_manufacturer":
						return _manufacturer;
					case "_itemType":
						return _itemType;
					case "_cINo":
						return _cINo;
					case "_classNo":
						return _classNo;
					case "_cINumber":
						return _cINumber;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
                // While loading, null values are skipped and the field keeps its default; _crib
                // then stays 0. This also prevents the non-nullable short unboxing below from
                // throwing on null. Outside loading, a null for _crib would throw.
                if (value == null && base.IsLoading)
                    return;
                switch (memberName)
				{
					case "_crib":
						// Exact unboxing: the value must be a boxed short. A boxed int of the same
						// number would throw InvalidCastException, and each nullable cast below
						// has the same requirement for its type.
						_crib = (short)value;
						break;
					case "_name":
						_name = (string)value;
						break;
					case "_item":
						_item = (string)value;
						break;
					case "_sumBinQuantity":
						_sumBinQuantity = (int?)value;
						break;
					case "_sumQuantity":
						_sumQuantity = (int?)value;
						break;
					case "_sumMonthlyUsage":
						_sumMonthlyUsage = (int?)value;
						break;
					case "_sumOnOrder":
						_sumOnOrder = (int?)value;
						break;
					case "_enableSiteTransfers":
						_enableSiteTransfers = (bool?)value;
						break;
					case "_description1":
						_description1 = (string)value;
						break;
					case "_description2":
						_description2 = (string)value;
						break;
					case "_mfrNumber":
						_mfrNumber = (string)value;
						break;
					case "_serialized":
						_serialized = (int?)value;
						break;
					case "_manufacturer":
						_manufacturer = (string)value;
						break;
					case "_itemType":
						_itemType = (short?)value;
						break;
					case "_cINo":
						_cINo = (int?)value;
						break;
					case "_classNo":
						_classNo = (int?)value;
						break;
					case "_cINumber":
						_cINumber = (string)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}
	}
}
