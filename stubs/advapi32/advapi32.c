/* Stand-in for Windows' advapi32 account-rights (LSA) functions, built to libadvapi32.so for Mono on Linux; test scaffolding, not product code. */
/*
 * Rights live in a text file, one "ACCOUNT<TAB>Right" pair per line; path from $LSA_RIGHTS_FILE,
 * else ./lsa_rights.txt. Account names compare case-insensitively (ASCII), right names exactly.
 * Mono on Linux marshals CharSet.Auto strings / StringBuilder as UTF-8 char*, and
 * Marshal.PtrToStringAuto reads UTF-8 (SystemDefaultCharSize == 1), so rights are returned as UTF-8.
 * SetLastError=true makes Mono read errno after the call, so errno carries the Win32 error code.
 */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>

#define STATUS_SUCCESS               0x00000000u
#define STATUS_INVALID_PARAMETER     0xC000000Du
#define STATUS_NO_MEMORY             0xC0000017u
#define STATUS_ACCESS_DENIED         0xC0000022u
#define STATUS_OBJECT_NAME_NOT_FOUND 0xC0000034u
#define ERROR_INSUFFICIENT_BUFFER    122
#define ERROR_NONE_MAPPED            1332
#define SID_MAGIC "LSASTUB-SID:"     /* fake SID = magic + account name as given + NUL */
#define SID_MAGIC_LEN (sizeof SID_MAGIC - 1)

/* 64-bit layout: USHORT(2) + USHORT(2) + 4 bytes padding + 8-byte pointer = 16 bytes, as Marshal.SizeOf. */
typedef struct { uint16_t Length; uint16_t MaximumLength; void *Buffer; } LSA_UNICODE_STRING;

static int policy_token;

static const char *rights_file(void)
{
    const char *p = getenv("LSA_RIGHTS_FILE");
    return (p && *p) ? p : "lsa_rights.txt";
}

static const char *sid_name(const void *sid)
{
    if (!sid || memcmp(sid, SID_MAGIC, SID_MAGIC_LEN) != 0) return NULL;
    return (const char *)sid + SID_MAGIC_LEN;
}

/* Splits "account\tright\n" in place; returns 0 for blank or malformed lines. */
static int parse_line(char *line, char **acct, char **right)
{
    line[strcspn(line, "\r\n")] = '\0';
    char *tab = strchr(line, '\t');
    if (!tab || tab == line || !tab[1]) return 0;
    *tab = '\0';
    *acct = line;
    *right = tab + 1;
    return 1;
}

static int has_right(const char *account, const char *right)
{
    char line[1024], *a, *r;
    int found = 0;
    FILE *f = fopen(rights_file(), "r");
    if (!f) return 0;
    while (!found && fgets(line, sizeof line, f))
        found = parse_line(line, &a, &r) && strcasecmp(a, account) == 0 && strcmp(r, right) == 0;
    fclose(f);
    return found;
}

