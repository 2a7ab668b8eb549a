using System;
using jQueryApi;

namespace Nsb.Classes
{
    /// <summary>
    /// The size grip. Pressing the grip takes the element from elementFn; while the pointer moves,
    /// that element is resized by the pointer's movement. width and height hold its outer size.
    /// </summary>
    public class Sizor
    {
        public Func<jQueryObject> elementFn;
        public Action<jQueryEvent> start;
        public Action<jQueryEvent> drag;
        public Action<jQueryEvent> stop;
        public jQueryObject element;
        public int width;
        public int height;
        /// <summary>
        /// True when the size did not change.
        /// </summary>
        public bool noSave;

        private int _x0, _y0, _w0, _h0, _outerW0, _outerH0;

        /// <summary>
        /// Listens with Live, so grips added to the page later are covered.
        /// </summary>
        public Sizor(jQueryObject grip)
        {
            grip.Live("mousedown", OnGripDown);
        }

        private static jQueryObject Doc
        {
            get { return (jQueryObject)Script.Literal("jQuery(document)"); }
        }

        private void OnGripDown(jQueryEvent e)
        {
            element = elementFn();
            if (element.Length == 0) return;
            DomElement.CancelEvent(e);
            _x0 = e.PageX;
            _y0 = e.PageY;
            _w0 = element.GetWidth();
            _h0 = element.GetHeight();
            width = _outerW0 = element.GetOuterWidth();
            height = _outerH0 = element.GetOuterHeight();
            Doc.Bind("mousemove.Sizor", OnMove).Bind("mouseup.Sizor", OnUp);
            start(e);
        }

        private void OnMove(jQueryEvent e)
        {
            int dx = e.PageX - _x0, dy = e.PageY - _y0;
            element.CSS(new Dictionary("width", _w0 + dx, "height", _h0 + dy));
            width = _outerW0 + dx;
            height = _outerH0 + dy;
            drag(e);
        }

        private void OnUp(jQueryEvent e)
        {
            Doc.Unbind("mousemove.Sizor", OnMove).Unbind("mouseup.Sizor", OnUp);
            noSave = width == _outerW0 && height == _outerH0;
            stop(e);
        }
    }
}
