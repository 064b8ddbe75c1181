// Stand-in for dotless, the LESS compiler (dotless.Core); not served by any registry here. It compiles
// the plain part of LESS: comments, @import of .less files (read through the configured file reader),
// @variables (lexically scoped, the last definition in a block wins, values may use other variables)
// and nested rules ("&" for the parent selector; @media inside a rule applies to that rule). Mixins,
// operations and functions are not compiled: they are written out as they stand.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Hosting;
using dotless.Core.configuration;
using dotless.Core.Input;

namespace dotless.Core.configuration
{
    public class DotlessConfiguration
    {
        /// <summary>The IFileReader type that @import reads files with.</summary>
        public Type LessSource { get; set; } = typeof(FileReader);
    }
}

namespace dotless.Core.Configuration
{
    public static class FileReaderFactory
    {
        public static IFileReader Create(DotlessConfiguration config)
        {
            return (IFileReader)Activator.CreateInstance(config.LessSource ?? typeof(FileReader));
        }
    }
}

namespace dotless.Core.Input
{
    public interface IFileReader
    {
        bool DoesFileExist(string fileName);
        string GetFileContents(string fileName);
    }

    /// <summary>Files of the disk, relative to the current folder.</summary>
    public class FileReader : IFileReader
    {
        public bool DoesFileExist(string fileName) { return File.Exists(fileName); }

        public string GetFileContents(string fileName) { return File.ReadAllText(fileName); }
    }

    /// <summary>Files of the web site; a name that is not "~/" or "/" rooted is taken from the site's root.</summary>
    public class VirtualFileReader : IFileReader
    {
        public bool DoesFileExist(string fileName) { return HostingEnvironment.VirtualPathProvider.FileExists(Rooted(fileName)); }

        public string GetFileContents(string fileName)
        {
            using (Stream s = HostingEnvironment.VirtualPathProvider.GetFile(Rooted(fileName)).Open())
            using (StreamReader r = new StreamReader(s))
                return r.ReadToEnd();
        }

        private static string Rooted(string fileName)
        {
            return fileName.StartsWith("~/") || fileName.StartsWith("/") ? fileName : "~/" + fileName;
        }
    }
}

namespace dotless.Core
{
    public static class Less
    {
        public static string Parse(string less, DotlessConfiguration config)
        {
            return new Parser.LessParser(Configuration.FileReaderFactory.Create(config ?? new DotlessConfiguration())).Compile(less);
        }
    }
}

namespace dotless.Core.Parser
{
    public class LessParser
    {
        private class Block
        {
            public string Selector;
            public List<object> Items;
        }

        private static readonly Regex Variable = new Regex(@"^@([\w-]+)\s*:(.*)$", RegexOptions.Singleline);
        private readonly IFileReader reader;

        public LessParser(IFileReader reader) { this.reader = reader; }

        public string Compile(string less)
        {
            string source = Imports(StripComments(less), 0);
            int i = 0;
            StringBuilder css = new StringBuilder();
            Emit(Parse(source, ref i), new Dictionary<string, string>(), null, css);
            return css.ToString();
        }

        private static string StripComments(string less)
        {
            less = Regex.Replace(less, @"/\*.*?\*/", "", RegexOptions.Singleline);
            return Regex.Replace(less, @"(?<=^|\s)//[^\r\n]*", "", RegexOptions.Multiline);
        }

        /// <summary>Puts each imported .less file in place of its @import; CSS imports stay.</summary>
        private string Imports(string less, int depth)
        {
            return Regex.Replace(less, @"@import\s+(?:url\(\s*)?[""']?([^""')\s;]+)[""']?\s*\)?\s*;", m =>
            {
                string file = m.Groups[1].Value;
                if (file.EndsWith(".css", StringComparison.OrdinalIgnoreCase) || depth > 20)
                    return m.Value;
                if (Path.GetExtension(file).Length == 0)
                    file += ".less";
                if (!reader.DoesFileExist(file))
                    throw new FileNotFoundException("The LESS import " + file + " was not found.", file);
                return Imports(StripComments(reader.GetFileContents(file)), depth + 1);
            });
        }

