/*
 * Represents a persisted tool bag: a named set of items belonging to an employee and a site, plus
 * six free user fields and a child list of ToolBagDetail rows. The mapper reads and writes state
 * through the IObjectHelper indexer, using private field names. The public properties route each
 * change through OnPropertyChanging with the old value and field name, which lets the validation
 * rule ask later whether a field is dirty. Two static helpers sit beside the entity. One builds a
 * SQL filter over a list of bag numbers. The other assembles an unsaved suggested bag from recent
 * issue transactions.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using Csla.WORMapper;
using Csla;
using Csla.Validation;
using ValviVik.CribMaster.Util;
using Wilson.ORMapper;

namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// ToolBag
    /// </summary>
    [Serializable()]
    [DataObject(true)]
    public class ToolBag : PersistBase<ToolBag>, ValviVik.CribMaster.Data.Util.IUserValuePrefix, IObjectHelper, IComparable<ToolBag>
    {
        #region UserValuePrefix for OptionList
        string Util.IUserValuePrefix.UserValuePrefix
        {
            // An empty prefix means option-list user values for this type are used without any
            // prefix.
            get { return string.Empty; }
        }
        #endregion

        #region Constant Field Members
        /// <summary>
        /// Name given to bags built by GetSuggestedToolbag, so callers can tell a generated
        /// suggestion from a bag a user created.
        /// </summary>
        public const string SUGGESTEDTOOLBAG = "*SUGGESTED*";
        #endregion

        #region Fields
        private int _toolBagNo;
        private string _employeeID;
        private string _siteID;
        private string _name;
        private string _user1;
        private string _user2;
        private string _user3;
        private string _user4;
        private string _user5;
        private string _user6;
        #endregion

        #region Clsss Methods

		//AddClassReferentialIntegrityRules
        private static void AddClassReferentialIntegrityRules()
        {
			// Registers ToolBagDetail as a related table joined on ToolBagNo, with the
			// DRT_DELETEREF integrity rule.
			IMPLEMENT_RELATEDTABLEEX("ToolBagDetail", "ToolBagNo", Csla.WORMapper.Util.IntegrityRule.DRT_DELETEREF);

            // Adds any further rules that UserTableInfo holds for this type, after the
            // detail-table rule.
            Util.UserTableInfo.AppendRefIntRules(typeof(ToolBag));
        }
		
		protected override void AddReferentialIntegrityRules()
		{
			AddClassReferentialIntegrityRules();
		}
		
		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();
            // The rule is keyed to EmployeeID, so it is checked when that property changes.
            ValidationRules.AddRule<ToolBag>(PublicWarning, "EmployeeID");
		}
        protected static bool PublicWarning(ToolBag target, RuleArgs e)
        {
            bool success = true;
            object oldValue;
            // Fires only when _employeeID has changed since tracking began and is now null or
            // empty. A bag loaded with an empty ID and never edited raises nothing. The result is
            // a Warning, not an Error, so under CSLA it is reported without making the object
            // invalid.
            if ((target.IsDirtyField("_employeeID", out oldValue) && string.IsNullOrEmpty(target.EmployeeID)))
            {
                e.Description = string.Format("Empty Employee ID value makes the toolbag public");
                e.Severity = RuleSeverity.Warning;
                success = false;
            }
            return success;
        }
		/// <summary>
		/// Builds a filter on the given field that matches the tool bags in the list.
		/// </summary>
        public static SQLFilterBuilder GetListFilter(IList toolbagList, string strFieldName)
        {
            // Values are formatted as they are, with no quoting, so the list is expected to hold
            // numbers. For example, [7] gives "=7" and [3,5,9] gives " IN (3,5,9)". An empty list
            // takes the else branch and yields " IN ()".
            SQLFilterBuilder filter = new SQLFilterBuilder(strFieldName);
            if (toolbagList.Count == 1)
                filter.AppendFormat("={0}", toolbagList[0]);
            else
            {
                filter.Append(" IN (");
                for (int i = 0; i < toolbagList.Count; i++)
                {
                    filter.AppendFormat("{0},", toolbagList[i]);
                }
                if (toolbagList.Count > 0)
                    filter.Remove(filter.Length - 1, 1);
                filter.Append(')');
            }
            return filter;
        }

        #endregion
        #region Suggestion
        public static ToolBag GetSuggestedToolbag(string EmployeeID)
        {
            // Picks, at most, the 10 items most often issued (ISSUE or ISSRT) to the employee over
            // the last 60 days. Only transactions within three hours either side of the current
            // hour count, and an item must appear at least 10 times. Placeholders: {0} is the
            // employee, {1} the cutoff date, {2} and {3} the hour bounds, and {4} the AND/OR
            // joining them.
            string sql = @" SELECT TOP 10 t.[Item], COUNT(*) AS [count]
                                            FROM [TRANS] AS t
                                            WHERE 
                                             t.[IssuedTo] = '{0}'  
                                              AND (t.[Transdate] > '{1}')
                                              AND ((t.[TypeDescription] = 'ISSUE') OR (t.[TypeDescription] = 'ISSRT')) 
                                              AND ((DATEPART(Hour, t.[Transdate]) >= {2}) {4} (DATEPART(Hour, t.[Transdate]) <= {3})) 
                                            GROUP BY t.[Item]
                                            HAVING COUNT(*)>=10
                                            order by [count] desc";
            // Doubles single quotes so the ID can sit inside the '{0}' string literal. For
            // example, O'Neil becomes O''Neil.
            string safeEmployeeID = EmployeeID == null ? null : EmployeeID.Replace("'", "''");
            // The window can wrap past midnight, and this is what chooses AND or OR in {4}. At
            // 14:00, fromHour=11 and toHour=17, so 11<=17 gives "hour>=11 AND hour<=17". At 22:00,
            // fromHour=19 and toHour=1, so 19>1 gives "hour>=19 OR hour<=1".
            int fromHour = DateTime.Now.AddHours(-3).Hour;
            int toHour = DateTime.Now.AddHours(3).Hour;
            // The cutoff is written in invariant culture as yyyy-MM-ddTHH:mm:ss, so the text sent
            // to SQL does not depend on the machine's locale.
            sql = string.Format(sql, safeEmployeeID, DateTime.Now.Subtract(TimeSpan.FromDays(60)).ToString("yyyy-MM-ddTHH:mm:ss", System.Globalization.CultureInfo.InvariantCulture), fromHour, toHour, fromHour <= toHour ? "AND" : "OR");
            var dt = SQLCommandDataTableParams.Execute(sql, "Base");
            // Stays null when no item meets the thresholds, so callers must handle a null result.
            ToolBag tool = null;
            if (dt.Rows.Count > 0)
            {
                // The bag is only built in memory here; nothing in this method saves it.
                tool = ToolBag.Create();
                tool.Name = ToolBag.SUGGESTEDTOOLBAG;
                tool.EmployeeID = EmployeeID;
                foreach (DataRow row in dt.Rows)
                {
                    var item = row[0] as string;
                    // row[0] as string gives null for DBNull, so rows with no item number are
                    // skipped rather than added as empty details.
                    if (!string.IsNullOrEmpty(item))
                    {
                        var detail = tool.ToolBagDetailList.AddNew();
                        detail.ItemNumber = item;
                    }
                }
            }
            return tool;
        }
        #endregion
        #region Factory Info
		#region Data Access

		/// <summary>Implements <see cref="PersistBase{T}.GetPrimaryKeyValue"/></summary>
		public override object GetPrimaryKeyValue() { return _toolBagNo; }
		/// <summary>Implements <see cref="PersistBase{T}.GetPrimaryKeyMember"/></summary>
		protected override string GetPrimaryKeyMember() {return "_toolBagNo";}
		#endregion

		#region ObjectHelper Members

		/// <summary>
		/// Keys are the private field names, the same ones returned by GetPrimaryKeyMember and
		/// passed to OnPropertyChanging. Any other name throws in both get and set.
		/// </summary>
		object IObjectHelper.this[string memberName] 
		{
			get 
			{
				switch (memberName) 
				{
					case("_toolBagNo"):
						return _toolBagNo;
           
					case("_employeeID"):
						return _employeeID;
           
					case("_siteID"):
						return _siteID;
           
					case("_name"):
						return _name;
           
					case("_user1"):
						return _user1;
           
					case("_user2"):
						return _user2;
           
					case("_user3"):
						return _user3;
           
					case("_user4"):
						return _user4;
           
					case("_user5"):
						return _user5;
           
					case("_user6"):
						return _user6;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
			set 
			{
				// While loading, a null value is ignored and the field keeps its default. A
				// database null therefore never reaches the casts below, including the (int)
				// unboxing for _toolBagNo.
				if (value == null && IsLoading)
					return;

				switch (memberName) 
				{
					case("_toolBagNo"):
						_toolBagNo=(int)value;
						break;
           
					case("_employeeID"):
						_employeeID=(string)value;
						break;
           
					case("_siteID"):
						_siteID=(string)value;
						break;
           
					case("_name"):
						_name=(string)value;
						break;
           
					case("_user1"):
						_user1=(string)value;
						break;
           
					case("_user2"):
						_user2=(string)value;
						break;
           
					case("_user3"):
						_user3=(string)value;
						break;
           
					case("_user4"):
						_user4=(string)value;
						break;
           
					case("_user5"):
						_user5=(string)value;
						break;
           
					case("_user6"):
						_user6=(string)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Marked as the primary key and identity for data binding. The setter is internal, so code
		/// outside this assembly cannot assign the number.
		/// </summary>
		[ReadOnly(true)]
		[DataObjectField(true, true)]
		[DisplayColumn("No.", 10)]
		public int ToolBagNo 
		{
			get 
			{
				return _toolBagNo;
			}
			internal set 
			{
				if(_toolBagNo != value)
				{
					// The old value and field name are passed before the assignment, so the base
					// can record the field as dirty with its original value. PublicWarning's
					// IsDirtyField check relies on this for EmployeeID.
					OnPropertyChanging("ToolBagNo", _toolBagNo, "_toolBagNo");
					_toolBagNo = value;
					OnPropertyChanged("ToolBagNo");
				}
			}
		}

		/// <summary>
		/// The second DisplayColumn argument orders the columns: Name 1, Employee Id 2, Site Id 3,
		/// User 1–6 as 4–9, and No. 10 last.
		/// </summary>
		[DisplayColumn("Employee Id", 2)]
		public string EmployeeID 
		{
			get 
			{
				return _employeeID;
			}
			set 
			{
				if(_employeeID != value)
				{
					OnPropertyChanging("EmployeeID", _employeeID, "_employeeID");
					_employeeID = value;
					OnPropertyChanged("EmployeeID");
				}
			}
		}

		[DisplayColumn("Site Id", 3)]
		public string SiteID 
		{
			get 
			{
				return _siteID;
			}
			set 
			{
				if(_siteID != value)
				{
					OnPropertyChanging("SiteID", _siteID, "_siteID");
					_siteID = value;
					OnPropertyChanged("SiteID");
				}
			}
		}

		[DisplayColumn("Name", 1)]
		public string Name 
		{
			get 
			{
				return _name;
			}
			set 
			{
				if(_name != value)
				{
					OnPropertyChanging("Name", _name, "_name");
					_name = value;
					OnPropertyChanged("Name");
				}
			}
		}

		[DisplayColumn("User 1", 4)]
		public string User1 
		{
			get 
			{
				return _user1;
			}
			set 
			{
				if(_user1 != value)
				{
					OnPropertyChanging("User1", _user1, "_user1");
					_user1 = value;
					OnPropertyChanged("User1");
				}
			}
		}

		[DisplayColumn("User 2", 5)]
		public string User2 
		{
			get 
			{
				return _user2;
			}
			set 
			{
				if(_user2 != value)
				{
					OnPropertyChanging("User2", _user2, "_user2");
					_user2 = value;
					OnPropertyChanged("User2");
				}
			}
		}

		[DisplayColumn("User 3", 6)]
		public string User3 
		{
			get 
			{
				return _user3;
			}
			set 
			{
				if(_user3 != value)
				{
					OnPropertyChanging("User3", _user3, "_user3");
					_user3 = value;
					OnPropertyChanged("User3");
				}
			}
		}

		[DisplayColumn("User 4", 7)]
		public string User4 
		{
			get 
			{
				return _user4;
			}
			set 
			{
				if(_user4 != value)
				{
					OnPropertyChanging("User4", _user4, "_user4");
					_user4 = value;
					OnPropertyChanged("User4");
				}
			}
		}

		[DisplayColumn("User 5", 8)]
		public string User5 
		{
			get 
			{
				return _user5;
			}
			set 
			{
				if(_user5 != value)
				{
					OnPropertyChanging("User5", _user5, "_user5");
					_user5 = value;
					OnPropertyChanged("User5");
				}
			}
		}

		[DisplayColumn("User 6", 9)]
		public string User6 
		{
			get 
			{
				return _user6;
			}
			set 
			{
				if(_user6 != value)
				{
					OnPropertyChanging("User6", _user6, "_user6");
					_user6 = value;
					OnPropertyChanged("User6");
				}
			}
		}

		#endregion

		#region Related Tables

        /// <summary>
        /// Registered once per type; the getter passes this property to GetRelatedChildList to
        /// obtain the child list.
        /// </summary>
        private static PropertyInfo<WORMapperBusinessListBase<ToolBagDetail>> ToolBagDetailListProperty =
			RegisterProperty<WORMapperBusinessListBase<ToolBagDetail>>(new PropertyInfo<WORMapperBusinessListBase<ToolBagDetail>>("ToolBagDetailList"));

		/// <summary>
		/// Contains all ToolBagDetail objects in the collection.
		/// </summary>
		[Browsable(false), ReadOnly(true)]
		public WORMapperBusinessListBase<ToolBagDetail> ToolBagDetailList
		{
			// Marked non-browsable and read-only, so grids bound to ToolBag do not show the child
			// collection as a column.
			get { return GetRelatedChildList<ToolBagDetail>(ToolBagDetailListProperty); }
		}
		
		#endregion

		#region IComparable interface
		/// <summary>
		/// Compares this tool bag with another by tool bag number.
		/// </summary>
		/// <param name="other">The tool bag to compare with.</param>
		/// <returns>
		/// 0 if the numbers are equal, 1 if this number is greater, otherwise -1.
		/// </returns>
		public int CompareTo(ToolBag other)
		{
			// Orders by bag number alone, ignoring name, employee and site. other must not be
			// null, since its field is read directly. For example, bag 4 against bag 9 returns -1.
			if (_toolBagNo == other._toolBagNo)
				return 0;
			else if (_toolBagNo > other._toolBagNo)
				return 1;
			else
				return -1;
		}
		#endregion

        #region Constructors
		/// <summary>
		/// Used when constructing a null instance.
		/// </summary>
		protected ToolBag()
        {

        }
		/// <summary>
		/// Used when constructing new instances via the static Create methods.
		/// </summary>
        public ToolBag(bool startTracking)
            : base(startTracking) { }
        #endregion
      
        #endregion

    }
}
