namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// Grid column positions for DisplayColumn: First is the first column, Last (-1) places the
    /// column after all numbered ones.
    /// </summary>
    public enum DisplayPriority
    {
        Last = -1,
        First = 0,
        Second,
        Third,
        Fourth,
        Fifth,
        Sixth,
        Seventh
    }
}
