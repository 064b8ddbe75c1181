/*
 * Turns a CSLA BrokenRulesCollection into the text and severity of a DevExpress ErrorInfo, either
 * for one property or for the whole object. GetPropertyError chooses a rule with
 * GetFirstBrokenRule and maps its severity through ConvertErrorSeverity, while GetError sums up
 * every rule and takes the most severe level present.
 */
using DevExpress.XtraEditors.DXErrorProvider;

namespace Csla.WORMapper.Internals
{
    /// <summary>
    /// Helper method class when working with the DXErrorProvider IDataErrorInfo and
    /// a CSLA objects.
    /// </summary>
    public static class DXDataErrorInfo
    {
        #region Common Helper Methods
                
        public static void GetPropertyError(Csla.Validation.BrokenRulesCollection brokenRules,
            string propertyName, DevExpress.XtraEditors.DXErrorProvider.ErrorInfo info)
        {
            // When no rule is found, info is left as it was, so the caller's defaults stand.
            if (brokenRules.Count > 0)
            {
                // Find the first broken rule associated with this property
                Csla.Validation.BrokenRule brokenRule = GetFirstBrokenRule(brokenRules, propertyName);
                if (brokenRule != null)
                {
                    info.ErrorType = ConvertErrorSeverity(brokenRule.Severity);
                    info.ErrorText = brokenRule.Description;
                }
            }
        }
        /// <summary>
        /// An error-severity rule for the property comes first. If there is none and the collection
        /// holds any warning at all, only a warning for this property is accepted; otherwise any
        /// message for it is. Example: a property with only an information message, while another
        /// property has a warning, gets null here.
        /// </summary>
        public static Csla.Validation.BrokenRule GetFirstBrokenRule(Csla.Validation.BrokenRulesCollection brokenRules, string propertyName)
        {
            Csla.Validation.BrokenRule brokenRule = brokenRules.GetFirstBrokenRule(propertyName);
            if (brokenRule == null)
            {
                if (brokenRules.WarningCount > 0) // There is at least one warning, so we can grab the first message
                    brokenRule = brokenRules.GetFirstMessage(propertyName, Csla.Validation.RuleSeverity.Warning);
                else
                    brokenRule = brokenRules.GetFirstMessage(propertyName);
            }
            return brokenRule;
        }
        public static void GetError(Csla.Validation.BrokenRulesCollection brokenRules, DevExpress.XtraEditors.DXErrorProvider.ErrorInfo info)
        {
            // Create a general error message with the following method
            if (brokenRules.Count > 0)
            {
                // The text covers all rules, not just one property. The type follows the most
                // severe level present, with errors checked before warnings.
                info.ErrorText = brokenRules.ToString();
                if (brokenRules.ErrorCount > 0)
                    info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                else if (brokenRules.WarningCount > 0)
                    info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning;
                else
                    info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Information;
            }
            else
            {
                // Only the text is cleared; ErrorType keeps whatever it held before.
                info.ErrorText = string.Empty;
            }
        }
        public static ErrorType ConvertErrorSeverity(Csla.Validation.RuleSeverity severity)
        {
            switch (severity)
            {
                case Csla.Validation.RuleSeverity.Error:
                    return DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                case Csla.Validation.RuleSeverity.Warning:
                    return DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning;
                case Csla.Validation.RuleSeverity.Information:
                    return DevExpress.XtraEditors.DXErrorProvider.ErrorType.Information;
                // Any severity other than the three listed maps to None.
                default:
                    return DevExpress.XtraEditors.DXErrorProvider.ErrorType.None;
            }
        }
        #endregion
    }
}
