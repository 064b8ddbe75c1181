/*
 * Collects ChecksSaver items loaded from the CheckSaver child elements of an XML node, skipping
 * elements that have no children, and finds an item by its SelectionName.
 */
using System;
using System.Linq;

using Csla;
using Csla.Validation;
using Csla.Data;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;
using System.Xml;

namespace ValviVik.CribMaster.Data.Ranger
{
    [Serializable()]
    public class ChecksSaverList : BusinessListBase<ChecksSaverList, ChecksSaver>
    {
        public ChecksSaverList()
        {
        }
        public void LoadFromXML(WxXmlDocument xDoc, XmlNode checkSavers)
        {
            // A null node leaves the list unchanged.
            if (checkSavers != null)
            {
                foreach (XmlNode n in checkSavers.SelectNodes("CheckSaver"))
                {
                    if (n.HasChildNodes)
                    {
                        //check to ensure that the check saver list contains checks before adding it
                        Add(ChecksSaver.Get(xDoc, n));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first item whose SelectionName equals name exactly, or null when none
        /// matches.
        /// </summary>
        public ChecksSaver FindCheckSaver(string name)
        {
            return this.FirstOrDefault(x => x.SelectionName == name);
        }
    }
}
