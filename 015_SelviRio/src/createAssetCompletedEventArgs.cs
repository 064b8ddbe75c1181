using System.CodeDom.Compiler;
using System.ComponentModel;

[GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
public partial class createAssetCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

    private object[] results;

    internal createAssetCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
            base(exception, cancelled, userState) {
        this.results = results;
    }

    public AssetDTO Result {
        get {
            this.RaiseExceptionIfNecessary();
            return ((AssetDTO)(this.results[0]));
        }
    }
}
