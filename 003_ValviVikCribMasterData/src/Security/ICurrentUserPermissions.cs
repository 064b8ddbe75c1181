/*
 * Contract for permission checks against the current user or a given employee, optionally scoped
 * to a crib, plus builders that restrict a query filter to cribs the user may access.
 */
using Csla;
using Csla.WORMapper;
using Wilson.ORMapper;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data.Security
{
	public interface ICurrentUserPermissions
	{
        bool CurrentUserHasAccessTo(string name);
        /// <summary>
        /// Overloads add an int crib argument to scope the check; the crib variants accept either a
        /// crib number or a crib/bin string.
        /// </summary>
        bool CurrentUserHasAccessTo(string name, int nCrib);
        bool CurrentUserHasAccessToCrib(string CribOrCribBin);
        bool CurrentUserHasAccessToCrib(int Crib);

		EMPLOYEE CurrentEmployee { get;}

		bool UserHasPermission(string employeeId, string permission);
		bool UserHasPermission(string employeeId, string permission, int nCrib);

		/// <summary>
		/// Two overloads: one edits a filter string in place through ref, and the other appends to
		/// a SQLFilterBuilder.
		/// </summary>
		void AppendCribAccessFilterEx(ref string strFilter, string pFieldName, string[] PrivilegeList);
		void AppendCribAccessFilterEx(SQLFilterBuilder strFilter, string pFieldName, string[] PrivilegeList);

		bool IsInteractive { get;}

		void VerifyTransactionPermission(TRANS pTrans);
	}
}
