using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[Serializable]
[XmlType(Namespace = "http://asset.dto.api.mobileview.selvirio.com")]
[DesignerCategory("code")]
[GeneratedCode("wsdl", "2.0.50727.42")]
[DebuggerStepThrough]
public class AssetCriteriaDTO
{
    [XmlElement(IsNullable = true)]
    public Nullable<ActivityStatusDTO> activityStatus { get; set; }

    [XmlElement(IsNullable = true)]
    public Nullable<long> departmentId { get; set; }

    [XmlElement(IsNullable = true)]
    public string name { get; set; }
}
