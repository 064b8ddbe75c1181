/*
 * Holds one vendor price record for an item: a base cost, up to six quantity-break tiers with
 * their costs, plus case size, minimum order, tax flag, expiration and price source. An instance
 * is filled either from an IAltVendorData source, where null values are replaced with defaults, or
 * by copying another PriceStruct exactly. GetCost then picks the tier price for a quantity by
 * walking the breaks in order. The static GetCost builds a temporary instance from the source for
 * a single lookup. Both Set overloads overwrite every field and change nothing when given null.
 */
using System;
using Csla;

namespace ValviVik.CribMaster.Data.Util
{
    [System.Serializable]
    public class PriceStruct : ReadOnlyBase<PriceStruct>
    {
        #region Primitives

        #region _cost
        /// <summary>
        /// Base price, returned when the quantity is below BreakQuantity1 or when BreakQuantity1 is
        /// 0.
        /// </summary>
        decimal _cost;
        #endregion
        #region distCost
        /// <summary>
        /// Not used by GetCost. It is copied as-is and may stay null.
        /// </summary>
        decimal? distCost;
        #endregion
        #region vendorPart
        string vendorPart;
        #endregion
        #region autoPO
        int autoPO;
        #endregion
        #region caseSz
        /// <summary>
        /// Set from the source, or to 1 when the source value is null. The parameterless
        /// constructor leaves it at 0.
        /// </summary>
        int caseSz;
        #endregion
        #region minOrder
        int minOrder;
        #endregion
        #region break1
        /// <summary>
        /// Break thresholds 1 to 6. A value of 0 marks the tier as unused and ends GetCost's walk
        /// at that point, even if a later break is non-zero.
        /// </summary>
        int break1;
        #endregion
        #region break2
        int break2;
        #endregion
        #region break3
        int break3;
        #endregion
        #region break4
        int break4;
        #endregion
        #region break5
        int break5;
        #endregion
        #region break6
        int break6;
        #endregion
        #region cost1
        /// <summary>
        /// Prices for tiers 1 to 6. Set(IAltVendorData) turns null into 0, but the setters and
        /// Set(PriceStruct) can leave them null, and GetCost then returns null.
        /// </summary>
        decimal? cost1;
        #endregion
        #region cost2
        decimal? cost2;
        #endregion
        #region cost3
        decimal? cost3;
        #endregion
        #region cost4
        decimal? cost4;
        #endregion
        #region cost5
        decimal? cost5;
        #endregion
        #region cost6
        decimal? cost6;
        #endregion
        #region taxFlag
        short? taxFlag;
        #endregion
        #region priceExp
        DateTime? priceExp;
        #endregion
        #region priceSource
        /// <summary>
        /// Both Set overloads assign fItem here; the value is never copied from the source.
        /// </summary>
        PriceFlags priceSource;
        #endregion
        #endregion

        #region Public Properties
        public decimal? DistCost
        {
            get { return distCost; }
            set { distCost = value; } 
        }

        public string VendorItemNumber
        {
            get { return vendorPart; }
            set { vendorPart = value; } 
        }

        public int AutoPurchase
        {
            get { return autoPO; }
            set { autoPO = value; } 
        }

        public int CaseSize
        {
            get { return caseSz; }
            set { caseSz = value; } 
        }
        public int MinOrder
        {
            get { return minOrder; }
            set { minOrder = value; } 

        }
        public int BreakQuantity1
        {
            get { return break1; }
            set { break1 = value; } 
        }
        public int BreakQuantity2
        {
            get { return break2; }
            set { break2 = value; } 
        }
        public int BreakQuantity3
        {
            get { return break3; }
            set { break3 = value; } 
        }
        public int BreakQuantity4
        {
            get { return break4; }
            set { break4 = value; } 
        }
        public int BreakQuantity5
        {
            get { return break5; }
            set { break5 = value; } 
        }
        public int BreakQuantity6
        {
            get { return break6; }
            set { break6 = value; } 
        }

        /// <summary>
        /// The only cost that is not nullable, so GetCost falls back to a concrete value when no
        /// tier applies.
        /// </summary>
        public decimal Cost
        {
            get
            {
                return _cost;
            }
            set { _cost = value; }

        }
        public decimal? Cost1
        {
            get { return cost1; }
            set { cost1 = value; } 
        }
        public decimal? Cost2
        {
            get { return cost2; }
            set { cost2 = value; } 
        }
        public decimal? Cost3
        {
            get { return cost3; }
            set { cost3 = value; } 
        }
        public decimal? Cost4
        {
            get { return cost4; }
            set { cost4 = value; } 
        }
        public decimal? Cost5
        {
            get { return cost5; }
            set { cost5 = value; } 
        }
        public decimal? Cost6
        {
            get { return cost6; }
            set { cost6 = value; } 
        }

        public short? SalesTaxable
        {
            get { return taxFlag; }
            set { taxFlag = value; } 
        }

        public DateTime? PriceExpiration
        {
            get { return priceExp; }
            set { priceExp = value; }
        }

        public PriceFlags PriceSource
        {
            get { return priceSource; }
            set { priceSource = value; }
        }

        #endregion
        
