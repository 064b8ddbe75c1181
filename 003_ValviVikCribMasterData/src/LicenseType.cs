/*
 * Holds one license type as a key and description pair, mapped through the same persistence base
 * as License. The key serves as the primary key and, together with Description, forms the
 * name/value pair that ToNameValuePair hands to Csla list classes. The IObjectHelper indexer knows
 * only two fields and throws for any other name.
 */
namespace ValviVik.CribMaster.Data
{
	#region Using directives.



using System;
using Csla;
using Csla.WORMapper;
using Wilson.ORMapper;

#endregion

	[Serializable]
	
	[System.ComponentModel.DataObject(true)]public class LicenseType : PersistBase<LicenseType>, INameValueBase<int, string>, IObjectHelper, System.IComparable<LicenseType> 
	{
		private int _licenseTypeMember;
		private string _description;

		/// <summary>
		/// DataObjectField(true, false) marks this value as the primary key but not as an identity
		/// column.
		/// </summary>
		[System.ComponentModel.DataObjectField(true, false)]
		[System.ComponentModel.ReadOnly(true)]
		public int LicenseTypeMember
		{
			get
			{
				return this._licenseTypeMember;
			}
			internal set
			{
				if (this._licenseTypeMember != value)
				{
					this.OnPropertyChanging("LicenseTypeMember", this._licenseTypeMember, "_licenseTypeMember");
					this._licenseTypeMember = value;
					this.OnPropertyChanged("LicenseTypeMember");
				}
			}
		}

		[System.ComponentModel.ReadOnly(true)]
		public string Description
		{
			get 
			{
				return this._description;
			}
			internal set
			{
				if (this._description != value)
				{
					this.OnPropertyChanging("Description", this._description, "_description");
					this._description = value;
					this.OnPropertyChanged("Description");
				}
			}
		}

		/// <summary>
		/// This protected parameterless constructor is the only one declared, so code outside the
		/// class hierarchy cannot create a LicenseType with new.
		/// </summary>
		protected LicenseType() 
		{}


		public override object GetPrimaryKeyValue()
		{
			return this._licenseTypeMember;
		}

		protected override string GetPrimaryKeyMember()
		{
			return "_licenseTypeMember";
		}

	#region " INameValueBase"
		/// <summary>
		/// The key becomes the pair's key and Description becomes its value, so a list built from
		/// these pairs shows descriptions keyed by type number.
		/// </summary>
		NameValueListBase<int, string>.NameValuePair INameValueBase<int, string>.ToNameValuePair()
		{
			return new NameValueListBase<int, string>.NameValuePair(LicenseTypeMember, Description);
		}
	#endregion

	#region " IObjectHelper "

		object IObjectHelper.this[string memberName]
		{ 
			get
			{
                string member = memberName;
                // A null name skips the switch and reaches the exception, as does any name other
                // than the two field names.
                if (member != null)
                    switch (member)
                    {
                        case "_licenseTypeMember":
                            return _licenseTypeMember;
                        case "_description":
                            return _description;
                    }

                throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
			}
			set 
			{
				// While loading, a null value leaves the field unchanged. Outside loading, a null
				// for "_licenseTypeMember" throws NullReferenceException when it is unboxed.
				if (value == null && IsLoading)
					return;
                string member = memberName;
                if (member != null)
                    switch (member)
                    {
                        case "_licenseTypeMember":
                            _licenseTypeMember = (int)value;
                            return;
                        case "_description":
                            _description = (string)value;
                            return;
                    }

                throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
			}
		}

	#endregion

    /// <summary>
    /// License types are ordered only by key; for example, 5 against 2 gives 1. A null other throws
    /// NullReferenceException.
    /// </summary>
    public int CompareTo(LicenseType other)
        => _licenseTypeMember == other._licenseTypeMember ? 0
            : _licenseTypeMember > other._licenseTypeMember ? 1 : -1;
	}
}
