using System.Html;
using jQueryApi;

namespace Nsb.Classes
{
    /// <summary>
    /// Full-page layers: the hider that covers the page and the clear glass that catches a click
    /// anywhere outside what sits above it (.AboveGlass).
    /// </summary>
    public static class Cluster
    {
        private const string FullPage = "position:fixed;top:0;left:0;width:100%;height:100%;";

        public static void Hider(bool show, double opacity)
        {
            if (show) jQuery.FromHtml("<div class='HiderZee' style='" + FullPage + "background:#000'/>").CSS(new Dictionary("opacity", opacity)).AppendTo(Document.Body);
        }

        public static void Glass(jQueryEventHandler click)
        {
            jQuery.FromHtml("<div class='GlassZee' style='" + FullPage + "'/>").Click(click).AppendTo(Document.Body);
        }

        public static void GlassOff(bool all)
        {
            jQuery.Select(".GlassZee").Remove();
        }
    }
}
