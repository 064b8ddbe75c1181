/*
 * Registers and runs CSLA validation rules for the user fields of objects that expose a user value
 * prefix. Each property name is that prefix plus the FieldName of an entry in
 * UserTableInfoList.GlobalList, and each rule receives a UserFieldRuleArgs carrying that entry and
 * a context. ValidateUserField checks use, required state, table existence, active state and site
 * match, and for targets with a user table data cache it also fills or clears the cached related
 * object. ValidateUserFieldDependency runs at a higher priority value and checks that a value fits
 * the value it depends on, either another user field or the employee.
 */
using System;
using Csla.Validation;
using Wilson.ORMapper;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data.Properties;
using Csla;
using Csla.WORMapper.Util;
using Csla.WORMapper;
using Csla.WORMapper.Validation;


namespace ValviVik.CribMaster.Data.Validation
{
    #region rule args
    public class UserFieldRuleArgs : RuleArgs
    {
        public UserFieldRuleArgs(string propertyName, UserTableInfo u, UserTableInfo.context context)
            : base(propertyName)
        {
            _context = context;
            _utInfo = u;
            // Inactive referenced records default to a warning; callers can set another severity
            // after construction, and ValidateUserField applies it.
            InactiveSeverity = RuleSeverity.Warning;
        }

        public UserTableInfo FieldInfo
        {
            get { return _utInfo; }
        }

        public UserTableInfo.context Context
        {
            get { return _context; }
        }

        public RuleSeverity InactiveSeverity
        {
            get;
            set;
        }

        private UserTableInfo _utInfo;
        private UserTableInfo.context _context;
    }
    #endregion rule args

    public class UserFieldRules
    {
        /// <summary>
        /// Priority given to every dependency rule so that it runs after the default-priority
        /// ValidateUserField rules, whose broken state it reads.
        /// </summary>
        public const int DYNAMICFILTERRULEPRIORITY = 100;


        /// <summary>
        /// Adds the generic user field validation rules for the target.
        /// </summary>
        public static void AddValidationRules(IUserValuePrefix target, ValidationRules rules, UserTableInfo.context context)
        {
            AddValidationRules(target, rules, context, null);
        }
        /// <summary>
        /// Adds the generic user field validation rules for the target.
        /// </summary>
        public static void AddValidationRules(IUserValuePrefix target, ValidationRules rules, UserTableInfo.context context, Action<String> process)
        {
            // The rule for each entry validates the property named by this prefix followed by that
            // entry's FieldName.
            String userFieldPrefix = UserTableInfo.GetUserFieldPrefix(target);

            // One rule per global list entry; reading GlobalList here may trigger its first
            // database load.
            for (int i = 0; i < UserTableInfoList.GlobalList.Count; ++i)
            {
                UserTableInfo uTableInfo = UserTableInfoList.GlobalList[i];
                String propertyName = userFieldPrefix + uTableInfo.FieldName;
                rules.AddRule(ValidateUserField, new UserFieldRuleArgs(userFieldPrefix + uTableInfo.FieldName, uTableInfo, context));
                // The optional callback receives each property name after its rule has been added.
                if (process != null) process(propertyName);
            }
        }

        public static void AddDynamicFilteringValidationRules(IUserValuePrefix target, ValidationRules rules, UserTableInfo.context context, string EmployeeIDProperty)
        {
            String userFieldPrefix = UserTableInfo.GetUserFieldPrefix(target);

            // Walks a fixed six positions of the global list, the same six entries its fetch loads
            // when no list is cached.
            for (int i = 0; i < 6; ++i)
            {
                UserTableInfo uTableInfo = UserTableInfoList.GlobalList[i];

                rules.AddRule(ValidateUserFieldDependency,
                    new UserFieldRuleArgs(userFieldPrefix + uTableInfo.FieldName, uTableInfo, context),
                    DYNAMICFILTERRULEPRIORITY);

                // For a dependent field, a change to what it depends on reruns this field's rules:
                // GetFromIDType 7 ties it to the employee property, and any other value N ties it
                // to the user field at GlobalList position N-1.
                if (uTableInfo.IsDependentItem)
                {
                    // employee selected is the dependent member that is not the user field
                    if (uTableInfo.GetFromIDType == 7)
                    {
                        // With no employee property name, no dependency is registered, so an
                        // employee change does not revalidate this field.
                        if (!string.IsNullOrEmpty(EmployeeIDProperty))
                            rules.AddDependentProperty(EmployeeIDProperty, target.UserValuePrefix + uTableInfo.FieldName);
                    }
                    else
                    {
                        // For example, GetFromIDType 2 makes this field depend on the property
                        // built from GlobalList[1].FieldName.
                        rules.AddDependentProperty(target.UserValuePrefix + UserTableInfoList.GlobalList[uTableInfo.GetFromIDType - 1].FieldName, target.UserValuePrefix + uTableInfo.FieldName);
                    }
                }

            }

        }
        /// <summary>
        /// Validates user field.
        /// </summary>
        /// <param name="target">Target object.</param>
        /// <param name="args">Rule args.</param>
        /// <returns>True if valid, false if not.</returns>
        public static bool ValidateUserField(object target, RuleArgs args)
        {
            UserFieldRuleArgs e = (UserFieldRuleArgs)args;
            // A null or non-string property value becomes null here and is then treated as empty.
            string uValue = ReflectHelper.GetPropertyValue(target, e.PropertyName) as string;
            return ValidateUserField(target, e, uValue);
        }

