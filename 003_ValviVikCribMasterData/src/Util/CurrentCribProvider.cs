using System;
using System.Collections.Generic;
using System.Linq;
using ValviVik.CribMaster.Data.Util;
using Csla;

namespace ValviVik.CribMaster.Data.Util
{
    /// <summary>
    /// This defines the contract for providing the UI state with information
    /// about the active Crib
    /// </summary>
    /// <remarks>  
    /// Used by cascading objects that are updatable in nature that need to know
    /// which crib is active.  
    /// 
    /// CurrentCrib is a simple pseudo ESB that allows for changes to the CurrentCrib
    /// to notify cascading objects to help keep data in sync.
    /// </remarks>
    internal class CurrentCribProvider: ICurrentCribProvider
    {
        private EventHandler _dataChanged;

        #region ICurrentCribProvider Members
        /// <summary>
        /// The add and remove accessors swap the handler list with a compare-exchange loop, so
        /// concurrent subscribers do not lose each other's registrations without taking a lock.
        /// </summary>
        public event EventHandler CribChanged
        {
            add
            {
                EventHandler _eventHandler = _dataChanged;
                EventHandler _orig;
                EventHandler _combined;
                do
                {
                    _orig = _eventHandler;
                    _combined = (EventHandler)Delegate.Combine(_orig, value);
                    // If another thread changed the field since it was read, the returned value
                    // differs from the snapshot and the loop retries against the newer list.
                    _eventHandler = System.Threading.Interlocked.CompareExchange(ref _dataChanged, _combined, _orig);
                } while (_eventHandler != _orig);
            }
            remove
            {
                EventHandler _eventHandler = _dataChanged;
                EventHandler _orig;
                EventHandler _combined;
                do
                {
                    _orig = _eventHandler;
                    // Removing a handler that was never added leaves the list unchanged, and the
                    // exchange still succeeds.
                    _combined = (EventHandler)Delegate.Remove(_orig, value);
                    _eventHandler = System.Threading.Interlocked.CompareExchange(ref _dataChanged, _combined, _orig);
                } while (_eventHandler != _orig);
            }
        }

        public int CurrentCrib
        {
            get
            {
                // With no crib stored in the client context, crib 1 is reported as the active
                // crib.
                if (ApplicationContext.ClientContext.Contains("CRIB"))
                    return (int)ApplicationContext.ClientContext["CRIB"];
                else
                    return 1;
            }
            set
            {
                // Subscribers are notified only when the value actually changes. Setting the same
                // crib again raises nothing.
                if (!value.Equals(ApplicationContext.ClientContext["CRIB"]))
                {
                    ApplicationContext.ClientContext["CRIB"] = value;

                    if (_dataChanged != null)
                    {
                        // The sender is always null, so handlers must read CurrentCrib themselves
                        // rather than inspect the sender.
                        _dataChanged(null, EventArgs.Empty);
                    }
                }
            }
        }

        #endregion
    }
}
