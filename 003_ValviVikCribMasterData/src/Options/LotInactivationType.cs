namespace ValviVik.CribMaster.Data.Options
{
    /// <summary>
    /// When a lot becomes inactive (option "Options", "LotInactivation"): when its quantity
    /// reaches zero because the lot is removed, or as soon as its stock is used up.
    /// </summary>
    public enum LotInactivationType
    {
        AtZeroByRemoveLot = 0,
        AtZeroByUsingLot = 1
    }
}
