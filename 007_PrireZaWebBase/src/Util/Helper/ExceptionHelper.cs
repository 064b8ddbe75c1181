using System;
using System.Collections.Generic;
using Csla.Validation;
using Csla.WORMapper.Validation;

namespace PrireZa.Web.Base.Util.Helper
{
    /// <summary>
    /// Texts of the broken rules of a business object and the objects it holds, for the pages
    /// that ask the user to confirm warnings or show the errors.
    /// </summary>
    public static class ExceptionHelper
    {
        /// <summary>
        /// The error texts go to errors, the warning texts to warnings; true when there is either
        /// (something to show before saving).
        /// </summary>
        public static bool ShowWarningsOrErrors(object businessObject, ref string errors, ref string warnings)
        {
            string newErrors = string.Empty;
            string newWarnings = string.Empty;

            foreach (Csla.Core.BusinessBase bo in BrokenObjectsCollection.Create(businessObject, RuleSeverity.Warning))
            {
                newErrors += BrokenRulesAnalyzer.GetErrorString(bo.BrokenRulesCollection, Environment.NewLine, r => r.Severity == RuleSeverity.Error);
                newWarnings += BrokenRulesAnalyzer.GetErrorString(bo.BrokenRulesCollection, Environment.NewLine, r => r.Severity == RuleSeverity.Warning);
            }

            errors += newErrors;
            warnings += newWarnings;
            return newErrors.Length > 0 || newWarnings.Length > 0;
        }

        /// <summary>
        /// Adds the error and warning rules to brokenRules and, for an invalid object, its first
        /// error text to errorStatus; true when there is any.
        /// </summary>
        public static bool ShowWarningsOrErrors(object businessObject, bool isValid, ref string errorStatus, ref List<BrokenRule> brokenRules)
        {
            List<BrokenRule> rules = BrokenRulesAnalyzer.GetBrokenRules(businessObject, RuleSeverity.Warning);
            if (brokenRules == null)
                brokenRules = new List<BrokenRule>();
            brokenRules.AddRange(rules);

            string message;
            if (!isValid && BrokenRulesAnalyzer.GetFirstBrokenRule(businessObject, RuleSeverity.Error, out message))
                errorStatus += message;

            return rules.Count > 0;
        }

        /// <summary>
        /// The text of the first object with an error; true when there is one.
        /// </summary>
        public static bool GetFirstError(object businessObject, ref string error)
        {
            return GetFirstBrokenRule(businessObject, RuleSeverity.Error, ref error);
        }

        public static bool GetFirstBrokenRule(object businessObject, RuleSeverity severity, ref string message)
        {
            string text;
            bool found = BrokenRulesAnalyzer.GetFirstBrokenRule(businessObject, severity, out text);
            if (found)
                message = text;
            return found;
        }
    }
}
