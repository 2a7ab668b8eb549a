/*
 * Builds a focusable overlay div, adds its styles once per page, fills it through Load and lays it
 * over the box that an IEditor supplies. The constructor wires the cursor, keyboard keys and
 * right-click menu. Show defers showing the framework and the overlay, and setting up cursors, by
 * one timer tick. Position sizes the overlay to the box, and Hide undoes Show.
 */
using System.Html;
using jQueryApi;
using Nsb.Classes;
using Script = System.Script;
namespace WelteTix {
    public class Editor : Keyboard {
        #region Fields

        const string ClassCss = @"
#EFrame {
    position: absolute;
    margin: 0;
    padding: 16px 10px;
    z-index: 100;
    background-color: #FFF;
    font-size: 11pt;
    font-family: Georgia, 'Bitstream Charter', serif;
    overflow: auto;
    line-height: 1.5;
}
.EFrameCursor {
    background-color: rgba(255,255,200,.35);
}
#EFrame h1, #EFrame h2, #EFrame h3, #EFrame h4, #EFrame h5, #EFrame h6 {
    font-family: Georgia, 'Bitstream Charter', serif;
    font-weight: normal;
    padding: 0;
    margin: 0;

}
#EFrame h1 {font-size: 2em;}
#EFrame h2 {font-size: 1.5em;}
#EFrame h3 {font-size: 1.17em;}
#EFrame h4 {font-size: 1.03em;}
#EFrame h5 {font-size: 1em;}
#EFrame h6 {font-size: .94em;}
#EFrame p {font-size: 16px; margin: 0 0 24px 0;}
#EFrame div {font-size: 16px; margin: 0; line-height: 1.5;}
#EFrame p.minion {margin: 0 0 0 0;}

#page span.edit-link {display:none;}
        ";
        const int Offset = 0;
        #endregion

        public Editor(IEditor framework) {
            Css.AddStyleOnce(typeof(Editor).FullName, ClassCss);
            Framework = framework;
            Element = jQuery.FromHtml("<div id='EFrame' class='EFrame' tabindex='-1'/>");
            Load();
            Element.AppendTo(Document.Body);
            AddCursor();
            AddKeyboardKeys();
            AddRightClickMenu();
            // Live binds a delegated handler, so minion elements added after construction also get
            // the right-click menu.
            jQuery.Select(DotMinionClass).Live("contextmenu", OnRightClickEv);
        }

        public Editor Show() {
            Window.SetTimeout(delegate {
                Framework.Show();
                Element.Show();
                CursorSetupAll();
            }, 1);
            return this;
        }

        public void Position() {
            var o = Framework.Box.GetOffset();
            // With Offset at 0 the overlay is 20px narrower and 32px shorter than the box,
            // matching the 10px and 16px padding in ClassCss. A 600px-tall box therefore gives
            // height 568, and the padded outer size fills the box.
            Element.CSS(new Dictionary("top", o.Top, "left", o.Left, "width", Framework.Box.GetWidth() - Offset - Offset - 20, "height", Framework.Box.GetHeight() - Offset - Offset - 32));
        }

        public Editor Hide() {
            Element.Hide();
            Framework.Hide();
            return this;
        }

    }
}
