/*
 * Exercises SafeLogger, StaticLogger, MaxMemoryAppender and WxException by attaching an in-memory
 * appender straight to a named log4net logger and reading back what it captured. Attach configures
 * one logger by hand, so each test sees only its own events at the level it chose. Messages
 * flattens the captured events to "LEVEL message" strings. Each test uses a distinct logger name,
 * which keeps the tests apart in the shared repository.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using ValviVik.CribMaster.Util;
using Xunit;
using Logger = log4net.Repository.Hierarchy.Logger;

namespace ValviVik.Tests.Util
{
    public class LoggingTests
    {
        /// <summary>
        /// Worker passes itself as StaticLogger's type argument, so its static logging calls go to
        /// a logger named by Worker's full type name.
        /// </summary>
        class Worker : StaticLogger<Worker> { }

        static T Attach<T>(string loggerName, Level level, T appender) where T : IAppender
        {
            var logger = (Logger)LogManager.GetLogger(loggerName).Logger;
            logger.Repository.Configured = true; // as XmlConfigurator would leave it
            // Turning off additivity keeps events from also reaching the root's appenders, so the
            // captured list holds only this logger's output.
            logger.Additivity = false;
            logger.Level = level;
            // Clearing first means a repeat call on the same name replaces the appender instead of
            // adding a second one.
            logger.RemoveAllAppenders();
            logger.AddAppender(appender);
            return appender;
        }

        static string[] Messages(MemoryAppender a)
        {
            return a.GetEvents().Select(e => e.Level.Name + " " + e.RenderedMessage).ToArray();
        }

        [Fact]
        public void SafeLoggerWritesEnabledLevelsOnly()
        {
            var mem = Attach("ValviVik.Tests.Safe", Level.Info, new MemoryAppender());
            var log = new SafeLogger("ValviVik.Tests.Safe");
            var ex = new InvalidOperationException("bad");
            log.LogDebug("hidden {0}", 1);
            log.LogInfo("qty {0}", 5);
            log.LogErrorException("failed", ex);
            Assert.False(log.IsDebugEnabled);
            Assert.Equal(new[] { "INFO qty 5", "ERROR failed" }, Messages(mem));
            // The exception given to LogErrorException is expected to travel on the event itself
            // rather than being rendered into the message text.
            Assert.Same(ex, mem.GetEvents()[1].ExceptionObject);
        }

        [Fact]
        public void StaticLoggerLogsUnderTheDerivedTypeName()
        {
            var mem = Attach(typeof(Worker).FullName, Level.Warn, new MemoryAppender());
            Worker.LogInfo("hidden");
            Worker.LogWarn("low stock {0}", "bin 4");
            Assert.Equal(new[] { "WARN low stock bin 4" }, Messages(mem));
            Assert.Equal(typeof(Worker).FullName, mem.GetEvents()[0].LoggerName);
        }

        [Fact]
        public void MaxMemoryAppenderKeepsTheNewestEvents()
        {
            var mem = Attach("ValviVik.Tests.Max", Level.All, new MaxMemoryAppender(3));
            ILog log = LogManager.GetLogger("ValviVik.Tests.Max");
            // Five events go into a capacity of three, so m0 and m1 are dropped and m2 to m4
            // remain in arrival order.
            for (int i = 0; i < 5; i++) log.Info("m" + i);
            Assert.Equal(new[] { "INFO m2", "INFO m3", "INFO m4" }, Messages(mem));
            Assert.Equal("m4", mem.GetFormattedEvent(mem.GetEvents()[2]));
            mem.Layout = new PatternLayout("%level:%message");
            Assert.Equal(new[] { "INFO:m2", "INFO:m3", "INFO:m4" }, mem.GetRenderedEvents().ToArray());
        }

        [Fact]
        public void MaxMemoryAppenderWithZeroKeepsNothing()
        {
            var mem = Attach("ValviVik.Tests.Max0", Level.All, new MaxMemoryAppender(0));
            LogManager.GetLogger("ValviVik.Tests.Max0").Error("gone");
            Assert.Empty(mem.GetEvents());
        }

        /// <summary>
        /// NoInlining keeps ThrowInner as its own stack frame, so its name can appear in the source
        /// text that the message reports.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void ThrowInner()
        {
            throw new ArgumentException("inner");
        }

        [Fact]
        public void ErrorMessageWithSourceNamesTheInnermostThrowSite()
        {
            string msg = null;
            try { ThrowInner(); }
            catch (Exception e) { msg = WxException.GetErrorMessageWithSource(new WxException("outer", e)); }
            // The text starts with the inner exception's message, not the wrapper's "outer", and
            // is followed by its throw site, all on one line.
            Assert.StartsWith("inner:  ", msg);
            Assert.Contains("ThrowInner", msg);
            Assert.DoesNotContain("\n", msg);
            Assert.DoesNotContain(nameof(ErrorMessageWithSourceNamesTheInnermostThrowSite), msg);
            Assert.Equal("never thrown", WxException.GetErrorMessageWithSource(new WxException("never thrown")));
        }

        [Fact]
        public void LoggedExceptionsAreHeldByTheExceptionMemoryAppender()
        {
            string name = typeof(WxException).FullName;
            var logger = (Logger)LogManager.GetLogger(name).Logger;
            // Until an appender named ExceptionMemoryAppender is on the logger, GetLoggerEvents
            // returns null rather than an empty list.
            Assert.Null(WxException.GetLoggerEvents());
            var mem = Attach(name, Level.Error, new MemoryAppender { Name = "ExceptionMemoryAppender" });
            try
            {
                WxException.LogException(new WxException("boom"));
                WxException.LogException("code {0}", 7);
                Assert.Equal(new[] { "ERROR WxException Exception: boom", "ERROR code 7" },
                    WxException.GetLoggerEvents().Select(e => e.Level.Name + " " + e.RenderedMessage).ToArray());
            }
            finally
            {
                logger.RemoveAllAppenders();
            }
        }
    }
}
