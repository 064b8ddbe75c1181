/*
 * Applies shared DevExpress MVC defaults to editor, button, grid, page-control, panel, popup,
 * tree-list and splitter settings before a view renders them. Enabled state comes from a
 * per-request edit permission, and editors are made read-only whenever they end up
 * client-disabled. Validation settings are copied from BaseController.ModelValidationSettings, and
 * the overloads that take a ViewContext then call SetDefaultValidationSettings so model-state
 * errors can change the error image. Client event handlers the caller has already set are kept:
 * the helper inserts its script into a handler written as "function ..." or wraps a bare handler
 * name in a new function, so handlers assigned after the call replace the injected script. The
 * grid overload also wires cookie filtering from LocalSettingsCache, layout caching through
 * GridViewManager, row styling by record type, wildcard translation in the filter row and column
 * metadata for client script.
 */
namespace PrireZa.Web.Base.Util.Helper
{
	#region Reference

	using System;
	using System.Linq;
	using System.Text;
	using System.ComponentModel;
	using System.Reflection;
	using System.Web;
	using System.Web.Mvc;

	using PrireZa.Web.Base.Session;
	using PrireZa.Web.Base.UI;
	using PrireZa.Web.Base.UI.Controllers;
	using PrireZa.Web.Base.UI.Templates;
	using PrireZa.Web.Base.Managers;

	using DevExpress.Data.Filtering;
	using DevExpress.Web;
	using DevExpress.Web.Mvc;
	using DevExpress.Utils;

	using ValviVik.CribMaster.Localization;
	using ValviVik.CribMaster.BOL;
	using ValviVik.CribMaster.Data;
	using ValviVik.CribMaster.Data.Util;

	#endregion

	public static class ExtensionHelper
	{
		#region Property

		/// <summary>
		/// True when the current request's Items has no "EditPermission" entry, or when the entry's
		/// text equals "True" ignoring case. It must be read during an HTTP request, because
		/// HttpContext.Current is dereferenced.
		/// </summary>
		public static bool EditPermission
		{
			get {
				// For example, a stored bool false gives "False" and so false, a stored "0" gives
				// false, and a missing entry gives true.
				return (HttpContext.Current.Items["EditPermission"] == null || bool.TrueString.Equals(HttpContext.Current.Items["EditPermission"].ToString(), StringComparison.CurrentCultureIgnoreCase));
			}
		}

        #endregion

        #region ControlHelper

        /// <summary>
        /// For editors, this sets the client-side enabled state, and the editor overloads then copy
        /// it into ReadOnly. CanEdit can only narrow the permission: CanEdit false disables the
        /// control even for a user who may edit, but CanEdit true cannot enable it when the
        /// permission is denied.
        /// </summary>
        public static void CheckEditPermission(DevExpress.Web.Mvc.EditorSettings settings, bool CanEdit = true)
        {
            settings.ClientEnabled = (CanEdit && EditPermission);
        }

        /// <summary>
        /// For non-editor controls such as grids, panels, popups, splitters and tree lists, the
        /// same rule sets the server-side Enabled property instead.
        /// </summary>
        public static void CheckEditPermission(DevExpress.Web.Mvc.SettingsBase settings, bool CanEdit = true)
        {
            settings.Enabled = (CanEdit && EditPermission);
        }

      #region EditorSettings

        #region public

		/// <summary>
		/// Each ViewContext overload runs the plain overload first and SetDefaultValidationSettings
		/// second. The plain overload resets ErrorImage.Url to error.svg, so running it second
		/// would undo any per-field image. settings.Name is used as the model-state key, so the
		/// editor name must match the bound property for the image to change.
		/// </summary>
		public static void SetDefaultSettings(ViewContext viewContext, ButtonEditSettings settings, bool CanEdit = true)
		{
			SetDefaultSettings(settings, CanEdit);
			SetDefaultValidationSettings(viewContext, settings.Name, settings.Properties.ValidationSettings);
		}

		public static void SetDefaultSettings(ViewContext viewContext, TextBoxSettings settings, bool CanEdit = true)
		{
			SetDefaultSettings(settings, CanEdit);
			SetDefaultValidationSettings(viewContext, settings.Name, settings.Properties.ValidationSettings);
		}

		public static void SetDefaultSettings(ViewContext viewContext, ComboBoxSettings settings, bool CanEdit = true)
		{
			SetDefaultSettings(settings, CanEdit);
			SetDefaultValidationSettings(viewContext, settings.Name, settings.Properties.ValidationSettings);
		}

		public static void SetDefaultSettings(ViewContext viewContext, DateEditSettings settings, bool CanEdit = true)
		{
			SetDefaultSettings(settings, CanEdit);
			SetDefaultValidationSettings(viewContext, settings.Name, settings.Properties.ValidationSettings);
		}

		public static void SetDefaultSettings(ViewContext viewContext, DropDownEditSettings settings, bool CanEdit = true)
		{
			SetDefaultSettings(settings, CanEdit);
			SetDefaultValidationSettings(viewContext, settings.Name, settings.Properties.ValidationSettings);
		}

		public static void SetDefaultSettings(ViewContext viewContext, MemoSettings settings, bool CanEdit = true)
		{
			SetDefaultSettings(settings, CanEdit);
			SetDefaultValidationSettings(viewContext, settings.Name, settings.Properties.ValidationSettings);
		}

        /// <summary>
        /// The plain SpinEdit overload also sets value limits through the SpinEditProperties
        /// overload. The validation step here only reassigns the validation settings and the image;
        /// the limits are left untouched.
        /// </summary>
        public static void SetDefaultSettings(ViewContext viewContext, SpinEditSettings settings, bool CanEdit = true)
        {
            SetDefaultSettings(settings, CanEdit);
            SetDefaultValidationSettings(viewContext, settings.Name, settings.Properties.ValidationSettings);
        }

        public static void SetDefaultSettings(ViewContext viewContext, TimeEditSettings settings, bool CanEdit = true)
        {
            SetDefaultSettings(settings, CanEdit);
            SetDefaultValidationSettings(viewContext, settings.Name, settings.Properties.ValidationSettings);
        }

        public static void SetDefaultSettings(ViewContext viewContext, CheckBoxSettings settings, bool CanEdit = true)
        {
            SetDefaultSettings(settings, CanEdit);
            SetDefaultValidationSettings(viewContext, settings.Name, settings.Properties.ValidationSettings);
        }

