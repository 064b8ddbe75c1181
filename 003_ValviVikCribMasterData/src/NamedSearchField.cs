using System;
using System.ComponentModel;
using Wilson.ORMapper;
using Csla;
using Csla.Data;
using Csla.Validation;

namespace ValviVik.CribMaster.Data
{
	/// <summary> 
	/// This is a generated <see cref="NamedSearchField"/> business object.
	/// </summary>
	[Serializable()]
	[DataObject(true)]
	public class NamedSearchField : PersistBase<NamedSearchField>, IObjectHelper, IComparable<NamedSearchField>
	{
      	#region Members
		private int _namedSearchFieldNo;
		private string _fieldName;
		private byte? _includeInSearch;
		private string _searchCriteria;
		private int _namedSearchNo;
		#endregion

		#region Properties
		/// <summary> 
		/// Gets the NamedSearchFieldNo.
		/// </summary>
		/// <value>The NamedSearchFieldNo.</value>
		[ReadOnly(true)]
		[DataObjectField(true, true)]
		public int NamedSearchFieldNo {
			get { return _namedSearchFieldNo; }

			internal set
			{
				// The key setter is internal so only this assembly can assign the identity; an
				// unchanged value raises no change events.
				if( _namedSearchFieldNo != value ) {
					OnPropertyChanging( "NamedSearchFieldNo", _namedSearchFieldNo, "_namedSearchFieldNo" );
					_namedSearchFieldNo = value;
					PropertyHasChanged("NamedSearchFieldNo");
				}
			}
		}

		/// <summary> 
		/// Gets or sets the FieldName.
		/// </summary>
		/// <value>The FieldName.</value>
		public string FieldName {
			get { return _fieldName; }
			set
			{
				if (_fieldName != value)
				{
					// The old value and backing field name go to the base before the write, so the
					// change can be tracked against the prior value.
					OnPropertyChanging( "FieldName", _fieldName, "_fieldName" );
					_fieldName = value;
					PropertyHasChanged("FieldName");
				}
			}
			
		}

		/// <summary> 
		/// Gets or sets the IncludeInSearch.
		/// </summary>
		/// <value>The IncludeInSearch.</value>
		public byte? IncludeInSearch {
			get { return _includeInSearch; }
			set
			{
                // Nullable bytes are compared by value and by HasValue, so null to 0 counts as a
                // change while a repeat of the same value raises no change events.
                byte? a = _includeInSearch, b = value;
				if (a.GetValueOrDefault() != b.GetValueOrDefault() || a.HasValue != b.HasValue)
				{
					OnPropertyChanging( "IncludeInSearch", _includeInSearch, "_includeInSearch" );
					_includeInSearch = value;
					PropertyHasChanged("IncludeInSearch");
				}
			}
			
		}

		/// <summary> 
		/// Gets or sets the SearchCriteria.
		/// </summary>
		/// <value>The SearchCriteria.</value>
		public string SearchCriteria {
			get { return _searchCriteria; }
			set
			{
				if (_searchCriteria != value)
				{
					OnPropertyChanging( "SearchCriteria", _searchCriteria, "_searchCriteria" );
					_searchCriteria = value;
					PropertyHasChanged("SearchCriteria");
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
		#endregion

		#region Factory Constructors

		/// <summary>
		/// Creates a new object of type <see cref="NamedSearchField" />.
		/// </summary>
		protected NamedSearchField()
		{ /* Disable direct creation. */ }

		/// <summary> 
		/// Creates a new instance of type <see cref="NamedSearchField" />.
		/// </summary>
		/// <return>
		/// A reference to the newly created <see cref="NamedSearchField" /> object.
		/// </return>
		public NamedSearchField(bool startTracking) : base(startTracking)
		{ }
		
		#endregion

		#region Object ID Value
		
		/// <summary>
		/// Gets a string value representing identity of the object.
		/// </summary>
		/// <returns>_namedSearchFieldNo.</returns>
		public override object GetPrimaryKeyValue()
		{
			return _namedSearchFieldNo;
		}

		/// <summary>
		/// Gets a string value representing the object member name of the ID Value.
		/// </summary>
		protected override string GetPrimaryKeyMember()
		{
			return "_namedSearchFieldNo";
		}
		#endregion

		#region Wilson Interfaces
		/// <summary>
		/// Wilson maps columns through these backing field names, so renaming a field means
		/// renaming its case here too, or loading throws.
		/// </summary>
		object IObjectHelper.this[string memberName]
		{
			get
			{
				switch (memberName)
				{
					case "_namedSearchFieldNo":
						return _namedSearchFieldNo;
					case "_fieldName":
						return _fieldName;
					case "_includeInSearch":
						return _includeInSearch;
					case "_searchCriteria":
						return _searchCriteria;
					case "_namedSearchNo":
						return _namedSearchNo;
					default:
						// A field name with no case throws at once, so a mapping mismatch fails
						// loudly instead of being silently dropped.
						throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
				}
			}
      		set
			{
                // While loading, a null column value is skipped so the field keeps its default;
                // for the int fields a null would otherwise fail the cast.
                if (value == null && IsLoading)
                    return;

				switch (memberName)
				{
					case "_namedSearchFieldNo":
						_namedSearchFieldNo = (int)value;
						break;
					case "_fieldName":
						_fieldName = (string)value;
						break;
					case "_includeInSearch":
						_includeInSearch = (byte?)value;
						break;
					case "_searchCriteria":
						_searchCriteria = (string)value;
						break;
					case "_namedSearchNo":
						_namedSearchNo = (int)value;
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
        public int CompareTo(NamedSearchField other)
        {
        	// Ordering is by key only: two objects with the same NamedSearchFieldNo compare as
        	// equal whatever their other fields hold.
        	if (_namedSearchFieldNo == other._namedSearchFieldNo) return 0;
         	if (_namedSearchFieldNo > other._namedSearchFieldNo) return 1;
            return -1;
        }
		#endregion
	}
}
