/*
 * Maps a table row with eight values: an integer key Id, four text fields, a text Required flag
 * and two nullable integers, MaxUse and Loop. Property setters raise only OnPropertyChanged. The
 * string-keyed indexer lets the mapper read and write the backing fields by field name without any
 * notification. Every IObjectNotification hook is empty, so mapper lifecycle events cause no
 * action here.
 */
using System;
using System.ComponentModel;
using System.Data;
using Csla;
using Wilson.ORMapper;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// This class uses the Wilson ORMapper framework.
	/// 
	/// This is a table that controls the entry and use of specific information
	/// when command transactions are used.  Each entry represents a field
	/// in a command.
	/// </summary>
	[DataObject(true)]
    public class Transaction : PersistBase<Transaction>, IObjectNotification, IObjectHelper
    {
		#region Event Handlers - Support Class
        /// <summary>
        /// Wilson.ORMapper.Transaction is fully qualified in every hook because this class is also
        /// named Transaction. Each hook body is empty, so create, update, delete, materialize and
        /// persist-error events do nothing; logic that must react to them belongs in these bodies.
        /// </summary>
        void IObjectNotification.OnCreated(Wilson.ORMapper.Transaction transaction)
        { }

        void IObjectNotification.OnCreating(Wilson.ORMapper.Transaction transaction)
        { }

        void IObjectNotification.OnDeleted(Wilson.ORMapper.Transaction transaction)
        { }

        void IObjectNotification.OnDeleting(Wilson.ORMapper.Transaction transaction)
        { }

        void IObjectNotification.OnMaterialized(IDataRecord dataRecord)
        { }

        void IObjectNotification.OnPersistError(Wilson.ORMapper.Transaction transaction, Exception exception)
        { }

        void IObjectNotification.OnUpdated(Wilson.ORMapper.Transaction transaction)
        { }

        void IObjectNotification.OnUpdating(Wilson.ORMapper.Transaction transaction)
        { }

        #endregion

        #region Fields

        private int _id = default(int);
        private string _tSet = default(string);
        private string _table = default(string);
        private string _position = default(string);
        private string _iDSeg = default(string);
        private string _required = default(string);
        private int? _maxUse = default(int?);
        private int? _loop = default(int?);
        #endregion

        #region Properties
		
        /// <summary>
        /// Marks Id as the primary key and an identity column for data-bound controls.
        /// </summary>
        [DataObjectField(true, true)]
        
        public int Id
        {
            get { return _id; }
			// Unlike TRANSDETAIL and Transfer, these setters raise only OnPropertyChanged, with no
			// OnPropertyChanging carrying the old value, and assigning an equal value raises
			// nothing.
			set
			{
				if (_id != value)
				{
					_id = value;
					OnPropertyChanged("Id");
				}
			}
		}
		
        public string TSet
        {
            get { return _tSet; }
			set
			{
				if (_tSet != value)
				{
					_tSet = value;
					OnPropertyChanged("TSet");
				}
			}
		}
		
        public string Table
        {
            get { return _table; }
			set
			{
				if (_table != value)
				{
					_table = value;
					OnPropertyChanged("Table");
				}
			}
		}
		
        public string Position
        {
            get { return _position; }
			set
			{
				if (_position != value)
				{
					_position = value;
					OnPropertyChanged("Position");
				}
			}
		}
		
        public string IDSeg
        {
            get { return _iDSeg; }
			set
			{
				if (_iDSeg != value)
				{
					_iDSeg = value;
					OnPropertyChanged("IDSeg");
				}
			}
		}
		
        public string Required
        {
            get { return _required; }
			set
			{
				if (_required != value)
				{
					_required = value;
					OnPropertyChanged("Required");
				}
			}
		}
		
        /// <summary>
        /// The lifted != treats null and a number as different, so changing 3 to null or null to 3
        /// notifies, while null to null does not.
        /// </summary>
        public int? MaxUse
        {
            get { return _maxUse; }
			set
			{
				if (_maxUse != value)
				{
					_maxUse = value;
					OnPropertyChanged("MaxUse");
				}
			}
		}
		
        public int? Loop
        {
            get { return _loop; }
			set
			{
				if (_loop != value)
				{
					_loop = value;
					OnPropertyChanged("Loop");
				}
			}
		}

		#endregion

        #region IObjectHelper Members

        /// <summary>
        /// The case strings are backing-field names, not property names; a name that is not listed
        /// throws.
        /// </summary>
        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_id": return _id;
                    case "_tSet": return _tSet;
                    case "_table": return _table;
                    case "_position": return _position;
                    case "_iDSeg": return _iDSeg;
                    case "_required": return _required;
                    case "_maxUse": return _maxUse;
                    case "_loop": return _loop;
                    default: throw new Exception(string.Format("Mapping: "
                        + "IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // Null is ignored in every case, not just while loading, so a field set through
                // this path cannot be cleared: _maxUse holding 5 stays 5 when null is written.
                if (value == null)
                    return;

                switch (memberName)
                {
                    case "_id": _id = (int)value; break;
                    case "_tSet": _tSet = (string)value; break;
                    case "_table": _table = (string)value; break;
                    case "_position": _position = (string)value; break;
                    case "_iDSeg": _iDSeg = (string)value; break;
                    case "_required": _required = (string)value; break;
                    case "_maxUse": _maxUse = (int?)value; break;
                    case "_loop": _loop = (int?)value; break;
                    default: throw new Exception(string.Format("Mapping: "
                        + "IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }

        #endregion
    }
}
