// Stand-in for TinyMCE 3 in WordPress 3.5's post editor (not served by any registry): the markup the
// plugin looks up (#content_toolbargroup with #content_toolbar1-3 and the editor iframe) and the
// calls it makes on tinyMCE.activeEditor, with TinyMCE 3's onXxx.add(fn) dispatchers.
(function () {
    function Dispatcher(ed) {
        var listeners = [];
        return {
            add: function (fn) { listeners.push(fn); },
            dispatch: function (o) { listeners.forEach(function (fn) { fn(ed, o); }); }
        };
    }

    function Editor(textarea) {
        var ed = this, buttons = [['bold', 'italic', 'strikethrough'], ['formatselect', 'underline'], ['paste', 'removeformat']];
        var container = document.createElement('span');
        container.id = 'content_parent';
        container.innerHTML = '<table id="content_tbl" class="mceLayout"><tbody><tr class="mceFirst"><td class="mceToolbar">' +
            '<div id="content_toolbargroup"><span>' + buttons.map(function (row, i) {
                return '<table id="content_toolbar' + (i + 1) + '" class="mceToolbar"><tbody><tr>' + row.map(function (b) {
                    return '<td><a href="javascript:;" class="mceButton mce_' + b + '" title="' + b + '">' + b + '</a></td>';
                }).join('') + '</tr></tbody></table>';
            }).join('') + '</span></div></td></tr><tr><td class="mceIframeContainer">' +
            '<iframe id="content_ifr" frameborder="0" style="width:100%;height:400px;display:block"></iframe></td></tr></tbody></table>';
        textarea.parentNode.insertBefore(container, textarea.nextSibling);
        textarea.style.display = 'none';
        this.id = textarea.id;
        ['onGetContent', 'onSetContent', 'onSaveContent', 'onLoadContent', 'onPreProcess'].forEach(function (n) { ed[n] = Dispatcher(ed); });
        this.getBody = function () { return container.querySelector('iframe').contentDocument.body; };
        this.getContent = function (args) {
            var o = Object.assign({ format: 'html' }, args);
            ed.onPreProcess.dispatch(Object.assign({ node: ed.getBody() }, o));
            o.content = ed.getBody().innerHTML;
            ed.onGetContent.dispatch(o);
            return o.content;
        };
        this.setContent = function (html, args) {
            var o = Object.assign({ format: 'html' }, args, { content: html });
            ed.getBody().innerHTML = o.content;
            ed.onSetContent.dispatch(o);
            return o.content;
        };
        this.save = function () {
            var o = { save: true };
            o.content = ed.getContent(o);
            ed.onSaveContent.dispatch(o);
            textarea.value = o.content;
            return o.content;
        };
        this.load = function () {
            var o = { load: true, element: textarea };
            o.content = ed.setContent(textarea.value, o);
            ed.onLoadContent.dispatch(o);
            return o.content;
        };
        this.hide = function () { ed.save(); container.style.display = 'none'; textarea.style.display = ''; };
        this.show = function () { textarea.style.display = 'none'; container.style.display = ''; ed.load(); };
        var doc = this.getBody().ownerDocument;
        doc.head.innerHTML = '<style>body{font:13px/19px Georgia,serif;margin:9px 10px}</style>';
        this.load();
    }

    // Like TinyMCE 3, the editor comes up a moment after the page has loaded.
    window.tinyMCE = {
        init: function (settings) {
            window.addEventListener('load', function () {
                setTimeout(function () { tinyMCE.activeEditor = new Editor(document.getElementById(settings.elements)); }, 100);
            });
        }
    };
})();
