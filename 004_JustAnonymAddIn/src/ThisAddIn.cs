/*
 * The add-in's start. Word's VSTO runtime (here stubs/Host) creates ThisAddIn with Word's Application and
 * the VSTO factory; it sets Globals and creates the ribbon, which the host then loads.
 */
using Microsoft.Office.Tools.Word;
using Application = Microsoft.Office.Interop.Word.Application;

namespace JustAnonym_AddIn
{
    public sealed class ThisAddIn
    {
        public ThisAddIn(Application application, ApplicationFactory factory)
        {
            Application = application;
            Globals.ThisAddIn = this;
            Globals.Factory = factory;
            Globals.Ribbons = new ThisRibbonCollection(factory.GetRibbonFactory());
            new Ribbon();
        }

        internal Application Application { get; }
    }

    internal static class Globals
    {
        internal static ThisAddIn ThisAddIn;
        internal static ApplicationFactory Factory;
        internal static ThisRibbonCollection Ribbons;
    }
}
