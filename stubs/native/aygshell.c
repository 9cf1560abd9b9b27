/* Stand-in for the Windows Mobile shell library aygshell.dll: the tap-and-hold gesture check.
 * SHRecognizeGesture(SHRGINFO*) reports no gesture (0), as the shell does when the stylus is
 * lifted or moved before the hold time; GestureRecognizer and GestureRecognizer2 then return
 * false and a right-click is the only way to open a context menu. */

int SHRecognizeGesture(void *info)
{
    (void)info;
    return 0;
}
