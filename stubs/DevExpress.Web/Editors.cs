// Stand-in for DevExpress.Web's editor properties: what a column's or settings' editor is set to.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DevExpress.Web {
    public abstract class EditPropertiesBase {
        public string DisplayFormatString { get; set; }
        public string NullDisplayText { get; set; }
    }
    public class TextBoxProperties : EditPropertiesBase {
        public int MaxLength { get; set; }
    }
    public class MemoProperties : EditPropertiesBase {
        public int Rows { get; set; }
        public int MaxLength { get; set; }
    }
    public class CheckBoxProperties : EditPropertiesBase { }
    public class HyperLinkProperties : EditPropertiesBase {
        public string NavigateUrlFormatString { get; set; }
        public string TextField { get; set; }
        public string Target { get; set; }
    }
    public class DateEditProperties : EditPropertiesBase {
        public string EditFormatString { get; set; }
    }
    public class SpinEditProperties : EditPropertiesBase {
        public decimal MinValue { get; set; }
        public decimal MaxValue { get; set; }
    }
    public class ListEditItem {
        public ListEditItem() { }
        public ListEditItem(string text, object value) { Text = text; Value = value; }
        public string Text { get; set; }
        public object Value { get; set; }
    }
    public class ListEditItemCollection : Collection<ListEditItem> {
        public ListEditItem Add(string text, object value) { var item = new ListEditItem(text, value); Add(item); return item; }
    }
    public class ComboBoxProperties : EditPropertiesBase {
        public ComboBoxProperties() { Items = new ListEditItemCollection(); }
        public ListEditItemCollection Items { get; private set; }
        public object DataSource { get; set; }
        public string TextField { get; set; }
        public string ValueField { get; set; }
        public Type ValueType { get; set; }
    }
}
