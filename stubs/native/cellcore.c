/* Stand-in for cellcore.dll, the cellular radio's extended TAPI calls the program imports and a
 * device answers: the radio's general info (LINEGENERALINFO: manufacturer, model, revision,
 * serial number = IMEI, subscriber number; UTF-16 strings after the 52-byte fixed part),
 * registration status, radio presence and equipment state.  The radio is on, present and
 * registered on its home network.  Any non-zero hLine is taken as an open line.  The other
 * cellcore calls (barring, call waiting, HSCSD, USSD, operators, GPRS class, mute, caller id) are
 * not exported: nothing in the program calls them. */
#include <stdint.h>
#include <string.h>

#define LINEERR_INVALLINEHANDLE 0x8000002B
#define LINEERR_STRUCTURETOOSMALL 0x8000004D
#define LINEERR_INVALPARAM 0x80000032
#define GENERALINFO_FIXED 52
#define LINEREGSTATUS_HOME 5
#define LINERADIOPRESENCE_PRESENT 1
#define LINEEQUIPSTATE_FULL 5
#define LINERADIOSUPPORT_ON 2

static const char *const general[5] = { "Stand-in", "Cellular radio", "1.0", "490154203237518", "" };
static uint32_t equipment_state = LINEEQUIPSTATE_FULL;

static void put32(uint8_t *buffer, int at, uint32_t value) {
    memcpy(buffer + at, &value, 4);
}

int lineGetGeneralInfo(intptr_t hLine, uint8_t *info) {
    uint32_t total, needed = GENERALINFO_FIXED, at = GENERALINFO_FIXED;
    int i;
    size_t j;
    if (!hLine)
        return LINEERR_INVALLINEHANDLE;
    memcpy(&total, info, 4);
    for (i = 0; i < 5; i++)
        needed += (uint32_t)(strlen(general[i]) + 1) * 2;
    if (total < GENERALINFO_FIXED)
        return LINEERR_STRUCTURETOOSMALL;
    memset(info + 4, 0, GENERALINFO_FIXED - 4);
    put32(info, 4, needed);
    put32(info, 8, GENERALINFO_FIXED);
    if (total < needed)
        return 0;
    for (i = 0; i < 5; i++) {
        uint32_t size = (uint32_t)(strlen(general[i]) + 1) * 2;
        for (j = 0; j <= strlen(general[i]); j++) {
            uint16_t c = (unsigned char)general[i][j];
            memcpy(info + at + 2 * j, &c, 2);
        }
        put32(info, 12 + 8 * i, size);
        put32(info, 16 + 8 * i, at);
        at += size;
    }
    put32(info, 8, needed);
    return 0;
}

int lineGetRegisterStatus(intptr_t hLine, uint32_t *status) {
    if (!hLine)
        return LINEERR_INVALLINEHANDLE;
    *status = LINEREGSTATUS_HOME;
    return 0;
}

int lineGetRadioPresence(intptr_t hLine, uint32_t *presence) {
    if (!hLine)
        return LINEERR_INVALLINEHANDLE;
    *presence = LINERADIOPRESENCE_PRESENT;
    return 0;
}

int lineGetEquipmentState(intptr_t hLine, uint32_t *state, uint32_t *radioSupport) {
    if (!hLine)
        return LINEERR_INVALLINEHANDLE;
    *state = equipment_state;
    *radioSupport = LINERADIOSUPPORT_ON;
    return 0;
}

int lineSetEquipmentState(intptr_t hLine, uint32_t state) {
    if (!hLine)
        return LINEERR_INVALLINEHANDLE;
    if (state < 1 || state > 5)
        return LINEERR_INVALPARAM;
    equipment_state = state;
    return 0;
}
