using System;
using System.Collections.Generic;
using System.IO;

namespace ValviVik.CribMaster.Util
{
    /// <summary>
    /// Reads and writes "[section]" / "key=value" entries of one INI file. Section and key names
    /// match without regard to case; the file is read on every call and rewritten on every write,
    /// so other writers' changes are seen. A missing file or entry reads as the default.
    /// </summary>
    public class IniFile
    {
        private readonly string _fileName;

        public IniFile(string fileName)
        {
            _fileName = fileName;
        }

        public string FileName
        {
            get { return _fileName; }
        }

        public string Read(string section, string key, string defaultValue)
        {
            List<string> lines = ReadLines();
            int index = FindKey(lines, section, key);
            if (index < 0) return defaultValue;
            string line = lines[index];
            return line.Substring(line.IndexOf('=') + 1).Trim();
        }

        /// <summary>
        /// A value that is not a whole number reads as the default.
        /// </summary>
        public int Read(string section, string key, int defaultValue)
        {
            int value;
            return int.TryParse(Read(section, key, (string)null), out value) ? value : defaultValue;
        }

        public void Write(string section, string key, int value)
        {
            Write(section, key, value.ToString());
        }

        /// <summary>
        /// Replaces the entry, or adds it at the end of its section, adding the section at the end
        /// of the file when it is missing.
        /// </summary>
        public void Write(string section, string key, string value)
        {
            List<string> lines = ReadLines();
            string entry = key + "=" + value;
            int index = FindKey(lines, section, key);
            if (index >= 0)
                lines[index] = entry;
            else
            {
                int start = FindSection(lines, section);
                if (start < 0)
                {
                    lines.Add("[" + section + "]");
                    lines.Add(entry);
                }
                else
                {
                    int end = start + 1;
                    while (end < lines.Count && !IsSectionLine(lines[end])) end++;
                    while (end > start + 1 && lines[end - 1].Trim().Length == 0) end--;
                    lines.Insert(end, entry);
                }
            }
            File.WriteAllLines(_fileName, lines.ToArray());
        }

        private List<string> ReadLines()
        {
            return File.Exists(_fileName) ? new List<string>(File.ReadAllLines(_fileName)) : new List<string>();
        }

        private static bool IsSectionLine(string line)
        {
            string trimmed = line.Trim();
            return trimmed.StartsWith("[") && trimmed.EndsWith("]");
        }

        private static int FindSection(List<string> lines, string section)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                if (IsSectionLine(lines[i]) &&
                    string.Equals(lines[i].Trim().Trim('[', ']').Trim(), section, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }

        private static int FindKey(List<string> lines, string section, string key)
        {
            int start = FindSection(lines, section);
            if (start < 0) return -1;
            for (int i = start + 1; i < lines.Count && !IsSectionLine(lines[i]); i++)
            {
                string line = lines[i];
                int eq = line.IndexOf('=');
                if (eq > 0 && !line.TrimStart().StartsWith(";") &&
                    string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }
    }
}
