// Stand-in for Script#'s libraries (System.Script, System.Html, jQueryApi, the untyped Dictionary and
// the Script# attributes): only the members the project calls. Each hands the call on to the real
// jQuery in the page through [JSImport] and scriptsharp.js; nothing of jQuery is written again here.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.JavaScript;
using System.Html;
using jQueryApi;

/// <summary>The untyped Script# dictionary: a plain script object.</summary>
public class Dictionary : ScriptObject
{
    public Dictionary(params object[] nameValuePairs) : base(((Dictionary)System.Script.Literal("{}")).Js)
    {
        for (int i = 0; i + 1 < nameValuePairs.Length; i += 2) this[(string)nameValuePairs[i]] = nameValuePairs[i + 1];
    }

    internal Dictionary(JSObject js) : base(js) { }

    public object this[string key]
    {
        get { return System.Script.Literal("{0}[{1}]", this, key); }
        set { System.Script.Literal("void ({0}[{1}] = {2})", this, key, value); }
    }
}

public static class ScriptStringExtensions
{
    extension(string)
    {
        public static string FromCharCode(int code) { return ((char)code).ToString(); }
    }
}

namespace System
{
    /// <summary>
    /// These attributes only mark code in this stub and nothing here reads them; in Script# the
    /// compiler acted on them to keep member names as written and to treat a method as an alternate
    /// overload signature.
    /// </summary>
    public sealed class AlternateSignatureAttribute : Attribute { }
    public sealed class PreserveCaseAttribute : Attribute { }
    public sealed class PreserveNameAttribute : Attribute { }

    public static partial class Script
    {
        [JSImport("call", "scriptsharp")]
        [return: JSMarshalAs<JSType.Any>]
        private static partial object Call(JSObject target, string name, [JSMarshalAs<JSType.Array<JSType.Any>>] object[] args);

        [JSImport("literal", "scriptsharp")]
        [return: JSMarshalAs<JSType.Any>]
        private static partial object Evaluate(string code, [JSMarshalAs<JSType.Array<JSType.Any>>] object[] args);

        [JSImport("func", "scriptsharp")]
        private static partial JSObject Func([JSMarshalAs<JSType.Function<JSType.Object>>] Action<JSObject> callback);

        [JSImport("items", "scriptsharp")]
        [return: JSMarshalAs<JSType.Array<JSType.Any>>]
        private static partial object[] Items(JSObject array);

        /// <summary>Functions kept for delegates that are handed over again, as Unbind does.</summary>
        private static readonly Dictionary<Delegate, JSObject> Kept = new Dictionary<Delegate, JSObject>();

        /// <summary>Runs the JavaScript expression with {0}, {1}... bound to the arguments.</summary>
        public static object Literal(string script, params object[] args)
        {
            return FromScript(Evaluate(script, ToScript(args)), typeof(object));
        }

        public static void Alert(string message)
        {
            Call(null, "alert", new object[] { message });
        }

        /// <summary>target[name](args), its value as the given type (object: told apart in script).</summary>
        internal static object Invoke(Type type, JSObject target, string name, params object[] args)
        {
            return FromScript(Call(target, name, ToScript(args)), type);
        }

        /// <summary>The same JS function each time for an equal delegate.</summary>
        internal static JSObject KeptFunction(Delegate d)
        {
            if (!Kept.TryGetValue(d, out var fn)) Kept[d] = fn = Function(d);
            return fn;
        }

        private static JSObject Function(Delegate d)
        {
            var parameters = d.Method.GetParameters();
            return Func(array =>
            {
                var items = Items(array);
                var args = new object[parameters.Length];
                for (int i = 0; i < args.Length; i++) args[i] = FromScript(i < items.Length ? items[i] : null, parameters[i].ParameterType);
                try { d.DynamicInvoke(args); }
                catch (System.Reflection.TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(e.InnerException); }
            });
        }

        private static object[] ToScript(object[] args)
        {
            var result = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
                result[i] = args[i] is ScriptObject o ? o.Js : args[i] is Delegate d ? Function(d) : args[i];
            return result;
        }

