namespace ValviVik.Crystal.Interface
{
    /// <summary>
    /// Direction of a report sort field.
    /// </summary>
    public enum RSort
    {
        Ascending,
        Descending
    }
}
