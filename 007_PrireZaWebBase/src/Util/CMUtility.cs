/*
 * Stores per-user local settings as browser cookies for the current HTTP request, each named from
 * the user ID, section and key and kept 30 days. Int and bool values pass through their string
 * forms. Reads return the given default when no cookie is found or the lookup throws.
 */
namespace PrireZa.Web.Base.Util
{
    using System;
    using System.Web;
    using ValviVik.CribMaster.BOL;
    using ValviVik.CribMaster.Data;
    using ValviVik.CribMaster.Data.Util;

    public partial class Utilities
    {
    }

    /// <summary>
    /// Custom local store for CM. 
    /// Hereon all local settings will be read & written with cookies.
    /// </summary>
    public class WebLocalSettingProvider : ILocalSettingProvider
    {
        void ILocalSettingProvider.Write(string section, string key, string value)
        {

            // Builds the cookie name from the upper-cased user ID, the section and the key; for
            // example, user jdoe, section Grid and key Cols give JDOE_Grid_Cols.
            key = string.Format("{0}_{1}_{2}", ContextHelper.UserID.ToUpperInvariant(), section, key);

            var c = HttpContext.Current.Request.Cookies[key];

            // A cookie missing from the request is added as new; an existing one gets its value
            // and 30-day expiry renewed and is set on the response.
            if (c == null)
                HttpContext.Current.Response.Cookies.Add(new HttpCookie(key) { Value = value, Expires = DateTime.Now.AddDays(30) });
            else
            {
                c.Value = value;
                c.Expires = DateTime.Now.AddDays(30);
                HttpContext.Current.Response.Cookies.Set(c);
            }
        }

        void ILocalSettingProvider.Write(string section, string key, int value)
        {
            ((ILocalSettingProvider)this).Write(section, key, value.ToString());
        }

        void ILocalSettingProvider.Write(string section, string key, bool value)
        {
            ((ILocalSettingProvider)this).Write(section, key, value.ToString());
        }

        string ILocalSettingProvider.Get(string section, string key, string defaultValue)
        {
            // Any exception, such as having no current HTTP context, is swallowed, and the default
            // is returned.
            try
            {
                key = string.Format("{0}_{1}_{2}", ContextHelper.UserID, section, key);
                var x = HttpContext.Current.Request.Cookies[key];
                if (x != null)
                    defaultValue = x.Value;
            }
            catch (Exception)
            {
            }

            return defaultValue;
        }

        int ILocalSettingProvider.Get(string section, string key, int defaultValue)
        {
            return Convert.ToInt32(((ILocalSettingProvider)this).Get(section, key, defaultValue.ToString()));
        }

        bool ILocalSettingProvider.Get(string section, string key, bool defaultValue)
        {
            // bool.ToString gives True or False, which Convert.ToBoolean parses back.
            return Convert.ToBoolean(((ILocalSettingProvider)this).Get(section, key, defaultValue.ToString()));
        }

        void ILocalSettingProvider.Reset()
        {
            throw new NotSupportedException();
        }
    }


}
