/*
 * Lists the strings found in the document as ticked items and keeps Word's hit highlighting in
 * step with the ticks: ticked items are highlighted green and unticked ones red. Ticking or
 * unticking an item repaints every item's highlight and then selects that item's first occurrence
 * in the document. OK overwrites each ticked item through ReplaceInWord.ReplaceFoundStringsInDoc
 * and closes the window, and Storno only closes it. Either way the Closed handler clears all
 * highlights. AddItemCHLB must run before anything else, because the other methods walk
 * checkedListBox1.Items using the count it stores in NumberOfitems.
 */
using Microsoft.Office.Interop.Word;
using System;
using System.Collections.Generic;
using System.Windows;
using Xceed.Wpf.Toolkit.Primitives;
using Application = Microsoft.Office.Interop.Word.Application;
using MessageBox = System.Windows.MessageBox;
using Window = System.Windows.Window;

namespace JustAnonym_AddIn
{
    /// <summary>
    /// Interakční logika pro AnonymOfwordForm.xaml
    /// </summary>
    public partial class AnonymOfwordForm : Window
    {
        /// <summary>
        /// True only while AddItemCHLB fills the list, so the selection-changed handler ignores
        /// events raised by that filling and starts no Word searches.
        /// </summary>
        bool ReadItems = false;
        /// <summary>
        /// Number of items loaded by the last AddItemCHLB call. The loops in btnOK_Click and
        /// WordHighlightColor index checkedListBox1.Items from 0 up to, but not including, this
        /// value.
        /// </summary>
        int NumberOfitems = 0;
        /// <summary>
        /// Bound as the check list's ItemsSource, with IsChecked bound through SelectedMemberPath,
        /// so ticks made in the window are written back to these objects.
        /// </summary>
        List<CheckedListItem> ItemsList;

        public AnonymOfwordForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Replaces the whole list with one ticked entry per string. An empty input leaves
        /// NumberOfitems at 0, so OK then replaces nothing. A duplicate string gives two entries.
        /// </summary>
        public void AddItemCHLB(List<string> wordsToReplace)
        {
            ItemsList = new List<CheckedListItem>();
            NumberOfitems = 0;

            // Set before ItemsSource is assigned, and cleared only after it, so any
            // ItemSelectionChanged raised while the bound items are read is ignored by the
            // handler.
            ReadItems = true;
            foreach (string item in wordsToReplace)
            {
                ItemsList.Add(new CheckedListItem() { Id = 0, Name = item, IsChecked = true });
                NumberOfitems++;
            }
            checkedListBox1.ItemsSource = ItemsList;
            ReadItems = false;
        }

        /// <summary>
        /// Overwrites every ticked item in the active document with one find-and-replace-all per
        /// item, in list order, and then closes the window, which clears the highlights. Order
        /// matters here. If "Jan" comes before "Jan Novák", the first pass turns the longer text
        /// into "███ Novák", so the second search no longer matches it.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            int i;
            string strToAnonym;

            Application wordApp = Globals.ThisAddIn.Application;

            for (i = 0; i < NumberOfitems; i++)
            {
                CheckedListItem selectedItem = checkedListBox1.Items[i] as CheckedListItem;
                if (selectedItem.IsChecked)
                {
                    strToAnonym = selectedItem.Name;
                    // Case and whole-word matching are both on. For example, "Novák" is not
                    // replaced inside "Nováková" or in "NOVÁK", which is the same matching used
                    // when the items were highlighted.
                    ReplaceInWord.ReplaceFoundStringsInDoc(wordApp, strToAnonym, true, true);
                }
            }
            this.Close();
        }

