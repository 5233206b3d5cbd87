/*
 * Stand-in for Crdm32.dll, the database half of the RDM Server's ReaderLink API (the real
 * server can't be had on these machines). Each database is one text file,
 * <name in lower case>.rdm, in the folder that RDM_DATA_DIR names. Blank lines and lines
 * starting with # are skipped; numbers are decimal or 0x-hex.
 *   R <type> <slot> <hex>        a record of that type, in file <type> at <slot>
 *   F <field> <offset> <length>  a field of the record type <field> >> 16
 *   S <set> <type>:<slot> <type>:<slot>   a member (second) of an owner (first) in <set>
 * A DB_ADDR is file, slothi, slotlo, 2 bytes each: file = type, slot = slothi << 16 | slotlo.
 * Each open database keeps its own current record, scan position and set currencies.
 * Only the calls RDMServices and the record classes make.
 */
#include <ctype.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define S_OKAY 0
#define S_EOS 1      /* end of set, or not a member */
#define S_NOTFOUND 2
#define E_NODB -1    /* no such database, or a handle that is not open */
#define E_NOCR -2    /* no current record (or owner) */
#define E_TYPE -3    /* record of another type, or an unknown field or set */
#define E_FILE -4    /* a line of the .rdm file that can't be read */
#define MAXSETS 64

typedef struct { int type; uint32_t slot; uint8_t *data; size_t len; } record;
typedef struct { int32_t field; size_t offset, length; } field;
typedef struct { int set, owner, member; } membership; /* record indexes */

typedef struct {
    record *recs; int nrecs;
    field *fields; int nfields;
    membership *members; int nmembers;
    int current, scan;
    int owner[MAXSETS], member[MAXSETS]; /* a record index; a membership index */
} database;

static database **dbs;
static int ndbs;

static database *get_db(uint32_t h)
{
    return h >= 1 && h <= (uint32_t)ndbs ? dbs[h - 1] : NULL;
}

static int parse_number(const char *s, char **end, unsigned long *out)
{
    int hex = s[0] == '0' && (s[1] == 'x' || s[1] == 'X');
    if (!isdigit((unsigned char)s[0]))
        return 0;
    *out = strtoul(s, end, hex ? 16 : 10);
    return 1;
}

static int find_record(database *db, int type, uint32_t slot)
{
    for (int i = 0; i < db->nrecs; i++)
        if (db->recs[i].type == type && db->recs[i].slot == slot)
            return i;
    return -1;
}

static field *find_field(database *db, int32_t f)
{
    for (int i = 0; i < db->nfields; i++)
        if (db->fields[i].field == f)
            return &db->fields[i];
    return NULL;
}

static int parse_addr(database *db, char *s, char **end)
{
    unsigned long type, slot;
    if (!parse_number(s, end, &type) || **end != ':' || !parse_number(*end + 1, end, &slot))
        return -2;
    return find_record(db, (int)type, (uint32_t)slot);
}

static int parse_line(database *db, char *line)
{
    char *p = line + 1, *end;
    unsigned long a, b, c;
    while (isspace((unsigned char)*p)) p++;

    if (line[0] == 'R') {
        record r;
        if (!parse_number(p, &end, &a) || !parse_number(end + strspn(end, " \t"), &end, &b))
            return 0;
        p = end + strspn(end, " \t");
        r.type = (int)a; r.slot = (uint32_t)b;
        r.len = strcspn(p, " \t\r\n") / 2;
        r.data = malloc(r.len + 1);
        for (size_t i = 0; i < r.len; i++)
            if (sscanf(p + 2 * i, "%2hhx", &r.data[i]) != 1) {
                free(r.data);
                return 0;
            }
        db->recs = realloc(db->recs, (db->nrecs + 1) * sizeof(record));
        db->recs[db->nrecs++] = r;
        return 1;
    }
    if (line[0] == 'F') {
        if (!parse_number(p, &end, &a) || !parse_number(end + strspn(end, " \t"), &end, &b) ||
            !parse_number(end + strspn(end, " \t"), &end, &c))
            return 0;
        db->fields = realloc(db->fields, (db->nfields + 1) * sizeof(field));
        db->fields[db->nfields++] = (field){ (int32_t)a, b, c };
        return 1;
    }
    if (line[0] == 'S') {
        membership m;
        if (!parse_number(p, &end, &a) || a >= MAXSETS)
            return 0;
        m.set = (int)a;
        m.owner = parse_addr(db, end + strspn(end, " \t"), &end);
        m.member = parse_addr(db, end + strspn(end, " \t"), &end);
        if (m.owner < 0 || m.member < 0)
            return 0;
        db->members = realloc(db->members, (db->nmembers + 1) * sizeof(membership));
        db->members[db->nmembers++] = m;
        return 1;
    }
    return 0;
}

