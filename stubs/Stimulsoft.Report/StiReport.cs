// Stand-in for Stimulsoft Reports' report engine (Stimulsoft.Report.StiReport); not served by any
// registry here. Real .mrt/.mdc files can't be read: a report is a plain XML file of its own, below.
// Rendering gives one row of texts per band printed, with no page layout; exports, printing and the
// viewers show those rows.
//
// Report file (Load/Save):
//   <StiReport>
//     <Variable Name="vSites" Category="" Value="1=1" />
//     <SqlDatabase Name="CribMaster" ConnectionString="Data Source=127.0.0.1;..." />
//     <SqlSource Name="Items" Alias="Items" NameInSource="CribMaster">     rows from a query on that database
//       <Sql>SELECT Crib, Item FROM INVENTRY WHERE {vSites} AND SiteID = @pSiteID</Sql>
//       <Parameter Name="pSiteID" Value="&quot;S1&quot;" />
//       <Column Name="Item" Alias="Item" Type="System.String" />
//     </SqlSource>
//     <DataSource Name="Opportunity" Alias="Opportunity" />               rows given through RegData
//     <Page Name="Page1" Width="8.5" Height="11">
//       <HeaderBand Name="TitleBand"><Text Name="ReportTitleText">{ReportName}</Text></HeaderBand>
//       <GroupHeaderBand Name="GroupHeaderBand1" Condition="{Items.Crib}"><Text Name="GroupHeaderText1">Crib {Items.Crib}</Text></GroupHeaderBand>
//       <DataBand Name="DataBand1" DataSource="Items"><Text Name="Text1">{Items.Item}</Text></DataBand>
//       <GroupFooterBand Name="GroupFooterBand1" />
//       <FooterBand Name="FooterBand" />
//     </Page>
//   </StiReport>
// An element is a component's class name without "Sti"; each has the attributes Name, Left, Top,
// Width, Height and Enabled. In texts, queries and parameter values, {Source.Column} is the current
// row's value, {Variable} or {Variable.Member} a variable's value, {"text"} the text; any other
// expression stays as written. In a query they are put in as text; parameters are bound as values;
// the query (SQL Server's) is rewritten for MariaDB by the ORMapper stand-in's SqlServerDialect.
// Rendering: the bands print in page order; a data band prints once per row of its data source (its
// texts, or all the row's values where it has none); the group header bands just before it print
// where their condition's value changes, the group footer bands just after it where a group ends.
// A rendered document (SaveDocument/LoadDocument) is the report file, less its databases, with a
// <Rendered> element of <Row Band=".." Data="true|false"><Cell>..</Cell></Row>.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Dictionary;
using Stimulsoft.Report.Export;
using Stimulsoft.Report.Print;
using Tables = System.Collections.Generic.Dictionary<string, System.Data.DataTable>;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Stimulsoft.Report.Mvc")]

namespace Stimulsoft.Report
{
    public class StiPagesCollection : List<StiPage> { }

    internal class StiRenderedRow
    {
        public string Band;
        public bool Data;
        public List<string> Cells;
    }

    public class StiReport : IDisposable
    {
        private static readonly object Unknown = new object();

        /// <summary>What Print sent to a printer; the stand-in prints nothing.</summary>
        public static readonly List<StiPrintJob> PrintedJobs = new List<StiPrintJob>();

        public StiReport()
        {
            Dictionary = new StiDictionary(this);
            Pages = new StiPagesCollection { new StiPage { Name = "Page1" } };
        }

        /// <summary>The file the report was loaded from or saved to; empty for one loaded from data.</summary>
        public string ReportFile { get; set; } = string.Empty;
        public StiDictionary Dictionary { get; private set; }
        public StiPagesCollection Pages { get; private set; }
        public StiPrinterSettings PrinterSettings { get; set; } = new StiPrinterSettings();
        /// <summary>Kept only: the stand-in renders no pages.</summary>
        public int StopBeforePage { get; set; }
        public bool IsRendered { get { return Rendered != null; } }

