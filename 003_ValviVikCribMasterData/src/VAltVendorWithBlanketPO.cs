/*
 * Read-only row that pairs an alternate supplier price entry for an item with the blanket purchase
 * order it belongs to, including its number, expiration and inactive flag. A mapper fills and
 * reads the private fields by field name through the IObjectHelper indexer, and the public
 * properties only expose them. Rows are identified and ordered by _recNumber.
 * GetUnexpiredSuppliersFilter builds the SQL condition that keeps rows whose pricing is still
 * current. The nested DescriptionMerger attaches INVENTRY objects to a list of rows so
 * Description1 and Description2 can be read from the linked item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
	public class VAltVendorWithBlanketPO : RetrieveBase<VAltVendorWithBlanketPO>, IAltVendorData, IActiveRecord, IObjectHelper, IComparable<VAltVendorWithBlanketPO>
    	{
		#region Members
		private int _recNumber;
		private string _itemNumber;
		private string _vendorNumber;
		private string _comments;
		private string _vendorItemNumber;
		private int? _minOrder;
		private int? _caseSize;
		private DateTime? _priceExpiration;
		private decimal? _cost;
		private int? _breakQuantity1;
		private decimal? _cost1;
		private int? _breakQuantity2;
		private decimal? _cost2;
		private int? _breakQuantity3;
		private decimal? _cost3;
		private int? _breakQuantity4;
		private decimal? _cost4;
		private int? _breakQuantity5;
		private decimal? _cost5;
		private int? _breakQuantity6;
		private decimal? _cost6;
		private short? _salesTaxable;
		private short? _autoPurchase;
		private decimal? _distCost;
		private string _unitOfMeasure;
		private byte? _allowAsSubstitute;
		/// <summary>
		/// Registers the "Item" dependency linking this row to an INVENTRY keyed by a string; the
		/// Item property passes ItemNumber as that key.
		/// </summary>
		private static DependencyPropertyInfo<INVENTRY, string> INVENTRYObjectProperty = (DependencyPropertyInfo<INVENTRY, string>)RegisterProperty<INVENTRY>(new DependencyPropertyInfo<INVENTRY, string>("Item"));
		#endregion
		#region Methods
		/// <summary>
		/// A row passes when its own PRICEEXPIRATION is today or later. Only when PRICEEXPIRATION
		/// is null does the blanket PO's EXPIRATIONDATE decide, passing if it is null or not yet
		/// past. Example: PRICEEXPIRATION null and EXPIRATIONDATE yesterday is excluded; both null
		/// is included; PRICEEXPIRATION yesterday is excluded even if EXPIRATIONDATE is next year.
		/// </summary>
		public static SQLFilterBuilder GetUnexpiredSuppliersFilter()
		{
			SQLFilterBuilder builder = new SQLFilterBuilder();

			// One captured value feeds both placeholders, so the two date tests compare against
			// the same moment.
			DateTime today = Csla.WORMapper.Util.DateTimeHelper.Now;

			builder.AppendFormat("(PRICEEXPIRATION >= {0} OR (PRICEEXPIRATION IS NULL AND (EXPIRATIONDATE IS NULL OR EXPIRATIONDATE >= {1})))", today, today);

			return builder;
		}
		#endregion
		#region ObjectProperties
		[Browsable(false)]
		public INVENTRY Item 
		{
			get 
			{ 
				// Resolves the linked INVENTRY using this row's ItemNumber as the foreign key.
				return this.GetDependencyProperty<INVENTRY, string>(INVENTRYObjectProperty, this.ItemNumber);
			}
			set 
			{
				string fkValue;
				// The key produced by the setter is discarded, so _itemNumber keeps its loaded
				// value and later Item reads still look up by that value.
				this.SetDependencyProperty<INVENTRY, string>(INVENTRYObjectProperty, value, out fkValue);
			}
		}
		#endregion

		#region DependentProperties

		#endregion

		#region DisplayMembers
		[DisplayColumn("Description1", -1)]
		public string Description1
		{
			// Returns an empty string instead of dereferencing null when no INVENTRY is linked.
			get { return this.Item == null ? string.Empty : this.Item.Description1; }
		}
		[DisplayColumn("Description2", -1)]
		public string Description2
		{
			get { return this.Item == null ? string.Empty : this.Item.Description2; }
		}

		#endregion
		#region IActiveRecord Members
		bool IActiveRecord.IsActiveRecord
		{
			 // A null BlanketPOInactive counts as active; only an explicit true makes the row
			 // inactive.
			 get { return !(this.BlanketPOInactive??false); }
		}

		#endregion

		#region Properties
		/// <summary>
		/// DataObjectField(true, false) marks this as the primary key for data binding; the same
		/// field drives GetPrimaryKeyValue, GetPrimaryKeyMember and CompareTo.
		/// </summary>
		[DisplayColumn("No.", 19)]
		[ReadOnly(true)]
		[DataObjectField(true, false)]
		public int RecNumber
		{
			get { return _recNumber; }
		}
		[DisplayColumn("Item Number", -1)]
		[ReadOnly(true)]
		public string ItemNumber
		{
			get { return _itemNumber; }
		}
		[DisplayColumn("Supplier", 0)]
		[ReadOnly(true)]
		public string VendorNumber
		{
			get { return _vendorNumber; }
		}
		[ReadOnly(true)]
		public string Comments
		{
			get { return _comments; }
		}
		[DisplayColumn("Supplier Item #", -1)]
		[ReadOnly(true)]
		public string VendorItemNumber
		{
			get { return _vendorItemNumber; }
		}
		[DisplayColumn("Min Order", 3)]
		[ReadOnly(true)]
		public int? MinOrder
		{
			get { return _minOrder; }
		}
		[ReadOnly(true)]
		[DisplayColumn("Case", 4)]
		public int? CaseSize
		{
			get { return _caseSize; }
		}
		[ReadOnly(true)]
		[DisplayColumn("Expiration", 18)]
		public DateTime? PriceExpiration
		{
			get { return _priceExpiration; }
		}
		[DisplayColumn("Cost", 5)]
		[ReadOnly(true)]
		public decimal? Cost
		{
			get { return _cost; }
		}
		[DisplayColumn("Brk #1", 6)]
		[ReadOnly(true)]
		public int? BreakQuantity1
		{
			get { return _breakQuantity1; }
		}
		[DisplayColumn("Cost #1", 7)]
		[ReadOnly(true)]
		public decimal? Cost1
		{
			get { return _cost1; }
		}
		[ReadOnly(true)]
		[DisplayColumn("Brk #2", 8)]
		public int? BreakQuantity2
		{
			get { return _breakQuantity2; }
		}
		[ReadOnly(true)]
		[DisplayColumn("Cost #2", 9)]
		public decimal? Cost2
		{
			get { return _cost2; }
		}
		[DisplayColumn("Brk #3", 10)]
		[ReadOnly(true)]
		public int? BreakQuantity3
		{
			get { return _breakQuantity3; }
		}
		[ReadOnly(true)]
		[DisplayColumn("Cost #3", 11)]
		public decimal? Cost3
		{
			get { return _cost3; }
		}
		[ReadOnly(true)]
		[DisplayColumn("Brk #4", 12)]
		public int? BreakQuantity4
		{
			get { return _breakQuantity4; }
		}
		[DisplayColumn("Cost #4", 13)]
		[ReadOnly(true)]
		public decimal? Cost4
		{
			get { return _cost4; }
		}
		[DisplayColumn("Brk #5", 14)]
		[ReadOnly(true)]
		public int? BreakQuantity5
		{
			get { return _breakQuantity5; }
		}
		[ReadOnly(true)]
		[DisplayColumn("Cost #5", 15)]
		public decimal? Cost5
		{
			get { return _cost5; }
		}
		[ReadOnly(true)]
		[DisplayColumn("Brk #6", 16)]
		public int? BreakQuantity6
		{
			get { return _breakQuantity6; }
		}
		[DisplayColumn("Cost #6", 17)]
		[ReadOnly(true)]
		public decimal? Cost6
		{
			get { return _cost6; }
		}
		[ReadOnly(true)]
		public short? SalesTaxable
		{
			get { return _salesTaxable; }
		}
		[ReadOnly(true)]
		public short? AutoPurchase
		{
			get { return _autoPurchase; }
		}
		[ReadOnly(true)]
		public decimal? DistCost
		{
			get { return _distCost; }
		}
		[ReadOnly(true)]
		public string UnitOfMeasure
		{
			get { return _unitOfMeasure; }
		}
		[ReadOnly(true)]
		public byte? AllowAsSubstitute
		{
			get { return _allowAsSubstitute; }
		}
		private int? _blanketPONo;
		[ReadOnly(true)]
		public int? BlanketPONo
		{
			get { return _blanketPONo; }
		}
		private string _blanketNumber;
		[DisplayColumn("Blanket PO", 1)]
		[ReadOnly(true)]
		public string BlanketNumber
		{
			get { return _blanketNumber; }
		}
		private DateTime? _expirationDate;
		[ReadOnly(true)]
		public DateTime? ExpirationDate
		{
			get { return _expirationDate; }
		}
		private bool? _blanketPOInactive;
		[ReadOnly(true)]
		public bool? BlanketPOInactive
		{
			get { return _blanketPOInactive; }
		}
		#endregion
		
		#region Constructors

		/// <summary>
		/// Protected, so outside code cannot construct rows; fields get their values only through
		/// the IObjectHelper setter.
		/// </summary>
		protected VAltVendorWithBlanketPO()
		{}

		#endregion

		public override object GetPrimaryKeyValue()
		{
			return this._recNumber;
		}

		/// <summary>
		/// Must name a field that has a case in the indexer below, or lookups by this member throw.
		/// </summary>
		protected override string GetPrimaryKeyMember()
		{
			return "_recNumber";
		}

		/// <summary>
		/// Keys are the private field names, underscore included. An unknown name throws in both
		/// get and set, so a new field needs a case in both switches.
		/// </summary>
		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_recNumber":
						return _recNumber;
					case "_itemNumber":
						return _itemNumber;
					case "_vendorNumber":
						return _vendorNumber;
					case "_comments":
						return _comments;
					case "_vendorItemNumber":
						return _vendorItemNumber;
					case "_minOrder":
						return _minOrder;
					case "_caseSize":
						return _caseSize;
					case "_priceExpiration":
						return _priceExpiration;
					case "_cost":
						return _cost;
					case "_breakQuantity1":
						return _breakQuantity1;
					case "_cost1":
						return _cost1;
					case "_breakQuantity2":
						return _breakQuantity2;
					case "_cost2":
						return _cost2;
					case "_breakQuantity3":
						return _breakQuantity3;
					case "_cost3":
						return _cost3;
					case "_breakQuantity4":
						return _breakQuantity4;
					case "_cost4":
						return _cost4;
					case "_breakQuantity5":
						return _breakQuantity5;
					case "_cost5":
						return _cost5;
					case "_breakQuantity6":
						return _breakQuantity6;
					case "_cost6":
						return _cost6;
					case "_salesTaxable":
						return _salesTaxable;
					case "_autoPurchase":
						return _autoPurchase;
					case "_distCost":
						return _distCost;
					case "_unitOfMeasure":
						return _unitOfMeasure;
					case "_allowAsSubstitute":
						return _allowAsSubstitute;
					case "_blanketPONo":
						return _blanketPONo;
					case "_blanketNumber":
						return _blanketNumber;
					case "_expirationDate":
						return _expirationDate;
					case "_blanketPOInactive":
						return _blanketPOInactive;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
                // While loading, null values are skipped and the field keeps its default. This
                // also stops the non-nullable unboxing of _recNumber from throwing a
                // NullReferenceException. Outside loading, a null for _recNumber would throw.
                if (value == null && base.IsLoading)
                    return;
                switch (memberName)
				{
					case "_recNumber":
						// These casts are exact unboxing, so the value must be a boxed int for
						// this field. A boxed long or decimal would throw InvalidCastException,
						// and the same holds for each nullable cast below.
						_recNumber = (int)value;
						break;
					case "_itemNumber":
						_itemNumber = (string)value;
						break;
					case "_vendorNumber":
						_vendorNumber = (string)value;
						break;
					case "_comments":
						_comments = (string)value;
						break;
					case "_vendorItemNumber":
						_vendorItemNumber = (string)value;
						break;
					case "_minOrder":
						_minOrder = (int?)value;
						break;
					case "_caseSize":
						_caseSize = (int?)value;
						break;
					case "_priceExpiration":
						_priceExpiration = (DateTime?)value;
						break;
					case "_cost":
						_cost = (decimal?)value;
						break;
					case "_breakQuantity1":
						_breakQuantity1 = (int?)value;
						break;
					case "_cost1":
						_cost1 = (decimal?)value;
						break;
					case "_breakQuantity2":
						_breakQuantity2 = (int?)value;
						break;
					case "_cost2":
						_cost2 = (decimal?)value;
						break;
					case "_breakQuantity3":
						_breakQuantity3 = (int?)value;
						break;
					case "_cost3":
						_cost3 = (decimal?)value;
						break;
					case "_breakQuantity4":
						_breakQuantity4 = (int?)value;
						break;
					case "_cost4":
						_cost4 = (decimal?)value;
						break;
					case "_breakQuantity5":
						_breakQuantity5 = (int?)value;
						break;
					case "_cost5":
						_cost5 = (decimal?)value;
						break;
					case "_breakQuantity6":
						_breakQuantity6 = (int?)value;
						break;
					case "_cost6":
						_cost6 = (decimal?)value;
						break;
					case "_salesTaxable":
						_salesTaxable = (short?)value;
						break;
					case "_autoPurchase":
						_autoPurchase = (short?)value;
						break;
					case "_distCost":
						_distCost = (decimal?)value;
						break;
					case "_unitOfMeasure":
						_unitOfMeasure = (string)value;
						break;
					case "_allowAsSubstitute":
						_allowAsSubstitute = (byte?)value;
						break;
					case "_blanketPONo":
						_blanketPONo = (int?)value;
						break;
					case "_blanketNumber":
						_blanketNumber = (string)value;
						break;
					case "_expirationDate":
						_expirationDate = (DateTime?)value;
						break;
					case "_blanketPOInactive":
						_blanketPOInactive = (bool?)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#region IComparable<VAltVendorWithBlanketPO> Members

		/// <summary>
		/// Orders ascending by _recNumber; for example 5 against 9 gives -1, and equal numbers give
		/// 0. A null other throws.
		/// </summary>
		public int CompareTo(VAltVendorWithBlanketPO other)
		{
			if (this._recNumber == other._recNumber)
			  return 0;
			if (this._recNumber > other._recNumber)
			  return 1;
			return -1;
		}

		#endregion

    #region CustomMerge
        /// <summary>
        /// Merge-join that walks the rows and INVENTRY items in ItemNumber order and links each
        /// matched pair.
        /// </summary>
        internal class DescriptionMerger :  SimpleMergeEngine<VAltVendorWithBlanketPO, INVENTRY>
        {
            public static IList<VAltVendorWithBlanketPO> DoMerge(IList<VAltVendorWithBlanketPO> leftList,
                                                                IList<INVENTRY> rightList)
            {
                // Both sides are sorted on ItemNumber with the default string ordering, which
                // agrees with the string.Compare passed to the engine. A mismatch between the sort
                // and the comparer would make the walk miss matches.
                IOrderedEnumerable<VAltVendorWithBlanketPO> orderedLeftList = leftList.OrderBy(x => x.ItemNumber);
                IOrderedEnumerable<INVENTRY> orderedRightList = rightList.OrderBy(x => x.ItemNumber);
                DescriptionMerger engine = SimpleMergeEngine<VAltVendorWithBlanketPO, INVENTRY>.CreateMergeEngine<DescriptionMerger>(orderedLeftList, orderedRightList, (x, y) => string.Compare(x.ItemNumber, y.ItemNumber), null);
                engine.DoMerge();
                // Returns the caller's list in its original order; the merge only sets Item on its
                // elements.
                return leftList;
            }

            /// <summary>
            /// On equal ItemNumber, links the INVENTRY to the row and advances past both items.
            /// </summary>
            protected override AdvanceFlag MatchedItem(VAltVendorWithBlanketPO leftItem, INVENTRY rightItem)
            {
                leftItem.Item = rightItem;
                return AdvanceFlag.left | AdvanceFlag.right;
            }
        }
    #endregion
	}
}
