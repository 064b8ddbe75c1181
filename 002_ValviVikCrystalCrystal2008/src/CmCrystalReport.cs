using System;

using System.Collections.Generic;


using System.Linq;


using System.Globalization;



using CrystalDecisions;

using CrystalDecisions.CrystalReports;

using CrystalDecisions.CrystalReports.Engine;

using CrystalDecisions.Shared;

using CrystalDecisions.Windows.Forms;

using CrystalDecisions.ReportAppServer;

using CrystalDecisions.ReportAppServer.ClientDoc;

using CrystalDecisions.ReportAppServer.DataDefModel;

using CrystalDecisions.ReportAppServer.Controllers;

using System.IO;

using System.Drawing.Printing;



using ValviVik.Crystal.Interface;



using ConnectionInfo = CrystalDecisions.ReportAppServer.DataDefModel.ConnectionInfo;

using DataDefinition = CrystalDecisions.ReportAppServer.DataDefModel.DataDefinition;

using Group = CrystalDecisions.ReportAppServer.DataDefModel.Group;

using Table = CrystalDecisions.CrystalReports.Engine.Table;



namespace ValviVik.Crystal.Crystal2008

{
    [Serializable]

    public class CmCrystalReport : ReportDocument, ICmCrystal

    {

        /// <summary>

        /// The flag for whether the report is opened in the ReportDocument instance.

        /// </summary>

        private bool _bOpen;



        /// <summary>

        /// the path and filename for the Crystal Report.

        /// </summary>

        private String _rptName;



        public bool BOpen

        {

            get

            {

                return _bOpen;

            }

            set

            {

                _bOpen = value;

            }

        }



        public String RptName

        {

            get 

            { 

                return _rptName; 

            }

            set 

            { 

                _rptName = value; 

            }

        }



        /// <summary>

        /// the printer name.

        /// </summary>

        public string ThePrinter { get; set; }



        /// <summary>

        /// the friendly name of the report.

        /// </summary>

        public string RptFriendlyName { get; set; }

          

        /// <summary>

        /// whether this is an RFID report or not

        /// </summary>

        public bool RFIDReport { get; set; }



        /// <summary>

        /// the name of the report file

        /// </summary>

        public string RptFileName { get; set; }



        /// <summary>

        /// contains the ZPL command for RFID label printers

        /// </summary>

        public string ZPLCommand { get; set; }



        #region ICmCrystal Members



        /// <summary>

        /// Gets the ZPL command.

        /// </summary>

        /// <returns></returns>

        public string GetZPLCommand()

        {

            return ZPLCommand;

        }



        /// <summary>

        /// Determines whether the report is RFID report

        /// </summary>

        /// <returns></returns>

        public bool IsRFIDReport()

        {

            return RFIDReport;

        }



        #endregion         

        



        /// <summary>

        /// The connection to set

        /// </summary>

        private ConnectionInfo connectionInfo = new ConnectionInfo();



       

        /// <summary>

        /// Default constructor.

        /// </summary>

        public CmCrystalReport() : base()

        {

            // Because _bOpen is a private member.

            BOpen = false;

        }



        /// <summary>

        /// Returns the name of the report as known internally by Crystal Reports.

        /// </summary>

        /// <returns>The name of the Crystal Reports report.</returns>

        public string GetRptName()

        {

            return RptName;

        }



        /// <summary>

        /// Sets the report name

        /// </summary>

        /// <param name="pRptName"></param>

        public void SetRptName(string pRptName)

        {

            RptName      = pRptName;

            // FileName is kept the same as RptName, so that the base document and Open() both
            // refer to one path.
            FileName     = RptName;

        }



        /// <summary>

        /// Gets the table names of all sections

        /// </summary>

        /// <returns></returns>

        public List<string> GetTableNames()

        {

            List<string> names = new List<string>();

            foreach (Table table in Database.Tables)

            {

                names.Add(table.Name);                

            }



            return names;

        }



        /// <summary>

        /// Gets the table names and field names of all sections, concatenated, like "users.fname", etc.

        /// </summary>

        /// <returns></returns>

        public List<string> GetTableAndFieldNames()

        {

            List<string> names = new List<string>();



            foreach (Table table in Database.Tables)

                foreach (FieldDefinition field in table.Fields)

                    names.Add(string.Format("{0}.{1}", table.Name, field.Name));



            return names;

        }



        /// <summary>

        /// Opens the report

        /// </summary>

        public void Open()

        {

            try

            {

                // Load failures are rethrown with the report path included. BOpen is set only when
                // the load succeeds.
                Load(RptName);

            }

            catch (Exception ex)

            {

                throw new Exception("Can't Load -> " + RptName, ex);

            }



            BOpen = true;

        }



        /// <summary>

        /// Reads and returns the Report's SavedData flag.

        /// </summary>
        /// <returns>True if the Report has saved data for this print job.</returns>
        public bool SavedData()
        {
            return HasSavedData;
        }



