/*
 * Defines the two mapped business types the tests use on WORMapperBusinessBase: Vendor with a
 * string key, and Item with an int key generated on insert. Each keeps its column values in
 * private fields and exposes them to the mapper by field name through IObjectHelper. Property
 * setters call OnPropertyChanging with the old value and that same field name, then
 * OnPropertyChanged. Vendor adds a referential-integrity rule from Item's VendorNo, plus audit
 * stamping. Item reads its vendor as a dependency property keyed by VendorNo.
 */
using System;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Wilson.ORMapper;

namespace ValviVik.Tests.CslaWORMapper
{
    /// <summary>
    /// A vendor (table VENDOR, string key). Items refer to it by VendorNo, and a vendor with items
    /// may not be deleted. Saving with audit rules stamps who saved it.
    /// </summary>
    [Serializable]
    public class Vendor : WORMapperBusinessBase<Vendor>, IObjectHelper, IAuditableTable
    {
        private string _vendorNo;
        private string _vendorName;
        private string _phone;
        private string _updatedBy;

        /// <summary>
        /// Sets the base class's static _databaseKey, so this type maps to the tests' database key.
        /// </summary>
        static void SetDatabaseKey()
        {
            _databaseKey = WORMapperDatabase.Key;
        }

        static void AddClassReferentialIntegrityRules()
        {
            // Registers that Item.VendorNo refers to this type with DRT_REQUIRED. The rule tests
            // expect deleting a vendor that still has items to fail.
            AddRefIntRule(typeof(Item), "VendorNo", IntegrityRule.DRT_REQUIRED);
        }

        protected override void AddReferentialIntegrityRules()
        {
            AddClassReferentialIntegrityRules();
        }

        public string VendorNo
        {
            get { return _vendorNo; }
            // The last argument is the backing field's name, the same name the IObjectHelper
            // indexer and GetPrimaryKeyMember use.
            set { Set("VendorNo", ref _vendorNo, value, "_vendorNo"); }
        }

        public string VendorName
        {
            get { return _vendorName; }
            set { Set("VendorName", ref _vendorName, value, "_vendorName"); }
        }

        public string Phone
        {
            get { return _phone; }
            set { Set("Phone", ref _phone, value, "_phone"); }
        }

        public string UpdatedBy
        {
            // No setter. The field is assigned only through the IObjectHelper indexer,
            // SaveAuditData and CopyAuditFields.
            get { return _updatedBy; }
        }

        private void Set(string property, ref string field, string value, string member)
        {
            // Assigning the current value raises no notifications.
            if (field != value)
            {
                // Changing is raised with the old value and field name before the assignment, and
                // Changed after it.
                OnPropertyChanging(property, field, member);
                field = value;
                OnPropertyChanged(property);
            }
        }

        /// <summary>
        /// Returns the current key. The tests show a changed key is saved as a rename, with the
        /// fetched key still available from GetOriginalPrimaryKeyValue.
        /// </summary>
        public override object GetPrimaryKeyValue()
        {
            return _vendorNo;
        }

        protected override string GetPrimaryKeyMember()
        {
            return "_vendorNo";
        }

        /// <summary>
        /// Gives the mapper field access by name. An unknown name throws ArgumentException, so a
        /// field missing from this switch fails on both read and write.
        /// </summary>
        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_vendorNo": return _vendorNo;
                    case "_vendorName": return _vendorName;
                    case "_phone": return _phone;
                    case "_updatedBy": return _updatedBy;
                    default: throw new ArgumentException(memberName);
                }
            }
            set
            {
                switch (memberName)
                {
                    case "_vendorNo": _vendorNo = (string)value; break;
                    case "_vendorName": _vendorName = (string)value; break;
                    case "_phone": _phone = (string)value; break;
                    case "_updatedBy": _updatedBy = (string)value; break;
                    default: throw new ArgumentException(memberName);
                }
            }
        }

        public void SaveAuditData(TransactionContext transaction, AuditTableRules rules)
        {
            SaveAuditData(transaction, rules, "tester");
        }

        public void SaveAuditData(TransactionContext transaction, AuditTableRules rules, string auditUID)
        {
            // Stamps only when some rule asks for auditing. With MaxAuditLevel None, the field
            // keeps its value.
            if (rules.MaxAuditLevel != DataAuditType.None)
                _updatedBy = auditUID;
        }

        /// <summary>
        /// The destination has to be a Vendor, as the cast requires.
        /// </summary>
        public void CopyAuditFields(IAuditableTable destination)
        {
            ((Vendor)destination)._updatedBy = _updatedBy;
        }
    }

    /// <summary>An item (table ITEM, generated key) that may name its vendor.</summary>
    [Serializable]
    public class Item : WORMapperBusinessBase<Item>, IObjectHelper
    {
        private int _itemNo;
        private string _description;
        private string _vendorNo;
        private int _quantity;

        static void SetDatabaseKey()
        {
            _databaseKey = WORMapperDatabase.Key;
        }

        /// <summary>
        /// Registered once for the class; it ties VendorObject to a Vendor looked up by a string
        /// key.
        /// </summary>
        private static DependencyPropertyInfo<Vendor, string> VendorObjectProperty =
            (DependencyPropertyInfo<Vendor, string>)RegisterProperty(new DependencyPropertyInfo<Vendor, string>("VendorObject"));

        public int ItemNo
        {
            // No setter. The mapper writes the field through the indexer, and the tests show the
            // generated key read back on insert.
            get { return _itemNo; }
        }

        /// <summary>The vendor named by VendorNo, read when the key changes.</summary>
        public Vendor VendorObject
        {
            // Passes the current _vendorNo as the key. The tests expect the same vendor back while
            // the key is unchanged, and null for a null key.
            get { return GetDependencyProperty(VendorObjectProperty, _vendorNo); }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    OnPropertyChanging("Description", _description, "_description");
                    _description = value;
                    OnPropertyChanged("Description");
                }
            }
        }

        public string VendorNo
        {
            get { return _vendorNo; }
            set
            {
                if (_vendorNo != value)
                {
                    OnPropertyChanging("VendorNo", _vendorNo, "_vendorNo");
                    _vendorNo = value;
                    OnPropertyChanged("VendorNo");
                }
            }
        }

        public int Quantity
        {
            get { return _quantity; }
            set
            {
                if (_quantity != value)
                {
                    OnPropertyChanging("Quantity", _quantity, "_quantity");
                    _quantity = value;
                    OnPropertyChanged("Quantity");
                }
            }
        }

        public override object GetPrimaryKeyValue()
        {
            return _itemNo;
        }

        protected override string GetPrimaryKeyMember()
        {
            return "_itemNo";
        }

        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_itemNo": return _itemNo;
                    case "_description": return _description;
                    case "_vendorNo": return _vendorNo;
                    case "_quantity": return _quantity;
                    default: throw new ArgumentException(memberName);
                }
            }
            set
            {
                switch (memberName)
                {
                    // Convert.ToInt32 accepts any numeric type the database returns, such as a
                    // long or decimal, where unboxing with a plain cast would throw.
                    case "_itemNo": _itemNo = Convert.ToInt32(value); break;
                    case "_description": _description = (string)value; break;
                    case "_vendorNo": _vendorNo = (string)value; break;
                    case "_quantity": _quantity = Convert.ToInt32(value); break;
                    default: throw new ArgumentException(memberName);
                }
            }
        }
    }
}
