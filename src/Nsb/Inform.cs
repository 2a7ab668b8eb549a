using System;

namespace Nsb.Classes
{
    public static class Inform
    {
        /// <summary>
        /// Writes the formatted line on the browser console.
        /// </summary>
        public static void Debug(string format, params object[] args)
        {
            Script.Literal("console.log({0})", string.Format(format, args));
        }
    }
}
