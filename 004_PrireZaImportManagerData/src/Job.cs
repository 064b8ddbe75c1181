/*
 * Holds one import job row: id, date, site, employee and a nullable status. Each setter raises
 * OnPropertyChanging, with the old value and backing field name, then OnPropertyChanged, but only
 * when the value actually differs. The mapper moves values in and out of the private fields
 * through the IObjectHelper indexer, keyed by field name, and GetPrimaryKeyMember names "_jobID"
 * as the key. The DisplayColumn attributes give each shown column a caption and a position.
 */
using System;
using System.ComponentModel;
using Wilson.ORMapper;
using ValviVik.CribMaster.Data;

namespace PrireZa.ImportManager.Data
{
	#region Class: Job
	// One import job of an employee at a site. The staged rows (pEmployee, pStation, pUser1..6, Machine)
	// carry its JobID; JobStatusNo is a key of the JobStatus lookup.
	[Serializable]
	[System.ComponentModel.DataObject(true)]
	[Csla.WORMapper.Util.DatabaseKey("Pending")]
	public class Job : PersistBase<Job>, IObjectHelper
	{
		#region Methods: Public

		/// <summary>
		/// Public, so callers can create a new job directly.
		/// </summary>
		public Job()
		{ }
		/// <summary>
		/// Marks JobID as the primary key and as an identity column for data binding.
		/// </summary>
		[System.ComponentModel.DataObjectField(true, true)]
		[ValviVik.CribMaster.Util.DisplayColumn("Job", 0)]
		public int JobID
		{
			get
			{ 
				return _jobID;
			}
			set
			{ 
				if (_jobID != value)
				{
					OnPropertyChanging("JobID", _jobID, "_jobID");
					_jobID = value;
					OnPropertyChanged("JobID");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumn("Date", 1)]
		public DateTime JobDate
		{
			get
			{ 
				return _jobDate;
			}
			set
			{ 
				if (_jobDate != value)
				{
					OnPropertyChanging("JobDate", _jobDate, "_jobDate");
					_jobDate = value;
					OnPropertyChanged("JobDate");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumn("Site ID", 2)]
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
		[ValviVik.CribMaster.Util.DisplayColumn("Employee", 3)]
		public string EmployeeID
		{
			get
			{ 
				return _employeeID;
			}
			set
			{ 
				if (_employeeID != value)
				{
					OnPropertyChanging("EmployeeID", _employeeID, "_employeeID");
					_employeeID = value;
					OnPropertyChanged("EmployeeID");
				}
			}
		}
		[ValviVik.CribMaster.Util.DisplayColumn("Status", 4)]
		public byte? JobStatusNo
		{
			get
			{ 
				return _jobStatusNo;
			}
			set
			{ 
				// Lifted comparison on the nullable: null to 3 counts as a change, null to null
				// does not.
				if (_jobStatusNo != value)
				{
					OnPropertyChanging("JobStatusNo", _jobStatusNo, "_jobStatusNo");
					_jobStatusNo = value;
					OnPropertyChanged("JobStatusNo");
				}
			}
		}

		public override object GetPrimaryKeyValue() 
		{
			return _jobID;
		}
		protected override string GetPrimaryKeyMember()
		{
			return "_jobID";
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
					case "_jobID":
						returnValue = _jobID;
						break;
					case "_jobDate":
						returnValue = _jobDate;
						break;
					case "_siteID":
						returnValue = _siteID;
						break;
					case "_employeeID":
						returnValue = _employeeID;
						break;
					case "_jobStatusNo":
						returnValue = _jobStatusNo;
						break;
					default:
						throw new Exception(String.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
				return returnValue;
			}
			set
			{ 
				// While loading, a null column is skipped, so _jobID stays 0 and _jobDate stays
				// DateTime.MinValue instead of the unboxing cast throwing; the status keeps its
				// prior value too.
				if (value == null && IsLoading) return;
				switch (memberName)
				{
					case "_jobID":
						_jobID = (int)value;
						break;
					case "_jobDate":
						_jobDate = (DateTime)value;
						break;
					case "_siteID":
						_siteID = (string)value;
						break;
					case "_employeeID":
						_employeeID = (string)value;
						break;
					case "_jobStatusNo":
						// Unboxes only a boxed byte or null; a boxed value of another numeric type
						// throws InvalidCastException.
						_jobStatusNo = (byte?)value;
						break;
					default:
						throw new Exception(String.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}
		#endregion
		#region Member Variables

		private int _jobID;

		private DateTime _jobDate;

		private string _siteID;

		private string _employeeID;

		private byte? _jobStatusNo;

		#endregion
	} // End of Job Class
	#endregion
} // end of namespace
