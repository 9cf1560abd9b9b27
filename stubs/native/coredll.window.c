/* Stand-in for coredll.dll's window manager calls (Windows CE), as WindowHelper makes them.  Here
 * the program's forms are X11 windows that Mono owns; there is no Windows CE window list, so no
 * window is found or captured (FindWindow, GetCapture: NULL), and every call on a window answers
 * as the window manager does for a window it does not know (FALSE, or NULL for SetFocus).  The
 * screen is the README's Xvfb screen, 480 x 800 (GetSystemMetrics SM_CXSCREEN, SM_CYSCREEN). */
#include <stddef.h>

void *FindWindow(const void *className, const void *windowName) {
    (void)className;
    (void)windowName;
    return NULL;
}

void *GetCapture(void) {
    return NULL;
}

int GetSystemMetrics(int index) {
    return index == 0 ? 480 : index == 1 ? 800 : 0;
}

int MoveWindow(void *wnd, int x, int y, int width, int height, int repaint) {
    (void)wnd; (void)x; (void)y; (void)width; (void)height; (void)repaint;
    return 0;
}

void *SetFocus(void *wnd) {
    (void)wnd;
    return NULL;
}

int SetWindowPos(void *wnd, void *insertAfter, int x, int y, int cx, int cy, int flags) {
    (void)wnd; (void)insertAfter; (void)x; (void)y; (void)cx; (void)cy; (void)flags;
    return 0;
}

int ShowWindow(void *wnd, int cmdShow) {
    (void)wnd; (void)cmdShow;
    return 0;
}

int SetForegroundWindow(void *wnd) {
    (void)wnd;
    return 0;
}

int BringWindowToTop(void *wnd) {
    (void)wnd;
    return 0;
}
