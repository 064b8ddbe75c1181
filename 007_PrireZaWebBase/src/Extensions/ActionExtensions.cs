/*
 * Decides whether an action may be called by running its authorization filters against the current
 * request, without running the action. The answer is false when the action cannot be found or when
 * any filter sets a result.
 */
using System.Web.Mvc;

namespace PrireZa.Web.Base.Extensions
{
	public static class ActionExtensions
	{
		public static bool ActionAuthorized(this HtmlHelper htmlHelper, string actionName, string controllerName)
		{
			// An empty controller name means the controller of the view being rendered.
			var targetController = string.IsNullOrEmpty(controllerName)
											  ? htmlHelper.ViewContext.Controller
											  : htmlHelper.GetControllerByName(controllerName);

			var controllerContext = new ControllerContext(htmlHelper.ViewContext.RequestContext, targetController);
			var controllerDescriptor = new ReflectedControllerDescriptor(controllerContext.Controller.GetType());
			var actionDescriptor = controllerDescriptor.FindAction(controllerContext, actionName);

			if (actionDescriptor == null)
				return false;

			var filterInfo = new FilterInfo(FilterProviders.Providers.GetFilters(controllerContext, actionDescriptor));
			var authorizationContext = new AuthorizationContext(controllerContext, actionDescriptor);

			foreach (IAuthorizationFilter authorizationFilter in filterInfo.AuthorizationFilters)
			{
				authorizationFilter.OnAuthorization(authorizationContext);

				// A filter that sets a Result has refused the request. Filters after it are not
				// run.
				if (authorizationContext.Result != null)
					return false;
			}

			return true;
		}
	}
}
