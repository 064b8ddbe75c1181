using Csla.Core;
using Csla.Validation;
using Csla.WORMapper.Util;

/// <summary>
/// For passing to a service a foreign key argument.
/// </summary>
public class ForeignKeyRuleArgs : RuleArgs
{
    /// <summary>
    /// Kept so the check behind a foreign key can reach the referential integrity rule through
    /// these args.
    /// </summary>
    private ReferentialIntegrityRule _rule;

    /// <summary>
    /// Primary arg.
    /// </summary>
    public ForeignKeyRuleArgs(string propertyName, ReferentialIntegrityRule rule)
        : base(propertyName)
    {
        _rule = rule;
    }

    /// <summary>
    /// The referential integrity rule.
    /// </summary>
    public ReferentialIntegrityRule ReferentialIntegityRule
    {
        get { return _rule; }
    }
}
