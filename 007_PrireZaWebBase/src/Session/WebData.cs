using System.Xml;
using System;

namespace PrireZa.Web.Base.Session
{
    /// <summary>
    /// One configured session, application or cache entry that Flush keeps. The owning type comes
    /// from the parent XML element's name.
    /// </summary>
    [Serializable]
    public class WebData : IWebData
    {
        /// <summary>
        /// Constructor for the class
        /// </summary>
        /// <param name="node">The XML node containing the application data elements to read</param>
        public WebData(XmlNode node)
        {
            //Defaults
            mParent = SessionDataType.None;
            strDataName = string.Empty;
            mIsSticky = false;

            //Read the XML
            LoadConfig(node);
        }

        public WebData(string dataName, bool isSticky, SessionDataType sessionDataType)
        {
            mParent = sessionDataType;
            strDataName = dataName;
            mIsSticky = isSticky;
        }

        #region private members
        private const string NameAttributeName = "name";
        private const string IsStickyAttributeName = "isSticky";

        private string strDataName;
        private SessionDataType mParent;
        private bool mIsSticky;

        /// <summary>
        /// Populates the instance variables for this instance
        /// </summary>
        /// <param name="node">The XML node containing the data about the application object</param>
        private void LoadConfig(XmlNode node)
        {
            //Get the name
            XmlAttribute attr = node.Attributes[NameAttributeName];
            // A missing attribute keeps the default set in the constructor.
            if (attr != null)
            {
                strDataName = attr.Value;
            }

            //Get the isSticky value
            attr = node.Attributes[IsStickyAttributeName];
            if (attr != null)
            {
                // Accepts "true" or "false" in any case; any other text throws FormatException.
                mIsSticky = Convert.ToBoolean(attr.Value);
            }
            // This check is case-sensitive, so the parent element must match an enum name exactly
            // even though Parse ignores case.
            if (Array.IndexOf(Enum.GetNames(typeof(SessionDataType)),
                node.ParentNode.Name) == -1)
            {
                throw new ArgumentException("proper mParent node is required.", "node");
            }
            mParent = (SessionDataType)Enum.Parse(
                typeof(SessionDataType),
                node.ParentNode.Name,
                true);
        }
        #endregion


        #region IWebData Members

        public string Name
        {
            get { return strDataName; }
        }

        public SessionDataType GetDataType()
        {
            return mParent;
        }

        public bool IsSticky { get { return mIsSticky; } }

        #endregion
    }
}
