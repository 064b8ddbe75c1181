using System;

namespace Csla.WORMapper
{
    /// <summary>
    /// Marks a class to be processed locally.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ForceLocalAttribute : Attribute
    {
        /// <summary>
        /// Takes no arguments; marking a class is all the attribute conveys.
        /// </summary>
        public ForceLocalAttribute()
        {
        }
    }
}
