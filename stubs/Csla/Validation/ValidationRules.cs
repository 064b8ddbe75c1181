// Stand-in for CSLA .NET (Csla assembly): Csla.Validation - rule methods with RuleArgs, per-type
// rule lists, dependent properties and the broken-rules collection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Csla.Validation
{
    public delegate bool RuleHandler(object target, RuleArgs e);

    public delegate bool RuleHandler<T, R>(T target, R e) where R : RuleArgs;

    public enum RuleSeverity { Error, Warning, Information }

    /// <summary>Arguments of a rule method: the property checked and the result the rule sets.</summary>
    [Serializable]
    public class RuleArgs
    {
        /// <summary>Resolves a property's display name for messages (set by the application); false when it has none.</summary>
        public delegate bool GetFriendlyPropertyNameHandler(object target, string propertyName, out string friendlyName);

        public static GetFriendlyPropertyNameHandler NameHandler { get; set; }

        private RuleSeverity _severity = RuleSeverity.Error;

        public RuleArgs(string propertyName) { PropertyName = propertyName; }

        public RuleArgs(string propertyName, string friendlyName) : this(propertyName) { PropertyFriendlyName = friendlyName; }

        public RuleArgs(Core.IPropertyInfo propertyInfo) : this(propertyInfo.Name, propertyInfo.FriendlyName) { }

        public RuleArgs(string propertyName, RuleSeverity severity) : this(propertyName) { _severity = severity; }

        public string PropertyName { get; private set; }

        public string PropertyFriendlyName { get; set; }

        public string Description { get; set; }

        public RuleSeverity Severity
        {
            get { return _severity; }
            set { _severity = value; }
        }

        public bool StopProcessing { get; set; }

        /// <summary>The display name of the rule's property: NameHandler's answer, else the friendly name, else the name split into words ("CycleDuration": "Cycle Duration").</summary>
        public static string GetPropertyName(object target, RuleArgs e)
        {
            string result = null;
            // The handler looks the name up by the object's type, so it needs the object.
            if (target != null && NameHandler != null && !NameHandler(target, e.PropertyName, out result))
                result = null;
            // Without a friendly name, CSLA returns the plain property name. This stub instead
            // passes the name through FieldCaption.Of, and it also asks NameHandler first when a
            // target is given.
            if (string.IsNullOrEmpty(result))
                result = !string.IsNullOrEmpty(e.PropertyFriendlyName) ? e.PropertyFriendlyName
                    : StandIns.FieldCaption.Of(e.PropertyName);
            return result;
        }

        public static string GetPropertyName(RuleArgs e)
        {
            return GetPropertyName(null, e);
        }

        public override string ToString() { return PropertyName; }
    }

    /// <summary>RuleArgs carrying named arguments.</summary>
    [Serializable]
    public class DecoratedRuleArgs : RuleArgs
    {
        private readonly Dictionary<string, object> _decorations = new Dictionary<string, object>();

        public DecoratedRuleArgs(string propertyName) : base(propertyName) { }

        public DecoratedRuleArgs(string propertyName, string friendlyName) : base(propertyName, friendlyName) { }

        public DecoratedRuleArgs(Core.IPropertyInfo propertyInfo) : base(propertyInfo) { }

        public object this[string key]
        {
            get { object v; _decorations.TryGetValue(key, out v); return v; }
            set { _decorations[key] = value; }
        }

        public override string ToString()
        {
            var sb = new StringBuilder(base.ToString());
            if (_decorations.Count > 0)
            {
                sb.Append("?");
                sb.Append(string.Join("&", _decorations.Select(d => d.Key + "=" + Convert.ToString(d.Value))));
            }
            return sb.ToString();
        }
    }

    /// <summary>Parses a rule name of the form rule://method/property?arg=value.</summary>
    public class RuleDescription
    {
        public RuleDescription(string ruleString)
        {
            var uri = ruleString ?? string.Empty;
            int scheme = uri.IndexOf("://", StringComparison.Ordinal);
            Scheme = scheme >= 0 ? uri.Substring(0, scheme + 3) : string.Empty;
            string rest = scheme >= 0 ? uri.Substring(scheme + 3) : uri;
            int q = rest.IndexOf('?');
            string query = q >= 0 ? rest.Substring(q + 1) : string.Empty;
            if (q >= 0) rest = rest.Substring(0, q);
            int slash = rest.IndexOf('/');
            MethodName = slash >= 0 ? rest.Substring(0, slash) : rest;
            PropertyName = slash >= 0 ? rest.Substring(slash + 1) : string.Empty;
            Arguments = new Dictionary<string, string>();
            foreach (string pair in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                Arguments[eq >= 0 ? pair.Substring(0, eq) : pair] = eq >= 0 ? Uri.UnescapeDataString(pair.Substring(eq + 1)) : string.Empty;
            }
        }

        public string Scheme { get; private set; }
        public string MethodName { get; private set; }
        public string PropertyName { get; private set; }
        public Dictionary<string, string> Arguments { get; private set; }
    }

    [Serializable]
    public class BrokenRule
    {
        internal BrokenRule(string ruleName, RuleArgs args)
        {
            RuleName = ruleName;
            Description = args.Description;
            Property = args.PropertyName;
            Severity = args.Severity;
        }

        public string RuleName { get; private set; }
        public string Description { get; private set; }
        public string Property { get; private set; }
        public RuleSeverity Severity { get; private set; }

        public override string ToString() { return Description; }
    }

    [Serializable]
    public class BrokenRulesCollection : Core.ReadOnlyBindingList<BrokenRule>
    {
        internal BrokenRulesCollection() { }

        public int ErrorCount { get { return this.Count(r => r.Severity == RuleSeverity.Error); } }
        public int WarningCount { get { return this.Count(r => r.Severity == RuleSeverity.Warning); } }
        public int InformationCount { get { return this.Count(r => r.Severity == RuleSeverity.Information); } }

        public BrokenRule GetFirstBrokenRule(string property)
        {
            return GetFirstMessage(property, RuleSeverity.Error);
        }

        public BrokenRule GetFirstBrokenRule(Core.IPropertyInfo property)
        {
            return GetFirstBrokenRule(property.Name);
        }

        public BrokenRule GetFirstMessage(string property)
        {
            return this.FirstOrDefault(r => r.Property == property);
        }

        public BrokenRule GetFirstMessage(string property, RuleSeverity severity)
        {
            return this.FirstOrDefault(r => r.Property == property && r.Severity == severity);
        }

        internal void Replace(string ruleName, string property, BrokenRule rule)
        {
            IsReadOnly = false;
            for (int i = Count - 1; i >= 0; i--)
                if (this[i].RuleName == ruleName && this[i].Property == property)
                    RemoveAt(i);
            if (rule != null)
                Add(rule);
            IsReadOnly = true;
        }

        /// <summary>Removes a broken rule without rechecking it.</summary>
        public void RemoveAtDirect(int index)
        {
            IsReadOnly = false;
            RemoveAt(index);
            IsReadOnly = true;
        }

        internal void ClearRules()
        {
            IsReadOnly = false;
            Clear();
            IsReadOnly = true;
        }

        public string[] ToArray()
        {
            return this.Select(r => r.Description).ToArray();
        }

        public string[] ToArray(RuleSeverity severity)
        {
            return this.Where(r => r.Severity == severity).Select(r => r.Description).ToArray();
        }

        public override string ToString()
        {
            return string.Join(Environment.NewLine, ToArray());
        }

        public string ToString(RuleSeverity severity)
        {
            return string.Join(Environment.NewLine, ToArray(severity));
        }
    }

    /// <summary>Raised by Save when the object is not valid.</summary>
    [Serializable]
    public class ValidationException : Exception
    {
        public ValidationException() { }
        public ValidationException(string message) : base(message) { }
        public ValidationException(string message, Exception innerException) : base(message, innerException) { }
        protected ValidationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }

    /// <summary>
    /// The rules of one object. Rules added while the type's AddBusinessRules runs are kept for the
    /// type and shared by every instance; rules added later belong to this instance.
    /// </summary>
    public class ValidationRules
    {
        private class RuleMethod
        {
            public Func<object, RuleArgs, bool> Handler;
            public RuleArgs Args;
            public int Priority;
            public string RuleName;
            public RuleSeverity DefaultSeverity;
        }

        private class TypeRules
        {
            public readonly List<RuleMethod> Rules = new List<RuleMethod>();
            public readonly Dictionary<string, List<string>> Dependencies = new Dictionary<string, List<string>>();
        }

        private static readonly Dictionary<Type, TypeRules> _typeRules = new Dictionary<Type, TypeRules>();

        private readonly object _target;
        private TypeRules _shared;
        private readonly TypeRules _instance = new TypeRules();
        private TypeRules _adding;
        private readonly BrokenRulesCollection _brokenRules = new BrokenRulesCollection();

        internal ValidationRules(object businessObject)
        {
            _target = businessObject;
        }

        internal void InitializeTypeRules(Type type, Action addBusinessRules)
        {
            lock (_typeRules)
            {
                if (!_typeRules.TryGetValue(type, out _shared))
                {
                    _shared = new TypeRules();
                    _adding = _shared;
                    try
                    {
                        addBusinessRules();
                        _typeRules[type] = _shared;
                    }
                    finally
                    {
                        _adding = null;
                    }
                }
            }
        }

        private TypeRules Target { get { return _adding ?? _instance; } }

        public bool SuppressRuleChecking { get; set; }

        #region AddRule

        private void Add(Func<object, RuleArgs, bool> handler, string methodName, RuleArgs args, int priority)
        {
            Target.Rules.Add(new RuleMethod
            {
                Handler = handler,
                Args = args,
                Priority = priority,
                DefaultSeverity = args.Severity,
                RuleName = "rule://" + methodName + "/" + args
            });
        }

        public void AddRule(RuleHandler handler, string propertyName)
        {
            AddRule(handler, new RuleArgs(propertyName), 0);
        }

        public void AddRule(RuleHandler handler, string propertyName, int priority)
        {
            AddRule(handler, new RuleArgs(propertyName), priority);
        }

        public void AddRule(RuleHandler handler, Core.IPropertyInfo propertyInfo)
        {
            AddRule(handler, new RuleArgs(propertyInfo), 0);
        }

        public void AddRule(RuleHandler handler, RuleArgs args)
        {
            AddRule(handler, args, 0);
        }

        public void AddRule(RuleHandler handler, RuleArgs args, int priority)
        {
            Add((t, e) => handler(t, e), handler.Method.Name, args, priority);
        }

        public void AddRule<T>(RuleHandler<T, RuleArgs> handler, string propertyName)
        {
            AddRule<T, RuleArgs>(handler, new RuleArgs(propertyName), 0);
        }

        public void AddRule<T>(RuleHandler<T, RuleArgs> handler, string propertyName, int priority)
        {
            AddRule<T, RuleArgs>(handler, new RuleArgs(propertyName), priority);
        }

        public void AddRule<T>(RuleHandler<T, RuleArgs> handler, Core.IPropertyInfo propertyInfo)
        {
            AddRule<T, RuleArgs>(handler, new RuleArgs(propertyInfo), 0);
        }

        public void AddRule<T>(RuleHandler<T, RuleArgs> handler, Core.IPropertyInfo propertyInfo, int priority)
        {
            AddRule<T, RuleArgs>(handler, new RuleArgs(propertyInfo), priority);
        }

        /// <summary>A rule whose broken result has the given severity (unless the rule sets another).</summary>
        public void AddRule<T>(RuleHandler<T, RuleArgs> handler, string propertyName, RuleSeverity severity)
        {
            AddRule<T, RuleArgs>(handler, new RuleArgs(propertyName, severity), 0);
        }

        public void AddRule<T, R>(RuleHandler<T, R> handler, R args, RuleSeverity severity) where R : RuleArgs
        {
            args.Severity = severity;
            AddRule(handler, args, 0);
        }

        public void AddRule<T, R>(RuleHandler<T, R> handler, R args) where R : RuleArgs
        {
            AddRule(handler, args, 0);
        }

        public void AddRule<T, R>(RuleHandler<T, R> handler, R args, int priority) where R : RuleArgs
        {
            Add((t, e) => handler((T)t, (R)e), handler.Method.Name, args, priority);
        }

        public void AddDependentProperty(string propertyName, string dependentPropertyName)
        {
            AddDependentProperty(propertyName, dependentPropertyName, false);
        }

        public void AddDependentProperty(string propertyName, string dependentPropertyName, bool isBidirectional)
        {
            AddDependency(propertyName, dependentPropertyName);
            if (isBidirectional)
                AddDependency(dependentPropertyName, propertyName);
        }

        public void AddDependentProperty(Core.IPropertyInfo propertyInfo, Core.IPropertyInfo dependentPropertyInfo)
        {
            AddDependentProperty(propertyInfo.Name, dependentPropertyInfo.Name, false);
        }

        private void AddDependency(string property, string dependent)
        {
            List<string> list;
            if (!Target.Dependencies.TryGetValue(property, out list))
                Target.Dependencies[property] = list = new List<string>();
            if (!list.Contains(dependent))
                list.Add(dependent);
        }

        #endregion

        #region Checking

        private IEnumerable<RuleMethod> AllRules
        {
            get { return (_shared == null ? Enumerable.Empty<RuleMethod>() : _shared.Rules).Concat(_instance.Rules); }
        }

        private IEnumerable<string> DependentsOf(string property)
        {
            var result = new List<string>();
            foreach (TypeRules rules in new[] { _shared, _instance })
            {
                List<string> list;
                if (rules != null && rules.Dependencies.TryGetValue(property, out list))
                    result.AddRange(list);
            }
            return result;
        }

        private void CheckRuleList(IEnumerable<RuleMethod> rules)
        {
            foreach (RuleMethod rule in rules.OrderBy(r => r.Priority).ToList())
            {
                rule.Args.Description = null;
                rule.Args.Severity = rule.DefaultSeverity;
                rule.Args.StopProcessing = false;
                bool ok = rule.Handler(_target, rule.Args);
                _brokenRules.Replace(rule.RuleName, rule.Args.PropertyName, ok ? null : new BrokenRule(rule.RuleName, rule.Args));
                if (rule.Args.StopProcessing)
                    break;
            }
        }

        /// <summary>Checks the rules of the property and of its dependent properties.</summary>
        public string[] CheckRules(string propertyName)
        {
            if (SuppressRuleChecking)
                return new string[0];
            var checkedProperties = new List<string> { propertyName };
            CheckRuleList(AllRules.Where(r => r.Args.PropertyName == propertyName));
            foreach (string dependent in DependentsOf(propertyName))
            {
                if (checkedProperties.Contains(dependent))
                    continue;
                checkedProperties.Add(dependent);
                CheckRuleList(AllRules.Where(r => r.Args.PropertyName == dependent));
            }
            return checkedProperties.ToArray();
        }

        public string[] CheckRules(Core.IPropertyInfo propertyInfo)
        {
            return CheckRules(propertyInfo.Name);
        }

        public void CheckRules()
        {
            if (SuppressRuleChecking)
                return;
            _brokenRules.ClearRules();
            foreach (var group in AllRules.GroupBy(r => r.Args.PropertyName ?? string.Empty))
                CheckRuleList(group);
        }

        public bool IsValid
        {
            get { return _brokenRules.ErrorCount == 0; }
        }

        public BrokenRulesCollection GetBrokenRules()
        {
            return _brokenRules;
        }

        public string[] GetRuleDescriptions()
        {
            return AllRules.Select(r => r.RuleName).ToArray();
        }

        #endregion
    }

    /// <summary>Common rule methods.</summary>
    public static class CommonRules
    {
        public static bool StringRequired(object target, RuleArgs e)
        {
            string value = (string)Utilities.CallByName(target, e.PropertyName, CallType.Get);
            if (string.IsNullOrEmpty(value))
            {
                // The messages in these rule methods are fixed English format strings, whereas
                // CSLA reads its rule messages from its localized resources.
                e.Description = string.Format("{0} required", RuleArgs.GetPropertyName(target, e));
                return false;
            }
            return true;
        }

        [Serializable]
        public class MaxLengthRuleArgs : DecoratedRuleArgs
        {
            public MaxLengthRuleArgs(string propertyName, int maxLength) : base(propertyName) { this["MaxLength"] = maxLength; }
            public MaxLengthRuleArgs(string propertyName, string friendlyName, int maxLength) : base(propertyName, friendlyName) { this["MaxLength"] = maxLength; }
            public MaxLengthRuleArgs(Core.IPropertyInfo propertyInfo, int maxLength) : base(propertyInfo) { this["MaxLength"] = maxLength; }
            public int MaxLength { get { return (int)this["MaxLength"]; } }
        }

        public static bool StringMaxLength(object target, RuleArgs e)
        {
            int max = (int)((DecoratedRuleArgs)e)["MaxLength"];
            object value = Utilities.CallByName(target, e.PropertyName, CallType.Get);
            if (value != null && value.ToString().Length > max)
            {
                e.Description = string.Format("{0} can not exceed {1} characters", RuleArgs.GetPropertyName(target, e), max);
                return false;
            }
            return true;
        }

        [Serializable]
        public class MinLengthRuleArgs : DecoratedRuleArgs
        {
            public MinLengthRuleArgs(string propertyName, int minLength) : base(propertyName) { this["MinLength"] = minLength; }
            public int MinLength { get { return (int)this["MinLength"]; } }
        }

        public static bool StringMinLength(object target, RuleArgs e)
        {
            int min = (int)((DecoratedRuleArgs)e)["MinLength"];
            object value = Utilities.CallByName(target, e.PropertyName, CallType.Get);
            if (value == null || value.ToString().Length < min)
            {
                e.Description = string.Format("{0} must be at least {1} characters", RuleArgs.GetPropertyName(target, e), min);
                return false;
            }
            return true;
        }

        [Serializable]
        public class IntegerMinValueRuleArgs : DecoratedRuleArgs
        {
            public IntegerMinValueRuleArgs(string propertyName, int minValue) : base(propertyName) { this["MinValue"] = minValue; }
            public IntegerMinValueRuleArgs(string propertyName, string friendlyName, int minValue) : base(propertyName, friendlyName) { this["MinValue"] = minValue; }
            public IntegerMinValueRuleArgs(Core.IPropertyInfo propertyInfo, int minValue) : base(propertyInfo) { this["MinValue"] = minValue; }
            public int MinValue { get { return (int)this["MinValue"]; } }
        }

        public static bool IntegerMinValue(object target, RuleArgs e)
        {
            int min = (int)((DecoratedRuleArgs)e)["MinValue"];
            int value = Convert.ToInt32(Utilities.CallByName(target, e.PropertyName, CallType.Get));
            if (value < min)
            {
                e.Description = string.Format("{0} can not be less than {1}", RuleArgs.GetPropertyName(target, e), min);
                return false;
            }
            return true;
        }

        [Serializable]
        public class IntegerMaxValueRuleArgs : DecoratedRuleArgs
        {
            public IntegerMaxValueRuleArgs(string propertyName, int maxValue) : base(propertyName) { this["MaxValue"] = maxValue; }
            public IntegerMaxValueRuleArgs(string propertyName, string friendlyName, int maxValue) : base(propertyName, friendlyName) { this["MaxValue"] = maxValue; }
            public IntegerMaxValueRuleArgs(Core.IPropertyInfo propertyInfo, int maxValue) : base(propertyInfo) { this["MaxValue"] = maxValue; }
            public int MaxValue { get { return (int)this["MaxValue"]; } }
        }

        public static bool IntegerMaxValue(object target, RuleArgs e)
        {
            int max = (int)((DecoratedRuleArgs)e)["MaxValue"];
            int value = Convert.ToInt32(Utilities.CallByName(target, e.PropertyName, CallType.Get));
            if (value > max)
            {
                e.Description = string.Format("{0} can not exceed {1}", RuleArgs.GetPropertyName(target, e), max);
                return false;
            }
            return true;
        }

        [Serializable]
        public class MinValueRuleArgs<T> : DecoratedRuleArgs
        {
            public MinValueRuleArgs(string propertyName, T minValue) : base(propertyName) { this["MinValue"] = minValue; }
            public MinValueRuleArgs(string propertyName, string friendlyName, T minValue) : base(propertyName, friendlyName) { this["MinValue"] = minValue; }
            public T MinValue { get { return (T)this["MinValue"]; } }
        }

        public static bool MinValue<T>(object target, RuleArgs e) where T : IComparable
        {
            T min = (T)((DecoratedRuleArgs)e)["MinValue"];
            T value = (T)Utilities.CoerceValue(typeof(T), null, null, Utilities.CallByName(target, e.PropertyName, CallType.Get));
            if (value.CompareTo(min) < 0)
            {
                e.Description = string.Format("{0} can not be less than {1}", RuleArgs.GetPropertyName(target, e), min);
                return false;
            }
            return true;
        }

        [Serializable]
        public class MaxValueRuleArgs<T> : DecoratedRuleArgs
        {
            public MaxValueRuleArgs(string propertyName, T maxValue) : base(propertyName) { this["MaxValue"] = maxValue; }
            public MaxValueRuleArgs(string propertyName, string friendlyName, T maxValue) : base(propertyName, friendlyName) { this["MaxValue"] = maxValue; }
            public T MaxValue { get { return (T)this["MaxValue"]; } }
        }

        public static bool MaxValue<T>(object target, RuleArgs e) where T : IComparable
        {
            T max = (T)((DecoratedRuleArgs)e)["MaxValue"];
            T value = (T)Utilities.CoerceValue(typeof(T), null, null, Utilities.CallByName(target, e.PropertyName, CallType.Get));
            if (value.CompareTo(max) > 0)
            {
                e.Description = string.Format("{0} can not exceed {1}", RuleArgs.GetPropertyName(target, e), max);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Nothing in this stub turns these values into patterns. CSLA's RegExRuleArgs also takes a
        /// RegExPatterns value and maps it to a built-in expression through GetPattern.
        /// </summary>
        public enum RegExPatterns { SSN, Email }

        [Serializable]
        public class RegExRuleArgs : DecoratedRuleArgs
        {
            /// <summary>What a null value gives: broken, passed, or matched as an empty string.</summary>
            public enum NullResultOptions { ReturnFalse, ReturnTrue, ConvertToEmptyString }

            public RegExRuleArgs(string propertyName, string regex) : this(propertyName, regex, NullResultOptions.ConvertToEmptyString) { }
            public RegExRuleArgs(string propertyName, Regex regex) : base(propertyName) { this["Regex"] = regex; this["NullResult"] = NullResultOptions.ConvertToEmptyString; }
            public RegExRuleArgs(string propertyName, string regex, NullResultOptions nullResult) : base(propertyName) { this["Regex"] = new Regex(regex); this["NullResult"] = nullResult; }
            public Regex RegEx { get { return (Regex)this["Regex"]; } }
            public NullResultOptions NullResult { get { return (NullResultOptions)this["NullResult"]; } }
        }

        public static bool RegExMatch(object target, RuleArgs e)
        {
            Regex regex = (Regex)((DecoratedRuleArgs)e)["Regex"];
            object value = Utilities.CallByName(target, e.PropertyName, CallType.Get);
            if (value == null && e is RegExRuleArgs && ((RegExRuleArgs)e).NullResult != RegExRuleArgs.NullResultOptions.ConvertToEmptyString)
            {
                if (((RegExRuleArgs)e).NullResult == RegExRuleArgs.NullResultOptions.ReturnTrue)
                    return true;
                e.Description = string.Format("{0} is required", RuleArgs.GetPropertyName(target, e));
                return false;
            }
            if (!regex.IsMatch(value == null ? string.Empty : value.ToString()))
            {
                e.Description = string.Format("{0} does not match regular expression", RuleArgs.GetPropertyName(target, e));
                return false;
            }
            return true;
        }
    }
}