        public static void SetDefaultSettings(ViewContext viewContext, CheckBoxListSettings settings, bool CanEdit = true)
        {
            SetDefaultSettings(settings, CanEdit);
            SetDefaultValidationSettings(viewContext, settings.Name, settings.Properties.ValidationSettings);
        }

        public static void SetDefaultSettings(ViewContext viewContext, RadioButtonSettings settings, bool CanEdit = true)
        {
            SetDefaultSettings(settings, CanEdit);
            SetDefaultValidationSettings(viewContext, settings.Name, settings.Properties.ValidationSettings);
        }

        public static void SetDefaultSettings(ViewContext viewContext, RadioButtonListSettings settings, bool CanEdit = true)
        {
            SetDefaultSettings(settings, CanEdit);
            SetDefaultValidationSettings(viewContext, settings.Name, settings.Properties.ValidationSettings);
        }

        /// <summary>
        /// ReadOnly is derived from the ClientEnabled value that CheckEditPermission has just
        /// written, so these two lines must stay in this order. ValueChanged points at a page-level
        /// client function of that name, which must exist in the page script. The error image is
        /// set after Assign so the copied settings do not overwrite it.
        /// </summary>
        public static void SetDefaultSettings(TextBoxSettings settings, bool CanEdit = true)
        {
            CheckEditPermission(settings, CanEdit);
            settings.ReadOnly = !settings.ClientEnabled;
            settings.Properties.ValidationSettings.Assign(BaseController.ModelValidationSettings);
            settings.Properties.ClientSideEvents.ValueChanged = "ValueChanged";
            settings.ShowModelErrors = true;
            settings.Properties.ValidationSettings.ErrorImage.Url = "~/Content/Images/validation/error.svg";
        }

        public static void SetDefaultSettings(CheckBoxListSettings settings, bool CanEdit = true)
        {
            CheckEditPermission(settings, CanEdit);
            settings.ReadOnly = !settings.ClientEnabled;
            settings.Properties.ValidationSettings.Assign(BaseController.ModelValidationSettings);
            settings.Properties.ClientSideEvents.ValueChanged = "ValueChanged";
            settings.ShowModelErrors = true;
            settings.Properties.ValidationSettings.ErrorImage.Url = "~/Content/Images/validation/error.svg";
        }

        public static void SetDefaultSettings(CheckBoxSettings settings, bool CanEdit = true)
        {
            CheckEditPermission(settings, CanEdit);
            settings.ReadOnly = !settings.ClientEnabled;
            settings.Properties.ValidationSettings.Assign(BaseController.ModelValidationSettings);
            settings.Properties.ClientSideEvents.ValueChanged = "ValueChanged";
            settings.ShowModelErrors = true;
            settings.Properties.ValidationSettings.ErrorImage.Url = "~/Content/Images/validation/error.svg";
        }

        /// <summary>
        /// Same defaults as the text box, but with EncodeHtml false, so the editor's text is
        /// rendered as markup rather than as encoded text.
        /// </summary>
        public static void SetDefaultSettings(ButtonEditSettings settings, bool CanEdit = true)
        {
            CheckEditPermission(settings, CanEdit);
            settings.ReadOnly = !settings.ClientEnabled;
            settings.EncodeHtml = false;
            settings.Properties.ValidationSettings.Assign(BaseController.ModelValidationSettings);
            settings.Properties.ClientSideEvents.ValueChanged = "ValueChanged";
            settings.ShowModelErrors = true;
            settings.Properties.ValidationSettings.ErrorImage.Url = "~/Content/Images/validation/error.svg";
        }

        #endregion

      #endregion

      #region ButtonSettings

        /// <summary>
        /// Buttons have no read-only state, so the permission goes straight into ClientEnabled.
        /// This uses the same expression that CheckEditPermission uses for editors. The button
        /// fills its container in both directions.
        /// </summary>
        public static void SetDefaultSettings(DevExpress.Web.Mvc.ButtonSettings settings, bool CanEdit = true)
        {
            settings.ClientEnabled = (CanEdit && EditPermission);
            settings.EncodeHtml = false;
            settings.Width = System.Web.UI.WebControls.Unit.Percentage(100);
            settings.Height = System.Web.UI.WebControls.Unit.Percentage(100);
        }

      #endregion

      #region ComboBoxSettings

        #region public

        /// <summary>
        /// Unlike the button editor, EncodeHtml is true here, so item text is HTML-encoded when
        /// rendered.
        /// </summary>
        public static void SetDefaultSettings(ComboBoxSettings settings, bool CanEdit = true)
        {
            CheckEditPermission(settings, CanEdit);
            settings.ReadOnly = !settings.ClientEnabled;
            settings.EncodeHtml = true;
            settings.Properties.ValidationSettings.Assign(BaseController.ModelValidationSettings);
            settings.Properties.ClientSideEvents.ValueChanged = "ValueChanged";
            settings.ShowModelErrors = true;
            settings.Properties.ValidationSettings.ErrorImage.Url = "~/Content/Images/validation/error.svg";
        }

        #endregion

      #endregion

      #region DateEditSettings

        #region public

        /// <summary>
        /// Besides the usual editor defaults, the calendar's month and year arrows are replaced
        /// with SVG files under ~/dist/img/editors.
        /// </summary>
        public static void SetDefaultSettings(DevExpress.Web.Mvc.DateEditSettings settings, bool CanEdit = true)
        {
            CheckEditPermission(settings, CanEdit);
            settings.ReadOnly = !settings.ClientEnabled;
            settings.Properties.ValidationSettings.Assign(BaseController.ModelValidationSettings);
            settings.Properties.ClientSideEvents.ValueChanged = "ValueChanged";
            settings.ShowModelErrors = true;
            settings.Properties.ValidationSettings.ErrorImage.Url = "~/Content/Images/validation/error.svg";

            settings.Properties.CalendarProperties.NextMonthImage.Url = "~/dist/img/editors/NextMonth.svg";
            settings.Properties.CalendarProperties.NextYearImage.Url = "~/dist/img/editors/NextYear.svg";
            settings.Properties.CalendarProperties.PrevMonthImage.Url = "~/dist/img/editors/PreviousMonth.svg";
            settings.Properties.CalendarProperties.PrevYearImage.Url = "~/dist/img/editors/PreviousYear.svg";
        }

