/*
 * Holds up to six IPrimaryDescription entries for user tables and exposes their primary
 * descriptions as bindable User1Description through User6Description properties. Setting a slot
 * through the indexer raises change notification for the matching description property, so bound
 * views refresh.
 */
using System;
using System.ComponentModel;
using Csla.Core;


namespace ValviVik.CribMaster.Data.Util
{
    /// <summary>
    /// Provides user table caching capability.
    /// </summary>
    [Serializable]
    public class UserTableDataCache : BindableBase, IUserTableDescription
    {
        #region Fields (1) 

        private IPrimaryDescription[] _cache;

        #endregion Fields 

        #region Constructors (1) 

        public UserTableDataCache()
        {
            // Six slots, indexes 0 to 5; any other index throws IndexOutOfRangeException from the
            // array in both the getter and the setter.
            _cache = new IPrimaryDescription[6];
        }


        #endregion Constructors 

        #region Properties (7) 

        public IPrimaryDescription this[int nIndex]
        {
            get
            {
                return _cache[nIndex];
            }
            set
            {
                _cache[nIndex] = value;
                // The index is zero-based but the property names are one-based: setting index 2
                // raises PropertyChanged for User3Description.
                OnPropertyChanged("User" + (nIndex + 1).ToString() + "Description");
            }
        }

        private string GetDescription(int nIndex)
        {
            IPrimaryDescription pd = null;
            if (_cache != null)
                pd = this[nIndex];
            // An empty slot yields an empty string instead of null, so bound text never sees null.
            if (pd != null)
                return pd.PrimaryDescription;
            else
                return string.Empty;
        }

        public string User1Description
        {
            get { return GetDescription(0); }
        }

        public string User2Description
        {
            get { return GetDescription(1); }
        }

        public string User3Description
        {
            get { return GetDescription(2); }
        }

        public string User4Description
        {
            get { return GetDescription(3); }
        }

        public string User5Description
        {
            get { return GetDescription(4); }
        }

        public string User6Description
        {
            get { return GetDescription(5); }
        }

        #endregion Properties 
    }
}
