using System;

namespace ValviVik.Crystal.Interface
{
    /// <summary>
    /// A report of the report engine, as CmCrystal (001) and the BOL reach it: the engine's own
    /// class (CmCrystalReport in 002) comes from the factory named in the settings.
    /// </summary>
    public interface ICmCrystal : IDisposable
    {
        bool RFIDReport { get; set; }

        void SetRptName(string pRptName);
        string GetRptName();
        void SetRptFriendlyName(string n);
        string GetRptFriendlyName();
        void Open();

        object SetLogOnInfo(string serverName, string databaseName, string userID, string password, string provider);
        void SetTableLocation(string table, string newTable);

        string GetFormula(string FormulaName);
        void SetFormula(string FormulaName, string NewValue);
        void SetStringFormula(string FormulaName, string NewValue);
        string GetSelectionFormula();
        void SetSelectionFormula(string NewFormula);

        int GetNGroups();
        int GetNParams();
        void ClearGroups(String[] sequences);
        void SetNthSortField(int sortIndex, string dataName, RSort dir, string label);

        void SetPrinter(string theDriver, string thePrinter, string thePort);
        void PrintToPrinter(int nCopies, bool collated, int startPageN, int endPageN);
        bool IsRFIDReport();
        string GetZPLCommand();

        void Export(CmExportFormat rEF, string outputFileName);
    }
}
