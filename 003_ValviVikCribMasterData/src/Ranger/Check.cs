/*
 * Represents one key/value pair held as a child object. Create builds it through the data portal,
 * sets both values and marks it as a child. The Get overloads, built from values or from an XML
 * node, also mark it old, so it counts as existing rather than new. The child insert, update and
 * delete hooks are empty, so these items carry no storage of their own.
 */
using System;
using ValviVik.CribMaster.Data.Util;
using Csla;
using Csla.Core;
using ValviVik.CribMaster.Util;
using System.Xml;
using Csla.Validation;

namespace ValviVik.CribMaster.Data.Ranger
{
    [Serializable]
    public class Check : TransactionableObject<Check>
    {
        private static PropertyInfo<string> KeyProperty = RegisterProperty(new PropertyInfo<string>("Key"));
        public string Key
        {
            get { return GetProperty<string>(KeyProperty); }
            set { SetProperty<string>(KeyProperty, value); }
        }

        private static PropertyInfo<string> ValueProperty = RegisterProperty(new PropertyInfo<string>("Value"));
        public string Value
        {
            get { return GetProperty<string>(ValueProperty); }
            set { SetProperty<string>(ValueProperty, value); }
        }
        
        /// <summary>
        /// Turning off IEditableObject support means data-binding begin and end edit calls do not
        /// take snapshots of this object.
        /// </summary>
        protected Check()
        { DisableIEditableObject = true; }
        
        public static Check Create(string key, string value)
        {
            Check chk = DataPortal.Create<Check>();
            chk.Key = key;
            chk.Value = value;
            chk.MarkAsChild();
            return chk;
        }

        public static Check Get(string key, string value)
        {
            Check chk = Create(key, value);
            // Marking the pair old after Create means IsNew is false for pairs built from saved
            // values.
            chk.MarkOld();
            return chk;
        }

        /////FACTORY///////
        protected void Child_Update()
        { }
        protected void Child_Insert()
        { }
        protected void Child_DeleteSelf()
        { }

        public static Check Get(WxXmlDocument xDoc, XmlNode checkNode)
        {
            string key = xDoc.GetStringFromNode(checkNode, "Key");
            string value = xDoc.GetStringFromNode(checkNode, "Value");
            Check chk = Create(key, value);
            chk.MarkOld();
            return chk;
        }

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
        }
    }
}
