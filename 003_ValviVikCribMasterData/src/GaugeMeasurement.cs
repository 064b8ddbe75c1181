/*
 * Defines one measurement point of a calibration reference: a description, a set point (Standard),
 * units, a tolerance and min/max limits. Validation requires the set point and both limits, and it
 * requires that min not exceed max. It also rejects a description and set point pair that already
 * appears in the owning CalibrationReference's measurement list. CalculateMinAndMax derives the
 * limits from the set point and a tolerance, taken from the measurement itself or else from the
 * reference; rule checking is paused during the writes and run once afterwards. New objects get
 * negative temporary keys from a shared counter, and the IObjectHelper indexer gives field access
 * by backing-field name.
 */
using System;
using System.Resources;
using System.ComponentModel;
using Wilson.ORMapper;
using System.Linq;
using Csla;
using Csla.Validation;

namespace ValviVik.CribMaster.Data
{	/// <summary>
	/// Business Object GaugeMeasurement
	/// </summary>
	[Serializable]
	[System.ComponentModel.DataObject(true)]
	public class GaugeMeasurement : PersistBase<GaugeMeasurement>, IObjectHelper, IComparable<GaugeMeasurement>	{
		private int _gaugeMeasureID;
		private int? _calibrationReferenceID;
		private string _description;
		private Decimal? _standard;
		private string _units;
		private Decimal? _tolerance;
		private Decimal? _minValue;
		private Decimal? _maxValue;

		#region Private Methods

		/// <summary>
		/// Shared by all instances for the life of the process and decremented on each
		/// MarkNewForCreate, so new measurements get -1, -2, -3 and so on, and no two of them share
		/// a key.
		/// </summary>
		private static int _nextKey = -1;

		public override void MarkNewForCreate()
		{
			_gaugeMeasureID = _nextKey--;
			base.MarkNewForCreate();
		}
		#endregion

		#region Custom Rules Framework

		private static void AddClassReferentialIntegrityRules()
		{
			// Registers the GaugeCertifyDetail relation through its GaugeMeasureID column, the
			// same ID a detail uses to resolve its measurement.
			IMPLEMENT_RELATEDTABLEEX("GaugeCertifyDetail", "GaugeMeasureID", Csla.WORMapper.Util.IntegrityRule.DRT_REQUIRED);
		}

		protected override void AddReferentialIntegrityRules()
		{
			AddClassReferentialIntegrityRules();
		}

		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();

			//can't be empty
			ValidationRules.AddRule<GaugeMeasurement>(CustomRules.ValueRequiredForNullableField<decimal>, "MinValue");
			// Required-value rules on both limits and the set point. These are what report a null
			// limit, which CalculateMinAndMax produces when Standard is null.
			ValidationRules.AddRule<GaugeMeasurement>(CustomRules.ValueRequiredForNullableField<decimal>, "MaxValue");
			ValidationRules.AddRule<GaugeMeasurement>(CustomRules.ValueRequiredForNullableField<decimal>, "Standard");

			//"MinValue must be less than MaxValue"
			ValidationRules.AddRule<GaugeMeasurement>(MinLessThanMax, "MinValue");
			// Attaching the range rule to both limits means that editing either one rechecks it.
			ValidationRules.AddRule<GaugeMeasurement>(MinLessThanMax, "MaxValue");

			//"Item must be unique and will only prevent record from being saved"
			ValidationRules.AddRule<GaugeMeasurement>(WarnDuplicateItem, "Standard");
            // These dependencies are bidirectional. A change to Description reruns the Standard
            // rules, including the duplicate check, and a change to Standard reruns the
            // Description rules. MinValue and MaxValue likewise recheck each other.
            ValidationRules.AddDependentProperty("Standard", "Description", true);
            ValidationRules.AddDependentProperty("MinValue", "MaxValue", true);
		}

		#endregion

		#region Custom Rules 

		protected static bool MinLessThanMax(GaugeMeasurement target, RuleArgs e)
		{
			bool retVal = true;

			// Clearing the description first means a passing check leaves no message from an
			// earlier failure.
			e.Description = string.Empty;
			// Equal limits pass, and a null limit passes here because the required rules report
			// it; for example, min 5 and max 4 fail.
			if (target.MinValue != null && target.MaxValue != null && target.MinValue > target.MaxValue)
			{
				e.Description = "MinValue must be less than MaxValue";
				retVal = false;
			}
			return retVal;
		}

