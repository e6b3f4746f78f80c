/*
 * Runs the add-in the way Word starts it, on the Word and ribbon types from the stubs folder. Each
 * test gets a fresh ThisAddIn on its own Word application, and the HKCU AutoAnonym key is deleted
 * before and after each test, so stored settings or a licence never carry over from one test to
 * the next. Settings are written to the registry as Konfigurace writes them, and the Anonymizuj
 * steps are run by hand. Ribbon buttons are clicked through the ribbon that ThisAddIn placed in
 * Globals, and private Ribbon members are reached by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AnonymCoreLibCZ;
using AnonymCoreLibCZExtended;
using JustAnonym_AddIn;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Office.Tools.Word;
using Microsoft.Win32;
using Xunit;
using AnonymOptions = AnonymCoreLibCZ.AnonymizerCZ.AnonymOptions;
using Word = Microsoft.Office.Interop.Word;

namespace Tests
{
    // the add-in started as Word starts it, on the stand-ins; its settings and licence live in HKCU AutoAnonym
    public class AddInTests : IDisposable
    {
        private readonly Word.Application word = new Word.Application();

        public AddInTests()
        {
            // With false, no exception is thrown when the key is absent, so the first run needs no
            // stored settings.
            Registry.CurrentUser.DeleteSubKeyTree("AutoAnonym", false);
            new ThisAddIn(word, new ApplicationFactory());
        }

        public void Dispose() => Registry.CurrentUser.DeleteSubKeyTree("AutoAnonym", false);

        /// <summary>
        /// Single throws unless exactly one button on the add-in's ribbon carries the label.
        /// </summary>
        private static RibbonButton Button(string label) =>
            Globals.Ribbons.Ribbon.Tabs.SelectMany(t => t.Groups).SelectMany(g => g.Items).OfType<RibbonButton>().Single(b => b.Label == label);

        [Fact]
        public void AnonymizujFindsWhatTheStoredSettingsAskAndOverwritesItWithBlocks()
        {
            // Nováková and NOVÁK stay in the expected text, so only whole words with matching case
            // are replaced. Each replaced string becomes one █ per character: Jan Novák gives
            // nine.
            word.ActiveDocument = new Document("Jan Novák a jeho žena Nováková. Novák napsal na jan.novak@seznam.cz, NOVÁK, Alfa Stavby s.r.o.");
            word.ActiveDocument.Hyperlinks.Add("mailto:jan.novak@seznam.cz");
            // A link to another address, which must survive the run.
            Hyperlink otherLink = word.ActiveDocument.Hyperlinks.Add("mailto:jiny@seznam.cz");
            using (RegistryKey regkey = Registry.CurrentUser.CreateSubKey("AutoAnonym\\mySettings"))
            {
                var options = AnonymOptions.Names | AnonymOptions.SingleNames | AnonymOptions.Emails | AnonymOptions.Companies | AnonymOptions.useBlackList;
                regkey.SetValue("AnonymOptions", (int)options, RegistryValueKind.DWord);
                regkey.SetValue("WhiteList", "");
                // Any empty line left by the trailing line break is dropped, since ApplyBlackList
                // skips empty entries.
                regkey.SetValue("BlackList", "žena\r\n");
            }

            // what btnAnonym_Click and then OK in its review window do with every item ticked
            Word.Application app = Globals.ThisAddIn.Application;
            string text = app.ActiveDocument.Content.Text;
            AnonymOptions anonymOptions = Ribbon.SetAnonymOptions(out List<string> whiteList, out List<string> blackList);
            AnonymizerCZ.FindStringsForAnonymization(text, anonymOptions, whiteList, blackList, out List<string> found, out _);
            AnonymizerCZExtended.FindStringsForAnonymization(text, anonymOptions, whiteList, blackList, out List<string> foundExtended, out _);
            // Union drops a string that both anonymizers found, so it is replaced only once.
            foreach (string item in found.Union(foundExtended))
                ReplaceInWord.ReplaceFoundStringsInDoc(app, item, true, true);

            Assert.Equal("█████████ a jeho ████ Nováková. █████ napsal na ███████████████████, NOVÁK, ██████████████████",
                         app.ActiveDocument.Content.Text);
            // Only the link to the other address remains, as the same Hyperlink object; the found
            // address's mailto link has been deleted.
            Assert.Equal(new[] { otherLink }, app.ActiveDocument.Hyperlinks);
        }

        [Fact]
        public void AnonymizujStopsWhenTheStoredOptionsAreNotANumber()
        {
            using (RegistryKey regkey = Registry.CurrentUser.CreateSubKey("AutoAnonym\\mySettings"))
            {
                // A string stored where SetAnonymOptions expects a DWORD.
                regkey.SetValue("AnonymOptions", "Names");
                regkey.SetValue("WhiteList", "");
                regkey.SetValue("BlackList", "");
            }

            Assert.Throws<InvalidDataException>(() => Ribbon.SetAnonymOptions(out List<string> whiteList, out List<string> blackList));
        }

        [Fact]
        public void KonfiguraceShowsTheDefaultsAndSavesWhatTheRibbonReadsNext()
        {
            // PerformClick returns while the form is still open, so the form is found among
            // OpenForms.
            Button("Konfigurace").PerformClick();
            SetUpAppMain form = System.Windows.Forms.Application.OpenForms.OfType<SetUpAppMain>().Single();

            // With no stored key, the ticked boxes OR together to the extended library's default
            // options.
            Assert.Equal(AnonymizerCZExtended.defaultAutoAnonymOptions,
                         form.chbOptions.Where(c => c.Checked).Aggregate(AnonymOptions.None, (options, c) => options | (AnonymOptions)c.Tag));
            foreach (CheckBox chb in form.chbOptions)
                chb.Checked = (AnonymOptions)chb.Tag == AnonymOptions.Names || (AnonymOptions)chb.Tag == AnonymOptions.useWhiteList;
            form.txtWhiteList.Text = "Praha\r\nBrno";
            form.txtBlackList.Text = "Lhota";
            // Saving writes the key and closes the form. SetAnonymOptions then reads back the two
            // flags and splits each text box into its lines.
            form.btnSave.PerformClick();

            Assert.True(form.IsDisposed);
            Assert.Equal(AnonymOptions.Names | AnonymOptions.useWhiteList, Ribbon.SetAnonymOptions(out List<string> whiteList, out List<string> blackList));
            Assert.Equal(new[] { "Praha", "Brno" }, whiteList);
            Assert.Equal(new[] { "Lhota" }, blackList);
        }

        [Fact]
        public void NahratLicenciRefusesABadSignatureOrAFileThatIsNoLicenceAndStoresNothing()
        {
            string fileName = Path.GetTempFileName();
            // LicenceTests.UnsignedLicence is read as a licence but fails the signature check. The
            // plain text below cannot be read as a licence at all, and that exception is caught.
            File.WriteAllText(fileName, LicenceTests.UnsignedLicence);
            Assert.Equal("Licence je neplatná", SetUpAppMain.LoadLicence(fileName));
            File.WriteAllText(fileName, "není licence");
            Assert.Equal("Soubor neobsahuje licenci", SetUpAppMain.LoadLicence(fileName));

            // Neither refusal created the licence key.
            Assert.Null(Registry.CurrentUser.OpenSubKey("AutoAnonym\\myLicence"));
            File.Delete(fileName);
        }

        [Fact]
        public void InformaceShowsTheAssemblyTitleAndCopyright()
        {
            // Both members are private and reached by reflection: GetAppTitle is static, and
            // GetAssemblyCopyright is an instance property read on the ribbon that ThisAddIn
            // created.
            Assert.Equal("AutoAnonym", typeof(Ribbon).GetMethod("GetAppTitle", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null));
            Assert.Equal("Copyright © 2026", typeof(Ribbon).GetProperty("GetAssemblyCopyright", BindingFlags.NonPublic | BindingFlags.Instance)
                                                          .GetValue(Globals.Ribbons.Ribbon));
        }
    }
}
