/*
 * Holds one pick list line as a persisted business object: the requesting employee, the crib
 * employee, the bin and item, an optional kit item and serial, a quantity, six user-defined value
 * and description pairs, and the batch it belongs to. New objects start with a quantity of 0. The
 * batch number is also exposed through the batch interface, so shared batch code can read and set
 * it without knowing this type. Each mapped column has a property whose setter raises change
 * notifications only on a real change. The mapper reads and writes the backing fields by name
 * through the string indexer, and list sorting goes by the identity key.
 */
using System;
using System.ComponentModel;


using ValviVik.CribMaster.Data.Util;

using Csla;
using Csla.Serialization;
using Csla.WORMapper;
using Csla.WORMapper.Util;

using Wilson.ORMapper;

namespace ValviVik.CribMaster.Data
{
		/// <summary>
		/// </summary>
		[Serializable]
		[DataObject(true)]
		public class PickList : PersistBase<PickList>, IBatchId, IObjectHelper, IComparable<PickList>
		{		
            #region Fields
            /// <summary>
            /// Backing fields, one per column; each field name is also the key string used in the
            /// indexer and in the change notifications, so renaming one means changing every place
            /// that spells it.
            /// </summary>
            private int _id;
            private string _cribEmplNumber;
            private string _cribEmplName;
            private string _employeeNumber;
            private string _employeeName;
            /// <summary>
            /// User1 to User6 each pair a value with a description; declaration order does not
            /// matter, because the mapper looks fields up by name.
            /// </summary>
            private string _user1;
            private string _user1Desc;
            private string _user4;
            private string _user4Desc;
            private string _user5;
            private string _user3;
            private string _user3Desc;
            private string _cribBin;
            private string _itemNumber;
            private string _itemName;
            private int? _quantity;
            private string _user2;
            private string _user2Desc;
            private string _user5Desc;
            private string _user6;
            private string _user6Desc;
            private string _kitItemNumber;
            /// <summary>
            /// Nullable so a line can exist without a batch; BatchId reads and writes this same
            /// field.
            /// </summary>
            private int? _pickListBatchID;
            private string _serialID;
            #endregion

            #region "Factory Methods"
			protected override void DataPortal_Create()
			{
				base.DataPortal_Create();
				// Set after base creation so a new line reports 0 rather than null; it passes
				// through the setter and so raises change notifications.
				Quantity = 0;
			}
			#endregion
			#region Optional Add/Attach instance Methods

            #region IBatchId
            /// <summary>
            /// Forwards to PickListBatchID in both directions, so setting BatchId raises the
            /// PickListBatchID notifications and stores nothing of its own.
            /// </summary>
            public Int32? BatchId { get { return this.PickListBatchID; } set { this.PickListBatchID = value; } }
            #endregion
            #endregion

            #region Properties

            /// <summary>
            /// Gets or sets the ID.
            /// </summary>
            /// <value>The ID.</value>
            /// <remarks>
			///    Column 'ID' is the Primary Key
            ///
			/// 	This column is an Identity or AutoNumber column on the DBMS.
			/// 	The application does not provide the value for the ID property, therefore 
			///		the value is handled as if the column is ReadOnly.
            /// </remarks>
            [ReadOnly(true)]
            [DataObjectField(true, true)]
			public int Id
			{
				get { return _id; }
                internal set
				{
					// The setter is internal and the column is filled by the database, so code
					// outside the assembly can only read it; assigning the current value raises
					// nothing.
					if( _id != value )
					{
						OnPropertyChanging("Id", _id, "_id");
						_id = value;
						OnPropertyChanged("Id");
					}
				}
			}


			/// <summary>
			/// Maximum length = 20
			/// </summary>
			public string CribEmplNumber
			{
				get { return _cribEmplNumber; }
				set
				{
					// Same pattern as every setter below: compare, raise changing with the old
					// value and backing field name, assign, then raise changed.
					if( _cribEmplNumber != value)
					{
						OnPropertyChanging("CribEmplNumber", _cribEmplNumber, "_cribEmplNumber");
						_cribEmplNumber = value;
						OnPropertyChanged("CribEmplNumber");
					}
				}
			}


