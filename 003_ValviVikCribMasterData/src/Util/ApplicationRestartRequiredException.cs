using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace ValviVik.CribMaster.Data.Util
{
    /// The exception that is thrown when an attempt is made to change a setting requiring an
    /// application restart inside the application.
    [Serializable]
    public class ApplicationRestartRequiredException : Exception
    {
        /// Whether the web service is remote and requires a restart.
        public bool IncludeWebServiceRestartRequired { get; set; }

        /// Initializes a new instance of the <strong>ApplicationRestartRequiredException</strong> class.
        public ApplicationRestartRequiredException()
        {
            // The default constructor sets the flag from the portal configuration, unlike the
            // message-only constructors, which leave it false.
            IncludeWebServiceRestartRequired = Csla.WORMapper.Cfg.IsRemotePortal;
        }

        /// Initializes a new instance of the <strong>ApplicationRestartRequiredException</strong> with a specified error message.
        /// <param name="message">The message that describes the error.</param>
        public ApplicationRestartRequiredException(string message) : base(message) { }

        /// Initializes a new instance of the <strong>ApplicationRestartRequiredException</strong> with another
        /// exception condition
        /// <param name="message">The message that describes the error.</param>
        /// <param name="includeWebServiceRestartRequired">Include a message indicating that the web service may need to be restared</param>
        public ApplicationRestartRequiredException(string message, bool includeWebServiceRestartRequired)
            : base(message)
        {
            // The caller decides explicitly here, whatever the portal configuration says.
            IncludeWebServiceRestartRequired = includeWebServiceRestartRequired;
        }

        /// Initializes a new instance of the <strong>ApplicationRestartRequiredException</strong> with another
        /// exception condition
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">
        /// The exception that is the cause of the current exception. If the innerException parameter
        /// is not a null reference, the current exception is raised in a catch block that handles the
        /// inner exception.
        /// </param>
        public ApplicationRestartRequiredException(string message, Exception innerException) :
            base(message, innerException)
        {
        }

        /// Initializes a new instance of the <see cref="ApplicationRestartRequiredException"/> class.
        /// <param name="info"><see cref="SerializationInfo"/> containing the data.</param>
        /// <param name="context"><see cref="StreamingContext"/> containing the context.</param>
        protected ApplicationRestartRequiredException(SerializationInfo info, StreamingContext context):
            base(info, context)
        {}

        /// <summary>
        /// Message to include that may be required if this is a remote portal
        /// </summary>
        public static readonly string IsWebServiceRestartMessage = Csla.WORMapper.Cfg.IsRemotePortal ?
            "\nA restart of the Web Service Application Pool and CMAgent may also be required." :
            string.Empty;
    }
}
