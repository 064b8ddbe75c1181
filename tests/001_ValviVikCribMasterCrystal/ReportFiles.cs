using System;
using System.IO;
using ValviVik.CribMaster.Data.Util;
using ValviVik.Tests.CribMasterData;

namespace ValviVik.Tests.CribMasterCrystal
{
    /// <summary>
    /// Report files in the stand-ins' plain forms (Crystal: tables, formulas and saved rows;
    /// Stimulsoft: a query on the product's database), written to a temp folder, and PO rows.
    /// </summary>
    internal static class ReportFiles
    {
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "cm-001-tests");

        /// <summary>A Crystal report of POs with two saved rows; more: formulas, parameters, selection.</summary>
        public static string Crystal(string more = "")
        {
            return Write(".rpt", "<Report><Table Name='PO'><Field Name='PONumber' /><Field Name='Vendor' /></Table>" + more +
                "<Data><Row><Value>1</Value><Value>ACME</Value></Row><Row><Value>2</Value><Value>Bolt, Inc</Value></Row></Data></Report>");
        }

        /// <summary>A Stimulsoft report printing the POs of a vendor from the database.</summary>
        public static string Stimulsoft(string vendor)
        {
            return Write(".mrt", "<StiReport><SqlSource Name='POs' Alias='POs' NameInSource='CribMaster'>" +
                "<Sql>SELECT PONumber, Vendor FROM PO WHERE Vendor = '" + vendor + "' ORDER BY PONumber</Sql></SqlSource>" +
                "<Page Name='Page1'><DataBand Name='DataBand1' DataSource='POs'><Text Name='T1'>{POs.PONumber}</Text>" +
                "<Text Name='T2'>{POs.Vendor}</Text></DataBand></Page></StiReport>");
        }

        /// <summary>
        /// As the program starts: its settings are read from the database (the data portal opens
        /// the "Base" key, which the report jobs then read on the client side).
        /// </summary>
        public static void Start()
        {
            GlobalSettingsCache.Get("Options", "AllowExportSQL", false);
        }

        public static string Write(string extension, string text)
        {
            Directory.CreateDirectory(Folder);
            string path = Path.Combine(Folder, Guid.NewGuid().ToString("N") + extension);
            File.WriteAllText(path, text);
            return path;
        }

        public static void AddPOs(string vendor, params int[] poNumbers)
        {
            foreach (int po in poNumbers)
                CribMasterDatabase.Scalar(string.Format("INSERT INTO PO (PONumber, Vendor) VALUES ({0}, '{1}')", po, vendor));
        }
    }

    /// <summary>This machine's local settings as a test gives them (LocalSettingsCache's provider).</summary>
    internal class TestLocalSettings : ILocalSettingProvider, IDisposable
    {
        readonly string _key;
        readonly bool _value;

        public TestLocalSettings(string key, bool value)
        {
            _key = key;
            _value = value;
            LocalSettingsCache.Provider = this;
        }

        public void Dispose() { LocalSettingsCache.Provider = null; }
        public void Write(string section, string key, int value) { }
        public void Write(string section, string key, string value) { }
        public void Write(string section, string key, bool value) { }
        public string Get(string section, string key, string defaultValue) { return defaultValue; }
        public int Get(string section, string key, int defaultValue) { return defaultValue; }
        public bool Get(string section, string key, bool defaultValue) { return key == _key ? _value : defaultValue; }
        public void Reset() { }
    }
}
