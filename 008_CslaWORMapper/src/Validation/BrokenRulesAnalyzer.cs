#pragma warning disable 1591

using System.Collections.Generic;
using System.Linq;

namespace Csla.WORMapper.Validation
{
    using Csla.Core;
    using Csla.Validation;
    using Csla.WORMapper.Util;
    using System;

    /// <summary>
    /// This class is used to process Business Object that have broken business rules.
    /// It provides methods to search for broken business rules by name, clear specified broken rules, 
    /// as well as attempt to repair broken business rules by invoking corresponding methods and recheck rules.
    /// </summary>
    public class BrokenRulesAnalyzer
    {
        /// <summary>
        /// Class for storing a repair method for a specific method
        /// </summary>
        public class RuleRepairMethod
        {
            /// <summary>
            /// The object type to which this Rule applies
            /// </summary>
            /// <param name="sourceType"></param>
            /// <param name="methodName"></param>
            /// <param name="repairMethod"></param>
            public RuleRepairMethod(Type sourceType, string methodName, Func<BusinessBase, BrokenRule, bool> repairMethod)
            {
                SourceType = sourceType;
                MethodName = methodName;
                RepairMethod = repairMethod;
            }
            /// <summary>
            /// The method name that contains the rule
            /// </summary>
            public string MethodName { get; protected set; }
            /// <summary>
            /// The type of object that contains the rule
            /// </summary>
            public Type SourceType { get; protected set; }
            /// <summary>
            /// The repair method
            /// </summary>
            public Func<BusinessBase, BrokenRule, bool> RepairMethod { get; protected set; }
        }

        /// <summary>
        /// Created lazily, so FindRuleRepairMethod checks the field directly and treats null as no
        /// registered methods.
        /// </summary>
        List<RuleRepairMethod> _repairList = null;
        /// <summary>
        /// List of repair methods
        /// </summary>
        private List<RuleRepairMethod> RepairMethodList
        {
            get
            {
                if (_repairList == null) _repairList = new List<RuleRepairMethod>();
                return _repairList;
            }
        }
        /// <summary>
        /// Add a repair method for a specific object type
        /// </summary>
        /// <param name="sourceType">The type of BO/object to process</param>
        /// <param name="methodName">The name of the broken rule to repair</param>
        /// <param name="repairMethod">The method to repair the rule</param>
        public void AddRuleRepairMethod(Type sourceType, string methodName, System.Func<BusinessBase, bool> repairMethod)
        {
            // The one-argument repair method is wrapped so every entry has the same two-argument
            // signature; the broken rule is ignored.
            RepairMethodList.Add(
                new RuleRepairMethod(sourceType, methodName, 
                delegate(BusinessBase bo, BrokenRule rule)
                    {
                        return repairMethod(bo);
                    }
                ));
        }

        /// <summary>
        /// Add a repair method for a specific object type
        /// </summary>
        /// <param name="sourceType">The type of BO/object to process</param>
        /// <param name="methodName">The name of the broken rule to repair</param>
        /// <param name="repairMethod">The method to repair the rule</param>
        public void AddRuleRepairMethod(Type sourceType, string methodName, System.Func<BusinessBase, BrokenRule, bool> repairMethod)
        {
            RepairMethodList.Add(new RuleRepairMethod(sourceType, methodName, repairMethod));
        }

        /// <summary>
        /// Find a repair method for a specific broken rule
        /// </summary>
        /// <param name="sourceType">The type of BO/object to process</param>
        /// <param name="methodName">The name of the broken rule to repair</param>
        public RuleRepairMethod FindRuleRepairMethod(Type sourceType, string methodName)
        {
            if (_repairList != null)
            {
                foreach (RuleRepairMethod rrm in _repairList)
                {
                    // Matches the exact runtime type only, so a method registered for a base type
                    // does not apply to subclasses. The method name comparison ignores case under
                    // the current culture.
                    if ((sourceType == rrm.SourceType) &&
                        methodName.Equals(rrm.MethodName, System.StringComparison.CurrentCultureIgnoreCase))
                        return rrm;
                }
            }
            // Null means no repair method is registered for this type and rule method.
            return null;
        }

