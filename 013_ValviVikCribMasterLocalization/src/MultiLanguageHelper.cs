/*
 * Resolves and applies UI translations for a Windows Forms application from the Keywords
 * resources, with the ATRMessage resources as a second source for single lookups. Callers first
 * set the thread culture with SetUICulture, then call Translate on a form, control or keyword.
 * Text mode passes each visible caption through Localize. Localize strips a caption down to a
 * resource key, returns the translated text and can wrap it. Control mode instead lets
 * ComponentResourceManager.ApplyResources set properties from entries keyed by each component's
 * Name. A key with no resource goes to NotFound, which can add it with an empty value to the
 * culture resx files and to the neutral resx file. ParseFolder and ParseFile drive that same path
 * over source files, so that missing keys get collected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections;
using System.Xml;
using System.ComponentModel;
using System.Globalization;

namespace ValviVik.CribMaster.Localization
{

    /// <summary>
    /// Helper class for localization.
    /// </summary>
    public class MultiLanguageHelper
    {
        #region Variables
        /// <summary>
        /// Component resource manager that control mode shares across calls.
        /// TranslateControl(Control) creates it only when it is null, while ControlCollection,
        /// DevGridView, DevBar and DevLayout each replace it with a new instance on every call.
        /// </summary>
        private static ComponentResourceManager _resources;
        /// <summary>
        /// Backing field for the ResourceManager property. It stays null until the getter first
        /// runs or a caller assigns a manager.
        /// </summary>
        private static System.Resources.ResourceManager _resourceManager;
        /// <summary>
        /// Wrap width shared by every Localize(string) call. Translate(string, short) overwrites it
        /// on each call, and TextDevBarManager sets it to 8 when it is 0, so the last value set
        /// carries over to later captions.
        /// </summary>
        protected static short _wrapTextLength = 0;
        /// <summary>
        /// Culture name treated as the untranslated source language. Translate skips all work when
        /// the current UI culture has this name, and it is also the last fallback in
        /// SetUICulture(string).
        /// </summary>
        public static string ENGLISH_US_LOCALE = "en-US";
        /// <summary>
        /// Cache of every culture known to the platform. It is filled on the first two-letter
        /// SetUICulture call so that later calls do not enumerate the cultures again.
        /// </summary>
        private static System.Globalization.CultureInfo[] allCultures = null;
        #endregion

        /// <summary>
        /// Get or set the resource manager to used.
        /// </summary>
        public static ResourceManager ResourceManager
        {
            // Lazily falls back to the Keywords resources. Assigning null therefore restores that
            // default on the next read, rather than leaving the property null.
            get
            {
                if (_resourceManager == null)
                    _resourceManager = CommonResources.Keywords.ResourceManager;
                return _resourceManager;
            }
            set
            {
                _resourceManager = value;
            }
        }

        /// <summary>
        /// Get cultureinfo from available resources
        /// </summary>
        /// <param name="ResourceType"></param>
        /// <returns></returns>
        public static IEnumerable<CultureInfo> GetAvailableLanguages(Type ResourceType)
        {
            // Satellite assembly name built from the resource type's namespace, for example
            // "Acme.Res" gives "Acme.Res.resources.dll", which is looked for inside each culture
            // folder.
            string resourceName = string.Format("{0}.resources.dll", ResourceType.Namespace);
            // Runs as an iterator, so the directory scan only happens when the caller starts
            // enumerating, and it happens again on each enumeration.
            foreach (var folder in Directory.GetDirectories(AppDomain.CurrentDomain.BaseDirectory))
            {
                var dir = Path.GetFileNameWithoutExtension(folder);
                // Only folder names of five characters or fewer are treated as candidate culture
                // names, such as "fr" or "de-DE"; "zh-Hans" has seven and is skipped.
                // GetFileNameWithoutExtension also cuts anything after a dot in the folder name.
                if (!(dir.Length > 5))
                {
                    CultureInfo ci = null;
                    try
                    {
                        // Throws for names the platform does not know as cultures, and such
                        // folders are skipped without stopping the scan.
                        ci = CultureInfo.GetCultureInfo(dir);
                    }
                    catch
                    {
                        continue;
                    }
                    // A culture is reported only when its folder actually holds the satellite
                    // assembly; an empty culture folder yields nothing.
                    string fullpath = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dir), resourceName);
                    if (File.Exists(fullpath))
                    {
                        yield return ci;
                    }
                }

            }
            // The source language is reported last, and only when the neutral assembly named after
            // the namespace sits directly in the base directory.
            if (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("{0}.dll", ResourceType.Namespace))))
            {
                yield return new CultureInfo(ENGLISH_US_LOCALE);
            }
        }

        /// <summary>
        /// Get available languages
        /// </summary>
        /// <param name="ResourceType"></param>
        /// <returns></returns>
        public static IEnumerable<CultureInfo> GetAvailableLanguages(Type ResourceType, string FolderPath)
        {
            // Same scan as the overload above, but rooted at FolderPath instead of the application
            // base directory, which is used both for the culture folders and for the neutral
            // assembly check.
            string resourceName = string.Format("{0}.resources.dll", ResourceType.Namespace);
            foreach (var folder in Directory.GetDirectories(FolderPath))
            {
                var dir = Path.GetFileNameWithoutExtension(folder);
                if (!(dir.Length > 5))
                {
                    CultureInfo ci = null;
                    try
                    {
                        ci = CultureInfo.GetCultureInfo(dir);
                    }
                    catch
                    {
                        continue;
                    }
                    string fullpath = Path.Combine(Path.Combine(FolderPath, dir), resourceName);
                    if (File.Exists(fullpath))
                    {
                        yield return ci;
                    }
                }
            }
            if (File.Exists(Path.Combine(FolderPath, string.Format("{0}.dll", ResourceType.Namespace))))
            {
                yield return new CultureInfo(ENGLISH_US_LOCALE);
            }
        }

        /// <summary>
        /// Sort with in English for USA CultureInfo first
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static int SortUSEnglishFirst(CultureInfo x, CultureInfo y)
        {
            // Comparison for List.Sort. Entries whose display names differ are ordered by display
            // name, except that en-US always sorts first. For example, x = en-US and y = French
            // gives -1 whatever the name order. Equal display names return 0 even when one of them
            // is en-US.
            int result = string.Compare(x.DisplayName, y.DisplayName);
            if (result != 0)
            {
                // The x test comes first, so if both sides were en-US with different display names
                // the result would be -1.
                if (x.Name == MultiLanguageHelper.ENGLISH_US_LOCALE)
                    result = -1;
                else if (y.Name == MultiLanguageHelper.ENGLISH_US_LOCALE)
                    result = 1;
            }
            return result;
        }

        /// <summary>
        /// Set CultureInfo
        /// </summary>
        /// <param name="cultureUI"></param>
        public static void SetUICulture(string cultureUI)
        {
            try
            {
                // Only one- and two-letter codes are expanded to a full culture name; longer names
                // such as "fr-CA" go straight to the assignment below unchanged.
                if (!String.IsNullOrEmpty(cultureUI) && cultureUI.Length <= 2)
                {

                    if (allCultures == null)
                        allCultures = CultureInfo.GetCultures(CultureTypes.AllCultures);

                    // First tries the doubled form, so "fr" looks for "fr-FR" and "de" for
                    // "de-DE", ignoring case.
                    var cultureInfo = allCultures.FirstOrDefault(q => q.Name.Equals(String.Format("{0}-{0}", cultureUI), StringComparison.InvariantCultureIgnoreCase));
                    if (cultureInfo != null)
                        cultureUI = cultureInfo.Name;
                    else
                    {
                        // Next takes the first culture, in platform enumeration order, whose name
                        // contains the code followed by a hyphen, for example "sv" may resolve to
                        // a culture named "sv-..." when "sv-SV" does not exist. A code with no
                        // match at all ends up as en-US.
                        cultureInfo = allCultures.FirstOrDefault(q => q.Name.Contains(String.Format("{0}-", cultureUI)));
                        if (cultureInfo != null)
                            cultureUI = cultureInfo.Name;
                        else
                            cultureUI = ENGLISH_US_LOCALE;
                    }
                }
                // Both the UI culture (resource lookup) and the formatting culture are replaced,
                // and only when the name differs from the current UI culture. An invalid name
                // makes the CultureInfo constructor throw, which the catch below ignores, leaving
                // the thread unchanged.
                if (!String.IsNullOrEmpty(cultureUI) && !Thread.CurrentThread.CurrentUICulture.Name.Equals(cultureUI, StringComparison.InvariantCultureIgnoreCase))
                {
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(cultureUI);
                    Thread.CurrentThread.CurrentCulture = new CultureInfo(cultureUI);
                }
            }
            catch (Exception)
            {
                // Not manage here
            }

        }

        /// <summary>
        /// Set CultureInfo
        /// </summary>
        /// <param name="cultureInfo"></param>
        public static void SetUICulture(CultureInfo cultureInfo)
        {
            try
            {
                // Unlike the string overload, this one applies the given culture without
                // normalising or comparing it, and any exception from the setters is ignored.
                Thread.CurrentThread.CurrentUICulture = cultureInfo;
                Thread.CurrentThread.CurrentCulture = cultureInfo;
            }
            catch (Exception)
            {
                ;
            }
        }

        /// <summary>
        /// Appy resouces to controls
        /// </summary>
        /// <param name="resources"></param>
        /// <param name="ctls"></param>
        public static void ApplyResources(ComponentResourceManager resources, Control.ControlCollection ctls)
        {
            // Applies resources to each control before its children, using each control's Name as
            // the resource key prefix, and recurses through the whole tree. A control whose Name
            // has no entries is left as it is.
            foreach (Control ctl in ctls)
            {
                resources.ApplyResources(ctl, ctl.Name);
                // recurse
                ApplyResources(resources, ctl.Controls);
            }
        }

        /// <summary>
        /// Localize keyword
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetResxNameByValue(string value)
        {
            // Uses the current UI culture, so the reverse lookup searches the language currently
            // shown on screen.
            return GetResxNameByValue(value, Thread.CurrentThread.CurrentUICulture);
        }

        /// <summary>
        /// Localize keyword
        /// </summary>
        /// <param name="value"></param>
        /// <param name="cultureInfo"></param>
        /// <returns></returns>
        public static string GetResxNameByValue(string value, CultureInfo cultureInfo)
        {
            // Reverse lookup: scans the resource set for the culture, falling back to a parent
            // culture's set when it has none, for the first entry whose value text equals the
            // given value, ignoring case. Non-string values are compared through their ToString
            // text.
            var resourcekeyValue = ResourceManager.GetResourceSet(cultureInfo, true, true)
             .OfType<System.Collections.DictionaryEntry>()
             .FirstOrDefault(e => e.Value.ToString().Equals(value, StringComparison.InvariantCultureIgnoreCase));

            // FirstOrDefault on DictionaryEntry, a struct, yields a default entry with a null Key
            // when nothing matches, and that is the signal to search the ATRMessage resources
            // next.
            if (resourcekeyValue.Key == null)
            {
                resourcekeyValue = CommonResources.ATRMessage.ResourceManager.GetResourceSet(cultureInfo, true, true)
             .OfType<System.Collections.DictionaryEntry>()
             .FirstOrDefault(e => e.Value.ToString().Equals(value, StringComparison.InvariantCultureIgnoreCase));
            }
            // Returns the resource key name, or an empty string when neither resource source holds
            // the value.
            return resourcekeyValue.Key == null ? string.Empty : resourcekeyValue.Key.ToString();
        }

        /// <summary>
        /// Get Value For Key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetValue(string key)
        {
            // Looks up the key in the current UI culture.
            return GetValue(key, Thread.CurrentThread.CurrentUICulture);
        }

        /// <summary>
        /// Get Value For Key
        /// </summary>
        /// <param name="key"></param>
        /// <param name="cultureinfo"></param>
        /// <returns></returns>
        public static string GetValue(string key, CultureInfo cultureinfo)
        {
            // The configured manager is tried first, and the ATRMessage resources only when that
            // gives null or an empty string. The result can still be null when neither source has
            // the key.
            string result = ResourceManager.GetString(key, cultureinfo);
            if (string.IsNullOrEmpty(result))
            {
                result = CommonResources.ATRMessage.ResourceManager.GetString(key, cultureinfo);
            }
            return result;
        }

        /// <summary>
        /// Localize Controls using specified translation mode
        /// </summary>
        /// <param name="control"></param>
        /// <param name="translationMode"></param>
        /// <returns></returns>
        public static void Translate(object control, MultiLanguageHelper.TranslationMode translationMode)
        {
            // Nothing is translated while the UI culture is en-US, so controls keep their designer
            // text.
            if (Thread.CurrentThread.CurrentUICulture.Name.Equals(MultiLanguageHelper.ENGLISH_US_LOCALE, StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }

            // Control mode uses resource entries keyed by component names, and TextOnly mode uses
            // the displayed text itself as the key. Any other enum value does nothing.
            switch (translationMode)
            {
                case TranslationMode.Control:
                    {
                        TranslateControl(control);
                        break;
                    }
                case TranslationMode.TextOnly:
                    {
                        TextDevEx(control);
                        break;
                    }
                default:
                    break;
            }
            
        }

        /// <summary>
        /// Localize controls on form
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public static void Translate(object control)
        {
            // 0 is TranslationMode.TextOnly, so this overload always localizes by displayed text.
            Translate(control, 0);
        }

        /// <summary>
        /// Localize a keyword
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public static string Translate(string keyword)
        {
            // Passes a wrap width of 0, which also resets the shared _wrapTextLength, so later
            // Localize(string) calls stop wrapping.
            return MultiLanguageHelper.Translate(keyword, 0);
        }

        /// <summary>
        /// Localize a keyword
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="wraptextlength">The length of text displayed on a single line before wrapping, default 0</param>
        /// <returns></returns>
        public static string Translate(string keyword, short wraptextlength)
        {
            // Stored before the en-US check, so the width changes even when no translation
            // happens.
            _wrapTextLength = wraptextlength;

            if (Thread.CurrentThread.CurrentUICulture.Name.Equals(MultiLanguageHelper.ENGLISH_US_LOCALE, StringComparison.InvariantCultureIgnoreCase))
            {
                return keyword;
            }

            // Localize(string) reads back the width just stored in _wrapTextLength.
            string translatedText = MultiLanguageHelper.Localize(keyword );
            return (string.IsNullOrEmpty(translatedText) ? keyword : translatedText);
        }

        /// <summary>
        /// Localize a keyword
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="WrapTextLength"></param>
        /// <returns></returns>
        public static string Localize(string keyword, short WrapTextLength)
        {
            try
            {
                // Null or empty input is returned as is, so there is no resource lookup and
                // NotFound is not called.
                if (string.IsNullOrEmpty(keyword))
                {
                    return keyword;
                }

                string keyFilter;
                string resourceKey;
                string result = string.Empty;
                string resourceKeyword = keyword;

                // Lookups through this manager ignore the case of the key from now on; the setting
                // is on the shared manager and so affects every other caller too.
                MultiLanguageHelper.ResourceManager.IgnoreCase = true;

                // Multi-part captions are split on line breaks first, and only split on colons
                // when there is no line break. For example "Part No:\nQty" splits into "Part No:"
                // and "Qty", and the colon in the first part stays inside its key.
                if (resourceKeyword.Contains("\n") || resourceKeyword.Contains(":"))
                {
                    string[] keys;
                    if (resourceKeyword.Contains("\n"))
                    {
                        keys = resourceKeyword.Split(new char[] { '\n' });
                    }
                    else
                    {
                        keys = resourceKeyword.Split(new char[] { ':' });
                    }

                    foreach (string key in keys)
                    {
                        // Removes everything except ASCII letters and digits, so " Part No "
                        // becomes "PartNo". In this branch underscores are also removed.
                        keyFilter = Regex.Replace(key, "[^0-9a-zA-Z]+", "");
                        resourceKey = Regex.Replace(keyFilter, "[^0-9a-zA-Z]+", "");
                        // GetString without a culture uses the thread's current UI culture.
                        result = MultiLanguageHelper.ResourceManager.GetString(resourceKey);
                        if (string.IsNullOrEmpty(result))
                        {
                            // Reports the filtered key, unlike the single-part branch below, which
                            // reports the raw keyword.
                            NotFound(resourceKey, true);
                        }
                        else
                        {
                            // Substitutes the translation for the raw part inside the whole
                            // caption, keeping the separators. For example "Name:" with "Name"
                            // mapped to "Nom" becomes "Nom:". String.Replace changes every
                            // occurrence of that part text.
                            resourceKeyword = resourceKeyword.Replace(key, result);
                        }
                    }


                }
                else
                {
                    // Single-part keys keep underscores as well as letters and digits, so
                    // "Unit_Cost ($)" looks up "Unit_Cost".
                    keyFilter = Regex.Replace(resourceKeyword, "[^0-9a-zA-Z_]+", "");
                    resourceKey = Regex.Replace(keyFilter, "[^0-9a-zA-Z_]+", "");
                    result = MultiLanguageHelper.ResourceManager.GetString(resourceKey);
                    if (string.IsNullOrEmpty(result))
                    {
                        // The unfiltered keyword is what gets checked against the exclusion list
                        // and written to the resx files.
                        NotFound(keyword, true);
                    }
                    else
                    {
                        resourceKeyword = result;
                    }
                }


                // Guards the empty case so the caller gets the original keyword back.
                if (string.IsNullOrEmpty(resourceKeyword))
                {
                    resourceKeyword = keyword;
                }
                else if ((WrapTextLength > 0) && resourceKeyword.Length > WrapTextLength)
                {
                    // Wrapping applies only to results longer than a positive width. A width of 0
                    // disables it.
                    resourceKeyword = Wrap(resourceKeyword, WrapTextLength);
                }

                return resourceKeyword;
            }
            catch (Exception error)
            {
                // Any failure is written to the debug output and the untranslated keyword is
                // returned, so callers never see an exception from here.
                Debug.WriteLine(string.Format("Source: {0} Target: {1} ErrorMessage: {2}", error.Source, error.TargetSite, error.Message));
                return keyword;
            }
        }


        /// <summary>
        /// Localize a keyword
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public static string Localize(string keyword)
        {
            // Uses the shared wrap width, whatever Translate(string, short) or TextDevBarManager
            // set last.
            return MultiLanguageHelper.Localize(keyword, _wrapTextLength);
        }

        /// <summary>
        /// Add newline on space if long than max length
        /// </summary>
        /// <param name="text"></param>
        /// <param name="maxLength"></param>
        /// <returns></returns>
        public static string Wrap(string text, int maxLength)
        {
            // Text shorter than maxLength comes back unchanged. Text exactly maxLength long still
            // goes through the split, which returns it as a single line.
            if (text.Length < maxLength)
                return text;

            // Words are split on single spaces, so runs of spaces produce empty words that are
            // carried through as extra spaces.
            string[] spaces = text.Split(' ');
            string wrap = string.Empty;
            StringBuilder sb = new StringBuilder();

            foreach (var space in spaces)
            {
                // Starts a new line when the current line is full or would reach maxLength with
                // the next word; the joining space is not counted. With maxLength 8, "Save all
                // changes now" gives "Save all", then "changes", then "now".
                if (wrap.Length >= maxLength || (wrap.Length + space.Length) >= maxLength)
                {
                    // The first line is added without a leading line break. A first word that is
                    // already too long first appends an empty line here, which leaves the builder
                    // empty, so that word still starts the text without a break.
                    if (sb.Length == 0)
                        sb.Append(wrap);
                    else
                        sb.Append(string.Format("\n{0}", wrap));
                    wrap = "";
                }

                if (wrap.Length > 0)
                    wrap += " " + space;
                else
                    wrap += space;

            }

            // Flushes the last line, which the loop never writes out itself.
            if (wrap.Length > 0)
            {
                if (sb.Length == 0)
                    sb.Append(wrap);
                else
                    sb.Append(string.Format("\n{0}", wrap));
            }

            // Collapses doubled line breaks into one.
            sb.Replace("\n\n", "\n");
            return sb.ToString();
        }

        /// <summary>
        /// Localize keyword not found
        /// </summary>
        /// <param name="keyword"></param>
        private static void NotFound(string keyword, bool addToResource)
        {
            try
            {

                // Resource type's full name with dots turned into backslashes, used as a relative
                // path to that type's resx file.
                string resourcefile = typeof(CommonResources.Keywords).FullName.Replace(".", "\\");
                // The keyword list file must exist in the base directory; without it, missing keys
                // are never recorded.
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "localizationkeywords.txt");
                if (!File.Exists(path))
                    return;
                // Localize keyword not in resource
                var result = from line in File.ReadLines(path)
                             where line.Equals(keyword, StringComparison.InvariantCultureIgnoreCase)
                             select line;
                // Keywords listed in the file, compared line by line ignoring case, are left
                // alone; only keywords absent from the list reach the resx update.
                var lkeyword = result.FirstOrDefault();
                if (lkeyword == null)
                {
                    // Each culture folder that passes the same name-length and satellite-assembly
                    // checks as GetAvailableLanguages gets its own resx update.
                    foreach (var folder in Directory.GetDirectories(AppDomain.CurrentDomain.BaseDirectory))
                    {
                        var dir = Path.GetFileNameWithoutExtension(folder);
                        if (!(dir.Length > 5))
                        {
                            if (!File.Exists(Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dir), string.Format("{0}.resources.dll", typeof(CommonResources.Keywords).Namespace))))
                            {
                                continue;
                            }

                            // Culture-specific resx path, formed from the folder, the resource
                            // path and the folder name as culture suffix, for example ".fr.resx".
                            var keyfile = Path.Combine(folder, Path.Combine(folder, resourcefile) + String.Format(".{0}.resx", dir));
                            // Neutral resx path, under the application startup folder rather than
                            // the culture folder.
                            var valuefile = Path.Combine(Application.StartupPath, Path.Combine(Application.StartupPath, (resourcefile) + ".resx"));

                            // Re-checked against the current manager so that a key that resolves
                            // in the current UI culture is not written.
                            if (addToResource && MultiLanguageHelper.ResourceManager.GetString(keyword) == null)
                            {
                                // The writer makes the culture file anew, so the entries it
                                // already holds are read first and written back with the new one,
                                // which is added only when the file does not hold it yet.
                                List<ResXDataNode> entries = new List<ResXDataNode>();
                                if (File.Exists(keyfile))
                                    using (ResXResourceReader resxReader = new ResXResourceReader(keyfile) { UseResXDataNodes = true })
                                        entries.AddRange(resxReader.Cast<DictionaryEntry>().Select(e => (ResXDataNode)e.Value));
                                ResXResourceWriter resxWriter = new ResXResourceWriter(keyfile);
                                entries.ForEach(resxWriter.AddResource);
                                if (!entries.Any(e => e.Name.Equals(keyword, StringComparison.InvariantCultureIgnoreCase)))
                                    resxWriter.AddResource(keyword, string.Empty);
                                resxWriter.Generate();
                                resxWriter.Close();

                                // Add keyword to Main Value File

                                try
                                {
                                    XmlNode node, node2, node1;
                                    XmlDocument doc;
                                    XmlAttribute att1, att2;
                                    doc = new XmlDocument();
                                    doc.XmlResolver = null;
                                    doc.Load(valuefile);
                                    // This runs once for each language folder found, and again
                                    // when the keyword is missed later, so a keyword the neutral
                                    // resx file already holds is not added to it again.
                                    if (doc.DocumentElement.SelectNodes("data").Cast<XmlElement>().Any(e => e.GetAttribute("name").Equals(keyword, StringComparison.InvariantCultureIgnoreCase)))
                                        continue;
                                    // Adds a data element named after the keyword with an empty
                                    // value and an empty comment, marked to preserve whitespace,
                                    // as the last child of the root element.
                                    node = doc.CreateElement("data");
                                    att1 = doc.CreateAttribute("name");
                                    att2 = doc.CreateAttribute("xml:space");
                                    att1.Value = keyword;
                                    att2.Value = "preserve";

                                    node1 = doc.CreateElement("value");
                                    node2 = doc.CreateElement("comment");

                                    node.Attributes.Append(att1);
                                    node.Attributes.Append(att2);
                                    node.AppendChild(node1);
                                    node.AppendChild(node2);
                                    doc.DocumentElement.AppendChild(node);
                                    // Any failure here is swallowed, and the loop moves on to the
                                    // next folder.
                                    doc.Save(valuefile);

                                }
                                catch { }



                            }
                        }
                    }


                }

            }
            catch (Exception error)
            {
                // Failures, such as unreadable files, are only written to debug output, so the
                // caller's Localize still returns normally.
                Debug.WriteLine(string.Format("Source: {0} Target: {1} ErrorMessage: {2}", error.Source, error.TargetSite, error.Message));
            }
        }

        /// <summary>
        /// Localize Controls
        /// </summary>
        /// <param name="control"></param>
        private static void TextControl(Control control)
        {
            // Children are localized before the control's own Text.
            if (control.HasChildren)
                TextControlCollection(control.Controls);

            MultiLanguageHelper.TextControl(control, control.Text);
        }


        /// <summary>
        /// Localize Controls
        /// </summary>
        /// <param name="control"></param>
        /// <param name="keyword"></param>
        private static void TextControl(Control control, string keyword)
        {
            try
            {
                // Text that is empty or still equals the control's Name is not looked up.
                if (string.IsNullOrEmpty(keyword) || control.Name.Equals(keyword))
                {
                    return;
                }

                string txt = MultiLanguageHelper.Localize(keyword);
                // Unchanged text means no translation was found, so the control is not touched.
                if (keyword.Equals(txt))
                    return;
                Type ctlType = control.GetType();
                if (ctlType == typeof(DevExpress.XtraGrid.Views.Grid.GridView))
                {
                    (control as DevExpress.XtraGrid.GridControl).Text = txt;
                }
                else
                    control.Text = txt;

            }
            catch (Exception error)
            {
                Debug.WriteLine(string.Format("Source: {0} Target: {1} ErrorMessage: {2}", error.Source, error.TargetSite, error.Message));
            }
        }

        /// <summary>
        /// Localize controls
        /// </summary>
        /// <param name="control"></param>
        private static void Text(Control control)
        {

            try
            {
                // Children are handled first. For grid controls only the column captions of their
                // views are localized, and text stays empty, so the Localize and assignment below
                // have no effect for them.
                if (control.HasChildren)
                    TextControlCollection(control.Controls);

                string text = "";

                Type ctlType = control.GetType();
                if (ctlType == typeof(DevExpress.XtraGrid.GridControl) || control is DevExpress.XtraGrid.GridControl)
                {
                    foreach (var view in (((DevExpress.XtraGrid.GridControl)control).ViewCollection))
                    {
                        if (view is DevExpress.XtraGrid.Views.Grid.GridView)
                            TextDevGridView(view as DevExpress.XtraGrid.Views.Grid.GridView);
                        else
                            TextDevLayoutView(view as DevExpress.XtraGrid.Views.Layout.LayoutView);
                    }
                }
                else
                    text = control.Text;

                string txt = MultiLanguageHelper.Localize(text);
                if (text.Equals(txt))
                    return;

                control.Text = txt;

            }
            catch (Exception error)
            {
                Debug.WriteLine(string.Format("Source: {0} Target: {1} ErrorMessage: {2}", error.Source, error.TargetSite, error.Message));
            }
        }

        /// <summary>
        /// Localize Controls
        /// </summary>
        /// <param name="controlCollection"></param>
        private static void TextControlCollection(Control.ControlCollection controlCollection)
        {
            try
            {
                // Walks one level and recurses for children, so descendants are always localized
                // before the control that holds them.
                foreach (Control ctl in controlCollection)
                {
                    // Each control has its own catch so that one failing control does not stop its
                    // siblings.
                    try
                    {
                        string textValue = "";
                        if (ctl.HasChildren)
                        {
                            // recurse
                            TextControlCollection(ctl.Controls);
                        }

                        Type ctlType = ctl.GetType();
                        // Layout controls are localized through their root group's items; with
                        // textValue left empty, the layout control's own Text is not changed.
                        if (ctlType == typeof(DevExpress.XtraLayout.LayoutControl))
                        {
                            TextDevLayout(((DevExpress.XtraLayout.LayoutControl)ctl).Root);
                            textValue = "";
                        }
                        else if (ctlType == typeof(DevExpress.XtraTab.XtraTabPage))
                        {
                            // Exact type checks are used, so subclasses of these controls fall
                            // through to the plain Text branch below.
                            textValue = ((DevExpress.XtraTab.XtraTabPage)ctl).Text;
                        }
                        else if (ctlType == typeof(DevExpress.XtraTab.XtraTabControl))
                        {
                            // Each tab page's own text is localized through TextControl.
                            foreach (DevExpress.XtraTab.XtraTabPage page in ((DevExpress.XtraTab.XtraTabControl)ctl).TabPages)
                            {
                                textValue = ((Control)page).Text;
                                if (!string.IsNullOrEmpty(textValue))
                                {
                                    MultiLanguageHelper.TextControl(page, textValue);
                                }
                            }
                        }
                        else if (ctlType == typeof(DevExpress.XtraGrid.GridControl) || ctl is DevExpress.XtraGrid.GridControl)
                        {
                            foreach (var view in (((DevExpress.XtraGrid.GridControl)ctl).ViewCollection))
                            {
                                if (view is DevExpress.XtraGrid.Views.Grid.GridView)
                                    TextDevGridView(view as DevExpress.XtraGrid.Views.Grid.GridView);
                                else
                                    TextDevLayoutView(view as DevExpress.XtraGrid.Views.Layout.LayoutView);
                            }
                        }
                        else
                        {
                            textValue = ctl.Text;
                        }
                        // Common path for every branch that left a caption in textValue.
                        if (!string.IsNullOrEmpty(textValue))
                        {
                            MultiLanguageHelper.TextControl(ctl, textValue);
                        }
                    }
                    catch (Exception error)
                    {
                        Debug.WriteLine(string.Format("Source: {0} Target: {1} ErrorMessage: {2}", error.Source, error.TargetSite, error.Message));
                    }
                }
            }
            catch (Exception error)
            {
                Debug.WriteLine(string.Format("Source: {0} Target: {1} ErrorMessage: {2}", error.Source, error.TargetSite, error.Message));
            }

        }

        /// <summary>
        /// Translate Control
        /// </summary>
        /// <param name="obj"></param>
        private static void TranslateControl(object obj)
        {
            try
            {
                // Control-mode dispatch. Grids still use caption text, while grid views, bar
                // managers and layout groups apply resources keyed by item names. Anything else
                // must be a Control, or the cast throws and is logged.
                Type ctlType = obj.GetType();

                if (ctlType == typeof(DevExpress.XtraGrid.GridControl) || obj is DevExpress.XtraGrid.GridControl)
                {
                    foreach (var view in (((DevExpress.XtraGrid.GridControl)obj).ViewCollection))
                    {
                        if (view is DevExpress.XtraGrid.Views.Grid.GridView)
                            TextDevGridView(view as DevExpress.XtraGrid.Views.Grid.GridView);
                        else
                            TextDevLayoutView(view as DevExpress.XtraGrid.Views.Layout.LayoutView);
                    }
                }
                else if (ctlType == typeof(DevExpress.XtraGrid.Views.Grid.GridView) || obj is DevExpress.XtraGrid.Views.Grid.GridView)
                    DevGridView(obj as DevExpress.XtraGrid.Views.Grid.GridView);
                else if (ctlType == typeof(DevExpress.XtraBars.BarManager))
                    DevBar(obj as DevExpress.XtraBars.BarManager);
                else if (ctlType == typeof(DevExpress.XtraLayout.LayoutControlGroup))
                    DevLayout(obj as DevExpress.XtraLayout.LayoutControlGroup);
                else if (ctlType == typeof(DevExpress.XtraTab.XtraTabPage))
                {
                    // The cast to Control makes the compiler choose the TranslateControl(Control)
                    // overload, not this object overload, so the call does not recurse here.
                    TranslateControl((Control)((DevExpress.XtraTab.XtraTabPage)obj));
                }
                else
                {
                    TranslateControl((Control)obj);
                }


            }
            catch (Exception error)
            {
                Debug.WriteLine(string.Format("Source: {0} Target: {1} ErrorMessage: {2}", error.Source, error.TargetSite, error.Message));
            }
        }

        /// <summary>
        /// Translate Controls
        /// </summary>
        /// <param name="control"></param>
        private static void TranslateControl(Control control)
        {
            try
            {
                // Created only once here, but other methods may have replaced it since.
                if (_resources == null)
                    _resources = new ComponentResourceManager(typeof(CommonResources.Keywords));

                if (control.HasChildren)
                {
                    foreach (Control ctl in control.Controls)
                    {
                        if (ctl.HasChildren)
                        {
                            // recurse
                            ControlCollection(ctl.Controls);
                        }
                        // A child's own descendants go through ControlCollection before resources
                        // are applied to the child itself.
                        _resources.ApplyResources(ctl, ctl.Name);
                    }
                }
                // The starting control is handled last, after all of its children.
                _resources.ApplyResources(control, control.Name);
            }
            catch (Exception error)
            {
                Debug.WriteLine(string.Format("Source: {0} Target: {1} ErrorMessage: {2}", error.Source, error.TargetSite, error.Message));
            }
        }

        /// <summary>
        /// Translate Controls
        /// </summary>
        /// <param name="controlCollection"></param>
        private static void ControlCollection(Control.ControlCollection controlCollection)
        {
            try
            {
                // A new manager replaces the shared one on every call, including each recursive
                // call.
                _resources = new ComponentResourceManager(typeof(CommonResources.Keywords));

                Type ctlType;
                foreach (Control ctl in controlCollection)
                {
                    try
                    {
                        ctlType = ctl.GetType();
                        // Only the root group's direct items get resources, because DevLayout does
                        // not descend into nested groups.
                        if (ctlType == typeof(DevExpress.XtraLayout.LayoutControl))
                            DevLayout(((DevExpress.XtraLayout.LayoutControl)ctl).Root);
                        else if (ctlType == typeof(DevExpress.XtraGrid.GridControl) || ctl is DevExpress.XtraGrid.GridControl)
                        {
                            // Grids are localized by caption text even in control mode.
                            foreach (var view in (((DevExpress.XtraGrid.GridControl)ctl).ViewCollection))
                            {
                                if (view is DevExpress.XtraGrid.Views.Grid.GridView)
                                    TextDevGridView(view as DevExpress.XtraGrid.Views.Grid.GridView);
                                else
                                    TextDevLayoutView(view as DevExpress.XtraGrid.Views.Layout.LayoutView);

                            }
                        }
                        else
                        {
                            // Grandchildren with their own children recurse; otherwise resources
                            // are applied to each child and then to the control itself, by Name.
                            if (ctl.HasChildren)
                            {
                                foreach (Control ctlchild in ctl.Controls)
                                {
                                    if (ctlchild.HasChildren)
                                    {
                                        // recurse
                                        ControlCollection(ctlchild.Controls);
                                    }
                                    _resources.ApplyResources(ctlchild, ctlchild.Name);
                                }
                            }
                            _resources.ApplyResources(ctl, ctl.Name);
                            // Exceptions for each control are swallowed without logging.
                        }
                    }
                    catch { }
                }
            }
            catch (Exception error)
            {
                Debug.WriteLine(string.Format("Source: {0} Target: {1} ErrorMessage: {2}", error.Source, error.TargetSite, error.Message));
            }
        }

        /// <summary>
        /// Localize controls
        /// </summary>
        /// <param name="barmanager"></param>
        private static void TextDevBarManager(DevExpress.XtraBars.BarManager barmanager)
        {
            try
            {
                string txt = "";
                // A zero width is replaced by 8 and stored in the shared field, so later
                // Localize(string) calls also wrap at 8 until a Translate(string, short) call
                // changes it.
                if (_wrapTextLength == 0) _wrapTextLength = 8;
                foreach (DevExpress.XtraBars.BarItem item in barmanager.Items)
                {
                    // Bar captions are localized and wrapped, for example a 21-character caption
                    // is split onto several lines of about 8 characters.
                    txt = MultiLanguageHelper.Localize(item.Caption, _wrapTextLength);
                    if (!string.IsNullOrEmpty(txt) && !item.Caption.Equals(txt))
                        item.Caption = txt;
                }
            }
            catch (Exception error)
            {
                Debug.WriteLine(string.Format("Source: {0} Target: {1} ErrorMessage: {2}", error.Source, error.TargetSite, error.Message));
            }
        }

        /// <summary>
        /// Localize controls
        /// </summary>
        /// <param name="gridview"></param>
        private static void TextDevGridView(DevExpress.XtraGrid.Views.Grid.GridView gridview)
        {
            try
            {
                string txt = "";
                // A caption is assigned only when the lookup produced non-empty, different text,
                // so untranslated columns keep their text.
                foreach (DevExpress.XtraGrid.Columns.GridColumn col in gridview.Columns)
                {
                    txt = MultiLanguageHelper.Localize(col.Caption);
                    if (!string.IsNullOrEmpty(txt) && !col.Caption.Equals(txt))
                        col.Caption = txt;
                }
            }
            catch (Exception error)
            {
                Debug.WriteLine(string.Format("Source: {0} Target: {1} ErrorMessage: {2}", error.Source, error.TargetSite, error.Message));
            }
        }

        /// <summary>
        /// Localize controls
        /// </summary>
        /// <param name="layoutView"></param>
        private static void TextDevLayoutView(DevExpress.XtraGrid.Views.Layout.LayoutView layoutView)
        {
            try
            {
                string txt = "";
                // Same caption handling as for grid views, applied to layout view columns.
                foreach (DevExpress.XtraGrid.Columns.GridColumn col in layoutView.Columns)
                {
                    txt = MultiLanguageHelper.Localize(col.Caption);
                    if (!string.IsNullOrEmpty(txt) && !col.Caption.Equals(txt))
                        col.Caption = txt;
                }
            }
            catch (Exception error)
            {
                Debug.WriteLine(string.Format("Source: {0} Target: {1} ErrorMessage: {2}", error.Source, error.TargetSite, error.Message));
            }
        }

        /// <summary>
        /// Localize Controls on Layout
        /// </summary>
        /// <param name="layoutControlGroup"></param>
        private static void TextDevLayout(DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup)
        {
            try
            {
                string txt = string.Empty;
                Type groupType;
                // Only exact LayoutControlItem, LayoutControlGroup and TabbedControlGroup items
                // are handled; any other item type is skipped.
                foreach (Object item in layoutControlGroup.Items)
                {
                    groupType = item.GetType();
                    if (groupType == typeof(DevExpress.XtraLayout.LayoutControlItem))
                    {
                        txt = MultiLanguageHelper.Localize(((DevExpress.XtraLayout.LayoutControlItem)item).Text);
                        if (!string.IsNullOrEmpty(txt) && !((DevExpress.XtraLayout.LayoutControlItem)item).Text.Equals(txt))
                            ((DevExpress.XtraLayout.LayoutControlItem)item).Text = txt;

                    }
                    else if (groupType == typeof(DevExpress.XtraLayout.LayoutControlGroup))
                    {
                        TextDevLayout((DevExpress.XtraLayout.LayoutControlGroup)item);
                    }
                    else if (groupType == typeof(DevExpress.XtraLayout.TabbedControlGroup))
                    {
                        // The cast to TabbedControlGroup picks the tab overload below, which walks
                        // its pages.
                        TextDevLayout((DevExpress.XtraLayout.TabbedControlGroup)item);
                    }
                }
                // The group's own caption is translated after all of its items.
                txt = MultiLanguageHelper.Localize(layoutControlGroup.Text);
                if (!string.IsNullOrEmpty(txt) && !layoutControlGroup.Text.Equals(txt))
                    layoutControlGroup.Text = txt;
            }
            catch (Exception error)
            {
                Debug.WriteLine(string.Format("Source: {0} Target: {1} ErrorMessage: {2}", error.Source, error.TargetSite, error.Message));
            }
        }

        /// <summary>
        /// Localize Controls on Layout
        /// </summary>
        /// <param name="layoutControlGroup"></param>
        private static void TextDevLayout(DevExpress.XtraLayout.TabbedControlGroup layoutControlGroup)
        {
            try
            {
                string txt = string.Empty;
                Type groupType;
                // Tab pages are groups, so with the exact type checks they go to the
                // LayoutControlGroup overload, and nested content is covered through that
                // recursion.
                foreach (Object item in layoutControlGroup.TabPages)
                {
                    groupType = item.GetType();
                    if (groupType == typeof(DevExpress.XtraLayout.LayoutControlItem))
                    {
                        txt = MultiLanguageHelper.Localize(((DevExpress.XtraLayout.LayoutControlItem)item).Text);
                        if (!string.IsNullOrEmpty(txt) && !((DevExpress.XtraLayout.LayoutControlItem)item).Text.Equals(txt))
                            ((DevExpress.XtraLayout.LayoutControlItem)item).Text = txt;

                    }
                    else if (groupType == typeof(DevExpress.XtraLayout.LayoutControlGroup))
                    {
                        TextDevLayout((DevExpress.XtraLayout.LayoutControlGroup)item);
                    }
                    else if (groupType == typeof(DevExpress.XtraLayout.TabbedControlGroup))
                    {
                        TextDevLayout((DevExpress.XtraLayout.TabbedControlGroup)item);
                    }
                }
                txt = MultiLanguageHelper.Localize(layoutControlGroup.Text);
                if (!string.IsNullOrEmpty(txt) && !layoutControlGroup.Text.Equals(txt))
                    layoutControlGroup.Text = txt;
            }
            catch (Exception error)
            {
                Debug.WriteLine(string.Format("Source: {0} Target: {1} ErrorMessage: {2}", error.Source, error.TargetSite, error.Message));
            }
        }

        /// <summary>
        /// Translate controls
        /// </summary>
        /// <param name="gridview"></param>
        private static void DevGridView(DevExpress.XtraGrid.Views.Grid.GridView gridview)
        {
            try
            {
                // Each column's resources are looked up by the column's Name.
                _resources = new ComponentResourceManager(typeof(CommonResources.Keywords));
                foreach (DevExpress.XtraGrid.Columns.GridColumn col in gridview.Columns)
                {
                    _resources.ApplyResources(col, col.Name);
                }
            }
            catch (Exception error)
            {
                Debug.WriteLine(string.Format("Source: {0} Target: {1} ErrorMessage: {2}", error.Source, error.TargetSite, error.Message));
            }
        }

        /// <summary>
        /// Translate controls
        /// </summary>
        /// <param name="barmanager"></param>
        private static void DevBar(DevExpress.XtraBars.BarManager barmanager)
        {
            try
            {
                // Bar items get resources by item Name, so their captions come from entries keyed
                // by that name rather than from the caption text.
                _resources = new ComponentResourceManager(typeof(CommonResources.Keywords));
                foreach (DevExpress.XtraBars.BarItem item in barmanager.Items)
                {
                    _resources.ApplyResources(item, item.Name);
                }
            }
            catch (Exception error)
            {
                Debug.WriteLine(string.Format("Source: {0} Target: {1} ErrorMessage: {2}", error.Source, error.TargetSite, error.Message));
            }
        }

        /// <summary>
        /// Translate Controls on Layout
        /// </summary>
        /// <param name="layoutControlGroup"></param>
        private static void DevLayout(DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup)
        {
            try
            {
                _resources = new ComponentResourceManager(typeof(CommonResources.Keywords));
                // Every entry in Items, an item or a nested group alike, gets the resources of its
                // own Name.
                foreach (DevExpress.XtraLayout.BaseLayoutItem item in layoutControlGroup.Items)
                {
                    _resources.ApplyResources(item, item.Name);
                }
            }
            catch (Exception error)
            {
                Debug.WriteLine(string.Format("Source: {0} Target: {1} ErrorMessage: {2}", error.Source, error.TargetSite, error.Message));
            }
        }

        /// <summary>
        /// Localize keyword based on control
        /// </summary>
        /// <param name="obj"></param>
        private static void TextDevEx(Object obj)
        {
            try
            {
                // Text-mode dispatch, mirroring TranslateControl(object) but using caption text
                // for views, bar items and layout groups as well.
                Type ctlType = obj.GetType();
                if (ctlType == typeof(DevExpress.XtraGrid.GridControl) || obj is DevExpress.XtraGrid.GridControl)
                {
                    foreach (var view in (((DevExpress.XtraGrid.GridControl)obj).ViewCollection))
                    {
                        if (view is DevExpress.XtraGrid.Views.Grid.GridView)
                            TextDevGridView(view as DevExpress.XtraGrid.Views.Grid.GridView);
                        else
                            TextDevLayoutView(view as DevExpress.XtraGrid.Views.Layout.LayoutView);
                    }
                }
                else if (ctlType == typeof(DevExpress.XtraGrid.Views.Grid.GridView) || obj is DevExpress.XtraGrid.Views.Grid.GridView)
                    TextDevGridView((DevExpress.XtraGrid.Views.Grid.GridView)obj);
                else if (ctlType == typeof(DevExpress.XtraBars.BarManager))
                    TextDevBarManager((DevExpress.XtraBars.BarManager)obj);
                else if (ctlType == typeof(DevExpress.XtraLayout.LayoutControlGroup))
                    TextDevLayout((DevExpress.XtraLayout.LayoutControlGroup)obj);
                else if (ctlType == typeof(DevExpress.XtraTab.XtraTabPage))
                {
                    // Tab pages pass their own Text; anything that is not a Control ends in the
                    // last branch, where the cast throws and is logged.
                    TextControl((Control)((DevExpress.XtraTab.XtraTabPage)obj), ((DevExpress.XtraTab.XtraTabPage)obj).Text);
                }
                else
                {
                    TextControl((Control)obj, ((Control)obj).Text);
                }


            }
            catch (Exception error)
            {
                Debug.WriteLine(string.Format("Source: {0} Target: {1} ErrorMessage: {2}", error.Source, error.TargetSite, error.Message));
            }
        }

        /// <summary>
        /// Your local resource file only work when run from visual studio  
        /// If the application resource file (Common.Resource for example object on form etc.) was source of translation 
        /// then you will not be able to rerun the application with local resource.
        /// You will need to write then in the test application form.
        /// 
        /// Utitlity function to use to parse out files to get the resource localization files for your application
        /// </summary>
        /// <param name="folderName"></param>
        /// <param name="filterFile"></param>
        /// <param name="matchLine"></param>
        public static void ParseFolder(string folderName, string filterFile, string matchLine)
        {
            try
            {
                // filterFile is a file name pattern such as "*.Designer.cs", matched only in this
                // folder; subfolders are reached by the recursion below.
                string[] files = Directory.GetFiles(folderName, filterFile);
                foreach (var file in files)
                {
                    ParseFile(file, matchLine);
                }

                // Recursion goes depth-first. An error inside a subfolder is caught by that call,
                // so the remaining folders at this level are still scanned.
                string[] folders = Directory.GetDirectories(folderName);
                foreach (var folder in folders)
                {
                    ParseFolder(folder, filterFile, matchLine);
                }
            }
            catch (Exception error)
            {
                Debug.WriteLine(string.Format("Source: {0} Target: {1} ErrorMessage: {2}", error.Source, error.TargetSite, error.Message));
            }
        }
        /// <summary>
        /// Same scan with no line filter, so every line that holds a quoted Text or Caption string
        /// is used.
        /// </summary>
        public static void ParseFolder(string folderName, string filter)
        {
            ParseFolder(folderName, filter, string.Empty);
        }

        /// <summary>
        /// Utitlity function to write out the resource localization files for your application
        /// </summary>
        /// <param name="filename"></param>
        public static void ParseFile(string filename)
        {
            // Parses the file with no line filter.
            ParseFile(filename, string.Empty);
        }

        /// <summary>
        /// Utitlity function to write out the resource localization files for your application
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="matchLine"></param>
        public static void ParseFile(string filename, string matchLine)
        {
            string text;

            try
            {
                // The whole file is read and its reader closed before any lookup starts.
                var lines = ReadFrom(filename, matchLine).Select(line => line).ToList();

                foreach (var line in lines)
                {
                    text = line;
                    // The return value is not used; what matters is that each text with no
                    // resource goes through NotFound, which can add it to the resx files.
                    var localize = Localize(text);
                }
            }
            catch (Exception error)
            {
                Debug.WriteLine(string.Format("Source: {0} Target: {1} ErrorMessage: {2}", error.Source, error.TargetSite, error.Message));

            }
        }

        /// <summary>
        /// Read line of file 
        /// </summary>
        /// <param name="file"></param>
        /// <param name="matchLine"></param>
        /// <returns></returns>
        private static IEnumerable<string> ReadFrom(string file, string matchLine)
        {
            string line, text;
            // The reader is disposed when enumeration finishes or is abandoned.
            using (var reader = File.OpenText(file))
            {
                while ((line = reader.ReadLine()) != null)
                {
                    // Lines with no extractable text are dropped instead of being yielded as empty
                    // strings.
                    text = MatchText(line, matchLine);
                    if (!string.IsNullOrEmpty(text))
                    {
                        yield return text;
                    }
                }
            }
        }

        /// <summary>
        /// Reading line for .Text or .Caption 
        /// </summary>
        /// <param name="line"></param>
        /// <param name="matchLine"></param>
        /// <returns></returns>
        private static string MatchText(string line, string matchLine)
        {
            try
            {
                Regex r;
                Match m;
                // The optional regex acts as a pre-filter: lines it does not match return empty
                // before the text search.
                if (!string.IsNullOrEmpty(matchLine))
                {
                    r = new Regex(matchLine);
                    m = r.Match(line);
                    if (!m.Success)
                        return string.Empty;
                }

                // The pattern's dots match any character, so it accepts a line where "Text" or
                // "Caption" follows at least one character.
                r = new Regex(".Text|.Caption");
                m = r.Match(line);
                if (m.Success)
                {
                    // Takes the text between the first two double quotes. For example,
                    // this.label1.Text = "Part Number"; gives Part Number.
                    int pos = line.IndexOf("\"") + 1;
                    int end = line.IndexOf("\"", pos);
                    // No quote gives pos 0 and end -1, one quote gives end -1, and "" gives end
                    // equal to pos; all three return empty.
                    if (end <= pos)
                        return string.Empty;
                    string text = line.Substring(pos, end - pos);
                    return text;
                }
            }
            catch (Exception error)
            {
                Debug.WriteLine(string.Format("Source: {0} Target: {1} ErrorMessage: {2}", error.Source, error.TargetSite, error.Message));
                return string.Empty;
            }
            // Lines that mention neither Text nor Caption yield nothing.
            return string.Empty;
        }

        #region Nested Type: TranslationMode

        /// <summary>
        /// The translation mode.
        /// </summary>
        public enum TranslationMode
        {
            /// <summary>
            /// Indicates you want to translate Text Only.
            /// </summary>
            TextOnly = 0,

            /// <summary>
            /// Indicates you to Translate using Control Localization Properties.
            /// </summary>
            Control = 1
        }
        #endregion
    }
}
