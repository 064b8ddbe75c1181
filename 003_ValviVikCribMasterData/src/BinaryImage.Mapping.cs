/*
 * Describes a stored binary blob, such as a camera image or a saved user file. Alongside the data
 * it keeps the file name and extension, size, CRC value, creation time and employee ID. Each
 * public setter raises change events only on a real change. The IObjectHelper indexer moves values
 * in and out of the backing fields by their string names, without events. ImageSourceType holds an
 * ImageSourceTypes value as an int, and the key BinaryImageNo is read-only to outside code. The
 * other part of the partial class adds creation, file loading and save handling.
 */
using System;
using System.ComponentModel;
using Wilson.ORMapper;
using Csla;
using Csla.Data;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Csla.Core;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// Configuration for BinaryImage.
	/// </summary>
	[System.SerializableAttribute()]
	[System.ComponentModel.DataObjectAttribute(true)]
	public partial class BinaryImage : PersistBase<BinaryImage>, IObjectHelper, IComparable<BinaryImage>
	{
		/// <summary>
		/// Field names are used as strings in OnPropertyChanging, in the indexer and in
		/// GetPrimaryKeyMember, so a rename must update each of them.
		/// </summary>
		private int _binaryImageNo;

		private System.Nullable<int> _imageSourceType;

		private System.Nullable<byte> _retentionType;

		/// <summary>
		/// LoadFile and OnSave keep this equal to ImageData.Length; setting ImageData alone does
		/// not change it.
		/// </summary>
		private System.Nullable<int> _imageSize;

		private System.Nullable<int> _imageDataCRC;

		private string _fileName;

		private string _fileExt;

		private string _imageDescription;

		private System.Nullable<DateTime> _dateCreated;

		private byte[] _imageData;

		private string _employeeID;

		/// <summary>
		/// DataObjectField marks this as primary key and identity, so the store assigns the number.
		/// </summary>
		[ReadOnly(true)]
		[DataObjectField(true, true)]
		public int BinaryImageNo
		{
			get
			{
				return _binaryImageNo;
			}
			internal set
			{
				if (!int.Equals(_binaryImageNo, value))
				{
					OnPropertyChanging("BinaryImageNo", _binaryImageNo, "_binaryImageNo");
					_binaryImageNo = value;
					OnPropertyChanged("BinaryImageNo");
				}
			}
		}

		/// <summary>
		/// Holds an ImageSourceTypes value as an int; IsImageType reads null as 0, which is
		/// CameraImage.
		/// </summary>
		public System.Nullable<int> ImageSourceType
		{
			get
			{
				return _imageSourceType;
			}
			set
			{
				if (!System.Nullable<int>.Equals(_imageSourceType, value))
				{
					OnPropertyChanging("ImageSourceType", _imageSourceType, "_imageSourceType");
					_imageSourceType = value;
					OnPropertyChanged("ImageSourceType");
				}
			}
		}

		public System.Nullable<byte> RetentionType
		{
			get
			{
				return _retentionType;
			}
			set
			{
				if (!System.Nullable<byte>.Equals(_retentionType, value))
				{
					OnPropertyChanging("RetentionType", _retentionType, "_retentionType");
					_retentionType = value;
					OnPropertyChanged("RetentionType");
				}
			}
		}

		public System.Nullable<int> ImageSize
		{
			get
			{
				return _imageSize;
			}
			set
			{
				if (!System.Nullable<int>.Equals(_imageSize, value))
				{
					OnPropertyChanging("ImageSize", _imageSize, "_imageSize");
					_imageSize = value;
					OnPropertyChanged("ImageSize");
				}
			}
		}

		public System.Nullable<int> ImageDataCRC
		{
			get
			{
				return _imageDataCRC;
			}
			set
			{
				if (!System.Nullable<int>.Equals(_imageDataCRC, value))
				{
					OnPropertyChanging("ImageDataCRC", _imageDataCRC, "_imageDataCRC");
					_imageDataCRC = value;
					OnPropertyChanged("ImageDataCRC");
				}
			}
		}

		public string FileName
		{
			get
			{
				return _fileName;
			}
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

		public string FileExt
		{
			get
			{
				return _fileExt;
			}
			set
			{
				if (_fileExt != value)
				{
					OnPropertyChanging("FileExt", _fileExt, "_fileExt");
					_fileExt = value;
					OnPropertyChanged("FileExt");
				}
			}
		}

		public string ImageDescription
		{
			get
			{
				return _imageDescription;
			}
			set
			{
				if (_imageDescription != value)
				{
					OnPropertyChanging("ImageDescription", _imageDescription, "_imageDescription");
					_imageDescription = value;
					OnPropertyChanged("ImageDescription");
				}
			}
		}

		public System.Nullable<DateTime> DateCreated
		{
			get
			{
				return _dateCreated;
			}
			set
			{
				// The static Equals treats two nulls as equal, so clearing an already-null date
				// raises no events.
				if (!System.Nullable<DateTime>.Equals(_dateCreated, value))
				{
					OnPropertyChanging("DateCreated", _dateCreated, "_dateCreated");
					_dateCreated = value;
					// The stored field is passed by reference to StripMilliseconds after
					// assignment, so the getter returns whatever that call leaves.
					Util.Utilities.StripMilliseconds(ref _dateCreated);
					OnPropertyChanged("DateCreated");
				}
			}
		}

		public byte[] ImageData
		{
			get
			{
				return _imageData;
			}
			set
			{
				// This compares array references, not contents. Assigning a new array with the
				// same bytes raises change events, while editing the current array in place raises
				// none.
				if (_imageData != value)
				{
					OnPropertyChanging("ImageData", _imageData, "_imageData");
					_imageData = value;
					OnPropertyChanged("ImageData");
				}
			}
		}

		public string EmployeeID
		{
			get
			{
				return _employeeID;
			}
			set
			{
				if (_employeeID != value)
				{
					OnPropertyChanging("EmployeeID", _employeeID, "_employeeID");
					_employeeID = value;
					OnPropertyChanged("EmployeeID");
				}
			}
		}

		protected BinaryImage()
		{
			// Prevent direct creation
		}

		public BinaryImage(bool startTracking)
			:
			base(startTracking)
		{
		}

		public override object GetPrimaryKeyValue()
		{
			return _binaryImageNo;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_binaryImageNo";
		}

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch(memberName)
				{
					case "_binaryImageNo":
						return _binaryImageNo;
					case "_imageSourceType":
						return _imageSourceType;
					case "_retentionType":
						return _retentionType;
					case "_imageSize":
						return _imageSize;
					case "_imageDataCRC":
						return _imageDataCRC;
					case "_fileName":
						return _fileName;
					case "_fileExt":
						return _fileExt;
					case "_imageDescription":
						return _imageDescription;
					case "_dateCreated":
						return _dateCreated;
					case "_imageData":
						return _imageData;
					case "_employeeID":
						return _employeeID;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
				// While loading, a null leaves the field unchanged; this keeps _binaryImageNo from
				// unboxing null, which would throw NullReferenceException.
				if (value == null && IsLoading)
					// For mapper to bypass setting a value that was null to begin with.
					return;

				// Writes go straight to the fields, so no change events fire; an unknown name
				// throws, just as in the getter.
				switch(memberName)
				{
					case "_binaryImageNo":
						_binaryImageNo = (int)value;
						break;
					case "_imageSourceType":
						_imageSourceType = (System.Nullable<int>)value;
						break;
					case "_retentionType":
						_retentionType = (System.Nullable<byte>)value;
						break;
					case "_imageSize":
						_imageSize = (System.Nullable<int>)value;
						break;
					case "_imageDataCRC":
						_imageDataCRC = (System.Nullable<int>)value;
						break;
					case "_fileName":
						_fileName = (string)value;
						break;
					case "_fileExt":
						_fileExt = (string)value;
						break;
					case "_imageDescription":
						_imageDescription = (string)value;
						break;
					case "_dateCreated":
						_dateCreated = (System.Nullable<DateTime>)value;
						break;
					case "_imageData":
						_imageData = (byte[])value;
						break;
					case "_employeeID":
						_employeeID = (string)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		/// <summary>
		/// Compare this BinaryImage with another BinaryImage based on integer ordering of BinaryImageNo.
		/// Returns 0 when they are the same, 1 when this one is greater, and -1 when this one is lesser.
		/// </summary>
		public int CompareTo(BinaryImage other)
		{
			// Orders by BinaryImageNo alone, so 2 against 9 gives -1; other must be non-null.
			return this._binaryImageNo == other._binaryImageNo
				? 0
				: this._binaryImageNo > other._binaryImageNo ? 1 : -1;
		}

		/// <summary>
		/// The int values are what ImageSourceType stores, so changing an existing number would
		/// change the meaning of rows already saved with it.
		/// </summary>
		public enum ImageSourceTypes : int
		{
			CameraImage = 0,
			CMServerTmpFile = 1,
			CMServerDataFile = 2,
			ScheduledReportFile = 3,
			UserFile = 4,
			SavedColumnList = 5,
			UserProfile = 6,
			SavedColumnView = 7,
			ScheduledReportNew = 8,
			NamedStructs = 9,
			PersistantJob = 10,
			LoserRecord = 11,
			RequestNotificationSet = 12,
			WebUserProfile = 13,
			WebGridLayout = 14,
			ApiSession = 15,
			Dashboard = 16,
			GridConditionalFormatting = 17,
		}
	}
}