        /// <summary>
        /// Checks if this business rule can be repaired according to the list of repair methods that
        /// have been added with AddRuleRepairMethod.
        /// </summary>
        /// <param name="BO"></param>
        /// <returns>True if the BO contains no unrepairable broken rules,
        /// False if the BO contains broken rules that can't be repaired</returns>
        public bool CanRepairObject(BusinessBase BO)
        {
            return CanRepairObject(BO, RuleSeverity.Error);
        }

        /// <summary>
        /// Checks if this business rule can be repaired according to the list of repair methods that
        /// have been added with AddRuleRepairMethod.
        /// </summary>
        /// <param name="BO"></param>
        /// <param name="maxSeverity"></param>
        /// <returns>True if the BO contains no unrepairable broken rules,
        /// False if the BO contains broken rules that can't be repaired</returns>
        public bool CanRepairObject(BusinessBase BO, RuleSeverity maxSeverity)
        {
            bool canRepair = true;
            // A valid object can still have Warning or Information rules, so those are inspected
            // only when the caller's limit reaches them.
            if ((BO.IsValid == false) || (maxSeverity >= RuleSeverity.Warning))
            {
                foreach (BrokenRule rule in BO.BrokenRulesCollection)
                {
                    // Rules less severe than maxSeverity are ignored; one rule without a repair
                    // method is enough to return false.
                    if (rule.Severity <= maxSeverity)
                    {
                        RuleDescription rDesc = new RuleDescription(rule.RuleName);
                        if (FindRuleRepairMethod(BO.GetType(), rDesc.MethodName) == null)
                        {
                            canRepair = false;
                            break;
                        }
                    }
                }
            }
            return canRepair;
        }

        /// <summary>
        /// Attempts to repair this BO by calling repair methods associated with the BO's
        /// broken rules. 
        /// </summary>
        /// <param name="BO"></param>
        /// <returns>True if the BO was repaired successfully,
        /// False if there are unrepaired broken rules</returns>
        public bool RepairObject(BusinessBase BO)
        {
            BrokenRule unfixed;
            return RepairObject(BO, out unfixed);
        }

        /// <summary>
        /// Attempts to repair this BO by calling repair methods associated with the BO's
        /// broken rules. 
        /// </summary>
        /// <param name="BO"></param>
        /// <param name="unfixed">When return value is false, the rule that could not be repaired</param>
        /// <returns>True if the BO was repaired successfully,
        /// False if there are unrepaired broken rules</returns>
        public bool RepairObject(BusinessBase BO, out BrokenRule unfixed)
        {
            bool allFixed = true;
            unfixed = null;
            if (BO.IsValid == false)
            {
                // The broken rules are copied first because repair methods may change the live
                // collection while it is being iterated.
                List<BrokenRule> brokenRules = new List<BrokenRule>(BO.BrokenRulesCollection);

                foreach (BrokenRule rule in brokenRules)
                {
                    // An earlier repair may have cleared this rule already, so it is skipped when
                    // it is no longer in the live collection.
                    if (BO.BrokenRulesCollection.Contains(rule))
                    {
                        RuleDescription rDesc = new RuleDescription(rule.RuleName);
                        RuleRepairMethod foundRRM = FindRuleRepairMethod(BO.GetType(), rDesc.MethodName);

                        // Rules with no repair method are skipped and do not make the result
                        // false. The method can return true while broken rules remain.
                        if (foundRRM != null)
                        {
                            allFixed = foundRRM.RepairMethod(BO, rule);

                            // Stops at the first failed repair and reports that rule through
                            // unfixed.
                            if (!allFixed)
                            {
                                unfixed = rule;
                                break;
                            }
                        }
                    }
                }
            }
            return allFixed;
        }

