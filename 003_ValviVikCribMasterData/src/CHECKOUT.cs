/*
 * Holds one checkout record linking an employee, an item, a bin (CribBin) and an optional serial
 * to a quantity and issue and due dates, and answers crib-scoped queries over such records. The
 * static queries share one crib filter from GetCheckedOutItemFilter and pass it to the mapper's
 * Count or GetList; crib 0 means no filter. The bool overloads turn true into 0 and false into
 * Crib.CurrentCribNo. The related STATION, ItemSerial and EMPLOYEE objects come from registered
 * dependency properties keyed by CribBin, SerialID and Employee. ValidDateDueChange guards edits
 * to the due date, OnSelfSaved logs a due-date change after an existing record is saved, and the
 * mapper reads and writes fields by their string names through the IObjectHelper indexer.
 */
using System;

namespace ValviVik.CribMaster.Data
{
	[global::System.Serializable]
	[global::System.Runtime.Serialization.DataContract]
	[global::System.ComponentModel.DataObject(true)]
	public class CHECKOUT : PersistBase<CHECKOUT>, ValviVik.CribMaster.Data.Util.IContainsComponent<ValviVik.CribMaster.Data.STATION>, ISupportCustomFields, global::Wilson.ORMapper.IObjectHelper, global::System.IComparable<CHECKOUT>
	{
		#region Protected/Private Methods and Variables
        /// <summary>
        /// Runs the base creation first and then checks every rule from AddBusinessRules, so a new
        /// checkout reports its broken required-field rules (CribBin, Employee, Item, Quantity,
        /// DateIssued) before any value is set.
        /// </summary>
        protected override void DataPortal_Create()
        {
            base.DataPortal_Create();
            ValidationRules.CheckRules();
        }

		/// <summary>
		/// Registered once per type. The registration pairs the STATION type with a string key, and
		/// the Station getter supplies CribBin as that key.
		/// </summary>
		private static Csla.WORMapper.DependencyPropertyInfo<ValviVik.CribMaster.Data.STATION, string> STATIONObjectProperty = (Csla.WORMapper.DependencyPropertyInfo<ValviVik.CribMaster.Data.STATION, string>)RegisterProperty<ValviVik.CribMaster.Data.STATION>(new Csla.WORMapper.DependencyPropertyInfo<ValviVik.CribMaster.Data.STATION, string>("Station"));
		/// <summary>
		/// Gets the STATION object
		/// </summary>
		/// <value>The STATIONObject object</value>
        [global::System.ComponentModel.Browsable(false)]
		public ValviVik.CribMaster.Data.STATION Station
		{
			get
			{
				// Resolves the station using the current CribBin as the key. With no bin set, the
				// lookup is given a null key.
				return GetDependencyProperty(STATIONObjectProperty, this.CribBin);
			}
		}

		/// <summary>
		/// Registered once per type. ItemSerialObject passes SerialID as the key, which is the link
		/// that the gauge check in ValidDateDueChange follows.
		/// </summary>
		private static Csla.WORMapper.DependencyPropertyInfo<ValviVik.CribMaster.Data.ItemSerial, string> ItemSerialObjectProperty = (Csla.WORMapper.DependencyPropertyInfo<ValviVik.CribMaster.Data.ItemSerial, string>)RegisterProperty<ValviVik.CribMaster.Data.ItemSerial>(new Csla.WORMapper.DependencyPropertyInfo<ValviVik.CribMaster.Data.ItemSerial, string>("ItemSerialObject"));
		/// <summary>
		/// Gets the ItemSerial object
		/// </summary>
		/// <value>The ItemSerialObject object</value>
        [global::System.ComponentModel.Browsable(false)]
		public ValviVik.CribMaster.Data.ItemSerial ItemSerialObject
		{
			get
			{
				return GetDependencyProperty(ItemSerialObjectProperty, this.SerialID);
			}
		}

        /// <summary>
        /// Count convenience method
        /// </summary>
        /// <param name="allCribs"></param>
        /// <returns></returns>
        public static int CountCheckedOutItems(bool allCribs)
        {
            // true becomes crib 0, which the int overload treats as all cribs. false narrows the
            // count to Crib.CurrentCribNo.
            return ( CountCheckedOutItems(allCribs ? 0 : Crib.CurrentCribNo) );
        }

