/*
 * Base class for serializable view models that wrap one model object of reference type T, which
 * can also be reached untyped through IViewModel.
 */
namespace PrireZa.Web.Base
{
    using System;

    public interface IViewModel
    {
        object ModelObject { get; set; }
    }

    [Serializable]
    public abstract class ViewModelBase<T> :  IViewModel where T : class
    {
        private T _model = null;

        public T ModelObject
        {
            get
            {
                return _model;
            }
            set
            {
                _model = value;
            }
        }

        object IViewModel.ModelObject
        {
            get { return this.ModelObject; }
            // The cast to T throws InvalidCastException for a value of another type; null passes
            // through.
            set { this.ModelObject = (T)value; }
        }

    }
}
