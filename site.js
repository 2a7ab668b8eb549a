// Builds the plugin and serves it on 127.0.0.1 in a WordPress tree: stubs/wordpress stands in for
// WordPress 3.5 and TinyMCE 3, the plugin sits at /wp/wp-content/plugins/weltetix/.
//   node site.js           build, serve on PORT (default 8080) and print the pages' addresses
//   node site.js --build   build only
const { execFileSync } = require('child_process');
const fs = require('fs');
const http = require('http');
const path = require('path');

const out = path.join(__dirname, 'bin', 'site');
const routes = [
    ['/wp/wp-content/plugins/weltetix/scriptsharp.js', 'stubs/ScriptSharp/scriptsharp.js'],
    ['/wp/wp-content/plugins/weltetix/', path.join(out, 'wwwroot') + '/'],
    ['/wp/wp-includes/js/jquery/jquery.js', 'node_modules/jquery/tmp/jquery.js'],
    ['/wp/wp-includes/js/jquery/jquery-ui.js', 'node_modules/jquery-ui-dist/jquery-ui.js'],
    ['/wp/', 'stubs/wordpress/'],
];
const types = { '.html': 'text/html', '.js': 'text/javascript', '.wasm': 'application/wasm', '.json': 'application/json', '.png': 'image/png', '.gif': 'image/gif' };

function build() {
    execFileSync('dotnet', ['publish', '-c', 'Release', '-o', out, '--nologo'], { cwd: __dirname, stdio: 'inherit' });
}

function serve(port) {
    const server = http.createServer((req, res) => {
        const url = decodeURIComponent(req.url.split('?')[0]);
        const route = routes.find(([prefix]) => url.startsWith(prefix));
        const file = route && path.resolve(__dirname, route[1] + url.slice(route[0].length));
        fs.readFile(file || '', (err, data) => {
            if (err) { res.writeHead(404); res.end(); return; }
            res.writeHead(200, { 'Content-Type': types[path.extname(file)] || 'application/octet-stream' });
            res.end(data);
        });
    });
    return new Promise(resolve => server.listen(port, '127.0.0.1', () => resolve(server)));
}

module.exports = { serve };

if (require.main === module) {
    build();
    if (!process.argv.includes('--build')) {
        serve(Number(process.env.PORT || 8080)).then(server => {
            const base = `http://127.0.0.1:${server.address().port}/wp/`;
            console.log(`post editor: ${base}wp-admin/post.html\nfront page:  ${base}index.html`);
        });
    }
}
