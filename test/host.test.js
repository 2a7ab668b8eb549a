const test = require('node:test');
const assert = require('node:assert');
const { open, openBlocks, close } = require('./helper');

test.after(close);

const shown = tab => tab.evaluate(() => ({
    overlay: jQuery('#EFrame').is(':visible'), band: jQuery('#belrinia_toolbar').length,
    toolbars: jQuery('#content_toolbar1, #content_toolbar2, #content_toolbar3').filter(function () { return jQuery(this).css('visibility') === 'visible'; }).length,
}));

test('"other editor" saves the blocks, hides the overlay and gives the toolbars back', async () => {
    const tab = await openBlocks('<p>Kept</p>');
    await tab.evaluate(() => jQuery('#EFrame p').text('Edited in the overlay'));
    await tab.click('#belrinia_toolbar a');
    assert.deepStrictEqual(await shown(tab), { overlay: false, band: 0, toolbars: 3 });
    assert.match(await tab.evaluate(() => tinyMCE.activeEditor.getContent()), /Edited in the overlay/);
});

test('the Text tab saves and hides the block editor, Visual reloads and shows it', async () => {
    const tab = await openBlocks('<p>Kept</p>');
    await tab.evaluate(() => jQuery('#EFrame p').text('Edited in the overlay'));
    await tab.click('#content-html');
    await tab.waitForFunction(() => !jQuery('#EFrame').is(':visible'));
    assert.match(await tab.evaluate(() => tinyMCE.activeEditor.getContent()), /Edited in the overlay/);
    assert.match(await tab.inputValue('#content'), /^<p>Kept<\/p><div id="BelriniaSpanner"/);
    await tab.fill('#content', '<p>Typed in the text tab</p>');
    await tab.click('#content-tmce');
    await tab.waitForFunction(() => jQuery('#EFrame').is(':visible'));
    assert.deepStrictEqual(await tab.evaluate(() => jQuery('#EFrame p').text()), 'Typed in the text tab');
    assert.deepStrictEqual(await shown(tab), { overlay: true, band: 1, toolbars: 0 });
});

test('the overlay is kept on the 600px iframe and follows it', async () => {
    const tab = await openBlocks();
    const fits = () => tab.evaluate(() => {
        const f = jQuery('#content_ifr'), e = jQuery('#EFrame');
        return f.height() === 600 && e.offset().top === f.offset().top && e.offset().left === f.offset().left &&
            e.width() === f.width() - 20 && e.height() === f.height() - 32;
    });
    assert.strictEqual(await fits(), true);
    await tab.evaluate(() => jQuery('#title').css('margin-bottom', 120));
    assert.strictEqual(await fits(), false);
    await tab.waitForTimeout(1000);
    assert.strictEqual(await fits(), true);
    // TinyMCE coming up 2 s late: the loop waits for the editor, then keeps the overlay on it.
    const late = await open('index.html');
    await late.route('**/tiny_mce.js', async route => {
        const response = await route.fetch();
        await route.fulfill({ response, body: (await response.text()).replace('}, 100);', '}, 2000);') });
    });
    await late.goto(late.url().replace('index.html', 'wp-admin/post.html'));
    await late.waitForFunction(() => window.jQuery && jQuery('#EFrame').length && jQuery('#EFrame').offset().top === jQuery('#content_ifr').offset().top);
    assert.deepStrictEqual(late.errors, []);
});

test('Update saves one spanner at the end, no outline, minions last; getContent drops the spanner', async () => {
    const tab = await openBlocks('<div class="minion m-a" style="top: 5px; left: 400px;">Minion</div><p>Para</p><h3>Head</h3>');
    const box = await tab.locator('#EFrame div.minion').boundingBox();
    await tab.mouse.move(box.x + 10, box.y + 5);
    await tab.mouse.down();
    await tab.mouse.move(box.x + 30, box.y + 25, { steps: 3 });
    await tab.mouse.up();
    await tab.waitForFunction(() => /BelriniaCursorA/.test(tinyMCE.activeEditor.getContent()));
    await tab.click('#publish');
    await tab.click('#publish');
    const html = await tab.inputValue('#content');
    assert.match(html, /^<p[^]*<h3[^]*<div class="minion[^]*<\/div><div id="BelriniaSpanner" style="position:relative;height:500px"><\/div>$/);
    assert.deepStrictEqual([html.match(/BelriniaSpanner/g).length, /BelriniaCursorA/.test(html)], [1, false]);
    assert.deepStrictEqual(await tab.evaluate(() => [tinyMCE.activeEditor.load(), tinyMCE.activeEditor.getContent()].map(h => /BelriniaSpanner/.test(h))), [true, false]);
});

test('the front page fades in with its edit links hidden', async () => {
    const tab = await open('index.html');
    await tab.waitForFunction(() => jQuery('#page').css('opacity') === '1' && jQuery('#page').is(':visible'));
    assert.strictEqual(await tab.isVisible('#page span.edit-link'), false);
});

test('page script calls: ClosedSign, AdjustPageHeight and IsjQueryObject', async () => {
    const tab = await open('index.html');
    const sign = () => tab.evaluate(() => ({ hider: jQuery('.HiderZee').css('opacity'), sign: jQuery('div:contains(Closed for maintenance)').last().text() }));
    await tab.evaluate(() => { localStorage.setItem('NotClosed', 'true'); WelteTix.Grass.ClosedSign(); });
    assert.deepStrictEqual(await sign(), { hider: undefined, sign: '' });
    await tab.evaluate(() => { localStorage.removeItem('NotClosed'); WelteTix.Grass.ClosedSign(); });
    assert.deepStrictEqual(await sign(), { hider: '0.9', sign: 'Closed for maintenance,try again soon.' });

    const heights = await tab.evaluate(() => {
        const page = jQuery('#page'), p = jQuery('#page p'), heights = [];
        WelteTix.EditorIo.AdjustPageHeight('#page', 'h2, p');
        heights.push(Math.abs(Math.round(page.height() - (p.offset().top + p.height() - page.offset().top))));
        WelteTix.EditorIo.AdjustPageHeight('#page', 'table');
        heights.push(Math.round(page.height()));
        WelteTix.EditorIo.AdjustPageHeight('#nowhere', 'p');
        heights.push(Math.round(page.height()));
        return heights;
    });
    assert.deepStrictEqual(heights, [0, 0, 0]);
    assert.deepStrictEqual(await tab.evaluate(() => [jQuery('p'), document.body, {}].map(o => WelteTix.Grass.IsjQueryObject(o))), [true, false, false]);
});