        /// <summary>
        /// Sets the log on information.
        /// </summary>
        /// <param name="serverName">Name of the server.</param>
        /// <param name="databaseName">Name of the database.</param>
        /// <param name="userID">The user ID.</param>
        /// <param name="password">The password.</param>
        /// <returns></returns>
        public object SetLogOnInfo(string serverName, string databaseName, string userID, string password, string provider)

        {

            // A report holding saved data keeps its stored rows, so no connection is built, tables
            // are not relocated, and null is returned.
            if (SavedData()) return null;



            // create the connection information objects

            connectionInfo = new ConnectionInfo();

            PropertyBag attributes = new PropertyBag();



            PropertyBag properties = new PropertyBag();



            // The provider string picks one of three property sets: SQL Server, a Jet (Access)
            // file, or Oracle as the fallback for any other value.
            if (provider == "SQLOLEDB")

            {

                attributes.Add("Data Source", serverName.ToUpper());

                attributes.Add("Initial Catalog", databaseName);

                // When no user ID is given, Windows integrated security is used instead of a SQL
                // login.
                if (String.IsNullOrEmpty(userID))

                    attributes.Add("Integrated Security", true);

                attributes.Add("Locale Identifier", CultureInfo.CurrentCulture.LCID.ToString());

                attributes.Add("OLE DB Services", "-5");

                attributes.Add("Provider", provider);

                attributes.Add("Database Type", "OLE DB (ADO)");



                properties.Add("Database DLL", "crdb_ado.dll");

                properties.Add("QE_DatabaseType", "OLE DB (ADO)");

                properties.Add("QE_LogonProperties", attributes);

                properties.Add("QE_ServerDescription", "Enter description of your server");

                properties.Add("QE_SQLDB", true);

                properties.Add("Server Name", serverName.ToUpper());

                properties.Add("SSO Enabled", false);

            }

            else if (provider == "Microsoft.Jet.OLEDB.4.0")

            {

                // For Jet the database name is the path of the file, and no server name applies.
                attributes.Add("Data Source", databaseName);

                attributes.Add("Locale Identifier", CultureInfo.CurrentCulture.LCID.ToString());

                attributes.Add("OLE DB Services", "-6");

                attributes.Add("Provider", provider);

                attributes.Add("Database Type", "OLE DB (ADO)");



                properties.Add("Database DLL", "crdb_ado.dll");

                properties.Add("QE_DatabaseType", "OLE DB (ADO)");

                properties.Add("QE_LogonProperties", attributes);

                properties.Add("QE_SQLDB", true);

            }

            else

            {

                // An Oracle connection uses the database name as both the TNS data source and the
                // server description. An empty name leaves both unset.
                if (!String.IsNullOrEmpty(databaseName))

                    attributes.Add("Data Source", databaseName.Trim()); 



                attributes.Add("Locale Identifier", CultureInfo.CurrentCulture.LCID.ToString());

                attributes.Add("OLE DB Services", "-5");

                attributes.Add("Provider", "OraOLEDB.Oracle");

                attributes.Add("Database Type", "OLE DB (ADO)");

                attributes.Add("Use DSN Default Properties", false);



                properties.Add("Database DLL", "crdb_ado.dll");

                properties.Add("QE_DatabaseName", string.Empty);

                properties.Add("QE_DatabaseType", "OLE DB (ADO)");

                properties.Add("QE_LogonProperties", attributes);

                properties.Add("QE_SQLDB", true);

                if (!String.IsNullOrEmpty(databaseName))

                    properties.Add("QE_ServerDescription", databaseName.Trim());

                properties.Add("SSO Enabled", false);

            }



            connectionInfo.Attributes = properties;



            if (!String.IsNullOrEmpty(userID))

                connectionInfo.UserName = userID.Trim();



            connectionInfo.Password = password;

            connectionInfo.Kind = CrConnectionInfoKindEnum.crConnectionInfoKindCRQE;



            // Tables can only be relocated once the report has been opened. Before that, only the
            // connection object is built and verified.
            if (BOpen)
            {
                foreach (ISCRTable table in ReportClientDocument.Database.Tables)
                {
                    // A connection cannot be edited in place, so each table is cloned, the clone
                    // gets the new connection, and SetTableLocation swaps it in for the original.
                    ISCRTable oldTable = table.Clone(true);

                    // swap out our current connection info with the new one

                    oldTable.ConnectionInfo = connectionInfo;

                    // now we can set our location
                    ReportClientDocument.DatabaseController.SetTableLocation(table, oldTable);

                }
                // do the same thing as the main document for all sub-reports

                ISCRStrings subreports = ReportClientDocument.SubreportController.GetSubreportNames();

                // Subreports keep their own table lists, so each one has to be repointed too.
                // Otherwise they would still query the connection saved in the template.
                foreach (string sub in subreports)

                {

                    foreach (ISCRTable table in ReportClientDocument.SubreportController.GetSubreportDatabase(sub).Tables)

                    {

                        ISCRTable oldTable = table.Clone(true);

                        oldTable.ConnectionInfo = connectionInfo;

                        ReportClientDocument.SubreportController.SetTableLocation(sub, table, oldTable);

                    }

                }
            }

