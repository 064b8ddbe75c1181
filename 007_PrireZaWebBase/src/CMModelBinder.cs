/*
 * Binds request data to models, with extra handling for CSLA business objects whose controller
 * implements ICMModel. Before the base binder runs, it puts a model instance in place. The
 * instance is created new for "addnew" or a negative id, and fetched by id otherwise. The base
 * binder then fills that instance's properties, but only when the CMModelUpdate request value
 * allows writes. Afterwards, broken CSLA rules of Error severity are copied into ModelState. Grid
 * batch-edit models get a DevExpress value provider first.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Compilation;
using System.Reflection;
using System.ComponentModel;
using System.Web.UI;
using System.IO;
using System.Web.Mvc;
using System.Web.Routing;

using Csla;
using Csla.Validation;
using DevExpress.Web.Mvc;
using DevExpress.Web.Internal;
using DevExpress.Web;
using DevExpress.Data;
using PrireZa.Web.Base.Session;

using PermissionException = PrireZa.Web.Base.PermissionException;

namespace PrireZa.Web.Base
{
    public class CMModelBinder : DevExpress.Web.Mvc.DevExpressEditorsBinder
    {

        public override object BindModel(ControllerContext controllerContext, ModelBindingContext bindingContext)
        {
            // The flag is raised for the whole of binding and lowered in the finally block, so an
            // exception never leaves it set.
            DevExpress.Web.Internal.MvcUtils.ModelBinderProcessing = true;
            try
            {
                #region GridView BatchEdit Controller Action
                if (IsGridViewBatchEditModel(bindingContext.ModelType))
                    PrepareBindingContextForBatchEditMode(bindingContext, controllerContext);
                #endregion

                #region PrireZa Controller Action
                if (typeof(Csla.Core.BusinessBase).IsAssignableFrom(bindingContext.ModelType))
                {
                    ICMModel model = controllerContext.Controller as ICMModel;

                    if (model != null)
                    {
                        string id = null;
                        // The id is taken from the first source that applies. cmd=addnew gives
                        // "-1". After that come gridkey (unless it is the literal "null"), then
                        // ModelId, then hiddenModelId, and last the "Id" route value.
                        string cmd = controllerContext.HttpContext.Request["cmd"];

                        if (!string.IsNullOrEmpty(cmd) && cmd.Equals("addnew", StringComparison.CurrentCultureIgnoreCase))
                            id = "-1";

                        else if (!string.IsNullOrEmpty(controllerContext.HttpContext.Request["gridkey"]) && !controllerContext.HttpContext.Request["gridkey"].Equals("null"))
                            id = controllerContext.HttpContext.Request["gridkey"];

                        else if (!string.IsNullOrEmpty(controllerContext.HttpContext.Request["ModelId"]))
                            id = controllerContext.HttpContext.Request["ModelId"];

                        else if (!string.IsNullOrEmpty(controllerContext.HttpContext.Request["hiddenModelId"]))
                            id = controllerContext.HttpContext.Request["hiddenModelId"];

                        else id = controllerContext.RouteData.Values["Id"] as string;

                        int idAsInt = 0;
                        // For example, "\"12,Source\"" loses its quotes, is cut at the comma to
                        // "12", and is passed to Get. "-1" calls Create unless cmd is "edit", in
                        // which case "-1" goes to Get. A non-numeric id such as "abc" also goes to
                        // Get.
                        if (!string.IsNullOrEmpty(id) && !id.Equals("null"))
                        {
                            id = id.ToString().Replace("\"", string.Empty);

                            //Some fields are stored in model.Id as "AMS_ID,Source Column" so we split the string to the main id
                            if (id.Contains(","))
                                id = id.Split(',')[0];

                            if (int.TryParse(id.ToString(), out idAsInt) && (idAsInt < 0 && (cmd == null || !cmd.Equals("edit", StringComparison.CurrentCultureIgnoreCase))))
                                bindingContext.ModelMetadata.Model = model.Create(bindingContext.ModelType);
                            else
                                bindingContext.ModelMetadata.Model = model.Get(id, bindingContext.ModelType);
                        }
                        else
                        {
                            // An empty id, or the literal "null", is still handed to Get
                            // unchanged.
                            bindingContext.ModelMetadata.Model = model.Get(id, bindingContext.ModelType);
                        }
                    }
                }
                #endregion


                // The base binder now writes request values into the model set above, instead of
                // building its own.
                var resultModel = base.BindModel(controllerContext, bindingContext);
                return resultModel;
            }
			finally
            {
                DevExpress.Web.Internal.MvcUtils.ModelBinderProcessing = false;
            }
        }
        private bool IsGridViewBatchEditModel(Type modelType)
        {
            // This matches any closed form of MVCxGridViewBatchUpdateValues<,>, whatever its type
            // arguments are.
            return modelType.IsGenericType && modelType.GetGenericTypeDefinition() == typeof(MVCxGridViewBatchUpdateValues<,>);
        }
        private void PrepareBindingContextForBatchEditMode(ModelBindingContext bindingContext, ControllerContext controllerContext)
        {
            // A missing model is built through the CreateModel override. The model's non-public
            // "modelState" field is then set by reflection, so it shares the binding's ModelState.
            bindingContext.ValueProvider = DevExpress.Web.Mvc.Internal.MVCxGridBatchEditHelperAdapter.CreateValueProvider(bindingContext);
            if (bindingContext.Model == null)
                bindingContext.ModelMetadata.Model = CreateModel(controllerContext, bindingContext, bindingContext.ModelType);
            DevExpress.Web.Internal.ReflectionUtils.SetNonPublicInstanceFieldValue(bindingContext.Model, "modelState", bindingContext.ModelState);
        }

        protected override object CreateModel(ControllerContext controllerContext, ModelBindingContext bindingContext, Type modelType)
        {
            ICMModel model = controllerContext.Controller as ICMModel;

            // Only CSLA types with an ICMModel controller are created by the controller.
            // Everything else goes to the base binder.
            if (model != null && typeof(Csla.Core.BusinessBase).IsAssignableFrom(bindingContext.ModelType))
                return model.Create(modelType);

            return base.CreateModel(controllerContext, bindingContext, modelType);
        }

        protected override bool OnModelUpdating(ControllerContext controllerContext, ModelBindingContext bindingContext)
        {
            return base.OnModelUpdating(controllerContext, bindingContext);
        }

        //This is called when the system is indicating that a specific property is being bound
        protected override void BindProperty(ControllerContext controllerContext, ModelBindingContext bindingContext, PropertyDescriptor propertyDescriptor)
        {
            base.BindProperty(controllerContext, bindingContext, propertyDescriptor);
        }

        protected override void SetProperty(ControllerContext controllerContext, ModelBindingContext bindingContext, PropertyDescriptor propertyDescriptor, object value)
        {
            // Writes happen only when CMModelUpdate is present and does not contain "false" in any
            // letter case. "true" writes; "False" or a missing value skips every property.
            if (controllerContext.HttpContext.Request["CMModelUpdate"] != null && controllerContext.HttpContext.Request["CMModelUpdate"].IndexOf("false", StringComparison.CurrentCultureIgnoreCase) < 0)
                base.SetProperty(controllerContext, bindingContext, propertyDescriptor, value);
        }

        protected override void OnModelUpdated(ControllerContext controllerContext, ModelBindingContext bindingContext)
        {
            Csla.Core.BusinessBase model = bindingContext.Model as Csla.Core.BusinessBase;

            //Walk the broken rules and find the associated model properties and apply the errors
            if (model != null)
            {
                // Rules of Warning or Information severity are ignored.
                var errors = model.BrokenRulesCollection.Where(r => r.Severity == RuleSeverity.Error);

                foreach (var item in errors)
                {
                    string modelStateKey;
                    ModelState modelState;

                    // For model name "model" and property "Name", the key is "model.Name". A rule
                    // with no property maps to the model name alone.
                    modelStateKey = DefaultModelBinder.CreateSubPropertyName(bindingContext.ModelName,
                                                                        item.Property == null ? string.Empty : item.Property);

                    if (bindingContext.ModelState.TryGetValue(modelStateKey, out modelState))
                    {
                        // The duplicate check only applies when the key already exists in
                        // ModelState.
                        if (modelState.Errors.Where(e => e.ErrorMessage == item.Description).Any())
                        {
                            //Duplicate
                            continue;
                        }
                        bindingContext.ModelState.AddModelError(modelStateKey, item.Description);
                    }
                    else if (modelStateKey == string.Empty)
                    {
                        bindingContext.ModelState.AddModelError(bindingContext.ModelName, item.Description);
                    }
                    else
                    {
                        bindingContext.ModelState.AddModelError(modelStateKey, item.Description);
                    }
                }
            }
            else if (bindingContext.Model != null)
                base.OnModelUpdated(controllerContext, bindingContext);

        }

        protected override void OnPropertyValidated(ControllerContext controllerContext, ModelBindingContext bindingContext, PropertyDescriptor propertyDescriptor, object value)
        {
            //if model is a Csla with getter/setter fetching then don't do OnPropertyValidated
            if (!(bindingContext.Model is Csla.Core.BusinessBase) &&
                !string.IsNullOrEmpty(controllerContext.HttpContext.Request["cmd"]) &&
                !controllerContext.HttpContext.Request["cmd"].Equals("addnew", StringComparison.CurrentCultureIgnoreCase))
                base.OnPropertyValidated(controllerContext, bindingContext, propertyDescriptor, value);
        }
    }

}
