/*
 * Builds report definition files as small XML documents, writes each under a fresh GUID name in a
 * shared temp folder, and opens them as CmCrystalReport objects. Items wraps the fixed definition,
 * and the saved rows when asked, in a Report element and hands the text to Write. Open takes a
 * path such as the one Write returns.
 */
using System;
using System.IO;
using ValviVik.Crystal.Crystal2008;

namespace ValviVik.Tests.Crystal2008
{
    /// <summary>Report files in the Crystal stand-in's plain form, written to a temp folder.</summary>
    internal static class ReportFiles
    {
        /// <summary>
        /// Definition text without its root element, so Items can place the Data block after it
        /// inside Report. The &amp;gt; stands for &gt; because the text is XML.
        /// </summary>
        private const string Definition = @"
  <Table Name='ITEM' QualifiedName='dbo.ITEM'>
    <Field Name='ItemNumber' /><Field Name='Description' /><Field Name='Crib' /><Field Name='Cost' Type='Number' />
  </Table>
  <Subreport Name='Bins'><Table Name='BIN' QualifiedName='dbo.BIN'><Field Name='Bin' /></Table></Subreport>
  <Formula Name='ExportTrackingField'>{ITEM.ItemNumber}</Formula>
  <Formula Name='Title' Type='String'>""Items""</Formula>
  <Parameter Name='Pm-Crib' />
  <Group Field='{ITEM.Crib}' />
  <Selection>{ITEM.Cost} &gt; 0</Selection>";

        /// <summary>
        /// Each Row holds four Values in the order of the four ITEM fields above. Two of the three
        /// rows are in crib 1.
        /// </summary>
        private const string Data = @"
  <Data>
    <Row><Value>A1</Value><Value>Drill</Value><Value>1</Value><Value>5</Value></Row>
    <Row><Value>B2</Value><Value>Tap</Value><Value>2</Value><Value>12.5</Value></Row>
    <Row><Value>C3</Value><Value>Mill</Value><Value>1</Value><Value>30</Value></Row>
  </Data>";

        /// <summary>Items grouped by crib; withData: the file holds saved rows.</summary>
        public static string Items(bool withData)
        {
            return Write("<Report>" + Definition + (withData ? Data : "") + "</Report>");
        }

        public static CmCrystalReport Open(string file)
        {
            CmCrystalReport rpt = new CmCrystalReport();
            // The name is set before Open is called.
            rpt.SetRptName(file);
            rpt.Open();
            return rpt;
        }

        public static string Write(string xml)
        {
            string dir = Path.Combine(Path.GetTempPath(), "cm-crystal-tests");
            Directory.CreateDirectory(dir);
            // A new GUID per call keeps files from clashing. Nothing here deletes them, so the
            // folder keeps growing across runs.
            string path = Path.Combine(dir, Guid.NewGuid().ToString("N") + ".rpt");
            File.WriteAllText(path, xml);
            return path;
        }
    }
}