        /// <summary>
        /// Count convenience method
        /// </summary>
        /// <param name="nCrib">crib number or 0 for all cribs</param>
        /// <returns></returns>
        public static int CountCheckedOutItems(int nCrib)
        {
            // For crib 0 this builder is empty, so the count covers every checkout row.
            Csla.WORMapper.SQLFilterBuilder filter = GetCheckedOutItemFilter(nCrib);

            // The filter text and its parameters come from the same builder, so any placeholders
            // in the text line up with the parameter list.
            int itmTotal= Csla.WORMapper.WORMapperBusinessBase<CHECKOUT>.Count(filter.GetFilterString(), filter.Parameters);

            return ( itmTotal );
        }

        /// <summary>
        /// Generates a standard filter for checked out items that can be appended.
        /// if "ALL CRIBS" then returned filter will be blank string,
        /// Intent is to simplify code in callers where query should be all cribs under logged in crib[s]
        /// </summary>
        /// <remarks>Similar to above but for GetCheckedOutItems() as filter</remarks>
        /// <param name="nCrib"></param>
        /// <returns></returns>
        static Csla.WORMapper.SQLFilterBuilder GetCheckedOutItemFilter(int nCrib)
        {
            // Starts empty and is returned empty for crib 0, so callers that receive it can either
            // use it as it is or append more conditions.
            Csla.WORMapper.SQLFilterBuilder filter = new Csla.WORMapper.SQLFilterBuilder();

            if (nCrib != 0)
            {
                // Asks Crib for a condition on the column STATION.CRIB that covers the crib list
                // for nCrib. The column is named with its table because the condition is placed
                // inside a subquery over STATION.
                Csla.WORMapper.SQLFilterBuilder cribListFilter = Crib.GetAreaCribListFilter(nCrib, "STATION.CRIB");

                // Wraps the crib condition in a subquery on bins. For crib 3 the result reads
                // "CRIBBIN IN (SELECT CRIBBIN FROM STATION WHERE <crib list condition for 3>)".
                filter.Append("CRIBBIN IN (SELECT CRIBBIN FROM STATION WHERE ");
                filter.Append(cribListFilter);
                filter.Append(')');
            }

            return filter;
        }


        /// <summary>
        /// GetList convenience method
        /// </summary>
        /// <param name="allCribs"></param>
        /// <returns></returns>
        public static global::Csla.WORMapper.WORMapperBusinessListBase<CHECKOUT> GetCheckedOutItems(bool allCribs)
        {
            return( GetCheckedOutItems(allCribs ? 0 : Crib.CurrentCribNo) );
        }

        /// <summary>
        /// GetList convenience method
        /// </summary>
        /// <param name="nCrib">crib number or 0 for all cribs</param>
        /// <returns></returns>
        public static global::Csla.WORMapper.WORMapperBusinessListBase<CHECKOUT> GetCheckedOutItems(int nCrib)
        {
            Csla.WORMapper.SQLFilterBuilder filter = GetCheckedOutItemFilter(nCrib);

            // Uses the same crib filter as CountCheckedOutItems, so the list and the count for a
            // crib cover the same rows. An empty string is passed as the second argument.
            return ( Csla.WORMapper.WORMapperBusinessBase<CHECKOUT>.GetList(filter.GetFilterString(), string.Empty, filter.Parameters) );
        }

        /// <summary>
        /// Count convenience method
        /// </summary>
        /// <param name="allCribs"></param>
        /// <returns></returns>
        public static int CountOverdueItems(bool allCribs)
        {
            // Same mapping as the other bool overloads: true becomes 0 for all cribs, false
            // becomes the current crib.
            return (CountOverdueItems(allCribs ? 0 : Crib.CurrentCribNo));
        }


        /// <summary>
        /// Count convenience method, use current date/time as reference 
        /// </summary>
        /// <param name="nCrib">crib number or 0 for all cribs</param>
        /// <returns></returns>
        public static int CountOverdueItems(int nCrib)
        {
            // Takes the reference time from DateTimeHelper.CurrentDate, so "overdue" means due
            // before that moment.
            return ( CountOverdueItems(Csla.WORMapper.Util.DateTimeHelper.CurrentDate, nCrib) );
        }

        /// <summary>
        /// Count convenience method
        /// </summary>
        /// <param name="refTime">reference time, Issues will be "due" if DATEDUE is before this time</param>
        /// <param name="nCrib">crib number or 0 for all cribs</param>
        /// <returns></returns>
        public static int CountOverdueItems(DateTime refTime, int nCrib)
        {
            int itmTotal= 0;

            // Starts from the crib filter so the overdue count is limited the same way as the
            // checked-out count.
            Csla.WORMapper.SQLFilterBuilder filter = GetCheckedOutItemFilter(nCrib);

			// Joins the due-date test with AND. In SQL a NULL DATEDUE never satisfies "<", so
			// checkouts with no due date are never counted as overdue.
			filter.AppendWhereSQL("AND", "DATEDUE < {0}", refTime);

            // Example: with refTime at noon today, a row due at 9:00 today is counted and a row
            // due tomorrow is not.
            itmTotal = Csla.WORMapper.WORMapperBusinessBase<CHECKOUT>.Count(filter.GetFilterString(), filter.Parameters);

            return ( itmTotal );
        }

