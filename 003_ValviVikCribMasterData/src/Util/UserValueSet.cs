/*
 * Holds six user field strings in memory as a data proxy with no backing source; values are read
 * and written by zero-based index 0 to 5, and DataSource returns the object itself while setting
 * it is refused.
 */
using System;

namespace ValviVik.CribMaster.Data.Util
{
    public class UserValueSet : UserTableDataProxy
    {
        public UserValueSet() :
            base(null)
        {
            _User = new String[6];
        }

        public override string GetUserFieldValue(int nIndex)
        {
                return _User[nIndex];
        }

        public override void SetUserFieldValue(int nIndex, String newValue)
        {
                _User[nIndex] = newValue;
        }

        public override object DataSource
        {
            get
            {
                return this;
            }
            set
            {
                throw new System.NotSupportedException();
            }
        }

        private String[] _User;
     }
}