			/// <summary>
			/// Maximum length = 25
			/// </summary>
			public string CribEmplName
			{
				get { return _cribEmplName; }
				set
				{
					if( _cribEmplName != value)
					{
						OnPropertyChanging("CribEmplName", _cribEmplName, "_cribEmplName");
						_cribEmplName = value;
						OnPropertyChanged("CribEmplName");
					}
				}
			}


			/// <summary>
			/// Maximum length = 50
			/// </summary>
			public string EmployeeNumber
			{
				get { return _employeeNumber; }
				set
				{
					if( _employeeNumber != value)
					{
						OnPropertyChanging("EmployeeNumber", _employeeNumber, "_employeeNumber");
						_employeeNumber = value;
						OnPropertyChanged("EmployeeNumber");
					}
				}
			}


			/// <summary>
			/// Maximum length = 255
			/// </summary>
			public string EmployeeName
			{
				get { return _employeeName; }
				set
				{
					if( _employeeName != value)
					{
						OnPropertyChanging("EmployeeName", _employeeName, "_employeeName");
						_employeeName = value;
						OnPropertyChanged("EmployeeName");
					}
				}
			}


			/// <summary>
			/// Maximum length = 256
			/// </summary>
			public string User1
			{
				get { return _user1; }
				set
				{
					// The User fields are plain strings; no check here ties a value to its
					// description field.
					if( _user1 != value)
					{
						OnPropertyChanging("User1", _user1, "_user1");
						_user1 = value;
						OnPropertyChanged("User1");
					}
				}
			}


			/// <summary>
			/// Maximum length = 50
			/// </summary>
			public string User1Desc
			{
				get { return _user1Desc; }
				set
				{
					if( _user1Desc != value)
					{
						OnPropertyChanging("User1Desc", _user1Desc, "_user1Desc");
						_user1Desc = value;
						OnPropertyChanged("User1Desc");
					}
				}
			}


			/// <summary>
			/// Maximum length = 256
			/// </summary>
			public string User4
			{
				get { return _user4; }
				set
				{
					if( _user4 != value)
					{
						OnPropertyChanging("User4", _user4, "_user4");
						_user4 = value;
						OnPropertyChanged("User4");
					}
				}
			}


			/// <summary>
			/// Maximum length = 50
			/// </summary>
			public string User4Desc
			{
				get { return _user4Desc; }
				set
				{
					if( _user4Desc != value)
					{
						OnPropertyChanging("User4Desc", _user4Desc, "_user4Desc");
						_user4Desc = value;
						OnPropertyChanged("User4Desc");
					}
				}
			}


			/// <summary>
			/// Maximum length = 256
			/// </summary>
			public string User5
			{
				get { return _user5; }
				set
				{
					if( _user5 != value)
					{
						OnPropertyChanging("User5", _user5, "_user5");
						_user5 = value;
						OnPropertyChanged("User5");
					}
				}
			}


			/// <summary>
			/// Maximum length = 256
			/// </summary>
			public string User3
			{
				get { return _user3; }
				set
				{
					if( _user3 != value)
					{
						OnPropertyChanging("User3", _user3, "_user3");
						_user3 = value;
						OnPropertyChanged("User3");
					}
				}
			}


			/// <summary>
			/// Maximum length = 50
			/// </summary>
			public string User3Desc
			{
				get { return _user3Desc; }
				set
				{
					if( _user3Desc != value)
					{
						OnPropertyChanging("User3Desc", _user3Desc, "_user3Desc");
						_user3Desc = value;
						OnPropertyChanged("User3Desc");
					}
				}
			}


			/// <summary>
			/// Maximum length = 25
			/// </summary>
			public string CribBin
			{
				get { return _cribBin; }
				set
				{
					if( _cribBin != value)
					{
						OnPropertyChanging("CribBin", _cribBin, "_cribBin");
						_cribBin = value;
						OnPropertyChanged("CribBin");
					}
				}
			}


			/// <summary>
			/// Maximum length = 30
			/// </summary>
			public string ItemNumber
			{
				get { return _itemNumber; }
				set
				{
					if( _itemNumber != value)
					{
						OnPropertyChanging("ItemNumber", _itemNumber, "_itemNumber");
						_itemNumber = value;
						OnPropertyChanged("ItemNumber");
					}
				}
			}


