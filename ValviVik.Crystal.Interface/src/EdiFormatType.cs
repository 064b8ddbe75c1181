namespace ValviVik.Crystal.Interface
{
    /// <summary>
    /// A vendor's EDI format; the value is the byte stored in Vendor.EDIFormat. No caller names a
    /// member.
    /// </summary>
    public enum EdiFormatType : byte
    {
    }
}
