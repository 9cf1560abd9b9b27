/* Stand-in for HTCAPI.dll, the HTC navigation-wheel API that WndProcHook opens. This machine has
 * no wheel: HTCNavOpen, HTCNavSetMode and HTCNavClose return 0 and change nothing, so no wheel
 * gesture message (WM_USER+200) ever arrives. */

int HTCNavOpen(void *hWnd, int api)
{
    (void)hWnd; (void)api;
    return 0;
}

int HTCNavSetMode(void *hWnd, int mode)
{
    (void)hWnd; (void)mode;
    return 0;
}

int HTCNavClose(int mode)
{
    (void)mode;
    return 0;
}
