using System;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.ComponentModel;
using System.Web.Services.Protocols;

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://location.dto.api.mobileview.selvirio.com")]
public class LocationDTO {
    
    private AssetDTO assetField;
    
    private BatteryStatusDTO batteryStatusField;
    
    private System.DateTime dateCreatedField;
    
    private string formattedLocationPathField;
    
    private string fullLocationPathField;
    
    private GatewayDTO gatewayField;
    
    private System.Nullable<float> humidityField;
    
    private long idField;
    
    private MapDTO mapField;
    
    private int messageExciterIdField;
    
    private int messageNumberField;
    
    private System.Nullable<MotionStatusDTO> motionStatusField;
    
    private PointDTO pointField;
    
    private string shortLocationPathField;
    
    private string storedDataField;
    
    private TagDTO tagDTOField;
    
    private bool tamperedField;
    
    private string telemetryField;
    
    private System.Nullable<float> tempCelsiusField;
    
    private System.Nullable<float> tempFahrenheitField;
    
    private System.Nullable<float> tempKelvinField;
    
    private ZoneDTO[] zonesField;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public AssetDTO asset {
        get {
            return this.assetField;
        }
        set {
            this.assetField = value;
        }
    }
    
    /// <remarks/>
    public BatteryStatusDTO batteryStatus {
        get {
            return this.batteryStatusField;
        }
        set {
            this.batteryStatusField = value;
        }
    }
    
    /// <remarks/>
    public System.DateTime dateCreated {
        get {
            return this.dateCreatedField;
        }
        set {
            this.dateCreatedField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public string formattedLocationPath {
        get {
            return this.formattedLocationPathField;
        }
        set {
            this.formattedLocationPathField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public string fullLocationPath {
        get {
            return this.fullLocationPathField;
        }
        set {
            this.fullLocationPathField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public GatewayDTO gateway {
        get {
            return this.gatewayField;
        }
        set {
            this.gatewayField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public System.Nullable<float> humidity {
        get {
            return this.humidityField;
        }
        set {
            this.humidityField = value;
        }
    }
    
    /// <remarks/>
    public long id {
        get {
            return this.idField;
        }
        set {
            this.idField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public MapDTO map {
        get {
            return this.mapField;
        }
        set {
            this.mapField = value;
        }
    }
    
    /// <remarks/>
    public int messageExciterId {
        get {
            return this.messageExciterIdField;
        }
        set {
            this.messageExciterIdField = value;
        }
    }
    
    /// <remarks/>
    public int messageNumber {
        get {
            return this.messageNumberField;
        }
        set {
            this.messageNumberField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public System.Nullable<MotionStatusDTO> motionStatus {
        get {
            return this.motionStatusField;
        }
        set {
            this.motionStatusField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public PointDTO point {
        get {
            return this.pointField;
        }
        set {
            this.pointField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public string shortLocationPath {
        get {
            return this.shortLocationPathField;
        }
        set {
            this.shortLocationPathField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public string storedData {
        get {
            return this.storedDataField;
        }
        set {
            this.storedDataField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public TagDTO tagDTO {
        get {
            return this.tagDTOField;
        }
        set {
            this.tagDTOField = value;
        }
    }
    
    /// <remarks/>
    public bool tampered {
        get {
            return this.tamperedField;
        }
        set {
            this.tamperedField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public string telemetry {
        get {
            return this.telemetryField;
        }
        set {
            this.telemetryField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public System.Nullable<float> tempCelsius {
        get {
            return this.tempCelsiusField;
        }
        set {
            this.tempCelsiusField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public System.Nullable<float> tempFahrenheit {
        get {
            return this.tempFahrenheitField;
        }
        set {
            this.tempFahrenheitField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(IsNullable = true)]
    public System.Nullable<float> tempKelvin {
        get {
            return this.tempKelvinField;
        }
        set {
            this.tempKelvinField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlArrayAttribute(IsNullable = true)]
    public ZoneDTO[] zones {
        get {
            return this.zonesField;
        }
        set {
            this.zonesField = value;
        }
    }
}
