/*
 * A read-only row of the security audit history. It names the security group, function, employee,
 * crib and the user behind each change, and the mapping layer fills it through the string-keyed
 * IObjectHelper indexer. DisplayColumn attributes give most properties a caption and a number, and
 * several of them carry -1. The class-level DefaultSort puts SecAuditHistoryNo in descending
 * order, while CompareTo sorts by the same key in ascending order.
 */
using System;
using Csla;
using Csla.WORMapper;
using Wilson.ORMapper;
using System.ComponentModel;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data
{
    [System.Serializable()]
    [DataObject(true)]
    [DefaultSortAttribute("SecAuditHistoryNo", DefaultSortType.Descending)]
    public class VSecAuditHistory : RetrieveBase<VSecAuditHistory>, IObjectHelper, IComparable<VSecAuditHistory>
    {

        #region Generated Code

        /// <summary>
        /// Key field. GetPrimaryKeyMember and both indexer accessors refer to it by the string
        /// "_secAuditHistoryNo".
        /// </summary>
        private int _secAuditHistoryNo;
        private string _sVName;
        private string _securityGrpName;
        private string _securityGrpDescription;
        private string _functionGrpName;
        private string _functionName;
        private string _employeeId;
        private string _nAME;
        /// <summary>
        /// Both scope type and audit type are stored as byte?, so the mapped values must arrive as
        /// boxed Byte.
        /// </summary>
        private byte? _secScopeType;
        private string _secAuditUID;
        private string _auditUIDName;
        private DateTime? _secAuditDate;
        private byte? _secAuditType;
        private int? _securityGrpId;
        private int? _functionId;
        /// <summary>
        /// In this class the crib number is an int?. The VRFIDSTATUS view uses short? for its crib,
        /// so each class expects a different boxed type.
        /// </summary>
        private int? _cRIB;
        private string _cribName;
        private string _auditDescriptor1;
        private string _auditDescriptor2;
        private string _secScopeTypeDescription;

        #region Properties


        /// <summary>
        /// DataObjectField(true, true) marks SecAuditHistoryNo as both the primary key and an
        /// identity column, unlike the key in VRFIDSTATUS.
        /// </summary>
        [DataObjectField(true, true)]
        [System.ComponentModel.ReadOnly(true)]
        [DisplayColumn("No.", 8)]
        public int SecAuditHistoryNo
        {
            get { return _secAuditHistoryNo; }
        }

        [System.ComponentModel.ReadOnly(true)]
        [DisplayColumn("Action", 0)]
        public string SVName
        {
            get { return _sVName; }
        }

        [System.ComponentModel.ReadOnly(true)]
        [DisplayColumn("Security Group", -1)]
        public string SecurityGrpName
        {
            get { return _securityGrpName; }
        }

        [System.ComponentModel.ReadOnly(true)]
        [DisplayColumn("Security Group Description", -1)]
        public string SecurityGrpDescription
        {
            get { return _securityGrpDescription; }
        }

        [System.ComponentModel.ReadOnly(true)]
        [DisplayColumn("Function Group", -1)]
        public string FunctionGrpName
        {
            get { return _functionGrpName; }
        }

        [System.ComponentModel.ReadOnly(true)]
        [DisplayColumn("Function", -1)]
        public string FunctionName
        {
            get { return _functionName; }
        }

        [System.ComponentModel.ReadOnly(true)]
        [DisplayColumn("Employee", 4)]
        public string EmployeeId
        {
            get { return _employeeId; }
        }

        [System.ComponentModel.ReadOnly(true)]
        [DisplayColumn("Employee Name", 5)]
        public string NAME
        {
            get { return _nAME; }
        }

        /// <summary>
        /// Has no DisplayColumn attribute. SecScopeTypeDescription carries the caption for the
        /// scope instead.
        /// </summary>
        [System.ComponentModel.ReadOnly(true)]
        public byte? SecScopeType
        {
            get { return _secScopeType; }
        }

        [System.ComponentModel.ReadOnly(true)]
        [DisplayColumn("Updated By", 6)]
        public string SecAuditUID
        {
            get { return _secAuditUID; }
        }

        [System.ComponentModel.ReadOnly(true)]
        [DisplayColumn("Updated By Name", 7)]
        public string AuditUIDName
        {
            get { return _auditUIDName; }
        }

        [System.ComponentModel.ReadOnly(true)]
        [DisplayColumn("Date", 3)]
        public DateTime? SecAuditDate
        {
            get { return _secAuditDate; }
        }

        /// <summary>
        /// Has no DisplayColumn attribute, and nothing else in this class reads it.
        /// </summary>
        [System.ComponentModel.ReadOnly(true)]
        public byte? SecAuditType
        {
            get { return _secAuditType; }
        }

        [System.ComponentModel.ReadOnly(true)]
        public int? SecurityGrpId
        {
            get { return _securityGrpId; }
        }

        [System.ComponentModel.ReadOnly(true)]
        public int? FunctionId
        {
            get { return _functionId; }
        }

        /// <summary>
        /// Carries the number -1, like the security group, function and scope columns.
        /// </summary>
        [System.ComponentModel.ReadOnly(true)]
        [DisplayColumn("Crib", -1)]
        public int? CRIB
        {
            get { return _cRIB; }
        }

        [System.ComponentModel.ReadOnly(true)]
        public string CribName
        {
            get { return _cribName; }
        }

        [System.ComponentModel.ReadOnly(true)]
        [DisplayColumn("Description1", 1)]
        public string AuditDescriptor1
        {
            get { return _auditDescriptor1; }
        }

        [System.ComponentModel.ReadOnly(true)]
        [DisplayColumn("Description2", 2)]
        public string AuditDescriptor2
        {
            get { return _auditDescriptor2; }
        }

        [System.ComponentModel.ReadOnly(true)]
        [DisplayColumn("Scope", -1)]
        public string SecScopeTypeDescription
        {
            get { return _secScopeTypeDescription; }
        }

        #endregion

        #region Business Methods


        #endregion

        #region Constructors

        /// <summary>
        /// A protected constructor blocks direct creation with new from outside this class and its
        /// subclasses.
        /// </summary>
        protected VSecAuditHistory() { } //Prevent direct creation

        #endregion

        #region Data Access

        /// <summary>
        /// Must read the same field that GetPrimaryKeyMember names.
        /// </summary>
        public override Object GetPrimaryKeyValue()
        {
            return _secAuditHistoryNo;
        }

        /// <summary>
        /// This string must match the "_secAuditHistoryNo" case in the indexer exactly.
        /// </summary>
        protected override string GetPrimaryKeyMember()
        {
            return "_secAuditHistoryNo";
        }
        #endregion

        #region IObjectHelper Members
        /// <summary>
        /// Looks fields up by exact, case-sensitive name. An unknown name throws in both the get
        /// and set accessors, so adding a field means adding a case to each of them.
        /// </summary>
        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_secAuditHistoryNo": return _secAuditHistoryNo;
                    case "_sVName": return _sVName;
                    case "_securityGrpName": return _securityGrpName;
                    case "_securityGrpDescription": return _securityGrpDescription;
                    case "_functionGrpName": return _functionGrpName;
                    case "_functionName": return _functionName;
                    case "_employeeId": return _employeeId;
                    case "_nAME": return _nAME;
                    case "_secScopeType": return _secScopeType;
                    case "_secAuditUID": return _secAuditUID;
                    case "_auditUIDName": return _auditUIDName;
                    case "_secAuditDate": return _secAuditDate;
                    case "_secAuditType": return _secAuditType;
                    case "_securityGrpId": return _securityGrpId;
                    case "_functionId": return _functionId;
                    case "_cRIB": return _cRIB;
                    case "_cribName": return _cribName;
                    case "_auditDescriptor1": return _auditDescriptor1;
                    case "_auditDescriptor2": return _auditDescriptor2;
                    case "_secScopeTypeDescription": return _secScopeTypeDescription;
                    default: throw new Exception(String.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // A null that arrives during IsLoading is skipped, and the field keeps its
                // default. Outside loading, a null for "_secAuditHistoryNo" throws, because it is
                // unboxed to Int32.
                if (value == null && IsLoading) return;
                switch (memberName)
                {
                    case "_secAuditHistoryNo": _secAuditHistoryNo = (System.Int32)value; break;
                    case "_sVName": _sVName = (System.String)value; break;
                    case "_securityGrpName": _securityGrpName = (System.String)value; break;
                    case "_securityGrpDescription": _securityGrpDescription = (System.String)value; break;
                    case "_functionGrpName": _functionGrpName = (System.String)value; break;
                    case "_functionName": _functionName = (System.String)value; break;
                    case "_employeeId": _employeeId = (System.String)value; break;
                    case "_nAME": _nAME = (System.String)value; break;
                    // Unboxing to Byte? accepts only a boxed Byte or null. A boxed Int32 from the
                    // source throws InvalidCastException.
                    case "_secScopeType": _secScopeType = (System.Byte?)value; break;
                    case "_secAuditUID": _secAuditUID = (System.String)value; break;
                    case "_auditUIDName": _auditUIDName = (System.String)value; break;
                    case "_secAuditDate": _secAuditDate = (System.DateTime?)value; break;
                    case "_secAuditType": _secAuditType = (System.Byte?)value; break;
                    case "_securityGrpId": _securityGrpId = (System.Int32?)value; break;
                    case "_functionId": _functionId = (System.Int32?)value; break;
                    // The value must be a boxed Int32 here, unlike the Int16 that VRFIDSTATUS
                    // expects for its crib.
                    case "_cRIB": _cRIB = (System.Int32?)value; break;
                    case "_cribName": _cribName = (System.String)value; break;
                    case "_auditDescriptor1": _auditDescriptor1 = (System.String)value; break;
                    case "_auditDescriptor2": _auditDescriptor2 = (System.String)value; break;
                    case "_secScopeTypeDescription": _secScopeTypeDescription = (System.String)value; break;
                    default: throw new Exception(String.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName)); ;
                }
            }
        }
        #endregion

        #region IComparable<VSecAuditHistory> Members
        /// <summary>
        /// Sorts ascending by SecAuditHistoryNo, the opposite of the descending DefaultSort. A null
        /// other throws.
        /// </summary>
        public int CompareTo(VSecAuditHistory other)
        {
            return _secAuditHistoryNo.CompareTo(other._secAuditHistoryNo);

        }
        #endregion

        #endregion

    }
}
