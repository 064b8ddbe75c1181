/*
 * Describes theme choices for XML serialization: groups with a name, title and float setting, each
 * holding themes that add a sprite CSS class. Name, Title and SpriteCssClass read back as empty
 * strings when unset, so callers never get null from them.
 */
using System.Collections.Generic;
using System.Web;
using System.Xml.Serialization;

namespace CMWeb.Models
{
	public class ThemeModelBase
	{
		private string _name;

		[XmlAttribute]
		public string Name
		{
			get { return _name ?? ""; }
			set { _name = value; }
		}

		private string _title;

		[XmlAttribute]
		public string Title
		{
			get { return _title ?? ""; }
			set { _title = value; }
		}
	}

	public class ThemeModel : ThemeModelBase
	{
		private string _spriteCssClass;

		[XmlAttribute]
		public string SpriteCssClass
		{
			get { return _spriteCssClass ?? ""; }
			set { _spriteCssClass = value; }
		}
	}

	public class ThemeGroupModel : ThemeModelBase
	{
		/// <summary>
		/// XmlSerializer fills this get-only list in place from repeated Theme elements.
		/// </summary>
		[XmlElement(ElementName="Theme")]
		public List<ThemeModel> Themes
		{
			get { return _themes; }
		}

		[XmlAttribute("Float")]
		public string Float { get; set; }

		private List<ThemeModel> _themes = new List<ThemeModel>();
	}
}
