/*
 * Stand-in for Word's interop types (Microsoft.Office.Interop.Word), which no registry serves: only the
 * members that the add-in and stubs/Host call. The active document is plain text; Find works on it for
 * real: it selects the next occurrence, replaces all of them, or records each one as a hit highlight.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Word
{
    public enum WdColorIndex { wdRed = 6, wdGreen = 11 }
    public enum WdUnits { wdStory = 6 }
    public enum WdFindWrap { wdFindStop = 0, wdFindContinue = 1 }
    public enum WdReplace { wdReplaceNone = 0, wdReplaceOne = 1, wdReplaceAll = 2 }

    public class Application
    {
        public Application() { Selection = new Selection(this); }
        public Document ActiveDocument { get; set; }
        public Options Options { get; } = new Options();
        public Selection Selection { get; }
    }

    public class Options
    {
        public WdColorIndex DefaultHighlightColorIndex { get; set; }
    }

    public class Document
    {
        public Document(string text) { Content.Text = text; }
        public Range Content { get; } = new Range();
        public Hyperlinks Hyperlinks { get; } = new Hyperlinks();
        // each hit highlight: where it starts, its text and its colour
        public List<(int Start, string Text, WdColorIndex Color)> HitHighlights { get; } = new List<(int, string, WdColorIndex)>();
    }

    public class Range
    {
        public string Text { get; set; }
    }

    public class Hyperlinks : List<Hyperlink>
    {
        public Hyperlink Add(string address)
        {
            var hyperlink = new Hyperlink(this) { Address = address };
            Add(hyperlink);
            return hyperlink;
        }
    }

    public class Hyperlink
    {
        private readonly Hyperlinks hyperlinks;
        internal Hyperlink(Hyperlinks hyperlinks) { this.hyperlinks = hyperlinks; }
        public string Address { get; set; }
        // removes the link and keeps its text, as Word does
        public void Delete() { hyperlinks.Remove(this); }
    }

    public class Selection
    {
        internal Selection(Application application) { Find = new Find(application, this); }
        // where the selection ends: the next search starts there
        internal int End { get; set; }
        public Find Find { get; }

        /// <summary>
        /// Unit and Extend are ignored in this stub, which always restarts the search at the start
        /// of the text. Word moves to the start of the unit given and can extend the selection.
        /// </summary>
        public void HomeKey(object Unit, ref object Extend) { End = 0; }
    }

    public class Find
    {
        private readonly Application application;
        private readonly Selection selection;
        internal Find(Application application, Selection selection) { this.application = application; this.selection = selection; }

        private static Regex Pattern(object findText, object matchCase, object matchWholeWord)
        {
            // This stub always takes FindText literally and ignores MatchWildcards, unlike Word,
            // which reads wildcard patterns when MatchWildcards is true.
            string pattern = Regex.Escape((string)findText);
            if (true.Equals(matchWholeWord))
                pattern = $@"(?<!\w){pattern}(?!\w)";
            return new Regex(pattern, true.Equals(matchCase) ? RegexOptions.None : RegexOptions.IgnoreCase);
        }

        public bool Execute(ref object FindText, ref object MatchCase, ref object MatchWholeWord, ref object MatchWildcards,
            ref object MatchSoundsLike, ref object MatchAllWordForms, ref object Forward, ref object Wrap, ref object Format,
            ref object ReplaceWith, ref object Replace, ref object MatchKashida, ref object MatchDiacritics,
            ref object MatchAlefHamza, ref object MatchControl)
        {
            Range content = application.ActiveDocument.Content;
            Regex pattern = Pattern(FindText, MatchCase, MatchWholeWord);
            // Only wdReplaceAll replaces here. In this stub wdReplaceOne just selects the next
            // match, where Word replaces it, and Forward is ignored, so the search always runs
            // forward.
            if (WdReplace.wdReplaceAll.Equals(Replace))
            {
                string replaceWith = (string)ReplaceWith;
                bool found = pattern.IsMatch(content.Text);
                content.Text = pattern.Replace(content.Text, m => replaceWith);
                return found;
            }

            Match match = pattern.Match(content.Text, selection.End);
            if (!match.Success && WdFindWrap.wdFindContinue.Equals(Wrap))
                match = pattern.Match(content.Text);
            if (match.Success)
                selection.End = match.Index + match.Length;
            return match.Success;
        }

        public bool HitHighlight(ref object FindText, ref object HighlightColor, ref object TextColor, ref object MatchCase,
            ref object MatchWholeWord, ref object MatchPrefix, ref object MatchSuffix, ref object MatchPhrase,
            ref object MatchWildcards, ref object MatchSoundsLike, ref object MatchAllWordForms, ref object MatchByte,
            ref object MatchFuzzy, ref object MatchKashida, ref object MatchDiacritics, ref object MatchAlefHamza,
            ref object MatchControl, ref object IgnoreSpace, ref object IgnorePunct, ref object HanjaPhoneticHangul)
        {
            Document document = application.ActiveDocument;
            WdColorIndex color = HighlightColor is Missing ? application.Options.DefaultHighlightColorIndex : (WdColorIndex)HighlightColor;
            MatchCollection matches = Pattern(FindText, MatchCase, MatchWholeWord).Matches(document.Content.Text);
            foreach (Match match in matches)
                document.HitHighlights.Add((match.Index, match.Value, color));
            return matches.Count > 0;
        }

        public bool ClearHitHighlight()
        {
            application.ActiveDocument.HitHighlights.Clear();
            return true;
        }

        public void ClearFormatting() { }
    }
}
