/*
 * Collects ChosenReport items built from the ReportChosen child elements of an XML node. Elements
 * without children are skipped, and a null node adds nothing. Create goes through the data portal,
 * whose create step runs locally and does nothing.
 */
using System;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;

using Csla;

using System.Xml;

namespace ValviVik.CribMaster.Data.Ranger
{
    [Serializable]
    public class ChosenReportsList : Csla.BusinessListBase<ChosenReportsList, ChosenReport>
    {
        public ChosenReportsList()
        { }
        public static ChosenReportsList Create()
        {
            return DataPortal.Create<ChosenReportsList>();
        }
        [RunLocal]
        protected override void DataPortal_Create()
        {
        }
        /////Action Methods/////
        public void LoadFromXML(WxXmlDocument xDoc, XmlNode reportsChosen)
        {
            if (reportsChosen != null)
            {
                foreach (XmlNode n in reportsChosen.SelectNodes("ReportChosen"))
                {
                    if (n.HasChildNodes)
                        this.Add(ChosenReport.Get(xDoc, n));
                }
            }
        }
    }
}
