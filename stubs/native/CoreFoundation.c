/* Stand-in of macOS CoreFoundation: only the CFLocale/CFString calls one C# class makes.
   The locale comes from LC_ALL, LC_NUMERIC or LANG, read through glibc's locale data. */
#define _POSIX_C_SOURCE 200809L
#include <langinfo.h>
#include <locale.h>
#include <stdlib.h>
#include <string.h>

enum Kind { KindString = 1, KindLocale };
typedef struct { enum Kind kind; const char *text; } CFStr;
typedef struct { enum Kind kind; CFStr decimal, grouping; char buffer[32]; } CFLoc;

static const CFStr decimalKey = { KindString, "kCFLocaleDecimalSeparator" };
static const CFStr groupingKey = { KindString, "kCFLocaleGroupingSeparator" };
const void *kCFLocaleDecimalSeparator = &decimalKey;
const void *kCFLocaleGroupingSeparator = &groupingKey;

const void *CFLocaleCopyCurrent(void)
{
    static const char *vars[] = { "LC_ALL", "LC_NUMERIC", "LANG" };
    const char *name = "C", *v, *dec, *grp;
    CFLoc *loc;
    locale_t l;
    size_t nd, ng;

    for (int i = 0; i < 3; i++)
        if ((v = getenv(vars[i])) && *v) { name = v; break; }
    if (!(l = newlocale(LC_NUMERIC_MASK, name, (locale_t)0)) &&
        !(l = newlocale(LC_NUMERIC_MASK, "C", (locale_t)0)))
        return NULL;
    dec = nl_langinfo_l(RADIXCHAR, l);
    grp = nl_langinfo_l(THOUSEP, l);
    nd = strlen(dec);
    ng = strlen(grp);
    if (nd + ng + 2 > sizeof ((CFLoc *)0)->buffer || !(loc = malloc(sizeof *loc))) {
        freelocale(l);
        return NULL;
    }
    loc->kind = KindLocale;
    memcpy(loc->buffer, dec, nd + 1);
    memcpy(loc->buffer + nd + 1, grp, ng + 1);
    loc->decimal = (CFStr){ KindString, loc->buffer };
    loc->grouping = (CFStr){ KindString, loc->buffer + nd + 1 };
    freelocale(l);
    return loc;
}

const void *CFLocaleGetValue(const void *locale, const void *key)
{
    CFLoc *loc = (CFLoc *)locale;
    if (!loc || loc->kind != KindLocale) return NULL;
    if (key == &decimalKey) return &loc->decimal;
    if (key == &groupingKey) return &loc->grouping;
    return NULL;
}

unsigned char CFStringGetCString(const void *str, char *buffer, long capacity, unsigned int encoding)
{
    const CFStr *s = str;
    size_t n;
    (void)encoding; /* always UTF-8 */
    if (!s || s->kind != KindString || !buffer || capacity <= 0) return 0;
    n = strlen(s->text);
    if ((long)n + 1 > capacity) return 0;
    memcpy(buffer, s->text, n + 1);
    return 1;
}

void CFRelease(const void *obj)
{
    if (obj && *(const enum Kind *)obj == KindLocale) free((void *)obj);
}