        internal List<StiRenderedRow> Rendered { get; private set; }
        /// <summary>The rendered rows; a report not yet rendered is rendered first.</summary>
        internal List<StiRenderedRow> Rows
        {
            get
            {
                if (Rendered == null)
                    Render();
                return Rendered;
            }
        }
        internal Tables Registered { get; } = new Tables(StringComparer.OrdinalIgnoreCase);

        internal string Title
        {
            get
            {
                StiVariable name = Dictionary.Variables["ReportName"];
                return name != null && !string.IsNullOrEmpty(name.Value) ? name.Value
                    : string.IsNullOrEmpty(ReportFile) ? "Report" : Path.GetFileNameWithoutExtension(ReportFile);
            }
        }

        public void Load(string path)
        {
            using (FileStream s = File.OpenRead(path))
                Load(s);
            ReportFile = path;
        }

        public void Load(byte[] data) { Load(new MemoryStream(data)); }

        public void Load(Stream stream) { Read(XDocument.Load(stream).Root); }

        public void Save(string path)
        {
            using (FileStream s = File.Create(path))
                Save(s);
            ReportFile = path;
        }

        public void Save(Stream stream) { Write(false).Save(stream); }

        public void LoadDocument(byte[] data)
        {
            XElement root = XDocument.Load(new MemoryStream(data)).Root;
            Read(root);
            XElement rendered = root.Element("Rendered");
            Rendered = rendered == null ? null : rendered.Elements("Row").Select(r => new StiRenderedRow
            {
                Band = (string)r.Attribute("Band"),
                Data = (bool?)r.Attribute("Data") ?? false,
                Cells = r.Elements("Cell").Select(c => c.Value).ToList()
            }).ToList();
        }

        public void SaveDocument(string path) { File.WriteAllBytes(path, SaveDocumentToByteArray()); }

        public byte[] SaveDocumentToByteArray()
        {
            MemoryStream ms = new MemoryStream();
            Write(true).Save(ms);
            return ms.ToArray();
        }

        /// <summary>
        /// Gives rows to the data sources: each table of a DataSet under its own name, a DataTable or a
        /// list of business objects (their public properties are the columns) under the name given.
        /// </summary>
        public void RegData(string name, object data)
        {
            if (data is DataSet)
                foreach (DataTable t in ((DataSet)data).Tables)
                    Registered[t.TableName] = t;
            else if (data is DataTable)
                Registered[name] = (DataTable)data;
            else
            {
                DataTable t = new DataTable(name);
                PropertyInfo[] props = null;
                foreach (object o in data as IEnumerable ?? new[] { data })
                {
                    if (props == null)
                    {
                        props = o.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0).ToArray();
                        foreach (PropertyInfo p in props)
                            t.Columns.Add(p.Name, typeof(object));
                    }
                    t.Rows.Add(props.Select(p => p.GetValue(o, null) ?? DBNull.Value).ToArray());
                }
                Registered[name] = t;
            }
        }

        public StiComponent GetComponentByName(string name)
        {
            return Pages.SelectMany(p => All(p)).FirstOrDefault(c => c.Name == name);
        }

        public void Render()
        {
            List<StiRenderedRow> rows = new List<StiRenderedRow>();
            foreach (StiPage page in Pages.Where(p => p.Enabled))
            {
                StiComponentsCollection comps = page.Components;
                for (int i = 0; i < comps.Count; i++)
                {
                    if (!comps[i].Enabled || comps[i] is StiGroupHeaderBand || comps[i] is StiGroupFooterBand)
                        continue;
                    StiDataBand band = comps[i] as StiDataBand;
                    if (band == null)
                    {
                        AddRow(rows, comps[i], null, null);
                        continue;
                    }
                    List<StiGroupHeaderBand> heads = new List<StiGroupHeaderBand>();
                    for (int j = i - 1; j >= 0 && comps[j] is StiGroupHeaderBand; j--)
                        heads.Insert(0, (StiGroupHeaderBand)comps[j]);
                    List<StiGroupFooterBand> foots = new List<StiGroupFooterBand>();
                    for (int j = i + 1; j < comps.Count && comps[j] is StiGroupFooterBand; j++)
                        foots.Add((StiGroupFooterBand)comps[j]);
                    RenderData(band, heads, foots, rows);
                }
            }
            Rendered = rows;
        }

