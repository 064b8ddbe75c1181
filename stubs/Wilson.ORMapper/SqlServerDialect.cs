// Stand-in for the database server's dialect (part of the Wilson ORMapper stand-in): the product sends
// SQL Server's SQL, MariaDB runs it. Every statement of the command path passes here; string literals
// and quoted names are set aside first, so only the code around them is rewritten, and a statement
// without SQL Server's constructs goes to MariaDB unchanged. Integer division is not rewritten.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Wilson.ORMapper.Internals
{
    internal static class SqlServerDialect
    {
        const RegexOptions I = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        static readonly Regex Quoted = new Regex(@"N?'(?:[^']|'')*'|\[[^\]]*\]|""[^""]*""|`[^`]*`", I);
        /// <summary>
        /// A date literal of the m/d/yyyy form is always read month first with US rules and written
        /// back as yyyy-MM-dd HH:mm:ss, whereas SQL Server reads such a literal by the session's
        /// language and DATEFORMAT setting.
        /// </summary>
        static readonly Regex UsDate = new Regex(@"^'\d{1,2}/\d{1,2}/\d{4}(?: \d{1,2}:\d{2}(?::\d{2})?(?: [AP]M)?)?'$", I);
        static readonly Regex Placeholder = new Regex("\u0001(\\d+)\u0002");
        static readonly Regex SpRename = new Regex(@"^\s*EXEC(?:UTE)?\s+sp_rename\s+'(\w+)\.(\w+)'\s*,\s*'(\w+)'\s*,\s*'COLUMN'\s*$", I);
        static readonly Regex UpdateFrom = new Regex(@"^\s*UPDATE\s+(\w+)\s+SET\s+(.+?)\s+FROM\s+(.+?)(\s+WHERE\s+.*)?$", I);
        static readonly Regex Top = new Regex(@"\bSELECT(\s+DISTINCT)?\s+TOP\s*(\(\s*[\w@]+\s*\)|\d+|@\w+)", I);
        static readonly Regex Function = new Regex(@"\b(ISNULL|DATEADD|DATEDIFF|DATEPART)\s*\(", I);
        static readonly Dictionary<string, string> Units = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "year", "YEAR" }, { "yy", "YEAR" }, { "yyyy", "YEAR" }, { "quarter", "QUARTER" }, { "qq", "QUARTER" }, { "q", "QUARTER" },
            { "month", "MONTH" }, { "mm", "MONTH" }, { "m", "MONTH" }, { "dayofyear", "DAYOFYEAR" }, { "dy", "DAYOFYEAR" }, { "y", "DAYOFYEAR" },
            { "day", "DAY" }, { "dd", "DAY" }, { "d", "DAY" }, { "week", "WEEK" }, { "wk", "WEEK" }, { "ww", "WEEK" },
            { "weekday", "WEEKDAY" }, { "dw", "WEEKDAY" }, { "hour", "HOUR" }, { "hh", "HOUR" }, { "minute", "MINUTE" }, { "mi", "MINUTE" },
            { "n", "MINUTE" }, { "second", "SECOND" }, { "ss", "SECOND" }, { "s", "SECOND" },
        };

        /// <summary>The statement in MariaDB's dialect.</summary>
        public static string ToMariaDb(string sql)
        {
            if (string.IsNullOrEmpty(sql))
                return sql;
            Match rename = SpRename.Match(sql);
            if (rename.Success)
                return string.Format("ALTER TABLE {0} RENAME COLUMN {1} TO {2}", rename.Groups[1], rename.Groups[2], rename.Groups[3]);
            var aside = new List<string>();
            string code = Quoted.Replace(sql, m =>
            {
                string text = m.Value;
                if (text[0] == '[' || text[0] == '"')
                    text = "`" + text.Substring(1, text.Length - 2) + "`";
                else if (UsDate.IsMatch(text))
                    text = "'" + DateTime.Parse(text.Trim('\''), CultureInfo.GetCultureInfo("en-US")).ToString("yyyy-MM-dd HH:mm:ss") + "'";
                aside.Add(text);
                return "\u0001" + (aside.Count - 1) + "\u0002";
            });
            // The NOLOCK hint is dropped, so the read runs at MariaDB's session isolation level
            // instead of reading uncommitted rows as SQL Server does under NOLOCK.
            code = Regex.Replace(code, @"\s*(?:\bWITH\s*)?\(\s*NOLOCK\s*\)", string.Empty, I);
            code = Regex.Replace(code, @"\b(COUNT|SUM|AVG|MIN|MAX)\s+\(", "$1(", I);
            code = Regex.Replace(code, @"(?<![.\w])(OUT|Usage)\b", "`$1`", I);
            code = Regex.Replace(code, @"@@SERVERNAME\b", "@@hostname", I);
            // MariaDB takes explicit values for an AUTO_INCREMENT column without any switch, so
            // SET IDENTITY_INSERT becomes DO 0, a statement that does nothing; unlike SQL Server,
            // an explicit identity value is then accepted whether or not IDENTITY_INSERT was
            // turned on.
            code = Regex.Replace(code, @"^\s*SET\s+IDENTITY_INSERT\s+\w+\s+(ON|OFF)\s*$", "DO 0", I);
            code = Regex.Replace(code, @"\bALTER\s+COLUMN\b(?!\s+\w+\s+(?:SET|DROP)\s+DEFAULT)", "MODIFY COLUMN", I);
            code = Regex.Replace(code, @"\s+WITH\s+VALUES\b", string.Empty, I);
            code = Regex.Replace(code, @"\bCONSTRAINT\s+\w+\s+(PRIMARY\s+KEY)\b(?!\s*(?:CLUSTERED|NONCLUSTERED)?\s*\()", "$1", I);
            code = RewriteFunctions(code);
            code = RewriteTop(code);
            code = RewriteUpdateFrom(code);
            return Placeholder.Replace(code, m => aside[int.Parse(m.Groups[1].Value)]);
        }

        /// <summary>The arguments of the call whose "(" is at open, split at its top-level commas; close is its ")".</summary>
        static List<string> Arguments(string code, int open, out int close)
        {
            var args = new List<string>();
            int depth = 0, start = open + 1;
            for (close = open; close < code.Length; close++)
            {
                char c = code[close];
                if (c == '(') depth++;
                else if (c == ')' && --depth == 0) break;
                else if (c == ',' && depth == 1) { args.Add(code.Substring(start, close - start).Trim()); start = close + 1; }
            }
            args.Add(code.Substring(start, Math.Min(close, code.Length) - start).Trim());
            return args;
        }

        /// <summary>SQL Server's date 0 is 1900-01-01.</summary>
        static string Date(string arg)
        {
            return arg == "0" ? "CAST('1900-01-01' AS DATETIME)" : arg;
        }

        /// <summary>Two-argument ISNULL, DATEADD, DATEDIFF (boundaries crossed) and DATEPART, innermost first.</summary>
        static string RewriteFunctions(string code)
        {
            MatchCollection calls = Function.Matches(code);
            for (int i = calls.Count - 1; i >= 0; i--)
            {
                Match call = calls[i];
                int open = call.Index + call.Length - 1;
                List<string> a = Arguments(code, open, out int close);
                string name = call.Groups[1].Value.ToUpperInvariant(), unit;
                if (close >= code.Length || (name == "ISNULL" ? a.Count != 2 : !Units.TryGetValue(a[0], out unit) || a.Count != (name == "DATEPART" ? 2 : 3)))
                    continue;
                unit = name == "ISNULL" ? null : Units[a[0]];
                // ISNULL becomes IFNULL, whose result is not cut to the first argument's type as
                // SQL Server's ISNULL result is, so a longer replacement string is not truncated
                // here; DATEPART(WEEKDAY, x) becomes DAYOFWEEK, which numbers Sunday 1 to Saturday
                // 7, the numbers SQL Server gives only while its first day of the week is Sunday
                // (SET DATEFIRST 7), so another DATEFIRST setting changes them there but not here.
                string text;
                if (name == "ISNULL")
                    text = string.Format("IFNULL({0}, {1})", a[0], a[1]);
                else if (name == "DATEADD")
                    text = string.Format("DATE_ADD({0}, INTERVAL ({1}) {2})", Date(a[2]), a[1], unit == "DAYOFYEAR" || unit == "WEEKDAY" ? "DAY" : unit);
                else if (name == "DATEPART")
                    text = unit == "WEEKDAY" ? string.Format("DAYOFWEEK({0})", a[1])
                        : unit == "WEEK" ? string.Format("(WEEK({0}, 0) + (DAYOFWEEK(MAKEDATE(YEAR({0}), 1)) <> 1))", a[1])
                        : string.Format("{0}({1})", unit, a[1]);
                else
                {
                    string from = Date(a[1]), to = Date(a[2]);
                    switch (unit)
                    {
                        case "YEAR": text = string.Format("(YEAR({1}) - YEAR({0}))", from, to); break;
                        case "QUARTER": text = string.Format("((YEAR({1}) * 4 + QUARTER({1})) - (YEAR({0}) * 4 + QUARTER({0})))", from, to); break;
                        case "MONTH": text = string.Format("((YEAR({1}) * 12 + MONTH({1})) - (YEAR({0}) * 12 + MONTH({0})))", from, to); break;
                        case "WEEK": text = string.Format("((TO_DAYS({1}) - DAYOFWEEK({1})) - (TO_DAYS({0}) - DAYOFWEEK({0}))) DIV 7", from, to); break;
                        case "HOUR": text = string.Format("TIMESTAMPDIFF(HOUR, DATE_FORMAT({0}, '%Y-%m-%d %H:00'), DATE_FORMAT({1}, '%Y-%m-%d %H:00'))", from, to); break;
                        case "MINUTE": text = string.Format("TIMESTAMPDIFF(MINUTE, DATE_FORMAT({0}, '%Y-%m-%d %H:%i'), DATE_FORMAT({1}, '%Y-%m-%d %H:%i'))", from, to); break;
                        case "SECOND": text = string.Format("TIMESTAMPDIFF(SECOND, {0}, {1})", from, to); break;
                        default: text = string.Format("DATEDIFF({1}, {0})", from, to); break;
                    }
                }
                code = code.Substring(0, call.Index) + text + code.Substring(close + 1);
            }
            return code;
        }

        /// <summary>SELECT TOP n: LIMIT n at the end of that SELECT (its statement, or the parentheses around it).</summary>
        static string RewriteTop(string code)
        {
            MatchCollection tops = Top.Matches(code);
            for (int i = tops.Count - 1; i >= 0; i--)
            {
                Match top = tops[i];
                int end = top.Index + top.Length, depth = 0;
                for (; end < code.Length; end++)
                {
                    if (code[end] == '(') depth++;
                    else if ((code[end] == ')' && --depth < 0) || (code[end] == ';' && depth == 0)) break;
                }
                while (end > 0 && char.IsWhiteSpace(code[end - 1])) end--;
                string rows = top.Groups[2].Value.Trim('(', ')', ' ');
                code = code.Substring(0, end) + " LIMIT " + rows + code.Substring(end);
                code = code.Substring(0, top.Index) + "SELECT" + top.Groups[1].Value + code.Substring(top.Index + top.Length);
            }
            return code;
        }

        /// <summary>UPDATE t SET ... FROM sources WHERE ...: UPDATE sources SET (t's columns) ... WHERE ...</summary>
        static string RewriteUpdateFrom(string code)
        {
            Match update = UpdateFrom.Match(code);
            if (!update.Success || update.Groups[2].Value.Split('(').Length != update.Groups[2].Value.Split(')').Length)
                return code;
            string target = update.Groups[1].Value, sources = update.Groups[3].Value;
            Match alias = Regex.Match(sources, @"(?<![\w.])" + target + @"\s+(?:AS\s+)?(?!(?:INNER|LEFT|RIGHT|FULL|CROSS|JOIN|ON|WHERE)\b)(\w+)", I);
            string owner = alias.Success ? alias.Groups[1].Value : target;
            var set = new StringBuilder();
            foreach (string assignment in Arguments("(" + update.Groups[2].Value + ")", 0, out int _))
                set.Append(set.Length == 0 ? string.Empty : ", ").Append(Regex.IsMatch(assignment, @"^[\w`]+\s*=") ? owner + "." + assignment : assignment);
            return string.Format("UPDATE {0} SET {1}{2}", sources, set, update.Groups[4].Value);
        }
    }
}
