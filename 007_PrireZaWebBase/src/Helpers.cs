/*
 * Gets a controller instance by name from the current MVC controller factory, using the view's
 * request context. It throws InvalidOperationException when the factory returns nothing.
 */
using System;
using System.Web.Mvc;
using System.Globalization;


namespace PrireZa.Web.Base
{
    static class Helpers
    {
		public static ControllerBase GetControllerByName(this HtmlHelper htmlHelper, string controllerName)
		{
			IControllerFactory factory = ControllerBuilder.Current.GetControllerFactory();

			var controllerInstance = factory.CreateController(htmlHelper.ViewContext.RequestContext, controllerName);

			if (controllerInstance == null)
			{
				throw new InvalidOperationException(
							String.Format(
							CultureInfo.CurrentCulture,
							"The IControllerFactory '{0}' did not return a controller for the name '{1}'.",
							factory.GetType(),
							controllerName));
			}

			// A controller that is not a ControllerBase makes this cast throw
			// InvalidCastException.
			return (ControllerBase)controllerInstance;
		}

     }
}
