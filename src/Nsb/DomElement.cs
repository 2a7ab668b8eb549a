using System;
using jQueryApi;

namespace Nsb.Classes
{
    public static class DomElement
    {
        /// <summary>
        /// Stops the event's default action and its propagation.
        /// </summary>
        public static void CancelEvent(jQueryEvent e)
        {
            Script.Literal("{0}.preventDefault(), {0}.stopPropagation()", e);
        }
    }
}
