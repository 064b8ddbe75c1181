/*
 * Holds one stored record made of a key pair, a template ID, a table type and eighteen string data
 * slots. The ORM reads and writes the backing fields by name through the explicit IObjectHelper
 * indexer. The property setters report each change with the same field name, and Update checks
 * that name with IsDirtyField. On save, Update calls IsEmpty, which reads the eighteen data fields
 * through that indexer. An empty record is never written: a new one is marked clean, and an
 * existing one is deleted and marked new. A non-empty record first stores its template as the
 * default, which DataPortal_Create then gives to every new record, and is then saved by the base
 * Update.
 */
using System;
using System.ComponentModel;

using Csla;
using Csla.WORMapper;
using Csla.Data;
using Csla.Validation;
using Wilson.ORMapper;

using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data
{
	[Serializable]
    [DataObject]
	public class ExtendUserData :
		PersistBase<ExtendUserData>,
		Wilson.ORMapper.IObjectHelper,
		IComparable<ExtendUserData>
	{
		#region Business Properties and Methods

		#region Properties

        /// <summary>
        /// The field names are the exact strings used by the indexer switch, the change
        /// notifications, IsEmpty and GetPrimaryKeyMember, so renaming a field means updating all
        /// of those strings too. _uDKey1 and _uDKey2 together are the pair that UniqueRecord
        /// checks.
        /// </summary>
        private string _uDKey1;
        private string _uDKey2;
        private int? _templateID;
        private int? _tableType;
        /// <summary>
        /// IsEmpty builds "_data" + i and Clear builds "Data" + i for i from 1 to 18, so the count
        /// of eighteen is fixed in these loops as well as in the fields.
        /// </summary>
        private string _data1;
        private string _data2;
        private string _data3;
        private string _data4;
        private string _data5;
        private string _data6;
        private string _data7;
        private string _data8;
        private string _data9;
        private string _data10;
        private string _data11;
        private string _data12;
        private string _data13;
        private string _data14;
        private string _data15;
        private string _data16;
        private string _data17;
        private string _data18;

        protected override void DataPortal_Create()
        {
            // The base create runs first, then the default template is assigned through the
            // property so the usual change notification fires. If the default is null, TemplateID
            // stays null.
            base.DataPortal_Create();
            TemplateID = Template.DefaultTemplateID;
        }

        [Browsable(false)]
        public Template TemplateObject
        {
            // The template is looked up by the current TemplateID through the registered
            // TemplateObjectProperty.
            get { return GetDependencyProperty<Template, int?>(TemplateObjectProperty, TemplateID); }
        }

        /// <summary>
        /// Only the eighteen data fields count. Keys, TemplateID and TableType are ignored, so a
        /// record with only a template set is still empty. A value made only of spaces is not
        /// empty, because it is only tested for null or zero length.
        /// </summary>
        internal bool IsEmpty()
        {
            var isEmpty = true;
            for (var i = 1; i <= 18; i++)
            {
                var property = "_data" + i;
                // The cast is needed because the indexer is an explicit interface implementation.
                // Example: Data1 to Data17 are null and Data18 is "x"; the loop runs to i = 18,
                // sets isEmpty to false and returns false.
                var val = ((Wilson.ORMapper.IObjectHelper)this)[property];
                if (val != null && !String.IsNullOrEmpty(val.ToString()))
                {
                    isEmpty = false;
                    break;
                }
            }
            return isEmpty;
        }

        public void Clear()
        {
            // Values go through the public properties by reflection, so each setter runs its
            // equality check and raises change notifications, unlike writes through the indexer.
            for (var i = 1; i <= 18; i++)
            {
                var field = "Data" + i;
                ReflectHelper.SetPropertyValue(this, field, null);
            }

            // Keys and TableType are kept, so a later Update finds the record empty and deletes
            // its row while the object keeps its identity.
            TemplateID = null;
        }

        public override void Update(TransactionContext transaction)
        {
            // Chooses among three outcomes: skip a new empty record, delete an existing empty one,
            // or save one that has data.
            if (IsEmpty())
            {
                // Nothing is stored yet, so marking it clean takes it out of the pending changes.
                if (IsNew)
                    MarkClean();
                else
                {
                    // The row is deleted first, then the object is marked new, so that if data is
                    // added later it is saved as a new record.
                    Delete(transaction);
                    MarkNew();
                }
            }
            else
            {
                // The default changes only for a new record or a changed template, and only when
                // TemplateID is not null. Example: saving a new record with TemplateID 5 sets the
                // default to 5, so the next DataPortal_Create starts at 5. This happens before
                // base.Update runs.
                if (IsNew || IsDirtyField("_templateID")) if (TemplateID != null) Template.DefaultTemplateID = TemplateID;
                // this will remove the extendUserData if it is emtpy or save it if it has data...
                base.Update(transaction);
            }
        }

		protected override void AddKeyValidationRules()
		{
            // The same rule is attached to both key properties, so a duplicate pair flags both
            // fields.
            ValidationRules.AddRule<ExtendUserData>(UniqueRecord, "UDKey1");
            ValidationRules.AddRule<ExtendUserData>(UniqueRecord, "UDKey2");

		}

        protected static bool UniqueRecord(ExtendUserData target, RuleArgs e)
        {

            // An unchanged existing record is skipped. Its own row would match the query and give
            // a count of 1, which would wrongly report a duplicate.
            if (target.IsNew || target.IsDirtyProperty("UDKey1") || target.IsDirtyProperty("UDKey2"))
            {
                // {0} and {1} are filled from args in that order by Count, so the two arrays must
                // stay aligned with the placeholders.
                var where = "UDKEY1={0} AND UDKEY2={1}";

                var args = new object[2];
                args[0] = target.UDKey1;
                args[1] = target.UDKey2;

                // Example: a row with keys "A" and "B" already exists and a new record uses "A"
                // and "B". The count is 1, the description is set and the rule fails.
                var count = Count(where, args);
                if (count > 0)
                {
                    e.Description = string.Format("Record of type {0} with {1} key/value '{2};{3}' already exists. Value must be unique.", "EXTENDUSERDATA", "UDKEY1;UDKEY2", target.UDKey1, target.UDKey2);
                    return (false);
                }
            }
            return (true);
        }

        [global::System.ComponentModel.DataObjectField(true, false)]
        public string UDKey1
        {
            get
            {
                return _uDKey1;
            }

            set
            {
                // Assigning an equal value does nothing, so it neither raises notifications nor
                // dirties the field. The third argument passed to OnPropertyChanging is the
                // backing field name, which matches the indexer keys.
                if (_uDKey1 != value)
                {
                    OnPropertyChanging("UDKey1", _uDKey1, "_uDKey1");
                    _uDKey1 = value;
                    OnPropertyChanged("UDKey1");
                }
            }
        }

		[global::System.ComponentModel.DataObjectField(true, false)]
		public string UDKey2
		{
			get
			{
				return _uDKey2;
			}

			set
			{
				// This setter follows the same pattern as UDKey1, so a changed UDKey2 also makes
				// UniqueRecord run its query again.
				if (_uDKey2 != value)
				{
                    OnPropertyChanging("UDKey2", _uDKey2, "_uDKey2");
					_uDKey2 = value;
                    OnPropertyChanged("UDKey2");
				}
			}
		}

		public int? TemplateID
		{
			get
			{
				return _templateID;
			}

			set
			{
				// With int?, null equals null but null differs from 0, so clearing a template ID
				// of 0 to null is recorded as a change.
				if (_templateID != value)
				{
                    OnPropertyChanging("TemplateID", _templateID, "_templateID");
					_templateID = value;
                    OnPropertyChanged("TemplateID");
				}
			}
		}

		public int? TableType
		{
			get
			{
				return _tableType;
			}

			set
			{
				// This setter follows the same guard-and-notify pattern, and TableType plays no
				// part in IsEmpty, validation or the key.
				if (_tableType != value)
				{
                    OnPropertyChanging("TableType", _tableType, "_tableType");
					_tableType = value;
                    OnPropertyChanged("TableType");
				}
			}
		}

		public string Data1
		{
			get
			{
				return _data1;
			}

			set
			{
				if (_data1 != value)
				{
                    OnPropertyChanging("Data1", _data1, "_data1");
					_data1 = value;
                    OnPropertyChanged("Data1");
				}
			}
		}

		public string Data2
		{
			get
			{
				return _data2;
			}

			set
			{
				if (_data2 != value)
				{
                    OnPropertyChanging("Data2", _data2, "_data2");
					_data2 = value;
                    OnPropertyChanged("Data2");
				}
			}
		}

		public string Data3
		{
			get
			{
				return _data3;
			}

			set
			{
				if (_data3 != value)
				{
                    OnPropertyChanging("Data3", _data3, "_data3");
					_data3 = value;
                    OnPropertyChanged("Data3");
				}
			}
		}

		public string Data4
		{
			get
			{
				return _data4;
			}

			set
			{
				if (_data4 != value)
				{
                    OnPropertyChanging("Data4", _data4, "_data4");
					_data4 = value;
                    OnPropertyChanged("Data4");
				}
			}
		}

		public string Data5
		{
			get
			{
				return _data5;
			}

			set
			{
				if (_data5 != value)
				{
                    OnPropertyChanging("Data5", _data5, "_data5");
					_data5 = value;
                    OnPropertyChanged("Data5");
				}
			}
		}

		public string Data6
		{
			get
			{
				return _data6;
			}

			set
			{
				if (_data6 != value)
				{
                    OnPropertyChanging("Data6", _data6, "_data6");
					_data6 = value;
                    OnPropertyChanged("Data6");
				}
			}
		}

		public string Data7
		{
			get
			{
				return _data7;
			}

			set
			{
				if (_data7 != value)
				{
                    OnPropertyChanging("Data7", _data7, "_data7");
					_data7 = value;
                    OnPropertyChanged("Data7");
				}
			}
		}

		public string Data8
		{
			get
			{
				return _data8;
			}

			set
			{
				if (_data8 != value)
				{
                    OnPropertyChanging("Data8", _data8, "_data8");
					_data8 = value;
                    OnPropertyChanged("Data8");
				}
			}
		}

		public string Data9
		{
			get
			{
				return _data9;
			}

			set
			{
				if (_data9 != value)
				{
                    OnPropertyChanging("Data9", _data9, "_data9");
					_data9 = value;
                    OnPropertyChanged("Data9");
				}
			}
		}

		public string Data10
		{
			get
			{
				return _data10;
			}

			set
			{
				if (_data10 != value)
				{
                    OnPropertyChanging("Data10", _data10, "_data10");
					_data10 = value;
                    OnPropertyChanged("Data10");
				}
			}
		}

		public string Data11
		{
			get
			{
				return _data11;
			}

			set
			{
				if (_data11 != value)
				{
                    OnPropertyChanging("Data11", _data11, "_data11");
					_data11 = value;
                    OnPropertyChanged("Data11");
				}
			}
		}

		public string Data12
		{
			get
			{
				return _data12;
			}

			set
			{
				if (_data12 != value)
				{
                    OnPropertyChanging("Data12", _data12, "_data12");
					_data12 = value;
                    OnPropertyChanged("Data12");
				}
			}
		}

		public string Data13
		{
			get
			{
				return _data13;
			}

			set
			{
				if (_data13 != value)
				{
                    OnPropertyChanging("Data13", _data13, "_data13");
					_data13 = value;
                    OnPropertyChanged("Data13");
				}
			}
		}

		public string Data14
		{
			get
			{
				return _data14;
			}

			set
			{
				if (_data14 != value)
				{
                    OnPropertyChanging("Data14", _data14, "_data14");
					_data14 = value;
                    OnPropertyChanged("Data14");
				}
			}
		}

		public string Data15
		{
			get
			{
				return _data15;
			}

			set
			{
				if (_data15 != value)
				{
                    OnPropertyChanging("Data15", _data15, "_data15");
					_data15 = value;
                    OnPropertyChanged("Data15");
				}
			}
		}

		public string Data16
		{
			get
			{
				return _data16;
			}

			set
			{
				if (_data16 != value)
				{
                    OnPropertyChanging("Data16", _data16, "_data16");
					_data16 = value;
                    OnPropertyChanged("Data16");
				}
			}
		}

		public string Data17
		{
			get
			{
				return _data17;
			}

			set
			{
				if (_data17 != value)
				{
                    OnPropertyChanging("Data17", _data17, "_data17");
					_data17 = value;
                    OnPropertyChanged("Data17");
				}
			}
		}

		public string Data18
		{
			get
			{
				return _data18;
			}

			set
			{
				if (_data18 != value)
				{
                    OnPropertyChanging("Data18", _data18, "_data18");
					_data18 = value;
                    OnPropertyChanged("Data18");
				}
			}
		}

		#endregion

        #region Constructor

        /// <summary>
        /// The constructor is protected, so code outside the class hierarchy cannot create
        /// instances with new.
        /// </summary>
        protected ExtendUserData()
        {
        }

        #endregion // Constructor

		#region Object Dependent Interface Operations

        public override object GetPrimaryKeyValue()
        {
            // Only _uDKey1 is reported as the key value, even though uniqueness is enforced on the
            // pair.
            return (_uDKey1);
        }

        protected override string GetPrimaryKeyMember()
        {
            // The returned string must match the "_uDKey1" case in the indexer, because it names
            // the same member.
            return "_uDKey1";
        }

		#endregion

		#endregion // Business Properties and Methods

		#region Data Access Portal

        /// <summary>
        /// Every member name the mapping uses needs a case in both the getter and the setter. An
        /// unlisted name throws in either one.
        /// </summary>
        object Wilson.ORMapper.IObjectHelper.this[string memberName]
        {
            get {
                switch (memberName) {
                    case "_uDKey1":
                        return (this._uDKey1);
                    case "_uDKey2":
                        return (this._uDKey2);
                    case "_templateID":
                        return (this._templateID);
                    case "_tableType":
                        return (this._tableType);
                    case "_data1":
                        return (this._data1);
                    case "_data2":
                        return (this._data2);
                    case "_data3":
                        return (this._data3);
                    case "_data4":
                        return (this._data4);
                    case "_data5":
                        return (this._data5);
                    case "_data6":
                        return (this._data6);
                    case "_data7":
                        return (this._data7);
                    case "_data8":
                        return (this._data8);
                    case "_data9":
                        return (this._data9);
                    case "_data10":
                        return (this._data10);
                    case "_data11":
                        return (this._data11);
                    case "_data12":
                        return (this._data12);
                    case "_data13":
                        return (this._data13);
                    case "_data14":
                        return (this._data14);
                    case "_data15":
                        return (this._data15);
                    case "_data16":
                        return (this._data16);
                    case "_data17":
                        return (this._data17);
                    case "_data18":
                        return (this._data18);
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                    }
                }
            set {
                // While loading, null column values are skipped, so the field keeps its current
                // value instead of being overwritten.
                if (value == null && this.IsLoading)
                    return;
                // Writes here go straight to the fields, with no equality check and no change
                // notification.
                switch (memberName) {
                    case "_uDKey1":
                        this._uDKey1 = (string)value;
                        break;
                    case "_uDKey2":
                        this._uDKey2 = (string)value;
                        break;
                    case "_templateID":
                        // The cast needs a boxed int or null. A value of any other numeric type
                        // would throw InvalidCastException.
                        this._templateID = (int?)value;
                        break;
                    case "_tableType":
                        this._tableType = (int?)value;
                        break;
                    case "_data1":
                        this._data1 = (string)value;
                        break;
                    case "_data2":
                        this._data2 = (string)value;
                        break;
                    case "_data3":
                        this._data3 = (string)value;
                        break;
                    case "_data4":
                        this._data4 = (string)value;
                        break;
                    case "_data5":
                        this._data5 = (string)value;
                        break;
                    case "_data6":
                        this._data6 = (string)value;
                        break;
                    case "_data7":
                        this._data7 = (string)value;
                        break;
                    case "_data8":
                        this._data8 = (string)value;
                        break;
                    case "_data9":
                        this._data9 = (string)value;
                        break;
                    case "_data10":
                        this._data10 = (string)value;
                        break;
                    case "_data11":
                        this._data11 = (string)value;
                        break;
                    case "_data12":
                        this._data12 = (string)value;
                        break;
                    case "_data13":
                        this._data13 = (string)value;
                        break;
                    case "_data14":
                        this._data14 = (string)value;
                        break;
                    case "_data15":
                        this._data15 = (string)value;
                        break;
                    case "_data16":
                        this._data16 = (string)value;
                        break;
                    case "_data17":
                        this._data17 = (string)value;
                        break;
                    case "_data18":
                        this._data18 = (string)value;
                        break;
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                    }
                }
            }

        public int CompareTo(ExtendUserData other)
		{
            // Orders records by UDKey1 alone with String.Compare, where null sorts before any
            // string. Records that share UDKey1 but differ in UDKey2 compare as equal, and a null
            // other throws.
            return (String.Compare(_uDKey1, other._uDKey1));
		}

		#region Nested Classes

        /// <summary>
        /// The dependency property is registered once for the type when static fields are
        /// initialized. TemplateObject reads the template through this property.
        /// </summary>
        private static DependencyPropertyInfo<Template, int?> TemplateObjectProperty =
            (DependencyPropertyInfo<Template, int?>)RegisterProperty(new DependencyPropertyInfo<Template, int?>("TemplateObject"));

        #endregion // Nested Classes

		#endregion
    }

}
