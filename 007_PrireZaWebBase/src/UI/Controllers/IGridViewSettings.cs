/*
 * Contract for saving a DevExpress MVC grid's view settings.
 */
using DevExpress.Web.Mvc;
using DevExpress.XtraCharts;
using System.Web;

namespace PrireZa.Web.Base.UI.Controllers
{
    public interface IGridViewSettings
    {
        void SaveViewSettings(GridViewSettings grid);
    }
}
