/*
 * Binds a namespaced keydown handler on the editor element that reorders the element under the
 * cursor. One key code sends it to the back and another to the front; any other key is only
 * logged.
 */
using jQueryApi;
using Nsb.Classes;

namespace WelteTix
{
    public class Keyboard : RightClickMenu
    {
        protected void AddKeyboardKeys()
        {
            this.Element.Bind("keydown.BelriniaEditKeys", MinionEditKeys);
        }

        protected void RemKeyboardKeys()
        {
            this.Element.Unbind("keydown.BelriniaEditKeys", MinionEditKeys);
        }

        private void MinionEditKeys(jQueryEvent e)
        {
            switch (e.Which)
            {
                case 66:
                    this.MoveToBack(CurrentCursor);
                    break;
                case 70:
                    this.MoveToFront(CurrentCursor);
                    break;
                default:
                    Inform.Debug("Key pressed keycode=[{0}], which=[{1}]", string.FromCharCode(e.Which), e.Which);
                    // Returning here skips CancelEvent, so unhandled keys keep their normal
                    // browser behaviour.
                    return;
            }
            DomElement.CancelEvent(e);
        }
    }
}
