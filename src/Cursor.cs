using System;
using System.Collections.Generic;
using System.Html;
using System.Runtime.CompilerServices;
using jQueryApi;
using Nsb;
using Nsb.Classes;
using Uri = Nsb.Classes.Uri;

namespace WelteTix
{
    /// <summary>
    /// Handle the mouse cursor and size cursor displays.
    /// </summary>
    public class Cursor : EditorIo
    {
        private const string ClassCss = @"
#EFrame div.BelriniaCursorA {
    position: absolute;
    border: 1px solid rgba(220,220,220,.5);
    background-color: rgba(240,240,240,.5);
	-webkit-border-radius: 7px;
	-moz-border-radius: 7px;
	border-radius: 7px;
    z-index: 20;
}
#EFrame div.BelriniaCursorB {
    position: absolute;
    top: 14px;
    left: 14px;
    right: 14px;
    bottom: 14px;
    border: 1px dotted rgba(0,0,0,.75);
    background-color: rgba(200,200,200,.5);
}
#EFrame div.BelriniaCursorA.BelriniaPlain>div.BelriniaCursorB {
    top: 6px;
    left: 6px;
    right: 6px;
    bottom: 6px;
}
#EFrame div.BelriniaCursorA.BelriniaDragging {
    border-color: transparent;
    background-color: transparent;
}
#EFrame div.BelriniaCursorA.BelriniaDragging>.BelriniaCursorB {
    background-color: transparent;
}
#EFrame div.BelriniaCursorA.BelriniaDragging>.BelriniaBtn {
    display: none;
}
#EFrame div.BelriniaCursorA.BelriniaPlain {
    background-color: rgba(255,255,200,.5);
}
#EFrame img.BelriniaBtn {
    opacity: .7;
}
#EFrame img.BelriniaRotateBtn {
    display: block;
    position: relative;
    width: 12px;
    height: 16px;
    top: 0;
    margin: 0 auto;
    cursor: default;
    z-index: 29;
}
#EFrame div.BelriniaCursorA.BelriniaPlain>img.BelriniaRotateBtn {
    display: none;
}
#EFrame img.BelriniaSizeBtn {
    position: absolute;
    width: 13px;
    height: 13px;
    right: 3px;
    bottom: 3px;
    cursor: se-resize;
    z-index: 29;
}
#EFrame div.BelriniaCursorA.BelriniaPlain>img.BelriniaSizeBtn {
    display: none;
}
#EFrame img.BelriniaPropBtn {
    position: absolute;
    width: 16px;
    height: 16px;
    top: 1px;
    right: 1px;
    cursor: default;
    z-index: 29;
}
#EFrame div.BelriniaCursorA.BelriniaPlain>img.BelriniaPropBtn {
    display: none;
}