        /// <summary>
        /// The rows of a data band with its groups: heads[0] is the outermost group; the footers follow
        /// the data band innermost first. A disabled group header drops its group.
        /// </summary>
        private void RenderData(StiDataBand band, List<StiGroupHeaderBand> heads, List<StiGroupFooterBand> foots, List<StiRenderedRow> rows)
        {
            string src = band.DataSourceName;
            List<int> levels = Enumerable.Range(0, heads.Count).Where(k => heads[k].Enabled).ToList();
            Action<int, DataRow> footer = (level, r) =>
            {
                int f = heads.Count - 1 - levels[level];
                if (f < foots.Count && foots[f].Enabled)
                    AddRow(rows, foots[f], r, src);
            };
            string[] keys = null;
            DataRow prev = null;
            foreach (DataRow r in GetData(src).Rows)
            {
                string[] now = levels.Select(k => Fill(heads[k].Condition == null ? "" : heads[k].Condition.Value, r, src)).ToArray();
                int from = 0;
                if (keys != null)
                {
                    while (from < now.Length && now[from] == keys[from])
                        from++;
                    for (int l = now.Length - 1; l >= from; l--)
                        footer(l, prev);
                }
                for (int l = from; l < now.Length; l++)
                    AddRow(rows, heads[levels[l]], r, src);
                AddRow(rows, band, r, src);
                keys = now;
                prev = r;
            }
            if (prev != null)
                for (int l = levels.Count - 1; l >= 0; l--)
                    footer(l, prev);
        }

        private void AddRow(List<StiRenderedRow> rows, StiComponent c, DataRow r, string src)
        {
            List<string> cells = Texts(c).Select(t => Fill(t.Text == null ? "" : t.Text.Value, r, src)).ToList();
            if (cells.Count == 0 && c is StiDataBand && r != null)
                cells = r.ItemArray.Select(Format).ToList();
            if (cells.Count > 0)
                rows.Add(new StiRenderedRow { Band = c.Name, Data = c is StiDataBand, Cells = cells });
        }

        private static IEnumerable<StiComponent> All(StiComponent c)
        {
            StiContainer k = c as StiContainer;
            return new[] { c }.Concat(k == null ? Enumerable.Empty<StiComponent>() : k.Components.SelectMany(All));
        }

        private static IEnumerable<StiSimpleText> Texts(StiComponent c)
        {
            if (!c.Enabled)
                return Enumerable.Empty<StiSimpleText>();
            StiContainer k = c as StiContainer;
            return c is StiSimpleText ? new[] { (StiSimpleText)c } : k == null ? Enumerable.Empty<StiSimpleText>() : k.Components.SelectMany(Texts);
        }

        internal DataTable GetData(string source)
        {
            DataTable t;
            if (source != null && Registered.TryGetValue(source, out t))
                return t;
            StiSqlSource sql = source == null ? null : Dictionary.DataSources[source] as StiSqlSource;
            return sql != null ? Dictionary.Query(sql) : new DataTable(source);
        }

        /// <summary>The text with each {expression} it holds filled in.</summary>
        internal string Fill(string text, DataRow row, string source)
        {
            return Regex.Replace(text ?? "", @"\{([^{}]*)\}", m =>
            {
                object v = Lookup(m.Groups[1].Value, row, source);
                return v == Unknown ? m.Value : Format(v);
            });
        }

        /// <summary>The value of one expression ("{...}" or bare); an unknown one is its own text.</summary>
        internal object Evaluate(string expr, DataRow row, string source)
        {
            expr = expr.Trim();
            if (expr.Length >= 2 && expr[0] == '{' && expr[expr.Length - 1] == '}')
                expr = expr.Substring(1, expr.Length - 2);
            object v = Lookup(expr, row, source);
            return v == Unknown ? expr : v;
        }

