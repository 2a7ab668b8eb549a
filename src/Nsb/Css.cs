using System.Collections.Generic;
using jQueryApi;

namespace Nsb.Classes
{
    public static class Css
    {
        private static readonly HashSet<string> Added = new HashSet<string>();

        /// <summary>
        /// Adds a style element to the page head, once per name.
        /// </summary>
        public static void AddStyleOnce(string name, string css)
        {
            if (!Added.Add(name)) return;
            jQuery.FromHtml("<style type='text/css'/>").Html(css).AppendTo(jQuery.Select("head"));
        }
    }
}