            // Verifying after relocation makes the engine check the new connections against the
            // tables and fields the report expects.
            VerifyDatabase();

            return connectionInfo;



        }



        /// <summary>

        /// Sets the table location (base table only)

        /// </summary>

        /// <param name="table"></param>

        /// <param name="newTable"></param>

        public void SetTableLocation(string table, string newTable)

        {

            // The lookup compares the name exactly and is case-sensitive. An unknown table name
            // causes no change at all.
            ISCRTable source = null;



            // first we have to find the table as crystal knows it

            foreach (ISCRTable cutable in ReportClientDocument.Database.Tables)

            {

                if (cutable.Name == table)

                {

                    source = cutable;

                    break;

                }

            }



            if (source != null)

            {

                // create a stub table based on the same stub as our source

                ISCRTable actionTable = (ISCRTable)source.Clone(true);

                // set the new table name as an alias

                actionTable.Alias = newTable;

                actionTable.Name = newTable;



                // clean up the qualified name to point to the new table

                int tname = actionTable.QualifiedName.LastIndexOf(".");

                if (tname > -1)

                {

                    actionTable.QualifiedName = actionTable.QualifiedName.Substring(0, tname + 1) + newTable;

                }   



                // we configure it the same as ConfigTable

                actionTable.ConnectionInfo = connectionInfo;

                // move it to the table to replace it

                ReportClientDocument.DatabaseController.SetTableLocation(source, actionTable);

                VerifyDatabase();

            }



        }



        /// <summary>

        /// Get's the formula value by name.

        /// </summary>

        /// <param name="FormulaName">The name of the formula to fetch</param>

        /// <returns>The formula string, or an empty string</returns>

        public string GetFormula(string FormulaName)

        {

            if (BOpen == true)

            {

                foreach (FormulaFieldDefinition field in DataDefinition.FormulaFields)

                {

                    // Formula names are matched case-insensitively, and the first match wins.
                    if (String.Compare(field.Name, FormulaName, true) == 0)

                        return field.Text;

                }

            }

            return "";

        }



        /// <summary>

        /// Get the names of the formulas.

        /// </summary>

        /// <returns>The array of formula names.</returns>

        public string[] GetFormulaNames()

        {

            int loc = 0;

            string[] names = new string[0];



            if (BOpen == true)

            {

                // An unopened report yields an empty array rather than null.
                names = new string[DataDefinition.FormulaFields.Count];

                foreach (FieldDefinition field in DataDefinition.FormulaFields)

                    names[loc++] = field.Name;

            }

            return names;

        }



        /// <summary>

        /// Set the formula's value.

        /// </summary>

        /// <param name="FormulaName">The formula name</param>

        /// <param name="NewValue">The new value to set the formula to..</param>

        public void SetFormula(string FormulaName, string NewValue)

        {

            if (BOpen == true)

            {

                foreach (ISCRFormulaField field in ReportClientDocument.DataDefController.DataDefinition.FormulaFields)

                {

                    if (String.Compare(field.Name, FormulaName, true) == 0)

                    {

                        // Formulas are replaced through the client document's controller rather
                        // than by editing Text directly. Name, syntax and type are copied so that
                        // only the text changes.
                        FormulaField modField = new FormulaField();

                        modField.Name = field.Name;

                        modField.Syntax = field.Syntax;

                        modField.Type = field.Type;

                        modField.Text = NewValue;

                        ReportClientDocument.DataDefController.FormulaFieldController.Modify(field, modField);

                        return;

                    }

                }

            }

        }

        /// <summary>

        /// sets a string formula

        /// </summary>
        /// <param name="FormulaName"></param>

        /// <param name="NewValue"></param>

        public void SetStringFormula(string FormulaName, string NewValue)

        {

            if (BOpen == true)

            {

                foreach (ISCRFormulaField field in ReportClientDocument.DataDefController.DataDefinition.FormulaFields)

                {

                    if (String.Compare(field.Name, FormulaName, true) == 0)

                    {

                        FormulaField modField = new FormulaField();

                        modField.Name = field.Name;

                        modField.Syntax = field.Syntax;

                        modField.Type = field.Type;

                        // The value is wrapped in double quotes to make a string literal. Quotes
                        // inside NewValue are not escaped, so they would end the literal early.
                        modField.Text = '\"' + NewValue + '\"';

                        ReportClientDocument.DataDefController.FormulaFieldController.Modify(field, modField);

                        return;

                    }

                }

            }

        }



        /// <summary>

        /// Gets the number of sorting groups.

        /// </summary>

        /// <returns></returns>

        public int GetNGroups()

        {

            return DataDefinition.Groups.Count;

        }



        /// <summary>

        /// Gets the number of parameters for this report.

        /// </summary>

        /// <returns></returns>

        public int GetNParams()

        {

            int iReturn = 0;



            foreach (ParameterFieldDefinition field in DataDefinition.ParameterFields)

            {

                // Parameters whose names begin with "Pm-" are not counted.
                if (field.ParameterFieldName.StartsWith("Pm-") == false)

                    iReturn++;

            }

            return iReturn;

        }