        public static bool ValidateUserField(object target, UserFieldRuleArgs e, string uValue)
        {
            bool isValid = true;
            bool isCachedObject = target is IUserTableDataCache;
            // isCacheLoaded is true when the target has a user table data cache whose
            // IsCacheLoaded is false, and then the rule passes with no checks. Past this return
            // isCacheLoaded is false, so each later test of isCachedObject && !isCacheLoaded
            // equals isCachedObject.
            bool isCacheLoaded = isCachedObject && !((IUserTableDataCache)target).IsCacheLoaded;
            if (isCacheLoaded)
                return true;

            UserTableInfo.context context = e.Context;
            // Rules registered with fAny take their context from the target when it supplies one;
            // otherwise fAny stays and relaxes the checks below.
            if ((e.Context == UserTableInfo.context.fAny) && (target is IUserTableContext))
            {
                context = ((IUserTableContext)target).UserTableContext;
            }

            // An unused field must be empty; under fAny a leftover value yields only a warning.
            if (!e.FieldInfo.IsUsed(context))
            {
                if (!string.IsNullOrEmpty(uValue))
                {
                    e.Description = string.Format(Resource.IDS_FIELD_0_ISNOTCURRENTLYBEINGUSEDANDMUSTBEEMPTY,
                        e.FieldInfo.FieldName);
                    if (context == UserTableInfo.context.fAny)
                        e.Severity = RuleSeverity.Warning;
                    isValid = false;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(uValue))
                {
                    // Emptying the field also clears the cached related object at this field's
                    // table index.
                    if (isCachedObject && !isCacheLoaded)
                        ((IUserTableDataCache)target).UserTableDataCache[e.FieldInfo.TableIndex] = null;

                    // Required checks apply only under a concrete context, never under fAny.
                    if ((context != UserTableInfo.context.fAny) && e.FieldInfo.IsRequired(context))
                    {
                        e.Description = string.Format(Resource.IDS_FIELD_0_ISREQUIREDANDCANNOTBEEMPTY,
                            e.FieldInfo.Name);
                        isValid = false;
                    }
                }
                else if (e.FieldInfo.IsTableEntry)
                {
                    bool isCached = false;
                    if (isCachedObject && !isCacheLoaded)
                    {
                        // When the cached object's primary key equals the typed value, the
                        // existence lookup below is skipped.
                        IPrimaryKey userValue = ((IUserTableDataCache)target).UserTableDataCache[e.FieldInfo.TableIndex] as IPrimaryKey;
                        if (userValue != null && uValue.Equals(userValue.GetPrimaryKeyValue()))
                            isCached = true;
                    }

                    // Otherwise ValueExists must find the value in the field's table, or the rule
                    // fails.
                    if (!isCached && !e.FieldInfo.ValueExists(uValue))
                    {
                        e.Description = string.Format(Resource.IDS_0_RECORDWITHKEYVALUE_1_DOESNOTEXISTSELECTANEXISTINGVALUE,
                            e.FieldInfo.Name, uValue);
                        isValid = false;
                    }

                    // With a cache, a failed value clears the slot; a valid one loads the related
                    // object, stores it in the slot, and then has its active state, site and key
                    // checked.
                    if (isCachedObject && !isCacheLoaded)
                    {
                        if (!isValid)
                            ((IUserTableDataCache)target).UserTableDataCache[e.FieldInfo.TableIndex] = null;
                        else
                        {
                            IPrimaryDescription userValue = e.FieldInfo.GetObject(uValue) as IPrimaryDescription;
                            ((IUserTableDataCache)target).UserTableDataCache[e.FieldInfo.TableIndex] = userValue;

                            // We have the defered referenceable object loaded, now we need to validate that it is active
                            if (userValue is IActiveRecord)
                            {
                                if (!((IActiveRecord)userValue).IsActiveRecord)
                                {
                                    isValid = false;
                                    // An inactive record fails with InactiveSeverity, which is a
                                    // warning unless the args were changed.
                                    e.Severity = e.InactiveSeverity;
                                    e.Description = string.Format(Resource.IDS_0_ISINACTIVE,
                                        userValue.ToString());
                                }
                            }

                            // deal with site filtering
                            if ((target is ISiteIDContext) && (userValue is ISiteIDContext) && GlobalSettingsCache.EnableSiteFiltering)
                            {
                                string userValueSiteID = (userValue as ISiteIDContext).GetSiteID();
                                // The site check is skipped when site filtering is off or when the
                                // related record's site is empty or "DEFAULT"; otherwise the two
                                // site IDs must match exactly, since string Equals is
                                // case-sensitive, and a mismatch is an error.
                                if (!"DEFAULT".Equals(userValueSiteID) && !string.IsNullOrEmpty(userValueSiteID))
                                {
                                    if (!userValueSiteID.Equals((target as ISiteIDContext).GetSiteID()))
                                    {
                                        isValid = false;
                                        e.Severity = RuleSeverity.Error;
                                        e.Description = string.Format(Resource.IDS_0_1_HAVINGSITEID_2_CANNOTBEUSEDWITHRECORD_3_HAVINGSITEID_4,
                                            e.FieldInfo.Name, userValue, userValueSiteID, target, (target as ISiteIDContext).GetSiteID());
                                    }
                                }
                            }

                            if (userValue is IPrimaryKey)
                            {
                                object keyValue = (userValue as IPrimaryKey).GetPrimaryKeyValue();
                                // When the loaded key differs from the typed value, including when
                                // the key is not a string, the property is overwritten with the
                                // stored key.
                                if (!uValue.Equals(keyValue))
                                {
                                    ReflectHelper.SetPropertyValue(target, e.PropertyName, keyValue);
                                }
                            }
                        }
                    }
                    
                }
            }
            return isValid;
        }

