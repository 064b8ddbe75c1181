/*
 * Holds one image capture record keyed by the integer ImageNo, with public setters for the capture
 * details and an internal setter for the key. Each property setter calls OnPropertyChanging and
 * then OnPropertyChanged only when the new value differs from the stored one. The IObjectHelper
 * indexer reads and writes the same fields directly by member name, so those notifications are not
 * raised on that path. GetPrimaryKeyMember and GetPrimaryKeyValue name "_imageNo" as the key, and
 * CompareTo orders records by ImageNo alone.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.Core;
using Csla.Data;
using Wilson.ORMapper;


using Csla.WORMapper;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// This is a persistent class.  It maps onto table IMAGE.
	/// </summary>
	[Serializable]
	[System.ComponentModel.DataObject]
	public class IMAGES : PersistBase<IMAGES>, IObjectHelper, System.IComparable<IMAGES>
	{
		#region Business Properties
		/// <summary>
		/// This is the primary key field; DataObjectField(true, true) on ImageNo marks it as both
		/// key and identity for data-bound controls.
		/// </summary>
		private int _imageNo;
		private DateTime? _captureDate;
		private string _fileName;
		private string _cameraID;
		private string _event;
		private int? _sequence;

		#region ImageNo
		/// <summary>
		/// Image number from the encoder.
		/// </summary>
		/// <returns></returns>
		[DataObjectField( true, true )]
		[ReadOnly( true )]
		public int ImageNo
		{
			get
			{
				return _imageNo;
			}
            internal set
			{
				if ( _imageNo != value )
				{
					OnPropertyChanging( "ImageNo", _imageNo, "_imageNo" );
					_imageNo = value;
					OnPropertyChanged( "ImageNo" );
				}
			}
		}
		#endregion

		#region CaptureDate
		/// <summary>
		/// Date the image was acquired.
		/// </summary>
		/// <returns></returns>
		public DateTime? CaptureDate
		{
			get
			{
				return _captureDate;
			}
			set
			{
                DateTime? dNewValue = value;
                // A change is counted when exactly one side has a value, or both have values that
                // differ; null to null is no change, and null to any date is a change.
                if (_captureDate.HasValue != dNewValue.HasValue || 
                    (_captureDate.HasValue && _captureDate.Value != dNewValue.Value))
				{
					OnPropertyChanging( "CaptureDate", _captureDate, "_captureDate" );
					_captureDate = value;
					// This runs after the assignment, so the field is adjusted in place by ref;
					// the change test above compared the incoming value as given.
					Utilities.StripMilliseconds( ref _captureDate );
					OnPropertyChanged( "CaptureDate" );
				}
			}
		}
		#endregion

		#region FileName
		/// <summary>
		/// File location and name of the stored image.      
		/// </summary>
		/// <returns></returns>
		public string FileName
		{
			get
			{
				return _fileName;
			}
			set
			{
				if ( _fileName != value )
				{
					OnPropertyChanging( "FileName", _fileName, "_fileName" );
					_fileName = value;
					OnPropertyChanged( "FileName" );
				}
			}
		}
		#endregion

		#region CameraID
		/// <summary>
		/// ID of the camera that was used to capture this image.    
		/// </summary>
		/// <returns></returns>
		public string CameraID
		{
			get
			{
				return _cameraID;
			}
			set
			{
				if ( _cameraID != value )
				{
					OnPropertyChanging( "CameraID", _cameraID, "_cameraID" );
					_cameraID = value;
					OnPropertyChanged( "CameraID" );
				}
			}
		}
		#endregion

		#region Event
		/// <summary>
		/// Event that triggered this image capture.         
		/// </summary>
		/// <returns></returns>
		public string Event
		{
			get
			{
				return _event;
			}
			set
			{
				if ( _event != value )
				{
					OnPropertyChanging( "Event", _event, "_event" );
					_event = value;
					OnPropertyChanged( "Event" );
				}
			}
		}
		#endregion

		#region Sequence
		/// <summary>
		/// Sequence number of the image in a batch of images.       
		/// </summary>
		/// <returns></returns>
		public int? Sequence
		{
			get
			{
				return _sequence;
			}
			set
			{
                int? dNewValue = value;
                // This is a lifted int? comparison: null against null is equal, but null against 5
                // is not, so clearing a set value raises both notifications.
                if (_sequence != dNewValue)
				{
					OnPropertyChanging( "Sequence", _sequence, "_sequence" );
					_sequence = value;
					OnPropertyChanged( "Sequence" );
				}
			}
		}
		#endregion

        #endregion

        #region Base Overrides

        /// <summary>
        /// Protected, so outside code creates instances through the public constructor, which hands
        /// startTracking straight to the base constructor.
        /// </summary>
        protected IMAGES()
        {
        }

        /// <summary>
        /// Constructor with tracking.
        /// </summary>
        /// <param name="startTracking">Whether to start tracking changes.</param>
        public IMAGES(bool startTracking)
            : base(startTracking)
        {
        }

        #endregion

		#region IObjectHelper Members
		/// <summary>
		/// Returns ImageNo boxed. It must stay paired with GetPrimaryKeyMember below, which names
		/// the same field.
		/// </summary>
		public override object GetPrimaryKeyValue()
		{
			return _imageNo;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_imageNo";
		}

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch ( memberName )
				{
					case "_imageNo":
						return _imageNo;
					case "_captureDate":
						return _captureDate;
					case "_fileName":
						return _fileName;
					case "_cameraID":
						return _cameraID;
					case "_event":
						return _event;
					case "_sequence":
						return _sequence;
					default:
						throw new System.Exception( String.Format( "Mapping: IObjectHelper Get is missing member case {0}", memberName ) );
				}
			}
			set
			{
                // While IsLoading is true, a null value is ignored and the field keeps its current
                // value. Outside loading, a null reaches the switch, where the nullable fields
                // accept it but the "(int)value" unboxing for "_imageNo" throws
                // NullReferenceException.
                if (value == null && IsLoading)
                    return;
				switch ( memberName )
				{
					case "_imageNo":
						// Unboxing needs a boxed int exactly; a boxed long or short throws
						// InvalidCastException instead of converting.
						_imageNo = (int)value;
						break;
					case "_captureDate":
						_captureDate = (DateTime?)value;
						break;
					case "_fileName":
						_fileName = (string)value;
						break;
					case "_cameraID":
						_cameraID = (string)value;
						break;
					case "_event":
						_event = (string)value;
						break;
					case "_sequence":
						_sequence = (int?)value;
						break;
					default:
						// Any member name not listed throws. A new mapped field therefore needs a
						// case in both the getter and the setter.
						throw new System.Exception( String.Format( "Mapping: IObjectHelper Set is missing member case {0}", memberName ) );
				}
			}
		}
		#endregion

		#region IComparable<IMAGES> Members

		/// <summary>
		/// other must not be null. For example, ImageNo 7 against 3 gives 1, 3 against 7 gives -1,
		/// and equal numbers give 0.
		/// </summary>
		public int CompareTo(IMAGES other)
		{
			int nResult;
			if (_imageNo == other._imageNo)
			    nResult = 0;
			else if (_imageNo > other._imageNo)
			    nResult = 1;
			else
			    nResult = -1;
			return nResult;
		}
		#endregion
	}
}
