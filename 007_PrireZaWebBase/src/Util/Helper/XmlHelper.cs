/*
 * Turns CSV text into an XML document with one Item element per data row, using the header line
 * for element names. XmlFileSave reads a CSV file by app-relative path, keeps the result in the
 * static xmlfile field shared by all requests, and writes it to App_Data/Outputxml.xml, replacing
 * any earlier output.
 */
using System;
using System.Xml.Linq;
using System.IO;
using System.Web;


namespace PrireZa.Web.Base.Util.Helper
{
    public static class XmlHelper
    {
        public static XDocument xmlfile;
        // The main function for converting the method
        public static void XmlFileSave(string ImportObject,string resultFilePath)
        {
            string csv = System.IO.File.ReadAllText(HttpContext.Current.Request.MapPath(resultFilePath));
            xmlfile = ConvertCsvToXML(ImportObject,csv, new string[] { "," });
            //XML file save location
            string PathXML = (HttpContext.Current.Request.MapPath("~/App_Data/Outputxml.xml"));
            xmlfile.Save(PathXML);
        }

        // The main function for converting the method
        public static XDocument ConvertCsvToXML(string ImportObject,string csvString, string[] separatorField)
        {
            string[] stringSeparators = new string[] { "\r\n", "\n" };
            string[] lines = csvString.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);
            XDocument xmldocument = new XDocument(
                new XDeclaration("1.0", "UTF-8", "yes"));
            XElement Data = new XElement("Data");
            
            for(int i = 0; i < lines.Length; i++)
            {
                if(i > 0)
                {
                    Data.Add(RowCreator(lines[i], lines[0], separatorField));
                }
            }
            xmldocument.Add(Data);
            return xmldocument;
        }

        //create the rows with the xml elements
        static XElement RowCreator(string row, string firstRow, string[] separatorField)
        {
            // Each row must have at least as many fields as the header or indexing throws, and
            // extra fields past the header are ignored. Fields split at every separator, with
            // quotes trimmed only from the ends afterwards.
            string[] rowValues = row.Split(separatorField, StringSplitOptions.None);
            string[] firstRowValues = firstRow.Split(separatorField, StringSplitOptions.None);
            XElement Item = new XElement("Item");

            for (int i = 0; i < firstRowValues.Length; i++)
            {
                // Header text loses all spaces and outer quotes, so header "Part No" with value
                // "A1" yields PartNo containing A1; a header that is still no valid XML name makes
                // XElement throw.
                string TrimHeader = firstRowValues[i].Replace(" ", string.Empty).Trim('"');
                XElement Elements = new XElement(TrimHeader, rowValues[i].Trim('"'));
                Item.Add(Elements);
            }
            return Item;
        }
    }
}