static void free_db(database *db)
{
    if (db == NULL)
        return;
    for (int i = 0; i < db->nrecs; i++)
        free(db->recs[i].data);
    free(db->recs); free(db->fields); free(db->members); free(db);
}

/* Loads <RDM_DATA_DIR>/<name in lower case>.rdm; a handle > 0 into db. */
int16_t d_iopen(const char *name, const char *mode, uint16_t hSess, uint32_t *db_handle)
{
    const char *dir = getenv("RDM_DATA_DIR");
    char path[4096], *line = NULL;
    size_t n, cap = 0;
    FILE *f;
    database *db;
    (void)mode; (void)hSess;

    if (dir == NULL || strchr(name, '/') != NULL)
        return E_NODB;
    n = (size_t)snprintf(path, sizeof path, "%s/%s.rdm", dir, name);
    for (size_t i = strlen(dir) + 1; i < n; i++)
        path[i] = (char)tolower((unsigned char)path[i]);
    if ((f = fopen(path, "r")) == NULL)
        return E_NODB;

    db = calloc(1, sizeof(database));
    db->current = db->scan = -1;
    for (int s = 0; s < MAXSETS; s++)
        db->owner[s] = db->member[s] = -1;
    while (getline(&line, &cap, f) != -1) {
        if (line[strspn(line, " \t\r\n")] == '\0' || line[0] == '#')
            continue;
        if (!parse_line(db, line)) {
            free(line);
            fclose(f);
            free_db(db);
            return E_FILE;
        }
    }
    free(line);
    fclose(f);

    dbs = realloc(dbs, (ndbs + 1) * sizeof(database *));
    dbs[ndbs++] = db;
    *db_handle = (uint32_t)ndbs;
    return S_OKAY;
}

int16_t d_iclose(uint32_t h)
{
    database *db = get_db(h);
    if (db == NULL)
        return E_NODB;
    free_db(db);
    dbs[h - 1] = NULL;
    return S_OKAY;
}

int16_t d_close(uint16_t hSess)
{
    (void)hSess;
    for (int i = 0; i < ndbs; i++)
        free_db(dbs[i]);
    free(dbs);
    dbs = NULL;
    ndbs = 0;
    return S_OKAY;
}

/* The type's first record becomes current and the scan position. */
int16_t d_recfrst(int16_t type, uint32_t h)
{
    database *db = get_db(h);
    if (db == NULL)
        return E_NODB;
    for (int i = 0; i < db->nrecs; i++)
        if (db->recs[i].type == type) {
            db->current = db->scan = i;
            return S_OKAY;
        }
    return S_NOTFOUND;
}

/* The scan's next record of its type, whatever became current in between. */
int16_t d_recnext(uint32_t h)
{
    database *db = get_db(h);
    if (db == NULL)
        return E_NODB;
    if (db->scan < 0)
        return E_NOCR;
    for (int i = db->scan + 1; i < db->nrecs; i++)
        if (db->recs[i].type == db->recs[db->scan].type) {
            db->current = db->scan = i;
            return S_OKAY;
        }
    return S_NOTFOUND;
}

int16_t d_recread(int16_t type, uint8_t *buf, uint32_t h)
{
    database *db = get_db(h);
    if (db == NULL)
        return E_NODB;
    if (db->current < 0)
        return E_NOCR;
    if (db->recs[db->current].type != type)
        return E_TYPE;
    memcpy(buf, db->recs[db->current].data, db->recs[db->current].len);
    return S_OKAY;
}

static void put_addr(uint8_t *buf, const record *r)
{
    uint16_t a[3] = { (uint16_t)r->type, (uint16_t)(r->slot >> 16), (uint16_t)(r->slot & 0xFFFF) };
    memcpy(buf, a, sizeof a);
}

int16_t d_crget(uint8_t *buf, uint32_t h)
{
    database *db = get_db(h);
    if (db == NULL)
        return E_NODB;
    if (db->current < 0)
        return E_NOCR;
    put_addr(buf, &db->recs[db->current]);
    return S_OKAY;
}

/* addr points at file, slothi, slotlo; that record becomes current. */
int16_t d_crset(const uint16_t *addr, uint32_t h)
{
    database *db = get_db(h);
    int i;
    if (db == NULL)
        return E_NODB;
    if ((i = find_record(db, addr[0], (uint32_t)addr[1] << 16 | addr[2])) < 0)
        return E_NOCR;
    db->current = i;
    return S_OKAY;
}

