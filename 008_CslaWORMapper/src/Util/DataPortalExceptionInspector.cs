using System;
using Csla.Server;
using Wilson.ORMapper;
using ValviVik.CribMaster.Util;

namespace Csla.WORMapper.Util
{
    /// <summary>
    /// Data portal exception handling strategy
    /// </summary>
    public class DataPortalExceptionInspector : IDataPortalExceptionInspector
    {
        #region IDataPortalExceptionInspector Members

        /// <summary>
        /// Provides special processing logic for exceptions that occur
        /// on the server while processing a data portal request.
        /// </summary>
        /// <param name="objectType">
        /// Type of the business object on which the failed method was invoked.
        /// </param>
        /// <param name="businessObject">
        /// Business object on which the failed method was invoked.
        /// </param>
        /// <param name="criteria">
        /// Criteria specified on the data portal method call.
        /// </param>
        /// <param name="methodName">
        /// Name of the data portal method which failed.
        /// </param>
        /// <param name="ex">
        /// Exception thrown by the failed method.
        /// </param>
        public void InspectException(Type objectType, object businessObject, object criteria, string methodName, Exception ex)
        {
            Exception failed = null;
#pragma warning disable 618
            // The check runs only on the server: an exception that cannot be serialized is
            // replaced by a plain Exception carrying only messages and the failing type name.
            if (ApplicationContext.ExecutionLocation == ApplicationContext.ExecutionLocations.Server
                && !this.IsSafeToSerializeException(ex, out failed))
#pragma warning restore 618
            {
                string message = ex.InnerException == null 
                                     ? String.Format("{0} - [Source: {1}]", ex.Message, failed.GetType()) 
                                     : String.Format("{0} ({1}) - [Source: {2}]", ex.Message, ex.GetInnermostMessage(), failed.GetType());

                throw new Exception(message);
            }
        }

        private bool IsSafeToSerializeException(Exception ex, out Exception failed)
        {
            failed = null;

            bool status = TypeHelper.IsSerializable(ex, out failed);

            if (status)
            {
#pragma warning disable 618
                if (ApplicationContext.ExecutionLocation == ApplicationContext.ExecutionLocations.Server)
                {
                    // Exceptions whose type name starts with Oracle.DataAccess fail validation
                    // even when serializable, so they are flattened as well.
                    status = TypeHelper.ValidateException(ex, out failed, x => !x.GetType().FullName.StartsWith("Oracle.DataAccess"));
                }
#pragma warning restore 618
            }
            return status;
        }

        #endregion
    }
}
