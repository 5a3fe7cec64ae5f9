#!/usr/bin/env python3
# Stand-in for SQL Server, for tests and tries only. It speaks the part of TDS that
# System.Data.SqlClient uses for stored-procedure calls, accepts any login, and runs each
# procedure of db/schema.sql on an in-memory SQLite database.
# Usage: python3 stubs/sqlserver.py [port]   (listens on 127.0.0.1, port 1433 by default)
import os, re, socketserver, sqlite3, struct, sys, threading
from datetime import datetime, timedelta

COLL = b'\x09\x04\xd0\x00\x34'  # collation sent with every string type
EPOCH = datetime(1900, 1, 1)
sqlite3.register_adapter(datetime, str)
sqlite3.register_converter('datetime', lambda b: datetime.fromisoformat(b.decode()))
db = sqlite3.connect(':memory:', check_same_thread=False, isolation_level=None,
                     detect_types=sqlite3.PARSE_DECLTYPES)
lock = threading.Lock()
procs = {}  # lower-case name -> (parameter names, statements)


def load(path):
    with open(path, encoding='utf-8') as f:
        batches = re.split(r'^\s*GO\s*$', f.read(), flags=re.M | re.I)
    for batch in batches:
        m = re.match(r'\s*CREATE\s+PROC(?:EDURE)?\s+(\w+)(.*?)\bAS\b(.*)', batch, re.S | re.I)
        if m:
            procs[m[1].lower()] = (re.findall(r'@(\w+)', m[2]), [s for s in m[3].split(';') if s.strip()])
        else:
            db.executescript(re.sub(r'\bint\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)', 'INTEGER', batch, flags=re.I))


def bvar(s):
    return bytes([len(s)]) + s.encode('utf-16le')


def typeinfo(v):  # user type, flags (nullable) and TYPE_INFO of a value
    if isinstance(v, int):
        t = b'\x26\x04'
    elif isinstance(v, datetime):
        t = b'\x6f\x08'
    else:
        t = b'\xe7\x40\x1f' + COLL  # nvarchar(4000)
    return b'\0\0\0\0\x01\x00' + t


