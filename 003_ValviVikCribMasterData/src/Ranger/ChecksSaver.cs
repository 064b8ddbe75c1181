using System;
using ValviVik.CribMaster.Data.Util;
using Csla;
using ValviVik.CribMaster.Util;
using System.Xml;

namespace ValviVik.CribMaster.Data.Ranger
{
    /// <summary>
    /// A named set of checks saved by the user (a CheckSaver element: SelectionName and its Checks).
    /// It is kept in memory only, and its child data methods do nothing.
    /// </summary>
    [Serializable]
    public class ChecksSaver : TransactionableObject<ChecksSaver>
    {
        private static PropertyInfo<string> SelectionNameProperty = RegisterProperty(new PropertyInfo<string>("SelectionName"));
        public string SelectionName
        {
            get { return GetProperty<string>(SelectionNameProperty); }
            set { SetProperty<string>(SelectionNameProperty, value); }
        }

        private static PropertyInfo<ChecksList> ChecksProperty = RegisterProperty(new PropertyInfo<ChecksList>("Checks"));
        public ChecksList Checks
        {
            get
            {
                if (!FieldManager.FieldExists(ChecksProperty))
                    LoadProperty<ChecksList>(ChecksProperty, new ChecksList());
                return GetProperty<ChecksList>(ChecksProperty);
            }
        }

        protected ChecksSaver()
        { DisableIEditableObject = true; }

        public static ChecksSaver Create(string selectionName)
        {
            ChecksSaver cs = new ChecksSaver();
            cs.SelectionName = selectionName;
            cs.MarkAsChild();
            return cs;
        }

        /////FACTORY///////
        protected void Child_Update()
        { }
        protected void Child_Insert()
        { }
        protected void Child_DeleteSelf()
        { }

        public static ChecksSaver Get(WxXmlDocument xDoc, XmlNode checkSaver)
        {
            ChecksSaver cs = Create(xDoc.GetStringFromNode(checkSaver, "SelectionName"));
            // The checks are the Check elements under the Checks children of the node.
            cs.Checks.Get(xDoc, checkSaver);
            cs.MarkOld();
            return cs;
        }
    }
}
