#pragma warning disable 1591
namespace PrireZa.ImportManager.Data
{
	using System;
	using ValviVik.CribMaster.Data;
	using System.ComponentModel;
	using Csla.WORMapper.Util;
	using Wilson.ORMapper;
	using Csla.WORMapper;

	/// <summary>
	/// This is a generated class of <see cref="pSalesMachine"/> pSalesMachine.
	/// </summary>
	/// <remarks>no table (v:htZoom=100, ctrlCount=107, dataCtrlCount=107, showConceptual=False, showPK=False)
	/// </remarks>
	[Serializable()]
	[DataObject]
	[DatabaseKey("Pending")]
	public class pSalesMachine : PersistBase<pSalesMachine>, IObjectHelper, IComparable<pSalesMachine>
	{

#pragma warning disable 169
		#region dependent objects

		[NonSerialized]
		static DependencyPropertyInfo<pSalesItem, int> pSalesItemObjectProperty = (DependencyPropertyInfo<pSalesItem, int>)RegisterProperty(new DependencyPropertyInfo<pSalesItem, int>("pSalesItemObject"));
		[Browsable(false)]
		public pSalesItem pSalesItemObject
		{
			get { return GetDependencyProperty(pSalesItemObjectProperty, this.SalesItemID); }
		}
		/// <summary>
		/// Get the parent object, which if null will be loaded by using SalesItemID
		/// </summary>
		public pSalesItem GetRequestObject()
		{
			// Prefers the parent attached through the object graph, so a pSalesItem that is new or
			// still unsaved is returned before the lookup by SalesItemID.
			return this.GetBaseObject() as pSalesItem ?? this.pSalesItemObject;
		}
		/// <summary>
		/// Handler to set foreign key if this object is set as child of a parent.
		/// </summary>
		public override void OnNewParent(Csla.Core.IParent parent)
		{
			// Only a pSalesItem parent copies its key; any other parent type leaves SalesItemID as
			// it was.
			pSalesItem item = this.GetBaseObject() as pSalesItem;
			if (item != null)
			{
				this.SalesItemID = item.SalesItemID;
			}
		}
		#endregion
#pragma warning restore 169

		// Attributes
		#region attributes

		int _machineID;
		/// <summary>
		/// Get or set the MachineID.
		/// </summary>
		[DataObjectField(true, true)]
		public int MachineID
		{
			get { return _machineID; }
			set 
			{
				// The setters raise change notifications only on a real change, so assigning the
				// same value again does not mark the object changed.
				if (_machineID != value)
				{
					// OnPropertyChanging receives the backing field name as well, which must match
					// the case labels in the IObjectHelper indexer.
					OnPropertyChanging("MachineID", _machineID, "_machineID");
					_machineID = value;
					this.OnPropertyChanged("MachineID");
				}
			}
		}

		int _salesItemID;
		/// <summary>
		/// Get or set the SalesItemID.
		///Get or set the link to the pSalesItem object.
		/// </summary>
		[DataObjectField(true, true)]
		public int SalesItemID
		{
			get { return _salesItemID; }
			set 
			{
				if (_salesItemID != value)
				{
					OnPropertyChanging("SalesItemID", _salesItemID, "_salesItemID");
					_salesItemID = value;
					this.OnPropertyChanged("SalesItemID");
				}
			}
		}

		/// <summary>
		/// Every size and fit column below is held as a string, so numeric comparisons have to
		/// parse these values.
		/// </summary>
		string _wSBinSize;
		/// <summary>
		/// Get or set the WSBinSize.
		/// </summary>
		[DataObjectField(true, true)]
		public string WSBinSize 
		{
			get { return _wSBinSize; }
			set
			{
				if (_wSBinSize != value)
				{
					OnPropertyChanging("WSBinSize", _wSBinSize, "_wSBinSize");
					_wSBinSize = value;
					this.OnPropertyChanged("WSBinSize");
				}
			}
		}

		string _wSMaxQtyTyperBin;
		/// <summary>
		/// Get or set the WSMaxQtyTyperBin.
		/// </summary>
		[DataObjectField(true, true)]
		public string WSMaxQtyTyperBin 
		{
			get { return _wSMaxQtyTyperBin; }
			set
			{
				if (_wSMaxQtyTyperBin != value)
				{
					OnPropertyChanging("WSMaxQtyTyperBin", _wSMaxQtyTyperBin, "_wSMaxQtyTyperBin");
					_wSMaxQtyTyperBin = value;
					this.OnPropertyChanged("WSMaxQtyTyperBin");
				}
			}
		}

