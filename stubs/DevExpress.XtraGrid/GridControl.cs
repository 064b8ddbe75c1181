// Stand-in for DevExpress's grid (DevExpress.XtraGrid): a plain WinForms control that holds its views
// and their columns with their captions. It does not show data.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid
{
    /// <summary>
    /// This stub has no DataSource and draws nothing. XtraGrid's GridControl binds to data and
    /// displays it through its views.
    /// </summary>
    public class GridControl : Control
    {
        public List<BaseView> ViewCollection { get; } = new List<BaseView>();

        public BaseView MainView { get; set; }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class GridColumn : Component
    {
        public string Name { get; set; }
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public bool Visible { get; set; } = true;
    }

    public class GridColumnCollection : Collection<GridColumn>
    {
        public GridColumn AddField(string fieldName)
        {
            GridColumn column = new GridColumn { FieldName = fieldName, Caption = fieldName };
            Add(column);
            return column;
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public class BaseView : Component
    {
        /// <summary>The view is listed in the grid's ViewCollection.</summary>
        public BaseView(GridControl grid)
        {
            GridControl = grid;
            if (grid != null)
                grid.ViewCollection.Add(this);
        }

        public GridControl GridControl { get; private set; }
    }

    public class ColumnView : BaseView
    {
        public ColumnView(GridControl grid) : base(grid) { }

        public GridColumnCollection Columns { get; } = new GridColumnCollection();
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class GridView : DevExpress.XtraGrid.Views.Base.ColumnView
    {
        public GridView(GridControl grid) : base(grid) { }
    }
}

namespace DevExpress.XtraGrid.Views.Layout
{
    public class LayoutView : DevExpress.XtraGrid.Views.Base.ColumnView
    {
        public LayoutView(GridControl grid) : base(grid) { }
    }
}
