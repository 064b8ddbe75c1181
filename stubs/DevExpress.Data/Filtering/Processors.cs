// Stand-in for DevExpress's DevExpress.Data assembly: visitors that write a criteria tree as text
// (DevExpress.Data.Filtering.Helpers): the criteria syntax, the legacy (SQL-like) syntax, the basic
// style with '?' parameters, and an MS SQL where-clause generator.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DevExpress.Data.Filtering
{
    /// <summary>How tightly an operator binds: a lower value binds tighter.</summary>
    public enum CriteriaPriorityClass { Highest, Neg, Mul, Add, BinaryNot, BinaryAnd, BinaryXor, BinaryOr, InBetween, CmpGt, CmpEq, IsNull, Not, And, Or, Lowest }

    /// <summary>The text of a visited node and its priority.</summary>
    public class CriteriaToStringVisitResult
    {
        public CriteriaToStringVisitResult(string result) : this(result, CriteriaPriorityClass.Highest) { }

        public CriteriaToStringVisitResult(string result, CriteriaPriorityClass priority)
        {
            Result = result;
            Priority = priority;
        }

        public string Result { get; private set; }
        public CriteriaPriorityClass Priority { get; private set; }
        public bool IsNull { get { return Result == null; } }

        public string GetEnclosedResult() { return "(" + Result + ")"; }

        public string GetEnclosedResultOnGreater(CriteriaPriorityClass upLevelPriority)
        {
            return Priority > upLevelPriority ? GetEnclosedResult() : Result;
        }

        public string GetEnclosedResultOnGreaterOrEqual(CriteriaPriorityClass upLevelPriority)
        {
            return Priority >= upLevelPriority ? GetEnclosedResult() : Result;
        }
    }
}

namespace DevExpress.Data.Filtering.Helpers
{
    /// <summary>Writes a criteria tree as text; the kinds differ in how they write properties, values and functions.</summary>
    public abstract class CriteriaToStringBase : IClientCriteriaVisitor<CriteriaToStringVisitResult>
    {
        public CriteriaToStringVisitResult Process(CriteriaOperator operand)
        {
            if (ReferenceEquals(operand, null))
                return new CriteriaToStringVisitResult(null);
            return operand.Accept(this);
        }

        /// <summary>True for the SQL-like kinds (Between a And b, LIKE for StartsWith/Contains/EndsWith, SQL dates).</summary>
        protected virtual bool SqlLike { get { return false; } }

        protected virtual string GetBetweenText() { return "Between"; }

        protected virtual string FormatValue(object value)
        {
            if (value == null) return "null";
            if (value is string s) return "'" + s.Replace("'", "''") + "'";
            if (value is char c) return "'" + (c == '\'' ? "''" : c.ToString()) + "'" + (SqlLike ? string.Empty : "c");
            if (value is bool b) return b ? "True" : "False";
            if (value is DateTime d)
            {
                string text = d.TimeOfDay == TimeSpan.Zero ? d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                return SqlLike ? "'" + text + "'" : "#" + text + "#";
            }
            if (value is Guid g) return SqlLike ? "'" + g + "'" : "{" + g + "}";
            if (value is Enum) return Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture);
            if (value is decimal m) return m.ToString(CultureInfo.InvariantCulture) + (SqlLike ? string.Empty : "m");
            if (value is IFormattable f) return f.ToString(null, CultureInfo.InvariantCulture);
            return "'" + value.ToString().Replace("'", "''") + "'";
        }

        public virtual CriteriaToStringVisitResult Visit(OperandValue operand)
        {
            return new CriteriaToStringVisitResult(FormatValue(operand.Value));
        }

        public virtual CriteriaToStringVisitResult Visit(OperandProperty operand)
        {
            return new CriteriaToStringVisitResult("[" + operand.PropertyName.Replace("]", "\\]") + "]");
        }

