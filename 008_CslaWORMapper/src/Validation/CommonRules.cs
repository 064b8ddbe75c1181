#pragma warning disable 1591
namespace Csla.WORMapper.Validation
{
	using System;
	using WORMapper.Util;
	using Csla;
	using Csla.Core;
	using Csla.Validation;
	using Wilson.ORMapper;
	using Wilson.ORMapper.Internals;
    using Properties;
	using System.ComponentModel;

	/// <summary>
	/// Contains common rules to simplify the use of
	/// CSLA.NET.
	/// </summary>
	public class CommonRules
	{
		/// <summary>
		/// Extended common rule arguments for checking if value of a dependency property is a string and
		/// matches with the primary key defined by IPrimaryKey interface. The primary key of the associated object
		/// must of course be implemented in an accurate way returning a string. An example property set:<br/>
        /// <b>public AssetClassEnum AssetClassEnum { set { if (base.SetProperty(AssetClassIDProperty, (int)value)) SetPropertyDirect(AssetClassEnumProperty, null);} }</b><br/>
		/// In the above case if value of AssetClassEnum is set to 1, but there doesn't exist a record with value 1 on the table for this object,
		/// Non break rule will be broke. If value is changed to 2 in client, the rule will automatically synchronize this value. Values are represented
		/// as strings following convention of BO's.
		/// </summary>
		public class DependencyRuleArgs : RuleArgs
		{
			/// <summary>
			/// By which property the object is defined (dependency property must return a string)
			/// </summary>
			/// <param name="keyValueProperty">IPropertyInfo for the field integer containing the object's dependency ID.</param>
			/// <param name="objectProperty">IPropertyInfo for the object itself</param>
			public DependencyRuleArgs(IPropertyInfo keyValueProperty, IPropertyInfo objectProperty) : this(keyValueProperty.Name, objectProperty) {}

			/// <summary>
			/// By which property the object is defined (dependency property must return a string)
			/// </summary>
			/// <param name="keyValueProperty">Property name for the string store the dependency value.</param>
			/// <param name="objectProperty">IPropertyInfo for the object itself</param>
			public DependencyRuleArgs(string keyValueProperty, IPropertyInfo objectProperty) : base(keyValueProperty)
			{
				this.ObjectProperty = objectProperty;
			}

			/// <summary>
			/// IPropertyInfo describing teh object property this dependency property is based on
			/// </summary>
            public IPropertyInfo ObjectProperty { get; protected set; }
		}

