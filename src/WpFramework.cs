/*
 * Hooks the overlay Editor into the WordPress post editor that runs tinyMCE, or reveals the page
 * on the live site. LoadAdmin registers content filters on the active tinyMCE editor and, once the
 * document is ready, creates the instance and a toolbar button. The constructor polls for the
 * editor iframe, then builds the Editor and watches the Visual and Text tabs. A 716 ms interval
 * keeps the overlay sized to the iframe while the Visual tab is active. Show and Hide swap
 * tinyMCE's toolbar rows for a one-link toolbar that hands control back to tinyMCE.
 */
using System;
using System.Html;
using jQueryApi;
using Nsb;
using Nsb.Classes;
using Uri = Nsb.Classes.Uri;
using Script = System.Script;
namespace WelteTix {
    public class WpFramework : IEditor {
        const string ClassCss = @"
#page { display: none; position: relative; }
#belrinia_toolbar {
    position: absolute;
    top: 0;
    left: 0;
    right: 0;
    bottom: 0;
    width: 100%;
    height: 100%;
    background-color: #CCD;
}
#content_toolbargroup { position: relative; }

.minion {
}
.minion.m-a {
    position: absolute;
}
.minion.m-r {
    position: relative;
}
.minion.m-i {
    position: inline;
}
.minion.m-n {}
a.WpEditorBtn {
    display: block;
    margin: 1px;
    border: 1px solid #CCC;
    padding: 1px 2px;
    background: #DDD;
}
        ";

        #region Fields

        /// <summary>
        /// Set by the constructor; the static click handlers reach the Editor through it.
        /// </summary>
        public static WpFramework Instance;
        /// <summary>
        /// Set as soon as the first LoadAdmin call has queued its tinyMCE callbacks, so later calls
        /// return early even before the filters are registered.
        /// </summary>
        static bool _adminLoaded;
        public jQueryObject Body;
        public jQueryObject Doc;
        public Editor Editor;
        public jQueryObject Frame;
        public Window Win;
        /// <summary>
        /// Interval id from StartLoop, cleared by KillLoop.
        /// </summary>
        int _loopTmr;
        /// <summary>
        /// Attempt budget for AttachIFrame. It is decremented before each try, so there are at most
        /// 499 tries 13 ms apart, about 6.5 s, before Editor is left null.
        /// </summary>
        int _maxAttach = 500;

        #endregion

        #region Constructor

        public WpFramework() {
            Instance = this;
            AttachIFrame();
            // Loop starts before any Show call, but it does nothing until Editor exists.
            StartLoop();
        }

        #endregion

        #region Methods

        [PreserveCase, PreserveName]
        public static void LoadAdmin() {
            if (_adminLoaded) return;
            WpUtil.ForObject(Window.Self, "tinyMCE",
                () => WpUtil.ForObject(Script.Literal("window.tinyMCE"), "activeEditor",
                    () => {
                        AddTmceFilter("onSaveContent", SaveFilter);
                        AddTmceFilter("onLoadContent", LoadFilter);
                        AddTmceFilter("onSetContent", SetContentFilter);
                        AddTmceFilter("onGetContent", GetContentFilter);
                        AddTmceFilter("onPreProcess", PreProcessFilter);
                    })
                );
            _adminLoaded = true;
            Css.AddStyleOnce(typeof(WpFramework).FullName, ClassCss);
            // The instance and button are created only after the document is parsed and one more
            // timer tick has passed.
            jQuery.OnDocumentReady(delegate {
                Window.SetTimeout(delegate { new WpFramework(); AddMinionBtn();}, 1);
            });
        }

        [PreserveCase, PreserveName]
        public static void LoadLive() {
            Css.AddStyleOnce(typeof(WpFramework).FullName, ClassCss);
            jQuery.OnDocumentReady(delegate {
                Window.SetTimeout(delegate {
                    var d = jQuery.Select("#page");
                    jQuery.Select("#page span.edit-link").Hide(); // get rid of all <span class="edit-link">(wp post update)</span>
                    // #page starts hidden by the display:none rule in ClassCss; it fades in only
                    // after the edit links are hidden.
                    d.FadeIn();
                }, 1);
            });
        }

        void AttachIFrame() {
            if (--_maxAttach <= 0) return;
            Frame = jQuery.Select("iframe").First();
            // Each missing stage (the iframe, its document, its body) reschedules the whole attach
            // after 13 ms.
            if (Frame.Length == 0) {
                Window.SetTimeout(AttachIFrame, 13);
                return;
            }
            Frame = Frame.First();
            Doc = Frame.Contents();
            if (Doc.Length == 0) {
                Window.SetTimeout(AttachIFrame, 13);
                return;
            }
            Body = Doc.Find("body");
            if (Body.Length == 0) {
                Window.SetTimeout(AttachIFrame, 13);
                return;
            }
            // Editor is created only once the iframe body exists.
            Editor = new Editor(this);
            jQuery.Select("#content-tmce").MouseDown(OnEditorTmce);
            jQuery.Select("#content-html").MouseDown(OnEditorHtml);
            Inform.Debug("WpFramework Frame {0}, Doc {1}, Body {2}", Frame.Length, Doc.Length, Body.Length);
        }

        #endregion

        public string Content {
            get { return (string)Script.Literal("tinyMCE.activeEditor.getContent()"); }
            set { Script.Literal("tinyMCE.activeEditor.setContent({0}, {1})", value, new Dictionary("format", "raw")); }
        }

        /// <summary>
        /// The wrapper's tmce-active class is the only signal used to tell that the Visual tab is
        /// showing.
        /// </summary>
        public bool IsEditVisible { get { return jQuery.Select("#wp-content-wrap").HasClass("tmce-active"); } }

