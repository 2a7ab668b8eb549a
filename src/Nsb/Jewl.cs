using jQueryApi;

namespace Nsb.Classes
{
    /// <summary>
    /// jQuery UI's face on a jQuery set, reached through Plugin&lt;Jewl&gt;().
    /// </summary>
    public class Jewl : jQueryObject
    {
        public jQueryObject Draggable(Dictionary options)
        {
            return Chain("draggable", options);
        }

        public jQueryObject Position(Dictionary options)
        {
            return Chain("position", options);
        }
    }
}
