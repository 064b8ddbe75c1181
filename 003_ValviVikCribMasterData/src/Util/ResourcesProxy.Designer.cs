namespace ValviVik.CribMaster.Data.Util
{
    internal class ResourcesProxy
    { }
}
