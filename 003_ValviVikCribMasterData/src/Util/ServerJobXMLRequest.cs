/*
 * Builds server job requests that are stored as XML. ServerJobXMLRequest holds a processing code
 * plus optional string, numeric and decimal parameters, and writes them as child elements of a
 * serverjob element under a serverrequest root. DataImportXmlRequest adds a second string
 * parameter and an override email address, appends them to the same serverjob element after the
 * base XML is built, and stamps the binary image with the current employee. Parameters left null
 * or empty produce no element.
 */
using System;
using ValviVik.CribMaster.Data.Util;
using Csla.WORMapper;
using System.Xml;
using Csla;

namespace ValviVik.CribMaster.Data.Util
{
    [Serializable]
    public class ServerJobXMLRequest : ServerXMLRequest<ServerJobXMLRequest>
    {
        /// <summary>
        /// These register the request's properties. The int and decimal parameters are nullable so
        /// that an unset value can be told apart from zero.
        /// </summary>
        private static PropertyInfo<ProcessingCodes> ProcessingCodeProperty = RegisterProperty(new PropertyInfo<ProcessingCodes>("ProcessingCode"));
        private static PropertyInfo<int?> NumericParamProperty = RegisterProperty(new PropertyInfo<int?>("NumericParam"));
        private static PropertyInfo<int?> NumericParam2Property = RegisterProperty(new PropertyInfo<int?>("NumericParam2"));
        private static PropertyInfo<string> StringParamProperty = RegisterProperty(new PropertyInfo<string>("StringParam"));
        private static PropertyInfo<decimal?> FloatParamProperty = RegisterProperty(new PropertyInfo<decimal?>("FloatParam"));

        protected ServerJobXMLRequest()
        {}

        [RunLocal]
        protected override void DataPortal_Create()
        {
            base.DataPortal_Create();
        }

        /// <summary>
        /// Starts from a fresh request from the parameterless Create, then sets the code and both
        /// numeric values. StringParam and FloatParam stay unset.
        /// </summary>
        public static ServerJobXMLRequest Create(ProcessingCodes code, int numericParam, int numericParam2)
        {
            ServerJobXMLRequest sjr = ServerJobXMLRequest.Create();
            sjr.ProcessingCode = code;
            sjr.NumericParam = numericParam;
            sjr.NumericParam2 = numericParam2;
            return sjr;
        }
        /// <summary>
        /// Works like the three-argument overload but leaves NumericParam2 null, so CreateXML
        /// writes no numericparam2 element.
        /// </summary>
        public static ServerJobXMLRequest Create(ProcessingCodes code, int numericParam)
        {
            ServerJobXMLRequest sjr = ServerJobXMLRequest.Create();
            sjr.ProcessingCode = code;
            sjr.NumericParam = numericParam;
            return sjr;
        }
        
        public ProcessingCodes ProcessingCode
        {
            get
            {
                return this.GetProperty<ProcessingCodes>(ProcessingCodeProperty);
            }
            set
            {
                this.SetProperty<ProcessingCodes>(ProcessingCodeProperty, value);
            }
        }
        public int? NumericParam
        {
            get
            {
                return this.GetProperty<int?>(NumericParamProperty);
            }
            set
            {
                this.SetProperty<int?>(NumericParamProperty, value);
            }
        }
        public int? NumericParam2
        {
            get
            {
                return this.GetProperty<int?>(NumericParam2Property);
            }
            set
            {
                this.SetProperty<int?>(NumericParam2Property, value);
            }
        }
        public string StringParam
        {
            get
            {
                return this.GetProperty<string>(StringParamProperty);
            }
            set
            {
                this.SetProperty<string>(StringParamProperty, value);
            }
        }
        public decimal? FloatParam
        {
            get
            {
                return this.GetProperty<decimal?>(FloatParamProperty);
            }
            set
            {
                this.SetProperty<decimal?>(FloatParamProperty, value);
            }
        }

