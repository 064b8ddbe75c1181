// Stand-in for DevExpress's tab control (DevExpress.XtraTab): the plain WinForms TabControl and TabPage.
using System.Windows.Forms;

namespace DevExpress.XtraTab
{
    public class XtraTabControl : TabControl
    {
    }

    public class XtraTabPage : TabPage
    {
    }
}
