const test = require('node:test');
const assert = require('node:assert');
const { openBlocks, close, saved } = require('./helper');

test.after(close);

const post = '<div class="minion m-a" style="top: 10px; left: 400px;">First</div><p>Text one</p>' +
    '<div class="minion m-a" style="top: 120px; left: 400px;">Second</div><p>Text two</p>';

async function rightClick(tab, text, shift) {
    const box = await tab.locator('#EFrame div.minion', { hasText: text }).boundingBox();
    const at = { x: Math.round(box.x) + 10, y: Math.round(box.y) + 5 };
    await tab.mouse.move(at.x, at.y);
    if (shift) await tab.keyboard.down('Shift');
    await tab.mouse.click(at.x, at.y, { button: 'right' });
    if (shift) await tab.keyboard.up('Shift');
    return at;
}

const blocks = c => c.children(':not(.BelriniaCursorA)').map(function () { return this.tagName + ':' + jQuery(this).text(); }).get().join();

test('right-clicking a minion opens the menu at the pointer; a click elsewhere closes it', async () => {
    const tab = await openBlocks(post);
    await tab.evaluate(() => addEventListener('contextmenu', e => setTimeout(() => { window.browserMenu = !e.defaultPrevented; }), true));
    const at = await rightClick(tab, 'First');
    const menu = await tab.evaluate(() => ({
        top: jQuery('div.BelriniaRCDiv').offset().top, left: jQuery('div.BelriniaRCDiv').offset().left,
        items: jQuery('.BelriniaRCMenu li').map(function () { return jQuery(this).text(); }).get(),
        hint: jQuery('div.BelriniaRCDiv p').text() + ' ' + jQuery('div.BelriniaRCDiv p img').attr('src'),
    }));
    assert.deepStrictEqual(menu, {
        top: at.y - 15, left: at.x - 100, items: ['properties', 'flatten onto page', 'move to front', 'move to back', 'delete'],
        hint: 'shift-right-clickfor browser menu /wp/wp-content/plugins/weltetix/images/DidYaKnow.png',
    });
    await tab.waitForFunction(() => window.browserMenu === false);
    await tab.mouse.click(900, 880);
    assert.strictEqual(await tab.evaluate(() => jQuery('div.BelriniaRCDiv, .GlassZee').length), 0);
    await rightClick(tab, 'First', true);
    await tab.waitForFunction(() => window.browserMenu);
    assert.strictEqual(await tab.evaluate(() => jQuery('div.BelriniaRCDiv').length), 0);
});

test('each menu item closes the menu, acts on the minion, then saves; the gear tells of properties', async () => {
    const tab = await openBlocks(post);
    const alerts = [];
    tab.on('dialog', d => { alerts.push(d.message()); d.dismiss(); });
    const choose = async (text, item) => {
        await rightClick(tab, text);
        await tab.click(`.BelriniaRCMenu li:text-is("${item}")`);
        assert.strictEqual(await tab.evaluate(() => jQuery('div.BelriniaRCDiv, .GlassZee').length), 0);
        return saved(tab, blocks);
    };
    assert.strictEqual(await choose('First', 'move to front'), 'P:Text one,DIV:Second,P:Text two,DIV:First');
    assert.strictEqual(await choose('First', 'move to back'), 'P:Text one,DIV:First,DIV:Second,P:Text two');
    assert.strictEqual(await choose('Second', 'delete'), 'P:Text one,DIV:First,P:Text two');
    assert.strictEqual(await choose('First', 'flatten onto page'), 'P:Text one,P:First,P:Text two');
    const flat = await tab.evaluate(() => {
        const p = jQuery('#EFrame p:contains(First)');
        return [p.hasClass('NotMinion'), p.hasClass('ui-draggable'), p[0].style.top, p[0].style.left, p[0].style.position];
    });
    assert.deepStrictEqual(flat, [true, true, '', '', '']);
    const box = await tab.locator('#EFrame p', { hasText: 'First' }).boundingBox();
    await tab.mouse.move(box.x + 10, box.y + 5);
    await tab.mouse.down();
    await tab.mouse.move(box.x + 60, box.y + 60, { steps: 5 });
    await tab.mouse.up();
    assert.strictEqual(await tab.evaluate(() => jQuery('#EFrame div.minion.m-a:contains(First)').length), 1);
    await rightClick(tab, 'First');
    await tab.click('.BelriniaRCMenu li:text-is("properties")');
    const gear = await tab.locator('img.BelriniaPropBtn').boundingBox();
    await tab.mouse.move(gear.x + 8, gear.y + 8);
    await tab.mouse.down();
    await tab.mouse.up();
    assert.deepStrictEqual(alerts, ['feature not yet implimented', 'feature not yet implimented']);
});
