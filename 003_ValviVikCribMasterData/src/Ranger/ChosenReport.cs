/*
 * Represents one chosen report as a child object that pairs a report file name with a display
 * name. Create builds it directly and marks it as a child. The Get overloads, built from values,
 * an ActionItem or an XML node, also mark it old. The child persistence hooks are empty, and the
 * only validation rule requires a file name.
 */
using System;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;
using Csla;
using Csla.Validation;
using System.Xml;

namespace ValviVik.CribMaster.Data.Ranger
{
    [Serializable]
    public class ChosenReport : TransactionableObject<ChosenReport>
    {
        //fields
        private static PropertyInfo<string> RptFileNameProperty = RegisterProperty(new PropertyInfo<string>("ReportFilename"));
        public string ReportFilename
        {
            get { return GetProperty<string>(RptFileNameProperty); }
            set { SetProperty<string>(RptFileNameProperty, value); }
        }
        private static PropertyInfo<string> RptFriendlyNameProperty = RegisterProperty(new PropertyInfo<string>("ReportFriendlyName"));
        public string ReportFriendlyName
        {
            get { return GetProperty<string>(RptFriendlyNameProperty); }
            set { SetProperty<string>(RptFriendlyNameProperty, value); }
        }
        //constructor
        protected ChosenReport()
        { DisableIEditableObject = true; }
        //factory

        public static ChosenReport Create(string rptFileName, string rptFriendlyName)
        {
            // The object is constructed directly instead of through the data portal, so no create
            // hook runs before the properties are set.
            var cr = new ChosenReport();
            cr.ReportFriendlyName = rptFriendlyName;
            cr.ReportFilename = rptFileName;
            cr.MarkAsChild();
            return cr;
        }
        public static ChosenReport Get(string rptFileName, string rptFriendlyName)
        {
            ChosenReport cr = Create(rptFileName, rptFriendlyName);
            cr.MarkOld();
            return cr;
        }
        public static ChosenReport Get(ActionItem ai)
        {
            // S2 becomes the file name and S1 the friendly name, matching the parameter order of
            // Create.
            ChosenReport cr = Create(ai.S2, ai.S1);
            cr.MarkOld();
            return cr;
        }

        /////FACTORY///////
        protected void Child_Update()
        { }
        protected void Child_Insert()
        { }
        protected void Child_DeleteSelf()
        { }

        public static ChosenReport Get(WxXmlDocument xDoc, XmlNode reportChosen)
        {
            // The Rpt element holds the file name and the Name element holds the friendly name.
            string rptName = xDoc.GetStringFromNode(reportChosen, "Rpt");
            string friendlyName = xDoc.GetStringFromNode(reportChosen, "Name");
            ChosenReport cr = Create(rptName, friendlyName);
            cr.MarkOld();
            return cr;
        }

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // A null or empty ReportFilename makes the object invalid; ReportFriendlyName has no
            // rule.
            ValidationRules.AddRule(Csla.Validation.CommonRules.StringRequired, RptFileNameProperty);
        }

        protected override void UndoChangesComplete()
        {
            base.UndoChangesComplete();
        }

    }
}
