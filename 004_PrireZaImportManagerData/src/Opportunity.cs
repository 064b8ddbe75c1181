/*
 * Opportunity is a CSLA business object with date, owner, usage type, approval and stock fields,
 * and a child list of OpportunityItem rows; it is stored through a Wilson ORMapper.
 * DataPortal_Create fills defaults for a new object, and AddBusinessRules registers the validation
 * rules. Each property setter wraps its field write in OnPropertyChanging and OnPropertyChanged.
 * The mapper reads and writes the private fields by name through the IObjectHelper indexer, which
 * bypasses those setters. The UsageType setter records whether the type changed while item lines
 * existed, and the rule NotAllowedIfHasItems reads that flag at validation time.
 */
using System;
using ValviVik.CribMaster.Data;
using Csla;
using Csla.WORMapper;
using System.Data.SqlTypes;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using CustomRules = ValviVik.CribMaster.Data.CustomRules;
using PrireZa.ImportManager.Data;

namespace PrireZa.ImportManager.Data
{
	/// <summary>
	/// Implements IObjectHelper so the mapper can reach fields by name, and IComparable so that
	/// ordering follows OpportunityID alone.
	/// </summary>
	[Serializable]
	[System.ComponentModel.DataObject(true)]
	[Csla.WORMapper.Util.DatabaseKey("Pending")]
	public class Opportunity : PersistBase<Opportunity>, Wilson.ORMapper.IObjectHelper, IComparable<Opportunity>
	{

		#region Startup

		/// <summary>
		/// The base create runs first, then the defaults are applied. UsageType is set to 0 every
		/// time, through its setter, so the item check and the change notifications run. The other
		/// three values are filled only when they still hold their defaults.
		/// </summary>
		protected override void DataPortal_Create()
		{
			base.DataPortal_Create();

			// set default values...
			this.UsageType = 0;
			// An unassigned DateTime field holds DateTime.MinValue, so only a date left unset is
			// replaced by Now; the setter then adjusts it through StripMilliseconds.
			if (this.OpportunityDate == DateTime.MinValue)
				this.OpportunityDate = DateTime.Now;
			// EmployeeID and OpportunityOwner are taken from the current employee in the global
			// SecurityManager, but only while they are still null.
			if (this.EmployeeID == null)
				this.EmployeeID = ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.Id;

			if (this.OpportunityOwner == null)
				this.OpportunityOwner = ValviVik.CribMaster.BOL.WxUser.SecurityManager.Global.CurrentEmployee.Name;
		}


		/// <summary>
		/// Perform validation if required
		/// </summary>
		public void CheckBusinessRules()
		{
			// Reruns every registered rule, including NotAllowedIfHasItems. Item lines can be
			// added without going through the UsageType setter, so callers use this to re-evaluate
			// the rule after such a change.
			this.ValidationRules.CheckRules();
		}

		protected override void AddBusinessRules()
		{
			// The item lines' integrity rule is registered here while none is, as pSalesItem does
			// (the Pending types are not among those registered at start).
			if (RefIntRulesManager.RulesList.Count == 0)
				AddClassReferentialIntegrityRules();
			// Order matters: the integrity rule goes in before the base rules. UsageType then gets
			// two rules: a value is required for the nullable byte, and no change is allowed once
			// items exist. StringRequired fails OpportunityDescription when it is null or empty.
			base.AddBusinessRules();
			ValidationRules.AddRule(CustomRules.ValueRequiredForNullableField<byte>, "UsageType");	          
			ValidationRules.AddRule<Opportunity>(NotAllowedIfHasItems, "UsageType"); // custom validation rule

            ValidationRules.AddRule(Csla.Validation.CommonRules.StringRequired, "OpportunityDescription");   
		}

        /// <summary>
        /// The rule passes when the item list is null or empty. It fails only when UsageType was
        /// changed while item lines existed and at least one item line is present.
        /// </summary>
        protected static bool NotAllowedIfHasItems(Opportunity target, Csla.Validation.RuleArgs e)
        {
            bool isValid = true;
			// Nothing in this class clears the flag, so once it is raised the outcome depends only
			// on the item count. With the flag set, 2 items fail the rule, and 0 items or a null
			// list pass.
			if (target._usageTypeChangedWithItems)
			{
				if (target.OpportunityItemList != null && target.OpportunityItemList.Count > 0)
				{
					isValid = false;
					e.Description = "Usage Type cannot be modified after items have been added";
				}
			}

			return isValid;
		}
		
