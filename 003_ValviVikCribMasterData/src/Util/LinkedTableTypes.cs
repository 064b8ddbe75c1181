namespace ValviVik.CribMaster.Data.Util
{
    /// <summary>
    /// LINKEDFILES.TABLETYPE: the kind of record a linked file belongs to (its KEYNAME holds that
    /// record's key). The numbers are the ones the referential integrity rules of the owners use.
    /// </summary>
    public enum LinkedTableTypes
    {
        Item = 0,
        Bin = 1,
        ItemSerial = 2,
        GaugeCertify = 3,
        UserTable1 = 4,
        UserTable2 = 5,
        UserTable3 = 6,
        UserTable4 = 7,
        UserTable5 = 8,
        UserTable6 = 9,
        Crib = 10,
        Asset = 11,
        Vendor = 12,
        WorkOrder = 13,
        WODef = 14,
        Task = 15,
        LotNo = 18,
        RequestDetail = 19
    }
}
