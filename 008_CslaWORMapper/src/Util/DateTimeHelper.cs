/*
 * Estimates the server's clock without asking the server on every read. The server time comes from
 * Cfg.GetServerTime at most once per CacheDuration, is shifted by TimeOffset hours, and is stored
 * with the local time of the fetch. CurrentTime and its aliases add the local time elapsed since
 * then to that stored server time. All state is static and shared.
 */
using System;

namespace Csla.WORMapper.Util
{
    /// <summary>
    /// Helper component to keep track of time-offsets between the server and local machine.
    /// </summary>
    public class DateTimeHelper
    {
        #region Constructor
        public DateTimeHelper()
        { }

        public const int CLOCK_CACHE_DURATION = 60;
        public const int CLOCK_CACHE_DURATION_MAX = 3600;

        #endregion

        #region Time Operations
        private static TimeSpan _cacheDuration = TimeSpan.FromHours(1);
        /// <summary>
        /// Starts two hours in the past, so with the default one-hour CacheDuration the first read
        /// is already stale and fetches from the server.
        /// </summary>
        private static DateTime _referenceTime = DateTime.Now.AddHours(-2);
        private static DateTime _localReferenceTime = _referenceTime;
        
        private static readonly object _lock = new object();

        private static DateTime LocalReferenceTime
        {
            get
            {
                return _localReferenceTime;
            }
        }

        private static DateTime ReferenceTime
        {
            get
            {
                if ((DateTime.Now - CacheDuration) > LocalReferenceTime)
                {
                    var referenceTime = Cfg.GetServerTime();

                    lock (_lock)
                    {
                        // TimeOffset is in hours and shifts the fetched server time, not the local
                        // clock.
                        if (_nTimeOffset != 0)
                            referenceTime = referenceTime.AddHours(_nTimeOffset);
                        _referenceTime = referenceTime;
                        _localReferenceTime = DateTime.Now;
                    }
                }
                return _referenceTime;
            }
        }

        public static TimeSpan CacheDuration
        {
            get
            {
                return _cacheDuration;
            }
            set
            {
                lock (_lock)
                {
                    _cacheDuration = value;
                } 
                
            }
        }
		
		private static int _nTimeOffset = 0;

		public static int TimeOffset
		{
			get 
			{ 
				return _nTimeOffset; 
			}
			set 
			{ 
				if (_nTimeOffset != value)
                {
                    lock (_lock)
                    {
						_nTimeOffset = value;
						// Moving both reference times back two hours marks the cache stale, so
						// with a CacheDuration under two hours the next read refetches using the
						// new offset.
						_referenceTime = DateTime.Now.AddHours(-2);
						_localReferenceTime = _referenceTime;
					}
				}
			}
		}


        public static DateTime CurrentTime
        {
            get
            {
				// ReferenceTime is read first because it may refresh LocalReferenceTime. For
				// example, a server time of 10:00 fetched at local 09:58 gives 10:07 when the
				// local time is 10:05.
				DateTime dt = ReferenceTime + (DateTime.Now - LocalReferenceTime);
				return dt;
            }
        }

        public static DateTime Now
        {
            get
            {
                return CurrentTime;
            }
        }
        public static DateTime CurrentDate
        {
            get
            {
                return CurrentTime.Date;
            }
        }

        public static DateTime Today
        {
            get
            {
                return CurrentDate;
            }
        }


        #endregion		
    }

}