        public jQueryObject Box { get { return Frame; } }
        public void Show() {
            // Visibility rather than display keeps the rows' space, which the absolutely
            // positioned belrinia_toolbar then covers.
            jQuery.Select("#content_toolbar1, #content_toolbar2, #content_toolbar3").CSS("visibility", "hidden");
            var cd = jQuery.Select("#content_toolbargroup");
            // Every call appends a new table, and Hide removes it by id, so Show and Hide must
            // alternate.
            var tbl = jQuery.FromHtml("<table id='belrinia_toolbar'><tbody><tr></tr></tbody></table>");
            cd.Append(tbl);
            var td = jQuery.Select("tr", tbl);
            jQuery.FromHtml("<td/>").AppendTo(td).Html(jQuery.FromHtml("<a href='javascript:;'>other editor</a>").Click(delegate(jQueryEvent e) {
                Instance.Editor.Save().Hide();
            }));
            // Restarts the interval that Hide kills.
            StartLoop();
        }
        public void Hide() {
            KillLoop();
            jQuery.Select("#content_toolbar1, #content_toolbar2, #content_toolbar3").CSS("visibility", "visible");
            jQuery.Select("#belrinia_toolbar").Remove();
        }

        static void AddTmceFilter(string name, Action<object, object> fn) {
            // Looks up the named event object on the active tinyMCE editor and passes fn to its
            // add method.
            Script.Literal("{0}.add({1})", Script.Literal("window.tinyMCE.activeEditor[{0}]", name), fn);
        }

        #region editor filters

        /// <summary>
        /// Registered, but it leaves the content unchanged.
        /// </summary>
        public static void LoadFilter(object ed, object o) {
        }
        public static void SaveFilter(object ed, object o) {
            // The content string is parsed inside a temporary div on the body so jQuery can edit
            // it as elements; the div is removed at the end.
            var d = jQuery.FromHtml("<div style='position:absolute'/>").AppendTo(Document.Body);
            var t = (Dictionary)o;
            string h = (string)t["content"];
            d.Html(h);
            // Stripping the old spacer before adding a new one keeps repeated saves from stacking
            // spacers.
            jQuery.Select("#BelriniaSpanner, div.BelriniaCursorA", d).Remove();
            Trunk.SortToEnd(d);
            // Every saved copy ends with one 500px spacer div.
            t["content"] = d.GetHtml() + "<div id=\"BelriniaSpanner\" style=\"position:relative;height:500px\"></div>";
            d.Remove();
        }
        public static void GetContentFilter(object ed, object o) {
            var d = jQuery.FromHtml("<div style='position:absolute'/>").AppendTo(Document.Body);
            var t = (Dictionary)o;
            string h = (string)t["content"];
            d.Html(h);
            // Only the spacer is removed here; cursor marker divs stay in the returned content.
            jQuery.Select("#BelriniaSpanner", d).Remove();
            t["content"] = d.GetHtml();
            d.Remove();
        }
        public static void SetContentFilter(object ed, object o) {
        }
        public static void PreProcessFilter(object ed, object o) {
        }

        #endregion

        public static void AddMinionBtn() {
            // The button goes into the first row of the first tinyMCE toolbar. Clicking it loads
            // the content into the overlay and shows it.
            var tr = jQuery.Select("#content_toolbar1 tr").First() ;
            jQuery.FromHtml("<td/>").AppendTo(tr).Html(jQuery.FromHtml("<a class='WpEditorBtn' href='javascript:;'><img src='" +
                    Uri.Join(Trunk.WelteTixUrl, "images/minion20.png") + "' width='20' height='20'></a>").Click(e => Instance.Editor.Load().Show()));
        }

        /// <summary>
        /// Runs every 716 ms and only while the Visual tab is active. It forces the iframe to 600px
        /// and moves the overlay onto it, since the page may reflow at any time. It waits for
        /// AttachIFrame to build the editor.
        /// </summary>
        void Loop() {
            // Editor stays null until AttachIFrame succeeds, so Loop does nothing while polling.
            if (IsEditVisible && Editor != null) {
                Frame.CSS(new Dictionary("height", 600));
                Editor.Position();
            }
        }

        void StartLoop() {
            // Clearing first keeps a single interval, even though both the constructor and Show
            // call StartLoop.
            KillLoop();
            _loopTmr = Window.SetInterval(Loop, 716);
        }

        void KillLoop() {
            Window.ClearInterval(_loopTmr);
        }

        void OnEditorTmce(jQueryEvent e) {
            // If Visual is already active the switch runs now. Otherwise it runs after 13 ms, so
            // OnEditorSwitch reads the tab state after the click may have changed it.
            if (IsEditVisible) {
                OnEditorSwitch(e);
            } else
                Window.SetTimeout(() => OnEditorSwitch(e), 13);
        }

        void OnEditorHtml(jQueryEvent e) {
            // Reverse of OnEditorTmce: while Visual is active the switch waits 13 ms, otherwise it
            // runs at once.
            if (IsEditVisible) Window.SetTimeout(() => OnEditorSwitch(e), 13);
            else OnEditorSwitch(e);
        }

        void OnEditorSwitch(jQueryEvent e) {
            // The action follows the current tab state, not the tab clicked. Leaving Visual saves
            // and hides the overlay; entering it reloads and shows it.
            if (!IsEditVisible) {
                Editor.Save();
                Editor.Hide();
            } else {
                Editor.Load();
                Editor.Show();
            }
        }
    }
}
