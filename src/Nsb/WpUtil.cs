using System;
using System.Html;
using jQueryApi;

namespace Nsb.Classes
{
    public static class WpUtil
    {
        /// <summary>
        /// Calls fn once o[name] exists, polling until then.
        /// </summary>
        public static void ForObject(object o, string name, Action fn)
        {
            if (Script.Literal("{0}[{1}]", o, name) != null) fn();
            else Window.SetTimeout(() => ForObject(o, name, fn), 13);
        }

        /// <summary>
        /// The element's position in its offset parent.
        /// </summary>
        public static jQueryPosition GetPosition(jQueryObject el)
        {
            return el.GetPosition();
        }
    }
}
