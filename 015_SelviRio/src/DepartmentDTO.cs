using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[Serializable]
[XmlType(Namespace = "http://security.dto.api.mobileview.selvirio.com")]
[DesignerCategory("code")]
[GeneratedCode("wsdl", "2.0.50727.42")]
[DebuggerStepThrough]
public class DepartmentDTO
{
    [XmlArray(IsNullable = true)]
    public DepartmentDTO[] ancestors { get; set; }

    [XmlArray(IsNullable = true)]
    [XmlArrayItem(Namespace = "http://location.dto.api.mobileview.selvirio.com")]
    public AreaDTO[] areas { get; set; }

    [XmlArray(IsNullable = true)]
    public DepartmentDTO[] children { get; set; }

    public bool deleted { get; set; }

    [XmlElement(IsNullable = true)]
    public string description { get; set; }

    public long id { get; set; }

    [XmlElement(IsNullable = true)]
    public string name { get; set; }

    [XmlElement(IsNullable = true)]
    public DepartmentDTO parent { get; set; }

    [XmlElement(IsNullable = true)]
    public Nullable<bool> populated { get; set; }

    public int version { get; set; }
}
