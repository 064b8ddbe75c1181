/*
 * Turns DevExpress CriteriaOperator trees into where-clause text for ORMapper filters, and
 * provides small string helpers for joining predicates. SQLLegacyToStringProcessor writes values
 * inline. SQLLegacyToStringWithParametersProcessor writes numbered {n} placeholders and returns
 * the values separately. Both processors override the same visits: an equality against a value
 * becomes LIKE, StartsWith, EndsWith and Contains become LIKE with % wildcards, and property names
 * pass through a PropertyNameProvider and are then escaped. The parameterised processor starts
 * numbering at a caller-given index, so its placeholders can follow ones already used in the same
 * format string.
 */
using System;
using System.Text;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;

namespace Csla.WORMapper
{
    /// <summary>
    /// Helper class to generate the dynamic where clause for SQL query.
    /// </summary>

    public static class SQLHelper
    {
        static private bool _ForceUpperCaseSearch;
        static public bool ForceUpperCaseSearch
        {
            get { return _ForceUpperCaseSearch; }
            set { _ForceUpperCaseSearch = value; }
        }

        /// <summary>
        /// Translate CriteriaOperator to a where-clause string using the default processor.
        /// </summary>
        /// <param name="O"></param>
        /// <param name="provider">Delegate used to translate property names in criteria to SQL names</param>
        /// <returns></returns>
        public static string GetWhereClause(CriteriaOperator O, PropertyNameProvider provider)
        {
            // A new processor is created for each call with the given provider, so property names
            // are mapped to SQL names without touching the shared instance; a null criteria yields
            // an empty string.
            return SQLLegacyToStringProcessor.ToString(O, provider);
        }

        /// <summary>
        /// Uses the shared processor, whose provider returns property names unchanged. Before
        /// rendering, it writes the basic-style form of the criteria to the debug output; the
        /// parameters from that call are not used further.
        /// </summary>
        public static string GetWhereClause(CriteriaOperator O)
        {
            OperandValue[] parameters;
            var debugText = CriteriaOperator.ToBasicStyleString(O, out parameters);
            System.Diagnostics.Debug.WriteLine("Criteria with parameters: " + debugText);
            return SQLLegacyToStringProcessor.ToString(O);

        }


        /// <summary>
        /// Copies the string into a StringBuilder, appends through the StringBuilder overload and
        /// writes the result back through ref, so an empty strFilter gets no leading predicate.
        /// </summary>
        public static void AppendWhereSQL(ref string strFilter, string pszPredicate, string pszFormat, params object[] parameters)
        {
            var sb = new StringBuilder(strFilter);
            AppendWhereSQL(sb, pszPredicate, pszFormat, parameters);
            strFilter = sb.ToString();
        }

        /// <summary>
        /// Example: builder "A=1", predicate "AND", format "B={0}", parameters [2] gives "A=1 AND
        /// B=2"; with an empty builder the same call gives just "B=2".
        /// </summary>
        public static void AppendWhereSQL(StringBuilder builder, string pszPredicate, string pszFormat, params object[] parameters)
        {
            // The connector, padded with spaces, is only inserted between conditions, so the first
            // condition never starts with a dangling predicate.
            if (builder.Length > 0 && !string.IsNullOrEmpty(pszPredicate))
            {
                builder.Append(' ');
                builder.Append(pszPredicate);
                builder.Append(' ');
            }

            // Without parameters the format is appended literally, so braces in it are not parsed
            // as placeholders.
            if (parameters.Length > 0)
                builder.AppendFormat(pszFormat, parameters);
            else
                builder.Append(pszFormat);
        }

        /// <summary>
        /// Maps a criteria property name to the text emitted for it; both processors default to
        /// returning the name unchanged.
        /// </summary>
        public delegate string PropertyNameProvider(string propertyName);

        /// <summary>
        /// Converts criteria/where clauses for compatibility with both the DX 12.1 and the earlier DRAROVO lib.
        ///  
        /// Converts an expression like object.Property==true to a less-formal likeable one,
        /// namely: Property LIKE '1' INSTEAD OF Property == 1.
        ///  
        /// This works for all commonly used cases of IsPublished == true, !isPublhished and
        /// IsPublished == false.
        /// 
        /// Also added support for Boolean, Decimal data types by specific LegacyToString removals 
        /// 
        /// </summary>
        public class SQLLegacyToStringProcessor : CriteriaToStringLegacyProcessor
        {
            /// <summary>
            /// Lazily created shared instance used by the provider-less ToString; it keeps the
            /// identity provider.
            /// </summary>
            static SQLLegacyToStringProcessor _instance;