        #endregion

      #endregion

      #region TimeEditSettings

        #region public

        public static void SetDefaultSettings(TimeEditSettings settings, bool CanEdit = true)
        {
            CheckEditPermission(settings, CanEdit);
            settings.ReadOnly = !settings.ClientEnabled;
            settings.Properties.ValidationSettings.Assign(BaseController.ModelValidationSettings);
            settings.Properties.ClientSideEvents.ValueChanged = "ValueChanged";
            settings.ShowModelErrors = true;
            settings.Properties.ValidationSettings.ErrorImage.Url = "~/Content/Images/validation/error.svg";
        }

        #endregion

      #endregion

      #region SpinEditSettings

        #region public

        /// <summary>
        /// Sets the width, CSS class and read-only state on the settings, then passes the inner
        /// properties to the overload below. That overload can also be called on its own wherever
        /// only a SpinEditProperties object is available.
        /// </summary>
        public static void SetDefaultSettings(SpinEditSettings settings, bool CanEdit = true)
        {
            CheckEditPermission(settings, CanEdit);
            settings.ReadOnly = !settings.ClientEnabled;
            settings.ShowModelErrors = true;
            settings.Width = System.Web.UI.WebControls.Unit.Percentage(100);
            settings.ControlStyle.CssClass = "spin_editor";

            SetDefaultSettings(settings.Properties);
        }

        public static void SetDefaultSettings(SpinEditProperties properties)
        {
            properties.ValidationSettings.Assign(BaseController.ModelValidationSettings);
            properties.ClientSideEvents.ValueChanged = "ValueChanged";
            properties.ValidationSettings.ErrorImage.Url = "~/Content/Images/validation/error.svg";

            // The allowed range is 0 to int.MaxValue, and null is not allowed, so an emptied
            // editor does not keep a null value. The out-of-range warning is turned off, so an
            // entry such as -5 shows no range message.
            properties.ShowOutOfRangeWarning = false;
            properties.AllowNull = false;
            properties.MinValue = 0;
            properties.MaxValue = int.MaxValue;
        }

        #endregion

      #endregion

      #region RadioButtonListSettings

        #region public

        public static void SetDefaultSettings(RadioButtonListSettings settings, bool CanEdit = true)
        {
            CheckEditPermission(settings, CanEdit);
            settings.ReadOnly = !settings.ClientEnabled;
            settings.Properties.ValidationSettings.Assign(BaseController.ModelValidationSettings);
            settings.Properties.ClientSideEvents.ValueChanged = "ValueChanged";
            settings.ShowModelErrors = true;
            settings.Properties.ValidationSettings.ErrorImage.Url = "~/Content/Images/validation/error.svg";
        }

        #endregion

      #endregion

      #region DropDownEditSettings

        #region public

        public static void SetDefaultSettings(DropDownEditSettings settings, bool CanEdit = true)
        {
            CheckEditPermission(settings, CanEdit);
            settings.ReadOnly = !settings.ClientEnabled;
            settings.Properties.ValidationSettings.Assign(BaseController.ModelValidationSettings);
            settings.Properties.ClientSideEvents.ValueChanged = "ValueChanged";
            settings.ShowModelErrors = true;
            settings.Properties.ValidationSettings.ErrorImage.Url = "~/Content/Images/validation/error.svg";
        }

        #endregion

      #endregion

      #region RadioButtonSettings

        #region public
        public static void SetDefaultSettings(RadioButtonSettings settings, bool CanEdit = true)
        {
            CheckEditPermission(settings, CanEdit);
            settings.ReadOnly = !settings.ClientEnabled;
            settings.Properties.ValidationSettings.Assign(BaseController.ModelValidationSettings);
            settings.Properties.ClientSideEvents.ValueChanged = "ValueChanged";
            settings.ShowModelErrors = true;
            settings.Properties.ValidationSettings.ErrorImage.Url = "~/Content/Images/validation/error.svg";
        }
        #endregion

        #endregion

      #region MemoSettings

        #region public

        public static void SetDefaultSettings(MemoSettings settings, bool CanEdit = true)
        {
            CheckEditPermission(settings, CanEdit);
            settings.ReadOnly = !settings.ClientEnabled;
            settings.Properties.ValidationSettings.Assign(BaseController.ModelValidationSettings);
            settings.Properties.ClientSideEvents.ValueChanged = "ValueChanged";
            settings.ShowModelErrors = true;
            settings.Properties.ValidationSettings.ErrorImage.Url = "~/Content/Images/validation/error.svg";
        }

        #endregion

      #endregion

      #region CallbackPanelSettings

        #region public

        /// <summary>
        /// Gives the panel full size, and makes every callback send the page's global pageId, when
        /// one is defined, as a custom argument.
        /// </summary>
        public static void SetDefaultSettings(DevExpress.Web.Mvc.CallbackPanelSettings settings, bool CanEdit = true)
        {
            CheckEditPermission(settings, CanEdit);

            settings.Width = System.Web.UI.WebControls.Unit.Percentage(100);
            settings.Height = System.Web.UI.WebControls.Unit.Percentage(100);

            // With no handler set, a new function is created that only adds pageId to
            // e.customArgs.
            if(string.IsNullOrEmpty(settings.ClientSideEvents.BeginCallback))
                settings.ClientSideEvents.BeginCallback = "function (s,e) {  if (typeof pageId != 'undefined') { e.customArgs['pageId'] = pageId; } }";
            else
            {
                // Handler text starting with "function" (case-insensitive) gets the snippet
                // inserted right after its first '{', so it runs before the caller's code. For
                // example, "function(s,e){ Foo(); }" becomes "function(s,e){ if (typeof pageId
                // ...) {...} Foo(); }". Running this twice on the same settings inserts the
                // snippet twice.
                if (settings.ClientSideEvents.BeginCallback.StartsWithInvariantCultureIgnoreCase("function"))
                {
                    settings.ClientSideEvents.BeginCallback = settings.ClientSideEvents.BeginCallback.Insert((settings.ClientSideEvents.BeginCallback.IndexOf('{') + 1), " if (typeof pageId != 'undefined') { e.customArgs['pageId'] = pageId; }");
                }
                else
                {
                    // Any other text is treated as the name of a global function. For example,
                    // "OnBegin" becomes "function (s,e) { ...pageId...; OnBegin(s,e); }".
                    settings.ClientSideEvents.BeginCallback = "function (s,e) {  if (typeof pageId != 'undefined'){ e.customArgs['pageId'] = pageId; } " + settings.ClientSideEvents.BeginCallback + "(s,e); }";
                }
            }
        }

