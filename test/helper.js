// Serves the built site (node site.js --build first) and opens its pages in headless Chromium.
const { chromium } = require('playwright-core');
const { serve } = require('../site');

const flags = ['--no-sandbox', '--disable-gpu', '--disable-quic', '--no-first-run', '--disable-background-networking', '--disable-component-update', '--disable-sync'];
let server, browser;

async function open(page, content) {
    if (!server) {
        server = await serve(0);
        browser = await chromium.launch({ executablePath: '/usr/bin/chromium', args: flags });
    }
    const tab = await browser.newPage({ viewport: { width: 1000, height: 900 } });
    tab.errors = [];
    tab.on('pageerror', e => tab.errors.push(e.message));
    await tab.goto(`http://127.0.0.1:${server.address().port}/wp/${page}`);
    if (page.startsWith('wp-admin/')) {
        await tab.waitForSelector('a.WpEditorBtn img');
        if (content) await tab.evaluate(html => tinyMCE.activeEditor.setContent(html), content);
    } else {
        await tab.waitForFunction(() => window.WelteTix);
    }
    return tab;
}

// The post editor with the block editor opened over it, once the overlay sits on the iframe.
async function openBlocks(content) {
    const tab = await open('wp-admin/post.html', content);
    await tab.click('a.WpEditorBtn');
    await tab.waitForSelector('#EFrame .NotMinion');
    await tab.waitForFunction(() => jQuery('#EFrame').offset().top === jQuery('#content_ifr').offset().top);
    return tab;
}

async function close() {
    if (browser) await browser.close();
    if (server) server.close();
}

// What TinyMCE holds now, as a detached tree to query.
function saved(tab, fn) {
    return tab.evaluate(fn => new Function('c', 'return (' + fn + ')(c)')(jQuery('<div/>').html(tinyMCE.activeEditor.getContent())), fn.toString());
}

module.exports = { open, openBlocks, close, saved };