        /// <summary>
        /// Fails only when UsageType is null and sets the message shown to the user; a value of 0
        /// counts as present.
        /// </summary>
        protected static bool IsRequired(Opportunity target, Csla.Validation.RuleArgs e)
        {
            bool isValid = true;
			if (target.UsageType == null)
			{
				isValid = false;
				e.Description = "Please select a Usage Type";
			}

			return isValid;
		}

		/// <summary>
		/// Static PropertyInfo registered under the name "OpportunityItemList"; it is the key
		/// GetRelatedChildList uses to find this object's OpportunityItem children.
		/// </summary>
		private static Csla.PropertyInfo<WORMapperBusinessListBase<OpportunityItem>> OpportunityItemListProperty = RegisterProperty<WORMapperBusinessListBase<OpportunityItem>>(new Csla.PropertyInfo<WORMapperBusinessListBase<OpportunityItem>>("OpportunityItemList"));
		
		/// <summary>
		/// Get the child object for OpportunityItem using the related property
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public WORMapperBusinessListBase<OpportunityItem> OpportunityItemList
		{
			get
			{
				// The list is fetched through the base class on every read, and callers here guard
				// against it being null.
				return this.GetRelatedChildList<OpportunityItem>(OpportunityItemListProperty);
			}
		}


		#region Referential Integrity

		/// <summary>
		///  registers the rules between this class and its children
		/// </summary>
		static private void AddClassReferentialIntegrityRules()
		{
			// Links OpportunityItem to this class through the child's OpportunityID member, with
			// rule kind DRT_DELETEREF.
			AddRefIntRule(typeof(OpportunityItem),"OpportunityID", Csla.WORMapper.Util.IntegrityRule.DRT_DELETEREF);
		}	
	
	
		#endregion //Referential Integrity

		/// <summary>
		/// Register the child type for this list type
		/// </summary>
		protected override void AddReferentialIntegrityRules()
		{
			// Calls the same static method as AddBusinessRules, so both paths register the same
			// single OpportunityItem rule.
			AddClassReferentialIntegrityRules();
		}

		#endregion
		#region Fields
		/// <summary>
		/// This is OpportunityDate
		/// </summary>
		private DateTime _opportunityDate;
		
		/// <summary>
		/// This is Name
		/// </summary>
		private string _name;
		
		/// <summary>
		/// This is SiteID
		/// </summary>
		private string _siteID;
		
		/// <summary>
		/// This is EmployeeID
		/// </summary>
		private string _employeeID;
		
		/// <summary>
		/// This is OpportunityDescription
		/// </summary>
		private string _opportunityDescription;
		
		/// <summary>
		/// This is OpportunityID
		/// </summary>
		private int _opportunityID;
		
		/// <summary>
		/// This is OpportunityStatusNo
		/// </summary>
		private byte? _opportunityStatusNo;

        /// <summary>
        /// This is OpportunityOwner
        /// </summary>
        private string _opportunityOwner;

        /// <summary>
        /// This is UsageType
        /// </summary>
        private byte? _usageType;

        /// <summary>
        /// Set when UsageType is changed while item lines exist
        /// </summary>
        private bool _usageTypeChangedWithItems;

        /// <summary>
        /// This is SortBy
        /// </summary>
        private string _sortBy;

        /// <summary>
        /// This is Approved
        /// </summary>
        private byte? _approved;

        /// <summary>
        /// This is ApprovedBy
        /// </summary>
        private string _approvedBy;

        /// <summary>
        /// This is ApprovedDate
        /// </summary>
        private DateTime? _approvedDate;

        /// <summary>
        /// This is SafetyStockLevel
        /// </summary>
        private byte? _safetyStockLevel;

		/// <summary>
		/// This is MachineType
		/// </summary>
		private string _machineType;