            PropertyNameProvider _provider = x => x;
            protected static SQLLegacyToStringProcessor Instance
            {
                get
                {
                    if (_instance == null)
                        _instance = new SQLLegacyToStringProcessor();
                    return _instance;
                }
            }
            /// <summary>
            /// Booleans render as 1 or 0 instead of True or False; null and every other type use
            /// the base legacy rendering.
            /// </summary>
            public override CriteriaToStringVisitResult Visit(OperandValue operand)
            {
                if (operand.Value == null || Type.GetTypeCode(operand.Value.GetType()) != TypeCode.Boolean)
                    return base.Visit(operand);

                return new CriteriaToStringVisitResult((bool)operand.Value ? "1" : "0");
            }
            public override CriteriaToStringVisitResult Visit(BinaryOperator operand)
            {
                // Every equality with a value is rewritten as LIKE, not =. Other binary operators,
                // and equalities between properties or expressions, keep the base rendering.
                if (operand.OperatorType == BinaryOperatorType.Equal && operand.RightOperand is OperandValue)
                {
                    var op = "{0}";
                    var left = Process(operand.LeftOperand);

                    // right starts as the operand's legacy text; the exact text True or False is
                    // mapped to 1 or 0 with a leading space.
                    var right = operand.RightOperand.LegacyToString();
                    if (right == "True" || right == "False")
                        right = right.Replace("True", " 1").Replace("False", " 0");
                    // Remove the single quote if it exists since we're likely handling a Boolean here
                    if (right.Length > 2)
                    {
                        // A quoted value longer than two characters loses its outer quotes and
                        // doubled quotes collapse, e.g. 'O''Brien' becomes O'Brien, so the text
                        // can be wrapped again as a constant below; a bare '' is left as is.
                        if (right[0] == '\'')
                        {
                            right = right.Substring(1, right.Length - 2).Replace("''", "'");
                        }
                    }
                    // Additional modification allowing for Decimal and Boolean values
                    var rightOperandValue = ((OperandValue)operand.RightOperand).Value;
                    // Decimal.Parse of the value's own ToString round-trips under the same
                    // culture, then G29 with the invariant culture drops trailing zeros, e.g.
                    // 12.500m becomes "12.5".
                    if (rightOperandValue is Decimal)
                    {
                        // Remove the unneeded decimals (with full precision) so the SQL will work properly
                        right = Decimal.Parse(rightOperandValue.ToString()).ToString("G29", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else if (rightOperandValue is Boolean)
                        right = rightOperandValue.ToString().Replace("True", "1").Replace("False", "0");



                    // The normalized text is wrapped as a string ConstantValue and processed
                    // again, so the base string rendering applies; Price == 12.500m thus comes out
                    // as Price LIKE '12.5'.
                    var val = Process(new ConstantValue(string.Format(op, right)));
                    // Each side is parenthesized only when its priority is looser than And.
                    var result = new CriteriaToStringVisitResult(left.GetEnclosedResultOnGreater(CriteriaPriorityClass.And)
                            + " LIKE "
                            + val.GetEnclosedResultOnGreater(CriteriaPriorityClass.And));
                    return result;
                }
                return base.Visit(operand);
            }

            public override CriteriaToStringVisitResult Visit(OperandProperty operand)
            {
                // A null mapping is treated as an empty name rather than failing.
                var result = _provider(operand.PropertyName);
                if (result == null)
                    result = string.Empty;
                // ORMapper fliters need double escaping
                result = result.Replace(@"\", @"\\").Replace("]", @"\]").Replace("\n", @"\n").Replace("\r", @"\r").Replace("\t", @"\t"); ;
                return new CriteriaToStringVisitResult(result);
            }


            /// <summary>
            /// Only StartsWith, EndsWith and Contains are rewritten; Operands[0] is the field and
            /// Operands[1] the search text.
            /// </summary>
            public override CriteriaToStringVisitResult Visit(FunctionOperator operand)
            {
                string textFormat;
                switch (operand.OperatorType)
                {
                    case FunctionOperatorType.StartsWith:
                        textFormat = "{0}%";
                        break;
                    case FunctionOperatorType.EndsWith:
                        textFormat = "%{0}";
                        break;
                    case FunctionOperatorType.Contains:
                        textFormat = "%{0}%";
                        break;
                    default:
                        return base.Visit(operand);

                }
                var left = Process(operand.Operands[0]);
                var right = operand.Operands[1].LegacyToString();
                CriteriaToStringVisitResult val;
                // The first and last characters of the legacy text are dropped before the
                // wildcards are added, so Contains(Name, 'ab') renders as Name LIKE '%ab%'; text
                // of two characters or fewer becomes a null constant.
                if (!string.IsNullOrEmpty(right) && right.Length > 2)
                {
                    val = Process(new ConstantValue(string.Format(textFormat, right.Substring(1, right.Length - 2))));
                }
                else
                {
                    val = Process(new ConstantValue(null));
                }
                var result = new CriteriaToStringVisitResult(left.GetEnclosedResultOnGreater(CriteriaPriorityClass.And)
                            + " LIKE "
                                + val.GetEnclosedResultOnGreater(CriteriaPriorityClass.And));
                return result;
            }

            /// <summary>
            /// Null criteria give an empty string; otherwise the shared instance renders the tree.
            /// </summary>
            public static string ToString(CriteriaOperator operand)
            {
                if (ReferenceEquals(operand, null))
                    return string.Empty;
                return Instance.Process(operand).Result;
            }

            public static string ToString(CriteriaOperator operand, PropertyNameProvider provider)
            {
                if (ReferenceEquals(operand, null))
                    return string.Empty;
                // A separate instance keeps the custom provider away from the shared one.
                var processor = new SQLLegacyToStringProcessor()
                {
                    _provider = provider
                };
                return processor.Process(operand).Result;
            }

        }

