using System.Diagnostics;
using System.Web.Services;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System;

[GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public partial class finadAllPermissionsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    
    private object[] results;
    
    internal finadAllPermissionsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        this.results = results;
    }
    
    public PermissionDTO[] Result {
        get {
            this.RaiseExceptionIfNecessary();
            return ((PermissionDTO[])(this.results[0]));
        }
    }
}
