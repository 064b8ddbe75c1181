[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://asset.dto.api.mobileview.selvirio.com")]
public enum TagTypeDTO
{
	ACTIVE,
	PASSIVE,
	INTERNAL,
}
