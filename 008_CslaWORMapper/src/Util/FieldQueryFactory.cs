using System;

namespace Csla.WORMapper.Util
{
    /// <summary>
    /// Base class for dynamically created FieldQuery objects
    /// </summary>
    [Serializable]
    public class FieldQueryFactory<F, T>
        where F : FieldQueryFactory<F, T>
        where T : FieldSet<T>
    {
        /// <summary>
        /// Raw table text, which may include joins, stored as passed in. There is no check, so null
        /// or empty text is kept as is and can be replaced at any time.
        /// </summary>
        private string _tableSpecification;

        /// <summary>
        /// Initializes a new instance of the <see cref="FieldQueryFactory{F, T}"/> class 
        /// </summary>
        public FieldQueryFactory(string tableSpecification)
        {
            _tableSpecification = tableSpecification;
        }

        /// <summary>
        /// The data table names joined with leftjoins, for example:
        /// "member left join evedency on memb_id=evdc_memb_id"
        /// </summary>
        public string TableSpecification
        {
            get { return _tableSpecification; }
            set { _tableSpecification = value; }
        }
    }
}
