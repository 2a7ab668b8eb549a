using jQueryApi;
using Nsb;
using Nsb.Classes;
using System;
using System.Collections.Generic;
using System.Html;
using System.Runtime.CompilerServices;

namespace WelteTix
{
    /// <summary>
    /// Root of the editor's class chain; every editor layer derives from this and shares its static
    /// URL and site state.
    /// </summary>
    public class Grass : Actor
    {
        /// <summary>
        /// The base for all the BELRINIA urls.
        /// </summary>
        public static string FrontUrl = "/" + Window.Location.Pathname.Split("/")[1] + "/";

        /// <summary>
        /// The base for some of the display urls.
        /// </summary>
        public static string SiteUrl = Window.Location.Protocol + "//" + Window.Location.HostnameAndPort + FrontUrl;

        /// <summary>
        /// Is this a test deployment.
        /// </summary>
        private static bool _isTest;

        /// <summary>
        /// New stuff
        /// </summary>
        public static bool NewStuff = (bool)Storage.GetLocal("NewStuff");

        /// <summary>
        /// The site has been closed.
        /// </summary>
        public static bool SiteClosed;

        /// <summary>
        ///   Is this a test deployment.
        /// </summary>
        public static bool IsTest
        {
            get { return _isTest; }
            set { _isTest = value; }
        }

        /// <summary>
        ///   Is the given object a jQuery object.
        /// </summary>
        public static bool IsjQueryObject(object o)
        {
            return (bool)Script.Literal("{0} instanceof jQuery", o);
        }

        /// <summary>
        ///   A small warning message to sign when the site is closed.
        /// </summary>
        public static void ClosedSign()
        {
            // A local "NotClosed" flag suppresses the sign, leaving the site usable while closed.
            if ((bool)Storage.GetLocal("NotClosed")) return;

            SiteClosed = true;
            var sign = jQuery.FromHtml("<div style='position:absolute;color:yellow;text-align:center;font-size:24pt;z-index:99999'/>")
                .Html("Closed for maintenance,<br>try again soon.");

            // The hider goes up first so the sign, at z-index 99999, sits above the 0.9 cover.
            Cluster.Hider(true, 0.9);
            sign.AppendTo(Document.Body).FadeIn().Plugin<Jewl>().Position(new Dictionary("my", "center", "at", "center", "of", Window.Self, "offset", "0 -200"));
        }
    }
}
