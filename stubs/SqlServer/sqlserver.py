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

# ---- tokens ---------------------------------------------------------------------------------
def bvar(s):
    return bytes([len(s)]) + s.encode('utf-16-le')

def usvar(s):
    return struct.pack('<H', len(s)) + s.encode('utf-16-le')

def token(t, body):
    return bytes([t]) + struct.pack('<H', len(body)) + body

def envchange(typ, new, old):
    if isinstance(new, str):
        return token(0xE3, bytes([typ]) + bvar(new) + bvar(old))
    return token(0xE3, bytes([typ, len(new)]) + new + bytes([len(old)]) + old)

def message(tok, number, msg, state=1, cls=0):
    return token(tok, struct.pack('<iBB', number, state, cls) + usvar(msg) + bvar('SQLSTUB') + bvar('') + struct.pack('<i', 1))

def done(status=0, curcmd=0, rows=0, tok=0xFD):
    return bytes([tok]) + struct.pack('<HHQ', status, curcmd, rows)

MORE, ERROR, COUNT = 0x01, 0x02, 0x10

# ---- values ---------------------------------------------------------------------------------
def dt_text(dt):
    """Dates and times are kept in SQLite as this one text form, so they compare as text."""
    return dt.strftime('%Y-%m-%d %H:%M:%S.') + '%03d' % (dt.microsecond // 1000)

def parse_dt(s):
    return datetime.datetime.fromisoformat(s.strip().replace('T', ' '))

def decode_param(t, scale, raw):
    """Parameter value from its TDS type as it is bound for SQLite."""
    if raw is None:
        return None
    if t in (0xE7, 0xEF, 0x63):
        return raw.decode('utf-16-le')
    if t in (0xA7, 0xAF, 0x23):
        return raw.decode('cp1252', 'replace')
    if t in (0x30, 0x34, 0x38, 0x7F, 0x26, 0x32, 0x68):
        return int.from_bytes(raw, 'little', signed=t != 0x30 and len(raw) > 1)
    if t in (0x3D, 0x6F, 0x3A):
        if len(raw) == 4:
            days, mins = struct.unpack('<HH', raw)
            return dt_text(EPOCH + datetime.timedelta(days=days, minutes=mins))
        days, ticks = struct.unpack('<iI', raw)
        return dt_text(EPOCH + datetime.timedelta(days=days, microseconds=round(ticks * 1e6 / 300)))
    if t == 0x28:
        return dt_text(datetime.datetime(1, 1, 1) + datetime.timedelta(days=int.from_bytes(raw, 'little')))
    if t == 0x2A:
        n = len(raw) - 3
        return dt_text(datetime.datetime(1, 1, 1) + datetime.timedelta(days=int.from_bytes(raw[n:], 'little'),
                       microseconds=int.from_bytes(raw[:n], 'little') * 10 ** (6 - scale)))
    if t in (0x3B, 0x3E, 0x6D):
        return struct.unpack('<f' if len(raw) == 4 else '<d', raw)[0]
    if t in (0x6A, 0x6C, 0x37, 0x3F):
        return (1 if raw[0] else -1) * int.from_bytes(raw[1:], 'little') / 10 ** scale
    return raw

# Result column types: TYPEINFO in COLMETADATA and the value encoder of a ROW.
def int_col(n):
    return bytes([0x26, n]), lambda v: bytes([n]) + int(v).to_bytes(n, 'little', signed=True)

def dt_value(v):
    dt = parse_dt(v)
    day = datetime.datetime(dt.year, dt.month, dt.day)
    return b'\x08' + struct.pack('<iI', (day - EPOCH).days, round((dt - day).total_seconds() * 300))

def str_value(v):
    b = str(v).encode('utf-16-le')
    return struct.pack('<H', len(b)) + b

TYPES = {
    'bigint': int_col(8), 'int': int_col(4), 'smallint': int_col(2), 'tinyint': int_col(1),
    'bit': (b'\x68\x01', lambda v: b'\x01' + bytes([1 if int(v) else 0])),
    'datetime': (b'\x6F\x08', dt_value),
    'float': (b'\x6D\x08', lambda v: b'\x08' + struct.pack('<d', float(v))),
    'nvarchar': (b'\xE7\x40\x1F' + COLLATION, str_value),
}
# SQLite declared type (first word) -> result type. INTEGER is only the identity key, a BigInt.
DECL = {'BIGINT': 'bigint', 'INTEGER': 'bigint', 'INT': 'int', 'SMALLINT': 'smallint', 'TINYINT': 'tinyint',
        'BIT': 'bit', 'DATE': 'datetime', 'DATETIME': 'datetime', 'DATETIME2': 'datetime', 'SMALLDATETIME': 'datetime',
        'FLOAT': 'float', 'REAL': 'float', 'CHAR': 'nvarchar', 'NCHAR': 'nvarchar', 'VARCHAR': 'nvarchar',
        'NVARCHAR': 'nvarchar', 'TEXT': 'nvarchar', 'NTEXT': 'nvarchar'}
SCHEMA_TYPES = {}  # column name -> result type, from the schema's tables
NULLS = {'bigint': b'\x00', 'int': b'\x00', 'smallint': b'\x00', 'tinyint': b'\x00', 'bit': b'\x00',
         'datetime': b'\x00', 'float': b'\x00', 'nvarchar': b'\xFF\xFF'}

class Typed:
    """A value read from a table column, tagged with the column's declared type."""
    __slots__ = ('type', 'value')

    def __init__(self, type, value):
        self.type, self.value = type, value

for _decl, _type in DECL.items():
    sqlite3.register_converter(_decl, lambda b, t=_type: Typed(t, b.decode()))

# ---- T-SQL -> SQLite ----------------------------------------------------------------------------
STRING = re.compile(r"N?'((?:[^']|'')*)'")

def protect(sql):
    """Swaps string literals for \\x01n\\x01 marks so rewrites leave them alone; N'' loses its N."""
    lits = []
    def keep(m):
        lits.append("'" + m.group(1) + "'")
        return '\x01%d\x01' % (len(lits) - 1)
    return STRING.sub(keep, sql), lits

def restore(sql, lits):
    return re.sub('\x01(\\d+)\x01', lambda m: lits[int(m.group(1))], sql)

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
            if c == '(':
                depth += 1
            elif c == ')':
                depth -= 1
            elif c == ',' and depth == 1:
                args.append(s[start:i])
                start = i + 1
            i += 1
        args.append(s[start:i - 1])
        out += s[pos:m.start()] + fn([calls(a, name, fn).strip() for a in args])
        pos = i

PARTS = {'YEAR': '%Y', 'YY': '%Y', 'MONTH': '%m', 'MM': '%m', 'DAY': '%d', 'DD': '%d', 'HOUR': '%H',
         'MINUTE': '%M', 'SECOND': '%S', 'DAYOFYEAR': '%j'}
ADD_UNITS = {'YEAR': 'years', 'MONTH': 'months', 'DAY': 'days', 'HOUR': 'hours', 'MINUTE': 'minutes',
             'SECOND': 'seconds', 'MS': 'seconds', 'MILLISECOND': 'seconds'}

def datepart(a):
    p = a[0].upper()
    if p in ('WEEKDAY', 'DW'):
        return "(CAST(strftime('%%w', %s) AS INTEGER) + 1)" % a[1]
    return "CAST(strftime('%s', %s) AS INTEGER)" % (PARTS[p], a[1])

def dateadd(a):
    p = a[0].upper()
    n = '(%s) / 1000.0' % a[1] if p in ('MS', 'MILLISECOND') else a[1]
    return "strftime('%%Y-%%m-%%d %%H:%%M:%%f', %s, (%s) || ' %s')" % (a[2], n, ADD_UNITS[p])

def convert(a):
    t = a[0].split('(')[0].upper()
    if t == 'DATE':
        return "(substr(%s, 1, 10) || ' 00:00:00.000')" % a[1]
    if DECL.get(t) == 'datetime':
        return a[1]
    return 'CAST(%s AS %s)' % (a[1], {'nvarchar': 'TEXT', 'float': 'REAL'}.get(DECL.get(t), 'INTEGER' if DECL.get(t) else 'NUMERIC'))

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
    s = re.sub(r'\bGETDATE\s*\(\s*\)', "strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime')", s, flags=re.I)
    s = calls(s, 'DATEPART', datepart)
    s = calls(s, 'DATEADD', dateadd)
    s = calls(s, 'CONVERT', convert)
    s = calls(s, 'ISNULL', lambda a: 'IFNULL(%s)' % ', '.join(a))
    s = calls(s, 'LEN', lambda a: 'LENGTH(RTRIM(%s))' % a[0])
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
        elif c == '%':
            rx += '.*'
        elif c == '_':
            rx += '.'
        elif c == '[' and ']' in pattern[i + 1:]:
            j = pattern.index(']', i + 2 if pattern[i + 1:i + 2] == ']' else i + 1)
            body = pattern[i + 1:j]
            rx += '[' + ('^' + body[1:] if body.startswith('^') else body).replace('\\', '\\\\') + ']'
            i = j
        else:
            rx += re.escape(c)
        i += 1
    return re.fullmatch(rx, str(value), re.I | re.S) is not None

SPLIT = re.compile(r'\b(SELECT|INSERT|UPDATE|DELETE|BACKUP|RESTORE|USE|SET|DECLARE)\b|[();]', re.I)

def statements(sql):
    """Splits a batch into statements; LINQ to SQL separates them by line breaks, not semicolons."""
    s, lits = protect(sql)
    out, start, depth = [], 0, 0
    for m in SPLIT.finditer(s):
        tok = m.group(0).upper()
        if tok == '(':
            depth += 1
        elif tok == ')':
            depth -= 1
        elif depth == 0:
            cur = s[start:m.start()].strip().upper()
            first = cur.split(None, 1)[0] if cur else ''
            union = re.search(r'\b(UNION|ALL|EXCEPT|INTERSECT)\s*$', cur)
            if tok == ';' or (cur and not union and not (tok == 'SET' and first == 'UPDATE')
                              and not (tok == 'SELECT' and first == 'INSERT' and 'VALUES' not in cur)):
                out.append(s[start:m.start()])
                start = m.start() + (tok == ';')
    out.append(s[start:])
    return [restore(x, lits).strip() for x in out if x.strip()]

def item_type(expr, sql, depth=0):
    """Result type of a select-list expression that is not a plain table column."""
    e = re.sub(r'\s+AS\s+\[[^\]]*\]\s*$', '', expr.strip(), flags=re.I).strip()
    while e.startswith('(') and e.endswith(')'):
        e = e[1:-1].strip()
    m = re.match(r'(\w+)\s*\(', e)
    f = m.group(1).upper() if m else ''
    if f == 'CONVERT':
        return DECL.get(re.match(r'CONVERT\s*\(\s*(\w+)', e, re.I).group(1).upper())
    if f == 'COUNT_BIG':
        return 'bigint'
    if f in ('COUNT', 'DATEPART', 'UNICODE', 'LEN', 'CHARINDEX', 'DATALENGTH'):
        return 'int'
    m = re.search(r'\[(\w+)\]\s*\)?$', e)
    if not m or depth > 5:
        return None
    # a column or an aggregate of one: an alias given in a subquery, or a column of the schema
    for s in re.finditer(r'\bSELECT\b', sql, re.I):
        for it in select_items(sql[s.start():]):
            a = re.search(r'\s+AS\s+\[(\w+)\]\s*$', it, re.I)
            if a and a.group(1) == m.group(1) and it.strip() != expr.strip():
                return item_type(it, sql, depth + 1)
    return SCHEMA_TYPES.get(m.group(1).upper())

def select_items(sql):
    """Top-level select-list expressions of a SELECT statement."""
    s, lits = protect(sql)
    m = re.match(r'\s*SELECT\s+(DISTINCT\s+)?(TOP\s*(\([^()]*\)|\d+)\s*)?', s, re.I)
    if not m:
        return []
    items, depth, start = [], 0, m.end()
    for t in re.finditer(r'[(),]|\bFROM\b', s[m.end():], re.I):
        i = m.end() + t.start()
        c = t.group(0)
        if c == '(':
            depth += 1
        elif c == ')':
            depth -= 1
        elif depth == 0:
            items.append(restore(s[start:i], lits))
            start = i + 1
            if c.upper() == 'FROM':
                return items
    items.append(restore(s[start:], lits))
    return items

def column_type(values, expr, sql):
    for v in values:
        if isinstance(v, Typed):
            return v.type
    t = expr and item_type(expr, sql)
    if t:
        return t
    for v in values:
        if isinstance(v, int):
            return 'int' if all(not isinstance(x, int) or -2 ** 31 <= x < 2 ** 31 for x in values) else 'bigint'
        if isinstance(v, float):
            return 'float'
        if isinstance(v, str) and re.fullmatch(r'\d{4}-\d\d-\d\d \d\d:\d\d:\d\d(\.\d+)?', v):
            return 'datetime'
    return 'nvarchar'

def resultset(cur, rows, sql, tok, more):
    names = [d[0] for d in cur.description]
    items = select_items(sql)
    types = [column_type([r[i] for r in rows], items[i] if len(items) == len(names) else None, sql)
             for i in range(len(names))]
    out = bytearray(b'\x81' + struct.pack('<H', len(names)))
    for n, t in zip(names, types):
        out += struct.pack('<IH', 0, 0x0001) + TYPES[t][0] + bvar(n)
    for r in rows:
        out += b'\xD1'
        for v, t in zip(r, types):
            v = v.value if isinstance(v, Typed) else v
            out += NULLS[t] if v is None else TYPES[t][1](v)
    return bytes(out + done(COUNT | more, 0xC1, len(rows), tok))

# ---- database files ---------------------------------------------------------------------------
def open_db(path):
    """Opens the SQLite file; a new or empty one first gets the schema's tables."""
    with INIT_LOCK:
        db = sqlite3.connect(path, timeout=30, isolation_level=None, check_same_thread=False,
                             detect_types=sqlite3.PARSE_DECLTYPES)
        if not db.execute("SELECT count(*) FROM sqlite_master").fetchone()[0]:
            with open(SCHEMA, encoding='utf-8') as f:
                db.executescript(f.read())
        if not SCHEMA_TYPES:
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
        if not s.execute("SELECT count(*) FROM sqlite_master").fetchone()[0]:
            raise sqlite3.DatabaseError("'%s' is not a database backup" % src)
        s.backup(d)
    finally:
        s.close()
        d.close()

def unq(name):
    return name.strip()[1:-1].replace(']]', ']') if name.strip().startswith('[') else name.strip()

# ---- connections ------------------------------------------------------------------------------
class Handler(socketserver.BaseRequestHandler):
    def setup(self):
        self.db = self.tx = None
        self.packet_size = 4096
        self.spid = 51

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
            self.request.sendall(struct.pack('>BBHHBB', 4, i == len(chunks) - 1, len(c) + 8, self.spid, (i + 1) % 256, 0) + c)

    def handle(self):
        try:
            while True:
                data, typ, status = b'', None, 0
                while True:
                    t, st, length = struct.unpack('>BBH', self.recv(4))
                    self.recv(4)
                    data += self.recv(length - 8)
                    typ, status = typ or t, status | st
                    if st & 1:
                        break
                try:
                    if status & 0x08 and self.db.in_transaction and not self.tx:
                        self.db.execute('ROLLBACK')  # a pooled connection handed out again
                    reply = {0x12: self.prelogin, 0x10: self.login, 0x01: self.batch, 0x03: self.rpc, 0x0E: self.tm,
                             0x06: lambda d: done(0x20)}[typ](data)
                except Exception as e:
                    reply = message(0xAA, 50000, 'Unsupported request %r' % e if isinstance(e, KeyError) else str(e), 1, 16) + done(ERROR)
                self.send(reply)
        except (EOFError, ConnectionError):
            pass
        finally:
            if self.db:
                self.db.close()

    def prelogin(self, d):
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
        self.path = field(82) or field(68)
        self.dbname = self.path or 'master'
        self.db = open_db(self.path)
        return (envchange(1, self.dbname, 'master') + message(0xAB, 5701, "Changed database context to '%s'." % self.dbname, 2)
                + envchange(7, COLLATION, b'') + envchange(2, 'us_english', '')
                + message(0xAB, 5703, 'Changed language setting to us_english.') + token(0xAD, b'\x01' + bytes.fromhex('74000004')
                + bvar('Microsoft SQL Server') + bytes([10, 50, 0x06, 0x40])) + envchange(4, str(self.packet_size), '4096') + done())

    def batch(self, d):
        n = struct.unpack_from('<I', d)[0]
        return self.run(d[n:].decode('utf-16-le'), {}, 0xFD)

    def rpc(self, d):
        p = struct.unpack_from('<I', d)[0]
        nl = struct.unpack_from('<H', d, p)[0]
        if nl != 0xFFFF or struct.unpack_from('<H', d, p + 2)[0] != 10:
            return message(0xAA, 2812, 'Only sp_executesql is supported.', 62, 16) + done(ERROR)
        p += 6
        params = []
        while p < len(d) and d[p] not in (0x80, 0xFF, 0xFE):
            name = d[p + 1:p + 1 + 2 * d[p]].decode('utf-16-le')
            p += 2 + 2 * d[p]
            t, scale, p = self.typeinfo(d, p)
            raw, p = self.value(d, p, t)
            params.append((name, decode_param(t, scale, raw)))
        args = {n.lstrip('@'): v for n, v in params[2:]}
        return self.run(params[0][1], args, 0xFF) + b'\x79' + struct.pack('<i', 0) + done(0, 0xE0, 0, 0xFE)

    @staticmethod
    def typeinfo(d, p):
        t, scale = d[p], 0
        p += 1
        if t in (0x26, 0x68, 0x6D, 0x6E, 0x6F, 0x24):
            p += 1
        elif t in (0x37, 0x3F, 0x6A, 0x6C):
            scale = d[p + 2]
            p += 3
        elif t in (0x29, 0x2A, 0x2B):
            scale = d[p]
            p += 1
        elif t in (0xA5, 0xA7, 0xAD, 0xAF, 0xE7, 0xEF):
            t = t | (0x100 if struct.unpack_from('<H', d, p)[0] == 0xFFFF else 0)
            p += 2 + (5 if t & 0xFF in (0xA7, 0xAF, 0xE7, 0xEF) else 0)
        elif t in (0x22, 0x23, 0x63):
            p += 4 + (5 if t != 0x22 else 0)
        return t, scale, p

    @staticmethod
    def value(d, p, t):
        fixed = {0x1F: 0, 0x30: 1, 0x32: 1, 0x34: 2, 0x38: 4, 0x3A: 4, 0x3B: 4, 0x3C: 8, 0x3D: 8, 0x3E: 8, 0x7A: 4, 0x7F: 8}
        if t in fixed:
            return (d[p:p + fixed[t]] if t else None), p + fixed[t]
        if t & 0x100:  # PLP: (MAX) types
            if struct.unpack_from('<Q', d, p)[0] == 0xFFFFFFFFFFFFFFFF:
                return None, p + 8
            raw, p = b'', p + 8
            while True:
                n = struct.unpack_from('<I', d, p)[0]
                p += 4
                if not n:
                    return raw, p
                raw += d[p:p + n]
                p += n
        if t in (0xA5, 0xA7, 0xAD, 0xAF, 0xE7, 0xEF):
            n = struct.unpack_from('<H', d, p)[0]
            return (None, p + 2) if n == 0xFFFF else (d[p + 2:p + 2 + n], p + 2 + n)
        if t in (0x22, 0x23, 0x63):
            if not d[p]:
                return None, p + 1
            p += 1 + d[p] + 8
            n = struct.unpack_from('<I', d, p)[0]
            return d[p + 4:p + 4 + n], p + 4 + n
        n = d[p]
        return (d[p + 1:p + 1 + n] if n else None), p + 1 + n

    def tm(self, d):
        p = struct.unpack_from('<I', d)[0]
        req = struct.unpack_from('<H', d, p)[0]
        if req == 5:
            self.db.execute('BEGIN IMMEDIATE')
            self.tx = struct.pack('<Q', next(TX_IDS))
            return envchange(8, self.tx, b'') + done()
        if req in (7, 8):
            if self.db.in_transaction:
                self.db.execute('COMMIT' if req == 7 else 'ROLLBACK')
            out, self.tx = envchange(9 if req == 7 else 10, b'', self.tx or bytes(8)), None
            q = p + 3 + 2 * d[p + 2]
            if q < len(d) and d[q] & 1:
                return out + self.tm(d[:p] + b'\x05\x00' + d[q + 1:])
            return out + done()
        return done()

    def run(self, sql, args, tok):
        """Runs each statement of a batch or an sp_executesql call and answers its results."""
        out = b''
        stmts = statements(sql)
        for i, st in enumerate(stmts):
            more = MORE if i < len(stmts) - 1 or tok == 0xFF else 0
            try:
                out += self.execute(st, args, tok, more)
            except Exception as e:
                num = 2627 if 'UNIQUE' in str(e) else 547 if 'FOREIGN KEY' in str(e) else 50000
                return out + message(0xAA, num, str(e), 1, 16) + done(ERROR | (MORE if tok == 0xFF else 0), 0, 0, tok)
        return out or done(MORE if tok == 0xFF else 0, 0, 0, tok)

    def execute(self, st, args, tok, more):
        word = st.split(None, 1)[0].upper()
        if word == 'USE':
            old, self.dbname = self.dbname, unq(st[3:].strip().rstrip(';'))
            return envchange(1, self.dbname, old) + done(more, 0, 0, tok)
        if word in ('SET', 'DECLARE'):
            return done(more, 0, 0, tok)
        if word in ('BACKUP', 'RESTORE'):
            s, lits = protect(st)
            name = unq(re.match(r'\w+\s+DATABASE\s+(\[(?:[^\]]|\]\])*\]|\S+)', s, re.I).group(1))
            disk = restore(re.search(r'\bDISK\s*=\s*(\x01\d+\x01)', s, re.I).group(1), lits)[1:-1].replace("''", "'")
            dbfile = name if re.search(r'[/\\]|\.mdf$', name, re.I) else self.path
            if word == 'BACKUP':
                copy_db(dbfile, disk)
            else:
                for m in re.finditer(r'\bMOVE\s+\x01\d+\x01\s+TO\s+(\x01\d+\x01)', s, re.I):
                    target = restore(m.group(1), lits)[1:-1].replace("''", "'")
                    if not re.search(r'_log\.ldf$|\.ldf$', target, re.I):
                        dbfile = target
                copy_db(disk, dbfile)
            return done(more, 0, 0, tok)
        sqlst = rewrite(st)
        cur = self.db.execute(sqlst, args)
        if cur.description:
            return resultset(cur, cur.fetchall(), st, tok, more)
        return done(COUNT | more, {'INSERT': 0xC3, 'UPDATE': 0xC5, 'DELETE': 0xC4}.get(word, 0), max(cur.rowcount, 0), tok)

class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True

if __name__ == '__main__':
    with Server(('127.0.0.1', int(sys.argv[1])), Handler) as server:
        print('ready', server.server_address[1], flush=True)
        server.serve_forever()
