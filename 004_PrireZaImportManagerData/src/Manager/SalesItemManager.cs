/*
 * Root object that records which employee is acting and owns a lazily created SalesItemDataList of
 * sales items. The Employee and EmployeeID setters keep each other in step. Setting Employee
 * passes its Id to EmployeeID, which looks up an EMPLOYEE only when the id differs from the cached
 * employee's. GetEmployeeID supplies that id through IEmployeeIDContext. SingleItem treats the
 * list as if it held a single item.
 */
using System;
using System.Collections.Generic;
using Csla;
using Csla.Serialization;
using ValviVik.CribMaster.Data;
using Csla.WORMapper;
using ValviVik.CribMaster.Data.Util;

namespace PrireZa.ImportManager.Data.Manager
{
  	[Serializable]
    public class SalesItemManager : TransactionableObject<SalesItemManager>, IEmployeeIDContext
    {
        #region Methods

        public string GetEmployeeID()
        {
            return this.EmployeeID;
        }

        #endregion

        #region Employment

        private EMPLOYEE _employee = null;
        private string _employeeID = null;

        public string EmployeeName
        {
            get
            {
                return (_employee != null) ? _employee.Name : string.Empty;
            }
        }

        public EMPLOYEE Employee
        {
            get { return _employee; }
            set
            {
                // A changed Employee raises "Employee" first. The EmployeeID setter then raises
                // "EmployeeID" as well if the id also changed.
                if (value != _employee)
                {
                    _employee = value;
                    this.PropertyHasChanged("Employee");
                    this.EmployeeID = (_employee == null) ? string.Empty : _employee.Id;
                }
            }
        }

        /// <summary>
        /// Gets or sets the employee ID.
        /// </summary>
        /// <value>
        /// The employee ID.
        /// </value>
        public string EmployeeID
        {
            get { return _employeeID; }
            set
            {
                if (value != _employeeID)
                {
                    StringComparison oComparison;
                    // Employee ids compare case-sensitively on an Oracle provider and
                    // case-insensitively on any other provider.
                    if (DatabaseHelper.GetProvider(this.DatabaseKey).IsOracleProvider)
                        oComparison = StringComparison.CurrentCulture;
                    else
                        oComparison = StringComparison.CurrentCultureIgnoreCase;

                    // The lookup is skipped when the cached employee already has this id. For
                    // example, on a non-Oracle provider, "ab12" against a cached "AB12" keeps the
                    // cached employee and stores "AB12".
                    if (_employee == null || !string.Equals(value, _employee.Id, oComparison))
                        _employee = EMPLOYEE.Get(value);

                    // If no employee is held at this point, the raw value is kept as the id.
                    // Otherwise the stored id takes the employee record's own spelling.
                    if (ReferenceEquals(_employee, null))
                        _employeeID = value;
                    else
                        _employeeID = _employee.Id;

                    this.PropertyHasChanged("EmployeeID");
                }
            }
        }

        #endregion

		#region Item
		
		public SalesItemData SingleItem
		{
			get
			{
				// Returns the first item, or null when the list is empty.
				return( ItemList.Count>0 ? ItemList[0] : null );
			}
			set
			{
				// Setting this replaces the entire contents of the list with the one given item.
				ItemList.Clear();
				this.Add( value );
			}
		}

        private void Add( SalesItemData item )
		{
			ItemList.Add( item );
		}

		private SalesItemDataList _itemList = null;
		
		/// <summary>
		/// List child property for ItemList which is always a one-to-many between the root object and a child collection in SQL
		/// </summary>
		public SalesItemDataList ItemList
		{
			get
			{
				// The list is created on first access and given this manager as its Manager back
				// reference.
				if( _itemList==null )
				{
					_itemList = new SalesItemDataList();
                    _itemList.Manager = this;
				}

				return( _itemList );
			}
		}
		
		#endregion
    }
}