        /// <summary>A script value as the type the code casts it to.</summary>
        private static object FromScript(object value, Type type)
        {
            // A script number asked for as int is truncated toward zero here (12.7 gives 12). In
            // Script#, the value passed through as the script number itself.
            if (value is double n && type == typeof(int)) return (int)n;
            if (!(value is JSObject js)) return value;
            if (type == typeof(jQueryEvent)) return new jQueryEvent(js);
            if (type == typeof(Element)) return new Element(js);
            if (type == typeof(jQueryObject)) return new jQueryObject(js);
            var kind = (double)Evaluate("{0} instanceof jQuery ? 1 : {0} instanceof Node ? 2 : 0", new object[] { js });
            return kind == 1 ? new jQueryObject(js) : kind == 2 ? new Element(js) : (object)new Dictionary(js);
        }
    }
}

namespace System.Html
{
    /// <summary>A script value held by the replacement's types.</summary>
    public class ScriptObject
    {
        internal JSObject Js;

        internal ScriptObject(JSObject js) { Js = js; }
    }

    public class Element : ScriptObject
    {
        internal Element(JSObject js) : base(js) { }

        public static bool operator ==(Element a, Element b) { return (object)a?.Js == (object)b?.Js; }
        public static bool operator !=(Element a, Element b) { return !(a == b); }
    }

    public class Location
    {
        public string Pathname { get { return (string)Script.Literal("location.pathname"); } }
        public string Protocol { get { return (string)Script.Literal("location.protocol"); } }
        public string HostnameAndPort { get { return (string)Script.Literal("location.host"); } }
    }

    public sealed class Window
    {
        public static Location Location { get; } = new Location();
        public static Dictionary Self { get { return (Dictionary)Script.Literal("window"); } }

        public static int SetTimeout(Action callback, int milliseconds) { return Timer("setTimeout", callback, milliseconds); }
        public static int SetInterval(Action callback, int milliseconds) { return Timer("setInterval", callback, milliseconds); }
        public static void ClearInterval(int id) { Script.Invoke(typeof(object), null, "clearInterval", id); }

        private static int Timer(string name, Action callback, int milliseconds)
        {
            return (int)(double)Script.Invoke(typeof(object), null, name, callback, milliseconds);
        }
    }

    public static class Document
    {
        public static Element Body { get { return (Element)Script.Literal("document.body"); } }
    }
}

namespace jQueryApi
{
    public delegate void jQueryEventHandler(jQueryEvent e);
    public delegate void ElementIterationCallback(int index, Element element);

    public class jQueryPosition
    {
        public double Top;
        public double Left;
    }

    /// <summary>
    /// A jQuery event. In the script build an event and a jQuery set were both plain values, so
    /// jQueryObject derives from it and stands where an event is declared.
    /// </summary>
    public class jQueryEvent : ScriptObject
    {
        internal jQueryEvent(JSObject js) : base(js) { }

        public int Which { get { return (int)Js.GetPropertyAsDouble("which"); } }
        public int PageX { get { return (int)Js.GetPropertyAsDouble("pageX"); } }
        public int PageY { get { return (int)Js.GetPropertyAsDouble("pageY"); } }
        public bool ShiftKey { get { return Js.GetPropertyAsBoolean("shiftKey"); } }
        public Element Target { get { return new Element(Js.GetPropertyAsJSObject("target")); } }
    }

    public static class jQuery
    {
        public static jQueryObject Select(string selector) { return Create(selector); }
        public static jQueryObject Select(string selector, jQueryObject context) { return Create(selector, context); }
        public static jQueryObject FromHtml(string html) { return Create(html); }
        public static jQueryObject FromElement(Element element) { return Create(element); }
        public static void OnDocumentReady(Action callback) { Create(callback); }

        private static jQueryObject Create(params object[] args) { return (jQueryObject)Script.Invoke(typeof(jQueryObject), null, "jQuery", args); }
    }

    public class jQueryObject : jQueryEvent
    {
        public jQueryObject() : base(null) { }
        internal jQueryObject(JSObject js) : base(js) { }

        public int Length { get { return Js.GetPropertyAsInt32("length"); } }
        public Element this[int index] { get { var e = Js.GetPropertyAsJSObject(index.ToString()); return e == null ? null : new Element(e); } }

        public T Plugin<T>() where T : jQueryObject, new() { return new T { Js = Js }; }