		string _tBCoilSize;
		/// <summary>
		/// Get or set the TBCoilSize.
		/// </summary>
		[DataObjectField(true, true)]
		public string TBCoilSize 
		{
			get { return _tBCoilSize; }
			set
			{
				if (_tBCoilSize != value)
				{
					OnPropertyChanging("TBCoilSize", _tBCoilSize, "_tBCoilSize");
					_tBCoilSize = value;
					this.OnPropertyChanged("TBCoilSize");
				}
			}
		}

		string _tBType;
		/// <summary>
		/// Get or set the TBType.
		/// </summary>
		[DataObjectField(true, true)]
		public string TBType 
		{
			get { return _tBType; }
			set
			{
				if (_tBType != value)
				{
					OnPropertyChanging("TBType", _tBType, "_tBType");
					_tBType = value;
					this.OnPropertyChanged("TBType");
				}
			}
		}

		string _tBAccessories;
		/// <summary>
		/// Get or set the TBAccessories.
		/// </summary>
		[DataObjectField(true, true)]
		public string TBAccessories 
		{
			get { return _tBAccessories; }
			set
			{
				if (_tBAccessories != value)
				{
					OnPropertyChanging("TBAccessories", _tBAccessories, "_tBAccessories");
					_tBAccessories = value;
					this.OnPropertyChanged("TBAccessories");
				}
			}
		}

		string _tBPreferredRow;
		/// <summary>
		/// Get or set the TBPreferredRow.
		/// </summary>
		[DataObjectField(true, true)]
		public string TBPreferredRow 
		{
			get { return _tBPreferredRow; }
			set
			{
				if (_tBPreferredRow != value)
				{
					OnPropertyChanging("TBPreferredRow", _tBPreferredRow, "_tBPreferredRow");
					_tBPreferredRow = value;
					this.OnPropertyChanged("TBPreferredRow");
				}
			}
		}

		string _pSBinSize;
		/// <summary>
		/// Get or set the PSBinSize.
		/// </summary>
		[DataObjectField(true, true)]
		public string PSBinSize 
		{
			get { return _pSBinSize; }
			set
			{
				if (_pSBinSize != value)
				{
					OnPropertyChanging("PSBinSize", _pSBinSize, "_pSBinSize");
					_pSBinSize = value;
					this.OnPropertyChanged("PSBinSize");
				}
			}
		}

		string _pLLockerSize;
		/// <summary>
		/// Get or set the PLLockerSize.
		/// </summary>
		[DataObjectField(true, true)]
		public string PLLockerSize 
		{
			get { return _pLLockerSize; }
			set
			{
				if (_pLLockerSize != value)
				{
					OnPropertyChanging("PLLockerSize", _pLLockerSize, "_pLLockerSize");
					_pLLockerSize = value;
					this.OnPropertyChanged("PLLockerSize");
				}
			}
		}

		string _pLMaxFitinBin;
		/// <summary>
		/// Get or set the PLMaxFitinBin.
		/// </summary>
		[DataObjectField(true, true)]
		public string PLMaxFitinBin 
		{
			get { return _pLMaxFitinBin; }
			set
			{
				if (_pLMaxFitinBin != value)
				{
					OnPropertyChanging("PLMaxFitinBin", _pLMaxFitinBin, "_pLMaxFitinBin");
					_pLMaxFitinBin = value;
					this.OnPropertyChanged("PLMaxFitinBin");
				}
			}
		}

		string _mSLockerSize;
		/// <summary>
		/// Get or set the MSLockerSize.
		/// </summary>
		[DataObjectField(true, true)]
		public string MSLockerSize 
		{
			get { return _mSLockerSize; }
			set
			{
				if (_mSLockerSize != value)
				{
					OnPropertyChanging("MSLockerSize", _mSLockerSize, "_mSLockerSize");
					_mSLockerSize = value;
					this.OnPropertyChanged("MSLockerSize");
				}
			}
		}

		string _mSMaxFitinBin;
		/// <summary>
		/// Get or set the MSMaxFitinBin.
		/// </summary>
		[DataObjectField(true, true)]
		public string MSMaxFitinBin 
		{
			get { return _mSMaxFitinBin; }
			set
			{
				if (_mSMaxFitinBin != value)
				{
					OnPropertyChanging("MSMaxFitinBin", _mSMaxFitinBin, "_mSMaxFitinBin");
					_mSMaxFitinBin = value;
					this.OnPropertyChanged("MSMaxFitinBin");
				}
			}
		}

		#endregion

		// Constructors
		/// <summary>
		/// Create a new instance of <see cref="pSalesMachine"/>, with null Properties.
		/// </summary>
		public pSalesMachine() {}

