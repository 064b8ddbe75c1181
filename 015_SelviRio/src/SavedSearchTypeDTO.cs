[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://search.dto.api.mobileview.selvirio.com")]
public enum SavedSearchTypeDTO
{
	ASSET_LOCATOR_SEARCH,
}