        private static string BinaryText(BinaryOperatorType type, out CriteriaPriorityClass priority)
        {
            switch (type)
            {
                case BinaryOperatorType.Equal: priority = CriteriaPriorityClass.CmpEq; return "=";
                case BinaryOperatorType.NotEqual: priority = CriteriaPriorityClass.CmpEq; return "<>";
                case BinaryOperatorType.Greater: priority = CriteriaPriorityClass.CmpGt; return ">";
                case BinaryOperatorType.Less: priority = CriteriaPriorityClass.CmpGt; return "<";
                case BinaryOperatorType.GreaterOrEqual: priority = CriteriaPriorityClass.CmpGt; return ">=";
                case BinaryOperatorType.LessOrEqual: priority = CriteriaPriorityClass.CmpGt; return "<=";
                case BinaryOperatorType.Like: priority = CriteriaPriorityClass.CmpEq; return "Like";
                case BinaryOperatorType.BitwiseAnd: priority = CriteriaPriorityClass.BinaryAnd; return "&";
                case BinaryOperatorType.BitwiseOr: priority = CriteriaPriorityClass.BinaryOr; return "|";
                case BinaryOperatorType.BitwiseXor: priority = CriteriaPriorityClass.BinaryXor; return "^";
                case BinaryOperatorType.Divide: priority = CriteriaPriorityClass.Mul; return "/";
                case BinaryOperatorType.Modulo: priority = CriteriaPriorityClass.Mul; return "%";
                case BinaryOperatorType.Multiply: priority = CriteriaPriorityClass.Mul; return "*";
                case BinaryOperatorType.Plus: priority = CriteriaPriorityClass.Add; return "+";
                default: priority = CriteriaPriorityClass.Add; return "-";
            }
        }

        public virtual CriteriaToStringVisitResult Visit(BinaryOperator operand)
        {
            CriteriaPriorityClass priority;
            string op = BinaryText(operand.OperatorType, out priority);
            var left = Process(operand.LeftOperand);
            var right = Process(operand.RightOperand);
            return new CriteriaToStringVisitResult(left.GetEnclosedResultOnGreater(priority) + " " + op + " " + right.GetEnclosedResultOnGreaterOrEqual(priority), priority);
        }

        public virtual CriteriaToStringVisitResult Visit(UnaryOperator operand)
        {
            var inner = Process(operand.Operand);
            switch (operand.OperatorType)
            {
                case UnaryOperatorType.IsNull:
                    return new CriteriaToStringVisitResult(inner.GetEnclosedResultOnGreater(CriteriaPriorityClass.IsNull) + " Is Null", CriteriaPriorityClass.IsNull);
                case UnaryOperatorType.Not:
                    return new CriteriaToStringVisitResult("Not " + inner.GetEnclosedResultOnGreater(CriteriaPriorityClass.Not), CriteriaPriorityClass.Not);
                case UnaryOperatorType.Minus:
                    return new CriteriaToStringVisitResult("-" + inner.GetEnclosedResultOnGreater(CriteriaPriorityClass.Neg), CriteriaPriorityClass.Neg);
                case UnaryOperatorType.Plus:
                    return new CriteriaToStringVisitResult("+" + inner.GetEnclosedResultOnGreater(CriteriaPriorityClass.Neg), CriteriaPriorityClass.Neg);
                default:
                    return new CriteriaToStringVisitResult("~" + inner.GetEnclosedResultOnGreater(CriteriaPriorityClass.Neg), CriteriaPriorityClass.Neg);
            }
        }

        public virtual CriteriaToStringVisitResult Visit(GroupOperator operand)
        {
            var priority = operand.OperatorType == GroupOperatorType.And ? CriteriaPriorityClass.And : CriteriaPriorityClass.Or;
            var parts = operand.Operands.Where(o => !ReferenceEquals(o, null)).Select(o => Process(o).GetEnclosedResultOnGreater(priority)).ToList();
            if (parts.Count == 0)
                return new CriteriaToStringVisitResult(null);
            if (parts.Count == 1)
                return Process(operand.Operands.First(o => !ReferenceEquals(o, null)));
            return new CriteriaToStringVisitResult(string.Join(operand.OperatorType == GroupOperatorType.And ? " And " : " Or ", parts), priority);
        }

        public virtual CriteriaToStringVisitResult Visit(InOperator operand)
        {
            var left = Process(operand.LeftOperand);
            string items = string.Join(", ", operand.Operands.Select(o => Process(o).Result));
            return new CriteriaToStringVisitResult(left.GetEnclosedResultOnGreaterOrEqual(CriteriaPriorityClass.InBetween) + " In (" + items + ")", CriteriaPriorityClass.InBetween);
        }