        protected override XmlDocument CreateXML()
        {
            XmlDocument xd = new XmlDocument();
            // DocumentElement is still null here, and InsertBefore with a null reference node
            // appends, so the declaration becomes the first node and the root added next follows
            // it.
            xd.InsertBefore(xd.CreateXmlDeclaration("1.0", "utf-8", null), xd.DocumentElement);
            XmlElement xeRequest = xd.CreateElement("serverrequest");
            xd.AppendChild(xeRequest);
            XmlElement xeJob = xd.CreateElement("serverjob");
            // PrependChild puts serverjob first inside serverrequest. The root is empty at this
            // point, so serverjob is also its only child.
            xd.DocumentElement.PrependChild(xeJob);

            XmlElement xeCode = xd.CreateElement("processingcode");
            xeJob.AppendChild(xeCode);
            // The enum is cast to short and then to int, so the text is the numeric code, not the
            // member name. For example, a code whose value is 5 is written as 5.
            xeCode.AppendChild(xd.CreateTextNode(((int)(short)ProcessingCode).ToString()));
            // Empty strings are treated like null and left out.
            if (!string.IsNullOrEmpty(StringParam))
            {
                XmlElement xe = xd.CreateElement("stringparam");
                xeJob.AppendChild(xe);
                xe.AppendChild(xd.CreateTextNode(StringParam));
            }
            // Elements appear in the order stringparam, numericparam, numericparam2. A value of 0
            // is still written, because only null is skipped.
            if(NumericParam.HasValue)
            {
                XmlElement xe = xd.CreateElement("numericparam");
                xeJob.AppendChild(xe);
                xe.AppendChild(xd.CreateTextNode(NumericParam.ToString()));
            }
            if (NumericParam2.HasValue)
            {
                XmlElement xe = xd.CreateElement("numericparam2");
                xeJob.AppendChild(xe);
                xe.AppendChild(xd.CreateTextNode(NumericParam2.ToString()));
            }
            
            return xd;
        }
    }

    /// <summary>
    /// Request for a web data import. As set by Create, StringParam carries the site ID and
    /// StringParam2 the file name.
    /// </summary>
    [Serializable]
    public class DataImportXmlRequest : ServerJobXMLRequest
    {
        #region Properties

        private static PropertyInfo<string> StringParam2Property = RegisterProperty(new PropertyInfo<string>("StringParam2"));

        public string StringParam2
        {
            get
            {
                return this.GetProperty<string>(StringParam2Property);
            }
            set
            {
                this.SetProperty<string>(StringParam2Property, value);
            }
        }

        private static PropertyInfo<string> OverrideEmailAddressProperty = RegisterProperty(new PropertyInfo<string>("OverrideEmailAddress"));

        public string OverrideEmailAddress
        {
            get
            {
                return this.GetProperty<string>(OverrideEmailAddressProperty);
            }
            set
            {
                this.SetProperty<string>(OverrideEmailAddressProperty, value);
            }
        }

        #endregion

        protected DataImportXmlRequest() : base() { }

        public static DataImportXmlRequest Create(string SiteID, string fileName, string email)
        {
            // Going through the data portal yields a DataImportXmlRequest. The numeric parameters
            // stay null, so no numericparam elements are written.
            var xml = DataPortal.Create<DataImportXmlRequest>();
            xml.ProcessingCode = ProcessingCodes.ProcessADVWebImport;
            xml.StringParam = SiteID;
            xml.StringParam2 = fileName;
            xml.OverrideEmailAddress = email;
            return xml;
        }

        protected override BinaryImage CreateBinaryImage()
        {
            // Reuses the base image built from CreateXML, which runs this class's override, then
            // sets EmployeeID to the current user.
            BinaryImage bi = base.CreateBinaryImage();
            bi.EmployeeID = EMPLOYEE.GetCurrentUserId();
            return bi;
        }
        
        protected override XmlDocument CreateXML()
        {
            XmlDocument xml = base.CreateXML();
            // Finds the serverjob element that the base method created, so the extra parameters
            // sit beside the base ones, after numericparam2 when that element is present.
            XmlNode serverjob = xml.SelectSingleNode(".//serverjob");

            if (!string.IsNullOrEmpty(StringParam2))
            {
                XmlElement xe = xml.CreateElement("stringparam2");
                serverjob.AppendChild(xe);
                xe.AppendChild(xml.CreateTextNode(StringParam2));
            }
            if (!string.IsNullOrEmpty(OverrideEmailAddress))
            {
                // Unlike the other parameter elements, this element name is mixed case.
                XmlElement xe = xml.CreateElement("OverrideEmailAddress");
                serverjob.AppendChild(xe);
                xe.AppendChild(xml.CreateTextNode(OverrideEmailAddress));
            }

            return xml;
        }
    }
}
