using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using System;

[GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
[XmlTypeAttribute(Namespace="http://security.dto.api.mobileview.selvirio.com")]
public class PermissionDTO {
    
    private string authorityField;
    
    private string descriptionField;
    
    private long idField;
    
    private string nameField;
    
    private int versionField;
    
    [XmlElementAttribute(IsNullable=true)]
    public string authority {
        get {
            return this.authorityField;
        }
        set {
            this.authorityField = value;
        }
    }
    
    [XmlElementAttribute(IsNullable=true)]
    public string description {
        get {
            return this.descriptionField;
        }
        set {
            this.descriptionField = value;
        }
    }
    
    public long id {
        get {
            return this.idField;
        }
        set {
            this.idField = value;
        }
    }
    
    [XmlElementAttribute(IsNullable=true)]
    public string name {
        get {
            return this.nameField;
        }
        set {
            this.nameField = value;
        }
    }
    
    public int version {
        get {
            return this.versionField;
        }
        set {
            this.versionField = value;
        }
    }
}
