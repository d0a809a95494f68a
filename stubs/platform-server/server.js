// Stand-in for the teacher platform server: POST {host}appRequest (form fields serviceId and param,
// the JSON envelope of 032/023, answered {headers:{status,...},body:{content}}), the group service
// under GroupHost (appclassgroup/..., zalbenix/saveHLTKInteraction.anys) and the app centre under
// `services` (service/appcenter/getAppList: nothing is bought). Every answer is computed from a data
// file (teachers with their classes, students and groups) and the state of this run (sign-ins, open
// classrooms). Sign-in is a plain stand-in: the password is compared as given, and an account's
// validity window (deadline_start_date … deadline_end_date) is answered only as the data holds it. The in-class records
// (saveHLTKInteraction.anys) and interactions (addBehaviorRecord) it accepts are listed by GET /received.
// The update service (getUpdatePackInfo) offers the zip of data.update, served at GET /update/<zip>.
// Usage: node server.js [port] [datafile]; else PLATFORM_PORT / PLATFORM_DATA; else 7018, data.json.
'use strict';
const http = require('http');
const fs = require('fs');
const path = require('path');
const crypto = require('crypto');
const port = Number(process.argv[2] || process.env.PLATFORM_PORT || 7018);
const data = JSON.parse(fs.readFileSync(process.argv[3] || process.env.PLATFORM_DATA || path.join(__dirname, 'data.json'), 'utf8'));
const sessions = new Map();   // account -> CASTGC of its last sign-in
const opened = new Map();     // classId -> the open classroom
const interactions = [];
const behaviors = [];         // interactions reported through addBehaviorRecord
let openId = 0;

const pad = n => String(n).padStart(2, '0');
const stamp = (d, sep) => `${d.getFullYear()}-${pad(d.getMonth() + 1)}-${pad(d.getDate())}${sep}${pad(d.getHours())}:${pad(d.getMinutes())}:${pad(d.getSeconds())}`;
const token = () => crypto.randomBytes(12).toString('hex');
const teacherBy = (key, value) => data.teachers.find(t => t[key] === value);
const classesOf = t => (t && t.classes) || [];
const findClass = id => data.teachers.flatMap(classesOf).find(c => c.class_id === id);

function login(p) {
  const t = teacherBy('account', p.symbol);
  if (!t) return [0, '1'];
  if (t.password !== p.pwd) return [0, '2'];
  const now = new Date(), castgc = token();
  sessions.set(t.account, castgc);
  return [1, {
    user_id: t.id, account: t.account, name: t.name, user_type: t.user_type || 27, org_name: t.org_name || '',
    deadline_start_date: t.deadline_start_date, deadline_end_date: t.deadline_end_date,
    currentdate: stamp(now, 'T'), CASTGC: castgc, serversessionId: token(), CASPRIVACY: token(), jsessionid: token()
  }];
}

function openClass(p) {
  const c = findClass(p.classId);
  if (!c) return { result: false, msg: '班级不存在' };
  const cur = opened.get(p.classId);
  if (cur && cur.teacherClassLanIp !== p.ipAddr && p.compelFlag !== 'yes')
    return { result: false, msg: `该班级已在${cur.teacherClassLanIp}开启互联课堂，是否强制开启？` };
  const room = { classId: p.classId, createTime: stamp(new Date(), ' '), finishClassTime: p.finshClassTime, id: ++openId, teacherClassLanIp: p.ipAddr, userId: Number(p.userId) };
  opened.set(p.classId, room);
  return { result: true, data: room, msg: '' };
}

function closeClass(p) {
  let closed = false;
  for (const [id, room] of opened) if (String(room.userId) === String(p.userId)) { opened.delete(id); closed = true; }
  return { result: closed };
}

// The update service (079 getUpdatePackInfo): the package of data.update (a zip, its path relative
// to this folder) is offered when its version is newer than the one asked about; GET /update/<zip>.
const newer = (a, b) => { const x = a.split('.').map(Number), y = b.split('.').map(Number);
  for (let i = 0; i < Math.max(x.length, y.length); i++) if ((x[i] || 0) !== (y[i] || 0)) return (x[i] || 0) > (y[i] || 0);
  return false; };
const pack = u => u && path.resolve(__dirname, u.file);
function updatePack(p) {
  const u = data.update;
  return { _APP_RESULT_OPT_CODE: 1, resultMsg: '', result: !u ? { isUpdate: false } : { isUpdate: newer(u.packageVersion, p.version || ''),
    isCoerce: !!u.isCoerce, packageVersion: u.packageVersion, description: u.description || '', appType: 1,
    appHost: '127.0.0.1', appPort: port, appUrl: 'update/' + path.basename(pack(u)) } };
}

