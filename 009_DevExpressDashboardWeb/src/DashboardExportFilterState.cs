/*
 * Enumerations for export options (filter placement, per-item size modes, Excel and image formats,
 * page layout, scale mode) and for the working mode and theme; every member has an explicit value.
 */
namespace DevExpress.DashboardWeb {
    public enum DashboardExportFilterState {
        None = 0,
        Below = 1,
        SeparatePage = 2
    }
    public enum ChartExportSizeMode {
        None = 0,
        Stretch = 1,
        Zoom = 2
    }
    /// <summary>
    /// Has no member with value 1, so Zoom keeps the value 2 it has in the chart and range filter
    /// size modes.
    /// </summary>
    public enum MapExportSizeMode {
        None = 0,
        Zoom = 2
    }
    public enum TreemapExportSizeMode {
        None = 0,
        Zoom = 2
    }
    public enum RangeFilterExportSizeMode {
        None = 0,
        Stretch = 1,
        Zoom = 2
    }
    public enum DashboardExportExcelFormat {
        Csv = 0,
        Xls = 1,
        Xlsx = 2
    }
    public enum DashboardExportImageFormat {
        Png = 0,
        Gif = 1,
        Jpg = 2
    }
    public enum WorkingMode {
        Designer = 0,
        Viewer = 1
    }
    public enum DashboardTheme {
        Light = 0,
        Dark = 1,
    }
    public enum DashboardExportPageLayout {
        Portrait = 0,
        Landscape = 1
    }
    public enum DashboardExportScaleMode {
        None = 0,
        UseScaleFactor = 1,
        AutoFitToPageWidth = 2,
        AutoFitWithinOnePage = 3,
    }
}
