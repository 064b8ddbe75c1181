using System;
using Csla.Core;

namespace Csla.WORMapper.Util
{
    /// <summary>
    /// Event dispatching framework for save error notifications.
    /// <remarks>
    /// The proxy (this class) is meant to be a container, holding the SaveErrorHandler
    /// delegate and some utility methods.  The event as such is dispatched from the 
    /// BusinessBase.Save() method.
    /// </remarks>
    /// </summary>
    public class SaveErrorEventProxy
    {
        #region Event Arguments

        /// <summary>
        /// EventArgs subclass for save error notifications.
        /// </summary>
        public class SaveErrorEventArgs : EventArgs
        {
            #region Private Fields

            /// <summary>
            /// Listeners write this to choose the outcome; it is the only member they can change.
            /// </summary>
            private Action _exceptionAction;
            private BusinessBase _target;
            private Exception _e;

            #endregion

            #region Accessors

            public Action ExceptionAction
            {
                get { return _exceptionAction; }
                set { _exceptionAction = value; }
            }

            public BusinessBase Target
            {
                get { return _target; }
                private set { _target = value; }
            }

            public Exception SaveException
            {
                get { return _e; }
                private set { _e = value; }
            }

            #endregion

            #region Constructor(s)

            public SaveErrorEventArgs(BusinessBase target, Exception e)
            {
                Target = target;
                // Starts as ThrowException, so a listener that leaves it alone keeps that choice.
                ExceptionAction = Action.ThrowException;
                SaveException = e;
            }

            #endregion
        }

        #endregion

        #region Enums

        /// <summary>
        /// Action options.
        /// </summary>
        public enum Action
        {
            /// <summary>
            /// Throw the exception (default)
            /// </summary>
            ThrowException,
            /// <summary>
            /// Reload the object from the database.
            /// </summary>
            Reload,
            /// <summary>
            /// Ignore
            /// </summary>
            Ignore
        }

        #endregion

        #region Event Delegates

        /// <summary>
        /// Delegate for the save error event dispatching.
        /// </summary>
        public delegate void SaveErrorHandler(object sender, SaveErrorEventArgs e);

        #endregion

        #region Event Declarations

        /// <summary>
        /// Null while no handler is attached. It changes only through the compare-exchange loops in
        /// the event accessors.
        /// </summary>
        private static SaveErrorHandler SaveErrorDel;

        /// <summary>
        /// Event for save error notification.
        /// </summary>
        public static event SaveErrorHandler SaveErrorResult
        {
            add
            {
                SaveErrorHandler _selected = SaveErrorDel;
                SaveErrorHandler _comparand;

                do
                {
                    _comparand = _selected;
                    SaveErrorHandler _new = (SaveErrorHandler)Delegate.Combine(_comparand, value);
                    // Lock-free add: combine with the current snapshot, then store only if the
                    // field still holds that snapshot. If another thread changed it meanwhile,
                    // CompareExchange returns the newer list and the loop retries, so no
                    // concurrent add is lost.
                    _selected = System.Threading.Interlocked.CompareExchange<SaveErrorHandler>(ref SaveErrorDel, _new, _comparand);
                } while (_selected != _comparand);
            }

            remove
            {
                SaveErrorHandler _selected = SaveErrorDel;
                SaveErrorHandler _comparand;

                do
                {
                    _comparand = _selected;
                    // Same retry loop as add. Removing a handler that was never added leaves the
                    // list unchanged, and removing the last one stores null, which makes HasEvents
                    // false.
                    SaveErrorHandler _new = (SaveErrorHandler)Delegate.Remove(_comparand, value);
                    _selected = System.Threading.Interlocked.CompareExchange<SaveErrorHandler>(ref SaveErrorDel, _new, _comparand);
                } while (_selected != _comparand);
            }
        }

        #endregion

        #region Accessors/Utility methods

        /// <summary>
        /// Gets whether any events are registered with this proxy.
        /// </summary>
        public static bool HasEvents
        {
            get { return SaveErrorDel != null; }
        }

        /// <summary>
        /// Allow explicitly firing the event, helpful if no HasEvents method exists.
        /// </summary>
        /// <param name="sender">Object or class raising the event.</param>
        /// <param name="e">EventArgs derivative instance.</param>
        public static void Invoke(object sender, SaveErrorEventArgs e)
        {
            // Nothing is raised when no handler is attached. All handlers share one args instance,
            // so the last handler to set ExceptionAction decides the value.
            if (SaveErrorDel != null)
                SaveErrorDel(sender, e);
        }

        #endregion
    }
}
