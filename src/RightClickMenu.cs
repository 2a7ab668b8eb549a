/*
 * Builds a right-click menu for minions and shows it at the mouse position over a glass layer.
 * AddRightClickMenu injects the styles once and creates a detached menu div with one list item per
 * Items entry plus a hint footer. OnRightClickEv appends the menu near the pointer unless shift is
 * held. Each item click hides the menu, runs its command on the current cursor element, then
 * saves.
 */
using jQueryApi;
using Nsb.Classes;
using System;
using System.Collections.Generic;
using System.Html;
using System.Runtime.CompilerServices;
using Uri = Nsb.Classes.Uri;
using Nsb;
using WelteTix;

namespace WelteTix
{
    /// <summary>
    /// Handle the display  and commands of the right click minion menu
    /// </summary>
    public class RightClickMenu : Properties
    {
        private const string ClassCss = @"
.BelriniaRCDiv {
    position: absolute;
    margin: 0;
    padding: 0;
    border: 1px solid #BBB;
    background: #EEE;
	-webkit-border-radius: 7px;
	-moz-border-radius: 7px;
	border-radius: 7px;
	-moz-box-shadow: 1px 1px 10px 4px #444;
	-webkit-box-shadow: 1px 1px 10px 4px #444;
	box-shadow: 1px 1px 10px 4px #444;
}
.BelriniaRCMenu {
    margin: 0;
    padding: 5px 0;
    list-style: none;
}
.BelriniaRCMenu li {
    display: block;
    margin: 2px 4px;
    padding: 0 12px;
    color: black;
    font-size: 10pt;
    font-family: helvetica, arial;
    list-style: none;
}
.BelriniaRCMenu li:hover {
    background: #FFF;
    cursor: default;
	-webkit-border-radius: 3px;
	-moz-border-radius: 3px;
	border-radius: 3px;
}
.BelriniaRCDiv p {
    margin: 2px;
    padding: 0;
    font-size: 8pt;
    font-family: helvetica, arial;
    text-align: center;
    border-top: 1px solid #BBB;
    cursor: default;
}
        ";

        protected Dictionary<string, jQueryEventHandler> Items;
        private jQueryObject _div;
        private jQueryObject _menu;

        protected void AddRightClickMenu()
        {
            Css.AddStyleOnce(typeof(RightClickMenu).FullName, ClassCss);

            // Keys become the item labels and values are the commands run on click.
            this.Items = new Dictionary<string, jQueryEventHandler> { { "properties", ShowProperties }, { "flatten onto page", FlattenToPage }, { "move to front", MoveToFront }, { "move to back", MoveToBack }, { "delete", DeleteMinion } };

            this._div = jQuery.FromHtml("<div class='BelriniaRCDiv AboveGlass'/>");
            this._menu = jQuery.FromHtml("<ul class='BelriniaRCMenu'/>").AppendTo(this._div);
            foreach (var kv in this.Items)
            {
                // A key containing "::" shows only its second segment, so "edit::move to front" is
                // labelled "move to front".
                var s = kv.Key.Split("::");
                // Without "::", the whole key is used.
                var label = s.Length > 1 ? s[1] : s[0];
                jQuery.FromHtml("<li/>").AppendTo(this._menu).Html(label).Click(MenuFunc(kv.Value));
            }
            jQuery.FromHtml(string.Format("<p><img src='{0}' style='float:right;width:20px;margin:2px;margin-top:-6px;' title='did ya know?'>shift-right-click<br>for browser menu</p>", Uri.Join(WelteTixUrl, "images/DidYaKnow.png"))).AppendTo(_div);

            // Live binding also reaches property buttons added later; mousedown on one runs
            // ShowProperties directly, with no menu hiding or save.
            jQuery.Select("img.BelriniaPropBtn").Live("mousedown", ShowProperties);
        }

        private jQueryEventHandler MenuFunc(jQueryEventHandler fn)
        {
            return delegate(jQueryEvent e)
                {
                    // Save runs after the command, so the stored content includes the command's
                    // change.
                    this.HideRcMenu(e);
                    fn(e);
                    Save();
                };
        }

        private void HideRcMenu(jQueryEvent e)
        {
            this._div.Detach();
            Cluster.GlassOff(true);
        }

        protected void OnRightClickEv(jQueryEvent e)
        {
            // With shift held the event is not cancelled, which lets the browser's own menu
            // appear.
            if (!e.ShiftKey)
            {
                DomElement.CancelEvent(e);
                // HideRcMenu is given to the glass layer as its callback, and its GlassOff call
                // removes the glass again.
                Cluster.Glass(HideRcMenu);
                this._div.AppendTo(Document.Body);
                // The offsets place the menu so the pointer lands 15px below its top and 100px in
                // from its left; a click at page (400, 300) puts it at top 285, left 300.
                this._div.CSS(new Dictionary("top", e.PageY - 15, "left", e.PageX - 100));
            }
        }
    }
}
