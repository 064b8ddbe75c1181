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
        /// The keys the site localizes from a variable: the captions of the registered screens, the
        /// captions and field names of the records their grids and properties pages bind (and of the
        /// records in those records' lists), the screens' tooltips, and the tabs and row links the views give
        /// _Tabs and _List.
        /// </summary>
        [Fact]
        public void EveryScreenCaptionFieldNameAndTabTheSiteShowsHasAText()
        {
            ResourceManager keywords = WebKeywords.ResourceManager;
            keywords.IgnoreCase = true;
            var keys = new Dictionary<string, string>();
            ValviVik.Tests.CribMasterData.CribMasterDatabase.EnsureBase(); // user tables' titles
            var screens = new PrireZa.Web.Base.Managers.ViewManager();
            var bound = new HashSet<System.Type>(typeof(ValviVik.CribMaster.Data.TRANS).Assembly.GetTypes()
                .Where(t => typeof(ValviVik.CribMaster.Data.Util.IUserTableData).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract));
            foreach (var view in screens.Views.Values)
            {
                if (view.Title != null && view.Url.Contains("/")) keys[view.Title] = view.Url;
                if (view.ToolTip != null) keys[view.ToolTip] = view.Url + "'s tooltip";
                if (view.GetType().IsGenericType) bound.Add(view.GetType().GetGenericArguments()[0]);
            }
            // The records the site's controllers take in their base class (PropertyBasePageController<C, T>).
            foreach (System.Type controller in typeof(CMWeb.MvcApplication).Assembly.GetTypes())
                for (System.Type b = controller.BaseType; b != null; b = b.BaseType)
                    if (b.IsGenericType) bound.UnionWith(b.GetGenericArguments().Where(t => typeof(Csla.Core.IBusinessObject).IsAssignableFrom(t)));
            foreach (System.Type type in bound.ToList())
                foreach (System.ComponentModel.PropertyDescriptor list in System.ComponentModel.TypeDescriptor.GetProperties(type))
                {
                    System.Type item = list.PropertyType.GetInterfaces().Concat(new[] { list.PropertyType })
                        .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IList<>))
                        .Select(i => i.GetGenericArguments()[0]).FirstOrDefault();
                    if (item != null && typeof(Csla.Core.IBusinessObject).IsAssignableFrom(item)) bound.Add(item);
                }
            foreach (System.Type type in bound)
            {
                foreach (var column in PrireZa.Web.Base.Util.Helper.GridViewManager.GetDefaultColumns(type))
                    keys[column.Caption] = type.Name;
                foreach (System.ComponentModel.PropertyDescriptor field in System.ComponentModel.TypeDescriptor.GetProperties(type))
                {
                    System.Type value = System.Nullable.GetUnderlyingType(field.PropertyType) ?? field.PropertyType;
                    if (!field.IsReadOnly && (value == typeof(string) || value.IsValueType)) keys[field.DisplayName] = type.Name;
                }
            }
            foreach (string status in System.Enum.GetNames(typeof(ValviVik.CribMaster.BOL.YourPurchasingOrders.Status)))
                keys[status] = "PO line grid's status buttons";
            string views = Path.Combine(SiteFixture.SiteFolder, "Views");
            foreach (string file in Directory.EnumerateFiles(views, "*.cshtml", SearchOption.AllDirectories))
                foreach (Match tabs in Regex.Matches(File.ReadAllText(file), @"(?:""_Tabs"",|\[""RowActions""\]\s*=)\s*new\[\]\s*\{([^}]*)\}"))
                    foreach (Match tab in Regex.Matches(tabs.Groups[1].Value, @"""_?(\w+)"""))
                        keys[tab.Groups[1].Value] = file.Substring(views.Length + 1);
            var faults = keys.Where(k => !string.IsNullOrEmpty(k.Key)
                && string.IsNullOrEmpty(keywords.GetString(Regex.Replace(k.Key, "[^0-9a-zA-Z_]+", ""))))
                .Select(k => k.Value + ": no text for " + k.Key).ToList();
            Assert.True(faults.Count == 0, string.Join("\n", faults));
        }

        // A heading, column caption, label, button or option whose text the view writes itself
        // (after the label's own box, if any): a field or type name where words belong.
        static readonly Regex Written = new Regex(@"<(h[1-6]|th|label|button|option)\b[^>]*>(?:<input[^>]*>)?\s*([A-Za-z_][\w ]*?)\s*(?=[<@])");
        // The keys a view goes through one by one: foreach (string x in new[] { "A", "B" }).
        static readonly Regex Listed = new Regex(@"foreach\s*\(\s*(?:string|var)\s+(\w+)\s+in\s+new\s*(?:string\s*)?\[\]\s*\{([^}]*)\}");

        [Fact]
        public void EveryViewShowsWordsWhereItShowsAText()
        {
            ResourceManager keywords = WebKeywords.ResourceManager;
            keywords.IgnoreCase = true;
            var faults = new List<string>();
            foreach (string file in Directory.EnumerateFiles(SiteFixture.SiteFolder, "*.cshtml", SearchOption.AllDirectories))
            {
                string view = File.ReadAllText(file), where = file.Substring(SiteFixture.SiteFolder.Length + 1) + ": ";
                faults.AddRange(Written.Matches(view).Cast<Match>().Select(m => where + m.Groups[2].Value));
                foreach (Match list in Listed.Matches(view))
                {
                    // Each key is shown as it is, or localized: then it needs a text.
                    bool shown = Regex.IsMatch(view, ">@" + list.Groups[1].Value + @"\s*<");
                    bool localized = Regex.IsMatch(view, @"Localize\(\s*" + list.Groups[1].Value + @"\s*\)");
                    faults.AddRange(Regex.Matches(list.Groups[2].Value, "\"(\\w+)\"").Cast<Match>().Select(k => k.Groups[1].Value)
                        .Where(k => shown || localized && string.IsNullOrEmpty(keywords.GetString(k))).Select(k => where + k));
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
