const test = require('node:test');
const assert = require('node:assert');
const { open, openBlocks, close } = require('./helper');

test.after(close);

test('the post editor start builds the overlay, the minion button and the filters, once', async () => {
    const tab = await open('wp-admin/post.html');
    await tab.waitForSelector('#EFrame h2');
    await tab.evaluate(() => WelteTix.WpFramework.LoadAdmin());
    const start = await tab.evaluate(() => ({
        buttons: jQuery('#content_toolbar1 a.WpEditorBtn img[src="/wp/wp-content/plugins/weltetix/images/minion20.png"]').length,
        blocks: jQuery('#EFrame').children('h2, p, ul, div.minion').length,
        saved: tinyMCE.activeEditor.save(),
    }));
    assert.deepStrictEqual([start.buttons, start.blocks], [1, 6]);
    assert.strictEqual(start.saved.match(/BelriniaSpanner/g).length, 1);
    assert.deepStrictEqual(tab.errors, []);
});

test('the minion button opens the block editor over the iframe', async () => {
    const tab = await openBlocks();
    const shown = await tab.evaluate(() => ({
        visible: jQuery('#EFrame').is(':visible'),
        toolbars: jQuery('#content_toolbar1, #content_toolbar2, #content_toolbar3').map(function () { return jQuery(this).css('visibility'); }).get(),
        link: jQuery('#belrinia_toolbar a').text(),
        minion: jQuery('#EFrame div.minion').hasClass('ui-draggable'),
        plain: jQuery('#EFrame .NotMinion.ui-draggable').map(function () { return this.tagName; }).get().join(),
    }));
    assert.deepStrictEqual(shown, { visible: true, toolbars: ['hidden', 'hidden', 'hidden'], link: 'other editor', minion: true, plain: 'H2,P,P,UL,P' });
});