        /// <summary>
        /// Determines if the specified rule is broken.
        /// </summary>
        /// <param name="rules">The rules.</param>
        /// <param name="methodName">Name of the method.</param>
        /// <returns></returns>
        public static bool RuleIsBroken(BrokenRulesCollection rules, string methodName)
        {
            return RuleIsBroken(rules, methodName, string.Empty);
        }

        /// <summary>
        /// Determines if the specified rule is broken.
        /// </summary>
        /// <param name="rules">The rules.</param>
        /// <param name="methodName">Name of the method.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>
        /// 	<c>true</c> if [is rule broken] [the specified rules]; otherwise, <c>false</c>.
        /// </returns>
        public static bool RuleIsBroken(BrokenRulesCollection rules, string methodName, string propertyName)
        {
            BrokenRule brokenRule = FindBrokenRule(rules, methodName, propertyName);
            // An empty property name matches a broken rule on any property.
            return !(null == brokenRule);
        }

        /// <summary>
        /// Finds the broken rule.
        /// </summary>
        /// <param name="rules">The rules.</param>
        /// <param name="methodName">Name of the method.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns></returns>
        public static BrokenRule FindBrokenRule(BrokenRulesCollection rules, string methodName, string propertyName)
        {
            foreach (BrokenRule rule in rules)
            {
                RuleDescription r = new RuleDescription(rule.RuleName);
                // Only the method part of the rule name is compared, ignoring case, so rules from
                // different rule objects with the same method name all match.
                if (r.MethodName.Equals(methodName, System.StringComparison.OrdinalIgnoreCase))
                {
                    // Property names are compared exactly and case-sensitively, unlike method
                    // names.
                    if (string.IsNullOrEmpty(propertyName) || propertyName.Equals(rule.Property))
                    {
                        return rule;
                    }
                }
            }
            return null;
        }

		/// <summary>
		/// Clears the broken rules.
		/// </summary>
		/// <param name="rules">The rules.</param>
		/// <param name="minSeverity">The min severity.</param>
		public static void ClearBrokenRules(BrokenRulesCollection rules, RuleSeverity minSeverity)
		{
			// Iterates backwards so removing by index does not shift items that are still to be
			// visited.
			for (int i = rules.Count - 1; i >= 0; i--)
			{
				BrokenRule rule = rules[i];
				// Here minSeverity means the least severe value kept. For example, Warning removes
				// Warning and Information, and keeps Error.
				if (rule.Severity >= minSeverity)
					rules.RemoveAtDirect(i);
			}
		}

        /// <summary>
        /// Removes the broken rule.
        /// </summary>
        /// <param name="rules">The rules.</param>
        /// <param name="methodName">Name of the method.</param>
        public static void RemoveBrokenRule(BrokenRulesCollection rules, string methodName)
        {
            RemoveBrokenRule(rules, methodName, string.Empty);
        }

        /// <summary>
        /// Removes the broken rules.
        /// </summary>
        /// <param name="rules">The rules.</param>
        /// <param name="minSeverity">The min severity.</param>
        /// <returns></returns>
        public static bool RemoveBrokenRules(BrokenRulesCollection rules, RuleSeverity minSeverity)
        {
            return RemoveBrokenRules(
                rules,
                delegate(BrokenRule rule, RuleDescription r)
                {
                    return (rule.Severity >= minSeverity);
                }
            );
        }

        /// <summary>
        /// Removes the broken rule.
        /// </summary>
        /// <param name="rules">The rules.</param>
        /// <param name="methodName">Name of the method.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns></returns>
        public static bool RemoveBrokenRule(BrokenRulesCollection rules, string methodName, string propertyName)
        {
            return RemoveBrokenRules(
                rules,
                delegate(BrokenRule rule, RuleDescription r)
                {
                    return (r.MethodName.Equals(methodName, System.StringComparison.OrdinalIgnoreCase) && 
                                (string.IsNullOrEmpty(propertyName) || propertyName.Equals(rule.Property))
                    );
                }
            );
        }

