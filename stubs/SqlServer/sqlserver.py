#!/usr/bin/env python3
"""Stand-in for SQL Server (LocalDB) in the tests: a small TDS server that SqlClient and LINQ to SQL
talk to unchanged. Each statement runs on SQLite after rewriting the few T-SQL forms LINQ to SQL
emits. The database is the SQLite file at the client's AttachDbFilename path; a new file gets the
tables of schema.sqlite.sql. BACKUP / RESTORE DATABASE copy that file.

Usage: python3 sqlserver.py <port>   (listens on 127.0.0.1; once listening prints "ready <port>", so
port 0 lets the system choose one)
"""
import datetime, os, re, socketserver, sqlite3, struct, sys, threading

COLLATION = bytes.fromhex('0904d00034')
SCHEMA = os.path.join(os.path.dirname(os.path.abspath(__file__)), 'schema.sqlite.sql')
EPOCH = datetime.datetime(1900, 1, 1)
INIT_LOCK = threading.Lock()
TX_IDS = iter(range(1, 1 << 62))
MORE, ERROR, COUNT = 0x01, 0x02, 0x10

# ---- tokens ---------------------------------------------------------------------------------
def bvar(s):
    return bytes([len(s)]) + s.encode('utf-16-le')

def token(t, body):
    return bytes([t]) + struct.pack('<H', len(body)) + body

def envchange(typ, new, old):
    if isinstance(new, str):
        return token(0xE3, bytes([typ]) + bvar(new) + bvar(old))
    return token(0xE3, bytes([typ, len(new)]) + new + bytes([len(old)]) + old)

def message(tok, number, msg, state=1, cls=0):
    """INFO (0xAB) or ERROR (0xAA) token."""
    return token(tok, struct.pack('<iBBH', number, state, cls, len(msg)) + msg.encode('utf-16-le')
                 + bvar('SQLSTUB') + bvar('') + struct.pack('<i', 1))

def done(status=0, curcmd=0, rows=0, tok=0xFD):
    return bytes([tok]) + struct.pack('<HHQ', status, curcmd, rows)

def error(e, tok=0xFD, status=0):
    num = 2627 if 'UNIQUE' in str(e) else 547 if 'FOREIGN KEY' in str(e) else 50000
    return message(0xAA, num, str(e), 1, 16) + done(ERROR | status, 0, 0, tok)

