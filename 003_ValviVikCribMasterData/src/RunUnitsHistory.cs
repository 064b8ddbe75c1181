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
	/// Object representation of table RUNUNITSHISTORY: one run-units (meter) reading of an asset.
	/// </summary>
	[Serializable]
	[DataObject(true)]
	public class RunUnitsHistory : PersistBase<RunUnitsHistory>, IObjectHelper, IComparable<RunUnitsHistory>
	{
		#region Business Properties

		private int _runUnitsHistoryNo;
		private int _assetNo;
		private DateTime? _runUnitsDate;
		private int? _runUnits;
		private int? _meterRunUnits;
		private string _runUnitsEmployeeID;

		[DataObjectField(true, true)]
		public int RunUnitsHistoryNo
		{
			get { return _runUnitsHistoryNo; }
			internal set
			{
				if (_runUnitsHistoryNo != value)
				{
					OnPropertyChanging("RunUnitsHistoryNo", _runUnitsHistoryNo, "_runUnitsHistoryNo");
					_runUnitsHistoryNo = value;
					OnPropertyChanged("RunUnitsHistoryNo");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Asset", 0)]
		public int AssetNo
		{
			get { return _assetNo; }
			set
			{
				if (_assetNo != value)
				{
					OnPropertyChanging("AssetNo", _assetNo, "_assetNo");
					_assetNo = value;
					OnPropertyChanged("AssetNo");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Date", 1)]
		public DateTime? RunUnitsDate
		{
			get { return _runUnitsDate; }
			set
			{
				if (_runUnitsDate != value)
				{
					OnPropertyChanging("RunUnitsDate", _runUnitsDate, "_runUnitsDate");
					_runUnitsDate = value;
					OnPropertyChanged("RunUnitsDate");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Run Units", 2)]
		public int? RunUnits
		{
			get { return _runUnits; }
			set
			{
				if (_runUnits != value)
				{
					OnPropertyChanging("RunUnits", _runUnits, "_runUnits");
					_runUnits = value;
					OnPropertyChanged("RunUnits");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Meter", 3)]
		public int? MeterRunUnits
		{
			get { return _meterRunUnits; }
			set
			{
				if (_meterRunUnits != value)
				{
					OnPropertyChanging("MeterRunUnits", _meterRunUnits, "_meterRunUnits");
					_meterRunUnits = value;
					OnPropertyChanged("MeterRunUnits");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Employee", 4)]
		public string RunUnitsEmployeeID
		{
			get { return _runUnitsEmployeeID; }
			set
			{
				if (_runUnitsEmployeeID != value)
				{
					OnPropertyChanging("RunUnitsEmployeeID", _runUnitsEmployeeID, "_runUnitsEmployeeID");
					_runUnitsEmployeeID = value;
					OnPropertyChanged("RunUnitsEmployeeID");
				}
			}
		}

		#endregion

		/// <summary>
		/// Protected so instances are made by the factory methods or the mapper.
		/// </summary>
		protected RunUnitsHistory()
		{
		}

		public override object GetPrimaryKeyValue()
		{
			return _runUnitsHistoryNo;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_runUnitsHistoryNo";
		}

		#region IObjectHelper Members

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_runUnitsHistoryNo":
						return _runUnitsHistoryNo;
					case "_assetNo":
						return _assetNo;
					case "_runUnitsDate":
						return _runUnitsDate;
					case "_runUnits":
						return _runUnits;
					case "_meterRunUnits":
						return _meterRunUnits;
					case "_runUnitsEmployeeID":
						return _runUnitsEmployeeID;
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
					case "_runUnitsHistoryNo":
						_runUnitsHistoryNo = (int)value;
						break;
					case "_assetNo":
						_assetNo = (int)value;
						break;
					case "_runUnitsDate":
						_runUnitsDate = (DateTime?)value;
						break;
					case "_runUnits":
						_runUnits = (int?)value;
						break;
					case "_meterRunUnits":
						_meterRunUnits = (int?)value;
						break;
					case "_runUnitsEmployeeID":
						_runUnitsEmployeeID = (string)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<RunUnitsHistory> Members

		public int CompareTo(RunUnitsHistory other)
		{
			return _runUnitsHistoryNo.CompareTo(other._runUnitsHistoryNo);
		}

		#endregion
	}
}
