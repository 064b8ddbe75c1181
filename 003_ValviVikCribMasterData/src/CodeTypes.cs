namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// How an attribute value is written into a generated description (FormatValue): all of it,
    /// its first ValueDesc1Len characters, its abbreviation or its number.
    /// </summary>
    public static class AttributeFormat
    {
        public const byte Full = 0;
        public const byte Part = 1;
        public const byte Abbreviation = 2;
        public const byte Number = 3;
    }

    /// <summary>
    /// Where a custom field takes its list of valid values (DataDictionary.ValidationTableType).
    /// </summary>
    public enum ValidationTableTypes
    {
        None = 0,
        CribMasterTable = 1,
        UserTable = 2
    }

    /// <summary>
    /// ASSET.ASSETTYPENO: what an asset row stands for; a user table row uses its table number
    /// (1 to 6).
    /// </summary>
    public enum AssetTypes
    {
        Item = 0,
        Seriazed_Item = 7
    }

    /// <summary>
    /// LICENSETYPE.LICENSETYPE: the kinds of licence seat.
    /// </summary>
    public enum LicType
    {
        lClient = 0,
        lServer = 1,
        lWebClient = 2
    }

    /// <summary>
    /// Rule priorities for ValidationRules.AddRule: rules of a lower number run first.
    /// </summary>
    public static class RulePriority
    {
        public const int High = -1;
        public const int Normal = 0;
    }
}
