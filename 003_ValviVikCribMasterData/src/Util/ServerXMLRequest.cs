/*
 * Base for requests saved as XML inside a BinaryImage record. A subclass supplies CreateXML. For a
 * new request, Update turns the XML into an image through CreateBinaryImage and saves that image
 * in the given transaction. For a request that is not new, Update does nothing.
 */
using System;
using System.Text;

using Csla;
using Csla.WORMapper;

using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;
using System.Xml;

namespace ValviVik.CribMaster.Data.Util
{
    [Serializable]
    public abstract class ServerXMLRequest<T> : TransactionableObject<T>
        where T : ServerXMLRequest<T>
    {
        #region Properties

        protected override bool TokenRequired
        {
            get { return false; }
        }

        private static PropertyInfo<string> DescriptionProperty = RegisterProperty<string>(new PropertyInfo<string>("Description"));

        public string Description
        {
            get
            {
                return GetProperty<string>(DescriptionProperty);
            }
            set
            {
                SetProperty<string>(DescriptionProperty, value);
            }
        }

        #endregion



        #region Infrastructure

        protected abstract XmlDocument CreateXML();

        #endregion
        
        protected ServerXMLRequest()
        { }

        public override void Update(TransactionContext transaction)
        {
            if (this.IsNew)
            {
                BinaryImage bi = this.CreateBinaryImage();
                bi.Update(transaction);
            }
        }
        /// <summary>
        /// Virtual so that subclasses can adjust the image, as DataImportXmlRequest does by setting
        /// EmployeeID.
        /// </summary>
        protected virtual BinaryImage CreateBinaryImage()
        {
            XmlDocument xd = this.CreateXML();
            BinaryImage bi = BinaryImage.Create();
            bi.ImageSourceType = 1;
            bi.ImageDescription = this.Description;
            bi.FileExt = "XML";
            // UTF8Encoding(false) writes no byte-order mark, so the stored bytes begin directly
            // with the XML declaration text.
            UTF8Encoding encoding = new UTF8Encoding(false);            
            // The XML is stored as UTF-8, matching the encoding its declaration names.
            bi.ImageData = encoding.GetBytes(xd.InnerXml);
            return bi;
        }
    }
}
