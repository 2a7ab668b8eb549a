using jQueryApi;

namespace Nsb.Classes
{
    /// <summary>
    /// Base of the editor's layers: holds the element every layer works on.
    /// </summary>
    public class Actor
    {
        public jQueryObject Element;
    }
}