        #endregion

      #endregion

      #region GridViewSettings

        #region public

        /// <summary>
        /// type selects the row styling and the active-record column, and names the cookie-filter
        /// key. category "dmVal" turns on the inline-edited grid pattern, bound to actions on the
        /// controller. controller names those routes and, when type is null, the cookie key.
        /// </summary>
        public static void SetDefaultSettings(GridViewSettings settings, Type type = null, string category = null, string controller = null)
        {
            CheckEditPermission(settings, true);

            settings.Settings.ShowGroupPanel = true;
            settings.Styles.GroupPanel.Wrap = DefaultBoolean.True;
            // The group-panel text is a single space, so the panel shows no prompt text while
            // still being displayed and wrapping.
            settings.SettingsText.GroupPanel = " ";
            settings.Settings.ShowFilterRow = true;

            settings.Width = System.Web.UI.WebControls.Unit.Percentage(100);
            settings.Height = System.Web.UI.WebControls.Unit.Percentage(100);

            settings.Images.CollapsedButton.Url = "~/dist/img/editors/Collapsed.svg";
            settings.Images.ExpandedButton.Url = "~/dist/img/editors/Expanded.svg";

            // Endless paging loads 30 rows at a time as the user scrolls, and both scroll bars
            // appear only when they are needed.
            settings.SettingsPager.Mode = GridViewPagerMode.EndlessPaging;
            settings.Settings.VerticalScrollBarMode = ScrollBarMode.Auto;
            settings.Settings.VerticalScrollBarStyle = GridViewVerticalScrollBarStyle.Standard;
            settings.Settings.HorizontalScrollBarMode = ScrollBarMode.Auto;
            settings.SettingsPager.PageSize = 30;

            settings.SettingsBehavior.ColumnResizeMode = ColumnResizeMode.Control;
            settings.SettingsBehavior.AllowFocusedRow = true;

            settings.Styles.AlternatingRow.Enabled = DefaultBoolean.True;
            settings.Styles.Row.Font.Size = System.Web.UI.WebControls.FontUnit.Medium;

            // Uses the same three-way merge as the callback panel, but each grid callback also
            // sends CMModelUpdate=true along with pageId.
            if (string.IsNullOrEmpty(settings.ClientSideEvents.BeginCallback))
                settings.ClientSideEvents.BeginCallback = "function (s,e) { e.customArgs['CMModelUpdate']=true; if (typeof pageId != 'undefined') { e.customArgs['pageId'] = pageId; } }";
            else
            {
                if (settings.ClientSideEvents.BeginCallback.StartsWithInvariantCultureIgnoreCase("function"))
                {
                    settings.ClientSideEvents.BeginCallback = settings.ClientSideEvents.BeginCallback.Insert((settings.ClientSideEvents.BeginCallback.IndexOf('{') + 1), "e.customArgs['CMModelUpdate']=true; if (typeof pageId != 'undefined') { e.customArgs['pageId'] = pageId; }");
                }
                else
                {
                    settings.ClientSideEvents.BeginCallback = "function (s,e) { e.customArgs['CMModelUpdate']=true; if (typeof pageId != 'undefined'){ e.customArgs['pageId'] = pageId; } " + settings.ClientSideEvents.BeginCallback + "(s,e); }";
                }
            }

            // SortGrid(s,e) is placed first in the end-callback handler, using the same rules: a
            // new function, an insertion after the first '{', or a wrapper around a handler name.
            if (string.IsNullOrEmpty(settings.ClientSideEvents.EndCallback))
                settings.ClientSideEvents.EndCallback = "function (s,e) { SortGrid(s,e); }";
            else
            {
                if (settings.ClientSideEvents.EndCallback.StartsWithInvariantCultureIgnoreCase("function"))
                {
                    settings.ClientSideEvents.EndCallback = settings.ClientSideEvents.EndCallback.Insert((settings.ClientSideEvents.EndCallback.IndexOf('{') + 1), " SortGrid(s,e); ");
                }
                else
                {
                    settings.ClientSideEvents.EndCallback = "function (s,e) { SortGrid(s,e); " + settings.ClientSideEvents.EndCallback + "(s,e); }";
                }
            }

            // The error handler is only filled in when empty. It is never merged, so a caller's
            // handler fully replaces HandleCallbackError.
            if (string.IsNullOrEmpty(settings.ClientSideEvents.CallbackError))
                settings.ClientSideEvents.CallbackError = "HandleCallbackError";

            // An input delay of int.MaxValue means typing in the filter row never applies the
            // filter on a timer.
            settings.SettingsBehavior.AutoFilterRowInputDelay = int.MaxValue;

            settings.SettingsCookies.StoreControlWidth = false;
            settings.SettingsCookies.StorePaging = false;
            // The key is "RememberFilter_" followed by the record type's full name, or by the
            // controller name when no type is given. For example, type PO gives
            // "RememberFilter_ValviVik.CribMaster.Data.PO". When no entry is found, the default is
            // false, so filters are not kept in cookies.
            settings.SettingsCookies.StoreSearchPanelFiltering = LocalSettingsCache.Get("Grid", "RememberFilter" + "_" + (type == null ? controller : type.ToString()), false);
            // Filtering and search-panel filtering read the same key, so one stored setting
            // controls both. When type and controller are both null, the key becomes
            // "RememberFilter_" alone.
            settings.SettingsCookies.StoreFiltering = LocalSettingsCache.Get("Grid", "RememberFilter" + "_" + (type == null ? controller : type.ToString()), false);

            // The command column is centered and 30 px wide by default; the "dmVal" branch below
            // widens it to 100 px.
            settings.CommandColumn.CellStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Center;
            settings.CommandColumn.CellStyle.VerticalAlign = System.Web.UI.WebControls.VerticalAlign.Middle;
            settings.CommandColumn.HeaderStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Center;
            settings.CommandColumn.HeaderStyle.VerticalAlign = System.Web.UI.WebControls.VerticalAlign.Middle;
            settings.CommandColumn.Width = System.Web.UI.WebControls.Unit.Pixel(30);
            settings.CommandColumn.HeaderStyle.CssClass = "command";

            // For example, controller "Item" names the grid "grdItem", sends paging callbacks to
            // Item/GridPage, and sends inline add, update and delete to Item/AddNewGridPage,
            // Item/UpdateGridPage and Item/DeleteGridPage. The name is set here, before the layout
            // cache is read further down, so both use "grdItem".
            if (category != null && category.Equals("dmVal"))
            {
                settings.Name = "grd" + controller;
                settings.KeyFieldName = "RecordID";

                settings.CallbackRouteValues = new { Controller = controller, Action = "GridPage" };

                settings.SettingsEditing.AddNewRowRouteValues = new { Controller = controller, Action = "AddNewGridPage" };
                settings.SettingsEditing.UpdateRowRouteValues = new { Controller = controller, Action = "UpdateGridPage" };
                settings.SettingsEditing.DeleteRowRouteValues = new { Controller = controller, Action = "DeleteGridPage" };

                settings.SettingsEditing.Mode = GridViewEditingMode.Inline;

                settings.CommandColumn.HeaderStyle.CssClass = "commandCheck";

                // OnGridInitFillArea is only set when the caller left Init empty.
                if (string.IsNullOrEmpty(settings.ClientSideEvents.Init))
                    settings.ClientSideEvents.Init = "OnGridInitFillArea";

                // By this point the block above has already turned BeginCallback into a "function"
                // handler. The insertion therefore puts GetCheckBoxGridValues(s,e), followed by
                // another copy of the CMModelUpdate and pageId statements, at the very start of
                // the body, so checkbox values are gathered before anything else runs.
                if (string.IsNullOrEmpty(settings.ClientSideEvents.BeginCallback))
                    settings.ClientSideEvents.BeginCallback = "function (s,e) { GetCheckBoxGridValues(s,e); e.customArgs['CMModelUpdate']=true; if (typeof pageId != 'undefined') { e.customArgs['pageId'] = pageId; } }";
                else
                {
                    if (settings.ClientSideEvents.BeginCallback.StartsWithInvariantCultureIgnoreCase("function"))
                    {
                        settings.ClientSideEvents.BeginCallback = settings.ClientSideEvents.BeginCallback.Insert((settings.ClientSideEvents.BeginCallback.IndexOf('{') + 1), "GetCheckBoxGridValues(s,e); e.customArgs['CMModelUpdate']=true; if (typeof pageId != 'undefined') { e.customArgs['pageId'] = pageId; }");
                    }
                    else
                    {
                        settings.ClientSideEvents.BeginCallback = "function (s,e) { GetCheckBoxGridValues(s,e); e.customArgs['CMModelUpdate']=true; if (typeof pageId != 'undefined'){ e.customArgs['pageId'] = pageId; } " + settings.ClientSideEvents.BeginCallback + "(s,e); }";
                    }
                }
                // Double-clicking a row runs ClickIfExists on btnEdit. This replaces any
                // RowDblClick handler the caller set.
                settings.ClientSideEvents.RowDblClick = "function(s,e) { ClickIfExists(btnEdit); }";

                settings.SettingsBehavior.ConfirmDelete = true;

                settings.HtmlDataCellPrepared = delegate(object sender, ASPxGridViewTableDataCellEventArgs e)
                {
                    GridViewTemplate.SetStyle(e.Cell);
                };

                // The select-all checkbox in the header selects rows on every page, not only the
                // rows loaded so far.
                settings.CommandColumn.SelectAllCheckboxMode = GridViewSelectAllCheckBoxMode.AllPages;

                settings.CommandColumn.ShowSelectCheckbox = true;
                settings.CommandColumn.ShowUpdateButton = true;
                settings.CommandColumn.ShowCancelButton = true;

                settings.CommandColumn.Visible = true;
                settings.CommandColumn.Width = System.Web.UI.WebControls.Unit.Pixel(100);
            }

            // The search panel is shown only when the cached layout string for this grid name
            // contains "spfilter". The name must therefore be set before this call, or by the
            // "dmVal" branch above.
            settings.SettingsSearchPanel.Visible = GridViewManager.GetCachedLayout(settings.Name).Contains("spfilter");

            if (type != null)
            {
                string isActiveColumn = string.Empty;
                // TryGetValue leaves isActiveColumn null when the type has no entry, and
                // IsNullOrEmpty covers both null and an empty mapping. A type with an
                // active-record column uses that check and skips the type-specific checks below.
                GridColumnHelper.IsActiveRecordColumn.TryGetValue(type, out isActiveColumn);
                if (!string.IsNullOrEmpty(isActiveColumn))
                    settings.HtmlRowPrepared = delegate(object sender, ASPxGridViewTableRowEventArgs e)
                    {
                        try
                        {
                            // Rows whose mapped column converts to true get the "disable-row"
                            // class. If the value cannot be read or converted, the exception is
                            // caught and the row keeps its default class.
                            if (Convert.ToBoolean(e.GetValue(isActiveColumn)))
                                e.Row.ControlStyle.CssClass = "dxgvDataRow disable-row";
                        }
                        catch (Exception ex) { }
                    };
                else if (type == typeof(ValviVik.CribMaster.Data.PO))
                    settings.HtmlRowPrepared = delegate(object sender, ASPxGridViewTableRowEventArgs e)
                    {
                        try
                        {
                            // A null POStatusNo becomes 0, which matches neither listed value, so
                            // the row is styled normally.
                            int status = Convert.ToInt32(e.GetValue("POStatusNo") ?? 0);
                            if (status == 1 || status == 6)
                                e.Row.ControlStyle.CssClass = "dxgvDataRow disable-row";
                        }
                        catch (Exception ex) { }
                    };
                else if (type == typeof(ValviVik.CribMaster.Data.ItemSerial))
                    settings.HtmlRowPrepared = delegate(object sender, ASPxGridViewTableRowEventArgs e)
                    {
                        try
                        {
                            // Rows are marked when their Status is one of the three listed values;
                            // a null Status counts as 0 and is not marked.
                            int status = Convert.ToInt32(e.GetValue("Status") ?? 0);
                            if (status == 4 || status == 5 || status == 11)
                                e.Row.ControlStyle.CssClass = "dxgvDataRow disable-row";
                        }
                        catch (Exception ex) { }
                    };
                else if (type == typeof(ValviVik.CribMaster.Data.TRANS))
                    settings.HtmlRowPrepared = delegate(object sender, ASPxGridViewTableRowEventArgs e)
                    {
                        try
                        {
                            // A row is marked when Status is 1, or when TypeDescription is exactly
                            // "XTRAN". The comparison is ordinal and case-sensitive, and it is
                            // false for a null or non-string value.
                            if (Convert.ToInt32(e.GetValue("Status") ?? 0) == 1 || "XTRAN".Equals(e.GetValue("TypeDescription")))
                                e.Row.ControlStyle.CssClass = "dxgvDataRow disable-row";
                        }
                        catch (Exception ex) { }
                    };
            }


            // The filter-row rewrite is attached only when the caller has not set its own hook.
            // AutoFilterCellEditorCreate fires once per filter cell, so the captured
            // eventIsHandled flag makes sure ProcessColumnAutoFilter is subscribed on the first
            // call only, rather than once per column.
            if (settings.AutoFilterCellEditorCreate == null)
            {
                bool eventIsHandled = false;
                settings.AutoFilterCellEditorCreate = delegate(Object sender, ASPxGridViewEditorCreateEventArgs e)
                {
                    MVCxGridView view = sender as MVCxGridView;
                    if (!eventIsHandled)
                    {
                        view.ProcessColumnAutoFilter += delegate(Object send, ASPxGridViewAutoFilterEventArgs args)
                        {
                            string formattedValue = String.Empty;
                            switch (args.Kind)
                            {
                                case GridViewAutoFilterEventKind.CreateCriteria:
                                    // A value starting with "?" becomes a LIKE match: every * and
                                    // ? turns into %, and a trailing % is added if missing. For
                                    // example, "?bolt" becomes "%bolt%", and "?a*b" becomes
                                    // "%a%b%".
                                    if (args.Value.StartsWith("?"))
                                    {
                                        formattedValue = args.Value.Replace("*", "%").Replace("?", "%");
                                        if (!formattedValue.EndsWith("%")) formattedValue = formattedValue + "%";

                                        args.Criteria = new DevExpress.Data.Filtering.BinaryOperator(args.Column.FieldName, formattedValue, DevExpress.Data.Filtering.BinaryOperatorType.Like);
                                    }
                                    else
                                    {
                                        // For a column whose field name contains "Inactive",
                                        // filtering on "0" or "false" also matches nulls. For
                                        // example, field Inactive with "false" is parsed as
                                        // "Inactive=false or Inactive is null".
                                        if (args.Column.FieldName.Contains("Inactive") && (args.Value == "0" || bool.FalseString.Equals(args.Value, StringComparison.CurrentCultureIgnoreCase)))
                                        {
                                            args.Criteria = DevExpress.Data.Filtering.CriteriaOperator.Parse(args.Column.FieldName + "=" + args.Value + " or " + args.Column.FieldName + " is null");
                                        }
                                        else
                                        {
                                            // Otherwise only the wildcards are rewritten, such as
                                            // "ab*" becoming "ab%", and the grid builds its
                                            // default criteria from the changed value.
                                            formattedValue = args.Value.Replace("*", "%").Replace("?", "%");
                                            args.Value = formattedValue;
                                        }
                                    }

                                    break;
                                // This reverses the rewrite for the text shown in the filter cell.
                                // "%bolt%" has every leading and trailing % trimmed and gets "?"
                                // in front, showing "?bolt". For the Inactive group criteria, the
                                // first operand's value is shown, for example "False".
                                case GridViewAutoFilterEventKind.ExtractDisplayText:
                                    if (args.Criteria is BinaryOperator)
                                    {
                                        formattedValue = Convert.ToString(((args.Criteria as BinaryOperator).RightOperand as OperandValue).Value);

                                        if (formattedValue != null && formattedValue.StartsWith("%"))
                                        {
                                            formattedValue = "?" + formattedValue.Trim(new char[] { '%' });
                                            args.Value = formattedValue;
                                        }
                                    }
                                    else if (args.Criteria is GroupOperator)
                                    {
                                        CriteriaOperator op = (args.Criteria as GroupOperator).Operands[0];

                                        formattedValue = Convert.ToString(((op as BinaryOperator).RightOperand as OperandValue).Value);
                                        args.Value = formattedValue;
                                    }
                                    break;
                            }
                        };

                        eventIsHandled = true;
                    }
                };
            }


            // Only set when the caller has not set it. It sends three values to client script.
            // cpGridCols holds the field names of visible, ungrouped data columns, in visible
            // order and ending with ';'. cpGroupCount counts grouped data columns. cpCommandColumn
            // is the command column's visible index, or -1 if it is hidden. For example, columns A
            // at 0, B at 1 (grouped) and C at 2 give "A;C;" and a group count of 1. Only columns
            // with VisibleIndex above -1 are examined, so cpCommandColumn is not set when the
            // command column is not among them.
            if (settings.CustomJSProperties == null)
                settings.CustomJSProperties = delegate(object sender, ASPxGridViewClientJSPropertiesEventArgs e)
                {
                    MVCxGridView grid = sender as MVCxGridView;
                    StringBuilder sb = new StringBuilder();
                    int groupCount = 0;
                    var cols = grid.Columns.Cast<GridViewColumn>().ToList().Where(q => q.VisibleIndex > -1).OrderBy(q => q.VisibleIndex);
                    foreach (GridViewColumn col in cols)
                    {
                        if (col is GridViewDataColumn)
                        {
                            if (((GridViewDataColumn)col).GroupIndex < 0)
                            {
                                if (col.Visible)
                                    sb.AppendFormat("{0};", ((GridViewDataColumn)col).FieldName);
                            }
                            else groupCount++;
                        }
                        else if (col is GridViewCommandColumn)
                        {
                            e.Properties["cpCommandColumn"] = ((GridViewCommandColumn)col).Visible ? ((GridViewCommandColumn)col).VisibleIndex : -1;
                        }

                    }
                    e.Properties["cpGridCols"] = sb.ToString();
                    e.Properties["cpGroupCount"] = groupCount;
                };

            settings.SettingsContextMenu.EnableColumnMenu = DefaultBoolean.True;
            settings.SettingsContextMenu.EnableFooterMenu = DefaultBoolean.True;
            settings.SettingsContextMenu.EnableGroupPanelMenu = DefaultBoolean.True;

            // When the layout is saved, it is cached under the grid's name. When a layout is
            // loaded with no data supplied, the cached copy is used if there is one. settings.Name
            // is read at event time, not when this handler is created.
            if (settings.ClientLayout == null)
                settings.ClientLayout = delegate(object s, DevExpress.Web.ASPxClientLayoutArgs e)
                {
                    if (e.LayoutMode == ClientLayoutMode.Saving)
                    {
                        GridViewManager.CacheLayout(settings.Name, e.LayoutData);
                    }
                    else if (e.LayoutMode == ClientLayoutMode.Loading && string.IsNullOrEmpty(e.LayoutData))
                    {
                        string data = GridViewManager.GetCachedLayout(settings.Name);
                        if (!string.IsNullOrEmpty(data))
                            e.LayoutData = data;
                    }
                };
        }

