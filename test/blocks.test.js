const test = require('node:test');
const assert = require('node:assert');
const { openBlocks, close, saved } = require('./helper');

test.after(close);

const outline = tab => tab.evaluate(() => {
    const a = jQuery('#EFrame div.BelriniaCursorA'), el = a.next();
    return a.parent().length && {
        plain: a.hasClass('BelriniaPlain'), gapTop: el.offset().top - a.offset().top, gapLeft: el.offset().left - a.offset().left,
        buttons: a.children('img.BelriniaRotateBtn, img.BelriniaSizeBtn, img.BelriniaPropBtn').length,
        label: a.find('.BelriniaSizes').text(), size: el.outerWidth() + 'x' + el.outerHeight(),
    };
});

// Drags the first match by dx, dy; gives its position in the overlay just before the drop.
async function drag(tab, selector, dx, dy) {
    const box = await tab.locator(selector).first().boundingBox();
    await tab.mouse.move(box.x + 10, box.y + 5);
    await tab.mouse.down();
    await tab.mouse.move(box.x + 10 + dx, box.y + 5 + dy, { steps: 5 });
    const dropped = await tab.evaluate(() => jQuery('.ui-draggable-dragging').position());
    for (const k in dropped) dropped[k] = Math.round(dropped[k]);
    await tab.mouse.up();
    await tab.waitForTimeout(100);
    return dropped;
}

test('hovering shows the outline around a minion or a plain block, leaving hides it', async () => {
    const tab = await openBlocks();
    const minion = await tab.locator('#EFrame div.minion').boundingBox();
    await tab.mouse.move(minion.x + 20, minion.y + 5);
    const on = await outline(tab);
    assert.deepStrictEqual({ ...on, size: undefined }, { plain: false, gapTop: 16, gapLeft: 16, buttons: 3, label: on.size, size: undefined });
    await tab.mouse.move(minion.x - 8, minion.y + 5);
    assert.ok(await outline(tab), 'kept while the pointer is inside the outline');
    const frame = await tab.locator('#EFrame').boundingBox();
    await tab.mouse.move(minion.x, frame.y + frame.height - 30);
    assert.strictEqual(await outline(tab), 0);
    const p = await tab.locator('#EFrame p').first().boundingBox();
    await tab.mouse.move(p.x + 20, p.y + 5);
    assert.deepStrictEqual(await outline(tab).then(o => [o.plain, o.gapTop, o.gapLeft]), [true, 8, 8]);
});

test('dragging plain blocks makes minions of them where they are dropped', async () => {
    const tab = await openBlocks();
    for (const [selector, text] of [['#EFrame p.NotMinion', 'This is the first'], ['#EFrame ul.NotMinion', 'onetwothree']]) {
        const dropped = await drag(tab, selector, 120, 90);
        const made = await tab.evaluate(text => {
            const m = jQuery('#EFrame div.minion.m-a').filter(function () { return jQuery(this).text().startsWith(text); });
            return { n: m.length, draggable: m.hasClass('ui-draggable'), outlined: m.prev().is('.BelriniaCursorA'), top: Math.round(m.position().top), left: Math.round(m.position().left) };
        }, text);
        assert.deepStrictEqual(made, { n: 1, draggable: true, outlined: true, ...dropped });
    }
    await tab.waitForTimeout(50);
    assert.deepStrictEqual(await saved(tab, c => c.find('div.minion.m-a').map(function () { return this.style.position; }).get()), ['absolute', 'absolute', 'absolute']);
});

test('dragging a minion moves it with its outline and saves its new place', async () => {
    const tab = await openBlocks();
    await drag(tab, '#EFrame div.minion', 40, 80);
    const o = await outline(tab);
    assert.deepStrictEqual([o.gapTop, o.gapLeft], [16, 16]);
    assert.deepStrictEqual(await saved(tab, c => [c.find('div.minion').css('top'), c.find('div.minion').css('left')]), ['140px', '460px']);
});

test('the size grip resizes the hovered block and saves only a change', async () => {
    const tab = await openBlocks();
    const minion = await tab.locator('#EFrame div.minion').boundingBox();
    await tab.mouse.move(minion.x + 20, minion.y + 5);
    const grip = await tab.locator('img.BelriniaSizeBtn').boundingBox();
    await tab.evaluate(() => tinyMCE.activeEditor.setContent('<p>marker</p>'));
    await tab.mouse.move(grip.x + 5, grip.y + 5);
    await tab.mouse.down();
    await tab.mouse.up();
    await tab.waitForTimeout(50);
    assert.strictEqual(await tab.evaluate(() => tinyMCE.activeEditor.getContent()), '<p>marker</p>');
    await tab.mouse.down();
    await tab.mouse.move(grip.x + 45, grip.y + 25, { steps: 4 });
    assert.strictEqual((await outline(tab)).label, `${minion.width + 40}x${minion.height + 20}`);
    await tab.mouse.up();
    await tab.waitForTimeout(50);
    const o = await outline(tab);
    assert.deepStrictEqual([o.size, o.gapTop], [`${minion.width + 40}x${minion.height + 20}`, 16]);
    assert.deepStrictEqual(await saved(tab, c => [c.find('div.minion').css('width'), c.find('div.minion').css('height')]), [`${minion.width + 40}px`, `${minion.height + 20}px`]);
});

test('F brings the hovered block to the front, B sends it to the back, other keys pass', async () => {
    const tab = await openBlocks();
    const order = () => tab.evaluate(() => jQuery('#EFrame').children(':not(.BelriniaCursorA)').map(function () { return this.tagName; }).get().join());
    await tab.evaluate(() => { window.passed = []; jQuery(document).keydown(e => passed.push(e.which)); });
    await tab.focus('#EFrame');
    const h2 = await tab.locator('#EFrame h2').boundingBox();
    await tab.mouse.move(h2.x + 10, h2.y + 5);
    await tab.keyboard.press('f');
    assert.strictEqual(await order(), 'P,P,UL,P,DIV,H2');
    const ul = await tab.locator('#EFrame ul').boundingBox();
    await tab.mouse.move(ul.x + 50, ul.y + 5);
    await tab.keyboard.press('b');
    assert.strictEqual(await order(), 'P,P,P,UL,DIV,H2');
    await tab.keyboard.press('x');
    assert.deepStrictEqual(await tab.evaluate(() => window.passed), [88]);
});
