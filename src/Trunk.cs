using System.Runtime.CompilerServices;
using Nsb;
using Nsb.Classes;
using jQueryApi;
using System.Html;


namespace WelteTix
{
    /// <summary>
    /// Holds the selectors and tree helpers that decide which elements count as Minions.
    /// </summary>
    public class Trunk : Grass
    {
        ///
        /// jQUERY SELECTORS
        /// We do our best to stick with jQuery selectors across events
        /// to minimize impact and maximize cross-platform compatibility.
        /// 


        /// CSS for Minions

        private const string TrunkCss = @"
.HiderZee {z-index: 1000}
.GlassZee {z-index: 1001}
.AboveGlass, .AboveHider {z-index: 2000}
        ";

        /// <summary>
        /// These are the element types that are considered Minions.
        /// </summary>
        public const string MinionTags = "#EFrame h1,#EFrame h2,#EFrame h3,#EFrame h4,#EFrame h5,#EFrame h6,#EFrame p,#EFrame div,#EFrame ol,#EFrame ul,#EFrame img";

        /// <summary>
        /// A class added to all elements that are Minions.
        /// </summary>
        public const string MinionClass = "minion";

        /// <summary>
        /// A class selector used for all Minions.
        /// </summary>
        public const string DotMinionClass = "." + MinionClass;

        /// <summary>
        /// All the Minion classes.
        /// </summary>
        public const string AllMinionClasses = MinionClass + " NotMinion BelriniaCursorPlain m-a m-r m-i m-n";

        /// <summary>
        /// Minions must be at least this wide.
        /// </summary>
        public const int MinionMinWidth = 10;

        /// <summary>
        /// Minions must be at least this tall.
        /// </summary>
        public const int MinionMinHeight = 10;

        public static string BelriniaGamesUrl = FrontUrl + "wp-content/plugins/belrinia-games/";
        public static string BelriniaDollopsUrl = FrontUrl + "wp-content/plugins/belrinia-dollops/";
        public static string WelteTixUrl = FrontUrl + "wp-content/plugins/weltetix/";

        static Trunk()
        {
            // Added once per type name, so building several editors does not duplicate the style
            // block.
            Css.AddStyleOnce(typeof(Trunk).FullName, TrunkCss);
        }

        /// <summary>
        /// Find all the elements that are not currently Minions.
        /// It turns out that p:has(img.minion) were being added as Minions
        /// which severely breaks things.
        /// </summary>
        public jQueryObject NotMinions
        {
            // Plain divs are excluded, and so is a paragraph wrapping an image Minion; dragging
            // that paragraph would move the Minion inside it too.
            get { return jQuery.Select(MinionTags).Not(DotMinionClass).Not("div").Not("p:has(img.minion)"); }
        }

        /// <summary>
        /// Find the Minion that an event is claiming to have touched.
        /// </summary>
        /// <param name="e">The event object.</param>
        /// <returns>Highest nested minion that fired event or closest minion.</returns>
        protected static jQueryObject ClosestMinion(jQueryEvent e)
        {
            // Closest includes the target itself, so a Minion hit directly is returned as is.
            return jQuery.FromElement(e.Target).Closest(MinionTags);
        }

        /// <summary>
        /// Find the mininions that are DIRECT child decendents of this element.
        /// </summary>
        /// <param name="el">
        /// The parent.
        /// </param>
        /// <returns>
        /// The children and any elements which are a parent to a minion.
        /// </returns>
        protected static jQueryObject TopMinions(jQueryObject el)
        {
            // Includes children that only contain a Minion, so nested Minions move with their
            // wrapper.
            return el.Children(DotMinionClass + ",:has(" + DotMinionClass + ")");
        }

        /// <summary>
        /// Find the hightest element that remains inside the content editor.
        /// This is because nested Minions are stilled added to earch other.
        /// </summary>
        /// <param name="el">
        /// The current object.
        /// </param>
        /// <returns>
        /// The highest element in that stills with the content editor.
        /// </returns>
        public jQueryObject EditorLevel(jQueryObject el)
        {
            // Climbs until the parent is this editor's own element; if el is not inside the
            // editor, the walk ends at the document top.
            for (jQueryObject p = el.Parent(); p.Length > 0 && p[0] != this.Element[0]; p = p.Parent())
            {
                el = p;
            }
            return el;
        }

        /// <summary>
        /// Sort the given element member minions to the end.
        /// </summary>
        /// <param name="el">
        /// The element to use.
        /// </param>
        public static void SortToEnd(jQueryObject el)
        {
            // Appending already attached children moves them, keeping their relative order after
            // any non-Minion children.
            TopMinions(el).AppendTo(el);
        }
    }
}
