using System;
using ValviVik.CribMaster.BOL.Managers;
using System.Web;
using System.Web.Security;


namespace PrireZa.Web.Base.Security
{
    public class LicensingHelper
    {
        internal static CMLicenseManager _licensemanager;

        public static bool CheckLicensing()
        {
            bool bRetVal = false;
            lock (LicenseManager)
            {
                LicenseManager.SetMachineQualifier(GetClientId());
                bRetVal = LicenseManager.CheckLicensing();
            }

            return bRetVal;
        }

        private static Guid GetClientId()
        {
            Guid clientid;

            if (HttpContext.Current.Request.Cookies["LicenseID"] == null)
            {
                clientid = Guid.NewGuid();
                HttpCookie cookie = new HttpCookie("LicenseID", clientid.ToString());
                cookie.Expires = DateTime.Now.AddYears(50);
                cookie.Path = FormsAuthentication.FormsCookiePath;
                HttpContext.Current.Response.Cookies.Add(cookie);

                return clientid;
            }
            else
            {
                clientid = new Guid(HttpContext.Current.Request.Cookies["LicenseID"].Value);
                return clientid;
            }
        }

        public static bool CheckLicensing(Guid clientId)
        {
            bool bRetVal = false;
            lock (LicenseManager)
            {
                LicenseManager.SetMachineQualifier(clientId);
                bRetVal = LicenseManager.CheckLicensing();
            }

            return bRetVal;
        }
        public static bool FailSafeReleaseCookie(Guid clientId)
        {
            bool bRetVal = false;
            try
            {
                lock (LicenseManager)
                {
                    LicenseManager.SetMachineQualifier(clientId);
                    LicenseManager.ReleaseCookie(true);
                    bRetVal = true;
                }
            }
            catch
            {
            }
            return bRetVal;


        }
        public static CMLicenseManager LicenseManager
        {
            get
            {
                if (HttpContext.Current.Session["LicenseMgr"] == null)
                {
                    CMLicenseManager tmpLicenseMgr = new CMLicenseManager();
                    tmpLicenseMgr.Initialize();

                    _licensemanager = tmpLicenseMgr;
                    HttpContext.Current.Session["LicenseMgr"] = tmpLicenseMgr;
                }
                return _licensemanager;
            }
        }

        public static Boolean CheckSiteCount(Boolean bDisplayMessage = false)
        {
            bool bResult = false;
            try
            {
                bResult = (LicenseManager.CheckSiteCount(bDisplayMessage) >= 0);
            }
            catch (LicenseException)
            {
                
            }
            return bResult;
        }

        

        public static bool CheckBinLimit(bool bDisplayMessage = false)
        {
            #if !DEBUG
            if (!LicenseManager.UseBinLimit)
                return true;

            if (!((LicenseManager.BinsUsed + 1) <= LicenseManager.BinLimit))
            {
                return false;
            }
            #endif
            return true;
        }

    }
}
