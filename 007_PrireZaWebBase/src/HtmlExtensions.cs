using Csla.Core.FieldManager;
using ValviVik.CribMaster.Data.Security;
using PrireZa.Web.Base.Security;
using System.Web.Mvc;
using Csla.WORMapper.Util;
using System;
using Csla.Security;


namespace PrireZa.Web.Base
{
    /// <summary>
    /// Extension helpers for views that pick between two markup values, or two render delegates, by
    /// the current user's permission.
    /// </summary>
    public static class HtmlExtensions
    {
        #region Object level permissions

        /// <summary>
        /// Determines if the current user has Edit permissions to a particular data type.
        /// Must be used from within an object with an MvcHtmlString return type.
        /// </summary>
        /// <param name="htmlHelper"></param>
        /// <param name="action"></param>
        /// <param name="objectType"></param>
        /// <param name="granted">The value to return if the user is granted permission</param>
        /// <param name="denied">The value to return if the user is denied permission.</param>
        /// <returns>Either param 'granted' or 'denied' depending on if the user has permission to the Edit for Site 0.</returns>
        public static MvcHtmlString HasPermission(this HtmlHelper htmlHelper, AuthorizationActions action, Type objectType, MvcHtmlString granted, MvcHtmlString denied)
        {
            // The check is always for Edit permission on the type, with no crib given to
            // SecurityMgrProxy.
            if (SecurityMgrProxy.HasObjectPermission(objectType, PermissionType.Edit))
                return granted;
            else
            {
                return denied;
            }
        }

        /// <summary>
        /// Determines if the current user has Edit permissions to a particular data type.
        /// Must be used from within an object with an MvcHtmlString return type.
        /// </summary>
        /// <param name="htmlHelper"></param>
        /// <param name="action"></param>
        /// <param name="objectType"></param>
        /// <param name="granted">The value to return if the user is granted permission</param>
        /// <param name="denied">The value to return if the user is denied permission.</param>
        /// <returns>Either param 'granted' or 'denied' depending on if the user has permission to the Edit for Site 0.</returns>
        public static MvcHtmlString HasPermission(this HtmlHelper htmlHelper, AuthorizationActions action, Type objectType, MvcHtmlString granted, String denied)
        {
            if (SecurityMgrProxy.HasObjectPermission(objectType, PermissionType.Edit))
                return granted;
            else
            {
                // The plain denied string is wrapped with MvcHtmlString.Create, so Razor writes it
                // as markup without HTML-encoding it.
                return MvcHtmlString.Create(denied);
            }
        }

        /// <summary>
        /// Determines if the current user has Edit permissions to a particular data type.
        /// Must be used from within an object with an MvcHtmlString return type.
        /// </summary>
        /// <param name="htmlHelper"></param>
        /// <param name="action"></param>
        /// <param name="objectType"></param>
        /// <param name="granted">The value to return if the user is granted permission</param>
        /// <param name="denied">The value to return if the user is denied permission.</param>
        /// <returns>Either param 'granted' or 'denied' depending on if the user has permission to the Edit for Site 0.</returns>
        public static MvcHtmlString HasPermission(this HtmlHelper htmlHelper, AuthorizationActions action, Type objectType, String granted, String denied)
        {
            if (SecurityMgrProxy.HasObjectPermission(objectType, PermissionType.Edit))
                return MvcHtmlString.Create(granted);
            else
            {
                return MvcHtmlString.Create(denied);
            }
        }
        #endregion

        #region  Security via Csla.Security.IAuthorizeReadWrite

        /// <summary>
        /// Determines if the specified field is authorized for the specified action.
        /// This extension only applies to Business Objects that implement IAuthorizeReadWrite interface, and uses a FieldData type instead of PropertyInfo or string field name 
        /// </summary>
        /// <param name="htmlHelper"></param>
        /// <param name="action"></param>
        /// <param name="target"></param>
        /// <param name="field"></param>
        /// <param name="granted">If allowed, this string will be returned for display.</param>
        /// <param name="denied">If denied, this string will be returned for display</param>
        /// <returns></returns>
        public static MvcHtmlString HasPermission(this HtmlHelper htmlHelper, AuthorizationActions action, object target, IFieldData field, MvcHtmlString granted, MvcHtmlString denied)
        {
            //We must first cast the target as an IAuthorizeReadWrite because we cannot call the Authorization methods from a generic "object" type
            IAuthorizeReadWrite item = target as IAuthorizeReadWrite;
            // A target that does not implement IAuthorizeReadWrite yields the denied value instead
            // of throwing.
            if (item == null)
            {
                return denied;
            }

            // Each clause applies only to its own action, so any other AuthorizationActions value
            // leaves canAccess false and gives denied. Short-circuiting means at most one Can*
            // check runs. field must not be null, since field.Name is read.
            bool canAccess = ((action == AuthorizationActions.ReadProperty) && item.CanReadProperty(field.Name)) ||
                       ((action == AuthorizationActions.WriteProperty || action == AuthorizationActions.EditObject) && item.CanWriteProperty(field.Name)) ||
                       ((action == AuthorizationActions.ExecuteMethod) && item.CanExecuteMethod(field.Name));

            return canAccess ? granted : denied;
        }