        /// <summary>
        /// Removes the broken rules.
        /// </summary>
        /// <param name="rules">The rules.</param>
        /// <param name="decide">The decide.</param>
        /// <returns></returns>
        public static bool RemoveBrokenRules(BrokenRulesCollection rules, System.Func<BrokenRule, RuleDescription, bool> decide)
        {
            bool removedRules = false;
            // Backwards iteration keeps the remaining indices valid after RemoveAtDirect.
            for (int i = rules.Count - 1; i >= 0; i--)
            {
                BrokenRule rule = rules[i];
                RuleDescription r = new RuleDescription(rule.RuleName);
                if (decide(rule, r))
                {
                    rules.RemoveAtDirect(i);
                    removedRules = true;
                }
            }
            return removedRules;
        }

        /// <summary>
        /// Rechecks the rules.
        /// </summary>
        /// <param name="rules">The rules.</param>
        /// <param name="list">The list.</param>
        /// <param name="decide">The decide.</param>
        public static void RecheckRules(ValidationRules rules, BrokenRulesCollection list, System.Func<BrokenRule, bool> decide)
        {
            if (list.Count > 0)
            {
                // Each property is rechecked once, even when it has several matching broken rules.
                List<string> propertiesChecked = new List<string>();
                foreach (BrokenRule rule in list)
                {
                    if (decide(rule))
                    {
                        if (!propertiesChecked.Contains(rule.Property))
                            propertiesChecked.Add(rule.Property);
                    }
                }
                // Rechecking runs after the loop because CheckRules changes the broken-rules list,
                // which must not change while it is enumerated.
                foreach (string prop in propertiesChecked)
                {
                    rules.CheckRules(prop);
                }
            }
        }

        /// <summary>
        /// Rechecks the rules.
        /// </summary>
        /// <param name="rules">The rules.</param>
        /// <param name="list">The list.</param>
        public static void RecheckRules(ValidationRules rules, BrokenRulesCollection list)
        {
            RecheckRules(rules, list, delegate(BrokenRule x) { return true; });
        }

        /// <summary>
        /// Rechecks the rules.
        /// </summary>
        /// <param name="source">The source.</param>
        public static void RecheckRules(ICslaValidation source)
        {
            RecheckRules(source, delegate(BrokenRule x) { return true; });
        }

        /// <summary>
        /// Rechecks the rules.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="decide">The decide.</param>
        public static void RecheckRules(ICslaValidation source, System.Func<BrokenRule, bool> decide)
        {
            RecheckRules(source.ValidationRules, source.BrokenRulesCollection, decide);
        }

        /// <summary>
        /// Gets the first broken rule.
        /// </summary>
        /// <param name="bo">The Business Object.</param>
        /// <param name="message">The message, if any.</param>
        /// <returns></returns>
        public static bool GetFirstBrokenRule(object bo, out string message)
        {
            return GetFirstBrokenRule(bo, RuleSeverity.Error, out message);
        }

        /// <summary>
        /// Gets the first broken rule.
        /// </summary>
        /// <param name="bo">The Business Object.</param>
        /// <param name="severity">the max severity</param>
        /// <param name="message">The message, if any.</param>
        /// <returns></returns>
        public static bool GetFirstBrokenRule(object bo, RuleSeverity severity, out string message)
        {
            bool hasBrokenRules = false;
            message = string.Empty;
            // The first broken object in graph order supplies the message, and it may be a child
            // rather than bo itself.
            BrokenObjectsCollection boBOC = BrokenObjectsCollection.Create(bo, severity);
            if (boBOC.Count > 0)
            {
                message = GetErrorString(boBOC[0].BrokenRulesCollection, Environment.NewLine, severity);
                // If every qualifying description is empty, a generic message naming the first
                // rule is built, even when that rule's severity is outside the filter.
                if (string.IsNullOrEmpty(message))
                    message = string.Format("Unknown error in object type '{0}', value '{1}', rule [{2}]", 
                        bo.GetType(), bo.ToString(), boBOC[0].BrokenRulesCollection[0].RuleName);
                hasBrokenRules = true;
            }
            return hasBrokenRules;
        }

