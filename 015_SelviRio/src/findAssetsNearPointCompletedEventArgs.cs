using System.Web.Services;
using System.Diagnostics;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Web.Services.Protocols;
using System;

[GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public partial class findAssetsNearPointCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
    
    private object[] results;
    
    internal findAssetsNearPointCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        this.results = results;
    }
    
    public LocatorQueryResultDTO Result {
        get {
            this.RaiseExceptionIfNecessary();
            return ((LocatorQueryResultDTO)(this.results[0]));
        }
    }
}