        /// <summary>
        /// Lets a caller give its own reference time while still choosing between all cribs (true
        /// becomes 0) and the current crib.
        /// </summary>
        public static int CountOverdueItems(DateTime refTime, bool allCribs)
        {
            return(CountOverdueItems(refTime, allCribs ? 0 : Crib.CurrentCribNo));
        }
 

        /// <summary>
        /// Gets a value indicating whether the lookup is dirty: a new object with an item, or a changed item
        /// </summary>
        [global::System.ComponentModel.Browsable(false)]
        protected override bool IsDirtyLookup
        {
            get
            {
                // True for a new record that already has an item, or for any record whose _item
                // field is dirty. A new record with an empty item returns false.
                return (this.IsNew && !string.IsNullOrEmpty(this._item)) || IsDirtyField("_item");
            }
        }


        /// <summary>
        /// Registered once per type. EmployeeObject passes the Employee string as the key.
        /// </summary>
        private static Csla.WORMapper.DependencyPropertyInfo<ValviVik.CribMaster.Data.EMPLOYEE, string> EMPLOYEEObjectProperty = (Csla.WORMapper.DependencyPropertyInfo<ValviVik.CribMaster.Data.EMPLOYEE, string>)RegisterProperty<ValviVik.CribMaster.Data.EMPLOYEE>(new Csla.WORMapper.DependencyPropertyInfo<ValviVik.CribMaster.Data.EMPLOYEE, string>("EmployeeObject"));
        /// <summary>
        /// Gets the EMPLOYEE object
        /// </summary>
        /// <value>The EMPLOYEEObject object</value>
        [global::System.ComponentModel.Browsable(false)]
        public ValviVik.CribMaster.Data.EMPLOYEE EmployeeObject
        {
            get
            {
                return GetDependencyProperty(EMPLOYEEObjectProperty, this.Employee);
            }
        }

		public string EmployeeName
		{
			get
			{
				// Returns an empty string instead of null when no employee is found, so the name
				// can be displayed without a null check.
				if (EmployeeObject != null) return EmployeeObject.Name;
				else return "";
			}
		}

		public bool IsSerialized
		{
			get
			{
				// A null Serialized counts as 0, and only the exact value 1 counts as serialized.
				// A value of 2, for example, gives false.
				return (Serialized.GetValueOrDefault() == 1);
			}
		}

		/// <summary>
        /// Determines whether Gauge is track usage.
		/// </summary>
		/// <value><c>true</c> if [is track usage]; otherwise, <c>false</c>.</value>
		public bool IsTrackUsage
		{
			get
			{
				// Each step short-circuits, so a missing station or inventory item gives false
				// instead of throwing. A null TrackUsage also counts as false.
				return (this.Station != null && this.Station.InventoryItem != null && this.Station.InventoryItem.TrackUsage.GetValueOrDefault(false));
			}
		}

        /// <summary>
        /// Builds the checkout filter for a crib
        /// </summary>
        /// <param name="crib"></param>
        /// <returns></returns>
		public static string GetCheckoutFilterForCrib(int crib)
        {
            // Loads the crib row for the given number. Its CribArea decides which form of
            // condition is returned.
            Crib cribObj = Csla.WORMapper.WORMapperBusinessBase<Crib>.Get(crib);

            string sRet;

            if (string.IsNullOrEmpty(cribObj.CribArea))
            {
                // With no area, the condition matches bins whose station lies in the crib's own
                // CribMember. The value is written straight into the SQL text, not passed as a
                // parameter.
                sRet= string.Format("EXISTS (SELECT CRIB FROM STATION WHERE CRIB = {0} AND CHECKOUT.CRIBBIN = STATION.CRIBBIN)", cribObj.CribMember);
            }
            else
            {
                // With an area, the condition joins STATION to CRIB and matches every crib in that
                // area. Single quotes are doubled, so an area A'B is written as 'A''B'. Both forms
                // refer to CHECKOUT.CRIBBIN, so the condition only works inside a query over the
                // CHECKOUT table.
                sRet= string.Format("EXISTS (SELECT CRIBBIN FROM STATION INNER JOIN CRIB ON STATION.CRIB = CRIB.CRIB WHERE CRIB.CRIBAREA = '{0}' AND CHECKOUT.CRIBBIN = STATION.CRIBBIN)", cribObj.CribArea.Replace("'", "''"));
            }

            return ( sRet );
		}
        #endregion
        #region Event Handlers