        /// <summary>

        /// Returns crystal's internal selection formula accessor

        /// </summary>

        /// <returns></returns>

        public string GetSelectionFormula()

        {

            if (BOpen == false) return "";



            try

            {

                return DataDefinition.RecordSelectionFormula;

            }

            catch (Exception)

            {

                return "";

            }

        }



        /// <summary>

        /// Permits the setting of the report's record selection formula

        /// </summary>

        /// <param name="NewFormula"></param>

        public void SetSelectionFormula(string NewFormula)

        {

            // A null or empty filter leaves the existing formula untouched, which means this
            // method can never clear a filter.
            if (String.IsNullOrEmpty(NewFormula)) return;

            if (BOpen == true)

            {

                string oldFormula = GetSelectionFormula();

                if (!String.IsNullOrEmpty(oldFormula))

                {

                    oldFormula = oldFormula.Trim();

                }



                // now that we have the old formula, let's set the new one.

                String newFormula;

                if (String.IsNullOrEmpty(oldFormula))

                {

                    // if there's no old formula, it's easy

                    newFormula = NewFormula;

                }

                else

                {

                    // if there's an old formula, we have to clip it and chain it.

                    newFormula = String.Format("({0}) AND ({1})", oldFormula, NewFormula);

                }



                try

                {

                    // get current filter controller out of 

                    ISCRFilterController cont = ReportClientDocument.DataDefController.RecordFilterController;

                    // If the combined formula is rejected, the exception is passed on to the
                    // caller.
                    cont.SetFormulaText(newFormula);

                }

                catch (Exception ex)

                {

                    throw new Exception("Can't set selection formula -> " + newFormula, ex);

                }



            }

        }



        /// <summary>

        /// Searches through the fields sent for a given 'field name'.

        /// 

        /// GROUP SCOPE

        /// </summary>

        /// <param name="field">the field to search through.</param>

        /// <returns>-1 if the field is absent from the sorting list or the field's index.</returns>

        private int IsSortField(string field)

        {

            // Sort fields are matched by name, case-insensitively, and the index of the first
            // match is returned.
            for (int i = 0; i < ReportClientDocument.DataDefController.DataDefinition.Sorts.Count; i++)

            {

                if (String.Compare(ReportClientDocument.DataDefController.DataDefinition.Sorts[i].SortField.Name, field, true) == 0)

                    return i;

            }



            return -1;

        }



        /// <summary>

        /// Clears the groups.

        /// </summary>

        /// <param name="sequences">The sequences.</param>

        public void ClearGroups(String[] sequences)

