using System;
using System.Drawing;
using System.Windows.Forms;
using ValviVik.Crystal.Interface;

namespace ValviVik.Crystal.Crystal2008
{
    /// <summary>
    /// The report window the factory hands out when the caller has no viewer of its own: a form
    /// filled by a CmCrystalControl, titled with the report's friendly name (else its file name).
    /// Show does not wait for the window to close.
    /// </summary>
    public class CmCrystalViewer : Form, ICmCrystalViewer
    {
        private CmCrystalControl cmCrystalControl1;

        public CmCrystalControl CmCrystalControl1
        {
            get { return cmCrystalControl1; }
        }

        public CmCrystalViewer()
        {
            InitializeComponent();
        }

        public void SetReportSource(ICmCrystal cRpt)
        {
            cmCrystalControl1.SetReportSource(cRpt);
        }

        public void Show(ICmCrystal cRpt)
        {
            string name = cRpt.GetRptFriendlyName();
            this.Text = String.IsNullOrEmpty(name) ? cRpt.GetRptName() : name;
            cmCrystalControl1.Show(cRpt);
            this.Show();
        }

        private void InitializeComponent()
        {
            this.cmCrystalControl1 = new CmCrystalControl();
            this.SuspendLayout();
            this.cmCrystalControl1.Dock = DockStyle.Fill;
            this.cmCrystalControl1.Name = "cmCrystalControl1";
            this.ClientSize = new Size(800, 600);
            this.Controls.Add(this.cmCrystalControl1);
            this.Name = "CmCrystalViewer";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
    }
}
