// Stand-in for DevExpress.XtraCharts: the chart series view kinds the product's chart options name.
namespace DevExpress.XtraCharts {
    public enum ViewType { Bar, StackedBar, FullStackedBar, SideBySideStackedBar, Point, Line, StepLine, Spline, Area, StackedArea, Pie, Doughnut, Pie3D, Doughnut3D, Bar3D }
}