        {

            // When no "{}" marker appears in the first four entries, all four count as requested
            // columns, so the array must hold at least four elements or the scan below throws.
            int curGroupCount = 4;

            int i;

            // find the group with the header of a sequences specified, but only scan the first four, because

            // as of Version 1, we only show four columns.

            for (i = 0; i < 4; i++)

            {

                // A "{}" entry ends the requested columns. For example, { "{a}", "{b}", "{}", "{}"
                // } gives curGroupCount = 2.
                if (sequences[i] == "{}")

                {

                    curGroupCount = i;

                    break;

                }

            }



            DataDefController DataDef = ReportClientDocument.DataDefController;

            DataDefinition dataDefinition = DataDef.DataDefinition;

            GroupController groups = DataDef.GroupController;



            ISCRFields fields = dataDefinition.ResultFields;

            int groupCount = GetNGroups();



            for (int ctr = 0; ctr < groupCount; ctr++)

            {

                // A group is reworked when it lies beyond the requested column count or its
                // condition field differs from the sequence at the same position, which means a
                // group that already matches its slot is left as it is.
                if (ctr >= curGroupCount || string.Compare(dataDefinition.Groups[ctr].ConditionField.FormulaForm, sequences[ctr], true) != 0)

                {

                    for (i = 0; i < curGroupCount; i++)

                    {

                        // This only acts when the group's current field appears in some other
                        // requested slot. In that case it has to be swapped for a field that no
                        // column and no group uses yet, so that two groups never share one
                        // condition field.
                        if (String.Compare(dataDefinition.Groups[ctr].ConditionField.FormulaForm, sequences[i], true) == 0)

                        {

                            // we have updated the field in our grouping array.  now we have to find the entry

                            // in the fields, and also see whether this entry exists in any other grouping * sorting or not

                            int fieldIndex;



                            for (fieldIndex = 0; fieldIndex < fields.Count; fieldIndex++)

                            {

                                bool changed = false;

                                // Only string fields the sort controller accepts are taken as
                                // replacements, which keeps the swapped-in group sortable and of
                                // the same value type as a text column.
                                if (DataDef.SortController.CanSortOn(fields[fieldIndex]) && fields[fieldIndex].Type == CrFieldValueTypeEnum.crFieldValueTypeStringField)

                                {

                                    // first, we have to see if our new field name exists in our fields

                                    int searchCtr;



                                    // first, is the field one of our cols?

                                    for (searchCtr = 0; searchCtr < curGroupCount && !changed; searchCtr++)

                                    {

                                        if (string.Compare(fields[fieldIndex].FormulaForm, sequences[searchCtr], true) == 0)

                                        {

                                            changed = true;

                                        }

                                    }





                                    // second, is the field one of our groups?

                                    for (searchCtr = 0; searchCtr < groupCount && !changed; searchCtr++)

                                    {

                                        if (string.Compare(fields[fieldIndex].FormulaForm, dataDefinition.Groups[searchCtr].ConditionField.FormulaForm, true) == 0)

                                        {

                                            changed = true;

                                        }

                                    }



                                    // if this field was used, try the next field

                                    if (!changed)

                                        if (fieldIndex < fields.Count)

                                        {

                                            // well, we haven't changed, so lets take a shot.

                                            Group grp = dataDefinition.Groups[ctr].Clone(true);

                                            grp.ConditionField = fields[fieldIndex];

                                            try

                                            {

                                                groups.Modify(ctr, grp);

                                            }

                                            catch (Exception ex)

                                            {

                                                string error = ex.Message;

                                                // If the modify fails, the search moves on to the
                                                // next candidate result field. The group keeps its
                                                // old condition until some modify succeeds.
                                                continue; // this loop searches for values, so we don't need to refresh on modification

                                            }

                                            break; // break when we're done, we still might not be mod'ed

                                        }

                                }

                            }

                        }



                        // This is a second pass over raw table fields. It runs when the group
                        // still carries a duplicated condition, either because no result field was
                        // free or because every modify attempt failed.
                        if (string.Compare(dataDefinition.Groups[ctr].ConditionField.FormulaForm, sequences[i], true) == 0)

                        {

                            ISCRTables tables = ReportClientDocument.DataDefController.Database.Tables;

                            for (int ctr3 = 0; ctr3 < tables.Count; ctr3++)

                            {

                                bool modified = false;

                                foreach (ISCRField field in tables[ctr3].DataFields)

                                {

                                    modified = false;



                                    if (ReportClientDocument.DataDefController.SortController.CanSortOn(field) && field.Type == CrFieldValueTypeEnum.crFieldValueTypeStringField)

                                    {

                                        // first, we have to see if our new field name exists in our fields

                                        int searchCtr;

                                        for (searchCtr = 0; searchCtr < curGroupCount && !modified; searchCtr++)

                                        {

                                            if (String.Compare(field.FormulaForm, sequences[searchCtr], true) == 0)

                                            {

                                                modified = true;

                                            }

                                        }



                                        for (searchCtr = 0; searchCtr < groupCount && !modified; searchCtr++)

                                        {

                                            if (String.Compare(field.FormulaForm, dataDefinition.Groups[searchCtr].ConditionField.FormulaForm, true) == 0)

                                            {

                                                modified = true;

                                            }

                                        }



                                        if (!modified)

                                        {

                                            Group grp = dataDefinition.Groups[ctr].Clone(true);

                                            grp.ConditionField = field;

                                            try

                                            {

                                                groups.Modify(ctr, grp);

                                                break;

                                            }

                                            catch (Exception ex)

                                            {

                                                string error = ex.Message;

                                                // Marking the field as used after a failed modify
                                                // stops the loop below from breaking out, so the
                                                // next table is tried.
                                                modified = true;

                                            }

                                        }

                                    }

                                }

                                // When a field in this table was free and was applied, or the
                                // table had no candidate fields at all, the scan stops without
                                // trying further tables.
                                if (!modified) break;

                            }

                        }

                    }

                }

            }

        }



        /// <summary>

        /// Sets the N'th sort field.

        /// </summary>

        /// <param name="sortIndex">Index of the sort.</param>

        /// <param name="dataName">Name of the data.</param>

        /// <param name="dir">The dir.</param>

        public void SetNthSortField(int sortIndex, string dataName, RSort dir, string label)

