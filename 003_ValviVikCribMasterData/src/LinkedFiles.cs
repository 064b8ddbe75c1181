using System;
using System.ComponentModel;
using Csla;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Wilson.ORMapper;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// Object representation of table LINKEDFILES: a file or web link attached to a record; KeyName
	/// holds the record key and TableType (LinkedTableTypes) the kind of record.
	/// </summary>
	[Serializable]
	[DataObject(true)]
	public class LinkedFiles : PersistBase<LinkedFiles>, IObjectHelper, IComparable<LinkedFiles>
	{
		#region Business Properties

		private int _linkedFilesNo;
		private string _keyName;
		private int? _tableType;
		private string _description;
		private string _fileName;
		private int? _printCodes;

		[DataObjectField(true, true)]
		public int LinkedFilesNo
		{
			get { return _linkedFilesNo; }
			internal set
			{
				if (_linkedFilesNo != value)
				{
					OnPropertyChanging("LinkedFilesNo", _linkedFilesNo, "_linkedFilesNo");
					_linkedFilesNo = value;
					OnPropertyChanged("LinkedFilesNo");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Key", -1)]
		public string KeyName
		{
			get { return _keyName; }
			set
			{
				if (_keyName != value)
				{
					OnPropertyChanging("KeyName", _keyName, "_keyName");
					_keyName = value;
					OnPropertyChanged("KeyName");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Table", -1)]
		public int? TableType
		{
			get { return _tableType; }
			set
			{
				if (_tableType != value)
				{
					OnPropertyChanging("TableType", _tableType, "_tableType");
					_tableType = value;
					OnPropertyChanged("TableType");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Description", 0)]
		public string Description
		{
			get { return _description; }
			set
			{
				if (_description != value)
				{
					OnPropertyChanging("Description", _description, "_description");
					_description = value;
					OnPropertyChanged("Description");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("File", 1)]
		public string FileName
		{
			get { return _fileName; }
			set
			{
				if (_fileName != value)
				{
					OnPropertyChanging("FileName", _fileName, "_fileName");
					_fileName = value;
					OnPropertyChanged("FileName");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Print", -1)]
		public int? PrintCodes
		{
			get { return _printCodes; }
			set
			{
				if (_printCodes != value)
				{
					OnPropertyChanging("PrintCodes", _printCodes, "_printCodes");
					_printCodes = value;
					OnPropertyChanged("PrintCodes");
				}
			}
		}

		#endregion

		/// <summary>
		/// Protected so instances are made by the factory methods or the mapper.
		/// </summary>
		protected LinkedFiles()
		{
		}

		public override object GetPrimaryKeyValue()
		{
			return _linkedFilesNo;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_linkedFilesNo";
		}

		#region IObjectHelper Members

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_linkedFilesNo":
						return _linkedFilesNo;
					case "_keyName":
						return _keyName;
					case "_tableType":
						return _tableType;
					case "_description":
						return _description;
					case "_fileName":
						return _fileName;
					case "_printCodes":
						return _printCodes;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
				// A database null read while loading leaves the field at its default.
				if (value == null && IsLoading) return;
				switch (memberName)
				{
					case "_linkedFilesNo":
						_linkedFilesNo = (int)value;
						break;
					case "_keyName":
						_keyName = (string)value;
						break;
					case "_tableType":
						_tableType = (int?)value;
						break;
					case "_description":
						_description = (string)value;
						break;
					case "_fileName":
						_fileName = (string)value;
						break;
					case "_printCodes":
						_printCodes = (int?)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<LinkedFiles> Members

		public int CompareTo(LinkedFiles other)
		{
			return _linkedFilesNo.CompareTo(other._linkedFilesNo);
		}

		#endregion
	}
}
