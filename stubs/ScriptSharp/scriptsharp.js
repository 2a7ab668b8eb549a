// Stand-in for Script#'s runtime: the one small module that the C# replacement of Script#'s libraries
// (ScriptSharp.cs beside it) reaches through [JSImport]. Every call goes on to the real jQuery in the page.
const literals = {};
// A JS function can't cross to C# as a value (the jQuery that ready handlers receive, a setter's
// result): it goes as undefined.
const cross = value => typeof value === 'function' ? undefined : value;
export const scriptsharp = {
    // target[name](...args), or a global function when there is no target.
    call: (target, name, args) => cross((target ?? globalThis)[name](...args)),
    // Script.Literal: the JavaScript expression with {0}, {1}... bound to the arguments.
    literal: (code, args) => cross((literals[code] ??= new Function('a', 'return (' + code.replace(/\{(\d+)\}/g, 'a[$1]') + ');'))(args)),
    // A new function that hands its arguments, as one array, to a C# delegate.
    func: callback => function (...args) { callback(args.map(cross)); },
    items: array => array,
};