		/// <summary>
		/// Makes the Error and Warning  for display on the screen pretty much useless, since at least one RuleArg Severity=Error is needed in place of just a Warning.
		/// </summary>
		protected static bool WarnDuplicateItem(GaugeMeasurement p_gaugeMeasurement, RuleArgs e)
		{
			bool retVal = true;

			// The check runs only when a set point is present and the owner is a
			// CalibrationReference; in every other case the rule passes.
			if (p_gaugeMeasurement.Standard != null)
				if (p_gaugeMeasurement.GetBaseObject() is CalibrationReference)
				{
					var list = ((CalibrationReference)p_gaugeMeasurement.GetBaseObject()).GaugeMeasurementList;

					// Every sibling in the owner's list is compared, and this instance is skipped
					// by reference so it cannot match itself. Description uses string equality,
					// which is case-sensitive, and two null descriptions count as equal.
					foreach (var gm in list)
						if (gm.Description == p_gaugeMeasurement.Description
						    && gm.Standard == p_gaugeMeasurement.Standard
						    && !ReferenceEquals(p_gaugeMeasurement, gm))
						{
							e.Description = String.Format("Description and set point combination ({0} / {1}) may not be used more than once.", p_gaugeMeasurement.Description, p_gaugeMeasurement.Standard);
							// Severity Error makes a duplicate pair count against the object's
							// validity rather than only showing a warning.
							e.Severity = RuleSeverity.Error;
							return false;
						}
				}
			return retVal;
		}

		#endregion

		public static GaugeMeasurement CalculateMinAndMax(GaugeMeasurement p_gaugeMeasurement, CalibrationReference p_calibrationReference)
		{
			// Suppressing rules keeps MinLessThanMax from running on the half-written state
			// between the two assignments, where a new MinValue would be checked against the old
			// MaxValue.
			p_gaugeMeasurement.ValidationRules.SuppressRuleChecking = true;

			// The measurement's own tolerance takes precedence over the reference's; for example,
			// Standard 10.0 with Tolerance 0.5 gives MinValue 9.5 and MaxValue 10.5.
			if (p_gaugeMeasurement.Tolerance != null)
			{
				p_gaugeMeasurement.MinValue = p_gaugeMeasurement.Standard - p_gaugeMeasurement.Tolerance;
				p_gaugeMeasurement.MaxValue = p_gaugeMeasurement.Standard + p_gaugeMeasurement.Tolerance;
			}
			else if (p_calibrationReference != null && p_calibrationReference.Tolerance != null)
			{
				// A null Standard makes both limits null. When neither tolerance is set, the
				// limits keep their current values.
				p_gaugeMeasurement.MinValue = p_gaugeMeasurement.Standard - p_calibrationReference.Tolerance;
				p_gaugeMeasurement.MaxValue = p_gaugeMeasurement.Standard + p_calibrationReference.Tolerance;
			}

			p_gaugeMeasurement.ValidationRules.SuppressRuleChecking = false;

			// Rules run once on the final values, and the same instance that was passed in is
			// returned.
			p_gaugeMeasurement.ValidationRules.CheckRules();
			return p_gaugeMeasurement;
		}

		#region Public Properties

		#region Simple Properties

		/// <summary>
		/// Gets or sets the GaugeMeasureID value
		/// </summary>
		[System.ComponentModel.DataObjectField(true, true)]
		[System.ComponentModel.ReadOnly(true)]
		[CribMaster.Util.DisplayColumn("ID", 6)]
		public int GaugeMeasureID 
		{
            get { return _gaugeMeasureID; }
			internal set
			{
                // Every setter here does nothing for an unchanged value; otherwise
                // OnPropertyChanging receives the old value and the backing field name before the
                // write, and OnPropertyChanged is raised after it.
                if (_gaugeMeasureID != value)
                {
                    OnPropertyChanging("GaugeMeasureID", _gaugeMeasureID, "_gaugeMeasureID");
                    _gaugeMeasureID = value;
                    OnPropertyChanged("GaugeMeasureID");
                }
			}
		}

		/// <summary>
		/// Gets or sets the CalibrationReferenceID value
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		public int? CalibrationReferenceID 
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

		/// <summary>
		/// Gets or sets the Description value
		/// </summary>
		[CribMaster.Util.DisplayColumn("Description", 0)]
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

