/*
 * Holds one coil type row, a byte number and a description, whose setters raise OnPropertyChanging
 * (with the old value and the backing field name) and OnPropertyChanged only when the new value
 * differs. The mapper reads and writes the private fields by field name through the IObjectHelper
 * indexer, and GetPrimaryKeyMember names "_coilTypeNo" as the key. ToNameValuePair turns a row
 * into a pair for name/value lists, and Types names the stored numbers.
 */
using System;
using System.ComponentModel;
using Wilson.ORMapper;
using ValviVik.CribMaster.Data;

namespace PrireZa.ImportManager.Data
{
	#region Class: CoilType
	// A toolbox coil type (pItem.CoilType), read through CoilTypeList.
	[Serializable]
	[System.ComponentModel.DataObject(true)]
	[Csla.WORMapper.Util.DatabaseKey("Pending")]
	public class CoilType : PersistBase<CoilType>, Csla.WORMapper.INameValueBase<byte, string>, IObjectHelper
	{
		#region Methods: Public

		/// <summary>
		/// Protected, so outside code cannot create one with new.
		/// </summary>
		protected CoilType()
		{ }
		[System.ComponentModel.DataObjectField(true, false)]
		public byte CoilTypeNo
		{
			get
			{ 
				return _coilTypeNo;
			}
			set
			{ 
				// An equal assignment returns here and raises no notifications.
				if (_coilTypeNo != value)
				{
					OnPropertyChanging("CoilTypeNo", _coilTypeNo, "_coilTypeNo");
					_coilTypeNo = value;
					OnPropertyChanged("CoilTypeNo");
				}
			}
		}
		public string CoilTypeDescription
		{
			get
			{ 
				return _coilTypeDescription;
			}
			set
			{ 
				if (_coilTypeDescription != value)
				{
					OnPropertyChanging("CoilTypeDescription", _coilTypeDescription, "_coilTypeDescription");
					_coilTypeDescription = value;
					OnPropertyChanged("CoilTypeDescription");
				}
			}
		}

		public override object GetPrimaryKeyValue() 
		{
			return _coilTypeNo;
		}
		protected override string GetPrimaryKeyMember()
		{
			// Must be the same string as the indexer's case below, so renaming the field means
			// changing both.
			return "_coilTypeNo";
		}

		/// <summary>
		/// The coil types by their stored number (0=Small, 1=Large, 2=Dual, as pItem.CoilType notes),
		/// named as the item's ToolboxCoilType custom field holds them (SMALL, LARGE, DUAL).
		/// </summary>
		public enum Types : byte
		{
			SMALL = 0,
			LARGE = 1,
			DUAL = 2
		}

		public Csla.NameValueListBase<byte, string>.NameValuePair ToNameValuePair()
		{
			return new Csla.NameValueListBase<byte, string>.NameValuePair(this._coilTypeNo, this._coilTypeDescription);
		}
		#endregion
		#region Methods: Protected - ObjectHelper

		object IObjectHelper.this[string memberName]
		{
			get
			{ 
				object returnValue;
				switch (memberName)
				{
					case "_coilTypeNo":
						returnValue = _coilTypeNo;
						break;
					case "_coilTypeDescription":
						returnValue = _coilTypeDescription;
						break;
					default:
						// A mapped member without a case fails here on first access rather than
						// being silently ignored.
						throw new Exception(String.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
				return returnValue;
			}
			set
			{ 
				// While loading, a null column is skipped so the field keeps its default; unboxing
				// null with (byte) would otherwise throw.
				if (value == null && IsLoading) return;
				switch (memberName)
				{
					case "_coilTypeNo":
						_coilTypeNo = (byte)value;
						break;
					case "_coilTypeDescription":
						_coilTypeDescription = (string)value;
						break;
					default:
						throw new Exception(String.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}
		#endregion
		#region Member Variables

		private byte _coilTypeNo;

		private string _coilTypeDescription;

		#endregion
	} // End of CoilType Class
	#endregion
} // end of namespace