        protected override void OnSelfSaved(Csla.WORMapper.TransactionContext transaction)
        {
            // The base save handling runs before the due-date check.
            base.OnSelfSaved (transaction);

            //check due date changed
            object originalObj;

            // Only existing records are logged, so creating a checkout never writes a due-date
            // event. The out parameter returns the due date from before the edit.
            if (IsNew == false && IsDirtyField("_dATEDUE", out originalObj))
            {
                // Passes the record Id as the event's reference, so the log entry can be traced
                // back to this checkout row.
                EventLog.LogAnEvent(GetEventLogDueDateMessage(originalObj as DateTime?), EventLogTypes.Information, "Due Date Changed", this.Id.ToString());
            }
        }

        private string GetEventLogDueDateMessage(DateTime? original)
        {
            // A missing old or new due date is shown as the IDS_NONE resource text instead of a
            // date.
            string message = string.Format("Due date changed from '{0}' to '{1}' for item '{2}', bin '{3}'",
                original.HasValue ? original.Value.ToShortDateString() : Data.Properties.Resource.IDS_NONE,
                DATEDUE.HasValue ? DATEDUE.Value.ToShortDateString() : Data.Properties.Resource.IDS_NONE,
                this.Item, this.CribBin);

            //if serialized, append serial number
            if (string.IsNullOrEmpty(SerialID) == false)
            {
                // For example, a message ending "for item 'X', bin 'B1'" becomes "... bin 'B1'
                // [S100]" when SerialID is S100.
                message += string.Format(" [{0}]", SerialID); 
            }

            return (message);
        }
        #endregion Event Handlers 

        #region Business Rules

        protected override void AddBusinessRules()
        {
            // add additional business rules here
            base.AddBusinessRules();
			// CribBin, Employee and Item must be non-empty strings, so these three rules fail on
			// both null and "".
			this.ValidationRules.AddRule(Csla.Validation.CommonRules.StringRequired, "CribBin");
			this.ValidationRules.AddRule(Csla.Validation.CommonRules.StringRequired, "Employee");
			this.ValidationRules.AddRule(Csla.Validation.CommonRules.StringRequired, "Item");
			// Quantity must be present and at least 1, so a quantity of 0 or a negative quantity
			// is rejected.
			this.ValidationRules.AddRule(Data.CustomRules.ValueRequiredForNullableField<short>, "Quantity");
			this.ValidationRules.AddRule(Data.CustomRules.NullableIntegerMinValue<short>, new Csla.Validation.CommonRules.IntegerMinValueRuleArgs("Quantity", 1));
			this.ValidationRules.AddRule(Data.CustomRules.ValueRequiredForNullableField<DateTime>, "DateIssued");
			// The only rule tied to the one field with a public setter. It is the check that
			// governs user edits to the due date.
			this.ValidationRules.AddRule<Data.CHECKOUT>(ValidDateDueChange, "DATEDUE");
		}

		/// <summary>
		/// Intended to be used when editing existing checkout
		/// </summary>
		/// <param name="target"></param>
		/// <param name="e"></param>
		/// <returns></returns>
		protected static bool ValidDateDueChange(CHECKOUT target, Csla.Validation.RuleArgs e)
		{
			// The result starts valid and is turned off by the first failed check. Each failure
			// sets e.Description to its own message.
			bool retValue = true;

            // only checked in the client app
            if (!target.IsNew && Csla.ApplicationContext.LogicalExecutionLocation == Csla.ApplicationContext.LogicalExecutionLocations.Client && target.IsDirtyField("_dATEDUE"))
            {
				// Lifted comparison: if either date is null the result is false, so a null due
				// date or a null issue date passes here. This is also why DateIssued.Value below
				// is only read when both dates exist.
				if (target.DATEDUE < target.DateIssued)
				{
					e.Description = string.Format("Due date cannot be earlier than issue date '{0}'", target.DateIssued.Value.ToShortDateString());
					retValue = false;
				}
				else if (target.IsSerialized)
				{
					// check for gauge cert date
					if (target.ItemType == (short)ItemTypes.Gauge)
					{
						Gauge tool;
						// Assigns the gauge inside the condition. The cast to Gauge throws if the
						// serial's Gauge is some other non-null type.
						if (target.ItemSerialObject != null && (tool = (Gauge)target.ItemSerialObject.Gauge) != null)
						{
							// A due date is rejected when it is null or later than a set
							// certification date. Example: with certification due on the 10th, a
							// due date of the 12th fails and the 10th passes. A gauge with no
							// certification date is never rejected here.
							if (tool.NextCertifyDate.HasValue && (!target.DATEDUE.HasValue || target.DATEDUE > tool.NextCertifyDate))
							{
								e.Description = string.Format("Due date cannot be later than next gauge certification date '{0}'", tool.NextCertifyDate.Value.ToShortDateString());
								retValue = false;
							}
						}
					}
				}


				//could be logging in as an override user, see if logged in user has permission
				if (retValue && !Data.Security.SecurityMgrProxy.SecurityMgr.CurrentUserHasAccessTo("Transaction:Override Time Limits", Data.STATION.CribOf(target.CribBin)))
				{
					// The message comes from a resource format that takes the permission name and
					// the bin.
					e.Description = string.Format(Data.Properties.Resource.IDS_PERMISSION_0_REQUIREDFORCRIBBIN_1, "Transaction:Override Time Limits", target.CribBin);
					retValue = false;
				}
			}

			return retValue;
		}