        private object Lookup(string expr, DataRow row, string source)
        {
            expr = expr.Trim();
            if (expr.Length >= 2 && expr[0] == '"' && expr[expr.Length - 1] == '"')
                return expr.Substring(1, expr.Length - 2);
            int dot = expr.IndexOf('.');
            string head = dot < 0 ? expr : expr.Substring(0, dot), member = dot < 0 ? null : expr.Substring(dot + 1);
            if (row != null && member != null && string.Equals(head, source, StringComparison.OrdinalIgnoreCase) && row.Table.Columns.Contains(member))
                return row[member];
            StiVariable v = Dictionary.Variables[head];
            if (v != null)
            {
                if (member == null)
                    return v.ValueObject;
                PropertyInfo p = v.ValueObject == null ? null : v.ValueObject.GetType().GetProperty(member);
                if (p != null)
                    return p.GetValue(v.ValueObject, null);
            }
            return Unknown;
        }

        private static string Format(object v)
        {
            return v == null || v is DBNull ? "" : Convert.ToString(v, CultureInfo.CurrentCulture);
        }

        public void ExportDocument(StiExportFormat format, string fileName)
        {
            using (FileStream s = File.Create(fileName))
                ExportDocument(format, s);
        }

        public void ExportDocument(StiExportFormat format, Stream stream)
        {
            StiExportService.Export(this, format, stream);
        }

        public void Print(bool showPrintDialog) { Print(showPrintDialog, null); }

        /// <summary>
        /// Records the report's text lines as a print job (no dialog is shown); settings that print to a
        /// file get the lines written to that file.
        /// </summary>
        public void Print(bool showPrintDialog, System.Drawing.Printing.PrinterSettings printerSettings)
        {
            List<string> lines = StiExportService.TextLines(this);
            if (printerSettings != null && printerSettings.PrintToFile && !string.IsNullOrEmpty(printerSettings.PrintFileName))
                File.WriteAllLines(printerSettings.PrintFileName, lines);
            StiPrintJob job = printerSettings == null
                ? new StiPrintJob { PrinterName = PrinterSettings.PrinterName, Copies = PrinterSettings.Copies, Lines = lines }
                : new StiPrintJob { PrinterName = printerSettings.PrinterName, Copies = printerSettings.Copies, Lines = lines };
            lock (PrintedJobs)
                PrintedJobs.Add(job);
        }

        /// <summary>Shows the report's text lines in a window.</summary>
        public void Show()
        {
            Form form = new Form { Text = Title, Width = 900, Height = 600 };
            form.Controls.Add(new TextBox
            {
                Multiline = true, ReadOnly = true, WordWrap = false, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill,
                Font = new Font(FontFamily.GenericMonospace, 9), Text = string.Join(Environment.NewLine, StiExportService.TextLines(this))
            });
            form.Show();
        }

        public void Dispose() { }

        private void Read(XElement root)
        {
            Dictionary = new StiDictionary(this);
            Pages = new StiPagesCollection();
            Rendered = null;
            foreach (XElement e in root.Elements())
                switch (e.Name.LocalName)
                {
                    case "Variable":
                        Dictionary.Variables.Add((string)e.Attribute("Category") ?? "", (string)e.Attribute("Name"), (string)e.Attribute("Value"));
                        break;
                    case "SqlDatabase":
                        Dictionary.Databases.Add(new StiSqlDatabase((string)e.Attribute("Name"), (string)e.Attribute("ConnectionString")));
                        break;
                    case "SqlSource":
                    case "DataSource":
                        StiDataSource s = e.Name.LocalName == "DataSource" ? new StiDataSource((string)e.Attribute("Name"), (string)e.Attribute("Alias"))
                            : new StiSqlSource((string)e.Attribute("NameInSource"), (string)e.Attribute("Name"), (string)e.Attribute("Alias"), (string)e.Element("Sql"), true, false);
                        foreach (XElement p in e.Elements("Parameter"))
                            s.Parameters.Add(new StiDataParameter { Name = (string)p.Attribute("Name"), Value = (string)p.Attribute("Value") });
                        foreach (XElement c in e.Elements("Column"))
                            s.Columns.Add((string)c.Attribute("Name"), (string)c.Attribute("Alias"), Type.GetType((string)c.Attribute("Type") ?? "") ?? typeof(object));
                        Dictionary.DataSources.Add(s);
                        break;
                    case "Page":
                        Pages.Add((StiPage)ReadComponent(e));
                        break;
                }
        }

