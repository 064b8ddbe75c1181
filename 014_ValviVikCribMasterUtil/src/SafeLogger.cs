/*
 * Wraps a log4net ILog obtained by name or type and writes through it only when the matching level
 * is enabled. It holds a lock on that ILog object during each write, so writes through the same
 * object do not overlap. The Is...Enabled accessors expose the level checks, so callers can skip
 * building costly arguments.
 */
using System;
using log4net;

namespace ValviVik.CribMaster.Util
{
    public class SafeLogger
    {
        #region member variables

        /// <summary>
        /// Set once in a constructor, this logger is also the lock object for every write.
        /// </summary>
        private ILog _logger;

        #endregion

        #region contructors

        public SafeLogger(string name)
        {
            _logger = LogManager.GetLogger(name);
        }

        public SafeLogger(Type type)
        {
            _logger = LogManager.GetLogger(type);
        }

        #endregion

        #region properties

        private ILog Logger
        {
            get
            {
                return _logger;
            }
        }

        #endregion

        #region methods

        public void LogDebug(string format, params object[] args)
        {
            // The level check comes before the lock, so a disabled level costs no locking and the
            // format string is never expanded.
            if (Logger.IsDebugEnabled)
            {
                lock (Logger)
                {
                    Logger.DebugFormat(format, args);
                }
            }
        }

        public void LogError(string format, params object[] args)
        {
            if (Logger.IsErrorEnabled)
            {
                lock (Logger)
                {
                    Logger.ErrorFormat(format, args);
                }
            }
        }

        public void LogInfo(string format, params object[] args)
        {
            if (Logger.IsInfoEnabled)
            {
                lock (Logger)
                {
                    Logger.InfoFormat(format, args);
                }
            }
        }

        public void LogWarn(string format, params object[] args)
        {
            if (Logger.IsWarnEnabled)
            {
                lock (Logger)
                {
                    Logger.WarnFormat(format, args);
                }
            }
        }

        /// <summary>
        /// The exception is passed as its own argument, so log4net records it alongside the message
        /// rather than as formatted text.
        /// </summary>
        public void LogErrorException(string message, Exception e)
        {
            if (Logger.IsErrorEnabled)
            {
                lock (Logger)
                {
                    Logger.Error(message, e);
                }
            }
        }

        public void LogDebugException(string message, Exception e)
        {
            if (Logger.IsDebugEnabled)
            {
                lock (Logger)
                {
                    Logger.Debug(message, e);
                }
            }
        }

        #endregion

        #region accessors

        /// <summary>
        /// Reads the level without taking the lock.
        /// </summary>
        public bool IsDebugEnabled
        {
            get
            {
                return Logger.IsDebugEnabled;
            }
        }

        public bool IsErrorEnabled
        {
            get
            {
                return Logger.IsErrorEnabled;
            }
        }

        public bool IsInfoEnabled
        {
            get
            {
                return Logger.IsInfoEnabled;
            }
        }

        public bool IsWarnEnabled
        {
            get
            {
                return Logger.IsWarnEnabled;
            }
        }

        #endregion

    }
}
