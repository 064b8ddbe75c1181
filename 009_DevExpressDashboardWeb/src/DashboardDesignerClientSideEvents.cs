/*
 * Exposes the dashboard designer's client-side event handlers as string properties on a callback
 * events object. Each property stores and reads its handler through the base class's
 * SetEventHandler and GetEventHandler, keyed by the event's name. AddEventNames reports the same
 * names to the base, after the base's own names. CustomDataCallback is the exception: it hides the
 * inherited property only to attach a localized description, and still keeps its value in the base
 * property. The Item properties also carry designer, serialization and default-value attributes,
 * so that design-time editors and serializers treat them as editable script text that is empty
 * unless set.
 */
namespace DevExpress.DashboardWeb {
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing.Design;
    using DevExpress.Utils.Design;
    using DevExpress.Utils.Serializing;
    using DevExpress.Web;

    /// <summary>
    /// Every handler is kept as a plain string by the base class, so none of these properties adds
    /// a field of its own.
    /// </summary>
    public class DashboardDesignerClientSideEvents : CallbackClientSideEventsBase {
        /// <summary>
        /// The literal passed to GetEventHandler and SetEventHandler is the key the handler is
        /// filed under, and the same literal appears in AddEventNames below.
        /// </summary>
        [DevExpressDashboardWebLocalizedDescription("DashboardDesignerClientSideEventsCustomizeMenuItems")]
        public string CustomizeMenuItems {
            get { return GetEventHandler("CustomizeMenuItems"); }
            set { SetEventHandler("CustomizeMenuItems", value); }
        }
        [DevExpressDashboardWebLocalizedDescription("DashboardDesignerClientSideEventsDashboardStateChanged")]
        public string DashboardStateChanged {
            get { return GetEventHandler("DashboardStateChanged"); }
            set { SetEventHandler("DashboardStateChanged", value); }
        }
        [DevExpressDashboardWebLocalizedDescription("DashboardDesignerClientSideEventsDashboardChanged")]
        public string DashboardChanged {
            get { return GetEventHandler("DashboardChanged"); }
            set { SetEventHandler("DashboardChanged", value); }
        }
        [DevExpressDashboardWebLocalizedDescription("DashboardDesignerClientSideEventsBeforeRender")]
        public string BeforeRender {
            get { return GetEventHandler("BeforeRender"); }
            set { SetEventHandler("BeforeRender", value); }
        }
        /// <summary>
        /// The new modifier hides the inherited member without changing its storage, so reading or
        /// writing through either type reaches the same base value.
        /// </summary>
        [DevExpressDashboardWebLocalizedDescription("DashboardDesignerClientSideEventsCustomDataCallback")]
        public new string CustomDataCallback {
            get { return base.CustomDataCallback; }
            set { base.CustomDataCallback = value; }
        }
        /// <summary>
        /// NotifyParentProperty lets a designer mark the owning control as changed when this value
        /// is edited. The editor is named by an assembly-qualified string rather than typeof, so
        /// this code holds no compile-time reference to the design assembly. DefaultValue("") tells
        /// designers and serializers that an empty string is the unchanged state.
        /// </summary>
        [NotifyParentProperty(true),
        Localizable(false),
        EditorAttribute("DevExpress.Web.Design.CommonDesignerEditor, DevExpress.Web.v16.2.Design, Version=16.2.6.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a", typeof(UITypeEditor))]
        [XtraSerializableProperty]
        [DevExpressDashboardWebLocalizedDescription("DashboardClientSideEventsItemClick")]
        [DefaultValue("")]
        public string ItemClick {
            get { return GetEventHandler("ItemClick"); }
            set { SetEventHandler("ItemClick", value); }
        }
        [NotifyParentProperty(true),
        Localizable(false),
        EditorAttribute("DevExpress.Web.Design.CommonDesignerEditor, DevExpress.Web.v16.2.Design, Version=16.2.6.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a", typeof(UITypeEditor))]
        [XtraSerializableProperty]
        [DevExpressDashboardWebLocalizedDescription("DashboardClientSideEventsItemVisualInteractivity")]
        [DefaultValue("")]
        public string ItemVisualInteractivity {
            get { return GetEventHandler("ItemVisualInteractivity"); }
            set { SetEventHandler("ItemVisualInteractivity", value); }
        }
        [NotifyParentProperty(true),
        Localizable(false),
        EditorAttribute("DevExpress.Web.Design.CommonDesignerEditor, DevExpress.Web.v16.2.Design, Version=16.2.6.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a", typeof(UITypeEditor))]
        [XtraSerializableProperty]
        [DevExpressDashboardWebLocalizedDescription("DashboardClientSideEventsItemSelectionChanged")]
        [DefaultValue("")]
        public string ItemSelectionChanged {
            get { return GetEventHandler("ItemSelectionChanged"); }
            set { SetEventHandler("ItemSelectionChanged", value); }
        }
        [NotifyParentProperty(true),
        Localizable(false),
        EditorAttribute("DevExpress.Web.Design.CommonDesignerEditor, DevExpress.Web.v16.2.Design, Version=16.2.6.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a", typeof(UITypeEditor))]
        [XtraSerializableProperty]
        [DevExpressDashboardWebLocalizedDescription("DashboardClientSideEventsItemElementCustomColor")]
        [DefaultValue("")]
        public string ItemElementCustomColor {
            get { return GetEventHandler("ItemElementCustomColor"); }
            set { SetEventHandler("ItemElementCustomColor", value); }
        }
        [NotifyParentProperty(true),
        Localizable(false),
        EditorAttribute("DevExpress.Web.Design.CommonDesignerEditor, DevExpress.Web.v16.2.Design, Version=16.2.6.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a", typeof(UITypeEditor))]
        [XtraSerializableProperty]
        [DevExpressDashboardWebLocalizedDescription("DashboardClientSideEventsItemWidgetCreated")]
        [DefaultValue("")]
        public string ItemWidgetCreated {
            get { return GetEventHandler("ItemWidgetCreated"); }
            set { SetEventHandler("ItemWidgetCreated", value); }
        }
        [NotifyParentProperty(true),
        Localizable(false),
        EditorAttribute("DevExpress.Web.Design.CommonDesignerEditor, DevExpress.Web.v16.2.Design, Version=16.2.6.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a", typeof(UITypeEditor))]
        [XtraSerializableProperty]
        [DevExpressDashboardWebLocalizedDescription("DashboardClientSideEventsItemWidgetUpdating")]
        [DefaultValue("")]
        public string ItemWidgetUpdating {
            get { return GetEventHandler("ItemWidgetUpdating"); }
            set { SetEventHandler("ItemWidgetUpdating", value); }
        }
        [NotifyParentProperty(true),
        Localizable(false),
        EditorAttribute("DevExpress.Web.Design.CommonDesignerEditor, DevExpress.Web.v16.2.Design, Version=16.2.6.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a", typeof(UITypeEditor))]
        [XtraSerializableProperty]
        [DevExpressDashboardWebLocalizedDescription("DashboardClientSideEventsItemWidgetUpdated")]
        [DefaultValue("")]
        public string ItemWidgetUpdated {
            get { return GetEventHandler("ItemWidgetUpdated"); }
            set { SetEventHandler("ItemWidgetUpdated", value); }
        }
        /// <summary>
        /// Unlike the Item properties above, this one and ItemDrillDownStateChanged carry no
        /// localized description attribute, so designers show no description text for them.
        /// </summary>
        [NotifyParentProperty(true),
        Localizable(false),
        EditorAttribute("DevExpress.Web.Design.CommonDesignerEditor, DevExpress.Web.v16.2.Design, Version=16.2.6.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a", typeof(UITypeEditor))]
        [XtraSerializableProperty]
        [DefaultValue("")]
        public string ItemMasterFilterStateChanged {
            get { return GetEventHandler("ItemMasterFilterStateChanged"); }
            set { SetEventHandler("ItemMasterFilterStateChanged", value); }
        }
        [NotifyParentProperty(true),
        Localizable(false),
        EditorAttribute("DevExpress.Web.Design.CommonDesignerEditor, DevExpress.Web.v16.2.Design, Version=16.2.6.0, Culture=neutral, PublicKeyToken=b88d1754d700e49a", typeof(UITypeEditor))]
        [XtraSerializableProperty]
        [DefaultValue("")]
        public string ItemDrillDownStateChanged {
            get { return GetEventHandler("ItemDrillDownStateChanged"); }
            set { SetEventHandler("ItemDrillDownStateChanged", value); }
        }
        /// <summary>
        /// Builds the full list of event names known to this events object by appending this
        /// class's names to whatever the base class supplies.
        /// </summary>
        protected override void AddEventNames(List<string> names) {
            // Calling the base first keeps the inherited names ahead of the designer-specific ones
            // in the list.
            base.AddEventNames(names);
            names.Add("CustomizeMenuItems");
            names.Add("DashboardStateChanged");
            names.Add("DashboardChanged");
            names.Add("BeforeRender");
            names.Add("ItemClick");
            names.Add("ItemVisualInteractivity");
            names.Add("ItemSelectionChanged");
            names.Add("ItemWidgetCreated");
            names.Add("ItemWidgetUpdating");
            names.Add("ItemWidgetUpdated");
            names.Add("ItemBeforeWidgetDisposed");
            names.Add("ItemElementCustomColor");
            names.Add("ItemMasterFilterStateChanged");
            names.Add("ItemDrillDownStateChanged");
        }
    }
}
