/*
 * Maps a lookup row with an integer key and a short description onto a persisted business object
 * that can be sorted by key and offered as a short/string name-value pair. The mapper reads and
 * writes the two fields through the string indexer. It uses the same field names that the property
 * setters report and that GetPrimaryKeyMember returns, so those strings must stay in step.
 * Referential integrity against the PendingOrder table is declared when the base class asks for
 * its rules.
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
		[Serializable]
		[DataObject(true)]
		public class PendingOrderType : PersistBase<PendingOrderType>, INameValueBase<short, string>, IObjectHelper, IComparable<PendingOrderType>
		{
            #region Fields
            /// <summary>
            /// Backing fields; their names are the keys the mapper passes to the indexer below.
            /// </summary>
            private int _pendingOrderTypeNo;
            private string _pendingOrderTypeDescription;
            #endregion

            #region Key enumerator
            /// <summary>
            /// INameValueBase<short, string> implementation
            /// </summary>
            public NameValueListBase<short, string>.NameValuePair ToNameValuePair()
            {
                // The int key is narrowed to short to fit the pair type, so only keys inside the
                // short range keep their value in the pair.
                return new NameValueListBase<short, string>.NameValuePair((short)_pendingOrderTypeNo, _pendingOrderTypeDescription);
            }
            
            private static void AddClassReferentialIntegrityRules()
            {
                // Declares PendingOrder rows as related to this table through the PendingOrderType
                // column, with the relation marked as required.
                IMPLEMENT_RELATEDTABLEEX("PendingOrder", "PendingOrderType", IntegrityRule.DRT_REQUIRED);
            }

			protected override void AddReferentialIntegrityRules()
			{
                AddClassReferentialIntegrityRules();
			}
			#endregion

            #region Properties

            /// <summary>
            /// Gets or sets the PendingOrderType No.
            /// </summary>
            /// <value>The PendingOrderType No.</value>
            /// <remarks>
			///    Column 'PendingOrderTypeNo' is the Primary Key
            ///
            /// </remarks>
            [ReadOnly(true)]
            [DataObjectField(true, false)]
			public int PendingOrderTypeNo
			{
				get { return _pendingOrderTypeNo; }
                internal set
				{
					// Only a real change raises the changing and changed notifications, and the
					// changing call carries the old value and the backing field name.
					if( _pendingOrderTypeNo != value )
					{
						OnPropertyChanging("PendingOrderTypeNo", _pendingOrderTypeNo, "_pendingOrderTypeNo");
						_pendingOrderTypeNo = value;
						OnPropertyChanged("PendingOrderTypeNo");
					}
				}
			}


			/// <summary>
			/// Maximum length = 10
			/// </summary>
            [ReadOnly(true)]
			public string PendingOrderTypeDescription
			{
				get { return _pendingOrderTypeDescription; }
                internal set
				{
					if( _pendingOrderTypeDescription != value)
					{
						OnPropertyChanging("PendingOrderTypeDescription", _pendingOrderTypeDescription, "_pendingOrderTypeDescription");
						_pendingOrderTypeDescription = value;
						OnPropertyChanged("PendingOrderTypeDescription");
					}
				}
			}

            #endregion Properties

			#region Constructors
	
			/// <summary>
			/// Protected, so instances come from the framework's creation and fetch path rather
			/// than direct construction.
			/// </summary>
			protected PendingOrderType()
			{
			}
			#endregion

            #region Primary Key
			public override object GetPrimaryKeyValue() 
			{
				return _pendingOrderTypeNo;
			}
            protected override System.String GetPrimaryKeyMember()
            {
                return "_pendingOrderTypeNo";
            }
			#endregion

			#region IObjectHelper Members
			object IObjectHelper.this[string memberName] 
			{
				get 
				{
					switch ( memberName )
					{
						case "_pendingOrderTypeNo":
							return _pendingOrderTypeNo;
						case "_pendingOrderTypeDescription":
							return _pendingOrderTypeDescription;
						default:
							throw new Exception( string.Format( "Mapping: IObjectHelper Get is missing member case {0}", memberName ) );
					}
				}
				set 
				{
					// While loading, a null column value is skipped and the field keeps its
					// default, so a null key stays 0 and a null description stays null.
					if(value == null && IsLoading)
						return;
					switch ( memberName )
					{
						case "_pendingOrderTypeNo":
							_pendingOrderTypeNo = (int) value;
							break;
						case "_pendingOrderTypeDescription":
							_pendingOrderTypeDescription = (string) value;
							break;
						default:
							throw new Exception( string.Format( "Mapping: IObjectHelper Set is missing member case {0}", memberName ) );
					}
				}
			}

			#endregion

			#region "IComparable"
            // This is here to sort a list of items by their ID when the list is loaded
            public int CompareTo(PendingOrderType other)
            {
                // Orders by key only, so two rows with equal numbers compare as 0 whatever their
                // descriptions; other must not be null.
                return (_pendingOrderTypeNo == other._pendingOrderTypeNo) ? 0 :
                    (_pendingOrderTypeNo > other._pendingOrderTypeNo ? 1 : -1);
            }
			#endregion
            
            #region "Enumerators"
            /// <summary>
            /// Named int values 0 to 6; nothing in this class converts between them and
            /// PendingOrderTypeNo.
            /// </summary>
            public enum Types : int
		        {

			
			Auto = 0
			, Manual = 1 
			, Temp = 2 
			, OffSiteAvailable = 3 
			, NoMoreTransfers = 4 
			, OpenTransfer = 5 
			, Rework = 6 
			
	
		        }
            #endregion
		}
	
}
