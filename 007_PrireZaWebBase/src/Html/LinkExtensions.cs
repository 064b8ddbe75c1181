/*
 * Renders action links only when ActionAuthorized allows the target action. The overloads turn
 * anonymous objects into RouteValueDictionary instances and pass a null controller name when none
 * is given, which means the current controller. They all end in the last ActionLinkAuthorized
 * overload. A refused action renders as nothing, or as a plain span when showActionLinkAsDisabled
 * is set. ActionLinkTab always renders the link and adds a click handler that opens its URL
 * through the parent window's OpenPage.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Web.Mvc.Html;
using System.Web.Routing;
using PrireZa.Web.Base.Extensions;

namespace PrireZa.Web.Base.Html
{
	public static class LinkExtensions
	{
		public static MvcHtmlString ActionLinkAuthorized(this HtmlHelper htmlHelper, string linkText, string actionName, bool showActionLinkAsDisabled = false)
		{
			// A null controller name makes ActionAuthorized check the current view's controller.
			return ActionLinkAuthorized(htmlHelper, linkText, actionName, null, new RouteValueDictionary(), new RouteValueDictionary(), showActionLinkAsDisabled);
		}
		public static MvcHtmlString ActionLinkAuthorized(this HtmlHelper htmlHelper, string linkText, string actionName, object routeValues, bool showActionLinkAsDisabled = false)
		{
			return ActionLinkAuthorized(htmlHelper, linkText, actionName, null, new RouteValueDictionary(routeValues), new RouteValueDictionary(), showActionLinkAsDisabled);
		}
		public static MvcHtmlString ActionLinkAuthorized(this HtmlHelper htmlHelper, string linkText, string actionName, string controllerName, bool showActionLinkAsDisabled = false)
		{
			return ActionLinkAuthorized(htmlHelper, linkText, actionName, controllerName, new RouteValueDictionary(), new RouteValueDictionary(), showActionLinkAsDisabled);
		}
		public static MvcHtmlString ActionLinkAuthorized(this HtmlHelper htmlHelper, string linkText, string actionName, RouteValueDictionary routeValues, bool showActionLinkAsDisabled = false)
		{
			return ActionLinkAuthorized(htmlHelper, linkText, actionName, null, routeValues, new RouteValueDictionary(), showActionLinkAsDisabled);
		}
		public static MvcHtmlString ActionLinkAuthorized(this HtmlHelper htmlHelper, string linkText, string actionName, object routeValues, object htmlAttributes, bool showActionLinkAsDisabled = false)
		{
			return ActionLinkAuthorized(htmlHelper, linkText, actionName, null, new RouteValueDictionary(routeValues), new RouteValueDictionary(htmlAttributes), showActionLinkAsDisabled);
		}
		public static MvcHtmlString ActionLinkAuthorized(this HtmlHelper htmlHelper, string linkText, string actionName, RouteValueDictionary routeValues, IDictionary<string, object> htmlAttributes, bool showActionLinkAsDisabled = false)
		{
			return ActionLinkAuthorized(htmlHelper, linkText, actionName, null, routeValues, htmlAttributes, showActionLinkAsDisabled);
		}
		public static MvcHtmlString ActionLinkAuthorized(this HtmlHelper htmlHelper, string linkText, string actionName, string controllerName, object routeValues, object htmlAttributes, bool showActionLinkAsDisabled = false)
		{
			return ActionLinkAuthorized(htmlHelper, linkText, actionName, controllerName, new RouteValueDictionary(routeValues), new RouteValueDictionary(htmlAttributes), showActionLinkAsDisabled);
		}
		public static MvcHtmlString ActionLinkAuthorized(this HtmlHelper htmlHelper, string linkText, string actionName, string controllerName, RouteValueDictionary routeValues, IDictionary<string, object> htmlAttributes, bool showActionLinkAsDisabled)
		{
			// The authorization filters run on every call, so each rendered link triggers a full
			// filter pass.
			if (htmlHelper.ActionAuthorized(actionName, controllerName))
				return htmlHelper.ActionLink(linkText, actionName, controllerName, routeValues, htmlAttributes);

			// The disabled form is a span holding only the text, with no route or HTML attributes.
			if (showActionLinkAsDisabled)
			{
				var tagBuilder = new TagBuilder("span");
				// SetInnerText HTML-encodes the text, so "A & B" renders as "A &amp; B".
				tagBuilder.SetInnerText(linkText);
				return MvcHtmlString.Create(tagBuilder.ToString());
			}
			return MvcHtmlString.Empty;
		}

        public static MvcHtmlString ActionLinkTab(this HtmlHelper htmlHelper, string linkText, string actionName, string controllerName, object routeValues, object htmlAttributes)
        {
            var urlHelper = new UrlHelper(htmlHelper.ViewContext.RequestContext);
            // The URL is built separately from the link because the click handler needs it as a
            // script argument.
            var url = urlHelper.Action(actionName, controllerName, routeValues);
            var link = htmlHelper.ActionLink(linkText, actionName, controllerName, routeValues, htmlAttributes);
            // The URL is first escaped for a JavaScript string literal and then for an HTML
            // attribute, so quotes in it cannot end the handler early.
            var encodedUrl = HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(url));
            // The handler returns false, which cancels the link's normal navigation and leaves
            // only the OpenPage call.
            var result = link.ToHtmlString().Replace("<a ", "<a onclick=\"parent.OpenPage('', '" + encodedUrl + "'); return false;\"");
            return MvcHtmlString.Create(result);
        }
	}
}
