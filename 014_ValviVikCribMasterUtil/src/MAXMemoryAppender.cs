/*
 * Extends log4net's in-memory appender so it holds at most a fixed number of events (100 by
 * default), dropping the oldest first, and adds helpers that render stored events through the
 * layout.
 */
using System.Collections.Generic;
using System.Linq;
using log4net.Appender;
using log4net.Core;

namespace ValviVik.CribMaster.Util
{
    public class MaxMemoryAppender : MemoryAppender
    {
        /// <summary>
        /// Default maximum number of events stored in the memory buffer.
        /// </summary>
        private const int DefaultMaxEvents = 100;

        public MaxMemoryAppender()
            : this(DefaultMaxEvents)
        {
        }

        public MaxMemoryAppender(int nMaxEvents)
        {
            MaxEvents = nMaxEvents;
        }

        public int MaxEvents
        {
            get;
            protected set;
        }

        /// <summary>
        /// After the base class stores the event, items are removed from the front until the count
        /// fits. With MaxEvents 0 or less, the list is emptied after every append.
        /// </summary>
        protected override void Append(LoggingEvent loggingEvent)
        {
            base.Append(loggingEvent);
             
            while (m_eventsList.Count > MaxEvents && m_eventsList.Count > 0)
            {
                m_eventsList.RemoveAt(0);
            }
        }

        public IEnumerable<string> GetRenderedEvents()
        {
            foreach (var loggingEvent in GetEvents())
            {
                yield return RenderLoggingEvent(loggingEvent);
            }
        }
        /// <summary>
        /// Without a Layout this falls back to the event's rendered message text.
        /// </summary>
        public string GetFormattedEvent(log4net.Core.LoggingEvent loggingEvent)
        {
            if (this.Layout == null)
                return loggingEvent.RenderedMessage;
            return base.RenderLoggingEvent(loggingEvent);
        }
    }
}
