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
public class TagDTO
{
    public long id { get; set; }

    [XmlElement(IsNullable = true)]
    public string serialNumber { get; set; }

    public TagTypeDTO type { get; set; }

    public int version { get; set; }
}
