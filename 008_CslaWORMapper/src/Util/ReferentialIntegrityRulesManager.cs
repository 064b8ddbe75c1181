using System;
using System.Collections.Generic;

namespace Csla.WORMapper.Util
{
    /// <summary>
    /// Manager for referential integrity rules, used as a utility class.
    /// </summary>
    public class ReferentialIntegrityRulesManager
    {
        private List<ReferentialIntegrityRule> _rulesList;

        /// <summary>
        /// </summary>
        public List<ReferentialIntegrityRule> RulesList
        {
            get
            {
                // The list is created on first use, so a new manager reports zero rules rather
                // than null.
                if (_rulesList == null) _rulesList = new List<ReferentialIntegrityRule>();
                return _rulesList;
            }
        }

        /// <summary>
        /// Add a rule without a condition - internal use only.
        /// </summary>
        /// <param name="PrimaryTable"></param>
        /// <param name="ForeignTable"></param>
        /// <param name="PropertyName"></param>
        /// <param name="Flags"></param>
        /// <returns></returns>
        public ReferentialIntegrityRule AddRule(Type PrimaryTable, Type ForeignTable, String PropertyName, IntegrityRule Flags)
        {
            // An empty Condition leaves the rule with no condition.
            return AddRule(PrimaryTable, ForeignTable, PropertyName, Flags, String.Empty);
        }

        /// <summary>
        /// Add a rule - internal use only. 
        /// This is a public method so that it can be called from the generated cs classes.
        /// </summary>
        /// <param name="PrimaryTable"></param>
        /// <param name="ForeignTable"></param>
        /// <param name="PropertyName"></param>
        /// <param name="Flags"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        public ReferentialIntegrityRule AddRule(Type PrimaryTable, Type ForeignTable, String PropertyName, IntegrityRule Flags, String Condition)
        {
            ReferentialIntegrityRule rule = new ReferentialIntegrityRule(PrimaryTable, ForeignTable, PropertyName, Flags);
            if (!String.IsNullOrEmpty(Condition))
                rule.Condition = Condition;

            // Sequence is the position in the list at the time of adding: the first rule gets 0,
            // the third gets 2.
            rule.Sequence = RulesList.Count;
            RulesList.Add(rule);

            return rule;
        }

        /// <summary>
        /// Add a completely constructed rule instance, which might have been deserialized.
        /// </summary>
        /// <param name="rule"></param>
        public void AddRule(ReferentialIntegrityRule rule)
        {
            // This overload keeps the rule's Sequence as given, so it can repeat or skip values
            // that the other overload would assign.
            RulesList.Add(rule);
        }

        /// <summary>
        /// Get a list of relevant rules for a given foreign key table.
        /// </summary>
        /// <param name="foreignType"></param>
        /// <returns></returns>
        public List<ReferentialIntegrityRule> GetRulesForForeignTable(String foreignType)
        {
            List<ReferentialIntegrityRule> result = new List<ReferentialIntegrityRule>();
            foreach (ReferentialIntegrityRule rule in RulesList)
            {
                // Table names are matched ignoring case, so "Item" and "ITEM" select the same
                // rules.
                if (String.Equals(rule.ForeignKeyTable, foreignType, StringComparison.OrdinalIgnoreCase))
                {
                    result.Add(rule);
                }
            }
            return result;
        }

        /// <summary>
        /// Get a list of relevant rules for a given foreign key table.
        /// </summary>
        /// <param name="foreignType"></param>
        /// <returns></returns>
        public List<ReferentialIntegrityRule> GetRulesForForeignTable(Type foreignType)
        {
            return GetRulesForForeignTable(foreignType.Name);
        }

        /// <summary>
        /// Get a list of relevant rules for a given foreign key table.
        /// </summary>
        /// <param name="foreignType"></param>
        /// <returns></returns>
        public ReferentialIntegrityRule GetRuleForForeignTable(Type foreignType, String columnName)
        {
            return GetRuleForForeignTable(foreignType.Name, columnName);
        }

        /// <summary>
        /// Get a list of relevant rules for a given foreign key table.
        /// </summary>
        /// <param name="foreignType"></param>
        /// <returns></returns>
        public ReferentialIntegrityRule GetRuleForForeignTable(String foreignType, String columnName)
        {
            // Only the first rule matching both table and column is returned; null means no match.
            foreach (ReferentialIntegrityRule rule in RulesList)
            {
                if (String.Equals(rule.ForeignKeyTable, foreignType, StringComparison.OrdinalIgnoreCase) && String.Equals(rule.ForeignColumnName, columnName, StringComparison.OrdinalIgnoreCase))
                {
                    return rule;
                }
            }
            return null;
        }
    }
}
