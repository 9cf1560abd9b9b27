/* Stand-in for coredll.dll's FindWindow (Windows CE window manager).  Here the program's forms are
 * X11 windows that Mono owns; there is no Windows CE window list to search, so no window is found
 * and NULL is returned, as FindWindow does when nothing matches. */
#include <stddef.h>

void *FindWindow(const void *className, const void *windowName) {
    (void)className;
    (void)windowName;
    return NULL;
}