def value(t, v):
    if t[6] == 0x26:
        return b'\0' if v is None else b'\x04' + struct.pack('<i', v)
    if t[6] == 0x6f:
        if v is None:
            return b'\0'
        d = v - EPOCH
        return b'\x08' + struct.pack('<iI', d.days, (d.seconds * 1000000 + d.microseconds) * 3 // 10000)
    if v is None:
        return b'\xff\xff'
    b = str(v).encode('utf-16le')
    return struct.pack('<H', len(b)) + b


def done(token, status, cmd, count):
    return bytes([token]) + struct.pack('<HHQ', status, cmd, count)


def error(msg):
    body = struct.pack('<iBB', 50000, 1, 16) + struct.pack('<H', len(msg)) + msg.encode('utf-16le')
    body += bvar('stub') + bvar('') + struct.pack('<i', 1)
    return b'\xaa' + struct.pack('<H', len(body)) + body


def parse_rpc(p):
    i = struct.unpack_from('<I', p)[0]  # skip ALL_HEADERS
    n = struct.unpack_from('<H', p, i)[0]
    name = p[i + 2:i + 2 + 2 * n].decode('utf-16le')
    i += 4 + 2 * n
    args, outs = {}, []
    while i < len(p):
        k = p[i]
        pname = p[i + 1:i + 1 + 2 * k].decode('utf-16le')
        status, t = p[i + 1 + 2 * k], p[i + 2 + 2 * k]
        i += 3 + 2 * k
        if t in (0x26, 0x6f):  # INTN, DATETIMN: 1-byte max length, 1-byte length
            ln = p[i + 1]
            v, i = p[i + 2:i + 2 + ln], i + 2 + ln
            if not ln:
                v = None
            elif t == 0x26:
                v = int.from_bytes(v, 'little', signed=True)
            else:
                days, ticks = struct.unpack('<iI', v)
                v = EPOCH + timedelta(days=days, microseconds=ticks * 10000 // 3)
        else:  # (N)VARCHAR, (N)CHAR: 2-byte max length, collation, 2-byte length
            ln = struct.unpack_from('<H', p, i + 7)[0]
            i += 9
            v = None if ln == 0xffff else p[i:i + ln].decode('utf-16le' if t in (0xe7, 0xef) else 'latin-1')
            i += 0 if ln == 0xffff else ln
        if status & 1:
            outs.append((len(args), pname))
        args[pname.lstrip('@')] = None if status & 2 else v
    return name, args, outs


def call(name, args, outs):
    if name.lower() not in procs:
        raise LookupError("Could not find stored procedure '%s'." % name)
    names, statements = procs[name.lower()]
    env = dict.fromkeys(names)
    env.update(args)
    out = b''
    for s in statements:
        m = re.match(r'\s*SELECT\s+@(\w+)\s*=', s, re.I)  # SELECT @out = column ...
        cur = db.execute('SELECT ' + s[m.end():] if m else s, env)
        rows = cur.fetchall()
        if m:
            env[m[1]] = rows[-1][0] if rows else env[m[1]]
        elif cur.description:
            types = [typeinfo(next((r[c] for r in rows if r[c] is not None), '')) for c in range(len(cur.description))]
            out += b'\x81' + struct.pack('<H', len(types))
            out += b''.join(t + bvar(d[0]) for t, d in zip(types, cur.description))
            for r in rows:
                out += b'\xd1' + b''.join(value(t, v) for t, v in zip(types, r))
        out += done(0xff, 0x10, 0xc1, len(rows)) if cur.description else done(0xff, 0x10, 0xc3, cur.rowcount)
    out += b'\x79\0\0\0\0'  # RETURNSTATUS 0
    for ordinal, pname in outs:
        v = env[pname.lstrip('@')]
        t = typeinfo(v)
        out += b'\xac' + struct.pack('<H', ordinal) + bvar(pname) + b'\x01' + t + value(t, v)
    return out + done(0xfe, 0, 0, 0)


PRELOGIN = b'\x00\x00\x0b\x00\x06\x01\x00\x11\x00\x01\xff' + b'\x0f\0\0\0\0\0' + b'\x02'  # VERSION, no encryption
ack = b'\x01\x74\x00\x00\x04' + bvar('stub') + b'\x0f\0\0\0'
LOGIN = b'\xad' + struct.pack('<H', len(ack)) + ack + b'\xe3\x08\x00\x07\x05' + COLL + b'\x00' + done(0xfd, 0, 0, 0)


class Handler(socketserver.StreamRequestHandler):
    def handle(self):
        while True:
            data = b''
            while True:  # one message, maybe over several packets
                head = self.rfile.read(8)
                if len(head) < 8:
                    return
                kind, last, size = head[0], head[1] & 1, struct.unpack('>H', head[2:4])[0]
                data += self.rfile.read(size - 8)
                if last:
                    break
            if kind == 0x12:
                reply = PRELOGIN
            elif kind == 0x10:
                reply = LOGIN
            elif kind == 0x03:
                with lock:
                    try:
                        reply = call(*parse_rpc(data))
                    except Exception as e:
                        reply = error(str(e)) + done(0xfe, 2, 0, 0)
            else:  # attention or anything else: acknowledge
                reply = done(0xfd, 0x20, 0, 0)
            for k in range(0, len(reply), 4088):
                chunk = reply[k:k + 4088]
                self.wfile.write(struct.pack('>BBHHBB', 4, k + 4088 >= len(reply), len(chunk) + 8, 0, 1, 0) + chunk)


if __name__ == '__main__':
    load(os.path.join(os.path.dirname(os.path.abspath(__file__)), '..', 'db', 'schema.sql'))
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    socketserver.ThreadingTCPServer.daemon_threads = True
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 1433
    socketserver.ThreadingTCPServer(('127.0.0.1', port), Handler).serve_forever()