		/// <summary>
		/// Checks if value of a dependency property is a string and
		/// matches with the primary key defined by IPrimaryKey interface.
		/// </summary>
		/// <param name="target">The target.</param>
		/// <param name="args">Rule arguments</param>
		/// <returns></returns>
		public static bool DependencyPropertyKeyValueExists(object target, RuleArgs args)
		{
			DependencyRuleArgs ruleArgs = (DependencyRuleArgs)args;

			bool retVal = true;
			// The key property is read by name through reflection. A null or empty key passes
			// without any lookup.
			object propertyValue = ValviVik.CribMaster.Util.ReflectHelper.GetPropertyValue(target, ruleArgs.PropertyName);

			if (propertyValue != null && !string.IsNullOrEmpty(propertyValue.ToString()))
			{
				object objectValue = ValviVik.CribMaster.Util.ReflectHelper.GetPropertyValue(target, ruleArgs.ObjectProperty.Name);
				// A key that does not resolve to an object breaks the rule and names the object
				// property's type in upper case.
				if (objectValue == null)
				{
					retVal = false;
					IPropertyInfo pInfo = ruleArgs.ObjectProperty;
					ruleArgs.Description = string.Format(Resources.IDS_MSG_VALUEFORTABLEDOESNOTEXIST, propertyValue, pInfo.Type.Name.ToUpperInvariant());
				}
				else if (propertyValue is string)
				{
					IPrimaryKey requesterPK = objectValue as IPrimaryKey;
					// The key is synchronised only for string keys. When the related object's
					// primary key differs, the key property is overwritten and the rule still
					// passes.
					if (requesterPK != null && !Object.Equals(propertyValue, requesterPK.GetPrimaryKeyValue()))
					{
						ValviVik.CribMaster.Util.ReflectHelper.SetPropertyValue(target, ruleArgs.PropertyName, requesterPK.GetPrimaryKeyValue());
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// Checks value of the first parameter RuleArgs to see if a row corresponding with that value already exists in target table/object (Must extend WORMapperBusinessBase)
		/// If a row with the PK of this value exists (i.e. trying to insert a duplicate), a non-break RuleArg will be enforced
		/// (prevents the record from being saved with a bad PK). 
		/// <remarks>Call this right after the non-break validation rule for a property holding a non-null primary key</remarks>
		/// </summary>
		/// <param name="target"></param>
		/// <param name="e"></param>
		/// <returns>True if everything Ok, False if a row with the value in ColumnToCheck exists in target table</returns>
		public static bool UniqueName<T>(object target, RuleArgs e) where T : WORMapperBusinessBase<T>
		{
			string className = typeof(T).Name;
			object val = ValviVik.CribMaster.Util.ReflectHelper.GetPropertyValue(target, e.PropertyName);
                // Null keys pass; a duplicate can only be found for a non-null value.
                if(! EntityKey.IsNull(val, false))
			{
				var existsCmd = new WORMapperBusinessBase<T>.ExistsCommand();
				// An explicit column name takes precedence. Otherwise the property name is mapped
				// to a column through the type's column info. The field is qualified as
				// Class.Column.
				if(e is ColumnNameRuleArgs)
					existsCmd.FieldName = className + "." + ((ColumnNameRuleArgs)e).ColumnName;
				else
					existsCmd.FieldName = className + "." + WORMapperBusinessBase<T>.ColumnInfoCollection.GetColumnName(e.PropertyName);
				// Any existing row with this value breaks the rule; a saved object of the type whose
				// value is unchanged is not checked, since its own row would also count.
				WORMapperBusinessBase<T> saved = target as WORMapperBusinessBase<T>;
				if ((saved == null || saved.IsNew || saved.IsDirtyProperty(e.PropertyName)) && existsCmd.ExecuteForType(typeof(T), val))
				{	// exists - error
					e.Description = string.Format(Resources.IDS_MSG_RECORDALREADYEXISTS, typeof(T).Name, existsCmd.FieldName, val);
					return false;
				}
			}
			return true;
		}

        /// <summary>
        /// Extended RuleArgs for using a ColumnName instead of property
        /// </summary>
        public class ColumnNameRuleArgs : RuleArgs
        {
            /// <summary>
            /// Usually a virtual property of value Nnnnn
            /// </summary>
            /// <param name="property"></param>
            /// <param name="columnName"></param>
            public ColumnNameRuleArgs(IPropertyInfo property, string columnName) : this(property.Name, columnName){}

            /// <summary>
            /// Usually a virtual property of value Nnnnn
            /// </summary>
            /// <param name="keyValueProperty"></param>
            /// <param name="columnName"></param>
            public ColumnNameRuleArgs(string keyValueProperty, string columnName) : base(keyValueProperty)
            {
                ColumnName = columnName;
            }
            /// <summary>
            /// Name of the column to check
            /// </summary>
            public string ColumnName { get; protected set; }
        }

        /// <summary>
        /// Checks max length of custom property, where value is not physically referenced from object, but instead is defined in RuleArgs (as "MaxLength" and "FieldName")
        /// </summary>
        /// <param name="target">Object (BusinessBase)</param>
        /// <param name="e">Pass in also the field name and length (boxed) as decorated parameter to the validation rule call</param>
        /// <returns>False to break validation and display an error message</returns>
        internal static bool CustomFieldMaxLength(object target, RuleArgs e)
        {
            DecoratedRuleArgs ee = (DecoratedRuleArgs) e;
            // MaxLength and FieldName must be present in the decorated arguments, or these casts
            // fail. CustomFieldMaxLengthRuleArgs supplies both.
            int maxLen = (int) ee["MaxLength"];
            // The value is read through the indexer by field name, and a non-string value counts
            // as empty.
            string propVal = ((IObjectHelper)target)[(string) ee["FieldName"]] as string;

            if (!string.IsNullOrEmpty(propVal))
            {
                // The length may equal maxLen; for example, with maxLen 10, 10 characters pass and
                // 11 fail.
                if (propVal.Length > maxLen)
                {
                    e.Description = string.Format(Resources.IDS_MSG_FIELDLENGTHEXCEEDSMAXIMUM, RuleArgs.GetPropertyName(target, e), maxLen);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Custom validation rule to check the length of a custom field
        /// </summary>
        internal class CustomFieldMaxLengthRuleArgs : Csla.Validation.CommonRules.MaxLengthRuleArgs
        {
            /// <summary>
            /// Custom validation rule to check the length of a custom field
            /// </summary>
            /// <param name="propertyName">Actual (virtual) property name</param>
            /// <param name="fieldName">Field name</param>
            /// <param name="nMaxLength">Max. length</param>
            public CustomFieldMaxLengthRuleArgs(string propertyName, string fieldName, int nMaxLength) : base(propertyName, nMaxLength)
            {
                // The base class stores MaxLength; this adds the FieldName key that
                // CustomFieldMaxLength reads.
                this["FieldName"] = fieldName;
            }
        }
    }
}