        #endregion

      #endregion

      #region PageControlSettings

        #region public

        /// <summary>
        /// Without a ViewContext, the overload below skips the tab-change analytics hook.
        /// </summary>
        public static void SetDefaultSettings(PageControlSettings settings, object activeTab = null)
        {
            SetDefaultSettings(null, settings, activeTab);
        }

        public static void SetDefaultSettings(ViewContext viewContext, PageControlSettings settings, object activeTab = null)
        {
            settings.Width = System.Web.UI.WebControls.Unit.Percentage(100);
            settings.Height = System.Web.UI.WebControls.Unit.Percentage(100);

            settings.EnableTabScrolling = true;
            settings.TabAlign = TabAlign.Justify;

            settings.SaveStateToCookies = false;

            // An activeTab that parses as an integer is used as the index directly and is not
            // range-checked, so "5" on a three-tab control passes 5 on. Any other value is looked
            // up as a tab name, such as "Details", and an unknown name keeps the current
            // ActiveTabIndex. A null activeTab leaves the index unchanged.
            int index = settings.ActiveTabIndex;
            if (activeTab != null && !int.TryParse(activeTab.ToString(), out index))
            {
                var prop = settings.TabPages.FindByName(activeTab.ToString());
                index = prop != null ? prop.Index : settings.ActiveTabIndex;
            }

            settings.ActiveTabIndex = index;

            // Same pageId merge as the callback panel: a new function, an insertion after the
            // first '{', or a wrapper around a handler name.
            if (string.IsNullOrEmpty(settings.ClientSideEvents.BeginCallback))
                settings.ClientSideEvents.BeginCallback = "function (s,e) {  if (typeof pageId != 'undefined') { e.customArgs['pageId'] = pageId; } }";
            else
            {
                if (settings.ClientSideEvents.BeginCallback.StartsWithInvariantCultureIgnoreCase("function"))
                {
                    settings.ClientSideEvents.BeginCallback = settings.ClientSideEvents.BeginCallback.Insert((settings.ClientSideEvents.BeginCallback.IndexOf('{') + 1), " if (typeof pageId != 'undefined') { e.customArgs['pageId'] = pageId; }");
                }
                else
                {
                    settings.ClientSideEvents.BeginCallback = "function (s,e) {  if (typeof pageId != 'undefined'){ e.customArgs['pageId'] = pageId; } " + settings.ClientSideEvents.BeginCallback + "(s,e); }";
                }
            }

            // Runs only when a ViewContext is given and the GoogleAnalyticsAccount app setting is
            // non-empty. Each tab change then sends a ga event. For example, controller "Item" and
            // tab "General" send category 'Item', action 'tab_General' and label
            // 'Item_tab_General'. The route data must contain a "controller" value.
            if (viewContext != null && !string.IsNullOrEmpty(System.Configuration.ConfigurationManager.AppSettings["GoogleAnalyticsAccount"]))
            {
                if (string.IsNullOrEmpty(settings.ClientSideEvents.ActiveTabChanged))
                    settings.ClientSideEvents.ActiveTabChanged = "function (s,e) {  ga('send', 'event', '" + viewContext.RouteData.Values["controller"].ToString() + "', 'tab_' + e.tab.name,'" + viewContext.RouteData.Values["controller"].ToString() + "' + '_tab_' + e.tab.name); }";
                else
                {
                    if (settings.ClientSideEvents.ActiveTabChanged.StartsWithInvariantCultureIgnoreCase("function"))
                    {
                        settings.ClientSideEvents.ActiveTabChanged = settings.ClientSideEvents.ActiveTabChanged.Insert((settings.ClientSideEvents.ActiveTabChanged.IndexOf('{') + 1), " ga('send', 'event', '" + viewContext.RouteData.Values["controller"].ToString() + "', 'tab_' + e.tab.name,'" + viewContext.RouteData.Values["controller"].ToString() + "' + '_tab_' + e.tab.name);");
                    }
                    else
                    {
                        settings.ClientSideEvents.ActiveTabChanged = "function (s,e) {  ga('send', 'event', '" + viewContext.RouteData.Values["controller"].ToString() + "', 'tab_' + e.tab.name,'" + viewContext.RouteData.Values["controller"].ToString() + "' + '_tab_' + e.tab.name); " + settings.ClientSideEvents.ActiveTabChanged + "(s,e); }";
                    }
                }
            }
        }