/* A field's bytes of the current record; a record that ends before the field reads as zeros. */
int16_t d_crread(int32_t f, uint8_t *buf, uint32_t h)
{
    database *db = get_db(h);
    field *fd;
    record *r;
    if (db == NULL)
        return E_NODB;
    if (db->current < 0)
        return E_NOCR;
    r = &db->recs[db->current];
    if ((fd = find_field(db, f)) == NULL || r->type != f >> 16)
        return E_TYPE;
    memset(buf, 0, fd->length);
    if (fd->offset < r->len)
        memcpy(buf, r->data + fd->offset, r->len - fd->offset < fd->length ? r->len - fd->offset : fd->length);
    return S_OKAY;
}

/* The first record of the field's type whose field bytes equal the key's first bytes. */
int16_t d_keyfind(int32_t f, const uint8_t *key, uint32_t h)
{
    database *db = get_db(h);
    field *fd;
    if (db == NULL)
        return E_NODB;
    if ((fd = find_field(db, f)) == NULL)
        return E_TYPE;
    for (int i = 0; i < db->nrecs; i++) {
        record *r = &db->recs[i];
        if (r->type == f >> 16 && fd->offset + fd->length <= r->len &&
            memcmp(r->data + fd->offset, key, fd->length) == 0) {
            db->current = i;
            return S_OKAY;
        }
    }
    return S_NOTFOUND;
}

static database *get_set(uint32_t h, int16_t set, int16_t *status)
{
    database *db = get_db(h);
    *status = db == NULL ? E_NODB : set < 0 || set >= MAXSETS ? E_TYPE : S_OKAY;
    return *status == S_OKAY ? db : NULL;
}

/* The current record becomes the set's current owner; its current member is cleared. */
int16_t d_setor(int16_t set, uint32_t h)
{
    int16_t st;
    database *db = get_set(h, set, &st);
    if (db == NULL)
        return st;
    if (db->current < 0)
        return E_NOCR;
    db->owner[set] = db->current;
    db->member[set] = -1;
    return S_OKAY;
}

/* The owner's next member becomes current record and current member. */
int16_t d_findnm(int16_t set, uint32_t h)
{
    int16_t st;
    database *db = get_set(h, set, &st);
    if (db == NULL)
        return st;
    if (db->owner[set] < 0)
        return E_NOCR;
    for (int i = db->member[set] + 1; i < db->nmembers; i++)
        if (db->members[i].set == set && db->members[i].owner == db->owner[set]) {
            db->member[set] = i;
            db->current = db->members[i].member;
            return S_OKAY;
        }
    return S_EOS;
}

static int membership_of_current(database *db, int16_t set)
{
    for (int i = 0; i < db->nmembers; i++)
        if (db->members[i].set == set && db->members[i].member == db->current)
            return i;
    return -1;
}

/* 0 if the current record is a member in the set, else 1. */
int16_t d_ismember(int16_t set, uint32_t h)
{
    int16_t st;
    database *db = get_set(h, set, &st);
    if (db == NULL)
        return st;
    return membership_of_current(db, set) >= 0 ? S_OKAY : S_EOS;
}

/* The current record becomes the set's current member, and its owner the current owner;
 * 1 if it is no member. */
int16_t d_setmr(int16_t set, uint32_t h)
{
    int16_t st;
    int m;
    database *db = get_set(h, set, &st);
    if (db == NULL)
        return st;
    if ((m = membership_of_current(db, set)) < 0)
        return S_EOS;
    db->member[set] = m;
    db->owner[set] = db->members[m].owner;
    return S_OKAY;
}

/* The set's current owner becomes the current record. */
int16_t d_findco(int16_t set, uint32_t h)
{
    int16_t st;
    database *db = get_set(h, set, &st);
    if (db == NULL)
        return st;
    if (db->owner[set] < 0)
        return E_NOCR;
    db->current = db->owner[set];
    return S_OKAY;
}

/* One user: every lock is granted at once. */
int16_t d_crlock(const char *ltype, uint32_t h) { (void)ltype; (void)h; return S_OKAY; }
int16_t d_crfree(uint32_t h) { (void)h; return S_OKAY; }
int16_t d_rtlock(int16_t type, const char *ltype, uint32_t h) { (void)type; (void)ltype; (void)h; return S_OKAY; }
int16_t d_rtfree(int16_t type, uint32_t h) { (void)type; (void)h; return S_OKAY; }
int16_t d_cslock(int16_t set, const char *ltype, uint32_t h) { (void)set; (void)ltype; (void)h; return S_OKAY; }
int16_t d_csfree(int16_t set, uint32_t h) { (void)set; (void)h; return S_OKAY; }
