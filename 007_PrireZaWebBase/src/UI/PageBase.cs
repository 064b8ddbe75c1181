/*
 * Event argument types for asking handlers for data. Most types use a protected Handled setter and
 * turn it on inside the value's setter. The code that raises the event can therefore tell "no
 * handler answered" apart from "a handler answered with null, false or empty".
 */
using System;
using System.ComponentModel.Design;
using System.Web;
using System.Web.WebPages;
using PrireZa.Web.Base.UI.Utilities;
using DevExpress.Web.Mvc;

namespace PrireZa.Web.Base.UI
{
    public class DoProcessingEventArgs : EventArgs
    {
        private object _dataSource;
        private bool _handled;

        public DoProcessingEventArgs(object dataSource)
        {
            _dataSource = dataSource;
            Handled = false;
        }

        #region Properties

        /// <summary>
        /// Unlike the other types here, Handled has a public setter and DataSource is read-only, so
        /// a handler marks the work done itself.
        /// </summary>
        public bool Handled { get => _handled; set => _handled = value; }

        public object DataSource
        {
            get
            {
                return _dataSource;
            }
        }

        #endregion
    }

    public class GetDataEventArgs : EventArgs
    {
        private object _dataSource;
        private bool _handled;

        public GetDataEventArgs()
        {
            _dataSource = null;
            Handled = false;
        }

        #region Properties

        public bool Handled { get => _handled; protected set => _handled = value; }

        public object DataSource
        {
            get
            {
                return _dataSource;
            }
            set
            {
                _dataSource = value;
                // Assigning null still sets Handled, meaning a handler answered with no data.
                Handled = true;
            }
        }

        #endregion
    }

    public class GetResultEventArgs : EventArgs
    {
        private bool _result;
        private bool _handled;

        public GetResultEventArgs()
        {
            // Handled is left at bool's default of false.
            _result = false;
        }

        #region Properties

        public bool Handled { get => _handled; protected set => _handled = value; }

        public bool Result
        {
            get
            {
                return _result;
            }
            set
            {
                _result = value;
                // Setting Result to false still marks the event handled. This separates an
                // explicit false from the default.
                Handled = true;
            }
        }

        #endregion
    }

    /// <summary>
    /// Carries an object to handlers one way; there is no Handled flag or reply.
    /// </summary>
    public class ObjectEventArgs<T> : EventArgs
    {
        private T _object;

        public ObjectEventArgs(T obj)
        {
            _object = obj;
        }

        #region Properties

        public T EventObject
        {
            get
            {
                return _object;
            }
        }

        #endregion
    }

    public class GetObjectEventArgs<T> : EventArgs
    {
        private T _object;
        private bool _handled;

        public GetObjectEventArgs()
        {
            _object = default(T);
            Handled = false;
        }

        #region Properties

        public bool Handled { get => _handled; protected set => _handled = value; }

        public T RequestedObject
        {
            get
            {
                return _object;
            }
            set
            {
                _object = value;
                Handled = true;
            }
        }

        #endregion
    }

    public class GetObjectEventArgs<T, A> : EventArgs
    {
        private T _object;
        private bool _handled;
        private A _parameter;

        public GetObjectEventArgs(A parm)
        {
            // The parameter is input for the handler. Its protected setter keeps handlers from
            // replacing it.
            Parameter = parm;
            _object = default(T);
            Handled = false;
        }

        #region Properties

        public bool Handled { get => _handled; protected set => _handled = value; }

        public A Parameter { get => _parameter; protected set => _parameter = value; }

        public T RequestedObject
        {
            get
            {
                return _object;
            }
            set
            {
                _object = value;
                Handled = true;
            }
        }

        #endregion
    }

    public class GetDataFilterEventArgs : EventArgs
    {
        private string _filter;
        private bool _handled;

        public GetDataFilterEventArgs()
        {
            // The default filter is an empty string, not null.
            _filter = string.Empty;
            Handled = false;
        }

        #region Properties

        public bool Handled { get => _handled; protected set => _handled = value; }

        public string Filter
        {
            get
            {
                return _filter;
            }
            set
            {
                _filter = value;
                // Even an empty filter marks the event handled.
                Handled = true;
            }
        }

        #endregion
    }
}
