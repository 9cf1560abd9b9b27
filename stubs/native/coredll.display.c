/* Stand-in for the display of Windows CE as coredll.dll reaches it (GetDC, ReleaseDC, ExtEscape):
 * one screen device context, and a display driver that answers the power escapes.  It keeps the
 * power state SETPOWERMANAGEMENT gives it (1 on, 2 standby, 3 suspend, 4 off) and reports it to
 * GETPOWERMANAGEMENT, in the 12-byte VIDEO_POWER_MANAGEMENT (size, version, power state).
 * The display starts on.  Other escapes are not supported. */
#include <stdint.h>
#include <string.h>

#define SETPOWERMANAGEMENT 6147
#define GETPOWERMANAGEMENT 6148
#define ESC_SUCCESS 1
#define ESC_NOT_SUPPORTED 0
#define ESC_FAILED (-1)

struct video_power_management {
    uint32_t length, version, power_state;
};

static int screen;
static uint32_t power_state = 1;

void *GetDC(void *hwnd) {
    (void)hwnd;
    return &screen;
}

int ReleaseDC(void *hwnd, void *hdc) {
    (void)hwnd;
    return hdc == &screen;
}

int ExtEscape(void *hdc, int escape, int inputSize, const void *input, int outputSize, void *output) {
    struct video_power_management power;
    if (hdc != &screen)
        return ESC_FAILED;
    if (escape == SETPOWERMANAGEMENT) {
        if (inputSize < (int)sizeof power || !input)
            return ESC_FAILED;
        memcpy(&power, input, sizeof power);
        if (power.power_state < 1 || power.power_state > 4)
            return ESC_FAILED;
        power_state = power.power_state;
        return ESC_SUCCESS;
    }
    if (escape == GETPOWERMANAGEMENT) {
        if (outputSize < (int)sizeof power || !output)
            return ESC_FAILED;
        power.length = sizeof power;
        power.version = 1;
        power.power_state = power_state;
        memcpy(output, &power, sizeof power);
        return ESC_SUCCESS;
    }
    return ESC_NOT_SUPPORTED;
}
