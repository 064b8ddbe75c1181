[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://dto.api.mobileview.selvirio.com")]
public enum TemperatureUnitDTO
{
	CELSIUS,
	FAHRENHEIT,
	KELVIN,
}
