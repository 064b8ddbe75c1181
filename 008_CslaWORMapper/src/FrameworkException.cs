using System;
using System.Runtime.Serialization;

namespace Csla.WORMapper
{
    /// <summary>
    /// Raised when the framework finds its own structures in a state it cannot work with.
    /// </summary>
    [Serializable]
    public class FrameworkException : Exception
    {
        public FrameworkException(string format, params object[] args)
            : base(args == null || args.Length == 0 ? format : string.Format(format, args))
        {
        }

        protected FrameworkException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
