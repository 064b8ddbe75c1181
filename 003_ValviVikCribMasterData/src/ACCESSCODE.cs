/*
 * Maps one access-code record: a string code, which is also the primary key, and its description.
 * The properties raise changing and changed notifications only when a value really differs. The
 * IObjectHelper indexer reads and writes the backing fields by field name instead.
 * AddReferentialIntegrityRules registers two tables that refer to the code, Inventry and Employee,
 * and replaces the Employee lookup with a substring match. ToNameValuePair and CompareTo let codes
 * be listed and sorted by code.
 */
using System;
using System.ComponentModel;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Wilson.ORMapper;
using ValviVik.CribMaster.Util;
namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// Serializable
	/// </summary>
	[Serializable]
	[PermissionAttribute (PermissionType.View, "Misc:Item Access")]
	[PermissionAttribute (PermissionType.Add, "Misc:Item Access")]
	[PermissionAttribute (PermissionType.Delete, "Misc:Item Access")]
	[PermissionAttribute (PermissionType.Edit, "Misc:Item Access")]
	[DataObject(true)]
	public class ACCESSCODE : PersistBase<ACCESSCODE>, INameValueBase<string, string>, IObjectHelper, IComparable<ACCESSCODE>
    {
		#region Business Properties and Methods
		
		private string _accessCode;
		private string _accessCodeDescription;

        public Csla.NameValueListBase<string, string>.NameValuePair ToNameValuePair()
        {
            // The key is the bare code and the display text joins code and description, e.g. "A1"
            // and "Main crib" give "A1 - Main crib"; a null description gives "A1 - ".
            return new Csla.NameValueListBase<string, string>.NameValuePair(_accessCode, _accessCode + " - " + _accessCodeDescription);
        }

        #region Rules

        private static void AddClassReferentialIntegrityRules()
        {
			IMPLEMENT_RELATEDTABLEEX("Inventry", "AccessCode", IntegrityRule.DRT_REQUIRED);
            ReferentialIntegrityRule rule = IMPLEMENT_RELATEDTABLEEX("Employee", "AccessCode", IntegrityRule.DRT_REQUIRED);
            // Employees are matched with LIKE and the key wrapped in percent signs, so any
            // ACCESSCODE column that contains the code counts as a reference, e.g. key "A" also
            // matches a column holding "BAC".
            rule.GetWhereClause = (key, objectspace, excludeself) =>
{
    SQLFilterBuilder sb = new SQLFilterBuilder ();
    sb.AppendFormat ( "EMPLOYEE.ACCESSCODE LIKE {0}", "%" + key.ToString () + "%");
    return sb;
};
        }


        #endregion

        protected override void AddReferentialIntegrityRules()
        {
            AddClassReferentialIntegrityRules();
        }

		[DataObjectField(true, false)]
        [ValviVik.CribMaster.Util.DisplayColumn("Access", 0)]
        public string AccessCode
        {
            get { return _accessCode; }
            set
            {
                if (_accessCode != value)
                {
                    // Called before the assignment, so it receives the value being replaced
                    // together with the backing-field name that the IObjectHelper indexer uses.
                    OnPropertyChanging("AccessCode", _accessCode, "_accessCode");
                    _accessCode = value;
                    OnPropertyChanged("AccessCode");
                }
            }
        }
        [ValviVik.CribMaster.Util.DisplayColumn("Description", 1)]
        public string AccessCodeDescription
        {
            get { return _accessCodeDescription; }
            set
            {
                if (_accessCodeDescription != value)
                {
                    OnPropertyChanging("AccessCodeDescription", _accessCodeDescription, "_accessCodeDescription");
                    _accessCodeDescription = value;
                    OnPropertyChanged("AccessCodeDescription");
                }
            }
        }

		#endregion
		
		#region Constructors

        protected ACCESSCODE()
        {
        }

		#endregion
        public override object GetPrimaryKeyValue()
        {
            return _accessCode;
        }

        protected override String GetPrimaryKeyMember()
		{
			// Must equal the field GetPrimaryKeyValue returns and a case label in the
			// IObjectHelper indexer.
			return "_accessCode";
		}

		#region IObjectHelper implementation
		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_accessCode":
						return _accessCode;
					case "_accessCodeDescription":
						return _accessCodeDescription;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set
			{
                // While loading, a null from the store leaves the field as it is instead of
                // overwriting it.
                if (value == null && IsLoading)
                    return;
				switch (memberName)
				{
					case "_accessCode":
						_accessCode = (string)value;
						break;
					case "_accessCodeDescription":
						_accessCodeDescription = (string)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}
		#endregion

        #region IComparable<ACCESSCODE> Members

        public int CompareTo(ACCESSCODE other)
        {
            // String.Compare is culture-sensitive and puts a null code before any non-null one; a
            // null other throws NullReferenceException.
            return String.Compare(_accessCode, other._accessCode);
        }

        #endregion
    }
}
