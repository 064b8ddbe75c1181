// Stand-in for DevExpress's DevExpress.Data assembly: the criteria language (DevExpress.Data.Filtering)
// - the operator tree, its visitors and the parser of criteria strings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.Data.Filtering
{
    public enum BinaryOperatorType { Equal, NotEqual, Greater, Less, LessOrEqual, GreaterOrEqual, Like, BitwiseAnd, BitwiseOr, BitwiseXor, Divide, Modulo, Multiply, Plus, Minus }

    public enum UnaryOperatorType { BitwiseNot, Plus, Minus, Not, IsNull }

    public enum GroupOperatorType { And, Or }

    public enum Aggregate { Exists, Count, Max, Min, Avg, Sum, Single }

    /// <summary>Functions of the criteria language. The date/time functions take the values 54 to 105.</summary>
    public enum FunctionOperatorType
    {
        None = 0, Custom, CustomNonDeterministic, Iif, IsNull, IsNullOrEmpty, Trim, Len, Substring, Upper, Lower, Concat,
        Ascii, Char, ToStr, Replace, Reverse, Insert, CharIndex, Remove, Abs, Sqr, Cos, Sin, Atn, Exp, Log, Rnd, Tan,
        Power, Sign, Round, Ceiling, Floor, Max, Min, Acos, Asin, Atn2, BigMul, Cosh, Log10, Sinh, Tanh, PadLeft, PadRight,
        StartsWith, EndsWith, Contains, ToInt, ToLong, ToFloat, ToDouble, ToDecimal,
        LocalDateTimeThisYear = 54, LocalDateTimeThisMonth, LocalDateTimeLastWeek, LocalDateTimeThisWeek, LocalDateTimeYesterday,
        LocalDateTimeToday, LocalDateTimeNow, LocalDateTimeTomorrow, LocalDateTimeDayAfterTomorrow, LocalDateTimeNextWeek,
        LocalDateTimeTwoWeeksAway, LocalDateTimeNextMonth, LocalDateTimeNextYear, IsOutlookIntervalBeyondThisYear,
        IsOutlookIntervalLaterThisYear, IsOutlookIntervalLaterThisMonth, IsOutlookIntervalNextWeek, IsOutlookIntervalLaterThisWeek,
        IsOutlookIntervalTomorrow, IsOutlookIntervalToday, IsOutlookIntervalYesterday, IsOutlookIntervalEarlierThisWeek,
        IsOutlookIntervalLastWeek, IsOutlookIntervalEarlierThisMonth, IsOutlookIntervalEarlierThisYear, IsOutlookIntervalPriorThisYear,
        DateDiffTick, DateDiffSecond, DateDiffMilliSecond, DateDiffMinute, DateDiffHour, DateDiffDay, DateDiffMonth, DateDiffYear,
        GetDate, GetMilliSecond, GetSecond, GetMinute, GetHour, GetDay, GetMonth, GetYear, GetDayOfWeek, GetDayOfYear, GetTimeOfDay,
        Now, Today, UtcNow, AddTicks, AddMilliSeconds, AddTimeSpan, AddSeconds, AddMinutes, AddHours, AddDays,
        AddMonths, AddYears
    }

    /// <summary>Visits the operators of a criteria tree.</summary>
    public interface ICriteriaVisitor<T>
    {
        T Visit(BetweenOperator theOperator);
        T Visit(BinaryOperator theOperator);
        T Visit(UnaryOperator theOperator);
        T Visit(InOperator theOperator);
        T Visit(GroupOperator theOperator);
        T Visit(OperandValue theOperand);
        T Visit(FunctionOperator theOperator);
    }

    public interface IClientCriteriaVisitor<T> : ICriteriaVisitor<T>
    {
        T Visit(OperandProperty theOperand);
    }

    /// <summary>A node of a criteria tree. The comparison operators build criteria (they are not equality tests).</summary>
    [Serializable]
    public abstract class CriteriaOperator
    {
        public abstract T Accept<T>(ICriteriaVisitor<T> visitor);

        public static CriteriaOperator Parse(string criteria, params object[] parameters)
        {
            return string.IsNullOrWhiteSpace(criteria) ? null : new CriteriaParser(criteria, parameters).ParseAll();
        }

        public static string ToString(CriteriaOperator criteria)
        {
            return ReferenceEquals(criteria, null) ? string.Empty : Helpers.CriteriaToStringProcessor.ToString(criteria);
        }

        public override string ToString() { return ToString(this); }

        public string LegacyToString()
        {
            return Helpers.CriteriaToStringLegacyProcessor.ToString(this);
        }

        /// <summary>The criteria with each value written as '?' and the values returned in order.</summary>
        public static string ToBasicStyleString(CriteriaOperator criteria, out OperandValue[] parameters)
        {
            if (ReferenceEquals(criteria, null))
            {
                parameters = new OperandValue[0];
                return string.Empty;
            }
            var processor = new Helpers.CriteriaToBasicStyleWithParametersProcessor();
            string result = processor.Process(criteria).Result;
            parameters = processor.Parameters.ToArray();
            return result;
        }

        public static string ToBasicStyleString(CriteriaOperator criteria)
        {
            return Helpers.CriteriaToBasicStyleProcessor.ToString(criteria);
        }

        public static CriteriaOperator And(params CriteriaOperator[] operands) { return GroupOperator.Combine(GroupOperatorType.And, operands); }

        public static CriteriaOperator Or(params CriteriaOperator[] operands) { return GroupOperator.Combine(GroupOperatorType.Or, operands); }

        public static bool CriterionEquals(CriteriaOperator a, CriteriaOperator b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return ReferenceEquals(a, b);
            return a.ToString() == b.ToString();
        }

        public override bool Equals(object obj)
        {
            return obj is CriteriaOperator other && GetType() == other.GetType() && ToString() == other.ToString();
        }

        public override int GetHashCode() { return ToString().GetHashCode(); }

        public static BinaryOperator operator ==(CriteriaOperator left, CriteriaOperator right) { return new BinaryOperator(left, right, BinaryOperatorType.Equal); }
        public static BinaryOperator operator !=(CriteriaOperator left, CriteriaOperator right) { return new BinaryOperator(left, right, BinaryOperatorType.NotEqual); }
        public static BinaryOperator operator >(CriteriaOperator left, CriteriaOperator right) { return new BinaryOperator(left, right, BinaryOperatorType.Greater); }
        public static BinaryOperator operator <(CriteriaOperator left, CriteriaOperator right) { return new BinaryOperator(left, right, BinaryOperatorType.Less); }
        public static BinaryOperator operator >=(CriteriaOperator left, CriteriaOperator right) { return new BinaryOperator(left, right, BinaryOperatorType.GreaterOrEqual); }
        public static BinaryOperator operator <=(CriteriaOperator left, CriteriaOperator right) { return new BinaryOperator(left, right, BinaryOperatorType.LessOrEqual); }
        public static BinaryOperator operator +(CriteriaOperator left, CriteriaOperator right) { return new BinaryOperator(left, right, BinaryOperatorType.Plus); }
        public static BinaryOperator operator -(CriteriaOperator left, CriteriaOperator right) { return new BinaryOperator(left, right, BinaryOperatorType.Minus); }
        public static BinaryOperator operator *(CriteriaOperator left, CriteriaOperator right) { return new BinaryOperator(left, right, BinaryOperatorType.Multiply); }
        public static BinaryOperator operator /(CriteriaOperator left, CriteriaOperator right) { return new BinaryOperator(left, right, BinaryOperatorType.Divide); }
        public static CriteriaOperator operator &(CriteriaOperator left, CriteriaOperator right) { return GroupOperator.Combine(GroupOperatorType.And, left, right); }
        public static CriteriaOperator operator |(CriteriaOperator left, CriteriaOperator right) { return GroupOperator.Combine(GroupOperatorType.Or, left, right); }
        public static UnaryOperator operator !(CriteriaOperator operand) { return new UnaryOperator(UnaryOperatorType.Not, operand); }
        public UnaryOperator Not() { return new UnaryOperator(UnaryOperatorType.Not, this); }
        public static bool operator true(CriteriaOperator operand) { return false; }
        public static bool operator false(CriteriaOperator operand) { return false; }
    }

    [Serializable]
    public class CriteriaOperatorCollection : List<CriteriaOperator>
    {
        public CriteriaOperatorCollection() { }
        public CriteriaOperatorCollection(IEnumerable<CriteriaOperator> items) : base(items) { }
    }

    /// <summary>A property (column) reference: [Name].</summary>
    [Serializable]
    public class OperandProperty : CriteriaOperator
    {
        public OperandProperty() { }
        public OperandProperty(string propertyName) { PropertyName = propertyName; }
        public string PropertyName { get; set; }

        public override T Accept<T>(ICriteriaVisitor<T> visitor)
        {
            var client = visitor as IClientCriteriaVisitor<T>;
            if (client == null)
                throw new InvalidOperationException("The visitor does not handle properties");
            return client.Visit(this);
        }
    }

    /// <summary>A value.</summary>
    [Serializable]
    public class OperandValue : CriteriaOperator
    {
        public OperandValue() { }
        public OperandValue(object value) { Value = value; }
        public virtual object Value { get; set; }
        public override T Accept<T>(ICriteriaVisitor<T> visitor) { return visitor.Visit(this); }
    }

    /// <summary>A value that is written in the text (not as a parameter).</summary>
    [Serializable]
    public class ConstantValue : OperandValue
    {
        public ConstantValue() { }
        public ConstantValue(object value) : base(value) { }
    }

    /// <summary>A named parameter value.</summary>
    [Serializable]
    public class OperandParameter : OperandValue
    {
        public OperandParameter() { }
        public OperandParameter(string parameterName, object value) : base(value) { ParameterName = parameterName; }
        public string ParameterName { get; set; }
    }

    [Serializable]
    public class BinaryOperator : CriteriaOperator
    {
        public BinaryOperator() { }

        public BinaryOperator(CriteriaOperator leftOperand, CriteriaOperator rightOperand, BinaryOperatorType type)
        {
            LeftOperand = leftOperand;
            RightOperand = rightOperand;
            OperatorType = type;
        }

        public BinaryOperator(string propertyName, object value, BinaryOperatorType type)
            : this(new OperandProperty(propertyName), value as CriteriaOperator ?? new OperandValue(value), type) { }

        public BinaryOperator(string propertyName, object value) : this(propertyName, value, BinaryOperatorType.Equal) { }

        public CriteriaOperator LeftOperand { get; set; }
        public CriteriaOperator RightOperand { get; set; }
        public BinaryOperatorType OperatorType { get; set; }

        public override T Accept<T>(ICriteriaVisitor<T> visitor) { return visitor.Visit(this); }
    }

    [Serializable]
    public class UnaryOperator : CriteriaOperator
    {
        public UnaryOperator() { }

        public UnaryOperator(UnaryOperatorType operatorType, CriteriaOperator operand)
        {
            OperatorType = operatorType;
            Operand = operand;
        }

        public UnaryOperator(UnaryOperatorType operatorType, string propertyName) : this(operatorType, new OperandProperty(propertyName)) { }

        public UnaryOperatorType OperatorType { get; set; }
        public CriteriaOperator Operand { get; set; }

        public override T Accept<T>(ICriteriaVisitor<T> visitor) { return visitor.Visit(this); }
    }

    [Serializable]
    public class NullOperator : UnaryOperator
    {
        public NullOperator() : base(UnaryOperatorType.IsNull, (CriteriaOperator)null) { }
        public NullOperator(string propertyName) : base(UnaryOperatorType.IsNull, propertyName) { }
        public NullOperator(CriteriaOperator operand) : base(UnaryOperatorType.IsNull, operand) { }
    }

    [Serializable]
    public class NotOperator : UnaryOperator
    {
        public NotOperator() : base(UnaryOperatorType.Not, (CriteriaOperator)null) { }
        public NotOperator(CriteriaOperator operand) : base(UnaryOperatorType.Not, operand) { }
    }

    [Serializable]
    public class GroupOperator : CriteriaOperator
    {
        private CriteriaOperatorCollection _operands = new CriteriaOperatorCollection();

        public GroupOperator() { }

        public GroupOperator(params CriteriaOperator[] operands) : this(GroupOperatorType.And, operands) { }

        public GroupOperator(GroupOperatorType type, params CriteriaOperator[] operands) : this(type, (IEnumerable<CriteriaOperator>)operands) { }

        public GroupOperator(GroupOperatorType type, IEnumerable<CriteriaOperator> operands)
        {
            OperatorType = type;
            _operands.AddRange(operands);
        }

        public GroupOperatorType OperatorType { get; set; }
        public CriteriaOperatorCollection Operands { get { return _operands; } }

        /// <summary>Joins the operands that are not null; one operand stands alone, none gives null.</summary>
        public static CriteriaOperator Combine(GroupOperatorType type, params CriteriaOperator[] operands)
        {
            var list = new List<CriteriaOperator>();
            foreach (CriteriaOperator op in operands ?? new CriteriaOperator[0])
            {
                if (ReferenceEquals(op, null))
                    continue;
                if (op is GroupOperator g && g.OperatorType == type)
                    list.AddRange(g.Operands);
                else
                    list.Add(op);
            }
            if (list.Count == 0)
                return null;
            return list.Count == 1 ? list[0] : new GroupOperator(type, list);
        }

        public static CriteriaOperator Combine(GroupOperatorType type, IEnumerable<CriteriaOperator> operands)
        {
            return Combine(type, operands.ToArray());
        }

        public override T Accept<T>(ICriteriaVisitor<T> visitor) { return visitor.Visit(this); }
    }

    [Serializable]
    public class InOperator : CriteriaOperator
    {
        private CriteriaOperatorCollection _operands = new CriteriaOperatorCollection();

        public InOperator() { }

        public InOperator(CriteriaOperator leftOperand, IEnumerable<CriteriaOperator> operands)
        {
            LeftOperand = leftOperand;
            _operands.AddRange(operands);
        }

        public InOperator(CriteriaOperator leftOperand, params CriteriaOperator[] operands) : this(leftOperand, (IEnumerable<CriteriaOperator>)operands) { }

        public InOperator(string propertyName, IEnumerable values)
            : this(new OperandProperty(propertyName), values.Cast<object>().Select(v => v as CriteriaOperator ?? new OperandValue(v))) { }

        public CriteriaOperator LeftOperand { get; set; }
        public CriteriaOperatorCollection Operands { get { return _operands; } }

        public override T Accept<T>(ICriteriaVisitor<T> visitor) { return visitor.Visit(this); }
    }

    [Serializable]
    public class BetweenOperator : CriteriaOperator
    {
        public BetweenOperator() { }

        public BetweenOperator(CriteriaOperator testExpression, CriteriaOperator beginExpression, CriteriaOperator endExpression)
        {
            TestExpression = testExpression;
            BeginExpression = beginExpression;
            EndExpression = endExpression;
        }

        public BetweenOperator(string testProperty, object beginValue, object endValue)
            : this(new OperandProperty(testProperty), beginValue as CriteriaOperator ?? new OperandValue(beginValue),
                endValue as CriteriaOperator ?? new OperandValue(endValue)) { }

        public CriteriaOperator TestExpression { get; set; }
        public CriteriaOperator BeginExpression { get; set; }
        public CriteriaOperator EndExpression { get; set; }
        public CriteriaOperator LeftOperand { get { return BeginExpression; } set { BeginExpression = value; } }
        public CriteriaOperator RightOperand { get { return EndExpression; } set { EndExpression = value; } }

        public override T Accept<T>(ICriteriaVisitor<T> visitor) { return visitor.Visit(this); }
    }

    [Serializable]
    public class FunctionOperator : CriteriaOperator
    {
        private CriteriaOperatorCollection _operands = new CriteriaOperatorCollection();

        public FunctionOperator() { }

        public FunctionOperator(FunctionOperatorType type, IEnumerable<CriteriaOperator> operands)
        {
            OperatorType = type;
            _operands.AddRange(operands);
        }

        public FunctionOperator(FunctionOperatorType type, params CriteriaOperator[] operands) : this(type, (IEnumerable<CriteriaOperator>)operands) { }

        public FunctionOperator(string customFunctionName, params CriteriaOperator[] operands)
            : this(FunctionOperatorType.Custom, new CriteriaOperator[] { new ConstantValue(customFunctionName) }.Concat(operands)) { }

        public FunctionOperatorType OperatorType { get; set; }
        public CriteriaOperatorCollection Operands { get { return _operands; } }

        public override T Accept<T>(ICriteriaVisitor<T> visitor) { return visitor.Visit(this); }
    }
}
