/* Stand-in of the Sparkle updater's Unity plug-in (macOS auto-updater).
   The feed is a local file (env SPARKLE_FEED) whose first line is the newest version. */
#include <errno.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef void (*StrCb)(const char *);
typedef void (*VoidCb)(void);

static StrCb found, willDownload, didDownload, willInstall, willInstallOnQuit, aborted;
static VoidCb notFound;
static int initialised, inSession, ready;
static char version[256];

void SparkleUnity_RegisterCallbacks(StrCb a, StrCb b, StrCb c, StrCb d, StrCb e, VoidCb f, StrCb g)
{
    found = a; willDownload = b; didDownload = c; willInstall = d;
    willInstallOnQuit = e; notFound = f; aborted = g;
}

int SparkleUnity_Initialize(void)
{
    const char *feed = getenv("SPARKLE_FEED");
    initialised = feed && *feed;
    return initialised;
}

/* Numeric dotted compare; missing components count as 0. */
static int compareVersions(const char *a, const char *b)
{
    while (*a || *b) {
        char *ea, *eb;
        unsigned long x = strtoul(a, &ea, 10), y = strtoul(b, &eb, 10);
        if (x != y) return x < y ? -1 : 1;
        a = *ea == '.' ? ea + 1 : ea + strlen(ea);
        b = *eb == '.' ? eb + 1 : eb + strlen(eb);
    }
    return 0;
}

static void call(StrCb cb, const char *s) { if (cb) cb(s); }

static void check(void)
{
    const char *path = getenv("SPARKLE_FEED"), *current = getenv("SPARKLE_APP_VERSION");
    char line[256] = "", msg[512];
    FILE *f;
    size_t n;

    inSession = 1;
    ready = 0;
    if (!path) path = "";
    errno = 0;
    f = fopen(path, "r");
    if (!f || (!fgets(line, sizeof line, f) && ferror(f))) {
        snprintf(msg, sizeof msg, "cannot read feed %s: %s", path, strerror(errno));
        if (f) fclose(f);
        call(aborted, msg);
        inSession = 0;
        return;
    }
    fclose(f);
    n = strlen(line);
    while (n && strchr(" \t\r\n", line[n - 1])) line[--n] = '\0';
    if (compareVersions(line, current ? current : "0") > 0) {
        strcpy(version, line);
        call(found, version);
        call(willDownload, version);
        call(didDownload, version);
        call(willInstallOnQuit, version);
        ready = 1;
    } else if (notFound) {
        notFound();
    }
    inSession = 0;
}

void SparkleUnity_CheckForUpdates(void) { check(); }
void SparkleUnity_CheckForUpdatesInBackground(void) { check(); }
int SparkleUnity_IsUpdateReadyToInstall(void) { return ready; }
void SparkleUnity_InstallUpdateNow(void) { if (ready) call(willInstall, version); }
int SparkleUnity_CanCheckForUpdates(void) { return initialised && !inSession; }
int SparkleUnity_SessionInProgress(void) { return inSession; }
