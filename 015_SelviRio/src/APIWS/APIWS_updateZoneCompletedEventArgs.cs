using System.CodeDom.Compiler;
using System.ComponentModel;

namespace APIWS {

    [GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    public partial class updateZoneCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {

        private object[] results;

        internal updateZoneCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ZoneDTO Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ZoneDTO)(this.results[0]));
            }
        }
    }
}