        /// <summary>
        /// Repaints all hit highlights from scratch. It clears the old ones, then for each item
        /// sets Word's DefaultHighlightColorIndex, green if ticked and red if not, and calls
        /// HitHighlight for its name with the colour arguments left missing. The option is
        /// application-wide, so it is set again just before each item's call.
        /// </summary>
        private void WordHighlightColor() //set HighlightColorIndex to Green and Red
        {
            int i;
            object missing = System.Type.Missing;

            Application wordApp = Globals.ThisAddIn.Application;
            object objUnit = Microsoft.Office.Interop.Word.WdUnits.wdStory;
            // Returns to the story start and removes the previous pass's highlights, so an item
            // that has just been unticked does not keep its green.
            wordApp.Selection.HomeKey(objUnit, ref missing);
            wordApp.Selection.Find.ClearHitHighlight();
            wordApp.Selection.Find.ClearFormatting();
            for (i = 0; i < NumberOfitems; i++)
            {
                CheckedListItem selectedItem = checkedListBox1.Items[i] as CheckedListItem;
                if (selectedItem.IsChecked)
                {
                    wordApp.Options.DefaultHighlightColorIndex = WdColorIndex.wdGreen;
                    wordApp.Selection.HomeKey(objUnit, ref missing);
                    object findText = selectedItem.Name;
                    object matchCase = true;
                    object matchWholeWord = true;
                    wordApp.Selection.Find.HitHighlight(ref findText, ref missing, ref missing, ref matchCase, ref matchWholeWord,
                        ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                        ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
                }
                else
                {
                    // Same call layout as the ticked branch; only the default colour set here
                    // differs.
                    wordApp.Options.DefaultHighlightColorIndex = WdColorIndex.wdRed;
                    wordApp.Selection.HomeKey(objUnit, ref missing);
                    object findText = selectedItem.Name;
                    object matchCase = true;
                    object matchWholeWord = true;
                    wordApp.Selection.Find.HitHighlight(ref findText, ref missing, ref missing, ref matchCase, ref matchWholeWord,
                        ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                        ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
                }
            }
        }

        /// <summary>
        /// Runs when the user ticks or unticks an item, and is ignored while AddItemCHLB fills the
        /// list. After the repaint, the cursor is at the story start, so a forward Find selects the
        /// changed item's first occurrence and shows the user where it is.
        /// </summary>
        private void checkedListBox1_ItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            if (!ReadItems)
            {
                CheckedListItem selectedItem = e.Item as CheckedListItem;

                Application wordApp = Globals.ThisAddIn.Application;
                WordHighlightColor();
                object findText = selectedItem.Name;
                // MatchCase and MatchWholeWord are left missing in this search, unlike in the
                // highlight and replace calls. Word's current Find settings therefore apply, and
                // the selected hit can be part of a longer word.
                object missing = System.Type.Missing;
                // wdFindContinue lets the search go on past the end of the story if needed.
                object forward = true;
                object wrap = Microsoft.Office.Interop.Word.WdFindWrap.wdFindContinue;
                wordApp.Selection.Find.Execute(ref findText, ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref forward, ref wrap, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
            }
        }

        private void btnStorno_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Runs however the window closes, including after OK has already replaced the text. It
        /// clears every hit highlight and the Find formatting, so no review colours stay in the
        /// document.
        /// </summary>
        private void AnonymOfWordForm_Closed(object sender, EventArgs e)
        { //Clear highlights in document on form closing
            Application wordApp = Globals.ThisAddIn.Application;

            object objUnit = Microsoft.Office.Interop.Word.WdUnits.wdStory;
            object objMissing = System.Type.Missing;
            wordApp.Selection.HomeKey(objUnit, ref objMissing);
            wordApp.Selection.Find.ClearHitHighlight();
            wordApp.Selection.Find.ClearFormatting();
        }

        /// <summary>
        /// Row model for the check list. Name is both the text shown and the string searched for in
        /// Word, and IsChecked mirrors the tick. AddItemCHLB sets Id to 0 for every row.
        /// </summary>
        private class CheckedListItem
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public bool IsChecked { get; set; }
        }
    }
}
