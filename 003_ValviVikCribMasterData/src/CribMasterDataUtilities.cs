using System;
using Csla;
using Csla.Validation;
using Csla.WORMapper;
using Wilson.ORMapper;
using Wilson.ORMapper.Internals;

using System.Text.RegularExpressions;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Properties;

namespace ValviVik.CribMaster.Data
{
    /// <summary>
    /// Class to hold custom rule arguments for Permissions that require a certain crib to be populated
    /// for the user to have permission to delete rows in the table.
    /// </summary>
    public class CribBinPermissionRuleArgs : RuleArgs
    {
        /// <summary>
        /// Name of the permission that the current user must hold for the crib of the property's
        /// crib_bin value.
        /// </summary>
        private string _permission;

        public CribBinPermissionRuleArgs(string propertyName, string permission)
            : base(propertyName)
        {
            _permission = permission;
        }

        public string Permission
        {
            get { return _permission; }
        }
        /// <summary>
        /// When true, CribBinPermissionRequired checks only where the logical execution location is
        /// the client. When false, it checks everywhere.
        /// </summary>
        private bool	_clientOnly;

        public bool ClientOnly
        {
            get => _clientOnly;
            set => _clientOnly = value;
        }
    }

	/// <summary>
	/// OperationName is stored in the decorated args under the key "Operation".
	/// OperationRequiresValueForNullableField reads it to name the function that an empty field
	/// blocks.
	/// </summary>
	public class OperationRuleArgs : DecoratedRuleArgs
    {
        public OperationRuleArgs(string propertyName, string operationName) : base(propertyName)
        {
            OperationName = operationName;
        }

        public string OperationName
        {
            get { return (string)this["Operation"]; }
            protected set { this["Operation"] = value; }
        }
    }

