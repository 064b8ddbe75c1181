using System;
using System.Reflection;

namespace Csla.WORMapper.Util
{
    /// <summary>
    /// Sets the name of the static method to call in order to
    /// reset the database for a class.  If an attribute is placed
    /// at the Assembly-level is will reset the static variables for all
    /// classes that implement the IDatabaseResetInterface unless the same
    /// attribute exists at the class level.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class)]
    public class DatabaseResetAttribute : Attribute
    {
        #region Instance Variables

        /// <summary>
        /// The shorter constructors fill these with empty strings, not null. Null appears only if a
        /// caller passes it.
        /// </summary>
        private String _resetMethodName;
        private String _databaseKey;
		/// <summary>
		/// Every constructor except the int overload sets this from its argument or to None.
		/// </summary>
		private ResetPriority _priority;
		private int _customPriority;
        #endregion

        #region Constructors

		/// <summary>
		/// Default constructor.
		/// Reset Method Name is empty string
		/// Database Key is empty string
		/// Priority is None
		/// </summary>
        public DatabaseResetAttribute() 
			: this(String.Empty)
        {
        }
		
        /// <summary>
        /// Reset Method Name is specified as an argument, 
        /// Database Key is empty string
        /// Priority is None
        /// </summary>
        public DatabaseResetAttribute(String resetMethodName)
			: this(resetMethodName, String.Empty, ResetPriority.None)
        {
        }
		
		/// <summary>
		/// Constructor with a specific reset method name
		/// and a database key name which is the string
		/// key name which corresponds to a database
		/// connection string in the .config file
		/// Priority is None
		/// </summary>
        public DatabaseResetAttribute(String resetMethodName, String databaseKey) 
			: this(resetMethodName, databaseKey, ResetPriority.None)
        {
        }
		
		/// <summary>
		/// Constructor with a specific reset method name,
		/// database key name which is the string
		/// keyname which corresponds to a database connection
		/// string in the .config file, and a ResetPriority
		/// </summary>
		public DatabaseResetAttribute(String resetMethodName, String databaseKey, ResetPriority priority)
		{
			// CustomPriority stays 0 here. It is compared only when both sides are Custom, so it
			// has no effect for these buckets.
			_resetMethodName = resetMethodName;
			_databaseKey = databaseKey;
			_priority = priority;
			_customPriority = 0;
		}

		/// <summary>
		/// Constructor with a specific reset method name,
		/// database key name which is the string
		/// keyname which corresponds to a database connection
		/// string in the .config file, and a ResetPriority
		/// </summary>
		public DatabaseResetAttribute(String resetMethodName, String databaseKey, int customPriority)
		{
			// An int argument, even a literal 0, binds to this overload because the identity
			// conversion beats the enum conversion. That makes the priority Custom; only a
			// ResetPriority-typed argument picks the other overload.
			_resetMethodName = resetMethodName;
			_databaseKey = databaseKey;
			_priority = ResetPriority.Custom;
			_customPriority = customPriority;
		}
        #endregion

        #region Methods

		/// <summary>
		/// The priority bucket that a Reset method belongs to.
		/// </summary>
		public ResetPriority Priority
		{
			get
			{
				return _priority;
			}
		}

        /// <summary>
        /// The custom priority which is only valid when the Priority is set to Custom
        /// </summary>
        public Int32 CustomPriority
		{
			// Meaningful only when Priority is Custom. Otherwise it is 0 and
			// DatabaseResetClass.CompareTo ignores it.
			get
			{
				return _customPriority;
			}
		}
		
		/// <summary>
		/// The key to use for a specific object implementing DatabaseResetInterface
		/// </summary>
        public String DatabaseKey
        {
            get
            {
                return _databaseKey;
            }
        }
		
		/// <summary>
		/// The name of the reset method to be executed
		/// for a class implementing the IDatabaseResetInterface
		/// </summary>
        public String ResetMethodName
        {
            get
            {
                return _resetMethodName;
            }
        }

        #endregion
    }
}
