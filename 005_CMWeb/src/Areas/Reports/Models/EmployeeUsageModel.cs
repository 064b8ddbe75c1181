/*
 * Read-only report rows for employee usage at three levels: a total per id and name, a value per
 * employee per month, and a detail line per item with cost, quantity, crib and six user fields.
 * Each type takes all its data in its constructor and exposes it through getters only, so a row
 * cannot change after it is built.
 */
namespace CMWeb.Areas.Reports.Models
{
    /// <summary>
    /// One total per id, with its name and decimal value fixed at construction.
    /// </summary>
    public class EmployeeUsageModel
    {
        string _id;
        string _name;
        decimal _value;
        
        public string ID
        {
            get { return _id; }
        }

        public string Name
        {
            get { return _name; }
        }

        public decimal Value
        {
            get { return _value; }
        }

        public EmployeeUsageModel(string id, string name, decimal value)
        {
            _id = id;
            _name = name;
            _value = value;
        }
    }

    /// <summary>
    /// One value for an employee in a month. The month is kept as the string passed in, not as a
    /// date.
    /// </summary>
    public class EmployeeUsageSummaryModel
    {
        string _employeeID;
        string _month;
        decimal _value;

        public string EmployeeID
        {
            get { return _employeeID; }
        }

        public string Month
        {
            get { return _month; }
        }

        public decimal Value
        {
            get { return _value; }
        }

        /// <summary>
        /// The capitalized EmployeeID parameter shadows the property of the same name, so the first
        /// assignment reads the argument, not the property.
        /// </summary>
        public EmployeeUsageSummaryModel(string EmployeeID, string month, decimal value)
        {
            _employeeID = EmployeeID;
            _value = value;
            _month = month;
        }
    }

    /// <summary>
    /// One usage line for an employee, item and crib, carrying the item class, item description and
    /// six user fields alongside cost and quantity.
    /// </summary>
    public class EmployeeUsageDetailModel
    {
        string _employeeName;
        string _itemClass;
        string _item;
        decimal _cost;
        string _employeeID;
        int _quantity;
        int _crib;
        string _itemDesc;
        string _user1;
        string _user2;
        string _user3;
        string _user4;
        string _user5;
        string _user6;

        public string EmployeeID
        {
            get { return _employeeID; }
        }

        public string EmployeeName
        {
            get { return _employeeName; }
        }

        public string ItemClass
        {
            get { return _itemClass; }
        }

        public string Item
        {
            get { return _item; }
        }

        public decimal Cost
        {
            get { return _cost; }
        }

        public int Quantity
        {
            get { return _quantity; }
        }

        public int Crib
        {
            get { return _crib; }
        }

        public string ItemDesc
        {
            get { return _itemDesc; }
        }

        public string User1
        {
            get { return _user1; }
        }

        public string User2
        {
            get { return _user2; }
        }

        public string User3
        {
            get { return _user3; }
        }

        public string User4
        {
            get { return _user4; }
        }

        public string User5
        {
            get { return _user5; }
        }

        public string User6
        {
            get { return _user6; }
        }

        /// <summary>
        /// The value argument becomes Cost, and every other argument maps to the property with the
        /// matching name. No argument is checked, so nulls pass through unchanged.
        /// </summary>
        public EmployeeUsageDetailModel(string employeeID, string employeeName, string itemClass, string item, decimal value, int quantity, int crib,
            string itemDesc, 
            string user1,
            string user2,
            string user3,
            string user4,
            string user5,
            string user6)
        {
            _employeeID = employeeID;
            _employeeName = employeeName;
            _itemClass = itemClass;
            _item = item;
            _cost = value;
            _quantity = quantity;
            _crib = crib;
            _itemDesc = itemDesc;
            _user1 = user1;
            _user2 = user2;
            _user3 = user3;
            _user4 = user4;
            _user5 = user5;
            _user6 = user6;
        }
    }
}