        /// <summary>
        /// All rules of each broken object are returned without a severity filter. Severity only
        /// decides which objects are included. Ignored names must match the full rule name.
        /// </summary>
        public static List<BrokenRule> GetBrokenRules(object bo, RuleSeverity severity, string[] rulesToIgnore = null)
        {
            List<BrokenRule> listBrokenRules = new List<BrokenRule>();
            BrokenObjectsCollection boBOC = BrokenObjectsCollection.Create(bo, severity);
            foreach (BusinessBase brokenObject in boBOC)
                foreach(BrokenRule br in brokenObject.BrokenRulesCollection)
                    if(rulesToIgnore==null || !rulesToIgnore.Contains(br.RuleName))
                        listBrokenRules.Add(br);
            return listBrokenRules;
        }

        /// <summary>
        /// Gets the error string.
        /// </summary>
        /// <param name="rules">The rules.</param>
        /// <param name="separator">The separator.</param>
        /// <param name="severity">The severity.</param>
        /// <returns></returns>
        public static string GetErrorString(BrokenRulesCollection rules, string separator, RuleSeverity severity)
        {
            return GetErrorString(
                rules,
                separator,
                delegate(BrokenRule x)
                {
                    return (x.Severity <= severity);
                }
            );
        }

        /// <summary>
        /// Gets the error string.
        /// </summary>
        /// <param name="rules">The rules.</param>
        /// <param name="separator">The separator.</param>
        /// <param name="decide">The decide.</param>
        /// <returns></returns>
        public static string GetErrorString(BrokenRulesCollection rules, string separator, System.Func<BrokenRule, bool> decide)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            bool first = true;
            foreach (BrokenRule rule in rules)
            {
                if (decide(rule))
                {
                    // The separator is written for every qualifying rule after the first, even
                    // when its description is skipped as a duplicate, so separators can repeat.
                    if (first)
                        first = false;
                    else
                        sb.Append(separator);

                    // A description that already appears anywhere in the text, even as a
                    // substring, is not added again.
                    if (!sb.ToString().Contains(rule.Description))
                        sb.Append(rule.Description);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Determine if a rule should be repeated as false (cancelled) or not.
        /// <para>IMPORTANT! Call this method ONLY when you are knowingly throwing away an old pending broken rule message (see example below)</para>
        /// If a broken rule is found its severity and message will be copied into the passed RuleArgs
        /// object, because CSLA rechecks a broken rule "as is" (with same message and same severity) without 
        /// calling the rule again. This in effect maintains the old broken rule stuck on the validationrules object, forever.
        /// Replacing the message/severity in the passed RuleArgs with those of the old broken rule ensures that the rule
        /// when rechecked will work similarly without having to do extra trickery to restore the correct severity.
        /// <example>
        /// For example, property Address is not required and will not show error. 
        /// The user enters nothing in the address field, broken rule is created (warning) and button is disabled, user fixes it by entering something into Address.
        /// The button will still be disabled even though technically the business object is valid; the Broken rule cache still contains the old broken rule that was already resolved by the user.
        /// Calling this method for the Address property on form exit before any data saving occurs without calling this method
        /// </example>
        /// </summary>
        /// <remarks>The caller should keep in mind that the broken rule is repeated only if it resulted in a broken rule before (not much logic in here, just checks for existence of the broken rule and does no verification of actual value or contents of the field)</remarks>
        /// <param name="rules"></param>
        /// <param name="ruleName">the broken rule to search</param>
        /// <param name="e">original RuleArgs</param>
        /// <returns></returns>
        public static bool RepeatBrokenRule(BrokenRulesCollection rules, string ruleName, RuleArgs e)
        {
            // The lookup is by method name on any property. A match means the rule stays broken,
            // using the old description and severity.
            BrokenRule br = FindBrokenRule(rules, ruleName, string.Empty);
            if (br != null)
            {
                e.Description = br.Description;
                e.Severity = br.Severity;
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