        {

            int existSortField = 0;

            String tableName;

            String sName;



            // The name must be qualified as "table.field". For "orders.date" this gives tableName
            // "orders" and sName "date", and a name with no period leaves everything unchanged.
            int period = dataName.IndexOf(".");

            if (period > -1)

            {

                tableName = dataName.Substring(0, period);

                sName = dataName.Substring(period + 1, dataName.Length - period - 1);

            }

            else

            {

                return;

            }



            CrSortDirectionEnum sortDir = CrSortDirectionEnum.crSortDirectionAscendingOrder;

            if (dir == RSort.Descending)

            {

                sortDir = CrSortDirectionEnum.crSortDirectionDescendingOrder;

            }



            DataDefController DataDef = ReportClientDocument.DataDefController;

            SortController Sorts = DataDef.SortController;

            DataDefinition DataDefinition = DataDef.DataDefinition;

            ISCRFields Fields = DataDefinition.ResultFields;

            ISCRTables Tables = ReportClientDocument.DataDefController.Database.Tables;



            ISCRField actionField = null;



            try

            {

                actionField = null;



                int ctr2;

                for (ctr2 = 0; ctr2 < Fields.Count; ctr2++)

                {

                    if (Fields[ctr2].Kind == CrFieldKindEnum.crFieldKindDBField &&

                        String.Compare(Fields[ctr2].Name, sName, true) == 0)

                    {

                        existSortField = ctr2;

                        actionField = Fields[ctr2];

                        break;

                    }

                }



                // The loop only reaches Fields.Count when no database field in the result set had
                // the bare field name. The search then falls back to the table named before the
                // period, with existSortField set to -1.
                if (ctr2 == Fields.Count)

                {

                    // may be a report field, like sum or average etc

                    existSortField = -1;

                    for (ctr2 = 0; ctr2 < Tables.Count && actionField == null; ctr2++)

                    {

                        if (String.Compare(Tables[ctr2].Name, tableName, true) == 0)

                        {

                            actionField = Tables[ctr2].DataFields.FindField(sName, CrFieldDisplayNameTypeEnum.crFieldDisplayNameFormula, CeLocale.ceLocaleEnglishUS);



                            // we got ourself a field, so we should skip our nested for

                            if (actionField != null)

                            {

                                break;

                            }

                        }

                    }

                }



                // Adding at sortIndex when there are no more sorts than sortIndex appends a new
                // sort. If actionField can't be sorted on, the field found in the result set is
                // used instead.
                if (DataDefinition.Sorts.Count <= sortIndex)

                {

                    // if we don't have enough sorting pieces to reach, 

                    if (Sorts.CanSortOn(actionField))

                    {

                        ISCRSort sort = new Sort();

                        sort.SortField = actionField;

                        sort.Direction = sortDir;



                        // first see if we can sort on it because

                        // sorting criteria might not take.

                        Sorts.Add(sortIndex, sort);

                    }

                    else if (Sorts.CanSortOn(Fields[existSortField]))

                    {

                        ISCRSort sort = new Sort();

                        sort.SortField = Fields[existSortField];

                        sort.Direction = sortDir;



                        // first see if we can sort on it because

                        // sorting criteria might not take.

                        Sorts.Add(sortIndex, sort);

                    }



                }

                else

                {

                    // Positions still covered by a group are changed by replacing that group's
                    // condition field rather than by editing the sort list, since each group
                    // brings its own sort entry.
                    if (GetNGroups() > sortIndex)

                    {

                        GroupController grpcont = DataDef.GroupController;

                        Group grp = DataDefinition.Groups[sortIndex];



                        if (String.Compare(grp.ConditionField.FormulaForm, actionField.FormulaForm, true) != 0)

                        {

                            Group newGroup = grp.Clone(true);

                            newGroup.ConditionField = actionField;

                            CrFieldValueTypeEnum dataType = newGroup.ConditionField.Type;

                            // Date fields need date group options, so daily grouping is chosen for
                            // them. Any other type gets default options, which drops the settings
                            // cloned from the old group.
                            if (dataType == CrFieldValueTypeEnum.crFieldValueTypeDateField)

                            {

                                DateGroupOptions opt = new DateGroupOptions();

                                opt.DateCondition = CrDateConditionEnum.crDateConditionDaily;

                                newGroup.Options = opt;

                            }

                            else

                            {

                                newGroup.Options = new GroupOptions();

                            }

                            newGroup.ConditionField.Description = label;

                            newGroup.ConditionField.HeadingText = label;



                            try

                            {

                                grpcont.Modify(sortIndex, newGroup);



                                // The new group is created ascending. A descending request is
                                // applied afterwards to the sort entry that the group produced for
                                // this field.
                                if (dir == RSort.Descending)

                                {

                                    foreach (ISCRSort s in DataDefinition.Sorts)

                                    {

                                        if (String.Equals(s.SortField.FormulaForm, actionField.FormulaForm, StringComparison.OrdinalIgnoreCase))

                                        {

                                            Sorts.ModifySortDirection(s, CrSortDirectionEnum.crSortDirectionDescendingOrder);

                                            break;

                                        }

                                    }

                                }

                            }

                            catch (Exception ex)

                            {

                                string p = ex.Message;



                            }



                        }

                    }

                    else

                    {

                        // well, we didn't modify a group, so we don't need to refresh. now we can modify the

                        // sorting value.



                        // First, find the sorting value, and move it to the nth position.

                        int ctr;

                        // The search starts at sortIndex, so an entry already placed earlier in
                        // the list is never moved down.
                        for (ctr = sortIndex; ctr < DataDefinition.Sorts.Count; ctr++)

                        {

                            if (String.Compare(DataDefinition.Sorts[ctr].SortField.Name, sName, true) == 0)

                            {

                                Sorts.Move(DataDefinition.Sorts[ctr], sortIndex);

                                break;

                            }

                        }

                        // we didn't find it, so set it

                        if (ctr == DataDefinition.Sorts.Count)

                        {

                            // Adding at sortIndex pushes the old entry at that position to
                            // sortIndex + 1, and removing it there leaves the total count
                            // unchanged. The new sort therefore takes the old one's place.
                            Sort newSort = DataDefinition.Sorts[sortIndex].Clone(true);

                            newSort.SortField = actionField;

                            newSort.Direction = sortDir;

                            Sorts.Add(sortIndex, newSort);

                            // the add moves us to the top, so move the added to the bottom and remove it

                            Sorts.Remove(DataDefinition.Sorts[sortIndex + 1]);

                        }

                    }

                }

            }

            catch (Exception p)

            {

                string p2 = p.Message;



            }

        }