        public jQueryObject AddClass(string names) { return Chain("addClass", names); }
        public jQueryObject RemoveClass(string names) { return Chain("removeClass", names); }
        public bool HasClass(string name) { return (bool)Call("hasClass", name); }
        public jQueryObject Attribute(string name, string value) { return Chain("attr", name, value); }
        public jQueryObject CSS(string name, string value) { return Chain("css", name, value); }
        public jQueryObject CSS(Dictionary styles) { return Chain("css", styles); }
        public jQueryObject Html(string html) { return Chain("html", html); }
        public jQueryObject Html(jQueryObject content) { return Chain("html", content); }
        public string GetHtml() { return (string)Call("html"); }
        public jQueryObject Append(jQueryObject content) { return Chain("append", content); }
        public jQueryObject AppendTo(ScriptObject target) { return Chain("appendTo", target); }
        public jQueryObject InsertBefore(jQueryObject target) { return Chain("insertBefore", target); }
        public jQueryObject ReplaceWith(jQueryObject content) { return Chain("replaceWith", content); }
        public jQueryObject Remove() { return Chain("remove"); }
        public jQueryObject Detach() { return Chain("detach"); }
        public jQueryObject Hide() { return Chain("hide"); }
        public jQueryObject Show() { return Chain("show"); }
        public jQueryObject FadeIn() { return Chain("fadeIn"); }
        public jQueryObject First() { return Chain("first"); }
        public jQueryObject Parent() { return Chain("parent"); }
        public jQueryObject OffsetParent() { return Chain("offsetParent"); }
        public jQueryObject Contents() { return Chain("contents"); }
        public jQueryObject Not(string selector) { return Chain("not", selector); }
        public jQueryObject Closest(string selector) { return Chain("closest", selector); }
        public jQueryObject Children(string selector) { return Chain("children", selector); }
        public jQueryObject Find(string selector) { return Chain("find", selector); }
        public jQueryObject Clone(bool withEvents, bool deepWithEvents) { return Chain("clone", withEvents, deepWithEvents); }
        public jQueryObject Each(ElementIterationCallback callback) { return Chain("each", callback); }
        public jQueryObject Height(double value) { return Chain("height", value); }
        public int GetWidth() { return Number("width"); }
        public int GetHeight() { return Number("height"); }
        public int GetOuterWidth() { return Number("outerWidth"); }
        public int GetOuterHeight() { return Number("outerHeight"); }
        public jQueryPosition GetOffset() { return Position("offset"); }
        public jQueryPosition GetPosition() { return Position("position"); }

        public jQueryObject Live(string events, jQueryEventHandler handler) { return Chain("live", events, handler); }
        public jQueryObject Bind(string events, jQueryEventHandler handler) { return Chain("bind", events, Script.KeptFunction(handler)); }
        public jQueryObject Unbind(string events, jQueryEventHandler handler) { return Chain("unbind", events, Script.KeptFunction(handler)); }
        public jQueryObject Click(jQueryEventHandler handler) { return Chain("click", handler); }
        public jQueryObject MouseDown(jQueryEventHandler handler) { return Chain("mousedown", handler); }
        public jQueryObject MouseEnter(jQueryEventHandler handler) { return Chain("mouseenter", handler); }
        public jQueryObject MouseLeave(jQueryEventHandler handler) { return Chain("mouseleave", handler); }

        protected object Call(string name, params object[] args) { return Script.Invoke(typeof(object), Js, name, args); }

        /// <summary>Calls the jQuery method and takes its result as a jQuery set, to chain on.</summary>
        protected jQueryObject Chain(string name, params object[] args) { return (jQueryObject)Script.Invoke(typeof(jQueryObject), Js, name, args); }

        /// <summary>
        /// Rounds the script number to the nearest int, with halves going to even (a width of 10.5
        /// gives 10 and 11.5 gives 12). In Script#, the int these members declare was the raw
        /// script number, so a fractional jQuery size kept its fraction.
        /// </summary>
        private int Number(string name) { return (int)Math.Round((double)Call(name)); }

        private jQueryPosition Position(string name)
        {
            var p = (Dictionary)Call(name);
            return new jQueryPosition { Top = (double)p["top"], Left = (double)p["left"] };
        }
    }
}
