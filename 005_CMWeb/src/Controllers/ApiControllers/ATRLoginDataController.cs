/*
 * Serves crib images and crib login statistics over Web API. GetCribImage turns a crib type into a
 * PNG path under one image folder and returns that file's bytes, falling back to a logo image.
 * Each statistics action calls a private static query method. That method builds SQL through
 * SQLFilterBuilder in the Oracle or the other dialect, picked from the current provider. It adds
 * optional site and crib filters, runs the query against "Base" and returns DataRows, which the
 * action reshapes into DTOs or one display string.
 */
using CMWeb.Areas.Reports.Models.Dtos;
using Csla.WORMapper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Data;

namespace CMWeb.Controllers.ApiControllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class ATRLoginDataController : ApiController
    {
        public IHttpActionResult GetCribImage(string cribType)
        {
            // Every crib type containing "Hybrid AccuCab", for example "Hybrid AccuCab 2", shares
            // the single image named HybridAccuCabWeighStation.
            if (!string.IsNullOrEmpty(cribType) && cribType.IndexOf("Hybrid AccuCab") > -1)
                cribType = "HybridAccuCabWeighStation";

            var fileName = string.Format("~/Content/images/cmcribtypes/{0}.png", cribType);
            // The base folder is resolved to a full path ending in a separator so the prefix test
            // below matches only files inside it; without the separator a sibling folder named
            // cmcribtypes2 would also pass StartsWith.
            var baseFolder = Path.GetFullPath(HttpContext.Current.Server.MapPath("~/Content/images/cmcribtypes/"));
            if (!baseFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseFolder += Path.DirectorySeparatorChar;
            var fullyQualifiedFileName = Path.GetFullPath(HttpContext.Current.Server.MapPath(fileName));

            // A resolved path outside the image folder, such as one reached through ".." in the
            // crib type, or a file that does not exist, both fall back to cm_logo.png.
            if (!fullyQualifiedFileName.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase) || !File.Exists(fullyQualifiedFileName))
            {
               fullyQualifiedFileName = HttpContext.Current.Server.MapPath("~/Content/images/cmcribtypes/cm_logo.png");
            }

            var image = File.ReadAllBytes(fullyQualifiedFileName);

            // The raw byte array goes through Web API content negotiation; with the JSON formatter
            // it is written as a base64 string.
            return Ok(image);
        }


        /// <summary>
        /// Each row becomes one DTO with its login count and its month formatted as MMM-yyyy, so a
        /// March row reads "Mar-" plus the four-digit year in the current culture; order follows
        /// the query, newest month first.
        /// </summary>
        public List<LoginSummaryDto> GetCribLoginSummary(string siteID, string crib, int nOfMonth)
        {
            var rows = new List<System.Data.DataRow>();

            rows = GetLoginSummary(siteID, crib, nOfMonth);
            var dtos = new List<LoginSummaryDto>();


            foreach (var row in rows)
                {
                    dtos.Add(new LoginSummaryDto
                    {
                        NumOfLogins = Convert.ToInt32(row["numOfLogins"]),
                        Month = Convert.ToDateTime(row["month"]).ToString("MMM-yyyy")
                    });
                }

            return dtos;
        }

        /// <summary>
        /// GetLastLogin returns at most one row, so the loop keeps that row's values; with no row
        /// every part stays empty and an empty string is returned. Otherwise the result is "Last
        /// Login: " then employee ID, name and the culture-formatted login time joined by " - ",
        /// each part skipped when empty.
        /// </summary>
        public string GetLastLoginInfo(string siteID, string crib)
        {
            var rows = new List<System.Data.DataRow>();

            rows = GetLastLogin(siteID, crib);
            string employee = "";
            string employeeID = "";
            string lastLogin = "";
            DateTime? loginDate = null;
            foreach (var row in rows)
            {
                employee = row["Name"].ToString();
                loginDate = Convert.ToDateTime(row["LoginHistoryDate"]);
                employeeID = row["EmployeeID"].ToString();
                
            }
            lastLogin = string.IsNullOrEmpty(employeeID) ? "" : employeeID + " - ";
            lastLogin += string.IsNullOrEmpty(employee) ? "" : employee + " - ";
            lastLogin += loginDate == null ? "" : loginDate.ToString();
            return string.IsNullOrEmpty(lastLogin) ? "" : "Last Login: " + lastLogin;
        }
        /// <summary>
        /// nOfMonth is written into the SQL as its integer text, so 6 yields
        /// ADD_MONTHS(CURRENT_DATE, -6) on Oracle or DATEADD(month, -6,GETDATE()) elsewhere,
        /// keeping only months after that point.
        /// </summary>
        private static List<System.Data.DataRow> GetLoginSummary(string siteIDs, string crib, int nOfMonth)
        {
            var sql = new SQLFilterBuilder();
            if (DatabaseHelper.GetProvider().IsOracleProvider)
            { 
                sql.Append("SELECT \"Login Month\" as month, sum(\"# of Logins\") as numOfLogins\r\n                                FROM VXATRLoginHistory \r\n                                WHERE \"Login Month\" > ADD_MONTHS(CURRENT_DATE, -");
                sql.Append(nOfMonth.ToString());
                sql.Append(") ");
            }
            else
            {
                sql.Append("SELECT \"Login Month\" as month, sum(\"# of Logins\") as numOfLogins\r\n                                FROM VXATRLoginHistory \r\n                                WHERE \"Login Month\" > DATEADD(month, -");
                sql.Append(nOfMonth.ToString());
                sql.Append(",GETDATE()) ");
            }

            // An empty siteIDs or crib adds no filter, so the query then covers all sites or all
            // cribs.
            if (!string.IsNullOrEmpty(siteIDs))
                sql.AppendWhereSQL("AND", Utils.GetSiteInClause(siteIDs));

            if (!string.IsNullOrEmpty(crib))
                sql.AppendWhereSQL("AND", Utils.GetCribInClause(crib));
                
            sql.Append(" GROUP BY \"Login Month\" ORDER BY \"Login Month\" DESC ");

            return SQLCommandDataTableParams.Execute(sql.GetFilterString(), "Base", sql.Parameters).AsEnumerable().ToList();
        }

        private static List<System.Data.DataRow> GetLastLogin(string siteIDs, string crib)
        {
            var sql = new SQLFilterBuilder();
            if (DatabaseHelper.GetProvider().IsOracleProvider)
                sql.Append("select EmployeeID, EMPLOYEE.Name, LoginHistoryDate, Crib \r\n                        from LoginHistory \r\n                            inner join EMPLOYEE on EMPLOYEE.ID = LoginHistory.EmployeeID\r\n\t                        inner join Crib ON Crib.DeviceComputerName = LoginHistory.TerminalID \r\n                        where Application = 'CMVEND' ");
            else
                sql.Append("select top 1 EmployeeID, EMPLOYEE.Name, LoginHistoryDate, Crib \r\n                        from LoginHistory \r\n                            inner join EMPLOYEE on EMPLOYEE.ID = LoginHistory.EmployeeID\r\n\t                        inner join Crib ON Crib.DeviceComputerName = LoginHistory.TerminalID \r\n                        where Application = 'CMVEND' ");

            if (!string.IsNullOrEmpty(siteIDs))
                sql.AppendWhereSQL("AND", Utils.GetSiteInClause(siteIDs));

            if (!string.IsNullOrEmpty(crib))
                sql.AppendWhereSQL("AND", Utils.GetCribInClause(crib));

            sql.Append(" Order By LoginHistoryDate desc ");             

            var query = sql.GetFilterString();
            // Oracle has no TOP, and ROWNUM in the same query level is applied before ORDER BY, so
            // the ordered query is wrapped and only its first row kept; the other dialect already
            // selects TOP 1.
            if (DatabaseHelper.GetProvider().IsOracleProvider)
                query = "select * from (" + query + ") where ROWNUM <= 1";

            return SQLCommandDataTableParams.Execute(query, "Base", sql.Parameters).AsEnumerable().ToList();
        }

    }
}
