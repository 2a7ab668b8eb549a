using Nsb;
using Nsb.Classes;
using System.Collections.Generic;
using jQueryApi;
using System.Html;

namespace WelteTix
{
    /// <summary>
    /// Simplifies loading and saving the editor.
    /// </summary>
    public class EditorIo : Trunk
    {
        /// <summary>
        /// The framework that handles redisplay of editor.
        /// At present there is only one framework (WpFramework) and
        /// it is the only one this is tested against.
        /// </summary>
        protected IEditor Framework;

        /// <summary>
        /// Fills the editor's element with the host editor's content.
        /// </summary>
        public Editor Load()
        {
            this.Element.Html(this.Framework.Content);
            return (Editor)this;
        }

        public Editor Save()
        {
            // Works on a copy so the editing classes and drag state stay on the live page.
            var clone = this.Element.Clone(false, true);
            jQuery.Select("*", clone).RemoveClass("ui-draggable ui-draggable-dragging BelriniaCursorMinion BelriniaCursorPlain");
            // Minions are saved absolutely positioned, because the editor clears position on them
            // while editing.
            jQuery.Select(Trunk.DotMinionClass, clone).CSS(new Dictionary("position", "absolute"));
            Framework.Content = clone.GetHtml();
            return (Editor)this;
        }

        /// <summary>
        /// Stretches the page down to the lowest bottom edge of the matching tags; with none, the
        /// height becomes zero.
        /// </summary>
        public static void AdjustPageHeight(string pgId, string tags)
        {
            var pg = jQuery.Select(pgId);
            if (0 == pg.Length) return;
            
            var pTopOffset = pg.GetOffset().Top;
            var max = pTopOffset;

            jQuery.Select(tags, pg).Each(delegate(int i, Element domEl)
            {
                var m = jQuery.FromElement(domEl);
                var offset = m.GetOffset();
                // Uses inner height, so padding and borders below a tag are not counted.
                var mbottom = m.GetHeight() + offset.Top;
                if (mbottom > max) max = mbottom;
            });
            pg.Height(max - pTopOffset);
        }
    }
}