        #endregion

      #endregion

      #region TreeListSettings

        /// <summary>
        /// Tree lists get only the permission-based Enabled state and full size.
        /// </summary>
        public static void SetDefaultSettings(DevExpress.Web.Mvc.TreeListSettings settings)
        {
            CheckEditPermission(settings, true);

            settings.Width = System.Web.UI.WebControls.Unit.Percentage(100);
            settings.Height = System.Web.UI.WebControls.Unit.Percentage(100);
        }

      #endregion

      #region PopupControlSettings

        /// <summary>
        /// The header text is the localized title. The popup is modal, centered in the window, can
        /// be dragged, and closes when the user clicks outside it.
        /// </summary>
        public static void SetDefaultSettings(DevExpress.Web.Mvc.PopupControlSettings settings, string title = "")
        {
            CheckEditPermission(settings, true);

            settings.HeaderText = MultiLanguageHelper.Localize(title);
            settings.CloseAction = CloseAction.OuterMouseClick;

            settings.ControlStyle.CssClass = "popup";

            settings.Modal = true;

            settings.PopupHorizontalAlign = PopupHorizontalAlign.WindowCenter;
            settings.PopupVerticalAlign = PopupVerticalAlign.WindowCenter;
            settings.AllowDragging = true;

            // The session entries are read as strings, and the popup size is 85% of the stored
            // window size, truncated. For example, "1200" gives 1020, and "1001" gives 850. A
            // missing value or "NaN" falls back to 750 by 700 pixels.
            int w = CMSession.Global["Window_Width"] == null || ((string)CMSession.Global["Window_Width"]) == "NaN" ? 750 : (int)(Convert.ToInt32(CMSession.Global["Window_Width"]) * 0.85);
            int h = CMSession.Global["Window_Height"] == null || ((string)CMSession.Global["Window_Height"]) == "NaN" ? 700 : (int)(Convert.ToInt32(CMSession.Global["Window_Height"]) * 0.85);

            settings.Width = System.Web.UI.WebControls.Unit.Pixel(w);
            settings.Height = System.Web.UI.WebControls.Unit.Pixel(h);

            // Same pageId merge as the other callback controls.
            if (string.IsNullOrEmpty(settings.ClientSideEvents.BeginCallback))
                settings.ClientSideEvents.BeginCallback = "function (s,e) {  if (typeof pageId != 'undefined') { e.customArgs['pageId'] = pageId; } }";
            else
            {
                if (settings.ClientSideEvents.BeginCallback.StartsWithInvariantCultureIgnoreCase("function"))
                {
                    settings.ClientSideEvents.BeginCallback = settings.ClientSideEvents.BeginCallback.Insert((settings.ClientSideEvents.BeginCallback.IndexOf('{') + 1), " if (typeof pageId != 'undefined') { e.customArgs['pageId'] = pageId; }");
                }
                else
                {
                    settings.ClientSideEvents.BeginCallback = "function (s,e) {  if (typeof pageId != 'undefined'){ e.customArgs['pageId'] = pageId; } " + settings.ClientSideEvents.BeginCallback + "(s,e); }";
                }
            }
        }

