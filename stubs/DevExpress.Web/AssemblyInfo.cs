// Stand-in for DevExpress.Web: the DevExpress parts built on it may override its
// protected internal members, as DevExpress's own assemblies do.
using System.Runtime.CompilerServices;
[assembly: InternalsVisibleTo("DevExpress.DashboardWeb")]
[assembly: InternalsVisibleTo("DevExpress.Web.Mvc")]
