using System.Linq;
using Microsoft.Office.Interop.Word;

namespace JustAnonym_AddIn
{
    public static partial class ReplaceInWord
    {
        // removes the active document's mailto links to foundText, so that the address does not outlive its
        // replacement in a link
        public static void RemoveEmailHyperlinks(Application app, string foundText)
        {
            foreach (Hyperlink hyperlink in app.ActiveDocument.Hyperlinks.Cast<Hyperlink>().ToList())
            {
                if (hyperlink.Address == "mailto:" + foundText)
                    hyperlink.Delete();
            }
        }
    }
}
