// Stand-in for DevExpress.XtraPivotGrid.Data's filter items: the values of a pivot field's filter
// with their checked state, and for group filters their place in the value hierarchy.
namespace DevExpress.XtraPivotGrid.Data {
    public class PivotGridFilterItem {
        public PivotGridFilterItem(object value, string text, bool? isChecked, bool isVisible) {
            Value = value; Text = text; IsChecked = isChecked; IsVisible = isVisible;
        }
        public object Value { get; private set; }
        public string Text { get; private set; }
        public bool? IsChecked { get; set; }
        public bool IsVisible { get; private set; }
    }
    public class PivotGroupFilterItem : PivotGridFilterItem {
        public PivotGroupFilterItem(PivotGroupFilterItem parent, int level, object value, string text, bool? isChecked, bool isVisible)
            : base(value, text, isChecked, isVisible) {
            Parent = parent; Level = level;
        }
        public PivotGroupFilterItem Parent { get; private set; }
        public int Level { get; private set; }
    }
}