        #endregion

        #region Factory Methods

        #endregion
        #region Data Access

        #endregion

		ValviVik.CribMaster.Data.STATION ValviVik.CribMaster.Data.Util.IContainsComponent<ValviVik.CribMaster.Data.STATION>.GetComponent()
		{
			// Gives the interface the same station that the Station property resolves from
			// CribBin.
			return this.Station;
		}

		#region Persistent Properties

        /// <summary>
        /// The primary key, also named by GetPrimaryKeyMember and read through the "_id" key of the
        /// indexer.
        /// </summary>
        private int _id = default(int);
        [global::System.ComponentModel.DataObjectField(true, true)]
        [global::System.ComponentModel.ReadOnly(true)]
		[global::System.Runtime.Serialization.DataMember]
        // we want ID readonly since it is used its PKEY for updates
        [ValviVik.CribMaster.Util.DisplayColumn("No.", 22)]
        public int Id
        {
            get { return _id; }
            internal set
            {
                // Each persistent setter follows this pattern: it does nothing when the value is
                // equal, otherwise it raises OnPropertyChanging with the old value, assigns the
                // new one, then raises OnPropertyChanged.
                if (!(_id == value))
                {
                    OnPropertyChanging("Id", _id);
                    _id = value;
                    OnPropertyChanged("Id");
                }
            }
        }

        private string _employee = default(string);
        [global::System.ComponentModel.ReadOnly(true)]
        [global::System.Runtime.Serialization.DataMember]
        [ValviVik.CribMaster.Util.DisplayColumn("Empl. ID", 4)] // 4 is NOT empl id, for whatever reason, is EMPLOYEE NAME 
        public string Employee
        {
            get { return _employee; }
            internal set
            {
                // Changing Employee changes the key that EmployeeObject uses for its lookup.
                if (!(_employee == value))
                {
                    OnPropertyChanging("Employee", _employee);
                    _employee = value;
                    OnPropertyChanged("Employee");
                }
            }
        }

        private string _item = default(string);
        /// <summary>
        /// ID of item
        /// </summary>
        [global::System.ComponentModel.ReadOnly(true)]
        [global::System.Runtime.Serialization.DataMember]
        [ValviVik.CribMaster.Util.DisplayColumn("Item", 0)] 
        public string Item
        {
            get { return _item; }
            internal set 
            {
                // A change here sets the "_item" dirty flag that IsDirtyLookup reads.
                if (!(_item == value))
                {
                    OnPropertyChanging("Item", _item);
                    _item = value;
                    OnPropertyChanged("Item");
                }
            }
        }

        private short? _quantity = default(short?);
        [global::System.ComponentModel.ReadOnly(true)]
        [global::System.Runtime.Serialization.DataMember]
        [ValviVik.CribMaster.Util.DisplayColumn("Qty Out", 1)]
        public short? Quantity
        {
            get { return _quantity; }
            internal set
            {
                if (!(_quantity == value))
                {
                    OnPropertyChanging("Quantity", _quantity);
                    _quantity = value;
                    OnPropertyChanged("Quantity");
                }
            }
        }

        private string _cribBin = default(string);
        [global::System.ComponentModel.ReadOnly(true)]
        [global::System.Runtime.Serialization.DataMember]
        [ValviVik.CribMaster.Util.DisplayColumn("Bin", 5)]
        public string CribBin
        {
            get { return _cribBin; }
            internal set
            {
                // Changing CribBin changes the key for Station and the bin used in the permission
                // check and the log message.
                if (!(_cribBin == value))
                {
                    OnPropertyChanging("CribBin", _cribBin);
                    _cribBin = value;
                    OnPropertyChanged("CribBin");
                }
            }
        }

