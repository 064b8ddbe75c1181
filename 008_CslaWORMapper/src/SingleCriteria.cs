/*
 * Serializable CSLA criteria carrying one value of type T; the object type given goes to the base.
 */
using System;

namespace Csla.WORMapper
{
    [Serializable()]
    public class SingleCriteria<T> : CriteriaBase
    {
        private T _value;

        public T Value
        {
            get { return _value; }
            set { _value = value; }
        }
        public SingleCriteria(System.Type type, T value) : base(type) 
        {
            _value = value;
        }
    }
}
