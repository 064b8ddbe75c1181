[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://event.dto.api.mobileview.selvirio.com")]
public enum EventPriorityDTO
{
	LOW,
	MEDIUM,
	HIGH,
	CRITICAL,
}
