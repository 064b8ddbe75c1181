// Stand-in for DevExpress's layout control (DevExpress.XtraLayout): a plain WinForms container that
// holds a tree of layout groups and items with their captions. It does not arrange controls.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraLayout
{
    public class BaseLayoutItem : Component
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public string CustomizationFormText { get; set; }
        public bool TextVisible { get; set; } = true;
        public Point Location { get; set; }
        public Size Size { get; set; }
    }

    public class LayoutControlItem : BaseLayoutItem
    {
    }

    public class LayoutControlGroup : BaseLayoutItem, ISupportInitialize
    {
        public List<BaseLayoutItem> Items { get; } = new List<BaseLayoutItem>();

        public T AddItem<T>(T item) where T : BaseLayoutItem
        {
            Items.Add(item);
            return item;
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class TabbedControlGroup : BaseLayoutItem
    {
        public List<LayoutControlGroup> TabPages { get; } = new List<LayoutControlGroup>();

        public LayoutControlGroup AddTabPage(string text)
        {
            LayoutControlGroup page = new LayoutControlGroup { Text = text };
            TabPages.Add(page);
            return page;
        }
    }

    public class LayoutControl : Panel, ISupportInitialize
    {
        public LayoutControlGroup Root { get; set; } = new LayoutControlGroup();

        /// <summary>
        /// BeginInit and EndInit do nothing here. DevExpress's LayoutControl suspends layout
        /// between them and then updates it.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }
    }
}
