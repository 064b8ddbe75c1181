// Stand-in for DevExpress's XtraUserControl (DevExpress.XtraEditors): a plain WinForms UserControl.
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class XtraUserControl : UserControl
    {
    }
}
