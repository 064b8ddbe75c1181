using System;
using ValviVik.CribMaster.Util;


namespace Csla.WORMapper.Util
{
	[Serializable]
	public class ForeignKeyReferenceList : ReadOnlyListBase<ForeignKeyReferenceList, ForeignKeyReference>
	{
		[Serializable]
		public class Criteria
		{
			private Type _type;
			private object _keyValue;

		    public Criteria(Type type, object keyValue)
			{
                TableObjectType = type;
                KeyValue = keyValue;
			}

			/// <summary>
            /// Gets or sets the object table to look for related references for.
			/// </summary>
            public Type TableObjectType
			{
                get
                {
                    return _type;
                }
                set
                {
                    _type= value;
                }
			}
			/// <summary>
			/// Gets or sets the key value to look for related references for.
			/// </summary>
			public object KeyValue
			{
				get
				{
					return _keyValue;
				}
				set
				{
					_keyValue = value;
				}
			}
		}

        [Serializable]
        public class CustomTableCriteria
        {
            private string _tableName;
            private object _keyValue;

            public CustomTableCriteria(string name, object keyValue)
            {
                TableName = name;
                KeyValue = keyValue;
            }

            /// <summary>
            /// Gets or sets the object table to look for related references for.
            /// </summary>
            public string TableName
            {
                get { return _tableName; }
                set { _tableName = value; }
            }
            /// <summary>
            /// Gets or sets the key value to look for related references for.
            /// </summary>
            public object KeyValue
            {
                get
                {
                    return _keyValue;
                }
                set
                {
                    _keyValue = value;
                }
            }
        }
		#region References

		private Boolean _hasRequired; 

		/// <summary>
		/// Criteria passes the type's short Name, without namespace, as the table name. Any other
		/// criteria object throws ArgumentException.
		/// </summary>
		protected override void DataPortal_Fetch(object criteria)
		{
		    if (criteria is Criteria) 
			{
			    var reqinfo = (Criteria) criteria;
			    LoadReferences(reqinfo.TableObjectType.Name, reqinfo.KeyValue);
                return;
			}
		    if (criteria is CustomTableCriteria) 
			{
			    var reqinfo = (CustomTableCriteria) criteria;
			    LoadReferences(reqinfo.TableName, reqinfo.KeyValue);
                return;
			}
			throw new ArgumentException();
		}

		private void LoadReferences(string tableName, object keyValue)
		{
			// Only rules whose foreign-key table Cfg.InSameSchema accepts are applied.
			var rules = ReferentialIntegrityRules.GetRules(tableName);
			try
			{
				// The rules add entries through AddReference and AddPlaceHolder, and Add needs the
				// list writable. The finally block relocks the list and restores events even when
				// a rule throws.
				RaiseListChangedEvents = false;
				IsReadOnly = false;
				foreach (var rule in rules)
				{
					if (Cfg.InSameSchema(tableName, rule.ForeignKeyTable))
					{
                        rule.AddReferences(this, keyValue);
                    }
                }
			}
			finally
			{
				IsReadOnly = true;
				RaiseListChangedEvents = true;
			}
		}

		/// <summary>
		/// KeyValue holds the referencing object's own primary key, taken through
		/// GetPrimaryKeyValue if that object implements it.
		/// </summary>
		internal void AddReference(ReferentialIntegrityRule rule, object keyValue, object foreignObject)
		{
			var reference = new ForeignKeyReference(rule)
			{
				KeyValue = MethodCaller.CallMethodIfImplemented(foreignObject, "GetPrimaryKeyValue")
			};
			// HasRequiredReferences is only ever set to true in this class, never cleared.
			if (reference.IsRequired)
			{
				HasRequiredReferences = true;
			}
			Add(reference);
		}

		/// <summary>
		/// Marks a truncated result with KeyValue "...". A required rule still sets
		/// HasRequiredReferences here.
		/// </summary>
		internal void AddPlaceHolder(ReferentialIntegrityRule rule, int nMax)
		{
			var reference = new ForeignKeyReference(rule) {
				KeyValue = "...",
				Description = string.Format("Only first {0} references displayed", nMax)
			};
			if (reference.IsRequired)
			{
				HasRequiredReferences = true;
			}
			Add(reference);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Indicates if the any references are 'required' - meaning if the foreign key
		/// is required, that instance can not be deleted.
		/// </summary>
        public Boolean HasRequiredReferences
        {
            get => _hasRequired;
            private set => _hasRequired = value;
        }

        #endregion

		/// <summary>
		/// Forces the list to report required references whatever entries it holds.
		/// </summary>
		public void OverrideRequired()
		{
			HasRequiredReferences = true;
		}
	}
}
