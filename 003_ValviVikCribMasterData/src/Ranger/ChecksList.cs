/*
 * Holds the Check pairs of a selection and offers helpers to add, remove and look them up by key
 * and value together. AddAll accepts any objects that expose Key and Value properties, reads them
 * by reflection, and skips pairs already in the list, so it adds no duplicates. The plain Add does
 * no such check. Get loads pairs from the Check elements under an XML node.
 */
using System;
using System.Collections.Generic;
using ValviVik.CribMaster.Data.Util;
using System.Xml;
using System.Collections;
using Csla;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data.Ranger
{
    [Serializable]
    public class ChecksList : BusinessListBase<ChecksList, Check>
    {
        public ChecksList()
        { }


        public void Add(string key, string value)
        {
            Add(Check.Create(key, value));
        }
        public void AddAll(IList list)
        {
            string key, value;
            foreach (var k in list)
            {
                ExtractKeyAndValue(k, out key, out value);
                if (!CheckInList(key, value))
                    Add(key, value);
            }
        }
        /// <summary>
        /// Both values go through ToString, so a null property value makes this throw.
        /// </summary>
        public static void ExtractKeyAndValue(object kv, out string key, out string value)
        {
            key = (ReflectHelper.GetPropertyValue(kv, "Key")).ToString();
            value = (ReflectHelper.GetPropertyValue(kv, "Value")).ToString();
        }
        public void Get(WxXmlDocument xDoc, XmlNode checksNode)
        {
            if (checksNode != null)
            {
                foreach (XmlNode n in checksNode.SelectNodes("Checks//Check"))
                {
                    Add(Check.Get(xDoc, n));
                }
            }
        }

        public void Remove(string key, string value)
        {
            // Walks backwards so that removing an item does not shift the indexes still to be
            // visited. Every matching pair is removed, not just the first.
            for (int i = Count - 1; i > -1; i--)
            {
                if (this[i].Key == key
                    && this[i].Value == value)
                    Remove(this[i]);
            }
        }
        public bool CheckInList(Check ck)
        {
            foreach (var k in this)
            {
                if (k.Key == ck.Key && k.Value == ck.Value)
                    return true;
            }
            return false;
        }
        public bool CheckInList(string key, string value)
        {
            foreach (var k in this)
            {
                if (k.Key == key && k.Value == value)
                    return true;
            }
            return false;
        }
    }
}
