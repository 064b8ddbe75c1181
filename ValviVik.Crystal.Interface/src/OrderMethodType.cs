namespace ValviVik.Crystal.Interface
{
    /// <summary>
    /// How a vendor takes its purchase orders; the value is the one stored in Vendor.OrderMethod.
    /// No caller names a member.
    /// </summary>
    public enum OrderMethodType : short
    {
    }
}
