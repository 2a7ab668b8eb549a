using System.Runtime.InteropServices.JavaScript;

namespace WelteTix
{
    /// <summary>
    /// The plugin's start: the public static calls that the boot script (wwwroot/boot.js) hands to
    /// page script once the .NET runtime is up.
    /// </summary>
    public static partial class Program
    {
        public static void Main() { }

        [JSExport] public static void LoadAdmin() { WpFramework.LoadAdmin(); }
        [JSExport] public static void LoadLive() { WpFramework.LoadLive(); }
        [JSExport] public static void ClosedSign() { Grass.ClosedSign(); }
        [JSExport] public static bool IsjQueryObject([JSMarshalAs<JSType.Any>] object o) { return Grass.IsjQueryObject(o); }
        [JSExport] public static void AdjustPageHeight(string pgId, string tags) { EditorIo.AdjustPageHeight(pgId, tags); }
    }
}
