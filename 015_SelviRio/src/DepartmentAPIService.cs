using System.ComponentModel;
using System.Web.Services;

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
[WebServiceBindingAttribute(Name="DepartmentAPIServiceSoapBinding", Namespace="http://service.api.mobileview.selvirio.com")]
public class DepartmentAPIService : SelviRio.MobiView4.Api.Common.ApiServiceBase {
    
    public DepartmentAPIService() {
        this.Url = "http://localhost/asset-manager-web/services/DepartmentAPIService";
    }
}