		/// <summary>
		/// This is Notes
		/// </summary>
		private string _notes;

		#endregion
		#region OpportunityDate
		/// <summary>
        /// OpportunityDate
        /// </summary>
        public System.DateTime OpportunityDate
		{	
			get {return _opportunityDate;}
			set
			{	
				// Every setter follows this pattern: an equal value does nothing. A different
				// value raises OnPropertyChanging with the old value and the field name, which is
				// the same key the IObjectHelper indexer uses, then assigns the field and raises
				// OnPropertyChanged.
				if(_opportunityDate!=value)
				{
					OnPropertyChanging("OpportunityDate", _opportunityDate, "_opportunityDate");
					_opportunityDate = value; 
					// The field is assigned first and then adjusted in place by reference, so
					// OnPropertyChanged sees the adjusted value.
					Utilities.StripMilliseconds(ref _opportunityDate); 
					
					OnPropertyChanged("OpportunityDate");
				}
			}
		}
		#endregion
		#region Name
		/// <summary>
        /// Name
        /// </summary>
        public string Name
		{
			get{return _name;}
            set
            { 
				if(_name!=value)
				{
					OnPropertyChanging("Name", _name, "_name");
					_name = value; 

					OnPropertyChanged("Name");
				}
			}
		}
		#endregion
		#region SiteID
		/// <summary>
        /// SiteID
        /// </summary>
        public string SiteID
		{
			get{return _siteID;}
            set
            { 
				if(_siteID!=value)
				{
					OnPropertyChanging("SiteID", _siteID, "_siteID");
					_siteID = value; 

					OnPropertyChanged("SiteID");
				}
			}
		}
		#endregion
		#region EmployeeID
		/// <summary>
        /// EmployeeID
        /// </summary>
        public string EmployeeID
		{
			get{return _employeeID;}
            set
            { 
				if(_employeeID!=value)
				{
					OnPropertyChanging("EmployeeID", _employeeID, "_employeeID");
					_employeeID = value; 

					OnPropertyChanged("EmployeeID");
				}
			}
		}
		#endregion
		#region OpportunityDescription
		/// <summary>
        /// OpportunityDescription
        /// </summary>
        public string OpportunityDescription
		{
			get{return _opportunityDescription;}
            set
            { 
				if(_opportunityDescription!=value)
				{
					OnPropertyChanging("OpportunityDescription", _opportunityDescription, "_opportunityDescription");
					_opportunityDescription = value; 

					OnPropertyChanged("OpportunityDescription");
				}
			}
		}
		#endregion
		#region OpportunityID
		/// <summary>
        /// OpportunityID
        /// </summary>
        [System.ComponentModel.DataObjectField(true,true)]
		public int OpportunityID
		{	
			// DataObjectField(true,true) marks this as the primary key and an identity column for
			// data-bound components. The same field backs GetPrimaryKeyValue and
			// GetPrimaryKeyMember.
			get {return _opportunityID;}
			set
			{	
				if(_opportunityID!=value)
				{
					OnPropertyChanging("OpportunityID", _opportunityID, "_opportunityID");
					_opportunityID = value; 
					
					OnPropertyChanged("OpportunityID");
				}
			}
		}
		#endregion
		#region OpportunityStatusNo
		/// <summary>
        /// OpportunityStatusNo
        /// </summary>
        public byte? OpportunityStatusNo
		{	
			get {return _opportunityStatusNo;}
			set
			{	
				// The nullable comparison treats null and 0 as different, so changing null to 0
				// raises both notifications.
				if(_opportunityStatusNo!=value)
				{
					OnPropertyChanging("OpportunityStatusNo", _opportunityStatusNo, "_opportunityStatusNo");
					_opportunityStatusNo = value; 
					
					OnPropertyChanged("OpportunityStatusNo");
				}
			}
		}
		#endregion

        #region OpportunityOwner
        /// <summary>
        /// OpportunityOwner
        /// </summary>
        public string OpportunityOwner
        {
            get { return _opportunityOwner; }
            set
            {
                if (_opportunityOwner != value)
                {
                    OnPropertyChanging("OpportunityOwner", _opportunityOwner, "_opportunityOwner");
                    _opportunityOwner = value;

                    OnPropertyChanged("OpportunityOwner");
                }
            }
        }
        #endregion

