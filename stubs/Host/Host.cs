/*
 * A host example that does Word's part and no more: it opens a UTF-8 text file as the active document of
 * the Word stand-in, starts the add-in, loads its ribbon, clicks the button whose label is given, keeps a
 * Windows Forms message loop running while a window of the add-in is open, and prints the document's text.
 * Usage: mono Host.exe document.txt Anonymizuj|Konfigurace|Informace
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JustAnonym_AddIn;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Office.Tools.Word;
using Word = Microsoft.Office.Interop.Word;

static class Host
{
    [STAThread]
    static void Main(string[] args)
    {
        var word = new Word.Application { ActiveDocument = new Document(File.ReadAllText(args[0])) };
        var factory = new ApplicationFactory();
        new ThisAddIn(word, factory);

        var ribbons = factory.GetRibbonFactory().Ribbons;
        ribbons.ForEach(ribbon => ribbon.PerformLoad());
        ribbons.SelectMany(r => r.Tabs).SelectMany(t => t.Groups).SelectMany(g => g.Items).OfType<RibbonButton>()
               .Single(button => button.Label == args[1]).PerformClick();

        var timer = new Timer { Interval = 200, Enabled = true };
        timer.Tick += (sender, e) => { if (System.Windows.Forms.Application.OpenForms.Count == 0) System.Windows.Forms.Application.ExitThread(); };
        System.Windows.Forms.Application.Run();
        Console.WriteLine(word.ActiveDocument.Content.Text);
    }
}