      #endregion

      #region SplitterSettings

        /// <summary>
        /// Splitters fill their container, use a 10 px separator, and call the client function
        /// OnSplitterPaneResized after a pane is resized.
        /// </summary>
        public static void SetDefaultSettings(DevExpress.Web.Mvc.SplitterSettings settings)
        {
            CheckEditPermission(settings, true);

            settings.Width = System.Web.UI.WebControls.Unit.Percentage(100);
            settings.Height = System.Web.UI.WebControls.Unit.Percentage(100);

            settings.SeparatorSize = System.Web.UI.WebControls.Unit.Pixel(10);
            settings.ClientSideEvents.PaneResized = "OnSplitterPaneResized";
        }

      #endregion

      #region CheckApplicationRole

        /// <summary>
        /// Acts only when WxSystem.ApplicationRole is ApplicationRoleType.WS. It then hides every
        /// visible tab whose Name is not in the list registered for the type in
        /// ViewManager.Global.PropertiesTabs. A type with no list leaves all tabs as they are, and
        /// tabs are never made visible here.
        /// </summary>
        public static void CheckApplicationRole(PageControlSettings settings, Type type)
        {
            if (WxSystem.ApplicationRole == ContextHelper.ApplicationRoleType.WS)
            {
                string[] functions = null;
                if (ViewManager.Global.PropertiesTabs.TryGetValue(type, out functions))
                {
                    foreach (MVCxTabPage o in settings.TabPages)
                    {
                        if (!functions.Contains(o.Name) && o.Visible)
                            o.Visible = false;
                    }
                }
            }
        }