        /// <summary>

        /// Sets the printer.

        /// </summary>

        /// <param name="theDriver">The driver.</param>

        /// <param name="thePrinter">The printer.</param>

        /// <param name="thePort">The port.</param>

        public void SetPrinter(string theDriver, string thePrinter, string thePort)

        {

            ThePrinter = thePrinter;



            // Set the printer on the report so that the report will print to the user's printer of their choice.

            try

            {

                PrinterSettings printer = new PrinterSettings();

                printer.PrinterName = thePrinter;

                // The printer set here also takes effect for ordinary printing, even when the
                // report is not an RFID report.
                PrintOptions.PrinterName = thePrinter;



                if (RFIDReport)

                {

                    // print the report out to a file

                    // Put the ZPL file in temp so as not to collide with the same file while printing.                            

                    string tempFileName = string.Format("CM-RFID-{0}.zpl", Guid.NewGuid().ToString());

                    string tempFile = Path.Combine(Path.GetTempPath(), tempFileName);



                    PrinterSettings settings = new PrinterSettings()

                    {

                        PrinterName = ThePrinter,

                        PrintToFile = true,

                        PrintFileName = tempFile

                    };



                    // Printing to a file sends the report through the printer driver, and the file
                    // receives the raw commands the driver produced. Those commands become
                    // ZPLCommand.
                    PrintToPrinter(settings, settings.DefaultPageSettings, false);

                    // read whatever it spit out

                    ZPLCommand = File.ReadAllText(tempFile);

                    // delete the file

                    File.Delete(tempFile);

                }



                // These catch statements are in place in case the printer has been deleted or never existed.

            }

            catch (Exception)

            {

                // Any failure, such as an unknown printer or a failed temp-file capture, clears
                // the printer name so the report falls back to the default printer. In that case
                // ZPLCommand keeps its previous value.
                PrintOptions.PrinterName = string.Empty;

            }

        }



        /// <summary>

        /// Returns the report's friendly name.

        /// </summary>

        /// <returns></returns>

        public string GetRptFriendlyName()

        {

            return RptFriendlyName;

        }



        public void SetRptFriendlyName(string n)

        {

            // A null or empty name is ignored, so the previous friendly name is kept.
            if (!String.IsNullOrEmpty(n))

                RptFriendlyName = n;

        }



        /// <summary>

        /// Maps the export type.

        /// </summary>

        /// <param name="eo">The eo.</param>

        /// <param name="rEF">The recieved EF.</param>

        /// <param name="outputFileName">Name of the output file.</param>

        private void MapExportType(ExportOptions eo, CmExportFormat rEF, string outputFileName)