		/// <summary>
		/// Gets or sets the Standard value
		/// </summary>
		[CribMaster.Util.DisplayColumn("Set Point", 1)]
		public Decimal? Standard 
		{
            get { return _standard; }
			set
			{
                if (_standard != value)
                {
                    OnPropertyChanging("Standard", _standard, "_standard");
                    _standard = value;
                    OnPropertyChanged("Standard");
                }
			}
		}

		/// <summary>
		/// Gets or sets the Units value
		/// </summary>
		[CribMaster.Util.DisplayColumn("Units", 5)]
		public string Units 
		{
            get { return _units; }
			set
			{
                if (_units != value)
                {
                    OnPropertyChanging("Units", _units, "_units");
                    _units = value;
                    OnPropertyChanged("Units");
                }
			}
		}

		/// <summary>
		/// Gets or sets the Tolerance value
		/// </summary>
		[CribMaster.Util.DisplayColumn("Tolerance", 2)]
		public Decimal? Tolerance 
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

		/// <summary>
		/// Gets or sets the MinValue value
		/// </summary>
		[CribMaster.Util.DisplayColumn("Min", 3)]
		public Decimal? MinValue 
		{
            get { return _minValue; }
			set
			{
                if (_minValue != value)
                {
                    OnPropertyChanging("MinValue", _minValue, "_minValue");
                    _minValue = value;
                    OnPropertyChanged("MinValue");
                }
			}
		}

		/// <summary>
		/// Gets or sets the MaxValue value
		/// </summary>
		[CribMaster.Util.DisplayColumn("Max", 4)]
		public Decimal? MaxValue 
		{
            get { return _maxValue; }
			set
			{
                if (_maxValue != value)
                {
                    OnPropertyChanging("MaxValue", _maxValue, "_maxValue");
                    _maxValue = value;
                    OnPropertyChanged("MaxValue");
                }
			}
		}


		#endregion

		#endregion

		#region Constructors
		/// <summary>
        /// Initializes a new instance of GaugeMeasurement
		/// </summary>
		protected GaugeMeasurement()
		{
			
		}

		/// <summary>
        /// Initializes a new instance of GaugeMeasurement
		/// </summary>
		/// <param name="startTracking">An overriding way to avoid tracking on this instance</param>
		public GaugeMeasurement(bool startTracking)
		  : base(startTracking)
		{
		}
		#endregion

		#region Property Helpers

		
        public override object GetPrimaryKeyValue()
		{
			// The key value and the member name from GetPrimaryKeyMember must stay in step with
			// the indexer key "_gaugeMeasureID".
			return _gaugeMeasureID;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_gaugeMeasureID";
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
					case "_gaugeMeasureID": 
						return _gaugeMeasureID;
					case "_calibrationReferenceID": 
						return _calibrationReferenceID;
					case "_description": 
						return _description;
					case "_standard": 
						return _standard;
					case "_units": 
						return _units;
					case "_tolerance": 
						return _tolerance;
					case "_minValue": 
						return _minValue;
					case "_maxValue": 
						return _maxValue;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
			    // During loading a null value is ignored, leaving the field at its current value,
			    // such as 0 for the ID or null for the other fields on a fresh object.
			    if(value == null && IsLoading)
			        return;
				switch(memberName)
				{
					case "_gaugeMeasureID":
						// These casts need the exact boxed type: a boxed long for the ID, or a
						// double for a decimal field, throws InvalidCastException.
						_gaugeMeasureID = (int) value;
						break;
					case "_calibrationReferenceID":
						_calibrationReferenceID = (int?) value;
						break;
					case "_description":
						_description = (string) value;
						break;
					case "_standard":
						_standard = (Decimal?) value;
						break;
					case "_units":
						_units = (string) value;
						break;
					case "_tolerance":
						_tolerance = (Decimal?) value;
						break;
					case "_minValue":
						_minValue = (Decimal?) value;
						break;
					case "_maxValue":
						_maxValue = (Decimal?) value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

        public int CompareTo(GaugeMeasurement other)
        {
            // Orders by ascending ID, so new objects with negative temporary keys sort before any
            // object with a non-negative ID; for example, -2 against 5 gives -1.
            if (this._gaugeMeasureID == other._gaugeMeasureID)
                return 0;
            if (this._gaugeMeasureID > other._gaugeMeasureID)
                return 1;
            return -1;
        }

		#endregion


	}
}