			/// <summary>
			/// Maximum length = 40
			/// </summary>
			public string ItemName
			{
				get { return _itemName; }
				set
				{
					if( _itemName != value)
					{
						OnPropertyChanging("ItemName", _itemName, "_itemName");
						_itemName = value;
						OnPropertyChanged("ItemName");
					}
				}
			}


			public int? Quantity
			{
				get { return _quantity; }
				set
				{
					// Null and 0 are different values for int?, so moving between them raises
					// notifications like any other change.
					if( _quantity != value)
					{
						OnPropertyChanging("Quantity", _quantity, "_quantity");
						_quantity = value;
						OnPropertyChanged("Quantity");
					}
				}
			}


			/// <summary>
			/// Maximum length = 256
			/// </summary>
			public string User2
			{
				get { return _user2; }
				set
				{
					if( _user2 != value)
					{
						OnPropertyChanging("User2", _user2, "_user2");
						_user2 = value;
						OnPropertyChanged("User2");
					}
				}
			}


			/// <summary>
			/// Maximum length = 50
			/// </summary>
			public string User2Desc
			{
				get { return _user2Desc; }
				set
				{
					if( _user2Desc != value)
					{
						OnPropertyChanging("User2Desc", _user2Desc, "_user2Desc");
						_user2Desc = value;
						OnPropertyChanged("User2Desc");
					}
				}
			}


			/// <summary>
			/// Maximum length = 50
			/// </summary>
			public string User5Desc
			{
				get { return _user5Desc; }
				set
				{
					if( _user5Desc != value)
					{
						OnPropertyChanging("User5Desc", _user5Desc, "_user5Desc");
						_user5Desc = value;
						OnPropertyChanged("User5Desc");
					}
				}
			}


			/// <summary>
			/// Maximum length = 256
			/// </summary>
			public string User6
			{
				get { return _user6; }
				set
				{
					if( _user6 != value)
					{
						OnPropertyChanging("User6", _user6, "_user6");
						_user6 = value;
						OnPropertyChanged("User6");
					}
				}
			}


			/// <summary>
			/// Maximum length = 50
			/// </summary>
			public string User6Desc
			{
				get { return _user6Desc; }
				set
				{
					if( _user6Desc != value)
					{
						OnPropertyChanging("User6Desc", _user6Desc, "_user6Desc");
						_user6Desc = value;
						OnPropertyChanged("User6Desc");
					}
				}
			}


			/// <summary>
			/// Maximum length = 30
			/// </summary>
			public string KitItemNumber
			{
				get { return _kitItemNumber; }
				set
				{
					if( _kitItemNumber != value)
					{
						OnPropertyChanging("KitItemNumber", _kitItemNumber, "_kitItemNumber");
						_kitItemNumber = value;
						OnPropertyChanged("KitItemNumber");
					}
				}
			}


			public int? PickListBatchID
			{
				get { return _pickListBatchID; }
				set
				{
					// Assigning the same batch number again, directly or through BatchId, raises
					// no notifications.
					if( _pickListBatchID != value)
					{
						OnPropertyChanging("PickListBatchID", _pickListBatchID, "_pickListBatchID");
						_pickListBatchID = value;
						OnPropertyChanged("PickListBatchID");
					}
				}
			}


			/// <summary>
			/// Maximum length = 20
			/// </summary>
			public string SerialID
			{
				get { return _serialID; }
				set
				{
					if( _serialID != value)
					{
						OnPropertyChanging("SerialID", _serialID, "_serialID");
						_serialID = value;
						OnPropertyChanged("SerialID");
					}
				}
			}
            #endregion Properties

			#region Constructors
	
			/// <summary>
			/// Protected parameterless constructor for framework creation; code outside the class
			/// uses the startTracking overload, whose flag goes to the base class.
			/// </summary>
			protected PickList()
			{
			}

			public PickList(bool startTracking) : base (startTracking)
			{

			}	
			#endregion

            #region Primary Key
			public override object GetPrimaryKeyValue() 
			{
				// The field stays 0 until a value is loaded or assigned, so an unsaved line
				// reports 0 here.
				return _id;
			}
            protected override System.String GetPrimaryKeyMember()
            {
                // Must name the backing field exactly as the indexer cases spell it.
                return "_id";
            }
			#endregion

