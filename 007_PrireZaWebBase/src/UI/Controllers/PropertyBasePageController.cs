using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Web.Mvc;
using Csla;
using Csla.Validation;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Csla.WORMapper.Validation;
using DevExpress.Data.Filtering;
using DevExpress.Web.Mvc;
using PrireZa.Web.Base.Extensions;
using PrireZa.Web.Base.Session;
using PrireZa.Web.Base.UI.Attributes;
using PrireZa.Web.Base.Util.Helper;
using ValviVik.CribMaster.BOL;
using ValviVik.CribMaster.BOL.Managers;
using ValviVik.CribMaster.Data;
using ValviVik.CribMaster.Data.Security;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;

namespace PrireZa.Web.Base.UI.Controllers
{
    /// <summary>
    /// Base of the pages that show and edit one business type T: a grid of T (GridProperties,
    /// with its callback _GridProperties), the properties panel of the current record
    /// (_Properties) and the saves of it. The current record (ActiveObject) and the grid list are
    /// kept in the session per page. As ICMModel it lets CMModelBinder create and load the bound
    /// business objects. P is the controller itself.
    /// </summary>
    public class PropertyBasePageController<P, T> : BaseController, ICMModel
        where P : PropertyBasePageController<P, T>
        where T : WORMapperBusinessBase<T>
    {
        #region Page state

        /// <summary>
        /// Session key of the page's current record, e.g. "Crib_obj_Crib_Properties_12".
        /// </summary>
        protected string OBJECT_SESSION_KEY
        {
            get { return typeof(T).Name + "_obj_" + CMSession.GetPageId(); }
        }

        protected string GRID_SESSION_KEY
        {
            get { return typeof(T).Name + "_grid_" + CMSession.GetPageId(); }
        }

        /// <summary>
        /// The record the page works on; null clears it.
        /// </summary>
        public T ActiveObject
        {
            get { return CMSession.Global[OBJECT_SESSION_KEY] as T; }
            set { CMSession.Global[OBJECT_SESSION_KEY] = value; }
        }

        /// <summary>
        /// The list the page's grid shows, kept between grid callbacks.
        /// </summary>
        protected IList ActiveGrid
        {
            get { return CMSession.Global[GRID_SESSION_KEY] as IList; }
            set { CMSession.Global[GRID_SESSION_KEY] = value; }
        }

        protected void ClearGridSession()
        {
            ActiveGrid = null;
        }

        protected void ClearPageSession()
        {
            Session.ClearPage(CMSession.GetPageId());
        }

        #endregion

        #region Loading

        /// <summary>
        /// A key as it comes from the client: null, "" and "null" give null; quotes are dropped,
        /// only the part before a comma counts and escapes are undone. An integer key comes back
        /// as an int, so a new record's negative key can be told apart.
        /// </summary>
        protected static object CleanKey(object key)
        {
            if (key == null)
                return null;

            string s = key.ToString().Replace("\"", string.Empty);
            if (s.Contains(","))
                s = s.Split(',')[0];
            s = Uri.UnescapeDataString(s);

            if (s.Length == 0 || s.Equals("null", StringComparison.OrdinalIgnoreCase))
                return null;

            int i;
            if (int.TryParse(s, out i))
                return i;
            return s;
        }

        /// <summary>
        /// The record of that key (on a post, the page's current record when the key names it); no
        /// key or a negative one gives a new record when allowNew (and the user may add), else null.
        /// A key that is not found gives null.
        /// </summary>
        protected T GetObject(object key, bool allowNew = true)
        {
            key = CleanKey(key);

            if (key == null || key as int? < 0)
            {
                if (!allowNew)
                    return null;
                if (!SecurityMgrProxy.HasObjectPermission(typeof(T), PermissionType.Add))
                    throw new PermissionException();
                return WORMapperBusinessBase<T>.Create();
            }

            T active = ActiveObject;
            if (Request.HttpMethod == "POST" && active != null && key.ToString().Equals(Convert.ToString(active.GetOriginalPrimaryKeyValue()), StringComparison.OrdinalIgnoreCase))
                return active;
            return WORMapperBusinessBase<T>.Get(key);
        }

        /// <summary>
        /// The record the request names (Id, route id, ModelId or hiddenModelId), or the page's
        /// current record when the request names none or names that one. Needs the View right.
        /// </summary>
        protected T GetSelectedObject()
        {
            object key = CleanKey(Request["Id"] ?? RouteData.Values["id"] as string ?? Request["ModelId"] ?? Request["hiddenModelId"]);
            T active = ActiveObject;

            if (active != null && (key == null || key.ToString().Equals(Convert.ToString(active.GetOriginalPrimaryKeyValue()), StringComparison.OrdinalIgnoreCase)))
                return active;

            if (!SecurityMgrProxy.HasObjectPermission(typeof(T), PermissionType.View))
                throw new PermissionException();

            ActiveObject = GetObject(key, false);
            return ActiveObject;
        }

        /// <summary>
        /// The site-filtered list of TT, for a user who holds the permission on TT.
        /// </summary>
        protected IList GetSelectedTypeGrid<TT>(PermissionType permission, SQLFilterBuilder filter = null) where TT : WORMapperBusinessBase<TT>
        {
            if (!SecurityMgrProxy.HasObjectPermission(typeof(TT), permission))
                throw new PermissionException();

            return SiteFilterManager.GetList(typeof(TT), filter);
        }

        /// <summary>
        /// The grid list of the page: loaded once with the page's criteria, then kept until
        /// ClearGridSession. The criteria go to the view as "GridFilter".
        /// </summary>
        protected IList GetCachedGrid()
        {
            string fixedCriteria;
            ViewData["GridFilter"] = GetCriteria(out fixedCriteria);

            if (ActiveGrid == null)
                ActiveGrid = GetSelectedTypeGrid<T>(PermissionType.View, string.IsNullOrEmpty(fixedCriteria) ? null : (SQLFilterBuilder)fixedCriteria);
            return ActiveGrid;
        }

        protected IList GetCurrentGrid()
        {
            return GetCachedGrid();
        }

        /// <summary>
        /// Filter of the grid: the DevExpress criteria the grid shows and, in fixedCriteria, a
        /// SQL where clause the list is loaded with. None by default.
        /// </summary>
        public virtual CriteriaOperator GetCriteria(out string fixedCriteria)
        {
            fixedCriteria = string.Empty;
            return null;
        }

        #endregion

        #region ICMModel

        /// <summary>
        /// A post without a cmd goes on with the page's current record; otherwise a new T becomes
        /// the current record. Other types are created new.
        /// </summary>
        protected virtual object ICMModelCreate(Type modelType)
        {
            if (modelType.Equals(typeof(T)))
            {
                if (Request.HttpMethod == "POST" && Request["cmd"] == null && ActiveObject != null)
                    return ActiveObject;

                ActiveObject = WORMapperBusinessBase<T>.Create();
                return ActiveObject;
            }

            Type bizType = typeof(WORMapperBusinessBase<>).MakeGenericType(modelType);
            return MethodCaller.CallMethod(bizType, "Create", BindingFlags.Static | BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.FlattenHierarchy);
        }

        /// <summary>
        /// A post of an unsaved record (negative key) or of the current record's key goes on with
        /// the current record (with the page's changes to it, such as its child lines). Other
        /// types are loaded by the request value of their primary key; null when that fails or
        /// the type is no WORMapper business object (the binder then creates it).
        /// </summary>
        protected virtual object ICMModelGet(object key, Type modelType)
        {
            if (modelType.Equals(typeof(T)))
            {
                T active = ActiveObject;
                if (Request.HttpMethod == "POST" && active != null && (CleanKey(key) as int? < 0
                    || string.Equals(Convert.ToString(CleanKey(key)), Convert.ToString(active.GetOriginalPrimaryKeyValue()), StringComparison.OrdinalIgnoreCase)))
                    return active;
                return GetObject(CleanKey(key), false);
            }

            object obj = null;
            try
            {
                string name = (string)modelType.InvokeMember("PrimaryKey", BindingFlags.Static | BindingFlags.Public | BindingFlags.GetProperty | BindingFlags.FlattenHierarchy, null, null, null);
                key = CleanKey(Request.Params[name]);
            }
            catch
            {
            }

            try
            {
                Type bizType = typeof(WORMapperBusinessBase<>).MakeGenericType(modelType);
                obj = MethodCaller.CallMethod(bizType, "Get", BindingFlags.Static | BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.FlattenHierarchy, key);
            }
            catch
            {
            }
            return obj;
        }

        object ICMModel.Create(Type modelType)
        {
            return ICMModelCreate(modelType);
        }

        object ICMModel.Get(object key, Type modelType)
        {
            return ICMModelGet(key, modelType);
        }

        #endregion

        #region Saving

        protected void GetCustomFieldsValues<X>(X obj)
        {
            GetCustomFieldsValues(obj, null);
        }

        /// <summary>
        /// Copies the posted custom field editors into the object's custom fields.
        /// </summary>
        protected void GetCustomFieldsValues<X>(X obj, string objectName)
        {
            IWxCustomFields custom = obj as IWxCustomFields;
            if (custom == null)
                return;

            var fields = ContextHelper.CustomFieldManager.GetFieldList(objectName ?? typeof(X).Name);
            if (fields == null)
                return;

            foreach (DataDictionary item in fields)
            {
                string value = DevExpress.Web.Mvc.EditorExtension.GetValue<string>(item.ColumnName);
                if (value == null && item.DataSrcTable != null)
                    value = DevExpress.Web.Mvc.EditorExtension.GetValue<string>(item.DataSrcTable);
                if (value != null)
                {
                    var field = custom.FieldList.FirstOrDefault(x => x.Name.Equals(item.ColumnName, StringComparison.OrdinalIgnoreCase));
                    if (field != null)
                        field.Value = value;
                }
            }
        }

        /// <summary>
        /// True when the client asked to confirm warnings (doConfirm) and the object has some.
        /// </summary>
        protected bool IsConfirmNeeded(object obj)
        {
            if (!bool.TrueString.Equals(Request.Params["doConfirm"], StringComparison.OrdinalIgnoreCase))
                return false;

            BrokenObjectsCollection issues = BrokenObjectsCollection.Create(obj, RuleSeverity.Warning);
            return issues.Any(o => o.BrokenRulesCollection.Count > 0);
        }

        protected bool SaveModel(T viewmodel)
        {
            return SaveModel(viewmodel, null);
        }

        /// <summary>
        /// Saves a valid record that needs no confirming; the saved record (or the unsaved one)
        /// becomes the current record.
        /// </summary>
        protected bool SaveModel(T viewmodel, Action<T> updateModel)
        {
            bool saved = false;
            ActiveObject = viewmodel;

            if (viewmodel.IsValid && !IsConfirmNeeded(viewmodel))
            {
                saved = SaveObject(viewmodel, updateModel, false);
                if (saved)
                    ActiveObject = ViewData.Model as T;
            }
            return saved;
        }

        protected JsonResult SaveAndReturn(T viewmodel)
        {
            return SaveAndReturn(viewmodel, null);
        }

        protected JsonResult SaveAndReturn(T viewmodel, Action<T> updateModel)
        {
            SaveModel(viewmodel, updateModel);
            return Json(new SaveJsonResult(ActiveObject));
        }

        /// <summary>
        /// Sets one property of the current record from the page, without saving it.
        /// </summary>
        [HttpPost, ValidateInput(false)]
        public virtual JsonResult UpdateField(string propertyname, string value)
        {
            string error = string.Empty;
            try
            {
                UpdateField(ActiveObject, propertyname, value);
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            return Json(new { success = error.Length == 0, message = error });
        }

        /// <summary>
        /// Sets a property (a dotted path such as "Gauge.OvrReminderDays" reaches a child) from
        /// its text: empty text gives null where the type allows it.
        /// </summary>
        protected void UpdateField<X>(X obj, string propertyname, string value)
        {
            object target = obj;
            string[] path = propertyname.Split('.');
            for (int i = 0; i < path.Length - 1; i++)
                target = ReflectHelper.GetPropertyValue(target, path[i]);

            string name = path[path.Length - 1];
            PropertyInfo pi = ReflectHelper.GetProperty(target.GetType(), name, BindingFlags.Instance | BindingFlags.Public);
            if (pi == null)
                throw new ArgumentException("Invalid property name", propertyname);

            Type type = pi.PropertyType;
            Type underlying = Nullable.GetUnderlyingType(type) ?? type;
            object newValue;

            if (string.IsNullOrEmpty(value) && (!type.IsValueType || underlying != type))
                newValue = type == typeof(string) ? value : null;
            else if (underlying.IsEnum)
                newValue = Enum.Parse(underlying, value, true);
            else
                newValue = TypeDescriptor.GetConverter(underlying).ConvertFromString(value);

            pi.SetValue(target, newValue, null);
        }

        /// <summary>
        /// Points the editor's error image at the icon of the severity of the first broken rule
        /// of that property of the current record.
        /// </summary>
        public virtual void GetBrokenRulesIcon(string name, DevExpress.Web.EditProperties setting)
        {
            string icon = "error";
            if (ActiveObject != null)
            {
                BrokenRule rule = ActiveObject.BrokenRulesCollection.FirstOrDefault(r => r.Property == name);
                if (rule != null && rule.Severity == RuleSeverity.Warning)
                    icon = "warning";
                else if (rule != null && rule.Severity == RuleSeverity.Information)
                    icon = "info";
            }
            setting.ValidationSettings.ErrorImage.Url = string.Format("~/Content/Images/validation/{0}.svg", icon);
        }

        #endregion

        #region Actions

        [Authorize, CheckPermission, LicenseSecurity]
        public virtual ViewResult GridProperties()
        {
            ViewBag.ModelType = typeof(T);
            ClearGridSession();
            ViewData["GridList"] = GetCachedGrid();
            // Named: the menu's address spells the action in capitals (/RFID/GRIDPROPERTIES).
            return View("GridProperties");
        }

        /// <summary>
        /// Grid callback: paging, sorting and filtering on the kept list.
        /// </summary>
        public virtual ActionResult _GridProperties()
        {
            ViewBag.ModelType = typeof(T);
            ViewData["GridList"] = GetCachedGrid();
            return PartialView("_GridProperties");
        }

        /// <summary>
        /// The column menu's export: the grid's rows (loaded with its filter, as GridProperties) in
        /// its columns, as a CSV, XLSX or PDF file.
        /// </summary>
        [HttpPost]
        public virtual ActionResult ExportGrid(string format)
        {
            ClearGridSession();
            GridViewSettings settings = new GridViewSettings { Name = typeof(T).Name };
            foreach (var column in GridViewManager.GetDefaultColumns(typeof(T)).Where(c => c.Sequence >= 0).OrderBy(c => c.Sequence))
                settings.Columns.Add(column.FieldName, ValviVik.CribMaster.Localization.MultiLanguageHelper.Localize(column.Caption));
            switch ((format ?? string.Empty).ToUpperInvariant())
            {
                case "XLSX":
                    return GridViewExtension.ExportToXlsx(settings, GetCachedGrid());
                case "PDF":
                    return GridViewExtension.ExportToPdf(settings, GetCachedGrid());
                default:
                    return GridViewExtension.ExportToCsv(settings, GetCachedGrid());
            }
        }

        /// <summary>
        /// The properties page of a record (key -1: a new one) for the controllers without one of
        /// their own; its form (Shared/Properties) posts to Save.
        /// </summary>
        [CheckPermission, LicenseSecurity, OwnActionFirst]
        public ActionResult Properties(string id)
        {
            ActiveObject = GetObject(id);
            return View("Properties", ActiveObject);
        }

        [HttpPost, ValidateInput(false), OwnActionFirst]
        public JsonResult Save(T viewmodel)
        {
            return SaveAndReturn(viewmodel);
        }

        public virtual ActionResult _Properties()
        {
            return PartialView("_Properties", ActiveObject ?? GetSelectedObject());
        }

        /// <summary>
        /// cmd "addnew" starts a new record, "delete" deletes the record Id; otherwise the record
        /// Id (or the current one) is shown.
        /// </summary>
        [HttpPost]
        public virtual ActionResult _Properties(string cmd, string Id)
        {
            if ("addnew".Equals(cmd, StringComparison.OrdinalIgnoreCase))
            {
                ActiveObject = GetObject("-1", true);
            }
            else if ("delete".Equals(cmd, StringComparison.OrdinalIgnoreCase))
            {
                if (!SecurityMgrProxy.HasObjectPermission(typeof(T), PermissionType.Delete))
                    throw new PermissionException();

                string error = string.Empty;
                try
                {
                    T obj = GetObject(Id, false);
                    if (obj != null)
                    {
                        obj.Delete();
                        obj.Save();
                    }
                    ActiveObject = null;
                    ClearGridSession();
                }
                catch (Exception ex)
                {
                    error = ValviVik.CribMaster.Util.ExceptionHelper.GetInnermostException(ex).Message;
                }
                return Json(new { success = error.Length == 0, responseText = error });
            }
            else
            {
                ActiveObject = GetObject(Id, false) ?? ActiveObject;
            }

            if (ActiveObject != null)
            {
                foreach (BrokenRule br in ActiveObject.BrokenRulesCollection.Where(r => r.Severity == RuleSeverity.Error))
                    ModelState.AddModelError(br.Property ?? string.Empty, br.Description);
            }
            return PartialView("_Properties", ActiveObject);
        }

        public virtual ActionResult _PropertiesCallback(string Id, string ActiveTab, T model)
        {
            TempData["Id"] = Id;
            TempData["ActiveTab"] = ActiveTab;
            ActiveObject = model;
            return PartialView(model);
        }

        public virtual ActionResult _AuditHistory(string Id)
        {
            ViewData["prefix"] = Request.Params["prefix"] ?? string.Empty;
            AuditHistory ah = new AuditHistory((IAuditRecordLevelDetail)ActiveObject);
            if (ActiveObject != null)
                ViewData["AuditHistoryList"] = ActiveObject.GetPropertyValue("AuditHistory");
            return PartialView(ah);
        }

        public virtual ActionResult _AuditHistoryGrid(string id)
        {
            ViewData["prefix"] = Request.Params["prefix"] ?? string.Empty;
            if (ActiveObject != null)
                ViewData["AuditHistoryList"] = ActiveObject.GetPropertyValue("AuditHistory");
            return PartialView();
        }

        #endregion

        #region Data Manager grid

        private string JobKey
        {
            get { return CMSession.Global["JobID"] == null ? "0" : CMSession.Global["JobID"].ToString(); }
        }

        /// <summary>
        /// Inline insert of a pending record of the grid's job.
        /// </summary>
        [HttpPost, ValidateInput(false)]
        public virtual ActionResult AddNewGridPage(T obj)
        {
            return GridPageEdit(obj, () => PrireZa.ImportManager.Data.Util.Utilities.CreatePendingRecord<T>(obj));
        }

        [HttpPost, ValidateInput(false)]
        public virtual ActionResult UpdateGridPage(T obj)
        {
            return GridPageEdit(obj, () => PrireZa.ImportManager.Data.Util.Utilities.UpdatePendingRecord<T>(obj));
        }

        [HttpPost, ValidateInput(false)]
        public virtual ActionResult DeleteGridPage(T obj)
        {
            return GridPageEdit(obj, () => PrireZa.ImportManager.Data.Util.Utilities.DeletePendingObject<T>(Convert.ToInt32(obj.GetOriginalPrimaryKeyValue())));
        }

        private ActionResult GridPageEdit(T obj, Action edit)
        {
            if (ModelState.IsValid)
            {
                try
                {
                    edit();
                    CMSession.Page["EditError"] = null;
                }
                catch (Exception ex)
                {
                    CMSession.Page["EditError"] = ex.Message;
                }
            }
            else
            {
                CMSession.Page["EditError"] = "Please, correct all errors.";
                ViewData["EditableObject"] = obj;
            }
            return PartialView("_GridPage", GetObjectGrid(typeof(T), JobKey));
        }

        /// <summary>
        /// The pending records of that type of the job; for Job itself the user's jobs.
        /// </summary>
        protected IList GetObjectGrid(Type type, string jobId)
        {
            if (type.Name == "Job")
                return GetJobs();

            Type bizType = typeof(WORMapperBusinessBase<>).MakeGenericType(type);
            return (IList)MethodCaller.CallMethod(bizType, "GetList", BindingFlags.Static | BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.FlattenHierarchy,
                "JOBID={0}", string.Empty, new object[] { Convert.ToInt32(jobId) });
        }

        /// <summary>
        /// The pending records of the named import type ("pUser1", ...) of the job; without the
        /// imported ones unless asked for.
        /// </summary>
        protected IList GetObjectGrid(string typeName, int jobId, bool showImportedRecords)
        {
            Type type = typeof(PrireZa.ImportManager.Data.pUser1).Assembly.GetType("PrireZa.ImportManager.Data." + typeName, true, true);
            string where = showImportedRecords ? "JOBID={0}" : "JOBID={0} and (PendingRecStatusNo is null or PendingRecStatusNo <> 3)";

            Type bizType = typeof(WORMapperBusinessBase<>).MakeGenericType(type);
            return (IList)MethodCaller.CallMethod(bizType, "GetList", BindingFlags.Static | BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.FlattenHierarchy,
                where, string.Empty, new object[] { jobId });
        }

        /// <summary>
        /// The current user's import jobs at the current site.
        /// </summary>
        protected IList GetJobs()
        {
            return PrireZa.ImportManager.Data.Job.GetList("EMPLOYEEID={0} and SITEID={1}", string.Empty, UserID, SiteID);
        }

        #endregion
    }

    /// <summary>
    /// An action of PropertyBasePageController serves only the controllers that declare no action
    /// of its name.
    /// </summary>
    class OwnActionFirstAttribute : ActionMethodSelectorAttribute
    {
        public override bool IsValidForRequest(ControllerContext controllerContext, MethodInfo methodInfo)
        {
            return !controllerContext.Controller.GetType().GetMethods().Any(m => m.Name == methodInfo.Name && m.DeclaringType != methodInfo.DeclaringType);
        }
    }
}
