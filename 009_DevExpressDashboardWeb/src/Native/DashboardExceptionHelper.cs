/*
 * Turns an exception into a JSON error response. The exception goes through the ASPxWebControl
 * callback-error steps, which set the message text, and that message is written as {"Message":
 * ...} with the exception's HTTP status.
 */
using System;
using System.Collections;
using System.Web;
using DevExpress.Utils;
using DevExpress.Web;
using DevExpress.Web.Internal;
namespace DevExpress.DashboardWeb.Native {
    public static class DashboardExceptionHelper {
        static string GetJson(string message) {
            return JsonHelper.ObjectToJson(new Hashtable {
                { "Message", message }
            });
        }
        static int GetHttpStatusCode(Exception exception) {
            HttpException httpException = exception as HttpException;
            if(httpException != null)
                return httpException.GetHttpCode();
            // Any exception other than HttpException is reported as 500: an ArgumentException
            // gives 500, while HttpException(404, ...) gives 404.
            return 500;
        }
        public static void HandleException(Exception exception, HttpResponseBase response) {
            ASPxWebControl.AddErrorForHandler(exception);
            ASPxWebControl.CallbackErrorMessageInternal = ASPxWebControl.OnCallbackExceptionInternal(exception);
            ASPxWebControl.RaiseCallbackErrorInternal(null);
            ASPxWebControl.ClearErrorForHandler();
            response.ContentType = "application/json";
            response.StatusCode = GetHttpStatusCode(exception);
            response.Write(GetJson(ASPxWebControl.CallbackErrorMessageInternal));
        }
    }
}