        #region Constructors
        /// <summary>
        /// Leaves every number at 0 and every nullable field null, so GetCost returns Cost, which
        /// is 0.
        /// </summary>
        public PriceStruct()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PriceStruct"/> class.
        /// </summary>
        /// <param name="In">The In.</param>
        public PriceStruct(IAltVendorData In)
        {
            // A null source leaves the fields at their defaults.
            this.Set(In);
        }
        #endregion

        #region Public Static Functions
        /// <summary>
        /// Gets the cost.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="quantity">The quantity.</param>
        /// <returns></returns>
        public static decimal? GetCost(IAltVendorData source, int quantity)
        {
            // A new instance is built on every call. With a null source all breaks stay 0, so the
            // result is Cost, which is 0.
            PriceStruct priceObject = new PriceStruct(source);
            return priceObject.GetCost(quantity);
        }

        /// <summary>
        /// Gets the price based on the quantity and the break quantities.
        /// </summary>
        /// <param name="Quantity"></param>
        public decimal? GetCost(int Quantity)
        {
            // Each level requires a non-zero break that the quantity reaches, and the first level
            // that fails returns the previous tier's cost. For breaks 10, 50 and 100 with the rest
            // at 0: quantity 5 gives Cost, 10 gives Cost1, 75 gives Cost2, and 100 or more gives
            // Cost3. A negative quantity gives Cost.
            if (BreakQuantity1 > 0 && Quantity >= BreakQuantity1)
            {
                if (BreakQuantity2 > 0 && Quantity >= BreakQuantity2)
                {
                    if (BreakQuantity3 > 0 && Quantity >= BreakQuantity3)
                    {
                        if (BreakQuantity4 > 0 && Quantity >= BreakQuantity4)
                        {
                            if (BreakQuantity5 > 0 && Quantity >= BreakQuantity5)
                            {
                                if (BreakQuantity6 > 0 && Quantity >= BreakQuantity6)
                                    return Cost6;
                                else
                                    return Cost5;
                            }
                            else
                                return Cost4;
                        }
                        else
                            return Cost3;
                    }
                    else
                        return Cost2;
                }
                else
                    return Cost1;
            }
            else
                return Cost;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Overwrites every field from the source and replaces nulls with defaults: 0 for breaks,
        /// costs and flags, 1 for case size, and an empty string for the vendor item number.
        /// </summary>
        public void Set(IAltVendorData In)
        {
            if (In != null)
            {
                this.BreakQuantity1 = In.BreakQuantity1 ?? 0;
                this.BreakQuantity2 = In.BreakQuantity2 ?? 0;
                this.BreakQuantity3 = In.BreakQuantity3 ?? 0;
                this.BreakQuantity4 = In.BreakQuantity4 ?? 0;
                this.BreakQuantity5 = In.BreakQuantity5 ?? 0;
                this.BreakQuantity6 = In.BreakQuantity6 ?? 0;
                this.Cost = In.Cost ?? 0;
                this.Cost1 = In.Cost1 ?? 0;
                this.Cost2 = In.Cost2  ?? 0;
                this.Cost3 = In.Cost3  ?? 0;
                this.Cost4 = In.Cost4  ?? 0;
                this.Cost5 = In.Cost5  ?? 0;
                this.Cost6 = In.Cost6  ?? 0;
                this.CaseSize = In.CaseSize ?? 1;
                this.MinOrder = In.MinOrder ?? 0;
                this.SalesTaxable = In.SalesTaxable ?? 0;
                this.AutoPurchase = In.AutoPurchase ?? 0;
                this.VendorItemNumber = In.VendorItemNumber ?? string.Empty;
                // These two stay nullable, so a missing value from the source remains null rather
                // than becoming 0.
                this.DistCost = In.DistCost;
                this.PriceExpiration = In.PriceExpiration;
                // Marks the record as coming from the item, whatever the source object is.
                this.PriceSource = PriceFlags.fItem;
            }
        }

        /// <summary>
        /// Field-for-field copy with no defaulting, so nulls and a CaseSize of 0 carry over
        /// unchanged.
        /// </summary>
        public void Set(PriceStruct In)
        {
            if (In != null)
            {
                this.BreakQuantity1 = In.BreakQuantity1;
                this.BreakQuantity2 = In.BreakQuantity2;
                this.BreakQuantity3 = In.BreakQuantity3;
                this.BreakQuantity4 = In.BreakQuantity4;
                this.BreakQuantity5 = In.BreakQuantity5;
                this.BreakQuantity6 = In.BreakQuantity6;
                this.Cost = In.Cost;
                this.Cost1 = In.Cost1;
                this.Cost2 = In.Cost2;
                this.Cost3 = In.Cost3;
                this.Cost4 = In.Cost4;
                this.Cost5 = In.Cost5;
                this.Cost6 = In.Cost6;
                this.CaseSize = In.CaseSize;
                this.MinOrder = In.MinOrder;
                this.SalesTaxable = In.SalesTaxable;
                this.AutoPurchase = In.AutoPurchase;
                this.VendorItemNumber = In.VendorItemNumber;
                this.DistCost = In.DistCost;
                this.PriceExpiration = In.PriceExpiration;
                // PriceSource is not copied from In; it is reset to fItem, so a copy can differ
                // from its source in this field.
                this.PriceSource = PriceFlags.fItem;
            }
        }
        #endregion
    }
}
