/*
 * Collects static helpers for strings. They scan characters, split PascalCase words with spaces,
 * strip characters, and rewrite IsNull(...) calls into SQL " IS NULL " text. Other helpers search
 * a StringBuilder from the end, read placeholder indexes from composite format strings, and append
 * text with escape characters. Each method works on its own and keeps no shared state, apart from
 * one compiled regular expression.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Text.RegularExpressions;

namespace ValviVik.CribMaster.Util
{
    public static class StringUtility
    {
        /// <summary>
        /// Returns the index of the first character of candidate that is not in chars, e.g. ("
        /// ab", " ") gives 2. It returns -1 when every character is in the set or candidate is
        /// empty.
        /// </summary>
        public static int IndexOfFirstNotIn(string candidate, string chars)
        {
            for (int i = 0; i < candidate.Length; i++)
            {
                if (chars.IndexOf(candidate[i]) < 0)
                    return i;
            }
            return -1;
        }
        public static bool IsNumeric(string candidate)
        {
            // Null or empty input returns false. Only an unbroken run of digits passes, so a sign,
            // a decimal point or a space makes the result false.
            if (!String.IsNullOrEmpty(candidate) && Regex.IsMatch(candidate, @"^\d+$"))
                return true;
            return false;
        }
        /// <summary>
        /// An empty string has no non-space character, so it returns true.
        /// </summary>
        public static bool IsWhiteSpace(this string candidate)
        {
            bool ret = true;
            foreach (char c in candidate)
            {
                if (!char.IsWhiteSpace(c))
                {
                    ret = false;
                    break;
                }
            }
            return ret;
        }
        public static string RemoveWhitespace(string input)
        {
            return new string(input.Where(c => !Char.IsWhiteSpace(c)).ToArray());
        }

        /// <summary>
        /// Puts a space before an uppercase letter that follows a non-uppercase one, keeping runs
        /// of capitals together. For example, "XMLParserTest" becomes "XMLParser Test" and
        /// "myValue" becomes "my Value". Null, empty and one-character input is returned unchanged.
        /// </summary>
        public static string Spacify(string source)
        {
            if (String.IsNullOrEmpty(source) || source.Length < 2)
                return source;
            StringBuilder sb = new StringBuilder().Append(source[0]);
            bool lastUpper = Char.IsUpper(source[0]);
            for (int i = 1; i < source.Length; i++)
            {
                if (Char.IsUpper(source[i]))
                {
                    if (!lastUpper)
                    {
                        // No space is added after existing whitespace, but lastUpper is still set,
                        // so the rest of the run of capitals gets no space either.
                        if (!Char.IsWhiteSpace(source[i - 1]))
                            sb.Append(' ');
                        lastUpper = true;
                    }
                }
                else
                    lastUpper = false;

                sb.Append(source[i]);
            }
            return sb.ToString();
        }

        public static string InsertSpacesBeforeCapitals(string candidate)
        {
            string str;
            bool containsLower = false;
            foreach (char c in candidate)
            {
                if (Char.IsLower(c))
                {
                    containsLower = true;
                    break;
                }
            }
            // With no lowercase letter, the text is recased instead of split, e.g. "HELLO WORLD"
            // becomes "Hello world". The candidate must not be empty, because candidate[0] is
            // read.
            if (!containsLower)
                str = Char.ToUpper(candidate[0]) + candidate.ToLowerInvariant().Substring(1);
            else
            {
                StringBuilder strBld = new StringBuilder();
                // Starting from an uppercase lastC means no space goes before the first character.
                // A space is added only where a lowercase letter is followed by an uppercase one,
                // so "myURL" becomes "my URL".
                char lastC = 'A';
                foreach (char currentC in candidate)
                {
                    if (Char.IsUpper(currentC) && Char.IsLower(lastC))
                        strBld.Append(' ');
                    strBld.Append(currentC);
                    lastC = currentC;
                }
                str = strBld.ToString();
            }
            return str;
        }


        /// <summary>
        /// Remove a particular character from a string
        /// </summary>
        public static string RemoveThisCharacter(string strIn, char RemoveMe)
        {
            if (String.IsNullOrEmpty(strIn))
                return strIn;

            string strStripped = strIn;
            int iRemoveMe = strStripped.IndexOf(RemoveMe);

            // Each pass searches again from the start of the shortened string, and each removal
            // builds a new string.
            while (iRemoveMe > -1)
            {
                // Remove character
                strStripped = strStripped.Remove(iRemoveMe, 1);
                // Look for next character
                iRemoveMe = strStripped.IndexOf(RemoveMe);
            }

            return strStripped;
        }

        /// <summary>
        /// Rewrites each "IsNull(x)" as "x IS NULL ". For example, "IsNull(a) AND b" becomes "a IS
        /// NULL  AND b", with a double space. The match is case-sensitive, so the inserted " IS
        /// NULL " is never matched again. Each IsNull must be followed by a '(' and a ')'. The
        /// first ')' after it closes the call, so nested parentheses are not supported.
        /// </summary>
        public static string TranslateIsNull(string strIn)
        {
            if (String.IsNullOrEmpty(strIn))
                return strIn;

            string strStripped = strIn;
            int at = strStripped.IndexOf("IsNull");

            while (at > -1)
            {
                int open = strStripped.IndexOf('(', at);
                int close = strStripped.IndexOf(')', at);

                string stripped = strStripped.Substring(open + 1, close - open - 1);

                strStripped = strStripped.Substring(0, at) + stripped + " IS NULL " + strStripped.Substring(close + 1);

                at = strStripped.IndexOf("IsNull");
            }

            return strStripped;
        }

        public static int LastIndexOf(StringBuilder sb, string candidate)
        {
            if (String.IsNullOrEmpty(candidate) || candidate.Length > sb.Length)
                return -1;

            // Scanning starts at the last position where candidate can still fit and moves left.
            // For example, with "abcabc" and "bc" it checks index 4 first and returns 4.
            int last = sb.Length - candidate.Length;
            
            while (last >= 0)
            {
                int i;
                for (i = 0; i < candidate.Length; i++)
                {
                    if (sb[last + i] != candidate[i])
                        break;
                }
                if (i == candidate.Length)
                    return last;
                last--;
            }
            // Reached only with no match, when last has dropped to -1.
            return last;
        }

        /// <summary>
        /// Matches a placeholder such as {0} or {2,5:N} only when it is not wrapped in a second
        /// pair of braces, so "{{0}}" is skipped. Group 1 holds the index.
        /// </summary>
        static readonly Regex FormatSpecifierRegex = new Regex(@"(?<!\{)\{([0-9]+)[^\}]*?\}(?!\})", RegexOptions.Compiled);

        public static IEnumerable<int> EnumerateArgIndexes(string formatString)
        {
            return FormatSpecifierRegex.Matches(formatString).Cast<Match>().Select(m => int.Parse(m.Groups[1].Value));
        }

        public static int GetMinimumArgCount(string formatString)
        {
            if (string.IsNullOrEmpty(formatString))
                return 0;
            // The count is the largest index plus one, so "{0} of {2:N}" needs 3 arguments. With
            // no placeholders, DefaultIfEmpty(-1) makes the result 0.
            return EnumerateArgIndexes(formatString).DefaultIfEmpty(-1).Max() + 1;
        }

        public static bool HasArguments(string formatString)
        {
            return FormatSpecifierRegex.IsMatch(formatString);
        }

        /// <summary>
        /// Copies p1 into builder and puts escapeChar before each character found in escapees. For
        /// example, "a%b" with escapees {'%'} and '\\' gives "a\%b". Null or empty p1 appends
        /// nothing.
        /// </summary>
        public static void AppendEscape(StringBuilder builder, string p1, char[] escapees, char escapeChar)
        {
            if (!String.IsNullOrEmpty(p1))
            {
                for (int i = 0; i < p1.Length; i++)
                {
                    if (escapees.Contains(p1[i]))
                        builder.Append(escapeChar);
                    builder.Append(p1[i]);
                }
            }
        }
    }
}