        #endregion

      #region GetEnumDescription

        #region public

        /// <summary>
        /// Returns the first DescriptionAttribute text on the enum field, or the enum's ToString
        /// text when there is none. A combined flags value or an undefined value, such as "Read,
        /// Write" or "5", matches no field and is returned as that text. A null value throws
        /// ArgumentNullException.
        /// </summary>
        public static string GetEnumDescription(this Enum value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            string description = value.ToString();
            FieldInfo fieldInfo = value.GetType().GetField(description);
            if (fieldInfo == null)
                return description;

            DescriptionAttribute[] attributes = (DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes != null && attributes.Length > 0)
            {
                description = attributes[0].Description;
            }

            return description;
        }

        #endregion

      #endregion

      #region Indicator

        #region public

        /// <summary>
        /// Copies the shared validation settings and the default error.svg image. When the
        /// model-state entry for propertyName holds at least two errors, the second error's message
        /// is used as an image file name. For example, errors ["Required", "warning"] give
        /// ~/Content/Images/validation/warning.svg. With fewer than two errors, error.svg stays.
        /// viewContext must not be null, because its ModelState is read.
        /// </summary>
        public static void SetDefaultValidationSettings(ViewContext viewContext, string propertyName, ValidationSettings validationSetting)
        {
            validationSetting.Assign(BaseController.ModelValidationSettings);
            validationSetting.ErrorImage.Url = "~/Content/Images/validation/error.svg";

            System.Web.Mvc.ModelStateDictionary modelState = viewContext.ViewData.ModelState;
            if (!string.IsNullOrEmpty(propertyName))
            {
                string additionalInfo = modelState != null && modelState[propertyName] != null && modelState[propertyName].Errors.Count > 1 ? modelState[propertyName].Errors[1].ErrorMessage : string.Empty;
                if (!string.IsNullOrEmpty(additionalInfo))
                    validationSetting.ErrorImage.Url = "~/Content/Images/validation/" + additionalInfo + ".svg";
            }
        }

        /// <summary>
        /// Applies the same image rules to a server-side editor, then sets IsValid and ErrorText
        /// from the first model-state error for propertyName.
        /// </summary>
        public static void ShowIndicator(ViewContext viewContext, string propertyName, ASPxEdit editor)
        {
            SetDefaultValidationSettings(viewContext, propertyName, editor.ValidationSettings);
       
            System.Web.Mvc.ModelStateDictionary modelState = viewContext.ViewData.ModelState;
            // The editor counts as valid when there is no model state, no entry for the property,
            // or an entry with zero errors. ErrorText is then null.
            bool isValid = modelState == null || modelState[propertyName] == null || modelState[propertyName].Errors.Count == 0;
            string errorMsg = isValid ? null : modelState[propertyName].Errors[0].ErrorMessage;

            editor.ErrorText = errorMsg;
            editor.IsValid = isValid;
        }

        #endregion
        
      #endregion

        #endregion
    }
}
