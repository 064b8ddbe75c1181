/*
 * Loads import definitions from App_Data/DataImport.xml with XmlSerializer into groups, each
 * holding imports that give a description, table name and rule file. ImportsModel.Current reads
 * the file on first access and keeps the result for later calls.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Web;

namespace CMWeb.Models
{
	[XmlRoot("Imports")]
	public class ImportsModel
	{
		/// <summary>
		/// XmlSerializer fills this get-only list in place, adding one group for each ImportGroup
		/// element.
		/// </summary>
		[XmlElement("ImportGroup")]
		public List<ImportGroupModel> Groups
		{
			get { return _groups; }
		}

		static private readonly object _currentLock = new object();
		private static ImportsModel _current;

		public static ImportsModel Current
		{
			get
			{
				// The lock makes the null check and the load one step, so concurrent first callers
				// read the file once; if reading fails, _current stays null and the next call
				// tries again.
				lock (_currentLock)
				{
					if (_current == null)
					{
						// Mapping the virtual path needs a live HttpContext, so the first access
						// has to happen during a request.
						string FilePath = HttpContext.Current.Server.MapPath("~/App_Data/DataImport.xml");
						
						using (Stream xmlStream = File.OpenRead(FilePath))
						{
							XmlSerializer xml = new XmlSerializer(typeof(ImportsModel));
							_current = (ImportsModel)xml.Deserialize(xmlStream);
						}
					}

					return _current;
				}
			}
		}

        private List<ImportGroupModel> _groups = new List<ImportGroupModel>();
	}

	public class ImportGroupModel
	{
		[XmlElement(ElementName="Import")]
		public List<ImportModel> Imports
		{
			get { return _imports; }
		}

		private List<ImportModel> _imports = new List<ImportModel>();
	}

	public class ImportModel
	{
		private string _description;

		[XmlElement]
		public string Description
		{
			get { return _description; } 
			set { _description = value; }
		}

		private string _tableName;

		[XmlElement]
		public string TableName
		{
			get { return _tableName; }
			set { _tableName = value; }
		}

		private string _ruleFile;

		[XmlElement]
		public string RuleFile
		{
			get { return _ruleFile; }
			set { _ruleFile = value; }
		}

		private ImportGroupModel _group;

		/// <summary>
		/// Left out of the XML, so deserialization never sets it.
		/// </summary>
		[XmlIgnore]
		public ImportGroupModel Group
		{
			get { return _group; }
			internal set { _group = value; }
		}
    }
}
