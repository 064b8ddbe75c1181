// Stand-in for DevExpress.Web's editor properties: what a column's or settings' editor is set to.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DevExpress.Web {
    public class EditButton {
        public string Text { get; set; }
        public bool Visible { get; set; } = true;
    }
    public class SpinButtons {
        public bool ShowIncrementButtons { get; set; } = true;
        public bool ShowLargeIncrementButtons { get; set; }
    }
    public abstract class EditPropertiesBase {
        public bool EncodeHtml { get; set; } = true;
        public AppearanceStyle Style { get; } = new AppearanceStyle();
        public string DisplayFormatString { get; set; }
        public string NullDisplayText { get; set; }
        public string NullText { get; set; }
        public ValidationSettings ValidationSettings { get; } = new ValidationSettings();
        public EditClientSideEvents ClientSideEvents { get; } = new EditClientSideEvents();
        public System.Web.UI.WebControls.Unit Width { get; set; }
    }
    /// <summary>Base of the properties of the value editors.</summary>
    public abstract class EditProperties : EditPropertiesBase { }
    public class ButtonEditProperties : TextBoxProperties { }
    public class DropDownEditProperties : TextBoxProperties { }
    /// <summary>
    /// The time editor's properties derive from the date editor's properties in this stub, so they
    /// carry a calendar and a drop-down button. In DevExpress, they derive from the spin editor's
    /// base properties instead.
    /// </summary>
    public class TimeEditProperties : DateEditProperties { }
    public class RadioButtonProperties : CheckBoxProperties { }
    /// <summary>
    /// The check-box list and radio-button list properties take the combo box's members in this
    /// stub, including the drop-down button. In DevExpress, both derive from the list editors'
    /// properties instead.
    /// </summary>
    public class CheckBoxListProperties : ComboBoxProperties { }
    public class RadioButtonListProperties : ComboBoxProperties { }
    public class CalendarProperties {
        public ImageProperties NextMonthImage { get; } = new ImageProperties();
        public ImageProperties NextYearImage { get; } = new ImageProperties();
        public ImageProperties PrevMonthImage { get; } = new ImageProperties();
        public ImageProperties PrevYearImage { get; } = new ImageProperties();
    }
    public class ListBoxColumn {
        public ListBoxColumn(string fieldName) { FieldName = fieldName; }
        public ListBoxColumn(string fieldName, string caption) : this(fieldName) { Caption = caption; }
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public System.Web.UI.WebControls.Unit Width { get; set; }
    }
    public class ListBoxColumnCollection : Collection<ListBoxColumn> {
        public ListBoxColumn Add(string fieldName) { var c = new ListBoxColumn(fieldName); Add(c); return c; }
        public ListBoxColumn Add(string fieldName, string caption) { var c = new ListBoxColumn(fieldName, caption); Add(c); return c; }
        public ListBoxColumn Add(string fieldName, string caption, System.Web.UI.WebControls.Unit width) { var c = Add(fieldName, caption); c.Width = width; return c; }
    }
    public class TextBoxProperties : EditProperties {
        public bool Password { get; set; }
        public int MaxLength { get; set; }
    }
    public class MemoProperties : EditProperties {
        public int Rows { get; set; }
        public int MaxLength { get; set; }
    }
    public class CheckBoxProperties : EditProperties {
        public object ValueChecked { get; set; } = true;
        public object ValueUnchecked { get; set; } = false;
        public Type ValueType { get; set; }
    }
    public class HyperLinkProperties : EditProperties {
        public string NavigateUrlFormatString { get; set; }
        public string TextField { get; set; }
        public string Target { get; set; }
    }
    public class DateEditProperties : EditProperties {
        public string EditFormatString { get; set; }
        public CalendarProperties CalendarProperties { get; } = new CalendarProperties();
        public EditButton DropDownButton { get; } = new EditButton();
    }
    public class SpinEditProperties : EditProperties {
        public decimal MinValue { get; set; }
        public decimal MaxValue { get; set; }
        public SpinEditNumberType NumberType { get; set; }
        public bool ShowOutOfRangeWarning { get; set; } = true;
        public bool AllowNull { get; set; } = true;
        public SpinButtons SpinButtons { get; } = new SpinButtons();
        public int DecimalPlaces { get; set; }
    }
    public class ListEditItem {
        public ListEditItem() { }
        public ListEditItem(string text, object value) { Text = text; Value = value; }
        public string Text { get; set; }
        public object Value { get; set; }
    }
    public class ListEditItemCollection : Collection<ListEditItem> {
        /// <summary>Items are added as they are; any other value becomes an item shown as its own text.</summary>
        public void AddRange(ICollection values) { foreach(object value in values) Add(value as ListEditItem ?? new ListEditItem(Convert.ToString(value), value)); }
        public ListEditItem Add(string text, object value) { var item = new ListEditItem(text, value); Add(item); return item; }
    }
    public class ComboBoxProperties : EditProperties {
        public ComboBoxProperties() { Items = new ListEditItemCollection(); }
        public ListEditItemCollection Items { get; private set; }
        public object DataSource { get; set; }
        public string TextField { get; set; }
        public string ValueField { get; set; }
        public Type ValueType { get; set; }
        public ListBoxColumnCollection Columns { get; } = new ListBoxColumnCollection();
        public EditButton DropDownButton { get; } = new EditButton();
    }
}
