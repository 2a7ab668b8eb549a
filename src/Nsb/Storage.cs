using System;

namespace Nsb.Classes
{
    public static class Storage
    {
        /// <summary>
        /// The value stored under key in the browser's localStorage; a key never stored reads as false.
        /// </summary>
        public static object GetLocal(string key)
        {
            return Script.Literal("JSON.parse(localStorage.getItem({0}))", key) ?? false;
        }
    }
}