/* UTF-16 (n code units, stops early at a NUL) to NUL-terminated UTF-8; 0 if it does not fit. */
static int utf16_to_utf8(const uint16_t *w, size_t n, char *o, size_t cap)
{
    size_t k = 0;
    for (size_t i = 0; i < n && w[i]; i++) {
        uint32_t c = w[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && w[i + 1] >= 0xDC00 && w[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00u);
        if (k + 5 > cap) return 0;
        if (c < 0x80) o[k++] = (char)c;
        else if (c < 0x800) { o[k++] = (char)(0xC0 | c >> 6); o[k++] = (char)(0x80 | (c & 0x3F)); }
        else if (c < 0x10000) {
            o[k++] = (char)(0xE0 | c >> 12); o[k++] = (char)(0x80 | (c >> 6 & 0x3F)); o[k++] = (char)(0x80 | (c & 0x3F));
        } else {
            o[k++] = (char)(0xF0 | c >> 18); o[k++] = (char)(0x80 | (c >> 12 & 0x3F));
            o[k++] = (char)(0x80 | (c >> 6 & 0x3F)); o[k++] = (char)(0x80 | (c & 0x3F));
        }
    }
    o[k] = '\0';
    return 1;
}

/* C#: bool LookupAccountName(string, string, IntPtr, ref int, StringBuilder, ref int, ref int), CharSet.Auto = UTF-8 on Mono/Linux.
 * Sizes: cbsid in bytes; domain size in bytes of UTF-8 (Mono's StringBuilder buffer holds capacity+1 bytes). */
int LookupAccountName(const char *system_name, const char *account, void *sid, int32_t *cbsid,
                      char *domain, int32_t *cchdomain, int32_t *use)
{
    (void)system_name; /* NULL or "" = local machine; ignored */
    const char *bs = account ? strchr(account, '\\') : NULL;
    if (!account || !*account || strpbrk(account, "\t\r\n") || (bs && !bs[1]) || !cbsid || !cchdomain) {
        errno = ERROR_NONE_MAPPED;
        return 0;
    }
    char dom[256];
    size_t dlen = bs ? (size_t)(bs - account) : 0;
    if (dlen == 0 || (dlen == 1 && account[0] == '.')) {
        if (gethostname(dom, sizeof dom) != 0) strcpy(dom, "localhost");
        dom[sizeof dom - 1] = '\0';
    } else {
        if (dlen >= sizeof dom) dlen = sizeof dom - 1;
        memcpy(dom, account, dlen);
        dom[dlen] = '\0';
    }
    int32_t need_sid = (int32_t)(SID_MAGIC_LEN + strlen(account) + 1);
    int32_t need_dom = (int32_t)(strlen(dom) + 1);
    if (!sid || !domain || *cbsid < need_sid || *cchdomain < need_dom) {
        *cbsid = need_sid;          /* Windows two-call pattern: report required sizes, fail */
        *cchdomain = need_dom;
        errno = ERROR_INSUFFICIENT_BUFFER;
        return 0;
    }
    memcpy(sid, SID_MAGIC, SID_MAGIC_LEN);
    strcpy((char *)sid + SID_MAGIC_LEN, account);
    memcpy(domain, dom, (size_t)need_dom);
    *cbsid = need_sid;
    *cchdomain = need_dom - 1;      /* on success: length without the terminator */
    if (use) *use = 1;              /* SidTypeUser */
    return 1;
}

int IsValidSid(const void *sid) { return sid_name(sid) != NULL; }

uint32_t LsaOpenPolicy(void *system_name, void *object_attributes, int32_t desired_access, void **policy)
{
    (void)system_name; (void)object_attributes; (void)desired_access;
    if (!policy) return STATUS_INVALID_PARAMETER;
    *policy = &policy_token;
    return STATUS_SUCCESS;
}

int64_t LsaClose(void *policy) { (void)policy; return STATUS_SUCCESS; }

uint32_t LsaNtStatusToWinError(uint32_t status)
{
    switch (status) {
    case STATUS_SUCCESS:               return 0;
    case STATUS_OBJECT_NAME_NOT_FOUND: return 2;   /* ERROR_FILE_NOT_FOUND */
    case STATUS_ACCESS_DENIED:         return 5;   /* ERROR_ACCESS_DENIED */
    case STATUS_NO_MEMORY:             return 8;   /* ERROR_NOT_ENOUGH_MEMORY */
    case STATUS_INVALID_PARAMETER:     return 87;  /* ERROR_INVALID_PARAMETER */
    default:                           return 317; /* ERROR_MR_MID_NOT_FOUND */
    }
}

/* Returns one malloc'd block (array + UTF-8 strings), which the caller frees with LsaFreeMemory.
 * Length/MaximumLength are UTF-8 byte counts. */
uint32_t LsaEnumerateAccountRights(void *policy, void *sid, LSA_UNICODE_STRING **rights, int32_t *count)
{
    const char *name = sid_name(sid);
    if (!rights || !count) return STATUS_INVALID_PARAMETER;
    *rights = NULL;
    *count = 0;
    if (!policy || !name) return STATUS_INVALID_PARAMETER;

    char line[1024], *a, *r, **found = NULL;
    size_t n = 0, bytes = 0;
    int oom = 0;
    FILE *f = fopen(rights_file(), "r");
    if (!f) return STATUS_OBJECT_NAME_NOT_FOUND;   /* no file = nobody has rights */
    while (fgets(line, sizeof line, f)) {
        if (!parse_line(line, &a, &r) || strcasecmp(a, name) != 0) continue;
        char **grown = realloc(found, (n + 1) * sizeof *found);
        if (grown) found = grown;
        if (!grown || !(found[n] = strdup(r))) { oom = 1; break; }
        bytes += strlen(found[n++]) + 1;
    }
    fclose(f);

    LSA_UNICODE_STRING *out = (n && !oom) ? malloc(n * sizeof *out + bytes) : NULL;
    if (out) {
        char *p = (char *)(out + n);
        for (size_t i = 0; i < n; i++) {
            size_t len = strlen(found[i]);
            memcpy(p, found[i], len + 1);
            out[i].Length = (uint16_t)len;
            out[i].MaximumLength = (uint16_t)(len + 1);
            out[i].Buffer = p;
            p += len + 1;
        }
        *rights = out;
        *count = (int32_t)n;
    }
    uint32_t status = out ? STATUS_SUCCESS : (n || oom) ? STATUS_NO_MEMORY : STATUS_OBJECT_NAME_NOT_FOUND;
    for (size_t i = 0; i < n; i++) free(found[i]);
    free(found);
    return status;
}

uint32_t LsaFreeMemory(void *buffer) { free(buffer); return STATUS_SUCCESS; }

/* Rights arrive as UTF-16 (Marshal.StringToHGlobalUni) with Length in bytes. */
uint32_t LsaAddAccountRights(void *policy, void *sid, const LSA_UNICODE_STRING *rights, uint32_t count)
{
    const char *name = sid_name(sid);
    if (!policy || !name || (count > 0 && !rights)) return STATUS_INVALID_PARAMETER;
    for (uint32_t i = 0; i < count; i++) {
        char right[512];
        if (!rights[i].Buffer || !utf16_to_utf8(rights[i].Buffer, rights[i].Length / 2, right, sizeof right)
            || !*right || strpbrk(right, "\t\r\n"))
            return STATUS_INVALID_PARAMETER;
        if (has_right(name, right)) continue;
        FILE *f = fopen(rights_file(), "a+");
        if (!f) return STATUS_ACCESS_DENIED;
        int need_nl = fseek(f, -1, SEEK_END) == 0 && fgetc(f) != '\n';  /* last line lacks '\n' */
        fseek(f, 0, SEEK_END);  /* C requires a positioning call between input and output */
        fprintf(f, "%s%s\t%s\n", need_nl ? "\n" : "", name, right);
        if (fclose(f) != 0) return STATUS_ACCESS_DENIED;
    }
    return STATUS_SUCCESS;
}