        public virtual CriteriaToStringVisitResult Visit(BetweenOperator operand)
        {
            var test = Process(operand.TestExpression);
            var begin = Process(operand.BeginExpression);
            var end = Process(operand.EndExpression);
            string text = SqlLike
                ? test.GetEnclosedResultOnGreaterOrEqual(CriteriaPriorityClass.InBetween) + " " + GetBetweenText() + " " + begin.GetEnclosedResultOnGreater(CriteriaPriorityClass.And) + " And " + end.GetEnclosedResultOnGreater(CriteriaPriorityClass.And)
                : test.GetEnclosedResultOnGreaterOrEqual(CriteriaPriorityClass.InBetween) + " " + GetBetweenText() + "(" + begin.Result + ", " + end.Result + ")";
            return new CriteriaToStringVisitResult(text, CriteriaPriorityClass.InBetween);
        }

        public virtual CriteriaToStringVisitResult Visit(FunctionOperator operand)
        {
            var args = operand.Operands.Select(o => Process(o)).ToList();
            if (SqlLike)
            {
                switch (operand.OperatorType)
                {
                    case FunctionOperatorType.IsNull when args.Count == 1:
                        return new CriteriaToStringVisitResult(args[0].GetEnclosedResultOnGreater(CriteriaPriorityClass.IsNull) + " Is Null", CriteriaPriorityClass.IsNull);
                    case FunctionOperatorType.IsNullOrEmpty:
                        return new CriteriaToStringVisitResult("(" + args[0].Result + " Is Null Or " + args[0].Result + " = '')", CriteriaPriorityClass.Highest);
                    case FunctionOperatorType.StartsWith:
                    case FunctionOperatorType.EndsWith:
                    case FunctionOperatorType.Contains:
                        string pattern = operand.Operands[1] is OperandValue v && v.Value != null ? v.Value.ToString() : string.Empty;
                        pattern = operand.OperatorType == FunctionOperatorType.StartsWith ? pattern + "%" : operand.OperatorType == FunctionOperatorType.EndsWith ? "%" + pattern : "%" + pattern + "%";
                        return new CriteriaToStringVisitResult(args[0].GetEnclosedResultOnGreater(CriteriaPriorityClass.CmpEq) + " Like " + Process(new ConstantValue(pattern)).Result, CriteriaPriorityClass.CmpEq);
                }
            }
            string name = operand.OperatorType == FunctionOperatorType.Custom ? Convert.ToString(((OperandValue)operand.Operands[0]).Value) : operand.OperatorType.ToString();
            var rest = operand.OperatorType == FunctionOperatorType.Custom ? args.Skip(1) : args;
            return new CriteriaToStringVisitResult(name + "(" + string.Join(", ", rest.Select(a => a.Result)) + ")");
        }
    }

    /// <summary>The criteria syntax (what CriteriaOperator.ToString and Parse use).</summary>
    public class CriteriaToStringProcessor : CriteriaToStringBase
    {
        public static string ToString(CriteriaOperator criteria)
        {
            return new CriteriaToStringProcessor().Process(criteria).Result ?? string.Empty;
        }
    }

    /// <summary>The legacy, SQL-like syntax: values written in the text, LIKE patterns for StartsWith/Contains/EndsWith.</summary>
    public class CriteriaToStringLegacyProcessor : CriteriaToStringBase
    {
        protected override bool SqlLike { get { return true; } }

        public static string ToString(CriteriaOperator criteria)
        {
            return new CriteriaToStringLegacyProcessor().Process(criteria).Result ?? string.Empty;
        }
    }

    /// <summary>The SQL-like syntax with every value written as '?'.</summary>
    public class CriteriaToBasicStyleProcessor : CriteriaToStringBase
    {
        protected override bool SqlLike { get { return true; } }

        public static string ToString(CriteriaOperator criteria)
        {
            return new CriteriaToBasicStyleProcessor().Process(criteria).Result ?? string.Empty;
        }
    }

    /// <summary>The SQL-like syntax with each value written as '?' and collected, in order, in Parameters.</summary>
    public class CriteriaToBasicStyleWithParametersProcessor : CriteriaToStringBase
    {
        private readonly List<OperandValue> _parameters = new List<OperandValue>();

        public CriteriaToBasicStyleWithParametersProcessor() { }

        protected override bool SqlLike { get { return true; } }

        public List<OperandValue> Parameters { get { return _parameters; } }

        public override CriteriaToStringVisitResult Visit(OperandValue operand)
        {
            _parameters.Add(operand);
            return new CriteriaToStringVisitResult("?");
        }

        public override CriteriaToStringVisitResult Visit(FunctionOperator operand)
        {
            if (operand.OperatorType == FunctionOperatorType.StartsWith || operand.OperatorType == FunctionOperatorType.EndsWith || operand.OperatorType == FunctionOperatorType.Contains)
            {
                var left = Process(operand.Operands[0]);
                object value = operand.Operands[1] is OperandValue v ? v.Value : null;
                string pattern = operand.OperatorType == FunctionOperatorType.StartsWith ? value + "%" : operand.OperatorType == FunctionOperatorType.EndsWith ? "%" + value : "%" + value + "%";
                var right = Process(new OperandValue(pattern));
                return new CriteriaToStringVisitResult(left.GetEnclosedResultOnGreater(CriteriaPriorityClass.CmpEq) + " Like " + right.Result, CriteriaPriorityClass.CmpEq);
            }
            return base.Visit(operand);
        }
    }

    /// <summary>Writes criteria (properties as [Name], values as literals) as an MS SQL where clause.</summary>
    public class MsSqlWhereGenerator : CriteriaToStringBase
    {
        /// <summary>
        /// The version is stored but never read, so every server version gets the same SQL,
        /// including the CAST(... AS DATE) forms that SQL Server accepts only from 2008 on; this
        /// differs from DevExpress, whose generator picks its SQL by server version.
        /// </summary>
        private readonly Db.MsSqlFormatterHelper.MSSqlServerVersion _version;

        public MsSqlWhereGenerator(Db.MsSqlFormatterHelper.MSSqlServerVersion version) { _version = version; }

        protected override bool SqlLike { get { return true; } }

        protected override string FormatValue(object value)
        {
            if (value is bool b) return b ? "1" : "0";
            if (value is string s) return "N'" + s.Replace("'", "''") + "'";
            return base.FormatValue(value);
        }

        public new string Process(CriteriaOperator operand)
        {
            return base.Process(operand).Result;
        }

        public override CriteriaToStringVisitResult Visit(FunctionOperator operand)
        {
            var a = operand.Operands.Select(o => base.Process(o).Result).ToList();
            string text = Db.MsSqlFormatterHelper.FormatFunction(operand.OperatorType, a.ToArray());
            return text == null ? base.Visit(operand) : new CriteriaToStringVisitResult(text);
        }
    }
}