const services = {
  auth_login: login,
  auth_logout: p => { const t = [...sessions].find(([, v]) => v === p.CASTGC); if (t) sessions.delete(t[0]); return [1, { result: !!t }]; },
  auth_heart: p => [1, { result: sessions.get(p.account) === p.CASTGC ? 1 : 0 }],
  cl_getClassListByUserId: p => [1, { result: classesOf(teacherBy('id', p.userId)).map(({ class_id, class_name, grade_level_id, grade_level }) => ({ class_id, class_name, grade_level_id, grade_level })) }],
  cl_getStudentsByClassId: p => {
    const c = findClass(p.classId);
    return c ? [1, { result: 1, msg: '', data: (c.students || []).map(s => ({ class_id: c.class_id, class_name: c.class_name, user_id: s.user_id, user_name: s.user_name, user_type: 1, user_type_name: '学生', class_admin: !!s.class_admin })) }]
      : [1, { result: 0, msg: '班级不存在', data: [] }];
  },
  zalbenix_open: p => [1, openClass(p)],
  zalbenix_close: p => [1, closeClass(p)],
  ali_deviceinfo: () => [1, data.device || {}],
  addBehaviorRecord: p => { behaviors.push(...JSON.parse(p.interaction || '[]')); return [1, { Code: '110', Msg: '' }]; },
  getUpdatePackInfo: p => [1, updatePack(p)]
};

function appRequest(form) {
  let env = {};
  try { env = JSON.parse(form.get('param') || '{}'); } catch (e) { }
  const h = env.headers || {};
  const fn = services[form.get('serviceId')];
  const [status, content] = fn ? fn(h.paramters || {}) : [0, 'unknown serviceId ' + form.get('serviceId')];
  return { headers: { ID: h.ID || null, date: stamp(new Date(), ' '), bodyType: 'string', encryptType: null, action: h.action || 'post', status, paramters: {} }, body: { content } };
}

function groups(q) {
  const c = findClass(q.get('classId'));
  const t = teacherBy('id', q.get('teacherId'));
  if (!c || !t || !classesOf(t).includes(c)) return { code: 0, msg: '班级不存在' };
  if (!c.groups || !c.groups.length) return { code: 1, msg: '', classGroup: null };
  return { code: 1, msg: '', classGroup: { classId: c.class_id, groups: c.groups.map((g, i) => ({ groupId: g.groupId, localGroupId: i + 1, groupName: g.groupName, memberList: g.members.map(id => ({ userId: String(id) })) })) } };
}

// The grouping program's save (035 GroupSave.Upload: form field params, a GroupModel): the class's
// groups become the ones getGroupInfoByTeaClaId answers.
function saveGroups(form) {
  let m = {};
  try { m = JSON.parse(form.get('params') || '{}'); } catch (e) { }
  const c = findClass(m.classId);
  const t = teacherBy('id', m.teacherId);
  if (!c || !t || !classesOf(t).includes(c)) return { code: 0, msg: '班级不存在' };
  c.groups = (m.groups || []).map(g => ({ groupId: g.groupId, groupName: g.groupName, members: (g.memberList || []).map(s => s.userId) }));
  return { code: 200, msg: '' };
}

http.createServer((req, res) => {
  const chunks = [];
  req.on('data', c => chunks.push(c));
  req.on('end', () => {
    const url = new URL(req.url, 'http://localhost');
    if (data.update && url.pathname === '/update/' + path.basename(pack(data.update))) {
      res.writeHead(200, { 'Content-Type': 'application/zip', 'Content-Length': fs.statSync(pack(data.update)).size });
      fs.createReadStream(pack(data.update)).pipe(res);
      return;
    }
    const form = new URLSearchParams(Buffer.concat(chunks).toString('utf8'));
    let answer;
    if (url.pathname.endsWith('/appRequest')) answer = appRequest(form);
    else if (url.pathname.endsWith('/appclassgroup/getGroupInfoByTeaClaId.anys')) answer = groups(url.searchParams);
    else if (url.pathname.endsWith('/appclassgroup/saveGroupInfo.anys')) answer = saveGroups(form);
    else if (url.pathname.endsWith('/zalbenix/saveHLTKInteraction.anys')) { interactions.push(form.get('interaction')); answer = { result: true, msg: '' }; }
    else if (url.pathname.includes('/service/appcenter/getAppList/')) answer = { info: '', result: 1, data: [] };
    else if (url.pathname === '/received') answer = { interactions, behaviors };
    if (!answer) { res.writeHead(404); res.end(); return; }
    res.writeHead(200, { 'Content-Type': 'application/json; charset=utf-8' });
    res.end(JSON.stringify(answer));
  });
}).listen(port, '127.0.0.1', () => console.log(`platform-server on 127.0.0.1:${port}`));
