/*
 * Holds a staged site profile as three fields: RecordID as the key, plus the customer and site
 * text. The fields are reached either through properties that raise change events only on a real
 * change, or through the IObjectHelper indexer, which is keyed by backing-field name and raises
 * none. Unlike pEmployee, it implements neither IRecordID nor IJobID and has no job field.
 */
using System;
using System.ComponentModel;
using Wilson.ORMapper;
using ValviVik.CribMaster.Data;

namespace PrireZa.ImportManager.Data
{
	#region Class: pSiteProfile
	// Staging row of a site profile of one customer (Customer.PSiteProfileList).
	[Serializable]
	[System.ComponentModel.DataObject(true)]
	[Csla.WORMapper.Util.DatabaseKey("Pending")]
	public class pSiteProfile : PersistBase<pSiteProfile>, IObjectHelper
	{
		#region Methods: Public

		public pSiteProfile()
		{ }
		/// <summary>
		/// DataObjectField(true, true) marks RecordID as primary key and identity.
		/// GetPrimaryKeyMember returns its field name "_recordID", the same key the indexer uses.
		/// </summary>
		[System.ComponentModel.DataObjectField(true, true)]
		public int RecordID
		{
			get
			{ 
				return _recordID;
			}
			set
			{ 
				if (_recordID != value)
				{
					OnPropertyChanging("RecordID", _recordID, "_recordID");
					_recordID = value;
					OnPropertyChanged("RecordID");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumn("Customer", -1)]
		public string CustomerID
		{
			get
			{ 
				return _customerID;
			}
			set
			{ 
				if (_customerID != value)
				{
					OnPropertyChanging("CustomerID", _customerID, "_customerID");
					_customerID = value;
					OnPropertyChanged("CustomerID");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumn("Site ID", 1)]
		public string SiteID
		{
			get
			{ 
				return _siteID;
			}
			set
			{ 
				if (_siteID != value)
				{
					OnPropertyChanging("SiteID", _siteID, "_siteID");
					_siteID = value;
					OnPropertyChanged("SiteID");
				}
			}
		}

		public override object GetPrimaryKeyValue() 
		{
			return _recordID;
		}
		protected override string GetPrimaryKeyMember()
		{
			return "_recordID";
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
					case "_recordID":
						returnValue = _recordID;
						break;
					case "_customerID":
						returnValue = _customerID;
						break;
					case "_siteID":
						returnValue = _siteID;
						break;
					// An unknown name throws, and so does a property name such as "SiteID".
					default:
						throw new Exception(String.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
				return returnValue;
			}
			set
			{ 
				// A null is skipped while IsLoading is set, so the current value stays. Otherwise
				// a null clears _customerID or _siteID but throws NullReferenceException for
				// _recordID.
				if (value == null && IsLoading) return;
				switch (memberName)
				{
					case "_recordID":
						// Needs a boxed int; a boxed long throws InvalidCastException.
						_recordID = (int)value;
						break;
					case "_customerID":
						_customerID = (string)value;
						break;
					case "_siteID":
						_siteID = (string)value;
						break;
					default:
						throw new Exception(String.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}
		#endregion
		#region Member Variables

		private int _recordID;

		private string _customerID;

		private string _siteID;

		#endregion
	} // End of pSiteProfile Class
	#endregion
} // end of namespace
