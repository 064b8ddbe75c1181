using DevExpress.DashboardCommon.Viewer;
using DevExpress.Utils;
using DevExpress.Utils.Localization;

namespace DevExpress.DashboardWeb.Native {
    /// <summary>
    /// Computes a property value each time it is called.
    /// </summary>
    public delegate object JSONPropertyValueGetter();
}
