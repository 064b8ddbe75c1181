/*
 * Business objects for user rows in the "WH" database. Each one exposes a managed Id property and
 * reports whether the record is active from its UserInactive value. The generic UserTable<T, S>
 * holds the shared code. User1 to User6 each bind it to themselves and to the crib-side class of
 * the same name.
 */
using System;
using System.Data;
using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;
using Wilson.ORMapper;

namespace ValviVik.CribMaster.Data.DW
{
	/// <summary>
	/// UserTable generated UserTable class.
	/// </summary>

	[Serializable]
	[DatabaseKey("WH")]
	public class UserTable<T, S> : WHRetrieveBase<T, S>, IActiveRecord
        where T : UserTable<T, S>
        where S : RetrieveBase<S>
	{

        [DisplayColumn("ID", 1)] 
		public string Id
		{
		    get { return GetProperty(IdProperty); }
		    set { SetProperty(IdProperty, value); }
		}

        #region Business Rule Generated Methods
        bool IActiveRecord.IsActiveRecord
        {
            get
            {
                // Reads the UserInactive member through the IObjectHelper indexer. A missing or
                // non-bool value becomes null.
                bool? value = ((IObjectHelper)this)["UserInactive"] as bool?;
                // Only an explicit true is inactive. For example, null gives true and true gives
                // false.
                return ! value.HasValue || ! value.Value;
            }
        }
        #endregion

        private static PropertyInfo<string> IdProperty = RegisterProperty<string>(new PropertyInfo<string>("Id"));
    }

    /// <summary>
    /// Closes the generic with this class as T and the crib-side User1 as S. User2 to User6 follow
    /// the same pattern.
    /// </summary>
    [Serializable]
    public class User1 : UserTable<User1, ValviVik.CribMaster.Data.User1>
    {
    }

    [Serializable]
    public class User2 : UserTable<User2, ValviVik.CribMaster.Data.User2>
    {
    }
    [Serializable]
    public class User3 : UserTable<User3, ValviVik.CribMaster.Data.User3>
    {
    }
    [Serializable]
    public class User4 : UserTable<User4, ValviVik.CribMaster.Data.User4>
    {
    }
    [Serializable]
    public class User5 : UserTable<User5, ValviVik.CribMaster.Data.User5>
    {
    }
    [Serializable]
    public class User6 : UserTable<User6, ValviVik.CribMaster.Data.User6>
    {
    }
}