        /// <summary>The statements (text before ';') and blocks ("selector { ... }") up to the block's end.</summary>
        private static List<object> Parse(string s, ref int i)
        {
            List<object> items = new List<object>();
            StringBuilder sb = new StringBuilder();
            Action flush = () =>
            {
                if (sb.ToString().Trim().Length > 0)
                    items.Add(sb.ToString().Trim());
                sb.Clear();
            };
            while (i < s.Length)
            {
                char c = s[i];
                if (c == '"' || c == '\'' || c == '(')
                {
                    char end = c == '(' ? ')' : c;
                    int depth = 0, start = i;
                    for (; i < s.Length; i++)
                    {
                        if (s[i] == '\\') { i++; continue; }
                        if (c == '(' && s[i] == '(') depth++;
                        else if (s[i] == end && (c != '(' || --depth == 0) && i > start) break;
                    }
                    sb.Append(s, start, Math.Min(i + 1, s.Length) - start);
                    i++;
                }
                else if (c == '{')
                {
                    string selector = sb.ToString().Trim();
                    sb.Clear();
                    i++;
                    items.Add(new Block { Selector = selector, Items = Parse(s, ref i) });
                }
                else if (c == '}')
                {
                    i++;
                    break;
                }
                else if (c == ';')
                {
                    flush();
                    i++;
                }
                else
                {
                    sb.Append(c);
                    i++;
                }
            }
            flush();
            return items;
        }

        private static void Emit(List<object> items, Dictionary<string, string> outer, string[] selectors, StringBuilder css)
        {
            Dictionary<string, string> vars = new Dictionary<string, string>(outer);
            foreach (Match m in items.OfType<string>().Select(s => Variable.Match(s)).Where(m => m.Success))
                vars[m.Groups[1].Value] = m.Groups[2].Value.Trim();
            List<string> statements = items.OfType<string>().Where(s => !Variable.IsMatch(s)).Select(s => Fill(s, vars, 0)).ToList();
            if (statements.Count > 0)
            {
                if (selectors != null)
                    css.Append(string.Join(", ", selectors)).Append(" {\n").Append(string.Concat(statements.Select(s => "  " + s + ";\n"))).Append("}\n");
                else
                    css.Append(string.Concat(statements.Select(s => s + ";\n")));
            }
            foreach (Block b in items.OfType<Block>())
            {
                string selector = Fill(b.Selector, vars, 0);
                if (selector.StartsWith("@media") || selector.StartsWith("@supports") || selector.Contains("keyframes"))
                {
                    StringBuilder inner = new StringBuilder();
                    Emit(b.Items, vars, selector.Contains("keyframes") ? null : selectors, inner);
                    css.Append(selector).Append(" {\n").Append(inner).Append("}\n");
                }
                else
                {
                    string[] own = selector.Split(',').Select(x => x.Trim()).ToArray();
                    Emit(b.Items, vars, selectors == null || selector.StartsWith("@") ? own
                        : selectors.SelectMany(p => own.Select(o => o.Contains("&") ? o.Replace("&", p) : p + " " + o)).ToArray(), css);
                }
            }
        }

        /// <summary>The text with each known @variable replaced by its value.</summary>
        private static string Fill(string text, Dictionary<string, string> vars, int depth)
        {
            // A variable with no definition in scope is left as written, so @missing stays in the
            // CSS as it stands, where LESS stops with an undefined-variable error.
            return depth > 20 ? text : Regex.Replace(text, @"@([\w-]+)", m =>
            {
                string v;
                return vars.TryGetValue(m.Groups[1].Value, out v) ? Fill(v, vars, depth + 1) : m.Value;
            });
        }
    }
}
