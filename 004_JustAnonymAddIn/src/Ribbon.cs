#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Office.Core;
using Microsoft.Office.Tools.Ribbon;
using Application = Microsoft.Office.Interop.Word.Application;
using MessageBox = System.Windows.Forms.MessageBox;

#endregion

namespace JustAnonym_AddIn
{
    public partial class Ribbon : RibbonBase
    {
        public Ribbon() : base(Globals.Factory.GetRibbonFactory())
        {
            InitializeComponent();
        }

        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) { components.Dispose(); }

            base.Dispose(disposing);
        }

        private void Ribbon_Load(object sender, RibbonUIEventArgs e) { }

        /// <summary>
        /// Builds analyzer settings from HKCU AutoAnonym\mySettings. With no key, it returns the
        /// extended library's defaults and two empty lists. Otherwise, a value that is missing or of
        /// another type throws an InvalidDataException that asks for the settings to be saved again.
        /// </summary>
        internal static AnonymCoreLibCZ.AnonymizerCZ.AnonymOptions SetAnonymOptions(
            out List<string> whiteList, out List<string> blackList)
        {
            whiteList = new List<string>();
            blackList = new List<string>();
            AnonymCoreLibCZ.AnonymizerCZ.AnonymOptions anonymOptions =
                new AnonymCoreLibCZ.AnonymizerCZ.AnonymOptions();
            Microsoft.Win32.RegistryKey regkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(
                "AutoAnonym\\mySettings", true);

            if (regkey == null) { return AnonymCoreLibCZExtended.AnonymizerCZExtended.defaultAutoAnonymOptions; }

            {
                try
                {
                    // The options are stored as a registry value named after the type and cast
                    // directly, so the stored object must be of exactly that type, or the catch is
                    // reached.
                    anonymOptions =
                        (AnonymCoreLibCZ.AnonymizerCZ.AnonymOptions) regkey.GetValue(
                            nameof(AnonymCoreLibCZ.AnonymizerCZ.AnonymOptions));
                    // Entries are split on any run of CR and LF characters, so blank lines make no
                    // entries. For example, "Praha\r\nBrno\r\n" gives Praha, Brno and one trailing
                    // empty string, and Remove drops only that first empty string.
                    whiteList = new List<string>(Regex.Split(regkey.GetValue("WhiteList").ToString(),
                        @"[\r\n]+", RegexOptions.Compiled));
                    whiteList.Remove("");
                    blackList = new List<string>(Regex.Split(regkey.GetValue("BlackList").ToString(),
                        @"[\r\n]+", RegexOptions.Compiled));
                    blackList.Remove("");
                }
                catch (Exception ex)
                {
                    throw new System.IO.InvalidDataException(
                        "Uložené nastavení nelze načíst, uložte je znovu v menu Konfigurace.", ex);
                }
                finally { regkey.Close(); }

                return anonymOptions;
            }
        }

        /// <summary>
        /// Checks, in order, that the licence key exists, that the signature verifies and that the
        /// date has not passed. Any failed check shows a message and returns before the document is
        /// touched.
        /// </summary>
        private void btnAnonym_Click(object sender, RibbonControlEventArgs e) //on btnAnonym click event
        {
            Microsoft.Win32.RegistryKey regkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("AutoAnonym\\myLicence", true);
            if (regkey == null)
            {
                System.Windows.MessageBox.Show("Dosud nebyla nahrána žádná licence, nahrajte ji ze souboru v menu Konfigurace", "Varování", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else //if licence exists in registry then
            {
                LicenceVerifierBuildIn licenceVerifier = new LicenceVerifierBuildIn();
                AnonymLicenceInfo.LicenceInfo licenceInfo = licenceVerifier.GetLicenceFromString((string)regkey.GetValue("licenceInfo"));

                // The date is checked only after the signature passes, so a licence with a bad
                // signature is reported as invalid, not as expired.
                if (licenceVerifier.VerifyLicence(licenceInfo))
                {
                    if (!licenceVerifier.IsLicenceDateValid(licenceInfo))
                    {
                        System.Windows.MessageBox.Show("Používaná licence má prošlé datum platnosti " + "(" + licenceInfo.Date + ")", "Chyba", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                }
                else
                {
                    System.Windows.MessageBox.Show("Používaná licence je neplatná", "Chyba", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                Application wordApp = Globals.ThisAddIn.Application;
                // Set before the analysis so the hit highlights added in the continuation come out
                // green, matching the ticked state that AddItemCHLB gives every item.
                wordApp.Options.DefaultHighlightColorIndex = Microsoft.Office.Interop.Word.WdColorIndex.wdGreen; //set highlight color to Green
                // The text is copied here on the UI thread, so the background task works only on
                // this string and never calls Word.
                String inputText = wordApp.ActiveDocument.Content.Text;
                object missing = Type.Missing;

                object objHomeUnit = Microsoft.Office.Interop.Word.WdUnits.wdStory;
                object objHomeExtend = Type.Missing;
                wordApp.Selection.HomeKey(objHomeUnit, ref objHomeExtend);

                // Shown before the analysis starts so the busy indicator is visible while it runs.
                AnonymOfwordForm form = new AnonymOfwordForm();
                form.Show();
                List<string> wordsToReplace1 = null;
                List<string> wordsToReplace2 = null;

                // Gives this thread a Windows Forms context, so FromCurrentSynchronizationContext
                // below can capture it and the continuation runs back here, where Word and the
                // window may be used.
                SynchronizationContext.SetSynchronizationContext(
                    new System.Windows.Forms.WindowsFormsSynchronizationContext()); //Windows.Forms.dll have to be reference

                form.ProgressIndicator.Background = form.Background;
                form.ProgressIndicator.BusyContent = "Probíhá detailní analýza textu, prosím čekejte ...";
                form.ProgressIndicator.IsBusy = true;

                // Runs both analyzers one after another on the same text, options and lists.
                // wordsToReplace1 and wordsToReplace2 are captured locals filled through out, and
                // they are read only in the continuation, after the task has ended.
                Task.Factory
                    .StartNew(() =>
                    {
                        AnonymCoreLibCZ.AnonymizerCZ.AnonymOptions anonymOptions =
                            SetAnonymOptions(out List<string> whiteList, out List<string> blackList);

                        List<string> grayList = null;

                        AnonymCoreLibCZ.AnonymizerCZ.FindStringsForAnonymization(
                            inputText, anonymOptions, whiteList, blackList, out wordsToReplace1, out grayList);
                        AnonymCoreLibCZExtended.AnonymizerCZExtended.FindStringsForAnonymization(
                            inputText, anonymOptions, whiteList, blackList, out wordsToReplace2, out grayList);
                    })
                    .ContinueWith(task =>
                    {
                        form.ProgressIndicator.IsBusy = false;

                        if (task.IsFaulted)
                        {
                            System.Windows.MessageBox.Show(task.Exception.InnerException.Message, "Chyba", MessageBoxButton.OK, MessageBoxImage.Error);
                            form.Close();
                            return;
                        }

                        // Union keeps first-seen order and drops exact duplicates. For example,
                        // [Jan, Brno] and [Brno, Praha] give [Jan, Brno, Praha], so the check list
                        // gets no repeated entries.
                        List<string> wordsToReplace =
                            wordsToReplace1.Union(wordsToReplace2).ToList(); //remove duplicities

                        if (wordsToReplace.Any())
                        {
                            form.AddItemCHLB(wordsToReplace);
                            foreach (string item in wordsToReplace)
                            {
                                // Each string is highlighted across the document with MatchCase
                                // and MatchWholeWord set to true, the same flags
                                // WordHighlightColor and the replacement use, so what is coloured
                                // here is what OK will overwrite.
                                object findText = item;
                                object matchCase = true;
                                object matchWholeWord = true;
                                wordApp.Selection.Find.HitHighlight(ref findText, ref missing, ref missing, ref matchCase,
                                    ref matchWholeWord, ref missing, ref missing, ref missing, ref missing, ref missing,
                                    ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                                    ref missing, ref missing, ref missing);
                            }
                        }

                        else
                        {
                            System.Windows.MessageBox.Show("V textu nebyly nalezeny žádné řetězce pro anonymizaci.", "Oznámení:", MessageBoxButton.OK, MessageBoxImage.Information);
                            // Closing runs the form's Closed handler, which clears highlights and
                            // Find formatting even though nothing was highlighted on this path.
                            form.Close();
                        }
                    }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext()); //Start async task
            }
        }

        private void btnOaplikaci_Click(object sender, RibbonControlEventArgs e)
        {
            var programVersion = Assembly.GetExecutingAssembly().GetName().Version;
            MessageBox.Show(GetAppTitle() + Environment.NewLine + Environment.NewLine + "Verze: " + programVersion +
                            Environment.NewLine + Environment.NewLine + GetAssemblyCopyright, "O aplikaci",
                System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
        }

        private string GetAssemblyCopyright
        {
            get
            {
                var attributes = Assembly.GetExecutingAssembly()
                    .GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                return attributes.Length == 0 ? "" : ((AssemblyCopyrightAttribute) attributes[0]).Copyright;
            }
        }

        private void Ribbon_Close(object sender, EventArgs e) { }

        private void btnSetUpApp_Click(object sender, RibbonControlEventArgs e)
        {
            SetUpAppMain form = new SetUpAppMain();
            form.Show();
        }

        /// <summary>
        /// Returns null when the assembly has no title attribute; the string concatenation in
        /// btnOaplikaci_Click then treats it as empty.
        /// </summary>
        private static string GetAppTitle()
        {
            var assemblyTitle = (AssemblyTitleAttribute) Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(),
                typeof(AssemblyTitleAttribute), false);
            return assemblyTitle?.Title;
        }
    }
}
