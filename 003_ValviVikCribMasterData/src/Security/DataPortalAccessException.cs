/*
 * Exception with a message constructor plus the protected serialization constructor, so
 * Serializable instances can be rebuilt after serialization.
 */
using System;
using System.Runtime.Serialization;

namespace ValviVik.CribMaster.Data.Security
{
    [Serializable]
    public class DataPortalAccessException : Exception
    {
        public DataPortalAccessException(string message) : base(message)
        {
        }

        protected DataPortalAccessException(SerializationInfo info, StreamingContext context) : base(info, context)
        {

        }        
    }
}
