using System;

namespace Csla.WORMapper.Util
{
    /// <summary>
    /// Wraps necessary information to establish database
    /// reset priority between a System.Type which should
    /// have a static Reset method and a DatabaseResetAttribute
    /// which provides metadata about the Reset method.
    /// </summary>
    public class DatabaseResetClass : IComparable
    {
        #region Instance Variables

		private Type _type;
        private DatabaseResetAttribute _attribute;

		#endregion

        #region Constructors

        /// <summary>
        /// Constrcutor accepting dynamic type and attribute
        /// metadata about the type's reset priority capabilities.
        /// </summary>
        public DatabaseResetClass(Type type, DatabaseResetAttribute attribute)
		{
			_type = type;
			_attribute = attribute;
        }
        #endregion

        #region Methods

        #region IComporable Implementation

        /// <summary>
        /// IComparable Implementation.  When the object is being sorted in a 
        /// collection the reset priority takes precedence.  If equal, then alphabetical 
        /// by Reset method name.
        /// </summary>
        public int CompareTo(object otherObject)
        {
            // Both sides must be DatabaseResetClass with a non-null attribute; otherwise the cast
            // or the member access throws.
            DatabaseResetClass otherResetClass = (DatabaseResetClass)otherObject;
            // Buckets sort descending, so the larger underlying Priority value comes first. For
            // example, value 2 sorts before value 1.
            if ((int)this._attribute.Priority > (int)otherResetClass._attribute.Priority)
                return -1;
            else if ((int)this._attribute.Priority < (int)otherResetClass._attribute.Priority)
                return 1;
            else
            {
                // Inside the Custom bucket the direction flips: a lower CustomPriority comes
                // first, so 1 sorts before 5.
                if (this._attribute.Priority == ResetPriority.Custom &&
                    otherResetClass._attribute.Priority == ResetPriority.Custom &&
                    this._attribute.CustomPriority != otherResetClass._attribute.CustomPriority)
                {
                    if (this._attribute.CustomPriority < otherResetClass._attribute.CustomPriority)
                        return -1;
                    else if (this._attribute.CustomPriority > otherResetClass._attribute.CustomPriority)
                        return 1;
                }
                // The last tie-break is the method name, ignoring case, so "Reset" and "RESET"
                // compare equal. A null name sorts before any string. List.Sort is unstable, so
                // items that compare equal keep no set order.
                return String.Compare(this.Attribute.ResetMethodName, otherResetClass.Attribute.ResetMethodName, StringComparison.OrdinalIgnoreCase);
            }
        }

        #endregion
		
        /// <summary>
        /// The dynamic Type known to implement the IDatabaseReseInterface.
        /// </summary>
        public Type ResetClassType
		{
			get
			{
				return _type;
			}
		}

        /// <summary>
        /// The DatabaseResetAttribute containing the ResetMethodName and DatabaseKey
        /// pertaining to the ResetClassType
        /// </summary>
        public DatabaseResetAttribute Attribute
		{
			get
			{
				return _attribute;
			}
		}

		#endregion
	}
}
