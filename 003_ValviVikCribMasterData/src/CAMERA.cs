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
	/// Object representation of table CAMERA: a network camera of a crib that captures images
	/// (Images.CameraID), reached at ImageURL with its user name and password.
	/// </summary>
	[Serializable]
	[DataObject(true)]
	public class CAMERA : PersistBase<CAMERA>, IObjectHelper, IComparable<CAMERA>
	{
		#region Business Properties

		private string _cameraID;
		private string _description;
		private int? _crib;
		private string _imageURL;
		private string _userName;
		private string _password;

		[DataObjectField(true, false)]
		[ValviVik.CribMaster.Util.DisplayColumn("Camera", 0)]
		public string CameraID
		{
			get { return _cameraID; }
			set
			{
				if (_cameraID != value)
				{
					OnPropertyChanging("CameraID", _cameraID, "_cameraID");
					_cameraID = value;
					OnPropertyChanged("CameraID");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Description", 1)]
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

		[ValviVik.CribMaster.Util.DisplayColumn("Crib", 2)]
		public int? Crib
		{
			get { return _crib; }
			set
			{
				if (_crib != value)
				{
					OnPropertyChanging("Crib", _crib, "_crib");
					_crib = value;
					OnPropertyChanged("Crib");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Image URL", 3)]
		public string ImageURL
		{
			get { return _imageURL; }
			set
			{
				if (_imageURL != value)
				{
					OnPropertyChanging("ImageURL", _imageURL, "_imageURL");
					_imageURL = value;
					OnPropertyChanged("ImageURL");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("User Name", 4)]
		public string UserName
		{
			get { return _userName; }
			set
			{
				if (_userName != value)
				{
					OnPropertyChanging("UserName", _userName, "_userName");
					_userName = value;
					OnPropertyChanged("UserName");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Password", -1)]
		public string Password
		{
			get { return _password; }
			set
			{
				if (_password != value)
				{
					OnPropertyChanging("Password", _password, "_password");
					_password = value;
					OnPropertyChanged("Password");
				}
			}
		}

		#endregion

		/// <summary>
		/// Protected so instances are made by the factory methods or the mapper.
		/// </summary>
		protected CAMERA()
		{
		}

		public override object GetPrimaryKeyValue()
		{
			return _cameraID;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_cameraID";
		}

		#region IObjectHelper Members

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_cameraID":
						return _cameraID;
					case "_description":
						return _description;
					case "_crib":
						return _crib;
					case "_imageURL":
						return _imageURL;
					case "_userName":
						return _userName;
					case "_password":
						return _password;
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
					case "_cameraID":
						_cameraID = (string)value;
						break;
					case "_description":
						_description = (string)value;
						break;
					case "_crib":
						_crib = (int?)value;
						break;
					case "_imageURL":
						_imageURL = (string)value;
						break;
					case "_userName":
						_userName = (string)value;
						break;
					case "_password":
						_password = (string)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<CAMERA> Members

		public int CompareTo(CAMERA other)
		{
			return String.Compare(_cameraID, other._cameraID);
		}

		#endregion
	}
}