        #region UsageType
        /// <summary>
        /// UsageType
        /// </summary>
        public byte? UsageType
        {
            get { return _usageType; }
            set
            {
                if (_usageType != value)
                {
                    // The item count is read before the new value is stored. If UsageType changes
                    // while 3 item lines exist, the flag is raised and stays raised, even if the
                    // value is later set back.
                    OnPropertyChanging("UsageType", _usageType, "_usageType");
                    if (this.OpportunityItemList != null && this.OpportunityItemList.Count > 0)
                        _usageTypeChangedWithItems = true;
                    _usageType = value;

                    OnPropertyChanged("UsageType");
                }
            }
        }
        #endregion

        #region SortBy
        /// <summary>
        /// SortBy
        /// </summary>
        public string SortBy
        {
            get { return _sortBy; }
            set
            {
                if (_sortBy != value)
                {
                    OnPropertyChanging("SortBy", _sortBy, "_sortBy");
                    _sortBy = value;

                    OnPropertyChanged("SortBy");
                }
            }
        }
        #endregion

        #region Approved
        /// <summary>
        /// Approved
        /// </summary>
        public byte? Approved
        {
            get { return _approved; }
            set
            {
                if (_approved != value)
                {
                    OnPropertyChanging("Approved", _approved, "_approved");
                    _approved = value;

                    OnPropertyChanged("Approved");
                }
            }
        }
        #endregion

        #region ApprovedBy
        /// <summary>
        /// ApprovedBy
        /// </summary>
        public string ApprovedBy
        {
            get { return _approvedBy; }
            set
            {
                if (_approvedBy != value)
                {
                    OnPropertyChanging("ApprovedBy", _approvedBy, "_approvedBy");
                    _approvedBy = value;

                    OnPropertyChanged("ApprovedBy");
                }
            }
        }
        #endregion

        #region ApprovedDate
        /// <summary>
        /// ApprovedDate
        /// </summary>
        public DateTime? ApprovedDate
        {
            get { return _approvedDate; }
            set
            {
                if (_approvedDate != value)
                {
                    OnPropertyChanging("ApprovedDate", _approvedDate, "_approvedDate");
                    _approvedDate = value;
                    // The nullable date goes through the same in-place millisecond adjustment as
                    // OpportunityDate; a null value is still assigned and notified.
                    Utilities.StripMilliseconds(ref _approvedDate);

                    OnPropertyChanged("ApprovedDate");
                }
            }
        }
        #endregion

        #region SafetyStockLevel
        /// <summary>
        /// SafetyStockLevel
        /// </summary>
        public byte? SafetyStockLevel
        {
            get { return _safetyStockLevel; }
            set
            {
                if (_safetyStockLevel != value)
                {
                    OnPropertyChanging("SafetyStockLevel", _safetyStockLevel, "_safetyStockLevel");
                    _safetyStockLevel = value;

                    OnPropertyChanged("SafetyStockLevel");
                }
            }
        }
        #endregion

		#region MachineType
		/// <summary>
		/// MachineType
		/// </summary>
		public string MachineType
		{
			get { return _machineType; }
			set
			{
				if (_machineType != value)
				{
					OnPropertyChanging("MachineType", _machineType, "_machineType");
					_machineType = value;

					OnPropertyChanged("MachineType");
				}
			}
		}
		#endregion

		#region Notes
		/// <summary>
		/// Notes
		/// </summary>
		public string Notes
		{
			get { return _notes; }
			set
			{
				if (_notes != value)
				{
					OnPropertyChanging("Notes", _notes, "_notes");
					_notes = value;

					OnPropertyChanged("Notes");
				}
			}
		}
		#endregion
		#region Primary Key Logic
		/// <summary>
		/// The parameterless constructor is protected, so outside code must use the factory path or
		/// the tracking constructor.
		/// </summary>
		protected Opportunity ()
		{
			/* require use of factory method */
		}

