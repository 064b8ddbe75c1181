/*
 * Defines the application's base exception, derived from InvalidOperationException and
 * serializable, together with static helpers. The helpers throw formatted exceptions and get the
 * innermost exception's message with its first stack frame. They also write errors through a
 * log4net logger created once on first use, and read back the events kept by a memory appender on
 * that logger.
 */
using System;
using log4net;
using log4net.Core;
using log4net.Appender;

namespace ValviVik.CribMaster.Util
{
    /// <summary>
    /// Base class for CribMaster exceptions. Wraps a message in a standard class for CribMaster.
    /// </summary>
    [Serializable]
    public class WxException : InvalidOperationException
    {
        public WxException() { }

        public WxException(string message) : base(message) { }
        
        /// <summary>
        /// This constructor is needed so a serialized WxException can be rebuilt.
        /// </summary>
        protected WxException(System.Runtime.Serialization.SerializationInfo info, 
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        public WxException(string message, Exception innerException) : base(message, innerException) { }

        [Obsolete("Please construct and throw exceptions directly")]
        public static void Throw(string message, params object[] args)
        {
            // Always throws. If message and args do not match, string.Format throws
            // FormatException first.
            throw new WxException(string.Format(message, args));
        }
        [Obsolete("Please construct and throw exceptions directly")]
        public static void ThrowArgumentException(string message, params object[] args)
        {
            throw new ArgumentException(string.Format(message, args));
        }
        [Obsolete("Please construct and throw exceptions directly")]
        public static void ThrowArgumentNullException(string message, params object[] args)
        {
            // The one-string ArgumentNullException constructor takes a parameter name, so the
            // formatted text ends up in ParamName.
            throw new ArgumentNullException(string.Format(message, args));
        }

        public static string GetErrorMessageWithSource(Exception e)
        {
            while (e.InnerException != null)
                e = e.InnerException;

            string message = e.Message;

            if (!string.IsNullOrEmpty(e.StackTrace))
            {
                int eolIndex = e.StackTrace.IndexOf('\n');
                if (eolIndex < 0) eolIndex = e.StackTrace.Length - 1;
                if (eolIndex > 0)
                {
                    int atIndex = e.StackTrace.IndexOf(" at ");
                    if (atIndex < 0) atIndex = 0;
                    else atIndex += " at ".Length;
                    message += ":  " + e.StackTrace.Substring(atIndex, eolIndex - atIndex + 1).Trim();
                }
            }

            return message;
        }

        static internal ILog Logger
        {
            get
            {
                return SingletonLogger._logger;
            }
        }

        private class SingletonLogger
        {
            /// <summary>
            /// An explicit static constructor defers creating the logger until SingletonLogger is
            /// first used, and runs it exactly once.
            /// </summary>
            static SingletonLogger()
            {
                _logger = LogManager.GetLogger(typeof(WxException));
            }

            internal static readonly ILog _logger;
        }

        public static void LogException(Exception e)
        {
            // The level check skips the formatting when error logging is off. The lock keeps
            // writes from this class one at a time.
            if (Logger.IsErrorEnabled)
                lock(Logger)
                    Logger.Error(String.Format("{0} Exception: {1}", e.GetType().Name, e.Message), e);
        }
        
        public static void LogException(string format, params object[] args)
        {
            if (Logger.IsErrorEnabled)
                lock (Logger)
                    Logger.ErrorFormat(format, args);
        }

        /// <summary>
        /// Unwraps the ILog to its underlying logger and returns the events buffered by the
        /// MemoryAppender named "ExceptionMemoryAppender". It returns null if the logger cannot
        /// hold appenders or has no such appender.
        /// </summary>
        public static LoggingEvent[] GetLoggerEvents()
        {
            var logger = ((ILoggerWrapper)WxException.Logger).Logger as log4net.Core.IAppenderAttachable;
            if (logger != null)
            {
                var meAppender = logger.GetAppender("ExceptionMemoryAppender") as MemoryAppender;
                if (logger != null && meAppender != null)
                    return meAppender.GetEvents();
            }
            return null;
        }
    }
}