        {

            // This maps the application's export formats onto Crystal export types. Any format
            // without a case here falls through to PDF.
            if (rEF == CmExportFormat.Crystal)

            {

                eo.ExportFormatType = ExportFormatType.CrystalReport;

            }

            else

                if (rEF == CmExportFormat.Excel || rEF == CmExportFormat.ExcelBook || rEF == CmExportFormat.Xls || rEF == CmExportFormat.Excel2007)

                {

                    eo.ExportFormatType = ExportFormatType.Excel;

                    ExcelFormatOptions xlsOptions = ExportOptions.CreateExcelFormatOptions();

                    xlsOptions.ShowGridLines = true;

                    eo.ExportFormatOptions = xlsOptions;

                }

                else

                    if (rEF == CmExportFormat.ExcelDataOnly || rEF == CmExportFormat.Xlsx)

                    {

                        eo.ExportFormatType = ExportFormatType.ExcelRecord;

                        ExcelDataOnlyFormatOptions xlOpt = ExportOptions.CreateDataOnlyExcelFormatOptions();

                        eo.ExportFormatOptions = xlOpt;

                    }

                    else

                        if (rEF == CmExportFormat.ExcelWorkbook || rEF == CmExportFormat.ExcelWorkbookData)

                        {

                            // Both workbook formats are actually exported as tab-separated text.
                            eo.ExportFormatType = ExportFormatType.TabSeperatedText;

                        }

                        else

                            if (rEF == CmExportFormat.Image)

                            {

                                // The Image format is exported as a Word document.
                                eo.ExportFormatType = ExportFormatType.WordForWindows;

                            }

                            else

                                if (rEF == CmExportFormat.PrintableText)

                                {

                                    eo.ExportFormatType = ExportFormatType.CharacterSeparatedValues;



                                    CharacterSeparatedValuesFormatOptions fo = ExportOptions.CreateCharacterSeparatedValuesFormatOptions();

                                    // With empty separator and delimiter, the CSV output is plain
                                    // text with no field quoting or separators between values.
                                    fo.SeparatorText = string.Empty;

                                    fo.Delimiter = string.Empty;

                                    fo.ExportMode = CsvExportMode.Standard;

                                    fo.ReportSectionsOption = CsvExportSectionsOption.ExportIsolated;

                                    fo.GroupSectionsOption = CsvExportSectionsOption.ExportIsolated;

                                    eo.ExportFormatOptions = fo;

                                }

                                else

                                    if (rEF == CmExportFormat.Html3)

                                    {

                                        eo.ExportFormatType = ExportFormatType.HTML40;

                                        HTMLFormatOptions ho = ExportOptions.CreateHTMLFormatOptions();

                                        ho.HTMLEnableSeparatedPages = false;

                                        // The file name is also used as the base folder name, so
                                        // the HTML export places its folder alongside the output
                                        // path.
                                        ho.HTMLFileName = outputFileName;

                                        ho.HTMLBaseFolderName = outputFileName;

                                        eo.ExportFormatOptions = ho;

                                    }

                                    else

                                        if (rEF == CmExportFormat.Html3_2)

                                        {

                                            // this really means Html3.2

                                            eo.ExportFormatType = ExportFormatType.HTML32;

                                            HTMLFormatOptions ho = ExportOptions.CreateHTMLFormatOptions();

                                            eo.ExportFormatOptions = ho;

                                            ho.HTMLFileName = outputFileName;

                                            ho.HTMLBaseFolderName = outputFileName;

                                        }

                                        else

                                            if (rEF == CmExportFormat.Rtf)

                                            {

                                                eo.ExportFormatType = ExportFormatType.RichText;

                                                PdfRtfWordFormatOptions ho = ExportOptions.CreatePdfRtfWordFormatOptions();

                                                eo.ExportFormatOptions = ho;

                                            }

                                            else

                                                if (rEF == CmExportFormat.StructuredText)

                                            {

                                                eo.ExportFormatType = ExportFormatType.CharacterSeparatedValues;



                                                CharacterSeparatedValuesFormatOptions fo = ExportOptions.CreateCharacterSeparatedValuesFormatOptions();

                                                fo.GroupSectionsOption = CsvExportSectionsOption.DoNotExport;

                                                // Fields are quoted with double quotes and separated
                                                // by commas. Group sections are left out and report
                                                // sections are exported.
                                                fo.Delimiter = '"'.ToString();

                                                fo.ReportSectionsOption = CsvExportSectionsOption.Export;

                                                fo.ExportMode = CsvExportMode.Standard;

                                                fo.SeparatorText = ",";

                                                eo.ExportFormatOptions = fo;

                                            }

                                            else

                                                if (rEF == CmExportFormat.Pdf)

                                                {

                                                    eo.ExportFormatType = ExportFormatType.PortableDocFormat;

                                                    PdfFormatOptions ho = ExportOptions.CreatePdfFormatOptions();

                                                    eo.ExportFormatOptions = ho;

                                                }

                                                else

                                                    if (rEF == CmExportFormat.TabText)

                                                    {

                                                        eo.ExportFormatType = ExportFormatType.Text;



                                                        TextFormatOptions topt = ExportOptions.CreateTextFormatOptions();

                                                        topt.CharactersPerInch = 16;

                                                        // Zero lines per page means the text export has no
                                                        // page breaks.
                                                        topt.LinesPerPage = 0;

                                                        eo.ExportFormatOptions = topt;

                                                    }

                                                    else

                                                        if (rEF == CmExportFormat.Xml)

                                                        {

                                                            eo.ExportFormatType = ExportFormatType.Xml;



                                                            XmlExportFormatOptions xlOpt = ExportOptions.CreateXmlExportFormatOptions();

                                                            xlOpt.ExportSelection = 0;

                                                            eo.ExportFormatOptions = xlOpt;

                                                        }

                                                        else

                                                        {

                                                            eo.ExportFormatType = ExportFormatType.PortableDocFormat;

                                                        }

        }



        /// <summary>

        /// Exports a report to an external file format.

        /// </summary>

        /// <param name="rEF">The format to export the file to.</param>

        /// <param name="outputFileName">The name of the file to produce.</param>

        public void Export(CmExportFormat rEF, string outputFileName)

        {

            ExportOptions exportOpts = new ExportOptions();

            DiskFileDestinationOptions diskOpts = ExportOptions.CreateDiskFileDestinationOptions();



            // MapExportType only sets the format. The disk destination is applied afterwards, so
            // it is the same for every format.
            MapExportType(exportOpts, rEF, outputFileName);



            exportOpts.ExportDestinationType = ExportDestinationType.DiskFile;

            diskOpts.DiskFileName = outputFileName;

            exportOpts.ExportDestinationOptions = diskOpts;



            Export(exportOpts);

        }

    }

}
