using System.CodeDom.Compiler;
using System.ComponentModel;

[GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public partial class createAreaCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

    private object[] results;

    internal createAreaCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        this.results = results;
    }

    public AreaDTO Result {
        get {
            this.RaiseExceptionIfNecessary();
            return ((AreaDTO)(this.results[0]));
        }
    }
}
