/* Stand-in of the bridge's native macOS mouse monitor (a device stand-in):
   the test player posts mouse events through the driver entries at the bottom. */
#define _POSIX_C_SOURCE 200809L
#include <time.h>

typedef struct { float x, y; int type; double timestamp; } MouseEvent;

enum { QueueSize = 64 };
static MouseEvent last, queue[QueueSize];
static int lastFresh, head, count, leftPressed;
static int hasWindow;
static float windowScale, windowWidth, windowHeight;

static void put(MouseEvent e, float *x, float *y, int *type, double *timestamp)
{
    *x = e.x; *y = e.y; *type = e.type; *timestamp = e.timestamp;
}

/* Events are recorded from the start, so there is nothing to install. */
void CodexComputerUseInstallEventMonitor(void) { }

int CodexComputerUseGetLastMouseEvent(float *x, float *y, int *type, double *timestamp)
{
    if (!lastFresh) return 0;
    lastFresh = 0;
    put(last, x, y, type, timestamp);
    return 1;
}

int CodexComputerUseConsumeMouseButtonEvent(float *x, float *y, int *type, double *timestamp)
{
    if (!count) return 0;
    put(queue[head], x, y, type, timestamp);
    head = (head + 1) % QueueSize;
    count--;
    return 1;
}

int CodexComputerUseIsLeftMouseButtonPressed(void) { return leftPressed; }

int CodexComputerUseGetMainWindowInfo(float *backingScale, float *width, float *height)
{
    if (!hasWindow) return 0;
    *backingScale = windowScale; *width = windowWidth; *height = windowHeight;
    return 1;
}

/* Driver entries. type: 0 move, 1 down, 2 up, 3 drag (window points). */
void CodexComputerUsePostMouseEvent(int type, float x, float y)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    last = (MouseEvent){ x, y, type, ts.tv_sec + ts.tv_nsec / 1e9 };
    lastFresh = 1;
    if (type >= 1 && type <= 3) {
        if (count == QueueSize) { head = (head + 1) % QueueSize; count--; } /* drop oldest */
        queue[(head + count++) % QueueSize] = last;
    }
    if (type == 1) leftPressed = 1;
    if (type == 2) leftPressed = 0;
}

void CodexComputerUseSetLeftMouseButton(int pressed) { leftPressed = pressed != 0; }

void CodexComputerUseSetMainWindow(float backingScale, float width, float height)
{
    windowScale = backingScale; windowWidth = width; windowHeight = height;
    hasWindow = 1;
}
