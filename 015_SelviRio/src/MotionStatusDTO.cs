[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://location.dto.api.mobileview.selvirio.com")]
public enum MotionStatusDTO
{
	UNSPECIFIED,
	STATIC,
	START_MOTION,
	IN_MOTION,
	STOP_MOTION,
}
