/*
 * Represents one measured point on a gauge certification: it holds the readings taken before and
 * after calibration for one linked GaugeMeasurement. It also exposes that measurement's
 * description, set point, units, tolerance and limits as read-only display columns. The parent
 * measurement is resolved through a per-instance cache keyed by GaugeMeasureID, so every display
 * getter and the deviation figure depend on that ID. CreateChild puts a cloned measurement into
 * the cache so a new detail can show those values before it is saved. Name-based field access goes
 * through the IObjectHelper indexer, whose keys match the names passed to OnPropertyChanging and
 * GetPrimaryKeyMember.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Wilson.ORMapper;

namespace ValviVik.CribMaster.Data
{	/// <summary>
	/// Business Object GaugeCertifyDetail
	/// </summary>
	[Serializable]
	[System.ComponentModel.DataObject(true)]
	public class GaugeCertifyDetail : PersistBase<GaugeCertifyDetail>, IObjectHelper, IComparable<GaugeCertifyDetail>	{
		private int _gaugeCertifyDetailID;
		private int? _gaugeCertifyID;
		private int? _gaugeMeasureID;
		/// <summary>
		/// The readings before and after calibration; both feed Adjustment, while only the
		/// pre-calibration reading feeds Deviation.
		/// </summary>
		private Decimal? _preMeasurement;
		private Decimal? _postMeasurement;

		#region Custom Child Collection

		#region Parent Object References

		/// <summary>
		/// Registered slot holding the cache for the parent measurement; the cache object is
		/// created on the first read of GaugeMeasurement, not at construction.
		/// </summary>
		private static Csla.PropertyInfo<Csla.WORMapper.Util.SingleObjectCache<GaugeMeasurement>> GaugeMeasurementObjectProperty = RegisterProperty<Csla.WORMapper.Util.SingleObjectCache<GaugeMeasurement>>(new Csla.PropertyInfo<Csla.WORMapper.Util.SingleObjectCache<GaugeMeasurement>>("GaugeMeasurement"));

		/// <summary>
		/// Gets parent GaugeMeasurement, no lazy loading for child lists!
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public GaugeMeasurement GaugeMeasurement {
            get
            {
                Csla.WORMapper.Util.SingleObjectCache<GaugeMeasurement> soc = null;
                // LoadProperty stores the new cache without running rules or marking the object
                // changed, so the first read of GaugeMeasurement does not dirty the detail.
                if (!(FieldManager.FieldExists(GaugeMeasurementObjectProperty)))
                {
                    LoadProperty(GaugeMeasurementObjectProperty, new Csla.WORMapper.Util.SingleObjectCache<GaugeMeasurement>());
                }
                soc = GetProperty(GaugeMeasurementObjectProperty);
                // The measurement is resolved from the cache using this object and the current
                // GaugeMeasureID, so changing that ID changes what the display getters show.
                return soc.GetObject(this, GaugeMeasureID);
            }
		}

		#endregion

		/// <summary>
		/// Creates a child GaugeCertifyDetail
		/// </summary>
		/// <param name="m">Parent GaugeMeasurement passed into the child</param>
		/// <returns>New GaugeCertifyDetail child</returns>
		public static GaugeCertifyDetail CreateChild(GaugeMeasurement m)
		{
			// A new child whose cache already resolves a measurement is returned unchanged;
			// otherwise m becomes its parent, so m must be non-null in that case.
			GaugeCertifyDetail newObj = CreateChild();
			if (newObj.GaugeMeasurement == null)
			{
				// Cloning keeps the caller's instance out of this detail, so edits made through
				// the detail's GaugeMeasurement do not reach the object that was passed in.
				m = m.Clone();
				var soc = newObj.GetProperty(GaugeMeasurementObjectProperty);
				soc.SetObjectReference(newObj, m);
				// Copying the ID keeps the lookup key in step with the stored reference, since the
				// getter resolves the measurement by GaugeMeasureID.
				newObj.GaugeMeasureID = m.GaugeMeasureID;
			}
			return newObj;
		}

		#endregion

		#region Non Serialized Display Properties

		/// <summary>
		/// Gets Description
		/// </summary>
		[CribMaster.Util.DisplayColumn("Description", 0)]
		public string Description
		{
			get
			{
				// Each display getter re-reads GaugeMeasurement and falls back to an empty string
				// or null when no measurement is linked, so a detail without a resolvable
				// measurement can still be displayed.
				if (GaugeMeasurement != null) return GaugeMeasurement.Description;
				return "";
			}
		}

		/// <summary>
		/// Gets Set Point
		/// </summary>
		[CribMaster.Util.DisplayColumn("SetPoint", 1)]
		public Decimal? SetPoint
		{
			get
			{
				if (GaugeMeasurement != null) return GaugeMeasurement.Standard;
				return null;
			}
		}

		/// <summary>
		/// Units
		/// </summary>
		[CribMaster.Util.DisplayColumn("Units", 2)]
		public string Units
		{
			get
			{
				if (GaugeMeasurement != null) {
					return GaugeMeasurement.Units;
				}
				return "";
			}
		}

		/// <summary>
		/// Tolerance
		/// </summary>
		[CribMaster.Util.DisplayColumn("Tolerance", 3)]
		public Decimal? Tolerance
		{
			get
			{
				if (GaugeMeasurement != null) return GaugeMeasurement.Tolerance;
				return null;
			}
		}

		/// <summary>
		/// Min
		/// </summary>
		[CribMaster.Util.DisplayColumn("Min", 4)]
		public Decimal? MinValue
		{
			get
			{
				if (GaugeMeasurement != null) return GaugeMeasurement.MinValue;
				return null;
			}
		}

		/// <summary>
		/// Max
		/// </summary>
		[CribMaster.Util.DisplayColumn("Max", 5)]
		public Decimal? MaxValue
		{
			get
			{
				if (GaugeMeasurement != null) return GaugeMeasurement.MaxValue;
				return null;
			}
		}

		/// <summary>
		/// Deviation
		/// </summary>
		[CribMaster.Util.DisplayColumn("Deviation", 7)]
		public Decimal? Deviation
		{
			get
			{
				return GetDeviation();
			}
		}

        public Decimal? GetDeviation()
        {
            // Deviation is the pre-calibration reading minus the set point. For example,
            // PreMeasurement 10.02 and a set point of 10.00 give 0.02. The result is null if
            // either value is missing.
            if (PreMeasurement != null && SetPoint != null)
                return PreMeasurement.Value - SetPoint.Value;
            else
                return null;
        }

		/// <summary>
		/// Adjustment
		/// </summary>
		[CribMaster.Util.DisplayColumn("Adjustment", 9)]
		public Decimal? Adjustment
		{
			get
			{ return PostMeasurement - PreMeasurement; }
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the GaugeCertifyDetailID value
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		[System.ComponentModel.DataObjectField(true, true)]
		public int GaugeCertifyDetailID 
		{
            get { return _gaugeCertifyDetailID; }
			internal set
			{
                // Every setter here does nothing for an unchanged value; otherwise
                // OnPropertyChanging receives the old value and the backing field name before the
                // write, and OnPropertyChanged is raised after it.
                if (_gaugeCertifyDetailID != value)
                {
                    OnPropertyChanging("GaugeCertifyDetailID", _gaugeCertifyDetailID, "_gaugeCertifyDetailID");
                    _gaugeCertifyDetailID = value;
                    OnPropertyChanged("GaugeCertifyDetailID");
                }
			}
		}

		/// <summary>
		/// Gets or sets the GaugeCertifyID value
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		public int? GaugeCertifyID 
		{
            get { return _gaugeCertifyID; }
			internal set
			{
                if (_gaugeCertifyID != value)
                {
                    OnPropertyChanging("GaugeCertifyID", _gaugeCertifyID, "_gaugeCertifyID");
                    _gaugeCertifyID = value;
                    OnPropertyChanged("GaugeCertifyID");
                }
			}
		}

		/// <summary>
		/// Gets or sets the GaugeMeasureID value
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		public int? GaugeMeasureID 
		{
            get { return _gaugeMeasureID; }
			internal set
			{
                if (_gaugeMeasureID != value)
                {
                    OnPropertyChanging("GaugeMeasureID", _gaugeMeasureID, "_gaugeMeasureID");
                    _gaugeMeasureID = value;
                    OnPropertyChanged("GaugeMeasureID");
                }
			}
		}

		/// <summary>
		/// Gets or sets the PreMeasurement value
		/// </summary>
		[CribMaster.Util.DisplayColumn("Pre Calib", 6)]
		public Decimal? PreMeasurement 
		{
            get { return _preMeasurement; }
			set
			{
                if (_preMeasurement != value)
                {
                    OnPropertyChanging("PreMeasurement", _preMeasurement, "_preMeasurement");
                    _preMeasurement = value;
                    OnPropertyChanged("PreMeasurement");
                }
			}
		}

		/// <summary>
		/// Gets or sets the PostMeasurement value
		/// </summary>
		[CribMaster.Util.DisplayColumn("Post Calib", 8)]
		public Decimal? PostMeasurement 
		{
            get { return _postMeasurement; }
			set
			{
                if (_postMeasurement != value)
                {
                    OnPropertyChanging("PostMeasurement", _postMeasurement, "_postMeasurement");
                    _postMeasurement = value;
                    OnPropertyChanged("PostMeasurement");
                }
			}
		}

		#endregion

		#region Constructors
		/// <summary>
        /// Initializes a new instance of GaugeCertifyDetail
		/// </summary>
		protected GaugeCertifyDetail()
		{
			
		}

		/// <summary>
        /// Initializes a new instance of GaugeCertifyDetail
		/// </summary>
		/// <param name="startTracking">An overriding way to avoid tracking on this instance</param>
		public GaugeCertifyDetail(bool startTracking)
		  : base(startTracking)
		{
		}
		#endregion

		#region Property Helpers

		
        public override object GetPrimaryKeyValue()
		{
			// The key value and the member name from GetPrimaryKeyMember must stay in step with
			// the indexer key "_gaugeCertifyDetailID".
			return _gaugeCertifyDetailID;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_gaugeCertifyDetailID";
		}

		#endregion

		#region IObjectHelper Members

		/// <summary>
		/// Reads and writes backing fields by name; the keys are field names, not property names,
		/// and any other name throws.
		/// </summary>
		object IObjectHelper.this[string memberName] 
		{ 
			get
			{
				switch(memberName)
				{
					case "_gaugeCertifyDetailID": 
						return _gaugeCertifyDetailID;
					case "_gaugeCertifyID": 
						return _gaugeCertifyID;
					case "_gaugeMeasureID": 
						return _gaugeMeasureID;
					case "_preMeasurement": 
						return _preMeasurement;
					case "_postMeasurement": 
						return _postMeasurement;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
			    // During loading a null value is ignored, leaving the field at its current value,
			    // which is 0 for the ID and null for the nullable fields on a fresh object.
			    if(value == null && IsLoading)
			        return;
				switch(memberName)
				{
					case "_gaugeCertifyDetailID":
						// These unboxing casts need the exact boxed type: a boxed long or double
						// passed for an int field throws InvalidCastException.
						_gaugeCertifyDetailID = (int) value;
						break;
					case "_gaugeCertifyID":
						_gaugeCertifyID = (int?) value;
						break;
					case "_gaugeMeasureID":
						_gaugeMeasureID = (int?) value;
						break;
					case "_preMeasurement":
						_preMeasurement = (Decimal?) value;
						break;
					case "_postMeasurement":
						_postMeasurement = (Decimal?) value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

        public int CompareTo(GaugeCertifyDetail other)
        {
            // Orders details by ascending ID; for example, IDs 3 and 7 give -1, and equal IDs give
            // 0.
            if (this._gaugeCertifyDetailID == other._gaugeCertifyDetailID)
                return 0;
            if (this._gaugeCertifyDetailID > other._gaugeCertifyDetailID)
                return 1;
            return -1;
        }

		#endregion


	}
}
