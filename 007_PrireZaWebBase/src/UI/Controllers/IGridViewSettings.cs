using DevExpress.Web.Mvc;
using DevExpress.XtraCharts;
using DevExpress.XtraCharts.Native;
using System.Web;
using ValviVik.CribMaster.Data.WebUI;

namespace PrireZa.Web.Base.UI.Controllers
{
    /// <summary>
    /// Lets a caller persist the view settings of a DevExpress MVC grid.
    /// </summary>
    public interface IGridViewSettings
    {
        void SaveViewSettings(GridViewSettings grid);
    }
}
