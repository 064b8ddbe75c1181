[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://measurement.dto.api.mobileview.selvirio.com")]
public enum MeasurementStatusDTO
{
	OK,
	WARNING,
	CRITICAL,
	NOT_DEFINED,
}
