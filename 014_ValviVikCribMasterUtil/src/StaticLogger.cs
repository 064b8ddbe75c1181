/*
 * Gives each type T a static logging front end that forwards every call to one SafeLogger created
 * for typeof(T). Because a static field of a generic type exists once per closed type,
 * StaticLogger<A> and StaticLogger<B> hold separate loggers. The logger sits in a nested class and
 * is created on first use. ConfigureLogging loads the log4net setup, so call it before logging if
 * output is expected.
 */
using System;
using log4net.Config;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Util
{
    public abstract class StaticLogger<T>
    {
        private static SafeLogger Logger
        {
            get { return SingletonLogger._logger; }
        }

        /// <summary>
        /// The logger lives in this nested class so that it is created when Logger is first read,
        /// not when StaticLogger&lt;T&gt; is first touched.
        /// </summary>
        private class SingletonLogger
        {
            internal static readonly SafeLogger _logger = new SafeLogger(typeof(T));
        }

        public static void ConfigureLogging()
        {
            // With no arguments, log4net reads its settings from the application configuration
            // file.
            XmlConfigurator.Configure();
        }

        public static void LogInfo(string format, params object[] args)
        {
            Logger.LogInfo(format, args);
        }

        public static void LogWarn(string format, params object[] args)
        {
            Logger.LogWarn(format, args);
        }

        public static void LogDebug(string format, params object[] args)
        {
            Logger.LogDebug(format, args);
        }

        public static void LogError(string format, params object[] args)
        {
            Logger.LogError(format, args);
        }

        public static void LogErrorException(string message, Exception e)
        {
            Logger.LogErrorException(message, e);
        }

        public static void LogDebugException(string message, Exception e)
        {
            Logger.LogDebugException(message, e);
        }

        /// <summary>
        /// Check these flags before building expensive arguments, so that work is skipped when the
        /// level is off.
        /// </summary>
        public static bool IsDebugEnabled
        {
            get
            {
                return Logger.IsDebugEnabled;
            }
        }
        
        public static bool IsErrorEnabled
        {
            get
            {
                return Logger.IsErrorEnabled;
            }
        }
        
        public static bool IsInfoEnabled
        {
            get
            {
                return Logger.IsInfoEnabled;
            }
        }

        public static bool IsWarnEnabled
        {
            get
            {
                return Logger.IsWarnEnabled;
            }
        }
    }
}
