// Stand-in for Crystal Reports' WinForms report viewer (CrystalDecisions.Windows.Forms): a plain
// WinForms control that shows the report's rows in a grid, with a toolbar, a side panel (the group
// tree or the parameter list) and a status bar. It does not lay out report pages.
using System;
using System.Linq;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.ReportAppServer.ClientDoc;

namespace CrystalDecisions.Windows.Forms
{
    public enum ToolPanelViewType { None, GroupTree, ParameterPanel }

    public class CrystalReportViewer : UserControl
    {
        private readonly ToolStrip _toolbar = new ToolStrip();
        private readonly ToolStripButton _groupTreeButton = new ToolStripButton("Group Tree");
        private readonly ToolStripButton _parameterButton = new ToolStripButton("Parameters");
        private readonly Panel _toolPanel = new Panel { Dock = DockStyle.Left, Width = 200 };
        private readonly TreeView _groupTree = new TreeView { Dock = DockStyle.Fill };
        private readonly ListBox _parameters = new ListBox { Dock = DockStyle.Fill };
        private readonly DataGridView _grid = new DataGridView
        {
            Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells
        };
        private readonly StatusStrip _statusBar = new StatusStrip();
        private readonly ToolStripStatusLabel _status = new ToolStripStatusLabel();
        private object _reportSource;
        private ToolPanelViewType _toolPanelView = ToolPanelViewType.GroupTree;
        private bool _displayToolbar = true, _displayStatusBar = true;

        public CrystalReportViewer()
        {
            _groupTreeButton.Click += (s, e) => ToolPanelView = ToolPanelView == ToolPanelViewType.GroupTree ? ToolPanelViewType.None : ToolPanelViewType.GroupTree;
            _parameterButton.Click += (s, e) => ToolPanelView = ToolPanelView == ToolPanelViewType.ParameterPanel ? ToolPanelViewType.None : ToolPanelViewType.ParameterPanel;
            _toolbar.Items.AddRange(new ToolStripItem[] { _groupTreeButton, _parameterButton });
            _statusBar.Items.Add(_status);
            _toolPanel.Controls.Add(_groupTree);
            _toolPanel.Controls.Add(_parameters);
            Controls.Add(_grid);
            Controls.Add(_toolPanel);
            Controls.Add(_toolbar);
            Controls.Add(_statusBar);
            ShowToolPanel();
        }

        /// <summary>A ReportDocument, or the path of a report file to load.</summary>
        public object ReportSource
        {
            get { return _reportSource; }
            set
            {
                ReportDocument report = ReportDocument.FromSource(value);
                _reportSource = value;
                ShowReport(report == null ? null : report.Doc);
            }
        }

        public int ActiveViewIndex { get; set; }

        public ToolPanelViewType ToolPanelView
        {
            get { return _toolPanelView; }
            set { _toolPanelView = value; ShowToolPanel(); }
        }

        public int ToolPanelWidth
        {
            get { return _toolPanel.Width; }
            set { _toolPanel.Width = value; }
        }

        public bool ShowGroupTreeButton
        {
            get { return _groupTreeButton.Available; }
            set { _groupTreeButton.Available = value; }
        }

        public bool ShowParameterPanelButton
        {
            get { return _parameterButton.Available; }
            set { _parameterButton.Available = value; }
        }

        public bool DisplayToolbar
        {
            get { return _displayToolbar; }
            set { _displayToolbar = value; _toolbar.Visible = value; }
        }

        public bool DisplayStatusBar
        {
            get { return _displayStatusBar; }
            set { _displayStatusBar = value; _statusBar.Visible = value; }
        }

        /// <summary>The margin drawn round the report.</summary>
        public bool DisplayBackgroundEdge
        {
            get { return Padding.All > 0; }
            set { Padding = value ? new Padding(6) : Padding.Empty; }
        }

        private void ShowToolPanel()
        {
            _toolPanel.Visible = _toolPanelView != ToolPanelViewType.None;
            _groupTree.Visible = _toolPanelView == ToolPanelViewType.GroupTree;
            _parameters.Visible = _toolPanelView == ToolPanelViewType.ParameterPanel;
            _groupTreeButton.Checked = _groupTree.Visible && _toolPanel.Visible;
            _parameterButton.Checked = _parameters.Visible && _toolPanel.Visible;
        }

        private void ShowReport(ReportClientDocument doc)
        {
            _grid.Rows.Clear();
            _grid.Columns.Clear();
            _groupTree.Nodes.Clear();
            _parameters.Items.Clear();
            _status.Text = "";
            if (doc == null)
                return;
            foreach (var field in doc.Columns)
                _grid.Columns.Add(field.Name, ReportWriter.Heading(field));
            var rows = doc.OrderedRows();
            foreach (string[] row in rows)
                _grid.Rows.Add(row.Cast<object>().Take(doc.Columns.Count).ToArray());
            // The group tree lists the distinct values of the first group only, as flat nodes,
            // where the Crystal Reports viewer nests every group level and navigates to the group
            // clicked.
            var group = doc.DataDefinition.Groups.FirstOrDefault();
            int c = group == null ? -1 : doc.Columns.IndexOf(group.ConditionField);
            if (c >= 0)
                foreach (string value in rows.Select(r => r[c]).Distinct())
                    _groupTree.Nodes.Add(value);
            // The parameter panel lists parameter names only; the Crystal Reports viewer lets the
            // user see and change the parameter values there.
            foreach (var p in doc.DataDefinition.ParameterItems)
                _parameters.Items.Add(p.Name);
            _status.Text = string.Format("Records: {0}", rows.Count);
        }
    }
}