        /// <summary>
        /// Determines if the specified field is authorized for the specified action.
        /// This extension only applies to Business Objects that implement IAuthorizeReadWrite interface, and uses a FieldData type instead of PropertyInfo or string field name 
        /// </summary>
        /// <param name="htmlHelper"></param>
        /// <param name="action"></param>
        /// <param name="target"></param>
        /// <param name="field"></param>
        /// <param name="granted">If allowed, this string will be returned for display.</param>
        /// <param name="denied">If denied, this string will be returned for display</param>
        /// <returns></returns>
        public static MvcHtmlString HasPermission(this HtmlHelper htmlHelper, AuthorizationActions action, object target, IFieldData field, MvcHtmlString granted, string denied)
        {
            //We must first cast the target as an IAuthorizeReadWrite because we cannot call the Authorization methods from a generic "object" type
            IAuthorizeReadWrite item = target as IAuthorizeReadWrite;
            if (item == null)
            {
                return MvcHtmlString.Create(denied);
            }

            // Same rule as above: only ReadProperty, WriteProperty, EditObject and ExecuteMethod
            // can grant access.
            bool canAccess = ((action == AuthorizationActions.ReadProperty) && item.CanReadProperty(field.Name)) ||
                       ((action == AuthorizationActions.WriteProperty || action == AuthorizationActions.EditObject) && item.CanWriteProperty(field.Name)) ||
                       ((action == AuthorizationActions.ExecuteMethod) && item.CanExecuteMethod(field.Name));

            return canAccess ? granted : MvcHtmlString.Create(denied);
        }

        /// <summary>
        /// Determines if the specified field is authorized for the specified action.
        /// This extension only applies to Business Objects that implement IAuthorizeReadWrite interface, and uses a FieldData type instead of PropertyInfo or string field name 
        /// </summary>
        /// <param name="htmlHelper"></param>
        /// <param name="action"></param>
        /// <param name="target"></param>
        /// <param name="field"></param>
        /// <param name="granted">If allowed, this string will be returned for display.</param>
        /// <param name="denied">If denied, this string will be returned for display</param>
        /// <returns></returns>
        public static MvcHtmlString HasPermission(this HtmlHelper htmlHelper, AuthorizationActions action, object target, IFieldData field, string granted, string denied)
        {
            //We must first cast the target as an IAuthorizeReadWrite because we cannot call the Authorization methods from a generic "object" type
            IAuthorizeReadWrite item = target as IAuthorizeReadWrite;
            if (item == null)
            {
                return MvcHtmlString.Create(denied);
            }

            // Same rule as above: only ReadProperty, WriteProperty, EditObject and ExecuteMethod
            // can grant access.
            bool canAccess = ((action == AuthorizationActions.ReadProperty) && item.CanReadProperty(field.Name)) ||
                       ((action == AuthorizationActions.WriteProperty || action == AuthorizationActions.EditObject) && item.CanWriteProperty(field.Name)) ||
                       ((action == AuthorizationActions.ExecuteMethod) && item.CanExecuteMethod(field.Name));

            return canAccess ? MvcHtmlString.Create(granted) : MvcHtmlString.Create(denied);
        }

        /// <summary>
        /// Determines if the current user has Edit permissions to a particular data type.
        /// </summary>
        /// <param name="htmlHelper"></param>
        /// <param name="action"></param>
        /// <param name="objectType"></param>
        /// <param name="grantedAction">If allowed, this function will be returned for display.</param>
        /// <returns>The result of 'grantedAction', or an empty string if the user is denied permission.</returns>
        public static MvcHtmlString HasPermission(this HtmlHelper htmlHelper, AuthorizationActions action, Type objectType, Func<HtmlHelper, MvcHtmlString> grantedAction)
        {
            // The delegate runs only when permission is granted, so markup for a denied user is
            // never built.
            if (SecurityMgrProxy.HasObjectPermission(objectType, PermissionType.Edit))
            {
                return grantedAction(htmlHelper);
            }

            // A denied user gets empty output rather than a placeholder.
            return MvcHtmlString.Empty;
        }

        /// <summary>
        /// Determines if the specified field is authorized for the specified action.
        /// This extension only applies to Business Objects that implement IAuthorizeReadWrite interface, and uses a FieldData type instead of PropertyInfo or string field name 
        /// </summary>
        /// <param name="htmlHelper"></param>
        /// <param name="action"></param>
        /// <param name="target"></param>
        /// <param name="field"></param>
        /// <param name="grantedAction">If allowed, this function will be returned for display.</param>
        /// <param name="denieddAction">If denied, this function will be returned for display</param>
        /// <returns></returns>
        public static MvcHtmlString HasPermission(this HtmlHelper htmlHelper, AuthorizationActions action, object target, IFieldData field, Func<HtmlHelper, MvcHtmlString> grantedAction, Func<HtmlHelper, MvcHtmlString> denieddAction)
        {
            //We must first cast the target as an IAuthorizeReadWrite because we cannot call the Authorization methods from a generic "object" type
            var item = target as IAuthorizeReadWrite;
            if (item == null)
            {
                // A target that cannot be authorized is rendered through the denied delegate.
                return denieddAction(htmlHelper);
            }

            bool canAccess = ((action == AuthorizationActions.ReadProperty) && item.CanReadProperty(field.Name)) ||
                       ((action == AuthorizationActions.WriteProperty || action == AuthorizationActions.EditObject) && item.CanWriteProperty(field.Name)) ||
                       ((action == AuthorizationActions.ExecuteMethod) && item.CanExecuteMethod(field.Name));

            // Only one of the two delegates is ever invoked.
            return canAccess ? grantedAction(htmlHelper) : denieddAction(htmlHelper);
        }

        #endregion
    }
}