        private static StiComponent ReadComponent(XElement e)
        {
            Type t = typeof(StiComponent).Assembly.GetType("Stimulsoft.Report.Components.Sti" + e.Name.LocalName);
            if (t == null || t.IsAbstract || !typeof(StiComponent).IsAssignableFrom(t))
                throw new FormatException("Not a report component: " + e.Name.LocalName);
            StiComponent c = (StiComponent)Activator.CreateInstance(t);
            c.Name = (string)e.Attribute("Name");
            c.Left = (double?)e.Attribute("Left") ?? 0;
            c.Top = (double?)e.Attribute("Top") ?? 0;
            c.Width = (double?)e.Attribute("Width") ?? 0;
            c.Height = (double?)e.Attribute("Height") ?? 0;
            c.Enabled = (bool?)e.Attribute("Enabled") ?? true;
            if (c is StiDataBand)
                ((StiDataBand)c).DataSourceName = (string)e.Attribute("DataSource");
            if (c is StiGroupHeaderBand && e.Attribute("Condition") != null)
                ((StiGroupHeaderBand)c).Condition = new StiGroupConditionExpression((string)e.Attribute("Condition"));
            if (c is StiSimpleText)
                ((StiSimpleText)c).Text = e.Value;
            if (c is StiContainer)
                ((StiContainer)c).Components.AddRange(e.Elements().Select(ReadComponent));
            return c;
        }

        private XDocument Write(bool document)
        {
            XElement root = new XElement("StiReport",
                Dictionary.Variables.Select(v => new XElement("Variable", new XAttribute("Name", v.Name), new XAttribute("Category", v.Category ?? ""), new XAttribute("Value", v.Value ?? ""))),
                document ? null : Dictionary.Databases.OfType<StiSqlDatabase>().Select(d => new XElement("SqlDatabase", new XAttribute("Name", d.Name ?? ""), new XAttribute("ConnectionString", d.ConnectionString ?? ""))),
                Dictionary.DataSources.Select(s =>
                {
                    StiSqlSource sql = s as StiSqlSource;
                    return new XElement(sql == null ? "DataSource" : "SqlSource", new XAttribute("Name", s.Name ?? ""), new XAttribute("Alias", s.Alias ?? ""),
                        sql == null ? null : new XAttribute("NameInSource", sql.NameInSource ?? ""),
                        sql == null ? null : new XElement("Sql", sql.SqlCommand ?? ""),
                        s.Parameters.Select(p => new XElement("Parameter", new XAttribute("Name", p.Name ?? ""), new XAttribute("Value", p.Value ?? ""))),
                        s.Columns.Select(c => new XElement("Column", new XAttribute("Name", c.Name ?? ""), new XAttribute("Alias", c.Alias ?? ""), new XAttribute("Type", (c.Type ?? typeof(object)).FullName))));
                }),
                Pages.Select(WriteComponent));
            if (document && Rendered != null)
                root.Add(new XElement("Rendered", Rendered.Select(r => new XElement("Row", new XAttribute("Band", r.Band ?? ""), new XAttribute("Data", r.Data),
                    r.Cells.Select(v => new XElement("Cell", v))))));
            return new XDocument(root);
        }

        private static XElement WriteComponent(StiComponent c)
        {
            Func<string, double, XAttribute> size = (n, v) => v == 0 ? null : new XAttribute(n, v);
            XElement e = new XElement(c.GetType().Name.Substring(3), new XAttribute("Name", c.Name ?? ""),
                size("Left", c.Left), size("Top", c.Top), size("Width", c.Width), size("Height", c.Height),
                c.Enabled ? null : new XAttribute("Enabled", false));
            if (c is StiDataBand)
                e.Add(new XAttribute("DataSource", ((StiDataBand)c).DataSourceName ?? ""));
            if (c is StiGroupHeaderBand && ((StiGroupHeaderBand)c).Condition != null)
                e.Add(new XAttribute("Condition", ((StiGroupHeaderBand)c).Condition.Value ?? ""));
            if (c is StiSimpleText && ((StiSimpleText)c).Text != null)
                e.Add(((StiSimpleText)c).Text.Value);
            if (c is StiContainer)
                e.Add(((StiContainer)c).Components.Select(WriteComponent));
            return e;
        }
    }
}