# ---- values ---------------------------------------------------------------------------------
def dt_text(dt):
    """Dates are kept in SQLite as this one text form, so that they compare as text."""
    return dt.strftime('%Y-%m-%d %H:%M:%S.') + '%03d' % (dt.microsecond // 1000)

def decode_param(t, raw):
    """Parameter value, from its TDS type, as it is bound for SQLite."""
    if raw is None:
        return None
    if t in (0xE7, 0xEF, 0x63):
        return raw.decode('utf-16-le')
    if t in (0xA7, 0xAF):
        return raw.decode('cp1252', 'replace')
    if t in (0x26, 0x68):
        return int.from_bytes(raw, 'little', signed=len(raw) > 1)
    if t == 0x6F:
        days, ticks = struct.unpack('<iI', raw)
        return dt_text(EPOCH + datetime.timedelta(days=days, microseconds=round(ticks * 1e6 / 300)))
    if t == 0x28:
        return dt_text(datetime.datetime(1, 1, 1) + datetime.timedelta(days=int.from_bytes(raw, 'little')))
    if t == 0x6D:
        return struct.unpack('<f' if len(raw) == 4 else '<d', raw)[0]
    raise ValueError('Unsupported parameter type 0x%02X' % t)

def dt_value(v):
    dt = datetime.datetime.fromisoformat(v)
    day = datetime.datetime(dt.year, dt.month, dt.day)
    return b'\x08' + struct.pack('<iI', (day - EPOCH).days, round((dt - day).total_seconds() * 300))

def str_value(v):
    b = str(v).encode('utf-16-le')
    return struct.pack('<H', len(b)) + b

# Result types: TYPE_INFO in COLMETADATA, the encoder of a value in a ROW, and NULL.
TYPES = {
    'bigint': (b'\x26\x08', lambda v: b'\x08' + int(v).to_bytes(8, 'little', signed=True), b'\x00'),
    'int': (b'\x26\x04', lambda v: b'\x04' + int(v).to_bytes(4, 'little', signed=True), b'\x00'),
    'bit': (b'\x68\x01', lambda v: b'\x01' + bytes([1 if int(v) else 0]), b'\x00'),
    'datetime': (b'\x6F\x08', dt_value, b'\x00'),
    'float': (b'\x6D\x08', lambda v: b'\x08' + struct.pack('<d', float(v)), b'\x00'),
    'nvarchar': (b'\xE7\x40\x1F' + COLLATION, str_value, b'\xFF\xFF'),
}
# Declared type (first word) -> result type. INTEGER is only the identity key, a BigInt.
DECL = {'BIGINT': 'bigint', 'INTEGER': 'bigint', 'INT': 'int', 'BIT': 'bit', 'DATE': 'datetime',
        'DATETIME': 'datetime', 'FLOAT': 'float', 'CHAR': 'nvarchar', 'NCHAR': 'nvarchar',
        'VARCHAR': 'nvarchar', 'NVARCHAR': 'nvarchar'}
SCHEMA_TYPES = {}  # column name -> result type, over all tables of the schema

class Typed:
    """A value read from a table column, tagged with the column's declared type."""
    __slots__ = ('type', 'value')

    def __init__(self, type, value):
        self.type, self.value = type, value

for _decl, _type in DECL.items():
    sqlite3.register_converter(_decl, lambda b, t=_type: Typed(t, b.decode()))

# ---- T-SQL -> SQLite ----------------------------------------------------------------------------
def protect(sql):
    """Swaps string literals for \\x01n\\x01 marks so rewrites leave them alone; N'' loses its N."""
    lits = []
    def keep(m):
        lits.append("'" + m.group(1) + "'")
        return '\x01%d\x01' % (len(lits) - 1)
    return re.sub(r"(?:\bN)?'((?:[^']|'')*)'", keep, sql), lits

def restore(sql, lits):
    return re.sub('\x01(\\d+)\x01', lambda m: lits[int(m.group(1))], sql)

def literal(mark, lits):
    return restore(mark, lits)[1:-1].replace("''", "'")

def calls(s, name, fn):
    """Replaces every call name(args) by fn(args), inner calls first."""
    pat = re.compile(r'\b%s\s*\(' % name, re.I)
    out, pos = '', 0
    while True:
        m = pat.search(s, pos)
        if not m:
            return out + s[pos:]
        i = start = m.end()
        depth, args = 1, []
        while depth:
            c = s[i]
            depth += {'(': 1, ')': -1}.get(c, 0)
            if c == ',' and depth == 1:
                args.append(s[start:i])
                start = i + 1
            i += 1
        args.append(s[start:i - 1])
        out += s[pos:m.start()] + fn([calls(a, name, fn).strip() for a in args])
        pos = i

PARTS = {'YEAR': '%Y', 'MONTH': '%m', 'DAY': '%d', 'HOUR': '%H', 'MINUTE': '%M', 'SECOND': '%S'}

def convert(a):
    t = DECL.get(a[0].split('(')[0].upper())
    if a[0].upper() == 'DATE':
        return "(substr(%s, 1, 10) || ' 00:00:00.000')" % a[1]
    return a[1] if t == 'datetime' else 'CAST(%s AS %s)' % (a[1], {'nvarchar': 'TEXT', 'float': 'REAL'}.get(t, 'INTEGER'))

TOP = re.compile(r'\bTOP\s*(\(\s*[^()]*\)|\d+)', re.I)

def top_to_limit(s):
    """SELECT TOP (n) ... -> SELECT ... LIMIT n, the LIMIT placed where that SELECT ends."""
    while True:
        m = TOP.search(s)
        if not m:
            return s
        depth, i = 0, m.end()
        while i < len(s) and depth >= 0:
            depth += {'(': 1, ')': -1}.get(s[i], 0)
            i += 1
        end = i - 1 if depth < 0 else len(s)
        s = s[:m.start()] + s[m.end():end] + ' LIMIT ' + m.group(1) + s[end:]

def rewrite(sql):
    s, lits = protect(sql)
    s = re.sub(r'\[dbo\]\.|\bdbo\.', '', s, flags=re.I)
    s = re.sub(r'\bSCOPE_IDENTITY\s*\(\s*\)|@@IDENTITY', 'last_insert_rowid()', s, flags=re.I)
    s = re.sub(r'@@ROWCOUNT', 'changes()', s, flags=re.I)
    s = re.sub(r'\bCOUNT_BIG\s*\(', 'COUNT(', s, flags=re.I)
    s = calls(s, 'DATEPART', lambda a: "CAST(strftime('%s', %s) AS INTEGER)" % (PARTS[a[0].upper()], a[1]))
    s = calls(s, 'CONVERT', convert)
    s = calls(s, 'ISNULL', lambda a: 'IFNULL(%s)' % ', '.join(a))
    return restore(top_to_limit(s), lits)

def like(pattern, value, escape=None):
    """SQL Server LIKE: % _ and [a-z] / [^a] character sets, case-insensitive."""
    if pattern is None or value is None:
        return None
    rx, i = '', 0
    while i < len(pattern):
        c = pattern[i]
        if c == escape and i + 1 < len(pattern):
            i += 1
            rx += re.escape(pattern[i])
        elif c in '%_':
            rx += '.*' if c == '%' else '.'
        elif c == '[' and ']' in pattern[i + 2:]:
            j = pattern.index(']', i + 2)
            body = pattern[i + 1:j]
            rx += '[' + ('^' + body[1:] if body.startswith('^') else body).replace('\\', '\\\\') + ']'
            i = j
        else:
            rx += re.escape(c)
        i += 1
    return re.fullmatch(rx, str(value), re.I | re.S) is not None

SPLIT = re.compile(r'\b(SELECT|INSERT|UPDATE|DELETE|BACKUP|RESTORE|USE|SET)\b|[();]', re.I)

def statements(sql):
    """Splits a batch into statements; LINQ to SQL separates them by line breaks, not semicolons."""
    s, lits = protect(sql)
    out, start, depth = [], 0, 0
    for m in SPLIT.finditer(s):
        tok = m.group(0).upper()
        if tok in '()':
            depth += 1 if tok == '(' else -1
        elif depth == 0:
            cur = s[start:m.start()].strip().upper()
            first = cur.split(None, 1)[0] if cur else ''
            if tok == ';' or (cur and not re.search(r'\b(UNION|ALL|EXCEPT|INTERSECT)$', cur)
                              and not (tok == 'SET' and first == 'UPDATE')
                              and not (tok == 'SELECT' and first == 'INSERT' and 'VALUES' not in cur)):
                out.append(s[start:m.start()])
                start = m.start() + (tok == ';')
    out.append(s[start:])
    return [restore(x, lits).strip() for x in out if x.strip()]

def select_items(sql):
    """Top-level select-list expressions of a SELECT statement."""
    s, lits = protect(sql)
    m = re.match(r'\s*SELECT\s+(DISTINCT\s+)?(TOP\s*(\([^()]*\)|\d+)\s*)?', s, re.I)
    if not m:
        return []
    items, depth, start = [], 0, m.end()
    for t in re.finditer(r'[(),]|\bFROM\b', s[m.end():], re.I):
        i, c = m.end() + t.start(), t.group(0)
        if c in '()':
            depth += 1 if c == '(' else -1
        elif depth == 0:
            items.append(restore(s[start:i], lits).strip())
            start = i + 1
            if c.upper() == 'FROM':
                return items
    return items + [restore(s[start:], lits).strip()]

def item_type(expr, sql, depth=0):
    """Result type of a select-list expression that is not a plain table column."""
    e = re.sub(r'\s+AS\s+\[[^\]]*\]$', '', expr, flags=re.I).strip('() \r\n\t')
    f = re.match(r'(\w+)\s*\(\s*(\w*)', e)
    if f and f.group(1).upper() == 'CONVERT':
        return DECL.get(f.group(2).upper())
    if f and f.group(1).upper() in ('COUNT', 'DATEPART', 'UNICODE'):
        return 'int'
    if f and f.group(1).upper() == 'COUNT_BIG':
        return 'bigint'
    col = re.search(r'\[(\w+)\]\)?$', e)
    if not col or depth > 5:
        return None
    # a column or an aggregate of one: an alias given in a subquery, else a column of the schema
    for s in re.finditer(r'\bSELECT\b', sql, re.I):
        for it in select_items(sql[s.start():]):
            if re.search(r'\sAS\s+\[%s\]$' % col.group(1), it, re.I) and it != expr:
                return item_type(it, sql, depth + 1)
    return SCHEMA_TYPES.get(col.group(1).upper())

def column_type(values, expr, sql):
    """The declared type of the column, else that of the expression, else that of the values."""
    for v in values:
        if isinstance(v, Typed):
            return v.type
    t = expr and item_type(expr, sql)
    for v in values:
        if t or v is None:
            continue
        if isinstance(v, int):
            return 'int' if all(x is None or -2 ** 31 <= x < 2 ** 31 for x in values) else 'bigint'
        if isinstance(v, float):
            return 'float'
        if re.fullmatch(r'\d{4}-\d\d-\d\d \d\d:\d\d:\d\d(\.\d+)?', str(v)):
            return 'datetime'
    return t or 'nvarchar'

def resultset(cur, sql, tok, more):
    rows = cur.fetchall()
    names = [d[0] for d in cur.description]
    items = select_items(sql)
    types = [TYPES[column_type([r[i] for r in rows], items[i] if len(items) == len(names) else None, sql)]
             for i in range(len(names))]
    out = bytearray(b'\x81' + struct.pack('<H', len(names)))
    for n, t in zip(names, types):
        out += struct.pack('<IH', 0, 1) + t[0] + bvar(n)
    for r in rows:
        out += b'\xD1'
        for v, t in zip(r, types):
            v = v.value if isinstance(v, Typed) else v
            out += t[2] if v is None else t[1](v)
    return bytes(out + done(COUNT | more, 0xC1, len(rows), tok))

# ---- database files ---------------------------------------------------------------------------
def open_db(path):
    """Opens the SQLite file; a new or empty one first gets the schema's tables."""
    with INIT_LOCK:
        db = sqlite3.connect(path, timeout=30, isolation_level=None, check_same_thread=False,
                             detect_types=sqlite3.PARSE_DECLTYPES)
        if not db.execute('SELECT count(*) FROM sqlite_master').fetchone()[0]:
            with open(SCHEMA, encoding='utf-8') as f:
                db.executescript(f.read())
        for n, t in db.execute("SELECT c.name || '', c.type || '' FROM sqlite_master AS m, pragma_table_info(m.name) AS c"
                               " WHERE m.type = 'table'").fetchall():
            SCHEMA_TYPES.setdefault(n.upper(), DECL.get(re.split(r'[\s(]', t.upper())[0]))
    db.execute('PRAGMA foreign_keys = ON')
    db.create_function('like', 2, like, deterministic=True)
    db.create_function('like', 3, like, deterministic=True)
    return db

def copy_db(src, dst):
    """Copies one database file onto another through SQLite, so open connections see the copy."""
    if not os.path.isfile(src):
        raise OSError("Cannot open backup device '%s'." % src)
    s, d = sqlite3.connect(src, timeout=30), sqlite3.connect(dst, timeout=30)
    try:
        if not s.execute('SELECT count(*) FROM sqlite_master').fetchone()[0]:
            raise sqlite3.DatabaseError("'%s' is not a database backup." % src)
        s.backup(d)
    finally:
        s.close()
        d.close()

# ---- connections ------------------------------------------------------------------------------
class Handler(socketserver.BaseRequestHandler):
    """One client connection with its own SQLite connection, on its own thread."""

    def setup(self):
        self.db = self.tx = None
        self.packet_size = 4096

    def recv(self, n):
        buf = b''
        while len(buf) < n:
            chunk = self.request.recv(n - len(buf))
            if not chunk:
                raise EOFError
            buf += chunk
        return buf

    def send(self, payload):
        size = self.packet_size - 8
        chunks = [payload[i:i + size] for i in range(0, len(payload), size)] or [b'']
        for i, c in enumerate(chunks):
            self.request.sendall(struct.pack('>BBHHBB', 4, i == len(chunks) - 1, len(c) + 8, 51, (i + 1) % 256, 0) + c)

    def handle(self):
        try:
            while True:
                data, typ, status = b'', None, 0
                while not status & 1:
                    t, st, length = struct.unpack('>BBH', self.recv(4))
                    self.recv(4)
                    data += self.recv(length - 8)
                    typ, status = typ or t, status | st
                try:
                    if status & 0x08 and self.db.in_transaction and not self.tx:
                        self.db.execute('ROLLBACK')  # a pooled connection handed out again
                    reply = {0x12: self.prelogin, 0x10: self.login, 0x01: self.batch, 0x03: self.rpc, 0x0E: self.tm,
                             0x06: lambda d: done(0x20)}[typ](data)
                except Exception as e:
                    reply = error(e)
                self.send(reply)
        except (EOFError, ConnectionError):
            pass
        finally:
            if self.db:
                self.db.close()

    def prelogin(self, d):
        # VERSION 10.50.1600, ENCRYPTION not supported, INSTOPT, THREADID, MARS off
        opts = [(0, bytes([10, 50, 0x06, 0x40, 0, 0])), (1, b'\x02'), (2, b'\x00'), (3, b''), (4, b'\x00')]
        head, body = b'', b''
        for tok, val in opts:
            head += struct.pack('>BHH', tok, 5 * len(opts) + 1 + len(body), len(val))
            body += val
        return head + b'\xFF' + body

    def login(self, d):
        self.packet_size = struct.unpack_from('<I', d, 8)[0] or 4096
        def field(p):
            off, n = struct.unpack_from('<HH', d, p)
            return d[off:off + 2 * n].decode('utf-16-le')
        self.path = self.dbname = field(82) or field(68)  # AtchDBFile, else Database
        self.db = open_db(self.path)
        return (envchange(1, self.dbname, 'master') + message(0xAB, 5701, "Changed database context to '%s'." % self.dbname, 2)
                + envchange(7, COLLATION, b'') + envchange(2, 'us_english', '')
                + message(0xAB, 5703, 'Changed language setting to us_english.')
                + token(0xAD, b'\x01' + bytes.fromhex('74000004') + bvar('Microsoft SQL Server') + bytes([10, 50, 0x06, 0x40]))
                + envchange(4, str(self.packet_size), '4096') + done())

    def batch(self, d):
        return self.run(d[struct.unpack_from('<I', d)[0]:].decode('utf-16-le'), {}, 0xFD)

    def rpc(self, d):
        """sp_executesql (ProcID 10): statement, parameter declarations, then the parameters."""
        p = struct.unpack_from('<I', d)[0]
        if d[p:p + 4] != b'\xFF\xFF\x0A\x00':
            return message(0xAA, 2812, 'Only sp_executesql is supported.', 62, 16) + done(ERROR)
        p += 6
        params = []
        while p < len(d) and d[p] not in (0x80, 0xFF, 0xFE):
            name = d[p + 1:p + 1 + 2 * d[p]].decode('utf-16-le')
            p += 2 + 2 * d[p]
            t, plp = d[p], d[p + 1:p + 3] == b'\xFF\xFF'
            p += {0xA7: 8, 0xAF: 8, 0xE7: 8, 0xEF: 8, 0x28: 1, 0x63: 10}.get(t, 2)  # TYPE_INFO
            if t == 0x63:  # NTEXT, for texts over 4000 characters
                n = struct.unpack_from('<i', d, p)[0]
                raw, p = (d[p + 4:p + 4 + n] if n >= 0 else None), p + 4 + max(n, 0)
            elif plp:  # NVARCHAR(MAX), for texts over 4000 characters: chunks after an 8-byte length
                raw, p = (None, p + 8) if d[p:p + 8] == b'\xFF' * 8 else (b'', p + 8)
                while raw is not None and struct.unpack_from('<I', d, p)[0]:
                    n = struct.unpack_from('<I', d, p)[0]
                    raw, p = raw + d[p + 4:p + 4 + n], p + 4 + n
                p += 4 if raw is not None else 0
            elif t in (0xA7, 0xAF, 0xE7, 0xEF):
                n = struct.unpack_from('<H', d, p)[0]
                raw, p = (None if n == 0xFFFF else d[p + 2:p + 2 + n]), p + 2 + (0 if n == 0xFFFF else n)
            else:
                raw, p = (d[p + 1:p + 1 + d[p]] or None), p + 1 + d[p]
            params.append((name.lstrip('@'), decode_param(t, raw)))
        return self.run(params[0][1], dict(params[2:]), 0xFF) + b'\x79' + struct.pack('<i', 0) + done(0, 0xE0, 0, 0xFE)

    def tm(self, d):
        """Transaction manager request: begin (5), commit (7), rollback (8)."""
        req = struct.unpack_from('<H', d, struct.unpack_from('<I', d)[0])[0]
        if req == 5:
            self.db.execute('BEGIN IMMEDIATE')
            self.tx = struct.pack('<Q', next(TX_IDS))
            return envchange(8, self.tx, b'') + done()
        if req in (7, 8):
            if self.db.in_transaction:
                self.db.execute('COMMIT' if req == 7 else 'ROLLBACK')
            out, self.tx = envchange(9 if req == 7 else 10, b'', self.tx or bytes(8)), None
            return out + done()
        return done()

    def run(self, sql, args, tok):
        """Runs each statement of a batch or an sp_executesql call and answers its results."""
        out, stmts = b'', statements(sql)
        inproc = MORE if tok == 0xFF else 0
        for i, st in enumerate(stmts):
            try:
                out += self.execute(st, args, tok, MORE if i < len(stmts) - 1 else inproc)
            except Exception as e:
                return out + error(e, tok, inproc)
        return out or done(inproc, 0, 0, tok)

    def execute(self, st, args, tok, more):
        word = st.split(None, 1)[0].upper()
        if word == 'USE':
            old, self.dbname = self.dbname, re.sub(r'^\[|\]$', '', st[3:].strip()).replace(']]', ']')
            return envchange(1, self.dbname, old) + done(more, 0, 0, tok)
        if word == 'SET':
            return done(more, 0, 0, tok)
        if word in ('BACKUP', 'RESTORE'):
            # the database named by a path is that file, else this connection's; on RESTORE the
            # data file (not .ldf) of MOVE ... TO N'path' is the target
            s, lits = protect(st)
            name = re.match(r'\w+\s+DATABASE\s+\[((?:[^\]]|\]\])*)\]', s, re.I).group(1).replace(']]', ']')
            disk = literal(re.search(r'\bDISK\s*=\s*(\x01\d+\x01)', s, re.I).group(1), lits)
            dbfile = name if re.search(r'[/\\]|\.mdf$', name, re.I) else self.path
            for m in re.finditer(r'\bMOVE\s+\x01\d+\x01\s+TO\s+(\x01\d+\x01)', s, re.I):
                if not literal(m.group(1), lits).lower().endswith('.ldf'):
                    dbfile = literal(m.group(1), lits)
            copy_db(dbfile, disk) if word == 'BACKUP' else copy_db(disk, dbfile)
            return done(more, 0, 0, tok)
        cur = self.db.execute(rewrite(st), args)
        if cur.description:
            return resultset(cur, st, tok, more)
        return done(COUNT | more, {'INSERT': 0xC3, 'UPDATE': 0xC5, 'DELETE': 0xC4}.get(word, 0), max(cur.rowcount, 0), tok)

class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True

if __name__ == '__main__':
    with Server(('127.0.0.1', int(sys.argv[1])), Handler) as server:
        print('ready', server.server_address[1], flush=True)
        server.serve_forever()
