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
	/// Object representation of table CALIBRATIONREFERENCE: one revision of a gauge calibration
	/// reference, with its tolerance and measurement points (GAUGEMEASUREMENT rows).
	/// </summary>
	[Serializable]
	[DataObject(true)]
	public class CalibrationReference : PersistBase<CalibrationReference>, IObjectHelper, IComparable<CalibrationReference>
	{
		private static void AddClassReferentialIntegrityRules()
		{
			IMPLEMENT_RELATEDTABLEEX("GaugeMeasurement", "CalibrationReferenceID", IntegrityRule.DRT_DELETEREF);
		}

		protected override void AddReferentialIntegrityRules()
		{
			AddClassReferentialIntegrityRules();
		}

		private static PropertyInfo<WORMapperBusinessListBase<GaugeMeasurement>> GaugeMeasurementListProperty = RegisterProperty<WORMapperBusinessListBase<GaugeMeasurement>>(new PropertyInfo<WORMapperBusinessListBase<GaugeMeasurement>>("GaugeMeasurementList"));
		/// <summary>
		/// The measurement points of this revision.
		/// </summary>
		[Browsable(false)]
		public WORMapperBusinessListBase<GaugeMeasurement> GaugeMeasurementList
		{
			get { return GetRelatedChildList<GaugeMeasurement>(GaugeMeasurementListProperty); }
		}

		#region Business Properties

		private int _calibrationReferenceID;
		private int? _revision;
		private DateTime? _creationDate;
		private decimal? _tolerance;
		private string _description;

		[DataObjectField(true, true)]
		public int CalibrationReferenceID
		{
			get { return _calibrationReferenceID; }
			internal set
			{
				if (_calibrationReferenceID != value)
				{
					OnPropertyChanging("CalibrationReferenceID", _calibrationReferenceID, "_calibrationReferenceID");
					_calibrationReferenceID = value;
					OnPropertyChanged("CalibrationReferenceID");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Revision", 0)]
		public int? Revision
		{
			get { return _revision; }
			set
			{
				if (_revision != value)
				{
					OnPropertyChanging("Revision", _revision, "_revision");
					_revision = value;
					OnPropertyChanged("Revision");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Created", 1)]
		public DateTime? CreationDate
		{
			get { return _creationDate; }
			set
			{
				if (_creationDate != value)
				{
					OnPropertyChanging("CreationDate", _creationDate, "_creationDate");
					_creationDate = value;
					OnPropertyChanged("CreationDate");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Tolerance", 2)]
		public decimal? Tolerance
		{
			get { return _tolerance; }
			set
			{
				if (_tolerance != value)
				{
					OnPropertyChanging("Tolerance", _tolerance, "_tolerance");
					_tolerance = value;
					OnPropertyChanged("Tolerance");
				}
			}
		}

		[ValviVik.CribMaster.Util.DisplayColumn("Description", 3)]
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

		#endregion

		/// <summary>
		/// Protected so instances are made by the factory methods or the mapper.
		/// </summary>
		protected CalibrationReference()
		{
		}

		public override object GetPrimaryKeyValue()
		{
			return _calibrationReferenceID;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_calibrationReferenceID";
		}

		#region IObjectHelper Members

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_calibrationReferenceID":
						return _calibrationReferenceID;
					case "_revision":
						return _revision;
					case "_creationDate":
						return _creationDate;
					case "_tolerance":
						return _tolerance;
					case "_description":
						return _description;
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
					case "_calibrationReferenceID":
						_calibrationReferenceID = (int)value;
						break;
					case "_revision":
						_revision = (int?)value;
						break;
					case "_creationDate":
						_creationDate = (DateTime?)value;
						break;
					case "_tolerance":
						_tolerance = (decimal?)value;
						break;
					case "_description":
						_description = (string)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

		#endregion

		#region IComparable<CalibrationReference> Members

		public int CompareTo(CalibrationReference other)
		{
			return _calibrationReferenceID.CompareTo(other._calibrationReferenceID);
		}

		#endregion
	}
}
