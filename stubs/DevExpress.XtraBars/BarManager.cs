// Stand-in for DevExpress's bar manager (DevExpress.XtraBars): it holds the bar items with their captions.
// It does not draw bars.
using System.Collections.Generic;
using System.ComponentModel;

namespace DevExpress.XtraBars
{
    public class BarItem : Component
    {
        public string Name { get; set; }
        public string Caption { get; set; }
    }

    public class BarButtonItem : BarItem
    {
    }

    public class BarManager : Component
    {
        public List<BarItem> Items { get; } = new List<BarItem>();
    }
}
