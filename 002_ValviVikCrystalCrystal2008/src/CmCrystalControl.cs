/*
 * Hosts a Crystal Reports viewer inside a DevExpress user control and adjusts its side tool panel
 * to the report it shows. Show reads the report's group and parameter counts, then picks the panel
 * and hides the buttons for the parts that are absent. A report name can be stored at construction
 * and read back through GetReportString.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using ValviVik.Crystal.Interface;
using CrystalDecisions.Windows.Forms;

namespace ValviVik.Crystal.Crystal2008
{
    public class CmCrystalControl : XtraUserControl, ICmCrystalViewer, ICmCrystalControl
    {
        /// <summary>
        /// Set only by the string constructor and returned unchanged by GetReportString, so it
        /// stays null after the parameterless constructor.
        /// </summary>
        private String _report;
        private IContainer components;
        private CrystalReportViewer crystalReportControl1;
        private LayoutControl layoutControl1;
        private LayoutControlGroup layoutControlGroup1;

        public CrystalReportViewer CrystalReportControl1
        {
            get { return crystalReportControl1; }
        }

        public CmCrystalControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chaining to this() runs InitializeComponent before the name is stored.
        /// </summary>
        public CmCrystalControl(string report)
            : this()
        {
            _report = report;
        }

        public void SetReportSource(ICmCrystal cRpt)
        {
            CrystalReportControl1.ReportSource = cRpt;
        }

        public void Show(ICmCrystal cRpt)
        {
            // Example: 3 groups and 0 parameters gives GroupTree with the parameter button hidden;
            // 0 groups and 2 parameters gives ParameterPanel with the group tree button hidden.
            if (cRpt.GetNGroups() == 0 && cRpt.GetNParams() == 0)
            {
                CrystalReportControl1.ToolPanelView = ToolPanelViewType.None;
            }
            else if (cRpt.GetNParams() == 0)
            {
                CrystalReportControl1.ToolPanelView = ToolPanelViewType.GroupTree;
            }
            else
            {
                CrystalReportControl1.ToolPanelView = ToolPanelViewType.ParameterPanel;
            }
            if (cRpt.GetNGroups() == 0)
            {
                CrystalReportControl1.ShowGroupTreeButton = false;
            }
            if (cRpt.GetNParams() == 0)
            {
                CrystalReportControl1.ShowParameterPanelButton = false;
            }
            // Calls the parameterless Control.Show, not this overload.
            this.Show();
        }

        public String GetReportString()
        {
            return _report;
        }

        /// <summary>
        /// Hides the viewer's chrome only and leaves the tool panel settings from Show unchanged.
        /// </summary>
        public void RemoveFluff()
        {
            crystalReportControl1.DisplayToolbar = false;
            crystalReportControl1.DisplayStatusBar = false;
            crystalReportControl1.DisplayBackgroundEdge = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The viewer is added before layoutControl1, and both fill the whole control.
        /// </summary>
        private void InitializeComponent()
        {
            this.crystalReportControl1 = new CrystalReportViewer();
            this.layoutControl1 = new LayoutControl();
            this.layoutControlGroup1 = new LayoutControlGroup();
            ((ISupportInitialize)(this.layoutControl1)).BeginInit();
            ((ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            this.SuspendLayout();
            // 
            // crystalReportControl1
            // 
            this.crystalReportControl1.ActiveViewIndex = -1;
            this.crystalReportControl1.BorderStyle = BorderStyle.FixedSingle;
            this.crystalReportControl1.Cursor = Cursors.Arrow;
            this.crystalReportControl1.Dock = DockStyle.Fill;
            this.crystalReportControl1.Location = new Point(0, 0);
            this.crystalReportControl1.Margin = new Padding(2, 2, 2, 2);
            this.crystalReportControl1.Name = "crystalReportControl1";
            this.crystalReportControl1.Size = new Size(509, 448);
            this.crystalReportControl1.TabIndex = 0;
            this.crystalReportControl1.ToolPanelWidth = 150;
            // 
            // layoutControl1
            // 
            this.layoutControl1.Dock = DockStyle.Fill;
            this.layoutControl1.Location = new Point(0, 0);
            this.layoutControl1.Margin = new Padding(2, 2, 2, 2);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControl1.Size = new Size(509, 448);
            this.layoutControl1.TabIndex = 0;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.CustomizationFormText = "layoutControlGroup1";
            this.layoutControlGroup1.Location = new Point(0, 0);
            this.layoutControlGroup1.Name = "layoutControlGroup1";
            this.layoutControlGroup1.Size = new Size(509, 448);
            this.layoutControlGroup1.Text = "layoutControlGroup1";
            this.layoutControlGroup1.TextVisible = false;
            // 
            // CmCrystalControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.crystalReportControl1);
            this.Controls.Add(this.layoutControl1);
            this.Margin = new Padding(2, 2, 2, 2);
            this.Name = "CmCrystalControl";
            this.Size = new Size(509, 448);
            ((ISupportInitialize)(this.layoutControl1)).EndInit();
            ((ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