        /// <summary>
        /// Converts criteria/where clauses into a formattable string with numbered parameter
        /// placeholders and returns the parameter values separately.
        ///  
        /// Converts an expression like object.Property==true to a less-formal likeable one,
        /// namely: Property LIKE {n} with the parameter '1' INSTEAD OF Property == 1.
        ///  
        /// This works for all commonly used cases of IsPublished == true, !isPublhished and
        /// IsPublished == false.
        /// 
        /// Also added support for Boolean, Decimal data types by specific LegacyToString removals 
        /// 
        /// </summary>
        public class SQLLegacyToStringWithParametersProcessor : CriteriaToBasicStyleWithParametersProcessor
        {
            /// <summary>
            /// Next placeholder index; every value visit takes the current number and advances it.
            /// </summary>
            int _nParameter;
            PropertyNameProvider _provider = x => x;

            protected SQLLegacyToStringWithParametersProcessor()
                : base()
            {
            }

            /// <summary>
            /// Example: with nInitialParameter 3, Name == 'x' renders as Name LIKE {3} and
            /// parameters is ["x"]. Null criteria give an empty string and an empty array.
            /// </summary>
            public static string ToString(CriteriaOperator criteria, PropertyNameProvider provider, int nInitialParameter, out object[] parameters)
            {
                if (ReferenceEquals(criteria, null))
                {
                    parameters = new OperandValue[] { };
                    return string.Empty;
                }
                var processor = new SQLLegacyToStringWithParametersProcessor()
                {
                    _nParameter = nInitialParameter,
                    _provider = provider
                };
                var result = processor.Process(criteria);

                // The base processor records each visited value in Parameters, in the order the
                // placeholders were numbered; only the raw values are copied out.
                parameters = new object[processor.Parameters.Count];
                if (processor.Parameters.Count > 0)
                {
                    int index = 0;
                    foreach (OperandValue oValue in processor.Parameters)
                    {
                        parameters[index++] = oValue.Value;
                    }
                }
                return result.Result;
            }