        private string _serialID = default(string);
        [global::System.ComponentModel.ReadOnly(true)]
        [global::System.Runtime.Serialization.DataMember]
        [ValviVik.CribMaster.Util.DisplayColumn("Serial Id", 8)]
        public string SerialID
        {
            get { return _serialID; }
            internal set
            {
                // A non-empty SerialID adds the serial to the due-date log message and is the key
                // for ItemSerialObject.
                if (!(_serialID == value))
                {
                    OnPropertyChanging("SerialID", _serialID);
                    _serialID = value;
                    OnPropertyChanged("SerialID");
                }
            }
        }

        private string _user1 = default(string);
        [global::System.ComponentModel.ReadOnly(true)]
        [global::System.Runtime.Serialization.DataMember]
        [ValviVik.CribMaster.Util.DisplayColumn("User1", 12)]
        public string User1
        {
            get { return _user1; }
            internal set
            {
                if (!(_user1 == value))
                {
                    OnPropertyChanging("User1", _user1);
                    _user1 = value;
                    OnPropertyChanged("User1");
                }
            }
        }

        private string _user3 = default(string);
        [global::System.ComponentModel.ReadOnly(true)]
        [global::System.Runtime.Serialization.DataMember]
        [ValviVik.CribMaster.Util.DisplayColumn("User3", 14)]
        public string User3
        {
            get { return _user3; }
            internal set
            {
                if (!(_user3 == value))
                {
                    OnPropertyChanging("User3", _user3);
                    _user3 = value;
                    OnPropertyChanged("User3");
                }
            }
        }

        private string _user4 = default(string);
        [global::System.ComponentModel.ReadOnly(true)]
        [global::System.Runtime.Serialization.DataMember]
        [ValviVik.CribMaster.Util.DisplayColumn("User4", 15)]
        public string User4
        {
            get { return _user4; }
            internal set
            {
                if (!(_user4 == value))
                {
                    OnPropertyChanging("User4", _user4);
                    _user4 = value;
                    OnPropertyChanged("User4");
                }
            }
        }

        private decimal? _cost = default(decimal?);
        [global::System.ComponentModel.ReadOnly(true)]
        [global::System.Runtime.Serialization.DataMember]
        public decimal? Cost
        {
            get { return _cost; }
            internal set
            {
                if (!(_cost == value))
                {
                    OnPropertyChanging("Cost", _cost);
                    _cost = value;
                    OnPropertyChanged("Cost");
                }
            }
        }

        private string _user5 = default(string);
        [global::System.ComponentModel.ReadOnly(true)]
        [global::System.Runtime.Serialization.DataMember]
        [ValviVik.CribMaster.Util.DisplayColumn("User5", 17)]
        public string User5
        {
            get { return _user5; }
            internal set
            {
                if (!(_user5 == value))
                {
                    OnPropertyChanging("User5", _user5);
                    _user5 = value;
                    OnPropertyChanged("User5");
                }
            }
        }

        private DateTime? _dateIssued = default(DateTime?);
        [global::System.ComponentModel.ReadOnly(true)]
        [global::System.Runtime.Serialization.DataMember]
        [ValviVik.CribMaster.Util.DisplayColumn("Date", 7)] 
        public DateTime? DateIssued
        {
            get { return _dateIssued; }
            internal set 
            {
                // Treats two nulls as equal and otherwise compares values. null to null does
                // nothing, while null to a date, or one date to another, raises the notifications.
                if (!(_dateIssued.HasValue == value.HasValue && (!_dateIssued.HasValue || _dateIssued == value)))
                {
                    OnPropertyChanging("DateIssued", _dateIssued);
                    _dateIssued = value;
					// The milliseconds are stripped after the equality test, so a value that
					// differs from the stored one only in milliseconds still raises both
					// notifications.
					ValviVik.CribMaster.Data.Util.Utilities.StripMilliseconds(ref _dateIssued);
                    OnPropertyChanged("DateIssued");
                }
            }
        }

        private string _user2 = default(string);
        [global::System.ComponentModel.ReadOnly(true)]
        [global::System.Runtime.Serialization.DataMember]
        [ValviVik.CribMaster.Util.DisplayColumn("User2", 13)]
        public string User2
        {
            get { return _user2; }
            internal set
            {
                if (!(_user2 == value))
                {
                    OnPropertyChanging("User2", _user2);
                    _user2 = value;
                    OnPropertyChanged("User2");
                }
            }
        }

