using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System;

[GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
[WebServiceBindingAttribute(Name="PermissionAPIServiceSoapBinding", Namespace="http://service.api.mobileview.selvirio.com")]
public class PermissionAPIService : SelviRio.MobiView4.Api.Common.ApiServiceBase {
    
    private System.Threading.SendOrPostCallback finadAllPermissionsOperationCompleted;
    
    public PermissionAPIService() {
        this.Url = "http://localhost/asset-manager-web/services/PermissionAPIService";
    }
    
    public event finadAllPermissionsCompletedEventHandler finadAllPermissionsCompleted;
    
    [SoapDocumentMethodAttribute("", RequestNamespace="http://service.api.mobileview.selvirio.com", ResponseNamespace="http://service.api.mobileview.selvirio.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
    [return: XmlArrayAttribute("out", IsNullable=true)]
    [return: XmlArrayItemAttribute(Namespace="http://security.dto.api.mobileview.selvirio.com")]
    public PermissionDTO[] finadAllPermissions() {
        object[] results = this.Invoke("finadAllPermissions", new object[0]);
        return ((PermissionDTO[])(results[0]));
    }
    
    public System.IAsyncResult BeginfinadAllPermissions(System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("finadAllPermissions", new object[0], callback, asyncState);
    }
    
    public PermissionDTO[] EndfinadAllPermissions(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((PermissionDTO[])(results[0]));
    }
    
    public void finadAllPermissionsAsync() {
        this.finadAllPermissionsAsync(null);
    }
    
    public void finadAllPermissionsAsync(object userState) {
        if ((this.finadAllPermissionsOperationCompleted == null)) {
            this.finadAllPermissionsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnfinadAllPermissionsOperationCompleted);
        }
        this.InvokeAsync("finadAllPermissions", new object[0], this.finadAllPermissionsOperationCompleted, userState);
    }
    
    private void OnfinadAllPermissionsOperationCompleted(object arg) {
        if ((this.finadAllPermissionsCompleted != null)) {
            InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
            this.finadAllPermissionsCompleted(this, new finadAllPermissionsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    public new void CancelAsync(object userState) {
        base.CancelAsync(userState);
    }
}
