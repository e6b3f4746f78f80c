/*
 * Konfigurace: the anonymization options, white list and black list, stored in HKCU AutoAnonym\mySettings
 * where Ribbon.SetAnonymOptions reads them, and a licence loaded from a file, stored in HKCU
 * AutoAnonym\myLicence where btnAnonym_Click reads it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using AnonymOptions = AnonymCoreLibCZ.AnonymizerCZ.AnonymOptions;

namespace JustAnonym_AddIn
{
    /// <summary>
    /// Builds every control in code. The constructor shows the settings read through
    /// Ribbon.SetAnonymOptions; Uložit writes them back under the value names that method reads,
    /// and Storno closes without writing anything.
    /// </summary>
    public class SetUpAppMain : Form
    {
        /// <summary>
        /// Holds one box for each distinct nonzero AnonymOptions value, with its Tag holding that
        /// value. btnSave_Click ORs the ticked Tags back together, and the tests tick these boxes
        /// directly.
        /// </summary>
        internal readonly List<CheckBox> chbOptions = new List<CheckBox>();
        /// <summary>
        /// Takes one regular expression per line; the whole Text, line breaks included, is saved as
        /// a single registry string.
        /// </summary>
        internal readonly TextBox txtWhiteList = new TextBox { Multiline = true, ScrollBars = ScrollBars.Both, Location = new Point(450, 30), Size = new Size(260, 130) };
        /// <summary>
        /// Takes one string per line and is saved the same way as the white list.
        /// </summary>
        internal readonly TextBox txtBlackList = new TextBox { Multiline = true, ScrollBars = ScrollBars.Both, Location = new Point(450, 190), Size = new Size(260, 130) };
        internal readonly Button btnSave = new Button { Text = "Uložit", Location = new Point(500, 340), Size = new Size(100, 28) };

        public SetUpAppMain()
        {
            Text = "Konfigurace";
            ClientSize = new Size(720, 380);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;

            // without the key, these are the defaults that the Ribbon then uses
            AnonymOptions anonymOptions;
            List<string> whiteList, blackList;
            try
            {
                // Throws InvalidDataException when the stored values cannot be read, for example
                // when AnonymOptions is stored as the string "Names", as a test shows.
                anonymOptions = Ribbon.SetAnonymOptions(out whiteList, out blackList);
            }
            catch (InvalidDataException ex)
            {
                // the defaults are shown, so that the settings can be saved again
                MessageBox.Show(ex.Message, "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
                anonymOptions = AnonymCoreLibCZExtended.AnonymizerCZExtended.defaultAutoAnonymOptions;
                whiteList = new List<string>();
                blackList = new List<string>();
            }

            // a check box a flag, under the name declared first for its value
            var panelOptions = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, Location = new Point(10, 10), Size = new Size(430, 320) };
            foreach (FieldInfo field in typeof(AnonymOptions).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var option = (AnonymOptions)field.GetValue(null);
                // None is zero, so its box could never be ticked and would add nothing when saved.
                if (option == AnonymOptions.None || chbOptions.Any(c => (AnonymOptions)c.Tag == option))
                    continue;
                // A box starts ticked when any bit of its value is set in the stored options, so
                // with Names | useWhiteList stored, only those two boxes start ticked.
                chbOptions.Add(new CheckBox { Text = field.Name, Tag = option, Checked = (anonymOptions & option) != 0, AutoSize = true });
            }
            panelOptions.Controls.AddRange(chbOptions.ToArray());

            txtWhiteList.Lines = whiteList.ToArray();
            txtBlackList.Lines = blackList.ToArray();
            var btnStorno = new Button { Text = "Storno", Location = new Point(610, 340), Size = new Size(100, 28) };
            var btnLicence = new Button { Text = "Nahrát licenci...", Location = new Point(10, 340), Size = new Size(130, 28) };
            btnSave.Click += btnSave_Click;
            btnStorno.Click += (sender, e) => Close();
            btnLicence.Click += btnLicence_Click;

            Controls.AddRange(new Control[]
            {
                panelOptions,
                new Label { Text = "Bílý seznam (regulární výrazy, jeden na řádek):", Location = new Point(450, 10), AutoSize = true },
                txtWhiteList,
                new Label { Text = "Černý seznam (jeden řetězec na řádek):", Location = new Point(450, 170), AutoSize = true },
                txtBlackList, btnLicence, btnSave, btnStorno
            });
        }

        /// <summary>
        /// Starts from None and ORs in each ticked box's Tag: Names and useWhiteList ticked store
        /// Names | useWhiteList, and no box ticked stores 0.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            AnonymOptions anonymOptions = AnonymOptions.None;
            foreach (CheckBox chb in chbOptions.Where(c => c.Checked))
                anonymOptions |= (AnonymOptions)chb.Tag;

            using (RegistryKey regkey = Registry.CurrentUser.CreateSubKey("AutoAnonym\\mySettings"))
            {
                // Written as a DWORD, because the same value stored as a string makes
                // SetAnonymOptions throw InvalidDataException on the next read.
                regkey.SetValue(nameof(AnonymOptions), (int)anonymOptions, RegistryValueKind.DWord);
                regkey.SetValue("WhiteList", txtWhiteList.Text);
                regkey.SetValue("BlackList", txtBlackList.Text);
            }
            // Closing disposes the form, as the Konfigurace test checks.
            Close();
        }

        private void btnLicence_Click(object sender, EventArgs e)
        {
            using (var dialog = new System.Windows.Forms.OpenFileDialog { Title = "Nahrát licenci" })
            {
                // Any other result, such as Cancel, loads nothing and shows no message.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    MessageBox.Show(this, LoadLicence(dialog.FileName), "Licence");
            }
        }

        /// <summary>
        /// Stores the file's text as the licence only when its signature verifies and its date has not passed,
        /// and says what was done.
        /// </summary>
        internal static string LoadLicence(string fileName)
        {
            // Reading, the signature check and the date check run in that order, and the first
            // failure returns its message before anything is stored.
            var licenceVerifier = new LicenceVerifierBuildIn();
            try
            {
                AnonymLicenceInfo.LicenceInfo licenceInfo = licenceVerifier.ReadLicenceFromFile(fileName);
                if (!licenceVerifier.VerifyLicence(licenceInfo))
                    return "Licence je neplatná";
                if (!licenceVerifier.IsLicenceDateValid(licenceInfo))
                    return "Licence má prošlé datum platnosti (" + licenceInfo.Date + ")";
            }
            catch (Exception)
            {
                // The catch spans the whole try, so an exception from the signature or date check
                // is also reported as a file holding no licence.
                return "Soubor neobsahuje licenci";
            }

            // Reached only when both checks pass. The file is read again and its whole text is
            // stored, not the parsed licenceInfo.
            using (RegistryKey regkey = Registry.CurrentUser.CreateSubKey("AutoAnonym\\myLicence"))
                regkey.SetValue("licenceInfo", File.ReadAllText(fileName));
            return "Licence byla nahrána";
        }
    }
}