		/// <summary>
		/// Create a new instance of <see cref="pSalesMachine"/>.
		/// </summary>
		/// <remarks>Default values need to be set already when you instanciate the Properties variable.</remarks>
		public pSalesMachine(System.String binsize, System.String maxqtytyperbin, System.String coilSize, System.String type, System.String accessories, System.String preferredRow, System.String psbinSize, System.String plLockerSize, System.String plmaxFitinBin, System.String mslockerSize, System.String msmaxFitinBin)
		{
			// The constructor goes through the property setters, so each assignment raises change
			// notifications and never sets MachineID or SalesItemID.
			WSBinSize = binsize;
			WSMaxQtyTyperBin = maxqtytyperbin;
			TBCoilSize = coilSize;
			TBType = type;
			TBAccessories = accessories;
			TBPreferredRow = preferredRow;
			PSBinSize = psbinSize;
			PLLockerSize = plLockerSize;
			PLMaxFitinBin = plmaxFitinBin;
			MSLockerSize = mslockerSize;
			MSMaxFitinBin = msmaxFitinBin;
		}

		/// <summary>
		/// Create a new instance of <see cref="pSalesMachine"/>.
		/// </summary>
		public pSalesMachine(System.Boolean startTracking) : base(startTracking) { }
		/// <summary>
		/// Get the primary key value of the pSalesMachine.
		/// </summary>
		/// <remarks>The primary key value is set in the method GetPrimaryKeyValue as code generation could not identify the correct primary key for your database table/view.</remarks>
		public override System.Object GetPrimaryKeyValue()
		{
			// MachineID alone is the key; SalesItemID is also marked as a key field in its
			// attribute but is ignored here.
			return _machineID;
		}

		protected override string GetPrimaryKeyMember() {
			// Must name the backing field, matching the "_machineID" case in the IObjectHelper
			// indexer.
			return "_machineID";
		}

		#region IObjectHelper Members

		/// <summary>
		/// Get or set members by their name.
		/// </summary>
		object IObjectHelper.this[string memberName]
		{
			get
			{
				// Cases are keyed by backing field names; adding a field without a case here makes
				// the mapper throw for that member.
				switch(memberName)
				{
					case "_machineID": return _machineID;
					case "_salesItemID": return _salesItemID;
					case "_wSBinSize": return _wSBinSize;
					case "_wSMaxQtyTyperBin": return _wSMaxQtyTyperBin;
					case "_tBCoilSize": return _tBCoilSize;
					case "_tBType": return _tBType;
					case "_tBAccessories": return _tBAccessories;
					case "_tBPreferredRow": return _tBPreferredRow;
					case "_pSBinSize": return _pSBinSize;
					case "_pLLockerSize": return _pLLockerSize;
					case "_pLMaxFitinBin": return _pLMaxFitinBin;
					case "_mSLockerSize": return _mSLockerSize;
					case "_mSMaxFitinBin": return _mSMaxFitinBin;
					default: throw new Exception (string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
				// A null during loading leaves the field unchanged, which avoids casting a null to
				// int for the two key fields.
				if (value == null && this.IsLoading)
				{
					return;
				}
				// Writes the fields directly, bypassing the setters, so loading raises no change
				// notifications.
				switch(memberName)
				{
					case "_machineID": _machineID = (int) value; break;
					case "_salesItemID": _salesItemID = (int) value; break;
					case "_wSBinSize": _wSBinSize = (string) value; break;
					case "_wSMaxQtyTyperBin": _wSMaxQtyTyperBin = (string) value; break;
					case "_tBCoilSize": _tBCoilSize = (string) value; break;
					case "_tBType": _tBType = (string) value; break;
					case "_tBAccessories": _tBAccessories = (string) value; break;
					case "_tBPreferredRow": _tBPreferredRow = (string) value; break;
					case "_pSBinSize": _pSBinSize = (string) value; break;
					case "_pLLockerSize": _pLLockerSize = (string) value; break;
					case "_pLMaxFitinBin": _pLMaxFitinBin = (string) value; break;
					case "_mSLockerSize": _mSLockerSize = (string) value; break;
					case "_mSMaxFitinBin": _mSMaxFitinBin = (string) value; break;
					default: throw new Exception (string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}
		#endregion

		#region IComparable<pSalesMachine> Members
		/// <summary>
		/// Implement IComparable Interface for default sorting by the primary key attribute columns.
		/// </summary>
		public int CompareTo(pSalesMachine other)
		{
			// Compares by MachineID only; other must not be null or this throws.
			return _machineID == other._machineID ? 0 : _machineID > other._machineID ? 1 : -1;
		}
		#endregion
	} // pSalesMachine
	#pragma warning restore
} // end of namespace PrireZa.ImportManager.Data
#pragma warning restore 1591
