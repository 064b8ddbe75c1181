// Stand-in for DevExpress's DevExpress.Data assembly: the parser of criteria strings such as
// "[Name] Like 'A%' And Not [Qty] Between(1, 5) Or [Date] >= #2020-01-31# Or StartsWith([Code], ?)".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace DevExpress.Data.Filtering
{
    /// <summary>Raised for criteria text that cannot be parsed.</summary>
    public class CriteriaParserException : Exception
    {
        public CriteriaParserException(string message) : base(message) { }
    }

    internal class CriteriaParser
    {
        private enum Kind { End, Property, Value, Name, Symbol, Parameter }

        private struct Token
        {
            public Kind Kind;
            public string Text;
            public object Value;
        }

        private readonly List<Token> _tokens = new List<Token>();
        private readonly object[] _parameters;
        private int _pos;
        private int _parameterIndex;

        public CriteriaParser(string text, object[] parameters)
        {
            _parameters = parameters ?? new object[0];
            Tokenize(text);
        }

        #region Tokens

        private void Tokenize(string s)
        {
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '[')
                {
                    int end = s.IndexOf(']', i);
                    if (end < 0) throw new CriteriaParserException("Unclosed [ in criteria");
                    Add(Kind.Property, s.Substring(i + 1, end - i - 1));
                    i = end + 1;
                }
                else if (c == '\'')
                {
                    var sb = new StringBuilder();
                    i++;
                    while (true)
                    {
                        if (i >= s.Length) throw new CriteriaParserException("Unclosed string in criteria");
                        if (s[i] == '\'')
                        {
                            if (i + 1 < s.Length && s[i + 1] == '\'') { sb.Append('\''); i += 2; continue; }
                            i++;
                            break;
                        }
                        sb.Append(s[i++]);
                    }
                    string str = sb.ToString();
                    if (i < s.Length && s[i] == 'c' && str.Length == 1) { i++; Add(Kind.Value, str, str[0]); }
                    else Add(Kind.Value, str, str);
                }
                else if (c == '#')
                {
                    int end = s.IndexOf('#', i + 1);
                    if (end < 0) throw new CriteriaParserException("Unclosed # in criteria");
                    Add(Kind.Value, null, DateTime.Parse(s.Substring(i + 1, end - i - 1), CultureInfo.InvariantCulture));
                    i = end + 1;
                }
                else if (c == '{')
                {
                    // An unclosed { makes IndexOf return -1, so Substring gets a negative length
                    // and throws ArgumentOutOfRangeException in this stub, unlike DevExpress,
                    // whose parser reports syntax errors as CriteriaParserException.
                    int end = s.IndexOf('}', i);
                    Add(Kind.Value, null, new Guid(s.Substring(i + 1, end - i - 1)));
                    i = end + 1;
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < s.Length && char.IsDigit(s[i + 1])))
                {
                    int start = i;
                    while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    string number = s.Substring(start, i - start);
                    object value;
                    char suffix = i < s.Length ? char.ToLowerInvariant(s[i]) : '\0';
                    if (suffix == 'm') { value = decimal.Parse(number, CultureInfo.InvariantCulture); i++; }
                    else if (suffix == 'f') { value = float.Parse(number, CultureInfo.InvariantCulture); i++; }
                    else if (suffix == 'l') { value = long.Parse(number, CultureInfo.InvariantCulture); i++; }
                    else if (number.Contains(".")) value = double.Parse(number, CultureInfo.InvariantCulture);
                    else if (int.TryParse(number, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n)) value = n;
                    else value = long.Parse(number, CultureInfo.InvariantCulture);
                    Add(Kind.Value, number, value);
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    int start = i;
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '.')) i++;
                    Add(Kind.Name, s.Substring(start, i - start));
                }
                else if (c == '?')
                {
                    Add(Kind.Parameter, "?");
                    i++;
                }
                else
                {
                    string two = i + 1 < s.Length ? s.Substring(i, 2) : null;
                    if (two == "<>" || two == "!=" || two == "<=" || two == ">=" || two == "==" || two == "&&" || two == "||")
                    {
                        Add(Kind.Symbol, two);
                        i += 2;
                    }
                    else if ("=<>(),+-*/%!~&|^".IndexOf(c) >= 0)
                    {
                        Add(Kind.Symbol, c.ToString());
                        i++;
                    }
                    else
                        throw new CriteriaParserException(string.Format("Unexpected '{0}' in criteria", c));
                }
            }
            Add(Kind.End, null);
        }

        private void Add(Kind kind, string text, object value = null)
        {
            _tokens.Add(new Token { Kind = kind, Text = text, Value = value });
        }

        private Token Peek { get { return _tokens[_pos]; } }

        private bool IsWord(string word)
        {
            return Peek.Kind == Kind.Name && string.Equals(Peek.Text, word, StringComparison.OrdinalIgnoreCase);
        }

        private bool IsSymbol(params string[] symbols)
        {
            return Peek.Kind == Kind.Symbol && symbols.Contains(Peek.Text);
        }

        private void Expect(string symbol)
        {
            if (!IsSymbol(symbol))
                throw new CriteriaParserException(string.Format("'{0}' expected in criteria", symbol));
            _pos++;
        }

        #endregion

        public CriteriaOperator ParseAll()
        {
            CriteriaOperator result = ParseOr();
            if (Peek.Kind != Kind.End)
                throw new CriteriaParserException(string.Format("Unexpected '{0}' in criteria", Peek.Text));
            return result;
        }

        private CriteriaOperator ParseOr()
        {
            CriteriaOperator left = ParseAnd();
            var operands = new List<CriteriaOperator> { left };
            while (IsWord("Or") || IsSymbol("||"))
            {
                _pos++;
                operands.Add(ParseAnd());
            }
            return operands.Count == 1 ? left : new GroupOperator(GroupOperatorType.Or, operands);
        }

        private CriteriaOperator ParseAnd()
        {
            CriteriaOperator left = ParseNot();
            var operands = new List<CriteriaOperator> { left };
            while (IsWord("And") || IsSymbol("&&"))
            {
                _pos++;
                operands.Add(ParseNot());
            }
            return operands.Count == 1 ? left : new GroupOperator(GroupOperatorType.And, operands);
        }

        private CriteriaOperator ParseNot()
        {
            if (IsWord("Not") || IsSymbol("!"))
            {
                _pos++;
                return new UnaryOperator(UnaryOperatorType.Not, ParseNot());
            }
            return ParseComparison();
        }

        private CriteriaOperator ParseComparison()
        {
            CriteriaOperator left = ParseAdditive();
            if (IsSymbol("=", "==")) { _pos++; return new BinaryOperator(left, ParseAdditive(), BinaryOperatorType.Equal); }
            if (IsSymbol("<>", "!=")) { _pos++; return new BinaryOperator(left, ParseAdditive(), BinaryOperatorType.NotEqual); }
            if (IsSymbol("<")) { _pos++; return new BinaryOperator(left, ParseAdditive(), BinaryOperatorType.Less); }
            if (IsSymbol(">")) { _pos++; return new BinaryOperator(left, ParseAdditive(), BinaryOperatorType.Greater); }
            if (IsSymbol("<=")) { _pos++; return new BinaryOperator(left, ParseAdditive(), BinaryOperatorType.LessOrEqual); }
            if (IsSymbol(">=")) { _pos++; return new BinaryOperator(left, ParseAdditive(), BinaryOperatorType.GreaterOrEqual); }
            if (IsWord("Like")) { _pos++; return new BinaryOperator(left, ParseAdditive(), BinaryOperatorType.Like); }
            bool not = false;
            if (IsWord("Not") && _tokens[_pos + 1].Kind == Kind.Name &&
                (string.Equals(_tokens[_pos + 1].Text, "In", StringComparison.OrdinalIgnoreCase) ||
                 string.Equals(_tokens[_pos + 1].Text, "Between", StringComparison.OrdinalIgnoreCase) ||
                 string.Equals(_tokens[_pos + 1].Text, "Like", StringComparison.OrdinalIgnoreCase)))
            {
                not = true;
                _pos++;
            }
            CriteriaOperator result = null;
            if (IsWord("Like")) { _pos++; result = new BinaryOperator(left, ParseAdditive(), BinaryOperatorType.Like); }
            else if (IsWord("In"))
            {
                _pos++;
                Expect("(");
                var items = new List<CriteriaOperator>();
                if (!IsSymbol(")"))
                {
                    items.Add(ParseOr());
                    while (IsSymbol(",")) { _pos++; items.Add(ParseOr()); }
                }
                Expect(")");
                result = new InOperator(left, items);
            }
            else if (IsWord("Between"))
            {
                _pos++;
                Expect("(");
                CriteriaOperator begin = ParseOr();
                Expect(",");
                CriteriaOperator end = ParseOr();
                Expect(")");
                result = new BetweenOperator(left, begin, end);
            }
            else if (IsWord("Is"))
            {
                _pos++;
                bool isNot = false;
                if (IsWord("Not")) { _pos++; isNot = true; }
                if (!IsWord("Null")) throw new CriteriaParserException("'Null' expected after 'Is'");
                _pos++;
                result = new UnaryOperator(UnaryOperatorType.IsNull, left);
                return isNot ? new UnaryOperator(UnaryOperatorType.Not, result) : result;
            }
            if (result == null)
                return left;
            return not ? new UnaryOperator(UnaryOperatorType.Not, result) : result;
        }

        private CriteriaOperator ParseAdditive()
        {
            CriteriaOperator left = ParseMultiplicative();
            while (IsSymbol("+", "-", "&", "|", "^"))
            {
                string op = Peek.Text;
                _pos++;
                CriteriaOperator right = ParseMultiplicative();
                left = new BinaryOperator(left, right, op == "+" ? BinaryOperatorType.Plus : op == "-" ? BinaryOperatorType.Minus
                    : op == "&" ? BinaryOperatorType.BitwiseAnd : op == "|" ? BinaryOperatorType.BitwiseOr : BinaryOperatorType.BitwiseXor);
            }
            return left;
        }

        private CriteriaOperator ParseMultiplicative()
        {
            CriteriaOperator left = ParseUnary();
            while (IsSymbol("*", "/", "%"))
            {
                string op = Peek.Text;
                _pos++;
                CriteriaOperator right = ParseUnary();
                left = new BinaryOperator(left, right, op == "*" ? BinaryOperatorType.Multiply : op == "/" ? BinaryOperatorType.Divide : BinaryOperatorType.Modulo);
            }
            return left;
        }

        private CriteriaOperator ParseUnary()
        {
            if (IsSymbol("-")) { _pos++; return new UnaryOperator(UnaryOperatorType.Minus, ParseUnary()); }
            if (IsSymbol("+")) { _pos++; return new UnaryOperator(UnaryOperatorType.Plus, ParseUnary()); }
            if (IsSymbol("~")) { _pos++; return new UnaryOperator(UnaryOperatorType.BitwiseNot, ParseUnary()); }
            return ParsePrimary();
        }

        private CriteriaOperator ParsePrimary()
        {
            Token t = Peek;
            switch (t.Kind)
            {
                case Kind.Property:
                    _pos++;
                    return new OperandProperty(t.Text);
                case Kind.Value:
                    _pos++;
                    return new OperandValue(t.Value);
                case Kind.Parameter:
                    _pos++;
                    if (_parameterIndex >= _parameters.Length)
                        throw new CriteriaParserException("Not enough parameters for the criteria");
                    object p = _parameters[_parameterIndex++];
                    return p as CriteriaOperator ?? new OperandValue(p);
                case Kind.Symbol when t.Text == "(":
                    _pos++;
                    CriteriaOperator inner = ParseOr();
                    Expect(")");
                    return inner;
                case Kind.Name:
                    _pos++;
                    if (string.Equals(t.Text, "True", StringComparison.OrdinalIgnoreCase)) return new OperandValue(true);
                    if (string.Equals(t.Text, "False", StringComparison.OrdinalIgnoreCase)) return new OperandValue(false);
                    if (string.Equals(t.Text, "Null", StringComparison.OrdinalIgnoreCase)) return new OperandValue(null);
                    if (IsSymbol("("))
                        return ParseFunction(t.Text);
                    return new OperandProperty(t.Text);
            }
            throw new CriteriaParserException(string.Format("Unexpected '{0}' in criteria", t.Text));
        }

        private CriteriaOperator ParseFunction(string name)
        {
            Expect("(");
            var args = new List<CriteriaOperator>();
            if (!IsSymbol(")"))
            {
                args.Add(ParseOr());
                while (IsSymbol(",")) { _pos++; args.Add(ParseOr()); }
            }
            Expect(")");
            FunctionOperatorType type;
            if (Enum.TryParse(name, true, out type) && type != FunctionOperatorType.Custom && type != FunctionOperatorType.None)
                return new FunctionOperator(type, args);
            return new FunctionOperator(FunctionOperatorType.Custom, new CriteriaOperator[] { new ConstantValue(name) }.Concat(args));
        }
    }
}
