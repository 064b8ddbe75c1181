/*
 * Holds one lookup row that pairs a byte code with its description for BinFIFO layer types. It is
 * exposed as a name/value pair for lists. BinFIFO rows refer to it through their BinFIFOType
 * column, under an integrity rule registered here. Both values are read-only to outside code, and
 * the mapper fills them through the IObjectHelper indexer.
 */
using System;
using System.ComponentModel;
using Wilson.ORMapper;
using Csla;
using Csla.Data;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data;
using Csla.Core;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// Configuration for BINFIFOTYPE.
	/// </summary>
	[System.SerializableAttribute()]
	[System.ComponentModel.DataObjectAttribute(true)]
	public class BINFIFOTYPE : PersistBase<BINFIFOTYPE>, INameValueBase<byte, string>, IObjectHelper, IComparable<BINFIFOTYPE>
	{
		private byte _binFIFOType;

		private string _binFIFOTypeDescription;
		
		/// <summary>
		/// This is an explicit interface member, so it is callable only through INameValueBase; the
		/// code becomes the pair's first argument and the description its second.
		/// </summary>
		NameValueListBase<byte, string>.NameValuePair INameValueBase<byte,string>.ToNameValuePair() 
		{
			return new NameValueListBase<byte, string>.NameValuePair(this.BinFIFOType, this.BinFIFOTypeDescription);
		}

		/// <summary>
		/// Declares that BinFIFO rows referring to this code through their BinFIFOType column fall
		/// under the DRT_DELETEREF rule.
		/// </summary>
		static void AddClassReferentialIntegrityRules()
		{
			IMPLEMENT_RELATEDTABLEEX("BinFIFO", "BinFIFOType",
				Csla.WORMapper.Util.IntegrityRule.DRT_DELETEREF);
		}

        /// <summary>
        /// Delegates to the static method, which holds the only integrity rule this class
        /// registers.
        /// </summary>
        protected override void AddReferentialIntegrityRules()
        {
            AddClassReferentialIntegrityRules();
        }

        /// <summary>
        /// A primary key that is not an identity, so the code value itself must be supplied rather
        /// than generated.
        /// </summary>
        [ReadOnly(true)]
		[DataObjectField(true, false)]
		public byte BinFIFOType
		{
			get
			{
				return _binFIFOType;
			}
			internal set
			{
				if (!byte.Equals(_binFIFOType, value))
				{
					OnPropertyChanging("BinFIFOType", _binFIFOType, "_binFIFOType");
					_binFIFOType = value;
					OnPropertyChanged("BinFIFOType");
				}
			}
		}

		[ReadOnly(true)]
		public string BinFIFOTypeDescription
		{
			get
			{
				return _binFIFOTypeDescription;
			}
			internal set
			{
				if (_binFIFOTypeDescription != value)
				{
					OnPropertyChanging("BinFIFOTypeDescription", _binFIFOTypeDescription, "_binFIFOTypeDescription");
					_binFIFOTypeDescription = value;
					OnPropertyChanged("BinFIFOTypeDescription");
				}
			}
		}

		/// <summary>
		/// No public constructor is declared, so outside code cannot create this type with new.
		/// </summary>
		protected BINFIFOTYPE()
		{
			// Prevent direct creation
		}

		public override object GetPrimaryKeyValue()
		{
			return _binFIFOType;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_binFIFOType";
		}

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch(memberName)
				{
					case "_binFIFOType":
						return _binFIFOType;
					case "_binFIFOTypeDescription":
						return _binFIFOTypeDescription;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
				// While loading, a null leaves the field unchanged and avoids unboxing null into
				// the byte field.
				if (value == null && IsLoading)
					// For mapper to bypass setting a value that was null to begin with.
					return; 

				switch(memberName)
				{
					case "_binFIFOType":
						_binFIFOType = (byte)value;
						break;
					case "_binFIFOTypeDescription":
						_binFIFOTypeDescription = (string)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		/// <summary>
		/// Compare this BINFIFOTYPE with another BINFIFOTYPE based on integer ordering of BinFIFOType. 
		/// Returns 0 when the BinFIFOType's are the same, 1 when this BINFIFOTYPE is greater, and -1 when this BINFIFOTYPE is lesser.
		/// </summary>
		public int CompareTo(BINFIFOTYPE other)
		{
			// Orders by the byte code alone; other must be non-null.
			return this._binFIFOType == other._binFIFOType
				? 0
				: this._binFIFOType > other._binFIFOType ? 1 : -1;
		}
	}
}