			#region IObjectHelper Members
			object IObjectHelper.this[string memberName] 
			{
				get 
				{
					// Each case returns the field itself, boxed; nullable fields that hold no
					// value come back as null.
					switch ( memberName )
					{

						case "_id":
							return _id;
						case "_cribEmplNumber":
							return _cribEmplNumber;
						case "_cribEmplName":
							return _cribEmplName;
						case "_employeeNumber":
							return _employeeNumber;
						case "_employeeName":
							return _employeeName;
						case "_user1":
							return _user1;
						case "_user1Desc":
							return _user1Desc;
						case "_user4":
							return _user4;
						case "_user4Desc":
							return _user4Desc;
						case "_user5":
							return _user5;
						case "_user3":
							return _user3;
						case "_user3Desc":
							return _user3Desc;
						case "_cribBin":
							return _cribBin;
						case "_itemNumber":
							return _itemNumber;
						case "_itemName":
							return _itemName;
						case "_quantity":
							return _quantity;
						case "_user2":
							return _user2;
						case "_user2Desc":
							return _user2Desc;
						case "_user5Desc":
							return _user5Desc;
						case "_user6":
							return _user6;
						case "_user6Desc":
							return _user6Desc;
						case "_kitItemNumber":
							return _kitItemNumber;
						case "_pickListBatchID":
							return _pickListBatchID;
						case "_serialID":
							return _serialID;
						default:
							// An unknown name throws, so a mapped column without a matching case
							// fails at its first read.
							throw new Exception( string.Format( "Mapping: IObjectHelper Get is missing member case {0}", memberName ) );
					}
				}
				set 
				{
					// Nulls seen during loading are dropped and the field keeps its prior value.
					// Outside loading, a null clears string and nullable fields, while a null for
					// _id throws on the unboxing cast.
					if(value == null && IsLoading)
						return;
					switch ( memberName )
					{

						case "_id":
							// Each cast needs the exact boxed type: an int for _id, _quantity and
							// _pickListBatchID, a string for every text field.
							_id = (int) value;
							break;
						case "_cribEmplNumber":
							_cribEmplNumber = (string) value;
							break;
						case "_cribEmplName":
							_cribEmplName = (string) value;
							break;
						case "_employeeNumber":
							_employeeNumber = (string) value;
							break;
						case "_employeeName":
							_employeeName = (string) value;
							break;
						case "_user1":
							_user1 = (string) value;
							break;
						case "_user1Desc":
							_user1Desc = (string) value;
							break;
						case "_user4":
							_user4 = (string) value;
							break;
						case "_user4Desc":
							_user4Desc = (string) value;
							break;
						case "_user5":
							_user5 = (string) value;
							break;
						case "_user3":
							_user3 = (string) value;
							break;
						case "_user3Desc":
							_user3Desc = (string) value;
							break;
						case "_cribBin":
							_cribBin = (string) value;
							break;
						case "_itemNumber":
							_itemNumber = (string) value;
							break;
						case "_itemName":
							_itemName = (string) value;
							break;
						case "_quantity":
							_quantity = (int?) value;
							break;
						case "_user2":
							_user2 = (string) value;
							break;
						case "_user2Desc":
							_user2Desc = (string) value;
							break;
						case "_user5Desc":
							_user5Desc = (string) value;
							break;
						case "_user6":
							_user6 = (string) value;
							break;
						case "_user6Desc":
							_user6Desc = (string) value;
							break;
						case "_kitItemNumber":
							_kitItemNumber = (string) value;
							break;
						case "_pickListBatchID":
							_pickListBatchID = (int?) value;
							break;
						case "_serialID":
							_serialID = (string) value;
							break;
						default:
							// The setter uses the same unknown-name exception, so the get and set
							// case lists must cover the same names.
							throw new Exception( string.Format( "Mapping: IObjectHelper Set is missing member case {0}", memberName ) );
					}
				}
			}

			#endregion

			#region "IComparable"
            // This is here to sort a list of items by their ID when the list is loaded
            public int CompareTo(PickList other)
            {
                // Orders by Id ascending; equal Ids give 0 even if other columns differ, and a
                // null other throws.
                return (_id == other._id) ? 0 :
                    (_id > other._id ? 1 : -1);
            }
			#endregion
		}
	
}