        public static bool ValidateUserFieldDependency(object target, RuleArgs args)
        {
            UserFieldRuleArgs e = (UserFieldRuleArgs)args;
            UserTableInfo uTableInfo = e.FieldInfo;
            bool isValid = true;

            // Only dependent fields are checked; every other field passes.
            if (uTableInfo.IsDependentItem)
            {
                // The check runs only for a non-empty value whose own ValidateUserField rule is
                // not broken, and the cast below requires the target to be a Csla BusinessBase.
                String uValue = ReflectHelper.GetPropertyValue(target, e.PropertyName) as string;
                // if self fails validation do not check dependency
                if (!string.IsNullOrEmpty(uValue) && !BrokenRulesAnalyzer.RuleIsBroken(((Csla.Core.BusinessBase)target).BrokenRulesCollection, "ValidateUserField", e.PropertyName))
                {
                    // if empty do not bother; UserField Validation will serve the purpose better
                    if (isValid && e.FieldInfo.IsDependentItem && !string.IsNullOrEmpty(uValue))
                    {
                        // we have to do database access (OR/M) to get description for the value,
                        // server initiated
                        SQLFilterBuilder filter = new SQLFilterBuilder();
                        // The filter selects the row whose ID is this value, and
                        // AppendUserDependencyFilter then adds the condition on the key it depends
                        // on.
                        filter.AppendFormat("ID={0}", uValue);
                        string uKey = string.Empty;
                        int dependentTable = uTableInfo.GetFromIDType;
                        // For type 7 the key is the target's employee ID; a target without one
                        // passes on the server and elsewhere is filtered with an empty key.
                        if (dependentTable == 7)
                        {
                            if (target is IEmployeeIDContext)
                                uKey = ((IEmployeeIDContext)target).GetEmployeeID();
                            else
                            {
                                if (ApplicationContext.LogicalExecutionLocation == ApplicationContext.LogicalExecutionLocations.Server)
                                    return true;
                            }
                            UserTableInfo.AppendUserDependencyFilter(filter, uKey, dependentTable, uTableInfo.TableNumber);

                        }
                        else
                        {
                            // Any other type N reads the target's user field at GlobalList
                            // position N-1; for example, 3 reads the property named from
                            // GlobalList[2].FieldName.
                            int dependentIndex = dependentTable - 1;
                            
                            uKey = (string)ReflectHelper.GetPropertyValue(target, ((IUserValuePrefix)target).UserValuePrefix + UserTableInfoList.GlobalList[dependentIndex].FieldName);
                            UserTableInfo.AppendUserDependencyFilter(filter, uKey, dependentTable, uTableInfo.TableNumber);
                        }

                        // No matching row means the pair is not allowed; the error names the
                        // dependency's table, or "Employee" for type 7, together with the key
                        // used.
                        if (null == uTableInfo.GetFirst(filter.GetFilterString(), string.Empty, filter.Parameters))
                        {
                            e.Description = string.Format(Resource.IDS_0_CANNOTBEUSEDWITH_1_VALUE_2,
                                uValue, 
                                dependentTable == 7 ? "Employee" : UserTableInfoList.GlobalList[dependentTable - 1].Name, uKey);
                            e.Severity = RuleSeverity.Error;
                            isValid = false;
                        }
                    }
                }
            }

            return isValid;
        }


    }
}
