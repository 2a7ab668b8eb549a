using Nsb.Classes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using jQueryApi;
using Nsb;
using System.Html;

namespace WelteTix
{
    /// <summary>
    /// Handle all the editor modification commands:
    /// z-index and creation.
    /// </summary>
    public class Modify : Cursor
    {
        // ===========================================================
        // Stuff which handles z-index

        /// <summary>
        /// Move a minion to the front.
        /// </summary>
        /// <param name="e">
        /// The event object.
        /// </param>
        [AlternateSignature]
        protected void MoveToFront(jQueryObject el) { MoveToFront((jQueryEvent)el); }

        protected void MoveToFront(jQueryEvent e)
        {
            // Takes the top ancestor inside the editor, so a nested Minion moves with its outer
            // block.
            var el = EditorLevel(CurrentCursor);
            // Later siblings paint on top, so appending brings the block to the front.
            el.Parent().Append(el);
            CursorOff(el);
        }

        /// <summary>
        /// Move a minion to the rear.
        /// </summary>
        /// <param name="e">
        /// The event object.
        /// </param>
        [AlternateSignature]
        protected void MoveToBack(jQueryObject el) { MoveToBack((jQueryEvent)el); }

        protected void MoveToBack(jQueryEvent e)
        {
            var el = EditorLevel(CurrentCursor);
            var firstEl = TopMinions(this.Element).First();
            // Inserting before itself is skipped because the block is already first.
            if (el[0] != firstEl[0]) el.InsertBefore(firstEl);
            CursorOff(el);
        }

        // ===========================================================
        // Stuff which adds and deletes minions

        /// <summary>
        /// Delete a minion.
        /// </summary>
        /// <param name="e">
        /// The event object.
        /// </param>
        [AlternateSignature]
        protected void DeleteMinion(jQueryObject el) { DeleteMinion((jQueryEvent)el); }

        protected void DeleteMinion(jQueryEvent e)
        {
            var el = CurrentCursor;
            // The cursor comes off before removal, while the element is still in the page.
            CursorOff(el);
            el.Remove();
        }

        /// <summary>
        /// Convert a Minion to a non-Minion.
        /// </summary>
        /// <param name="e">
        /// The event object.
        /// </param>
        [AlternateSignature]
        public void FlattenToPage(jQueryObject el) { FlattenToPage((jQueryEvent)el); }

        public void FlattenToPage(jQueryEvent e)
        {
            var el = CurrentCursor;
            // The drag handler is destroyed first, because the plain element is dragged with
            // different handlers.
            el.Plugin<Jewl>().Draggable(new Dictionary("option", "destroy"));
            var el1 = jQuery.FromHtml("<p class='NotMinion'/>");
            el1.Html(el.GetHtml());
            el.ReplaceWith(el1);
            MakeDraggablePlain(el1);
            CursorOnPlain(el1);
            // Clears inline layout so the paragraph flows with the page text again.
            el1.CSS(new Dictionary("position", "", "display", "", "top", "", "left", "", "width", "", "height", ""));
        }

        public static jQueryObject ConvertToMinion(jQueryObject el)
        {
            // The position is read before replacement, while the element is still attached.
            var pos = WpUtil.GetPosition(el);
            el.RemoveClass("NotMinion BelriniaCursorPlain");
            var el1 = jQuery.FromHtml("<div/>");
            el1.AddClass("minion m-a").Html(el.GetHtml());
            el1.CSS(new Dictionary( "position", "", "display", "", "top", pos.Top, "left", pos.Left));
            el.ReplaceWith(el1);
            return el1;
        }
    }
}
