/* Stands in for the notification LED driver of Windows CE (coredll NLedSetDevice): a desktop has
 * no LEDs; the stand-in keeps each LED's state and accepts the settings request as the driver does. */
#include <stdint.h>

struct NLED_SETTINGS_INFO {
    uint32_t LedNum;
    int32_t OffOnBlink;
    int32_t TotalCycleTime, OnTime, OffTime, MetaCycleOn, MetaCycleOff;
};

#define NLED_SETTINGS_INFO_ID 2
#define LED_COUNT 8

static int32_t led_state[LED_COUNT];

int32_t NLedSetDevice(uint32_t id, void *input)
{
    struct NLED_SETTINGS_INFO *info = input;
    if (id != NLED_SETTINGS_INFO_ID || info == 0 || info->LedNum >= LED_COUNT || info->OffOnBlink < 0 || info->OffOnBlink > 2)
        return 0;
    led_state[info->LedNum] = info->OffOnBlink;
    return 1;
}
