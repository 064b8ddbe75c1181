/*
 * Drives the Crystal 2008 viewer control and viewer window made by CmCrystalFactory. Show picks
 * the side panel from the report: the parameter panel when it has a parameter, the group tree when
 * it has groups, otherwise none. RemoveFluff hides the toolbar, status bar and background edge.
 * The window becomes visible, takes the report's friendly name as its title and shows the report
 * through its inner control.
 */
using System.Windows.Forms;
using CrystalDecisions.Windows.Forms;
using ValviVik.Crystal.Crystal2008;
using ValviVik.Crystal.Interface;
using Xunit;

namespace ValviVik.Tests.Crystal2008
{
    /// <summary>WinForms under Mono: these need an X display (xvfb-run).</summary>
    public class CmCrystalControlTests
    {
        [Fact]
        public void ShowPicksTheSidePanelFromGroupsAndParameters()
        {
            ICmCrystalFactory factory = new CmCrystalFactory();
            // The string given at creation is what GetReportString returns later.
            using (CmCrystalControl control = (CmCrystalControl)factory.CreateControl("Items.rpt"))
            {
                CrystalReportViewer viewer = control.CrystalReportControl1;
                CmCrystalReport grouped = ReportFiles.Open(ReportFiles.Items(true));
                control.SetReportSource(grouped);
                control.Show(grouped);
                Assert.Same(grouped, viewer.ReportSource);
                Assert.Equal(ToolPanelViewType.GroupTree, viewer.ToolPanelView);
                Assert.True(viewer.ShowGroupTreeButton);
                Assert.False(viewer.ShowParameterPanelButton);

                CmCrystalReport withParameter = ReportFiles.Open(ReportFiles.Write(
                    "<Report><Table Name='ITEM'><Field Name='Crib' /></Table><Parameter Name='Crib' /><Group Field='{ITEM.Crib}' /></Report>"));
                // This report has both a parameter and a group, and the parameter panel wins.
                control.Show(withParameter);
                Assert.Equal(ToolPanelViewType.ParameterPanel, viewer.ToolPanelView);

                CmCrystalReport plain = ReportFiles.Open(ReportFiles.Write("<Report><Table Name='ITEM'><Field Name='Crib' /></Table></Report>"));
                // No group and no parameter, so no panel.
                control.Show(plain);
                Assert.Equal(ToolPanelViewType.None, viewer.ToolPanelView);

                Assert.Equal("Items.rpt", control.GetReportString());
                control.RemoveFluff();
                Assert.False(viewer.DisplayToolbar);
                Assert.False(viewer.DisplayStatusBar);
                Assert.False(viewer.DisplayBackgroundEdge);
            }
        }

        [Fact]
        public void ViewerWindowShowsTheReportUnderItsFriendlyName()
        {
            CmCrystalReport rpt = ReportFiles.Open(ReportFiles.Items(true));
            rpt.SetRptFriendlyName("Items by Crib");
            using (Form viewer = (Form)new CmCrystalFactory().CreateViewer())
            {
                ((ICmCrystalViewer)viewer).SetReportSource(rpt);
                ((ICmCrystalViewer)viewer).Show(rpt);
                Assert.True(viewer.Visible);
                Assert.Equal("Items by Crib", viewer.Text);
                Assert.Same(rpt, ((CmCrystalViewer)viewer).CmCrystalControl1.CrystalReportControl1.ReportSource);
            }
        }
    }
}
