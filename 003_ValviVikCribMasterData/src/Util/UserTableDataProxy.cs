/*
 * Reads and writes the six user fields of any object through reflection, by building property
 * names User1 to User6, optionally preceded by a prefix. The named properties, the indexer and
 * UserValuePrefix all route through GetUserFieldName. A data source therefore only needs
 * properties that follow that naming scheme. The virtual get and set methods let a subclass
 * replace the reflection access.
 */
using Csla.Core;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data.Util
{
    /// <summary>
    /// represents user file data.
    /// </summary>
    /// <remarks>
    /// Can use the ReflectHelper to get our property values, since we have a well-known property naming scheme.
    /// </remarks>
    public class UserTableDataProxy : IUserFieldData, IUserValuePrefix
    {
        #region Fields (2) 

        private object _dataSource;

        private string _prefix;
        #endregion Fields 

        #region Constructors (1) 

        public UserTableDataProxy(object dataSource)
        {
            _dataSource = dataSource;
            // With an empty prefix, GetUserFieldName produces the plain User names.
            _prefix = string.Empty;
        }
        #endregion Constructors 

        #region Properties 

        public virtual object DataSource
        {
            get { return _dataSource; }
            set { _dataSource = value; }
        }

        public string Prefix
        {
            get { return _prefix; }
            set { _prefix = value; }
        }

        /// <summary>
        /// Any integer is accepted here; index 9 builds the name User10, which the data source
        /// would then have to provide.
        /// </summary>
        public string this[int nIndex]
        {
            get { return GetUserFieldValue(nIndex); }
            set { SetUserFieldValue(nIndex, value); }
        }

        public string User1
        {
            get { return GetUserFieldValue(0); }
            set { SetUserFieldValue(0, value); }
        }

        public string User2
        {
            get { return GetUserFieldValue(1); }
            set { SetUserFieldValue(1, value); }
        }

        public string User3
        {
            get { return GetUserFieldValue(2); }
            set { SetUserFieldValue(2, value); }
        }

        public string User4
        {
            get { return GetUserFieldValue(3); }
            set { SetUserFieldValue(3, value); }
        }

        public string User5
        {
            get { return GetUserFieldValue(4); }
            set { SetUserFieldValue(4, value); }
        }

        public string User6
        {
            get { return GetUserFieldValue(5); }
            set { SetUserFieldValue(5, value); }
        }

        #region IUserValuePrefix Members

        public string UserValuePrefix
        {
            get { return this.Prefix; }
        }

        #endregion

        #endregion Properties 

        #region Methods (3) 

        public string GetUserFieldName(int nIndex)
        {
            // Converts the zero-based index to a one-based name. Index 0 with prefix Bin gives
            // BinUser1; with a null or empty prefix it gives User1.
            string name = "User" + (nIndex + 1).ToString();
            if (!string.IsNullOrEmpty(_prefix))
                return _prefix + name;
            else
                return name;
        }
        public virtual string GetUserFieldValue(int nIndex)
        {
            // The explicit cast requires the property value to be a string or null.
            return (string) ReflectHelper.GetPropertyValue(_dataSource, GetUserFieldName(nIndex));
        }

        public virtual void SetUserFieldValue(int nIndex, string newValue)
        {
            ReflectHelper.SetPropertyValue(_dataSource, GetUserFieldName(nIndex), newValue);
        }

        #endregion Methods 

    }
    
}