        private string _user6 = default(string);
        [global::System.ComponentModel.ReadOnly(true)]
        [global::System.Runtime.Serialization.DataMember]
        [ValviVik.CribMaster.Util.DisplayColumn("User6", 18)]
        public string User6
        {
            get { return _user6; }
            internal set
            {
                if (!(_user6 == value))
                {
                    OnPropertyChanging("User6", _user6);
                    _user6 = value;
                    OnPropertyChanged("User6");
                }
            }
        }

        private int? _consignment = default(int?);
        [global::System.ComponentModel.ReadOnly(true)]
        [global::System.Runtime.Serialization.DataMember]
        public int? Consignment
        {
            get { return _consignment; }
            internal set
            {
                if (!(_consignment == value))
                {
                    OnPropertyChanging("Consignment", _consignment);
                    _consignment = value;
                    OnPropertyChanged("Consignment");
                }
            }
        }

        private DateTime? _dATEDUE = default(DateTime?);
        [global::System.Runtime.Serialization.DataMember]
        [ValviVik.CribMaster.Util.DisplayColumn("Date Due", 19)]
        public DateTime? DATEDUE
        {
            get { return _dATEDUE; }
            // Unlike the other persistent fields, the setter is public and the property has no
            // ReadOnly attribute. Edits made here are checked by ValidDateDueChange and logged by
            // OnSelfSaved.
            set
            {
                // Same null-aware comparison as DateIssued, so clearing an existing due date
                // counts as a change.
                if (!(_dATEDUE.HasValue == value.HasValue && (!_dATEDUE.HasValue || _dATEDUE == value)))
                {
                    OnPropertyChanging("DATEDUE", _dATEDUE);
                    _dATEDUE = value;
					ValviVik.CribMaster.Data.Util.Utilities.StripMilliseconds(ref _dATEDUE);
                    OnPropertyChanged("DATEDUE");
                }
            }
        }

        private int? _lotNo = default(int?);
        [global::System.Runtime.Serialization.DataMember]
        [global::System.ComponentModel.ReadOnly(true)]
        public int? LotNo
        {
            get { return _lotNo; }
            internal set
            {
                if (!(_lotNo == value))
                {
                    OnPropertyChanging("LotNo", _lotNo);
                    _lotNo = value;
                    OnPropertyChanged("LotNo");
                }
            }
        }

        private byte? _checkoutFODControl = default(byte?);
        [global::System.ComponentModel.ReadOnly(true)]
        [global::System.Runtime.Serialization.DataMember]
        [ValviVik.CribMaster.Util.DisplayColumn("F.O.D.", 20)]
        public byte? CheckoutFODControl
        {
            get { return _checkoutFODControl; }
            internal set
            {
                if (!(_checkoutFODControl == value))
                {
                    OnPropertyChanging("CheckoutFODControl", _checkoutFODControl);
                    _checkoutFODControl = value;
                    OnPropertyChanged("CheckoutFODControl");
                }
            }
        }

        private int? _checkOutRFIDNo = default(int?);
        [global::System.ComponentModel.ReadOnly(true)]
        [global::System.Runtime.Serialization.DataMember]
        public int? CheckOutRFIDNo
        {
            get { return _checkOutRFIDNo; }
            internal set
            {
                if (!(_checkOutRFIDNo == value))
                {
                    OnPropertyChanging("CheckOutRFIDNo", _checkOutRFIDNo);
                    _checkOutRFIDNo = value;
                    OnPropertyChanged("CheckOutRFIDNo");
                }
            }
        }

        private string _description1 = default(string);
        [ValviVik.CribMaster.Util.DisplayColumn("Description", 3)]
        public string Description1
        {
            // There is no setter. This value and the three below it are filled only through the
            // IObjectHelper indexer.
            get{ return _description1; }
        }

        private string _description2 = default(string);
        [ValviVik.CribMaster.Util.DisplayColumn("Description2", -1)]
        public string Description2
        {
            get{ return _description2; }
        }

        private short? _itemType = default(short?);
        [ValviVik.CribMaster.Util.DisplayColumn("Type", 6)]
        public short? ItemType
        {
            get{ return _itemType; }
        }

        private int? _serialized = default(int?);
        /// <summary>
        /// Read by IsSerialized, where only 1 means serialized.
        /// </summary>
        [ValviVik.CribMaster.Util.DisplayColumn("Serialized", -1)]
        public int? Serialized
        {
            get{ return _serialized; }
        }

        #endregion

		#region Constructors

		protected CHECKOUT() : base() { } // Force use of factory methods

