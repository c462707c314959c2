/* Stand-in for the Windows window API (user32.dll) that MbWindowPosition calls, for Mono off Windows:
   the player's one window (handle 1) belongs to this process; activation and focus are kept, moves
   and sizes are kept and read back. Nothing is shown. */
#include <unistd.h>
#include <string.h>

typedef int (*EnumWindowsProc)(void *hwnd, void *param);
typedef struct { int left, top, right, bottom; } RECT;

static void *sActive = (void *)1, *sFocus = (void *)1;
static RECT sRect = { 0, 0, 1920, 1080 };

void *GetActiveWindow(void) { return sActive; }
void *SetActiveWindow(void *hwnd) { void *p = sActive; sActive = hwnd; return p; }
void *SetFocus(void *hwnd) { void *p = sFocus; sFocus = hwnd; return p; }
int MoveWindow(void *hwnd, int x, int y, int w, int h, int repaint) { sRect.left = x; sRect.top = y; sRect.right = x + w; sRect.bottom = y + h; return 1; }
int SetWindowPos(void *hwnd, void *after, int x, int y, int w, int h, int flags) { return MoveWindow(hwnd, x, y, w, h, 1); }
int GetWindowRect(void *hwnd, RECT *rect) { *rect = sRect; return 1; }
int GetWindowThreadProcessId(void *hwnd, int *pid) { *pid = getpid(); return 1; }
int EnumWindows(EnumWindowsProc callback, void *param) { callback((void *)1, param); return 1; }
int GetWindowTextLength(void *hwnd) { return 7; }
int GetWindowText(void *hwnd, char *text, int max) { strncpy(text, "Factory", max); return 7; }
int GetWindowTextW(void *hwnd, unsigned short *text, int max) { const char *t = "Factory"; int i = 0; for (; t[i] && i < max - 1; i++) text[i] = t[i]; text[i] = 0; return i; }
int GetWindowTextLengthW(void *hwnd) { return 7; }
