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
public class AssetDTO
{
    public ActivityStatusDTO activityStatus { get; set; }

    [XmlElement(IsNullable = true)]
    public DepartmentDTO department { get; set; }

    [XmlElement(IsNullable = true)]
    public string description { get; set; }

    public long id { get; set; }

    [XmlElement(IsNullable = true)]
    public string name { get; set; }

    [XmlArray(IsNullable = true)]
    public TagDTO[] tags { get; set; }

    public int version { get; set; }
}
