/* Stand-in for the desktop GDI calls ImageRenderer.DrawBitmapAlpha makes (gdi32.dll). There is
 * no GDI device context under Mono on Linux (Graphics.GetHdc hands out a libgdiplus handle), so
 * these answer as GDI does for a handle it does not know: no memory DC is created, nothing is
 * selected or blended, and deleting fails. The caller draws nothing for the blended image. */
#include <stddef.h>

void *CreateCompatibleDC(void *dc)
{
    (void)dc;
    return NULL;
}

int DeleteDC(void *dc)
{
    (void)dc;
    return 0;
}

void *SelectObject(void *dc, void *object)
{
    (void)dc; (void)object;
    return NULL;
}

int DeleteObject(void *object)
{
    (void)object;
    return 0;
}

int GdiAlphaBlend(void *dest, int x, int y, int w, int h, void *src, int sx, int sy, int sw, int sh,
                  unsigned int blend)
{
    (void)dest; (void)x; (void)y; (void)w; (void)h; (void)src; (void)sx; (void)sy; (void)sw;
    (void)sh; (void)blend;
    return 0;
}
