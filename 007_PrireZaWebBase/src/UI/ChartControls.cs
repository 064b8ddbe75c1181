/*
 * Property holders for DevExpress chart view settings. The bar options build up through
 * inheritance: the chart view type, then a show-labels flag, then a rotated flag. The pie options
 * are a separate class that carries only the view type.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using DevExpress.XtraCharts;


namespace PrireZa.Web.Base.UI
{
    public class ChartBarViewsTypeOptions
    {
        private ViewType view;
        public ViewType View
        {

            get { return this.view; }
            set { this.view = value; }
        }
    }
    public class ChartShowLabelsDemoOptions : ChartBarViewsTypeOptions
    {
        private bool showLabels;
        public bool ShowLabels
        {
            get { return this.showLabels; }
            set { this.showLabels = value; }
        }
    }
    /// <summary>
    /// Exposes View, ShowLabels and Rotated through two levels of base classes.
    /// </summary>
    public class ChartBarViewsDemoOptions : ChartShowLabelsDemoOptions
    {
        private bool rotated;
        public bool Rotated
        {
            get { return this.rotated; }
            set { this.rotated = value; }
        }
    }
    public class ChartPieViewsTypeOptions
    {
        private ViewType view;
        public ViewType View
        {
            get { return this.view; }
            set { this.view = value; }
        }
    }
}