		/// <summary>
		/// Passes startTracking through to the base constructor. It is the public way to construct
		/// a checkout, since the parameterless constructor is protected.
		/// </summary>
		public CHECKOUT(bool startTracking) : base(startTracking) { }

		#endregion

        #region Table Attributes

        #region Possible Remote DataPortal Only Attributes
        #endregion
        #endregion

		#region IObjectHelper and IComparable Implementation

		public override object GetPrimaryKeyValue()
		{
			// Returns the boxed _id, the same value that CompareTo orders by.
			return _id;
		}

		protected override string GetPrimaryKeyMember()
		{
			// Must match the "_id" key of the indexer below, since both name the same field.
			return "_id";
		}

		#region IObjectHelper Members

		object global::Wilson.ORMapper.IObjectHelper.this[string memberName]
		{
			get
			{
				// Keys are field names, not property names. Any name not listed goes to
				// IObjectHelperUnknownGet.
				switch (memberName)
				{
					case "_id":
						return _id;
					case "_employee":
						return _employee;
					case "_item":
						return _item;
					case "_quantity":
						return _quantity;
					case "_cribBin":
						return _cribBin;
					case "_serialID":
						return _serialID;
					case "_user1":
						return _user1;
					case "_user3":
						return _user3;
					case "_user4":
						return _user4;
					case "_cost":
						return _cost;
					case "_user5":
						return _user5;
					case "_dateIssued":
						return _dateIssued;
					case "_user2":
						return _user2;
					case "_user6":
						return _user6;
					case "_consignment":
						return _consignment;
					case "_dATEDUE":
						return _dATEDUE;
					case "_lotNo":
						return _lotNo;
					case "_checkoutFODControl":
						return _checkoutFODControl;
					case "_checkOutRFIDNo":
						return _checkOutRFIDNo;
					case "_description1":
						return _description1;
					case "_description2":
						return _description2;
					case "_itemType":
						return _itemType;
					case "_serialized":
						return _serialized;
					default:
						return IObjectHelperUnknownGet(memberName);
				}
			}
			set
			{
				// While the object is loading, a null value is ignored and the field keeps its
				// current value. At other times, a null for "_id" would throw on the unboxing cast
				// to int.
				if (value == null && IsLoading) return;
				switch (memberName)
				{
					case "_id":
						// Each cast unboxes to the field's exact type, so the mapper must supply
						// matching types. A boxed int for "_quantity", for example, would throw
						// InvalidCastException.
						_id = (int)value;
						break;
					case "_employee":
						_employee = (string)value;
						break;
					case "_item":
						_item = (string)value;
						break;
					case "_quantity":
						_quantity = (short?)value;
						break;
					case "_cribBin":
						_cribBin = (string)value;
						break;
					case "_serialID":
						_serialID = (string)value;
						break;
					case "_user1":
						_user1 = (string)value;
						break;
					case "_user3":
						_user3 = (string)value;
						break;
					case "_user4":
						_user4 = (string)value;
						break;
					case "_cost":
						_cost = (decimal?)value;
						break;
					case "_user5":
						_user5 = (string)value;
						break;
					case "_dateIssued":
						_dateIssued = (DateTime?)value;
						break;
					case "_user2":
						_user2 = (string)value;
						break;
					case "_user6":
						_user6 = (string)value;
						break;
					case "_consignment":
						_consignment = (int?)value;
						break;
					case "_dATEDUE":
						_dATEDUE = (DateTime?)value;
						break;
					case "_lotNo":
						_lotNo = (int?)value;
						break;
					case "_checkoutFODControl":
						_checkoutFODControl = (byte?)value;
						break;
					case "_checkOutRFIDNo":
						_checkOutRFIDNo = (int?)value;
						break;
					case "_description1":
						_description1 = (string)value;
						break;
					case "_description2":
						_description2 = (string)value;
						break;
					case "_itemType":
						_itemType = (short?)value;
						break;
					case "_serialized":
						_serialized = (int?)value;
						break;
					default:
						// Names not listed here are handed to IObjectHelperUnknownSet together
						// with the value.
						IObjectHelperUnknownSet(memberName, value);
						break;
				}
			}
		}

		#endregion

		#region IComparable<CHECKOUT> Members

		public int CompareTo(CHECKOUT other)
		{
			// Orders only by Id and ignores every other field. Comparing Id 5 with Id 9 returns
			// -1, and a null other throws.
			if (this._id== other._id)
				return 0;
			else if (this._id > other._id)
				return 1;
			else
				return -1;
		}

		#endregion

		#endregion
	}
}
