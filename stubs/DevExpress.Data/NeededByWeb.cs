// Stand-in for DevExpress.Data: only the declarations the web stand-ins (DevExpress.Web, 010's
// DevExpress.Web.Mvc) need; merged with the full DevExpress.Data stand-in.
namespace DevExpress.Data {
    public enum ColumnSortOrder { None = 0, Ascending = 1, Descending = 2 }
}
namespace DevExpress.Data.Filtering {
    public abstract class CriteriaOperator { }
}
