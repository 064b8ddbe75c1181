namespace ValviVik.CribMaster.Data.Util
{
    /// <summary>
    /// Marks an object that writes its own rows when saved (PersistBase entities, and objects of
    /// other parts that save through their own tables).
    /// </summary>
    public interface IPersist
    {
    }
}
