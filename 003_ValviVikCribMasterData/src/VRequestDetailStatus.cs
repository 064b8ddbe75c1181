/*
 * A read-only lookup of request-detail statuses keyed by SVNumber, filled through the string-keyed
 * IObjectHelper indexer. A static ObjectCache of these objects is created on first use with
 * AutoLoad turned on. Each instance loads its list of reason codes lazily on first read, filtered
 * by the instance's SVNumber.
 */
using Csla;
using Wilson.ORMapper;
using Csla.WORMapper;
using System;
using System.ComponentModel;

namespace ValviVik.CribMaster.Data
{
    [DataObject(true)]
    [Serializable()]
    public class VRequestDetailStatus : RetrieveBase<VRequestDetailStatus>, IObjectHelper, IComparable<VRequestDetailStatus>
    {
        /// <summary>
        /// One cache shared by every caller in the process. It stays null until the
        /// VRequestDetailStatusCache getter first runs.
        /// </summary>
        static Csla.WORMapper.Util.ObjectCache<VRequestDetailStatus, int> _VRequestDetailStatusCache;
        public static Csla.WORMapper.Util.ObjectCache<VRequestDetailStatus, int> VRequestDetailStatusCache
        {
            get
            {
                if (_VRequestDetailStatusCache == null)
                {
                    // Created on the first read with AutoLoad set to true. Later reads return this
                    // same instance.
                    _VRequestDetailStatusCache = new Csla.WORMapper.Util.ObjectCache<VRequestDetailStatus, int>() { AutoLoad = true };
                }
                return _VRequestDetailStatusCache;
            }
        }

	
	#region Generated Code
	private int _sVNumber;
	private string _sVName;
	private string _sVDescription;
		


#region Properties
        /// <summary>
        /// Hidden from property grids by Browsable(false). The list is queried on first read, or
        /// again whenever the stored value is null. The query keeps only reason codes that have a
        /// REQDETREASONCODEEXT row whose ReqDetStatusNo matches SVNumber, which is passed as the
        /// {0} argument. Because of that, SVNumber must already be loaded before this property is
        /// read.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public WORMapperReadOnlyListBase<ReqDetReasonCode> ReqDetReasonCodes
        {
            get
            {
                if (!FieldManager.FieldExists(ReqDetReasonCodeListProperty) || ReadProperty(ReqDetReasonCodeListProperty) == null)
                    LoadProperty(ReqDetReasonCodeListProperty, WORMapperBusinessBase<ReqDetReasonCode>.GetReadOnlyList("EXISTS (SELECT * FROM REQDETREASONCODEEXT WHERE REQDETREASONCODEEXT.REQDETREASONCODE = REQDETREASONCODE.REQDETREASONCODE AND ReqDetStatusNo={0})", "ReqDetReasonCode", this.SVNumber));
                return GetProperty(ReqDetReasonCodeListProperty);
            }
        }

        /// <summary>
        /// Registers the backing slot in the CSLA field manager. The ReqDetReasonCodes getter
        /// checks this slot with FieldExists and ReadProperty, and fills it with LoadProperty.
        /// </summary>
        private static PropertyInfo<WORMapperReadOnlyListBase<ReqDetReasonCode>> ReqDetReasonCodeListProperty = RegisterProperty<WORMapperReadOnlyListBase<ReqDetReasonCode>>(new PropertyInfo<WORMapperReadOnlyListBase<ReqDetReasonCode>>("ReqDetReasonCodeList"));
        
        [DataObjectField(true, false)]
	[System.ComponentModel.ReadOnly(true)]
public int SVNumber
        {
            get { return _sVNumber; }
        }
        
	[System.ComponentModel.ReadOnly(true)]
public string SVName
        {
            get { return _sVName; }
        }
        
	[System.ComponentModel.ReadOnly(true)]
public string SVDescription
        {
            get { return _sVDescription; }
        }
        
#endregion

#region Business Methods


#endregion

#region Constructors

	protected VRequestDetailStatus() { } //Prevent direct creation

	#endregion

	#region Data Access

	public override Object GetPrimaryKeyValue()
	{
		return _sVNumber;
	}

	protected override string GetPrimaryKeyMember()
	{
		return "_sVNumber";
	}
	#endregion

	#region IObjectHelper Members
	object IObjectHelper.this[string memberName]
	{
		get
		{
			switch (memberName) 
			{
				case "_sVNumber":  return _sVNumber ;
				case "_sVName":  return _sVName ;
				case "_sVDescription":  return _sVDescription ;
				default: throw new Exception(String.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
			}
		}
		set
		{
            // Nulls are ignored while loading. Outside loading, a null for "_sVNumber" throws,
            // because it is unboxed to Int32.
            if (value == null && IsLoading) return;
			switch (memberName) 
			{
				// The boxed value must be exactly Int32, or the unboxing throws
				// InvalidCastException.
				case "_sVNumber": _sVNumber = (System.Int32 ) value ; break;
				case "_sVName": _sVName = (System.String ) value ; break;
				case "_sVDescription": _sVDescription = (System.String ) value ; break;
				default: throw new Exception(String.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));;
			}
		}
	}



	#endregion

	#region IComparable<VRequestDetailStatus> Members
	/// <summary>
	/// Sorts ascending by SVNumber. A null other throws.
	/// </summary>
	public int CompareTo(VRequestDetailStatus other)
	{
        return _sVNumber.CompareTo(other._sVNumber);

	}
	#endregion

	#endregion

}
}
