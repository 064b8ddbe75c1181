using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
[WebServiceBindingAttribute(Name="SystemAPIServiceSoapBinding", Namespace="http://service.api.mobileview.selvirio.com")]
public class SystemAPIService : SelviRio.MobiView4.Api.Common.ApiServiceBase {
    
    public SystemAPIService() {
        this.Url = "http://localhost/asset-manager-web/services/SystemAPIService";
    }
    
    [SoapDocumentMethodAttribute("", RequestNamespace="http://service.api.mobileview.selvirio.com", ResponseNamespace="http://service.api.mobileview.selvirio.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
    [return: XmlElementAttribute("out", IsNullable=true)]
    public string getMobileViewVersion() {
        object[] results = this.Invoke("getMobileViewVersion", new object[0]);
        return ((string)(results[0]));
    }
}
