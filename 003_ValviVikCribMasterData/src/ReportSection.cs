using System;
using System.Collections.Generic;
using System.ComponentModel;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Wilson.ORMapper;
using Csla;
using static ValviVik.CribMaster.Data.Security.SecurityMgrProxy;
using ValviVik.CribMaster.Data.Validation;

// ****************************************************** 
// Code for the ReportSection class 
// ******************************************************


namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// Report section read-only lookup row whose reports load lazily and can be filtered per
    /// employee.
    /// </summary>
    [Serializable]
    [System.ComponentModel.DataObject(true)]
    public class ReportSection : PersistBase<ReportSection>, Csla.WORMapper.INameValueBase<Int16, string>, IObjectHelper, IComparable<ReportSection>
    {
        private IList<Reports> _reportList;

        public Csla.NameValueListBase<Int16, string>.NameValuePair ToNameValuePair()
        {
            // The id is cast to short for an Int16 key. Ids above 32767 wrap to a different value.
            return new NameValueListBase<Int16, string>.NameValuePair((short)this._reportSectionId, this._reportSectionName);
        }
        
        [System.ComponentModel.Browsable(true)]
        public IList<Reports> ReportList
        {
            get
            {
                // Loaded once and cached. Later calls return the same list until
                // GetEmployeeFilteredReportList replaces it.
                if (_reportList == null)
                {
                    // Only reports of this section that are not marked inactive (a NULL or 0 flag)
                    // are included, ordered by ReportId.
                    WORMapperReadOnlyListBase<Reports> tempList = Reports.GetReadOnlyList("REPORTSECTIONID={0} AND (REPORTINACTIVE IS NULL OR REPORTINACTIVE=0)", "ReportId", this._reportSectionId);
                    // Editing is allowed on the read-only list, presumably so bound grids can
                    // change rows.
                    tempList.AllowEdit = true;
                    _reportList = tempList;
                }
                return _reportList;
            }
        }

        public System.Collections.Generic.IList<Reports> GetEmployeeFilteredReportList(EMPLOYEE e)
        {
			// Users with full report rights, or any user when no ReportSecurity rows exist, get
			// the unfiltered list.
			if (ReportSecurity.HasAllReportPermissions())
				return ReportList;
			// The filtered result overwrites the cache, so ReportList on this instance afterwards
			// returns the employee-filtered list. The final false argument selects employee
			// filtering rather than site filtering.
			_reportList = CommandWithArg<IList<Reports>, Reports.GetEmployeeFilteredReportListCommand, string, int, bool>.Execute(e.Id, this._reportSectionId, false);
            return _reportList;
        }

        public System.Collections.Generic.IList<Reports> GetSiteFilteredReportList(EMPLOYEE e)
        {
			// A null access level counts as 0, so it is filtered. Level 3 and above sees every
			// active report of the section. The true argument selects site filtering. This result
			// is not cached.
			if (e.EmployeeAccessLevel.GetValueOrDefault() < 3)
				return CommandWithArg<IList<Reports>, Reports.GetEmployeeFilteredReportListCommand, string, int, bool>.Execute(e.Id, this._reportSectionId, true);
			else
				return ReportList;
        }

		#region Properties
		#endregion

		

		#region Members

		private Int32 _reportSectionId;
		private string _reportSectionName;
		private Nullable<byte> _reportSectionSchemaId;

		#endregion

		#region Validation Rules

		#endregion

		#region Authorization Rules

		#endregion

		#region Business Properties 

		/// <summary>
		///	 Private Getter / Setter for Property: ReportSectionId.
		///	<para>
		///	 Description:  (Alias: RptSectId).
		///	</para>
		/// <para>
		///	Data Type: Int32.
		/// </para>
		/// <para>
		///	Column Type: int
		/// </para>
		/// <para>
		///	Length:  .
		/// </para>
		/// <para>
		///	Range: No defined limits.
		/// </para>
		/// <para>
		///	Required: No
		/// </para>
		/// <para>
		///	Database Default: None.
		/// </para>
		/// <para>
		///	Indexes: IDX_RptSectId_ReportSection.
		/// </para>
		/// </summary>
		[DataObjectField(true, false)]
		[System.ComponentModel.ReadOnly(true)]
		public Int32 ReportSectionId
		{
			get
			{
				return this._reportSectionId;
			}
			internal set
			{
				if (this._reportSectionId != value)
				{
					OnPropertyChanging("ReportSectionId", this._reportSectionId, "_reportSectionId");
					this._reportSectionId = value;     
					OnPropertyChanged("ReportSectionId");
				}
			}
		}

		/// <summary>
		///	 Private Getter / Setter for Property: ReportSectionName.
		///	<para>
		///	 Description:  (Alias: RptSectNm).
		///	</para>
		/// <para>
		///	Data Type: String.
		/// </para>
		/// <para>
		///	Column Type: nvarchar
		/// </para>
		/// <para>
		///	Length: 50.
		/// </para>
		/// <para>
		///	Range: No defined limits.
		/// </para>
		/// <para>
		///	Required: No
		/// </para>
		/// <para>
		///	Database Default: None.
		/// </para>
		/// <para>
		///	Indexes: IDX_RptSectNm_ReportSection.
		/// </para>
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		public string ReportSectionName
		{
			get
			{
				return this._reportSectionName;
			}
			internal set
			{
				if (this._reportSectionName != value)
				{
					OnPropertyChanging("ReportSectionName", this._reportSectionName, "_reportSectionName");
					this._reportSectionName = value;     
					OnPropertyChanged("ReportSectionName");
				}
			}
		}

		/// <summary>
		///	 Private Getter / Setter for Property: ReportSectionSchemaId.
		///	<para>
		///	 Description:  (Alias: RptSectSchId).
		///	</para>
		/// <para>
		///	Data Type: Byte.
		/// </para>
		/// <para>
		///	Column Type: tinyint
		/// </para>
		/// <para>
		///	Length:  .
		/// </para>
		/// <para>
		///	Range: 0 to 255.
		/// </para>
		/// <para>
		///	Required: No
		/// </para>
		/// <para>
		///	Database Default: None.
		/// </para>
		/// <para>
		///	Indexes: IDX_RptSectSchId_ReportSection.
		/// </para>
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		public byte? ReportSectionSchemaId
		{
			get
			{
				return this._reportSectionSchemaId;
			}
			internal set
			{
				if (this._reportSectionSchemaId != value)
				{
					OnPropertyChanging("ReportSectionSchemaId", this._reportSectionSchemaId, "_reportSectionSchemaId");
					this._reportSectionSchemaId = value;     
					OnPropertyChanged("ReportSectionSchemaId");
				}
			}
		}
		

		#endregion
		
		#region Non-persistent Business Properties
		#endregion
		
		#region Constructors

		/// <summary>
		///   Constructor for persistence operations only, used ONLY on server-side
		/// </summary>
		protected ReportSection()
		{
		}

		#endregion

		#region Factory Methods
		#endregion

		#region Helper Methods

		#endregion

		#region Data Access

		#endregion
		
		/// <summary>
		///   Returns the value for the Database Key (Primary Key) 
		/// </summary>
		public override object GetPrimaryKeyValue()
		{
			return this._reportSectionId;
		}
		
		protected override string GetPrimaryKeyMember() {
			return "_reportSectionId";
		}

		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_reportSectionId": 
						return this._reportSectionId;
					case "_reportSectionName": 
						return this._reportSectionName;
					// A nullable byte, so it is boxed as null or a byte.
					case "_reportSectionSchemaId": 
						return this._reportSectionSchemaId;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
				// A null while loading leaves the id 0 and the name null. For the nullable schema
				// id, null is its default anyway.
				if ((value == null) && IsLoading)
					return;
				switch (memberName)
				{
					case "_reportSectionId": 
						this._reportSectionId = (Int32) value;
						break;
					case "_reportSectionName": 
						this._reportSectionName = (string) value;
						break;
					case "_reportSectionSchemaId": 
						// Casts to byte?, so the mapper must supply a byte, not an int.
						this._reportSectionSchemaId = (Nullable<byte>) value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}

        #region comparison

        /// <summary>
        /// Orders by ReportSectionId without subtraction. A null other throws.
        /// </summary>
        public int CompareTo(ReportSection other)
        {
            if (_reportSectionId == other._reportSectionId)
            {
                return 0;
            }
            if (_reportSectionId > other._reportSectionId)
            {
                return 1;
            }
            return -1;
        }
        #endregion
    }
}