    public static class CustomRules
    {
        /// <summary>
        /// Error rule for a nullable numeric property read by name and converted to T?. A null
        /// value passes. The args must be IntegerMaxValueRuleArgs or the cast throws. The
        /// comparison goes through Convert.ToInt32, so a value outside the int range throws
        /// OverflowException instead of failing the rule.
        /// </summary>
        public static bool NullableIntegerMaxValue<T>(object target, RuleArgs e)
             where T : struct
        {
            e.Severity = RuleSeverity.Error;

            int maxVal = ((Csla.Validation.CommonRules.IntegerMaxValueRuleArgs)e).MaxValue;

            Nullable<T> value = (Nullable<T>)QueryHelper.ChangeType(Csla.Utilities.CallByName(target, e.PropertyName, CallType.Get), typeof(Nullable<T>));
            if (value.HasValue && Convert.ToInt32(value.Value) > maxVal)
            {
                e.Description = string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_0_MUSTBELESSTHANOREQUALTO_1, RuleArgs.GetPropertyName(target, e), maxVal.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Lower-bound counterpart of NullableIntegerMaxValue, and the args must be
        /// IntegerMinValueRuleArgs. With MinValue 1, null passes, 0 fails and 1 passes.
        /// </summary>
        public static bool NullableIntegerMinValue<T>(object target, RuleArgs e)
            where T : struct
        {
            e.Severity = RuleSeverity.Error;

            int minVal = ((Csla.Validation.CommonRules.IntegerMinValueRuleArgs)e).MinValue;

            Nullable<T> value = (Nullable<T>)QueryHelper.ChangeType(Csla.Utilities.CallByName(target, e.PropertyName, CallType.Get), typeof(Nullable<T>));
            if (value.HasValue && Convert.ToInt32(value.Value) < minVal)
            {
                e.Description = string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_0_MUSTBE_1_ORGREATER, RuleArgs.GetPropertyName(target, e), minVal.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Generic bound check through IComparable. Unlike the integer variants, the property value
        /// is unboxed directly, so it must already be a T? or null, otherwise the cast throws. The
        /// args must be MinValueRuleArgs&lt;T&gt; of the same T.
        /// </summary>
        public static bool NullableMinValue<T>(object target, RuleArgs e)
            where T : struct, IComparable
        {
            e.Severity = RuleSeverity.Error;
            T minValue = ((Csla.Validation.CommonRules.MinValueRuleArgs<T>)e).MinValue;

            Nullable<T> value = (Nullable<T>)Csla.Utilities.CallByName(target, e.PropertyName, CallType.Get);
            if (value.HasValue && value.Value.CompareTo(minValue) < 0)
            {
                e.Description = string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_0_MUSTBE_1_ORGREATER, RuleArgs.GetPropertyName(target, e), minValue.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Upper-bound counterpart of NullableMinValue with the same typing rules. A value equal to
        /// MaxValue passes.
        /// </summary>
        public static bool NullableMaxValue<T>(object target, RuleArgs e)
            where T : struct, IComparable
        {
            e.Severity = RuleSeverity.Error;
            T maxValue = ((Csla.Validation.CommonRules.MaxValueRuleArgs<T>)e).MaxValue;

            Nullable<T> value = (Nullable<T>)Csla.Utilities.CallByName(target, e.PropertyName, CallType.Get);
            if (value.HasValue && value.Value.CompareTo(maxValue) > 0)
            {
                e.Description = string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_0_MUSTBELESSTHANOREQUALTO_1, RuleArgs.GetPropertyName(target, e), maxValue.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same test as NullableIntegerMaxValue, but it is reported as a warning rather than an
        /// error. The value is unboxed without ChangeType, so the property must be T?.
        /// </summary>
        public static bool NullableRecommendedIntegerMaxValue<T>(object target, RuleArgs e)
            where T : struct
        {
            e.Severity = RuleSeverity.Warning;

            int maxVal = ((Csla.Validation.CommonRules.IntegerMaxValueRuleArgs)e).MaxValue;

            Nullable<T> value = (Nullable<T>)Csla.Utilities.CallByName(target, e.PropertyName, CallType.Get);
            if (value.HasValue && Convert.ToInt32(value.Value) > maxVal)
            {
                e.Description = String.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_THERECOMMENDEDVALUEFOR_0_IS_1_ORLESS, RuleArgs.GetPropertyName(target, e), maxVal.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Warning-level lower bound with the same typing rules as
        /// NullableRecommendedIntegerMaxValue.
        /// </summary>
        public static bool NullableRecommendedIntegerMinValue<T>(object target, RuleArgs e)
              where T : struct
        {
            e.Severity = RuleSeverity.Warning;

            int minVal = ((Csla.Validation.CommonRules.IntegerMinValueRuleArgs)e).MinValue;

            Nullable<T> value = (Nullable<T>)Csla.Utilities.CallByName(target, e.PropertyName, CallType.Get);
            if (value.HasValue && Convert.ToInt32(value.Value) < minVal)
            {
                e.Description = string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_THERECOMMENDEDVALUEFOR_0_IS_1_ORGREATER, RuleArgs.GetPropertyName(target, e), minVal.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fails only when a crib_bin is present and the current user lacks the permission for its
        /// crib. Everything is skipped while the "SuspendPermissionChecking" local-context flag is
        /// set. When ClientOnly is true, it is also skipped anywhere other than the client. The
        /// args must be CribBinPermissionRuleArgs.
        /// </summary>
        public static bool CribBinPermissionRequired(object target, RuleArgs e)
        {
            // Cast the custom rule args to our very own CribBinPermissionRuleArgs class.
            CribBinPermissionRuleArgs cribBinRuleArgs = (CribBinPermissionRuleArgs)e;

            if (!AutoLocalContext<bool>.GetCurrent("SuspendPermissionChecking"))
            {
                // Only validate this business rule on the client or if ClientOnly is NOT set to "True".
                if ((!cribBinRuleArgs.ClientOnly) || (ApplicationContext.LogicalExecutionLocation == ApplicationContext.LogicalExecutionLocations.Client))
                {
                    // Get the crib_bin that we are evaluating.
                    string cribBinValue = (string)Csla.Utilities.CallByName(target, cribBinRuleArgs.PropertyName, CallType.Get);

                    // A null or empty crib_bin has no crib to check, so it passes.
                    if (!string.IsNullOrEmpty(cribBinValue))
                    {
                        if (!Data.Security.SecurityMgrProxy.SecurityMgr.CurrentUserHasAccessTo(cribBinRuleArgs.Permission, STATION.CribOf(cribBinValue)))
                        {
                            e.Description = string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_PERMISSION_0_REQUIREDFORCRIBBIN_1, cribBinRuleArgs.Permission, cribBinValue);

                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Custom rule used to make sure that a non-zero value is provided for a field (e.g. OPERATIONid) in
        /// WORK50 and WORKCMPL.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool NonZeroValue(object target, RuleArgs e)
        {
            // Only 0 fails; negative values pass.
            int value = (int)QueryHelper.ChangeType(Csla.Utilities.CallByName(target, e.PropertyName, CallType.Get), typeof(int));
            if (value == 0)
            {
                e.Description = string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_ANONZEROVALUEMUSTBEPROVIDEDFORFIELD_0, RuleArgs.GetPropertyName(target, e));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same test as NonZeroValue; only the message differs, reading as a missing value rather
        /// than a zero.
        /// </summary>
        public static bool NonZeroForeignKeyValue(object target, RuleArgs e)
        {
            int value = (int)QueryHelper.ChangeType(Csla.Utilities.CallByName(target, e.PropertyName, CallType.Get), typeof(int));
            if (value == 0)
            {
                e.Description = string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_AVALUEMUSTBEPROVIDEDFORFIELD_0, RuleArgs.GetPropertyName(target, e));
                return false;
            }

            return true;

        }


        /// <summary>
        /// Fails only on null, so default(T) passes. The property must be T? for the unboxing to
        /// succeed.
        /// </summary>
        public static bool ValueRequiredForNullableField<T>(object target, RuleArgs e)
            where T : struct
        {
            Nullable<T> value = (Nullable<T>)Csla.Utilities.CallByName(target, e.PropertyName, CallType.Get);
            if (!value.HasValue)
            {
                e.Description = string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_AVALUEMUSTBEPROVIDEDFORFIELD_0, RuleArgs.GetPropertyName(target, e));
                return false;
            }

            return true;
        }

        /// <summary>
        /// The args are cast to OperationRuleArgs only when the value is null. Args of another type
        /// therefore surface as an InvalidCastException only on an empty field.
        /// </summary>
        public static bool OperationRequiresValueForNullableField<T>(object target, RuleArgs args)
            where T : struct
        {
            Nullable<T> value = (Nullable<T>)Csla.Utilities.CallByName(target, args.PropertyName, CallType.Get);
            if (!value.HasValue)
            {
                OperationRuleArgs e = (OperationRuleArgs)args;
                e.Description = string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_FUNCTION_0_NOTALLOWEDUNLESSAVALUEISPRESENTINFIELD_1, e.OperationName, RuleArgs.GetPropertyName(target, e));
                return false;
            }

            return true;
        }

        /// <summary>
        /// This rule checks to make sure the specified field is not modified after the record is created.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="target"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool AllowPropertyChangeOnlyIfNew<T>(WORMapperBusinessBase<T> target, RuleArgs e)
            where T : WORMapperBusinessBase<T>
        {
            bool valid = true;

            // New objects may set the field freely; only existing objects with this property dirty
            // fail. The message uses the business type's name.
            if (!target.IsNew && target.IsDirtyProperty(e.PropertyName))
            {
                e.Description = String.Format("Field '{0}' cannot be changed after the {1} record is created.",
                    RuleArgs.GetPropertyName(target, e), typeof(T).Name);
                valid = false;
            }
            return valid;
        }

        /// <summary>
        /// This rule performs string length check if the string value is empty.
        /// This is useful for character fields in database that are declared to be NOT NULL,
        /// yet do not provide default value for it; such a field would default to string.Empty, yet
        /// user must provide an actual value. Since Crib Master always assumes actual value NULL for empty strings,
        /// this has to be verified before new record is attempted to be committed.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool NonEmptyStringMinLength(object target, RuleArgs e)
        {
            // Null and empty pass, so the minimum length applies only to entered text. The args
            // must be what CommonRules.StringMinLength expects.
            String value = (String)Csla.Utilities.CallByName(target, e.PropertyName, CallType.Get);
            return  (String.IsNullOrEmpty(value) || Csla.Validation.CommonRules.StringMinLength(target, e));
        }

        /// <summary>
        /// This rule performs CRIB table existence check on the property to be validated. It assumes that the property 
        /// to be validated has an actual data type of a nullable int; if the value is not null (indicating the FK was completed),
        /// the target CRIB object will be loaded into memory to verify its existence. The rule fails if the CRIB object cannot be loaded.
        /// Condition: foreign key property must be of a nullable int type, e.g. int? FactoryID { get; set; }
        /// Note that Crib caching is used for this validation, hence no worry over referencing multiple CRIB's in multiple rules 
        /// (there will be database query overhead for each rule, however).
        /// </summary>
        /// <param name="target"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool CribExists(object target, RuleArgs e)
        {
            object key = ReflectHelper.GetPropertyValue(target, e.PropertyName);

            if (!EntityKey.IsNull(key, false))
            {
                // The cast requires the property to hold a boxed int, and the lookup goes through
                // the crib cache.
                if (Crib.GetCachedCrib((int)key) == null)
                {
                    e.Description = string.Format(Resource.IDS_MSG_KEYVALUEDOESNOTEXIST, "Crib",RuleArgs.GetPropertyName(target,e),key);
                    // StopProcessing keeps lower-priority rules on this property from running
                    // against a crib that does not exist.
                    e.StopProcessing = true;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// This rule performs site access check on the specific site id property.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool HasSiteAccess(object target, RuleArgs e)
        {
            String siteID = ReflectHelper.GetPropertyValue(target, e.PropertyName) as String;
            bool valid = true;

            if (!String.IsNullOrEmpty(siteID))
            {
                // With no current employee, the check is skipped and the rule passes. Only
                // ACCESS_DENY fails; other access types pass.
                EMPLOYEE e2 = ValviVik.CribMaster.Data.Security.SecurityMgrProxy.SecurityMgr.CurrentEmployee;
                if (e2 != null)
                {
                    byte accessType = e2.GetSiteAccessType(siteID);
                    if (accessType == EmployeeSite.ACCESS_DENY)
                    {
                        e.Description = String.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_MSG_SITEACCESSREQUIRED, siteID);
                        valid = false;
                    }
                }
            }

            return valid;
        }

        /// <summary>
        /// This rule performs email address validation. Regex to identify simple but typical email address
        /// (there are plenty more advanced ones, but this one serves UI input verification purposes).
        /// </summary>
        /// <param name="target"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static bool ValidateEMailAddress(object target, RuleArgs e)
        {
            String eMailAddress = ReflectHelper.GetPropertyValue(target, e.PropertyName) as String;
            bool valid = true;

            if (!String.IsNullOrEmpty(eMailAddress))
            {
                if (!Regex.IsMatch(eMailAddress, ".+@.+\\..+"))
                {
                    e.Description = Resource.IDS_MSG_INVALIDEMAILADDRESS;
                    valid = false;
                }
            }
            return valid;
        }

    }

}