		/// <summary>
		/// The startTracking flag is passed to the base class unchanged.
		/// </summary>
		public Opportunity(bool startTracking)
			: base(startTracking)
		{
		}
		#endregion
		#region Object Support Code
		public override object GetPrimaryKeyValue()
		{
			// Returns the int key boxed as an object.
			return _opportunityID ;
		}

		protected override string GetPrimaryKeyMember()
		{
			// This name must match the "_opportunityID" case in the IObjectHelper indexer, because
			// the mapper uses it to reach the key field.
			return "_opportunityID";
		}

		#region IObjectHelper Members
		object Wilson.ORMapper.IObjectHelper.this[string memberName]
		{
			get
			{
				// The mapper's getter returns raw field values by field name, not by property
				// name. An unknown name throws instead of returning null, so a new mapped field
				// needs a case here and in the setter.
				switch (memberName)
				{
					case "_opportunityDate":
						return _opportunityDate;

					case "_name":
						return _name;

					case "_siteID":
						return _siteID;

					case "_employeeID":
						return _employeeID;

					case "_opportunityDescription":
						return _opportunityDescription;

					case "_opportunityID":
						return _opportunityID;

					case "_opportunityStatusNo":
						return _opportunityStatusNo;

					case "_opportunityOwner":
						return _opportunityOwner;

                    case "_usageType":
                        return _usageType;

                    case "_sortBy":
                        return _sortBy;

                    case "_approved":
                        return _approved;

                    case "_safetyStockLevel":
                        return _safetyStockLevel;

					case "_machineType":
						return _machineType;

					case "_notes":
						return _notes;

                    case "_approvedBy":
                        return _approvedBy;

                    case "_approvedDate":
                        return _approvedDate;

					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			
			set
			{
				// While loading, a null value is ignored and the field keeps its default, so a
				// database null leaves _opportunityDate at DateTime.MinValue. Outside loading, a
				// null reaches the casts below, which store null for the string and nullable
				// fields.
				if (value == null && this.IsLoading)
					return;

				// These assignments skip the property setters, so they raise no change
				// notifications, apply no millisecond adjustment and never set the UsageType flag.
				switch (memberName)
				{
					case "_opportunityDate":
						// These casts unbox, so the boxed value must have the exact type. A boxed
						// int works for _opportunityID, but a boxed long would throw
						// InvalidCastException.
						_opportunityDate = (DateTime)value;
						break;

					case "_name":
						_name = (string)value;
						break;

					case "_siteID":
						_siteID = (string)value;
						break;

					case "_employeeID":
						_employeeID = (string)value;
						break;

					case "_opportunityDescription":
						_opportunityDescription = (string)value;
						break;

					case "_opportunityID":
						_opportunityID = (int)value;
						break;

					case "_opportunityStatusNo":
						_opportunityStatusNo = (byte?)value;
						break;

					case "_opportunityOwner":
						_opportunityOwner = (string)value;
						break;

                    case "_usageType":
                        // Unboxing to byte? accepts either a boxed byte or null.
                        _usageType = (byte?)value;
                        break;

                    case "_sortBy":
                        _sortBy = (string)value;
                        break;

                    case "_approved":
                        _approved = (byte?)value;
                        break;

                    case "_safetyStockLevel":
                        _safetyStockLevel = (byte?)value;
                        break;

					case "_machineType":
						_machineType = (string)value;
						break;

					case "_notes":
						_notes = (string)value;
						break;

                    case "_approvedBy":
                        _approvedBy = (string)value;
                        break;

                    case "_approvedDate":
                        _approvedDate = (DateTime?)value;
                        break;

					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
				
			}
		}

		#endregion
		#endregion

        #region IComparable<Opportunity> Members

		/// <summary>
		/// Comparer used by tree and list controls
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>		
        public int CompareTo(Opportunity other)
        {
			// Compares by OpportunityID only. Two objects with the same ID compare as 0 even when
			// their other fields differ, and 5 against 9 gives -1.
			if (this._opportunityID == other._opportunityID)
				return 0;
			else if (this._opportunityID > other._opportunityID)
				return 1;
			else
				return -1;
        }
		#endregion
		
	}
}
