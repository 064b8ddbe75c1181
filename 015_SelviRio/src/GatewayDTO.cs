using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[Serializable]
[XmlType(Namespace = "http://location.dto.api.mobileview.selvirio.com")]
[DesignerCategory("code")]
[GeneratedCode("wsdl", "2.0.50727.42")]
[DebuggerStepThrough]
public class GatewayDTO
{
    public long id { get; set; }

    [XmlElement(IsNullable = true)]
    public string ipAddress { get; set; }

    [XmlElement(IsNullable = true)]
    public string name { get; set; }

    public GatewayStatusDTO status { get; set; }

    public int version { get; set; }
}
