using jQueryApi;
using Nsb.Classes;
using Nsb;
using System.Html;
using System.Runtime.CompilerServices;
using Script = System.Script;

namespace WelteTix
{
    /// <summary>
    /// Handles creation and display of the editor properties (alt-click) form.
    /// </summary>
    public class Properties : Modify
    {
        protected static void ShowProperties(jQueryEvent e)
        {
            // Every properties entry point ends here for now.
            Script.Alert("feature not yet implimented");
        }
    }
}
