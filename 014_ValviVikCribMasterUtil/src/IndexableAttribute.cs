using System;

namespace ValviVik.CribMaster.Util
{
    /// <summary>
    /// Marks a property whose values may be looked up by an index.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IndexableAttribute : Attribute
    {
    }
}
