namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// Marks an entity whose table can carry user-defined (UDF) columns; DataDictionary offers
    /// custom fields for exactly the tables of the entities that implement it.
    /// </summary>
    public interface ISupportCustomFields
    {
    }
}