namespace DevExpress.Data.Db
{
    /// <summary>MS SQL text of the criteria functions.</summary>
    public static class MsSqlFormatterHelper
    {
        /// <summary>The server version the generated SQL is for.</summary>
        public class MSSqlServerVersion
        {
            public MSSqlServerVersion(bool is2000, bool is2005, bool is2008)
            {
                Is2000 = is2000;
                Is2005 = is2005;
                Is2008 = is2008;
            }

            public bool Is2000 { get; private set; }
            public bool Is2005 { get; private set; }
            public bool Is2008 { get; private set; }
        }

        public static string FormatFunction(Filtering.FunctionOperatorType type, params string[] a)
        {
            const string today = "CAST(CAST(GETDATE() AS DATE) AS DATETIME)";
            switch (type)
            {
                case Filtering.FunctionOperatorType.LocalDateTimeNow:
                case Filtering.FunctionOperatorType.Now: return "GETDATE()";
                case Filtering.FunctionOperatorType.UtcNow: return "GETUTCDATE()";
                case Filtering.FunctionOperatorType.LocalDateTimeToday:
                case Filtering.FunctionOperatorType.Today: return today;
                case Filtering.FunctionOperatorType.LocalDateTimeYesterday: return "DATEADD(DAY, -1, " + today + ")";
                case Filtering.FunctionOperatorType.LocalDateTimeTomorrow: return "DATEADD(DAY, 1, " + today + ")";
                case Filtering.FunctionOperatorType.LocalDateTimeDayAfterTomorrow: return "DATEADD(DAY, 2, " + today + ")";
                case Filtering.FunctionOperatorType.LocalDateTimeThisWeek: return "DATEADD(DAY, 1 - DATEPART(WEEKDAY, " + today + "), " + today + ")";
                case Filtering.FunctionOperatorType.LocalDateTimeLastWeek: return "DATEADD(DAY, -6 - DATEPART(WEEKDAY, " + today + "), " + today + ")";
                case Filtering.FunctionOperatorType.LocalDateTimeNextWeek: return "DATEADD(DAY, 8 - DATEPART(WEEKDAY, " + today + "), " + today + ")";
                case Filtering.FunctionOperatorType.LocalDateTimeTwoWeeksAway: return "DATEADD(DAY, 15 - DATEPART(WEEKDAY, " + today + "), " + today + ")";
                case Filtering.FunctionOperatorType.LocalDateTimeThisMonth: return "DATEADD(MONTH, DATEDIFF(MONTH, 0, GETDATE()), 0)";
                case Filtering.FunctionOperatorType.LocalDateTimeNextMonth: return "DATEADD(MONTH, DATEDIFF(MONTH, 0, GETDATE()) + 1, 0)";
                case Filtering.FunctionOperatorType.LocalDateTimeThisYear: return "DATEADD(YEAR, DATEDIFF(YEAR, 0, GETDATE()), 0)";
                case Filtering.FunctionOperatorType.LocalDateTimeNextYear: return "DATEADD(YEAR, DATEDIFF(YEAR, 0, GETDATE()) + 1, 0)";
                case Filtering.FunctionOperatorType.GetDate: return "CAST(CAST(" + a[0] + " AS DATE) AS DATETIME)";
                case Filtering.FunctionOperatorType.GetYear: return "DATEPART(YEAR, " + a[0] + ")";
                case Filtering.FunctionOperatorType.GetMonth: return "DATEPART(MONTH, " + a[0] + ")";
                case Filtering.FunctionOperatorType.GetDay: return "DATEPART(DAY, " + a[0] + ")";
                case Filtering.FunctionOperatorType.GetHour: return "DATEPART(HOUR, " + a[0] + ")";
                case Filtering.FunctionOperatorType.GetMinute: return "DATEPART(MINUTE, " + a[0] + ")";
                case Filtering.FunctionOperatorType.GetSecond: return "DATEPART(SECOND, " + a[0] + ")";
                case Filtering.FunctionOperatorType.GetMilliSecond: return "DATEPART(MILLISECOND, " + a[0] + ")";
                case Filtering.FunctionOperatorType.GetDayOfWeek: return "(DATEPART(WEEKDAY, " + a[0] + ") - 1)";
                case Filtering.FunctionOperatorType.GetDayOfYear: return "DATEPART(DAYOFYEAR, " + a[0] + ")";
                case Filtering.FunctionOperatorType.DateDiffDay: return "DATEDIFF(DAY, " + a[0] + ", " + a[1] + ")";
                case Filtering.FunctionOperatorType.DateDiffMonth: return "DATEDIFF(MONTH, " + a[0] + ", " + a[1] + ")";
                case Filtering.FunctionOperatorType.DateDiffYear: return "DATEDIFF(YEAR, " + a[0] + ", " + a[1] + ")";
                case Filtering.FunctionOperatorType.DateDiffHour: return "DATEDIFF(HOUR, " + a[0] + ", " + a[1] + ")";
                case Filtering.FunctionOperatorType.DateDiffMinute: return "DATEDIFF(MINUTE, " + a[0] + ", " + a[1] + ")";
                case Filtering.FunctionOperatorType.DateDiffSecond: return "DATEDIFF(SECOND, " + a[0] + ", " + a[1] + ")";
                case Filtering.FunctionOperatorType.AddDays: return "DATEADD(DAY, " + a[1] + ", " + a[0] + ")";
                case Filtering.FunctionOperatorType.AddHours: return "DATEADD(HOUR, " + a[1] + ", " + a[0] + ")";
                case Filtering.FunctionOperatorType.AddMinutes: return "DATEADD(MINUTE, " + a[1] + ", " + a[0] + ")";
                case Filtering.FunctionOperatorType.AddSeconds: return "DATEADD(SECOND, " + a[1] + ", " + a[0] + ")";
                case Filtering.FunctionOperatorType.AddMonths: return "DATEADD(MONTH, " + a[1] + ", " + a[0] + ")";
                case Filtering.FunctionOperatorType.AddYears: return "DATEADD(YEAR, " + a[1] + ", " + a[0] + ")";
                case Filtering.FunctionOperatorType.IsOutlookIntervalToday:
                    return "(" + a[0] + " >= " + today + " AND " + a[0] + " < DATEADD(DAY, 1, " + today + "))";
                case Filtering.FunctionOperatorType.IsOutlookIntervalYesterday:
                    return "(" + a[0] + " >= DATEADD(DAY, -1, " + today + ") AND " + a[0] + " < " + today + ")";
                case Filtering.FunctionOperatorType.IsOutlookIntervalTomorrow:
                    return "(" + a[0] + " >= DATEADD(DAY, 1, " + today + ") AND " + a[0] + " < DATEADD(DAY, 2, " + today + "))";
                default: return null;
            }
        }
    }
}
