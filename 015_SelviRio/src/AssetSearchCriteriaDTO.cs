using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[Serializable]
[XmlType(Namespace = "http://search.dto.api.mobileview.selvirio.com")]
[DesignerCategory("code")]
[GeneratedCode("wsdl", "2.0.50727.42")]
[DebuggerStepThrough]
public class AssetSearchCriteriaDTO
{
    [XmlArray(IsNullable = true)]
    public long[] areaIds { get; set; }

    [XmlArray(IsNullable = true)]
    public long[] departmentIds { get; set; }

    [XmlElement(IsNullable = true)]
    public string text { get; set; }

    [XmlArray(IsNullable = true)]
    public long[] zoneIds { get; set; }
}
