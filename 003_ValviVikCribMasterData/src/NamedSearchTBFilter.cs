using System;
using System.ComponentModel;
using Wilson.ORMapper;
using Csla;
using Csla.Data;
using Csla.Validation;

namespace ValviVik.CribMaster.Data
{
	/// <summary> 
	/// This is a generated <see cref="NamedSearchTBFilter"/> business object.
	/// </summary>
	[Serializable()]
	[DataObject(true)]
	public class NamedSearchTBFilter : PersistBase<NamedSearchTBFilter>, IObjectHelper, IComparable<NamedSearchTBFilter>
	{
      	#region Members
		private int _namedSearchTBFilterNo;
		private byte _status;
		private int _namedSearchNo;
		private int _toolbarFilterButtonId;
		#endregion

		#region Properties
		/// <summary> 
		/// Gets the NamedSearchTBFilterNo.
		/// </summary>
		/// <value>The NamedSearchTBFilterNo.</value>
		[DataObjectField(true, true)]
		[ReadOnly(true)]
		public int NamedSearchTBFilterNo {
			get { return _namedSearchTBFilterNo; }
			internal set
			{
				// Only this assembly may assign the key; setting the same value again raises no
				// change events.
				if( _namedSearchTBFilterNo != value ) {
					OnPropertyChanging("NamedSearchTBFilterNo", _namedSearchTBFilterNo, "_namedSearchTBFilterNo" );
					_namedSearchTBFilterNo = value;
					PropertyHasChanged("NamedSearchTBFilterNo");
				}
			}
		}

		/// <summary> 
		/// Gets or sets the Status.
		/// </summary>
		/// <value>The Status.</value>
		public byte Status {
			get { return _status; }
			set
			{
				if( _status != value ) {
					OnPropertyChanging( "Status", _status, "_status" );
					_status = value;
					PropertyHasChanged("Status");
				}
			}
			
		}

		/// <summary> 
		/// Gets or sets the NamedSearchNo.
		/// </summary>
		/// <value>The NamedSearchNo.</value>
		public int NamedSearchNo {
			get { return _namedSearchNo; }
			set
			{
				if( _namedSearchNo != value ) {
					OnPropertyChanging( "NamedSearchNo", _namedSearchNo, "_namedSearchNo" );
					_namedSearchNo = value;
					PropertyHasChanged("NamedSearchNo");
				}
			}
			
		}

		/// <summary> 
		/// Gets or sets the ToolbarFilterButtonId.
		/// </summary>
		/// <value>The ToolbarFilterButtonId.</value>
		public int ToolbarFilterButtonId {
			get { return _toolbarFilterButtonId; }
			set
			{
				if( _toolbarFilterButtonId != value ) {
					OnPropertyChanging( "ToolbarFilterButtonId", _toolbarFilterButtonId, "_toolbarFilterButtonId" );
					_toolbarFilterButtonId = value;
					PropertyHasChanged("ToolbarFilterButtonId");
				}
			}
			
		}
		#endregion

		#region Factory Constructors

		/// <summary>
		/// Creates a new object of type <see cref="NamedSearchTBFilter" />.
		/// </summary>
		protected NamedSearchTBFilter()
		{ /* Disable direct creation. */ }

		/// <summary> 
		/// Creates a new instance of type <see cref="NamedSearchTBFilter" />.
		/// </summary>
		/// <return>
		/// A reference to the newly created <see cref="NamedSearchTBFilter" /> object.
		/// </return>
		public NamedSearchTBFilter(bool startTracking) : base(startTracking)
		{ }
		
		#endregion

		#region Object ID Value
		
		/// <summary>
		/// Gets a string value representing identity of the object.
		/// </summary>
		/// <returns>_namedSearchTBFilterNo.</returns>
		public override object GetPrimaryKeyValue()
		{
			return _namedSearchTBFilterNo;
		}

		/// <summary>
		/// Gets a string value representing the object member name of the ID Value.
		/// </summary>
		protected override string GetPrimaryKeyMember()
		{
			return "_namedSearchTBFilterNo";
		}
		#endregion

		#region Wilson Interfaces
		/// <summary>
		/// These cases must match the mapped backing field names exactly, or loading and saving
		/// throw.
		/// </summary>
		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_namedSearchTBFilterNo":
						return _namedSearchTBFilterNo;
					case "_status":
						return _status;
					case "_namedSearchNo":
						return _namedSearchNo;
					case "_toolbarFilterButtonId":
						return _toolbarFilterButtonId;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
      		set
			{
                // A null column during load is skipped, since casting null to byte or int would
                // throw.
                if (value == null && IsLoading)
                    return;

				switch (memberName)
				{
					case "_namedSearchTBFilterNo":
						_namedSearchTBFilterNo = (int)value;
						break;
					case "_status":
						// Status is a plain byte, so a boxed value of any other type fails this
						// cast at load.
						_status = (byte)value;
						break;
					case "_namedSearchNo":
						_namedSearchNo = (int)value;
						break;
					case "_toolbarFilterButtonId":
						_toolbarFilterButtonId = (int)value;
						break;
					default:
						throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
				}
			}
		}
		#endregion

		#region Business

		/// <summary>
		/// Used for IComparable<T> interface.
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public int CompareTo(NamedSearchTBFilter other)
		{
			// Ordering uses the key alone, so equal keys compare as 0 even if other fields differ.
			if (_namedSearchTBFilterNo == other._namedSearchTBFilterNo) return 0;
			if (_namedSearchTBFilterNo > other._namedSearchTBFilterNo) return 1;
			return -1;
		}
		#endregion
	}
}
