// Stand-in for the local classroom node service (node.exe plus a script that the tree does not
// hold; 026 NodeService.StartNodeService starts it, /shutdown ends it). It relays what the
// classroom programs and the phones post: POST /classroomControl and /presenter (any POST) are
// passed on as server-sent events to the subscribers of GET /messages/admin, and a message with an
// `id` also to /messages/<id> (the presenter streams of 036 and 065), and a phone's HelloPresenter
// to every open presenter stream (/messages/device-presenter-...). GET /classInfo answers the
// classInfo of the last Reset message, GET /updateInfo the students that joined (Join/Leave
// messages). A POST is answered with an empty body, which the callers count as success.
// Port: first argument, else NODE_SERVICE_PORT, else 7017.
'use strict';
const http = require('http');
const fs = require('fs');
const port = Number(process.argv[2] || process.env.NODE_SERVICE_PORT || 7017);
const streams = new Map();
const students = new Map();
let classInfo = { className: '', students: [] };

function send(id, data) {
  const subs = streams.get(id);
  if (!subs) return;
  const frame = data.split(/\r?\n/).map(l => 'data: ' + l + '\n').join('') + '\n';
  for (const res of subs) res.write(frame);
}

function relay(body) {
  let msg = null;
  try { msg = JSON.parse(body); } catch (e) { }
  if (msg && msg.type === 'Reset' && msg.classInfo) classInfo = msg.classInfo;
  if (msg && msg.type === 'Join' && msg.uid) students.set(msg.uid, { uname: msg.uname, uid: msg.uid, version: msg.version || 0, updateUrl: msg.updateUrl || '' });
  if (msg && msg.type === 'Leave' && msg.uid) students.delete(msg.uid);
  const text = msg ? JSON.stringify(msg) : body;
  send('admin', text);
  if (msg && typeof msg.id === 'string' && msg.id !== 'admin' && msg.type !== 'Presenter') send(msg.id, text);
  else if (msg && msg.type === 'HelloPresenter') for (const id of streams.keys()) if (id.startsWith('device-presenter-')) send(id, text);
}

const server = http.createServer((req, res) => {
  const path = decodeURIComponent(req.url.split('?')[0]).replace(/\/+$/, '');
  if (req.method === 'GET' && path.startsWith('/messages/')) {
    const id = path.substring('/messages/'.length);
    res.writeHead(200, { 'Content-Type': 'text/event-stream; charset=utf-8', 'Cache-Control': 'no-cache', 'Connection': 'keep-alive' });
    res.write(':\n\n');
    if (!streams.has(id)) streams.set(id, new Set());
    streams.get(id).add(res);
    req.on('close', () => streams.get(id).delete(res));
    console.log('subscribed ' + id);
    return;
  }
  if (req.method === 'GET' && (path === '/classInfo' || path === '/updateInfo')) {
    const body = JSON.stringify(path === '/classInfo' ? classInfo : [...students.values()]);
    res.writeHead(200, { 'Content-Type': 'application/json; charset=utf-8' });
    res.end(body);
    return;
  }
  if (req.method !== 'POST') { res.writeHead(404); res.end(); return; }
  const chunks = [];
  req.on('data', c => chunks.push(c));
  req.on('end', () => {
    const body = Buffer.concat(chunks).toString('utf8');
    console.log('POST ' + path + ' ' + body);
    res.writeHead(200, { 'Content-Length': 0 });
    res.end();
    if (path === '/shutdown') { server.close(); process.exit(0); }
    else if (path !== '/mediaServiceConfig') relay(body);
  });
});
server.listen(port, () => console.log('node-service listening on ' + port));
// Started by a program with a piped stdin (026 does), it ends with that program.
try { if (fs.fstatSync(0).isFIFO()) { process.stdin.on('end', () => process.exit(0)); process.stdin.resume(); } } catch (e) { }
