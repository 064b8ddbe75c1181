using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text.RegularExpressions;
using PrireZa.Web.Base.Resources;
using Xunit;

namespace ValviVik.Tests.Site
{
    /// <summary>
    /// The texts of the keys the site's code hands to MultiLanguageHelper.Localize, from WebKeywords
    /// (the manager Application_Start gives it).
    /// </summary>
    public class WebKeywordsTests
    {
        static readonly Regex Call = new Regex(@"MultiLanguageHelper\s*\.\s*Localize\s*\(\s*""((?:[^""\\]|\\.)*)""\s*\)");
        static readonly Regex Literal = new Regex(@"""(?:[^""\\\n]|\\.)*""|'(?:[^'\\\n]|\\.)'|//[^\n]*");

        [Fact]
        public void EveryKeyTheSiteLocalizesHasATextWithAPlaceholderForEachValueTheCodeFormatsIntoIt()
        {
            ResourceManager keywords = WebKeywords.ResourceManager;
            keywords.IgnoreCase = true; // as Localize sets it
            string root = Path.GetDirectoryName(SiteFixture.SiteFolder);
            var faults = new List<string>();
            foreach (string folder in new[] { "005_CMWeb", "007_PrireZaWebBase", "ValviVik.CribMaster.BOL" })
                foreach (string file in Directory.EnumerateFiles(Path.Combine(root, folder), "*.*", SearchOption.AllDirectories)
                    .Where(f => (f.EndsWith(".cs") || f.EndsWith(".cshtml")) && !f.EndsWith("Designer.cs")
                        && !f.Contains(Path.DirectorySeparatorChar + "bin" + Path.DirectorySeparatorChar)
                        && !f.Contains(Path.DirectorySeparatorChar + "obj" + Path.DirectorySeparatorChar)))
                {
                    string code = File.ReadAllText(file);
                    // The code with its strings and comments blanked, to find the call a key stands in.
                    string bare = Literal.Replace(code, m => new string(' ', m.Length));
                    foreach (Match call in Call.Matches(code))
                    {
                        string key = call.Groups[1].Value.Replace("\\n", "\n");
                        string where = file.Substring(root.Length + 1) + ":" + (code.Substring(0, call.Index).Count(c => c == '\n') + 1) + " " + key;
                        // Localize looks up each line (or each colon's part) of a text by its letters and
                        // digits, and a text of one part by its letters, digits and underscores.
                        if (key.Contains("\n") || key.Contains(":"))
                        {
                            foreach (string part in key.Split(key.Contains("\n") ? '\n' : ':'))
                            {
                                string name = Regex.Replace(part, "[^0-9a-zA-Z]+", "");
                                if (name.Length > 0 && string.IsNullOrEmpty(keywords.GetString(name)))
                                    faults.Add(where + ": no text for " + name);
                            }
                            continue;
                        }
                        string text = keywords.GetString(Regex.Replace(key, "[^0-9a-zA-Z_]+", ""));
                        if (string.IsNullOrEmpty(text))
                        {
                            faults.Add(where + ": no text");
                            continue;
                        }
                        bool whole;
                        int values = FormattedValues(bare, call.Index, call.Index + call.Length, out whole);
                        var used = Regex.Matches(text, @"\{(\d+)").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).Distinct().OrderBy(i => i);
                        if (whole ? !used.SequenceEqual(Enumerable.Range(0, values)) : used.Any(i => i >= values))
                            faults.Add(where + ": \"" + text + "\" is given " + values + " values");
                    }
                }
            Assert.True(faults.Count == 0, string.Join("\n", faults));
        }

        /// <summary>
        /// How many values a string.Format (or AppendFormat) call passes after the format text that
        /// the Localize call from start to end is (part of); 0 outside such a call. whole: the
        /// Localize call is the format text itself, not part of a longer expression.
        /// </summary>
        static int FormattedValues(string bare, int start, int end, out bool whole)
        {
            whole = true;
            int depth = 0, open = -1;
            for (int i = start - 1; i >= 0 && open < 0; i--)
            {
                char c = bare[i];
                if (c == ')') depth++;
                else if (c == '(' && depth-- == 0) open = i;
                else if (depth == 0 && (c == ',' || c == ';' || c == '{' || c == '}')) return 0;
            }
            if (open < 0 || !Regex.IsMatch(bare.Substring(0, open), @"Format\s*$")) return 0;
            whole = Regex.IsMatch(bare.Substring(open + 1, start - open - 1), @"^\s*([\w.]+\.)?$")
                && Regex.IsMatch(bare.Substring(end), @"^\s*,");
            int values = 0;
            depth = 0;
            for (int i = open + 1; i < bare.Length && depth >= 0; i++)
            {
                char c = bare[i];
                if (c == '(' || c == '[' || c == '{') depth++;
                else if (c == ')' || c == ']' || c == '}') depth--;
                else if (c == ',' && depth == 0) values++;
            }
            return values;
        }
    }
}
