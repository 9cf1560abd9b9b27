/* Stand-in for aygshell.dll's SHFullScreen (the Windows Mobile shell's taskbar: start icon and
 * input-panel button).  There is no such shell here and the only windows it could be given are
 * those FindWindow finds, none (coredll.window.c); like the shell for an unknown window, it does
 * nothing and returns FALSE. */
int SHFullScreen(void *hwndRequester, unsigned int dwState) {
    (void)hwndRequester;
    (void)dwState;
    return 0;
}