            public override CriteriaToStringVisitResult Visit(BinaryOperator operand)
            {
                if (operand.OperatorType == BinaryOperatorType.Equal && operand.RightOperand is OperandValue)
                {
                    var op = "{0}";
                    var left = Process(operand.LeftOperand);
                    // Unlike the inline processor, there is no text True/False mapping here; bools
                    // and decimals are handled by value below.
                    var right = operand.RightOperand.LegacyToString();

                    // Remove the single quote if it exists since we're likely handling a Boolean here
                    if (right.Length > 2)
                    {
                        if (right[0] == '\'')
                        {
                            right = right.Substring(1, right.Length - 2).Replace("''", "'");
                        }
                    }
                    // Additional modification allowing for Decimal and Boolean values
                    var rightOperandValue = ((OperandValue)operand.RightOperand).Value;
                    if (rightOperandValue is Decimal)
                    {
                        // Remove the unneeded decimals (with full precision) so the SQL will work properly
                        right = Decimal.Parse(rightOperandValue.ToString()).ToString("G29", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else if (rightOperandValue is Boolean)
                        right = rightOperandValue.ToString().Replace("True", "1").Replace("False", "0");



                    // Processing the normalized text as a constant emits the next {n} and records
                    // the string, so equality values always travel as strings, e.g. Age == 5 gives
                    // Age LIKE {n} with parameter "5".
                    var val = Process(new ConstantValue(string.Format(op, right)));
                    var result = new CriteriaToStringVisitResult(left.GetEnclosedResultOnGreater(CriteriaPriorityClass.And)
                            + " LIKE "
                            + val.GetEnclosedResultOnGreater(CriteriaPriorityClass.And));
                    return result;
                }
                return base.Visit(operand);
            }
            /// <summary>
            /// The base text is discarded but its recording of the value is kept, so the
            /// placeholder numbers line up with the order of Parameters.
            /// </summary>
            public override CriteriaToStringVisitResult Visit(OperandValue operand)
            {
                base.Visit(operand);
                return new CriteriaToStringVisitResult("{" + _nParameter++ + "}");
            }

            public override CriteriaToStringVisitResult Visit(FunctionOperator operand)
            {
                string textFormat;
                switch (operand.OperatorType)
                {
                    case FunctionOperatorType.StartsWith:
                        textFormat = "{0}%";
                        break;
                    case FunctionOperatorType.EndsWith:
                        textFormat = "%{0}";
                        break;
                    case FunctionOperatorType.Contains:
                        textFormat = "%{0}%";
                        break;
                    default:
                        // Date and time functions are rendered by the SQL Server where-clause generator
                        if ((int)operand.OperatorType >= 54 && 
                            (int)operand.OperatorType <= 105) {
                            var objNativeSqlGeneratorClient = new DevExpress.Data.Filtering.Helpers.MsSqlWhereGenerator(
                                new DevExpress.Data.Db.MsSqlFormatterHelper.MSSqlServerVersion(false, false, true));
                            var generatorResult = objNativeSqlGeneratorClient.Process(operand);
                            return new CriteriaToStringVisitResult(generatorResult);
                        }

                        return base.Visit(operand);

                }
                var left = Process(operand.Operands[0]);
                // The search text comes from ToString rather than LegacyToString; its first and
                // last characters are stripped, the wildcards are added, and the result becomes a
                // parameter. For example, StartsWith on Name with the text ab gives Name LIKE {n}
                // with parameter ab%.
                var right = operand.Operands[1].ToString();
                CriteriaToStringVisitResult val;
                // Text of two characters or fewer is replaced by a null constant, which still
                // takes a placeholder number.
                if (!string.IsNullOrEmpty(right) && right.Length > 2)
                {
                    val = Process(new ConstantValue(string.Format(textFormat, right.Substring(1, right.Length - 2))));
                }
                else
                {
                    val = Process(new ConstantValue(null));
                }
                var result = new CriteriaToStringVisitResult(left.GetEnclosedResultOnGreater(CriteriaPriorityClass.And)
                            + " LIKE "
                                + val.GetEnclosedResultOnGreater(CriteriaPriorityClass.And));
                return result;
            }
            public override CriteriaToStringVisitResult Visit(OperandProperty operand)
            {
                var result = _provider(operand.PropertyName);
                if (result == null)
                    result = string.Empty;
                // ORMapper fliters need double escaping
                result = result.Replace(@"\", @"\\").Replace("]", @"\]").Replace("\n", @"\n").Replace("\r", @"\r").Replace("\t", @"\t"); ;
                return new CriteriaToStringVisitResult(result);
            }
            /// <summary>
            /// The tested expression is parenthesized when its priority is at least InBetween, and
            /// each bound when looser than And. The bounds are processed in order, so their values
            /// take consecutive placeholder numbers. The result carries InBetween priority so
            /// enclosing operators can bracket it.
            /// </summary>
            public override CriteriaToStringVisitResult Visit(BetweenOperator operand)
            {
                CriteriaToStringVisitResult test = this.Process(operand.TestExpression);
                var result = test.GetEnclosedResultOnGreaterOrEqual(CriteriaPriorityClass.InBetween);
                var left = Process(operand.LeftOperand);
                var right = Process(operand.RightOperand);
                result += " " + GetBetweenText() + " ";
                result += left.GetEnclosedResultOnGreater(CriteriaPriorityClass.And);
                result += " AND ";
                result += right.GetEnclosedResultOnGreater(CriteriaPriorityClass.And);
                return new CriteriaToStringVisitResult(result, CriteriaPriorityClass.InBetween);
            }
        }
    }
}
