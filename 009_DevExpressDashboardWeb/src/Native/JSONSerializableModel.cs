/*
 * Declares a parameterless delegate that returns a JSON property value as object.
 */
using DevExpress.Utils;

namespace DevExpress.DashboardWeb.Native {
    public delegate object JSONPropertyValueGetter();
}
