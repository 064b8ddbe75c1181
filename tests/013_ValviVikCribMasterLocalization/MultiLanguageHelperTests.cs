/*
 * Tests MultiLanguageHelper against two file-based resources, neutral English and French, which
 * the static constructor writes once into a temporary folder for the run. Each test's constructor
 * points the helper's static ResourceManager at that folder, resets the shared wrap length and
 * switches to fr-FR. Dispose clears the manager and restores the thread cultures saved in the
 * fields, so every test starts from the same state whatever the run order. Tests that need
 * satellite folders or a keyword list create them under the application base folder and delete
 * them in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraLayout;
using DevExpress.XtraTab;
using ValviVik.CribMaster.Localization;
using Xunit;

namespace ValviVik.Tests.Localization
{
    /// <summary>MultiLanguageHelper keeps its resource manager and wrap length in static fields, so its tests run in one class.</summary>
    public class MultiLanguageHelperTests : IDisposable
    {
        /// <summary>
        /// One random folder per run, shared by every test in the class; Folder makes a uniquely
        /// named subfolder under it for each test that needs files, so tests never see each other's
        /// files.
        /// </summary>
        private static readonly string Dir = Path.Combine(Path.GetTempPath(), "cm-localization-tests", Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initializers run before the constructor body changes the cultures, so these hold
        /// the cultures from before the test, which Dispose puts back.
        /// </summary>
        private readonly CultureInfo _ui = Thread.CurrentThread.CurrentUICulture, _culture = Thread.CurrentThread.CurrentCulture;

        /// <summary>
        /// Runs once before the first instance. The key and value arrays are parallel by index:
        /// keys[0] "SaveAllChanges" gets "Save all changes" in Keywords.resources and "Enregistrer
        /// toutes les modifications" in Keywords.fr.resources, the culture-suffixed name a
        /// file-based manager looks for under French.
        /// </summary>
        static MultiLanguageHelperTests()
        {
            Directory.CreateDirectory(Dir);
            string[] keys = { "SaveAllChanges", "Name", "Items", "Crib", "Cost" };
            string[] english = { "Save all changes", "Name", "Items", "Crib", "Cost" };
            string[] french = { "Enregistrer toutes les modifications", "Nom", "Articles", "Magasin", "Prix" };
            // Disposing each ResourceWriter is what writes the file to disk.
            foreach (var file in new[] { Tuple.Create("Keywords.resources", english), Tuple.Create("Keywords.fr.resources", french) })
                using (ResourceWriter w = new ResourceWriter(Path.Combine(Dir, file.Item1)))
                    for (int i = 0; i < keys.Length; i++)
                        w.AddResource(keys[i], file.Item2[i]);
        }

        public MultiLanguageHelperTests()
        {
            // Set again for each test because Dispose nulls it and
            // DesignerFilesAreScannedForCaptions replaces it with a recording manager.
            MultiLanguageHelper.ResourceManager = ResourceManager.CreateFileBasedResourceManager("Keywords", Dir, null);
            MultiLanguageHelper.Translate(string.Empty, 0); // the shared wrap length back to none
            // With French as the starting culture, every caption that is translated differs from
            // its source text.
            MultiLanguageHelper.SetUICulture("fr-FR");
        }

        /// <summary>
        /// Undoes the constructor, so later tests and other test classes start with no helper
        /// manager and the cultures from before the test.
        /// </summary>
        public void Dispose()
        {
            MultiLanguageHelper.ResourceManager = null;
            MultiLanguageHelper.SetUICulture(_ui);
            Thread.CurrentThread.CurrentCulture = _culture;
        }

        /// <summary>
        /// Creates a fresh folder under Dir for the given relative paths. A path with an extension
        /// becomes a file whose content is its own path; for a path without one, only its parent
        /// folders are made. For example, "de/CommonResources.resources.dll" creates the folder de
        /// and that file.
        /// </summary>
        private static string Folder(params string[] files)
        {
            string dir = Path.Combine(Dir, Guid.NewGuid().ToString("N"));
            foreach (string f in files)
            {
                // Creates the parent folders of nested paths such as Forms/Sub/Bins.Designer.cs;
                // CreateDirectory does nothing for folders that already exist.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, f)));
                if (Path.HasExtension(f))
                    File.WriteAllText(Path.Combine(dir, f), f);
            }
            return dir;
        }

        [Fact]
        public void AvailableLanguagesAreTheSatelliteFoldersThenUSEnglish()
        {
            // Only de and fr-FR are expected back. The es folder holds a satellite of another
            // name, bin is not a culture name, and zh-Hans is left out even though its file name
            // matches.
            string dir = Folder("CommonResources.dll", "de/CommonResources.resources.dll", "fr-FR/CommonResources.resources.dll",
                "es/Other.resources.dll", "zh-Hans/CommonResources.resources.dll", "bin/CommonResources.resources.dll");

            List<CultureInfo> found = MultiLanguageHelper.GetAvailableLanguages(typeof(CommonResources.Keywords), dir).ToList();
            // The assertion does not rely on folder order, so the first two names are sorted
            // before comparing; en-US is always appended after them.
            Assert.Equal(new[] { "de", "fr-FR" }, found.Take(2).Select(c => c.Name).OrderBy(n => n));
            Assert.Equal(new[] { "en-US" }, found.Skip(2).Select(c => c.Name));

            // SortUSEnglishFirst moves the appended en-US from last place to the front.
            found.Sort(MultiLanguageHelper.SortUSEnglishFirst);
            Assert.Equal("en-US", found[0].Name);
        }

        [Fact]
        public void TwoLetterCodesBecomeFullCultures()
        {
            // A bare language code is widened to a specific culture, and both the UI culture and
            // the formatting culture are set from it.
            MultiLanguageHelper.SetUICulture("de");
            Assert.Equal("de-DE", Thread.CurrentThread.CurrentUICulture.Name);
            Assert.Equal("de-DE", Thread.CurrentThread.CurrentCulture.Name);

            MultiLanguageHelper.SetUICulture("qq"); // no culture of that language
            Assert.Equal("en-US", Thread.CurrentThread.CurrentUICulture.Name);

            MultiLanguageHelper.SetUICulture("no-such-culture"); // refused; the cultures stay
            Assert.Equal("en-US", Thread.CurrentThread.CurrentUICulture.Name);
        }

        [Fact]
        public void KeywordsAreTranslatedAndWrapped()
        {
            // With width 12, the text breaks at spaces into lines of at most 12 where words allow:
            // "Enregistrer" (11), "toutes les" (10), then "modifications" (13) alone, because a
            // word is never split.
            Assert.Equal("Enregistrer\ntoutes les\nmodifications", MultiLanguageHelper.Translate("Save all changes", 12));
            // The trailing colon survives: the lookup uses "Name", and the result comes back as
            // "Nom:".
            Assert.Equal("Nom:", MultiLanguageHelper.Translate("Name:"));
            // Text that matches no key comes back unchanged.
            Assert.Equal("Not a keyword", MultiLanguageHelper.Translate("Not a keyword"));

            // Under en-US the neutral file answers, so the English value comes back.
            MultiLanguageHelper.SetUICulture("en-US");
            Assert.Equal("Save all changes", MultiLanguageHelper.Translate("Save all changes"));
        }

        [Fact]
        public void ReverseLookupFindsTheKeyOfAValue()
        {
            // The lowercase text still finds "SaveAllChanges", so values are matched without
            // regard to case.
            Assert.Equal("SaveAllChanges", MultiLanguageHelper.GetResxNameByValue("enregistrer toutes les modifications"));
            // Unlike "nothing like this" below, this text is not one of the five values, yet it
            // yields a name: the text with underscores for spaces, after "__".
            Assert.Equal("__Please_contact_an_Administrator", MultiLanguageHelper.GetResxNameByValue("Please contact an Administrator"));
            // A value with no key gives an empty string, not null.
            Assert.Equal("", MultiLanguageHelper.GetResxNameByValue("nothing like this"));
        }

        [Fact]
        public void GridLayoutAndBarCaptionsAreTranslated()
        {
            // Only columns whose caption is a key change: "Cost" becomes "Prix", while "Serial"
            // has no resource and stays.
            GridView grid = new GridView(null);
            grid.Columns.AddField("Cost");
            grid.Columns.AddField("Serial");
            MultiLanguageHelper.Translate(grid, MultiLanguageHelper.TranslationMode.TextOnly);
            Assert.Equal(new[] { "Prix", "Serial" }, grid.Columns.Select(c => c.Caption));

            // TextOnly mode walks the whole layout tree: the root group, its items, and the pages
            // and items of nested tab groups.
            LayoutControlGroup root = new LayoutControlGroup { Text = "Items" };
            LayoutControlItem name = root.AddItem(new LayoutControlItem { Text = "Name:" });
            TabbedControlGroup tabs = root.AddItem(new TabbedControlGroup());
            LayoutControlItem cost = tabs.AddTabPage("Crib").AddItem(new LayoutControlItem { Text = "Cost" });
            MultiLanguageHelper.Translate(root, MultiLanguageHelper.TranslationMode.TextOnly);
            Assert.Equal(new[] { "Articles", "Nom:", "Magasin", "Prix" }, new[] { root.Text, name.Text, tabs.TabPages[0].Text, cost.Text });

            BarManager bars = new BarManager();
            bars.Items.Add(new BarButtonItem { Caption = "Save all changes" });
            MultiLanguageHelper.Translate(bars); // bar captions wrap at 8
            // At width 8 even "toutes les" (10) no longer fits, so each word gets its own line.
            Assert.Equal("Enregistrer\ntoutes\nles\nmodifications", bars.Items[0].Caption);
        }

        /// <summary>WinForms under Mono: needs an X display (xvfb-run).</summary>
        [Fact]
        public void FormAndTabPageCaptionsAreTranslated()
        {
            using (Form form = new Form { Text = "Items" })
            {
                XtraTabPage page = new XtraTabPage { Text = "Crib" };
                XtraTabControl tabs = new XtraTabControl();
                tabs.TabPages.Add(page);
                form.Controls.Add(tabs);

                MultiLanguageHelper.Translate(form);
                MultiLanguageHelper.Translate(page);
                Assert.Equal("Articles", form.Text);
                Assert.Equal("Magasin", page.Text);
            }
        }

        /// <summary>Recording runs while localizationkeywords.txt lies in the base folder; a language folder holds the Keywords satellite.</summary>
        [Fact]
        public void AMissingKeywordIsAddedOnceToTheCultureFileBesideItsTranslations()
        {
            // Files go into the real application base folder, not into Dir; the finally block
            // removes the keyword list and the whole nl folder.
            string baseDir = AppDomain.CurrentDomain.BaseDirectory, list = Path.Combine(baseDir, "localizationkeywords.txt"), nl = Path.Combine(baseDir, "nl");
            // The resx path mirrors the Keywords type's full name with backslashes in place of
            // dots, inside nl, with the .nl suffix.
            string keyfile = Path.Combine(nl, typeof(CommonResources.Keywords).FullName.Replace(".", "\\") + ".nl.resx");
            try
            {
                // The list holds only "Other"; the assertion below shows that "Bins" is recorded
                // all the same.
                File.WriteAllText(list, "Other\n");
                Directory.CreateDirectory(Path.GetDirectoryName(keyfile));
                // Gives nl an empty file under the satellite's name.
                File.WriteAllText(Path.Combine(nl, "CommonResources.resources.dll"), "");
                using (ResXResourceWriter w = new ResXResourceWriter(keyfile))
                    w.AddResource("Crib", "Magazijn");

                // Called twice to show the key is written only once: the file ends up with a
                // single "Bins" entry with an empty value, beside the existing Crib translation.
                MultiLanguageHelper.Localize("Bins");
                MultiLanguageHelper.Localize("Bins");
                // The entries are compared as sorted name=value strings, so their order in the
                // file does not matter.
                Assert.Equal(new[] { "Bins=", "Crib=Magazijn" }, System.Xml.Linq.XDocument.Load(keyfile).Root.Elements("data")
                    .Select(d => d.Attribute("name").Value + "=" + d.Element("value").Value).OrderBy(s => s));
            }
            finally
            {
                File.Delete(list);
                Directory.Delete(nl, true);
            }
        }

        /// <summary>Control mode applies the Keywords resources of the culture's satellite by component name; WinForms needs an X display (xvfb-run).</summary>
        [Fact]
        public void ControlModeAppliesTheResourcesOfEveryNamedComponent()
        {
            // Builds a Danish satellite of the Keywords assembly at run time: the same assembly
            // name plus ".resources", culture da, saved under base/da, where satellite probing
            // looks.
            AssemblyName name = typeof(CommonResources.Keywords).Assembly.GetName();
            name.Name += ".resources";
            name.CultureInfo = new CultureInfo("da");
            string da = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "da");
            try
            {
                System.Reflection.Emit.AssemblyBuilder satellite = AppDomain.CurrentDomain.DefineDynamicAssembly(name, System.Reflection.Emit.AssemblyBuilderAccess.Save, Directory.CreateDirectory(da).FullName);
                // Resource names are a component name plus a property, such as lblName.Text.
                IResourceWriter w = satellite.DefineDynamicModule(name.Name, name.Name + ".dll").DefineResource("CommonResources.Keywords.da.resources", "", ResourceAttributes.Public);
                w.AddResource("lblName.Text", "Navn");
                w.AddResource("lblCost.Text", "Pris");
                w.AddResource("grpCrib.Text", "Lager");
                // The satellite must be on disk before the culture switches and Translate reads
                // it.
                satellite.Save(name.Name + ".dll");
                MultiLanguageHelper.SetUICulture("da");

                // The labels sit two panels deep, so control mode has to descend through child
                // controls to reach them.
                using (Panel outer = new Panel())
                {
                    Label label = new Label { Name = "lblName", Text = "Name" }, cost = new Label { Name = "lblCost", Text = "Cost" };
                    Panel panel = new Panel();
                    panel.Controls.AddRange(new Control[] { label, cost });
                    outer.Controls.Add(panel);
                    MultiLanguageHelper.Translate(outer, MultiLanguageHelper.TranslationMode.Control);
                    Assert.Equal(new[] { "Navn", "Pris" }, new[] { label.Text, cost.Text });
                }

                // The layout tree is matched by Name too, including the group grpCrib that sits
                // between the two items.
                LayoutControlGroup root = new LayoutControlGroup();
                LayoutControlItem first = root.AddItem(new LayoutControlItem { Name = "lblName", Text = "Name" });
                LayoutControlGroup crib = root.AddItem(new LayoutControlGroup { Name = "grpCrib", Text = "Crib" });
                LayoutControlItem last = root.AddItem(new LayoutControlItem { Name = "lblCost", Text = "Cost" });
                MultiLanguageHelper.Translate(root, MultiLanguageHelper.TranslationMode.Control);
                Assert.Equal(new[] { "Navn", "Lager", "Pris" }, new[] { first.Text, crib.Text, last.Text });
            }
            finally
            {
                Directory.Delete(da, true);
            }
        }

        /// <summary>
        /// Records every key the helper asks for and returns null, so nothing is translated;
        /// DesignerFilesAreScannedForCaptions uses it to see which texts ParseFolder finds.
        /// </summary>
        private class RecordingResourceManager : ResourceManager
        {
            public readonly List<string> Keys = new List<string>();

            public override string GetString(string name, CultureInfo culture)
            {
                Keys.Add(name);
                return null;
            }
        }

        [Fact]
        public void DesignerFilesAreScannedForCaptions()
        {
            // Main.cs does not match the pattern, and Sub shows that subfolders are searched too.
            string dir = Folder("Forms/Main.Designer.cs", "Forms/Main.cs", "Forms/Sub/Bins.Designer.cs");
            // Only btnSave.Text and colCost.Caption should give keys: this.Name is not a caption
            // property and the empty Text is skipped. A found text loses its spaces, so "Save all"
            // is asked for as "Saveall".
            File.WriteAllText(Path.Combine(dir, "Forms/Main.Designer.cs"),
                "this.btnSave.Text = \"Save all\";\nthis.Name = \"Main\";\nthis.colCost.Caption = \"Cost\";\nthis.lbl.Text = \"\";\n");
            File.WriteAllText(Path.Combine(dir, "Forms/Main.cs"), "label.Text = \"Not scanned\";\n");
            File.WriteAllText(Path.Combine(dir, "Forms/Sub/Bins.Designer.cs"), "this.Text = \"Bins\";\nbar.Caption = \"Skip me\";\n");
            RecordingResourceManager keywords = new RecordingResourceManager();
            MultiLanguageHelper.ResourceManager = keywords;

            MultiLanguageHelper.ParseFolder(dir, "*.Designer.cs");
            // The default search takes both Text and Caption assignments, including bar.Caption in
            // the subfolder's file.
            Assert.Equal(new[] { "Bins", "Cost", "Saveall", "Skipme" }, keywords.Keys.OrderBy(k => k));

            keywords.Keys.Clear();
            // With a pattern that matches only .Text (\b stops at the word's end), the Caption
            // lines drop out.
            MultiLanguageHelper.ParseFolder(dir, "*.Designer.cs", @"\.Text\b");
            Assert.Equal(new[] { "Bins", "Saveall" }, keywords.Keys.OrderBy(k => k));
        }
    }
}
