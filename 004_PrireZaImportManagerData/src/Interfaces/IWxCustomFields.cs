/*
 * Exposes named custom-field values of an IWxCustomFields object as bindable items. A CustomField
 * keeps only its key and the owning object, and reading or writing Value goes straight through the
 * owner's string indexer, so every read fetches the owner's current value. CustomFieldList is a
 * BindingList of these items for data binding.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Reflection;
using System.Resources;
using Wilson.ORMapper;
using ValviVik.CribMaster;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Localization;
using PrireZa.ImportManager.Data;

namespace PrireZa.ImportManager.Data.Interfaces
{
    [Serializable]
    public class CustomField
    {
        private string _key;
        private string _value;
        IWxCustomFields _ifc;
        public string Name
        {
            get { return _key; }
        }

        public string Value
        {
            get { return _ifc[_key]; }
            set 
            {
                Type custType = _ifc.GetType();
                PropertyInfo[] propinfo = custType.GetProperties();
                PropertyInfo t = _ifc.GetType().GetProperty(_key);
 
                _ifc[_key] = value; 
            }
        }

        public CustomField(string key, IWxCustomFields ifc)
        {
            _key = key;
            _ifc = ifc;
        }
    }

    [Serializable]
    public class CustomFieldList : BindingList<CustomField>
    {
        

        public CustomFieldList()
            : base()
        { 
        }
    }
}
