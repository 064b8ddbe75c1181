namespace Csla.WORMapper
{
    /// <summary>
    /// Marks a business class that is mapped to a table of its own (so its lists can be edited and
    /// its database key decides where its rows are looked up).
    /// </summary>
    public interface ITableMappedClass
    {
    }
}