#EFrame .BelriniaCursorPlain {
    position: relative;
    cursor: default;
    z-index: 25;
}
#EFrame .BelriniaCursorMinion {
    cursor: default;
    z-index: 26;
}
#EFrame .BelriniaSizes {
    position: absolute;
    display: block;
    bottom: 0;
    padding: 0;
    width: 100%;
    font-family: helvetica,arial;
    font-size: 8pt;
    text-align: center;
    background: transparent;
}
#EFrame img.BelriniaBtn.BelriniaBright {
    opacity: 1;
}
        ";

        /// <summary>
        /// The default size offset:
        /// Adjusts the cursor display size to give space around the object.
        /// </summary>
        private int _dh = 16;
        /// <summary>
        /// Both gaps are reset on every hover: 16 for Minions, 8 for plain elements.
        /// </summary>
        private int _dw = 16;

        private jQueryObject _cursorA;
        private jQueryObject _cursorB;
        private jQueryObject _cursorP;
        private jQueryObject _cursorR;
        private jQueryObject _cursorS;
        private jQueryObject _cursorX;
        private bool _dead;
        private jQueryObject _now;
        private bool _plain;

        /// <summary>
        /// The jQueryObject element that is currently being shown with the cursor.
        /// Don't try to set this, property is for internal class use only.
        /// </summary>
        protected jQueryObject CurrentCursor
        {
            // Returns an empty jQuery set rather than null, so callers can chain on it when
            // nothing is hovered.
            get { return this._now ?? (jQueryObject)Script.Literal("jQuery()"); }
        }

        /// <summary>
        /// Add the cursor to the editor.
        /// </summary>
        protected void AddCursor()
        {
            Css.AddStyleOnce(typeof(Cursor).FullName, ClassCss);

            this._cursorA = jQuery.FromHtml("<div class='BelriniaCursorA'/>");
            this._cursorB = jQuery.FromHtml("<div class='BelriniaCursorB'/>").AppendTo(this._cursorA);
            this._cursorR = jQuery.FromHtml("<img class='BelriniaBtn BelriniaRotateBtn'/>").AppendTo(this._cursorA)
                .Attribute("title", "rotate").Attribute("src", Uri.Join(WelteTixUrl, "images/rotate2.png"))
                .MouseEnter(delegate(jQueryEvent e) { _cursorR.AddClass("BelriniaBright"); })
                .MouseLeave(delegate(jQueryEvent e) { _cursorR.RemoveClass("BelriniaBright"); });
            this._cursorS = jQuery.FromHtml("<img class='BelriniaBtn BelriniaSizeBtn'/>").AppendTo(this._cursorA).Attribute(
                    "src", Uri.Join(WelteTixUrl, "images/sizer2.png"))
                .MouseEnter(delegate(jQueryEvent e) { _cursorS.AddClass("BelriniaBright"); })
                .MouseLeave(delegate(jQueryEvent e) { _cursorS.RemoveClass("BelriniaBright"); });
            this._cursorP = jQuery.FromHtml("<img class='BelriniaBtn BelriniaPropBtn'/>").AppendTo(this._cursorA)
                .Attribute("title", "properties").Attribute("src", Uri.Join(WelteTixUrl, "images/gear16.gif"))
                .MouseEnter(delegate(jQueryEvent e) { _cursorP.AddClass("BelriniaBright"); })
                .MouseLeave(delegate(jQueryEvent e) { _cursorP.RemoveClass("BelriniaBright"); });
            this._cursorX = jQuery.FromHtml("<label class='BelriniaSizes'/>").AppendTo(this._cursorA).Attribute("title", "demensions");

            // Live handlers also catch Minions created later, such as those made by converting
            // plain elements.
            jQuery.Select(DotMinionClass).Live("mouseenter.BelriniaEditor", CursorOnMinion).Live("mouseleave.BelriniaEditor", this.CursorOffEv);
            jQuery.Select("#EFrame .NotMinion").Live("mouseenter.BelriniaEditor", CursorOnPlain).Live("mouseleave.BelriniaEditor", this.CursorOffEv);
            // Leaving the outline itself must also count, since the outline is inserted in front
            // of the element it marks.
            jQuery.Select("#EFrame .BelriniaCursorA, #EFrame .BelriniaCursorB").Live("mouseleave.BelriniaEditor", this.CursorOffEv);

            SizingInit();
        }

        /// <summary>
        /// Show the cursor on the given Minion element.
        /// </summary>
        /// <param name="el">
        /// The element.
        /// </param>
        [AlternateSignature]
        protected void CursorOnMinion(jQueryObject el) { CursorOnMinion((jQueryEvent)el); }

        /// <summary>
        /// Handle mouse when it enters a Minion.
        /// </summary>
        /// <param name="e">
        /// The event object.
        /// </param>
        /// <remarks>
        /// Primary target of the mouse.
        /// </remarks>
        protected void CursorOnMinion(jQueryEvent e)
        {
            if (this._dead) return;
            this._plain = false;
            this._cursorA.RemoveClass("BelriniaPlain");
            // The wider 16px gap leaves room for the rotate, size and properties buttons, which
            // the plain style hides.
            this._dw = _dh = 16;
            this.CursorOn(e);
        }

        /// <summary>
        /// Show the cursor on the given non-Minion element.
        /// </summary>
        /// <param name="el">
        /// The element.
        /// </param>
        [AlternateSignature]
        protected void CursorOnPlain(jQueryObject el) { CursorOnPlain((jQueryEvent)el); }

        /// <summary>
        /// Handle mouse when it enters a non-Minion.
        /// </summary>
        /// <param name="e">
        /// The event object.
        /// </param>
        /// <remarks>
        /// Secondary target, only works when not in Minion.
        /// </remarks>
        protected void CursorOnPlain(jQueryEvent e)
        {
            if (this._dead) return;
            this._plain = true;
            this._cursorA.AddClass("BelriniaPlain");
            this._dw = _dh = 8;
            this.CursorOn(e);
        }

        /// <summary>
        /// Handle an event that we interpret as being cursor appropriate.
        /// That is, the position and size should be within or near the element.
        /// </summary>
        /// <param name="el">
        /// The element.
        /// </param>
        /// <remarks>
        /// Used to move cursor display and set size.
        /// </remarks>
        [AlternateSignature]
        protected void CursorOn(jQueryObject el) { CursorOn((jQueryEvent)el); }

        protected void CursorOn(jQueryEvent e)
        {
            // Clears the inline z-index left on the previous element before another element takes
            // the cursor.
            if (this._now != null) _now.CSS("z-index", "");
            // Accepts either a jQuery object, through the alternate signature, or a mouse event.
            var el = this._now = (bool)Script.Literal("{0} instanceof jQuery", e) ? (jQueryObject)(object)e : Trunk.ClosestMinion(e);
            // Placed as a sibling so it shares the element's offset parent, which makes the offset
            // arithmetic below line up.
            this._cursorA.InsertBefore(el);
            el.RemoveClass("BelriniaCursorPlain BelriniaCursorMinion BelriniaDragging");
            el.AddClass(this._plain ? "BelriniaCursorPlain" : "BelriniaCursorMinion");

            var elOffset = el.GetOffset();
            var poffset = el.OffsetParent().GetOffset();
            var top = elOffset.Top - poffset.Top;
            var left = elOffset.Left - poffset.Left;
            var w = el.GetOuterWidth();
            var h = el.GetOuterHeight();
            // Example: a 100x50 Minion at 40,30 gives an outline at 24,14 sized 130x80; the 2
            // taken off covers the 1px border on each side.
            this._cursorA.CSS(new Dictionary( "top", top - this._dh, "left", left - this._dw,
                                "height", h + this._dh * 2 - 2, "width", w + this._dw * 2 - 2));
            this.UpdateSize(w, h);
        }

        /// <summary>
        /// Adjust cursor diplay.
        /// </summary>
        /// <remarks>
        /// Used for dragging and other updates to postion and size.
        /// </remarks>
        protected void CursorSync()
        {
            if (_now == null) return;
            // Deferred one tick so the reading comes after the drag or resize plugin has applied
            // its new position.
            Window.SetTimeout(delegate()
                {
                    var el = _now;
                    var elOffset = el.GetOffset();
                    var poffset = el.OffsetParent().GetOffset();
                    var top = elOffset.Top - poffset.Top;
                    var left = elOffset.Left - poffset.Left;
                    var w = el.GetOuterWidth();
                    var h = el.GetOuterHeight();
                    this._cursorA.CSS(new Dictionary("top", top - this._dh, "left", left - this._dw,
                                "height", h + this._dh * 2 - 2, "width", w + this._dw * 2 - 2));
                }, 0);
        }

        /// <summary>
        /// Handle mouse exit event and turn off cursor display.
        /// </summary>
        /// <param name="e">
        /// The event object.
        /// </param>
        protected void CursorOffEv(jQueryEvent e)
        {
            if (this._dead) return;
            var cas = this._cursorA; var cp = cas.GetOffset();
            // Ignores leaving an element while the pointer is still inside the outline, because
            // the outline overlaps the edges.
            if (e.PageX > cp.Left && e.PageY > cp.Top && e.PageX < cp.Left + cas.GetWidth() && e.PageY < cp.Top + cas.GetHeight()) return;
            this.CursorOff(cas);
        }

        /// <summary>
        /// Handle cancel of hover on Minion by hiding cursor.
        /// </summary>
        /// <param name="el">
        /// The element the cursor was being displayed off.
        /// </param>
        public void CursorOff(jQueryObject el)
        {
            // Detach rather than remove keeps the button handlers for the next time the outline is
            // shown.
            this._cursorA.Detach();
            if (this._now != null) this._now.CSS("z-index", "").RemoveClass("BelriniaCursorPlain BelriniaCursorMinion");
            if (el != null) el.CSS("z-index", "").RemoveClass("BelriniaCursorPlain BelriniaCursorMinion");
            _now = null;
        }

        /// <summary>
        /// Allow cursor to be displayed on mouseover.
        /// </summary>
        protected void CursorWake()
        {
            _dead = false;
        }

        /// <summary>
        /// Prevent cursor from being displayed on mouseover.
        /// </summary>
        protected void CursorSleep()
        {
            _dead = true;
        }

        /// <summary>
        /// Detach the cursor.
        /// </summary>
        protected void CursorDie()
        {
            // Sleeps before turning off, so a mouseenter during the drag cannot bring the outline
            // back.
            _dead = true;
            CursorOff(_now);
        }

        /// <summary>
        /// Show the element size, next to size grip.
        /// </summary>
        /// <param name="w">
        /// The width.
        /// </param>
        /// <param name="h">
        /// The height.
        /// </param>
        private void UpdateSize(int w, int h)
        {
            this._cursorX.Html(w + "x" + h);
        }

        // ===========================================================
        // Stuff which handles drags

        /// <summary>
        /// Make an element of this class act as a drag handle for a selected Minion.
        /// </summary>
        /// <param name="el">
        /// The element to use.
        /// </param>
        protected void MakeDraggableMinion(jQueryObject el)
        {
            el.Plugin<Jewl>().Draggable(new Dictionary("start", new Action<jQueryEvent>(OnDragStartMinionEv), "drag", new Action<jQueryEvent>(OnDragDragEv), "stop", new Action<jQueryEvent>(OnDragStopEv)));
        }

        /// <summary>
        /// Make an element of this class act as a drag handle for a selected non-Minion.
        /// </summary>
        /// <param name="el">
        /// The element to use.
        /// </param>
        protected void MakeDraggablePlain(jQueryObject el)
        {
            el.Plugin<Jewl>().Draggable(new Dictionary("start", new Action<jQueryEvent>(OnDragStartPlainEv), "stop", new Action<jQueryEvent>(OnDragStopPlainEv)));
        }

        /// <summary>
        /// Set conditions necessary for starting any dragging.
        /// </summary>
        protected void CursorDragStart()
        {
            this._cursorA.AddClass("BelriniaDragging");
            this.CursorSleep();
        }

        /// <summary>
        /// Set conditions necessary for stoping any dragging.
        /// </summary>
        protected void CursorDragStop()
        {
            this._cursorA.RemoveClass("BelriniaDragging");
            this.CursorWake();
        }

        /// <summary>
        /// Handle the start of a minion drag event.
        /// </summary>
        /// <param name="e">
        /// The event object.
        /// </param>
        protected void OnDragStartMinionEv(jQueryEvent e)
        {
            this.CursorDragStart();
        }

        /// <summary>
        /// Handle the drag part of a minion drag event.
        /// </summary>
        /// <param name="e">
        /// The event object.
        /// </param>
        protected void OnDragDragEv(jQueryEvent e)
        {
            this.CursorSync();
        }

        /// <summary>
        /// Handle the stop of a minion drag event.
        /// </summary>
        /// <param name="e">
        /// The event object.
        /// </param>
        protected void OnDragStopEv(jQueryEvent e)
        {
            this.CursorDragStop();
            // Saving is deferred so the drag plugin can finish its cleanup first.
            Window.SetTimeout(delegate() { this.Save(); }, 1);
        }

        /// <summary>
        /// Handle the start of a non-minion drag event.
        /// </summary>
        /// <param name="e">
        /// The event object.
        /// </param>
        protected void OnDragStartPlainEv(jQueryEvent e)
        {
            // A plain element loses its cursor for the whole drag; the stop handler rebuilds it as
            // a Minion.
            this.CursorDie();
            Trunk.ClosestMinion(e).CSS(new Dictionary("position", "relative", "display", "inline-block"));
        }

        /// <summary>
        /// Handle the stop of a non-minion drag event and make it a minion.
        /// </summary>
        /// <param name="e">
        /// The event object.
        /// </param>
        protected void OnDragStopPlainEv(jQueryEvent e)
        {
            this.CursorWake();
            // ClosestMinion uses the tag list, not the minion class, so it finds the plain element
            // just dragged.
            var el = Trunk.ClosestMinion(e);
            // The element is replaced, so the returned wrapper must be used from here on.
            el = Modify.ConvertToMinion(el);
            CursorOnMinion(el);
            MakeDraggableMinion(el);
            Window.SetTimeout(delegate() { this.Save(); }, 1);
        }

        /// <summary>
        /// Set up the drag handle and properties for each Minion.
        /// </summary>
        protected void CursorSetupAll()
        {
            // Clears inline position so the editor stylesheet sets it; the save step writes
            // absolute back.
            jQuery.Select(DotMinionClass, this.Element)
                .CSS("position", "")
                .Plugin<Jewl>()
                .Draggable(new Dictionary("start", new Action<jQueryEvent>(OnDragStartMinionEv), "drag", new Action<jQueryEvent>(OnDragDragEv), "stop", new Action<jQueryEvent>(OnDragStopEv)));

            var nm = NotMinions;
            nm.AddClass("NotMinion")
                .Plugin<Jewl>()
                .Draggable(new Dictionary("start", new Action<jQueryEvent>(OnDragStartPlainEv), "stop", new Action<jQueryEvent>(OnDragStopPlainEv)));
            nm.CSS(new Dictionary("position", ""));
        }

        // ===========================================================
        // Stuff which handles the lower right size grip

        /// <summary>
        /// Set up the size grip support.
        /// </summary>
        public void SizingInit()
        {
            // The sizer reads the target through a function, so it always follows whichever
            // element is hovered at the time.
            var szr = new Sizor(jQuery.Select("img.BelriniaSizeBtn")) { elementFn = () => CurrentCursor };

            szr.start = e => CursorDragStart();
            szr.drag = e =>
            {
                 this.CursorSync();
                 this.UpdateSize(szr.width, szr.height);
            };
            szr.stop = e =>
            {
                 this.CursorDragStop();
                 // Redraws the outline fully at the new size, resetting the classes and z-index
                 // left by the drag.
                 this.CursorOn(szr.element);
                 if (!szr.noSave) Window.SetTimeout(() => this.Save(), 1);
            };
        }
    }
}
