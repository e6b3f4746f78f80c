/*
 * Overwrites every occurrence of one string in the active document with block characters of the
 * same length, after first passing the string to RemoveEmailHyperlinks.
 */
using Microsoft.Office.Interop.Word;
using System;
using System.Text.RegularExpressions;

namespace JustAnonym_AddIn
{
    public static partial class ReplaceInWord
    {
        public static void ReplaceFoundStringsInDoc(in Application app, object foundText, object matchCase,
            object matchWholeWord)
        {
            RemoveEmailHyperlinks(app, (string)foundText);

            // Every character except CR and LF becomes █, so length and line breaks are kept. For
            // example, "Jan Novák" becomes nine blocks, because the space is covered too.
            object replaceWith = Regex.Replace((string)foundText, @"[^\r\n]", "█");
            object matchWildcards = false;
            object matchSoundsLike = false;
            object matchAllWordForms = false;
            object forward = true;
            object wrap = WdFindWrap.wdFindContinue;
            object format = false;
            object matchKashida = false;
            object matchDiacritics = false;
            object matchAlefHamza = false;
            object matchControl = false;
            object replace = WdReplace.wdReplaceAll;

            // Replace-all with wdFindContinue covers the whole story wherever the selection is.
            // Case and whole-word matching come from the caller, and wildcards and format matching
            // are off.
            app.Selection.Find.Execute(ref foundText, ref matchCase, ref matchWholeWord, ref matchWildcards,
                ref matchSoundsLike, ref matchAllWordForms, ref forward, ref wrap, ref format,
                ref replaceWith, ref replace, ref matchKashida, ref matchDiacritics, ref matchAlefHamza,
                ref matchControl);
        }
    }
}
