// The plugin's boot script: starts the .NET runtime with the Script# replacement's module, hands the
// public static calls to page script by name (WelteTix.Grass.ClosedSign() and so on), then starts the
// editor on the post editor (wp-admin) or the live page on the front end.
import { dotnet } from './_framework/dotnet.js';
import { scriptsharp } from './scriptsharp.js';

const { setModuleImports, getAssemblyExports, getConfig } = await dotnet.create();
setModuleImports('scriptsharp', scriptsharp);
const start = (await getAssemblyExports(getConfig().mainAssemblyName)).WelteTix.Program;
window.WelteTix = {
    WpFramework: { LoadAdmin: start.LoadAdmin, LoadLive: start.LoadLive },
    Grass: { ClosedSign: start.ClosedSign, IsjQueryObject: start.IsjQueryObject },
    EditorIo: { AdjustPageHeight: start.AdjustPageHeight },
};
if (location.pathname.includes('/wp-admin/')) start.LoadAdmin(); else start.LoadLive();
