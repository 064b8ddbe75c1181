/*
 * Reads crib network-status log rows as read-only records, each pairing a NETSTATX entry with the
 * name and site of its crib. The registered field-mapped properties tell the mapper which columns
 * to select, the static constructor supplies the table expression and database key, and each
 * public getter returns the value the mapper loaded.
 */
using System;
using Csla;
using Csla.Validation;
using Csla.WORMapper;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data.Query
{
    [Serializable()]
    public class NetStatXCrib : FieldSet<NetStatXCrib>
    {
        #region Attributes

		/// <summary>
		/// The first argument names the property and the second is the column read, so CribName
		/// below is filled from the crib's Name column.
		/// </summary>
		private static FieldMappedProperty<int> CribProperty = RegisterProperty<int>(new FieldMappedProperty<int>("Crib", "Crib"));
	    private static FieldMappedProperty<string> CribNameProperty = RegisterProperty<string>(new FieldMappedProperty<string>("CribName", "Name"));
	    private static FieldMappedProperty<string> SiteIdProperty = RegisterProperty<string>(new FieldMappedProperty<string>("SiteId", "SiteId"));
	    private static FieldMappedProperty<DateTime> LogTimeProperty = RegisterProperty<DateTime>(new FieldMappedProperty<DateTime>("LogTime", "LogTime"));
	    private static FieldMappedProperty<string> ActionProperty = RegisterProperty<string>(new FieldMappedProperty<string>("Action", "Action"));

        #endregion

        #region Static Constructor

        static NetStatXCrib()
        {
			// The inner join keeps only log rows whose STATIONNUMBER matches an existing CRIB
			// value.
			TableSpecification = "NETSTATX INNER JOIN CRIB ON NETSTATX.STATIONNUMBER=CRIB.CRIB";
			// Key naming which configured database these rows are read from.
			DatabaseKey = "Base";
        }

        #endregion

        #region Properties

		public int Crib { get { return GetProperty<int>(CribProperty); } }
		
		public string CribName { get { return GetProperty<string>(CribNameProperty); } }
		
		public string SiteId { get { return GetProperty<string>(SiteIdProperty); } }
		
		public DateTime LogTime { get { return GetProperty<DateTime>(LogTimeProperty); } }
		
		public string Action { get { return GetProperty<string>(ActionProperty); } }

        #endregion
    }
}
