/* Stand-in for the TAPI part of coredll.dll (line* entry points and tapiRequestMakeCall), plus
 * GetTickCount and SystemIdleTimerReset.  It plays the phone's telephony service with one
 * cellular line device: applications initialize, negotiate versions, read the line's caps, open
 * the line, and get their messages through lineGetMessage, which blocks until a message comes or
 * the application shuts down.  A call placed on the line (lineMakeCall from one application, or
 * tapiRequestMakeCall, the phone's own dialer) reaches every other application that has the line
 * open: LINE_APPNEWCALL, its call states and LINE_CALLINFO (origin outbound, the called number).
 * No network.  Sizes and offsets are those of the 32-bit TAPI structures (DWORD fields); strings
 * are UTF-16, as on the device; the caller's char* (Mono marshals string as UTF-8) is widened. */
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define LINEERR_BADDEVICEID 0x80000002
#define LINEERR_INCOMPATIBLEAPIVERSION 0x8000000C
#define LINEERR_INVALAPPHANDLE 0x80000014
#define LINEERR_INVALCALLHANDLE 0x80000018
#define LINEERR_INVALLINEHANDLE 0x8000002B
#define LINEERR_NOMEM 0x80000044
#define LINEERR_OPERATIONFAILED 0x80000048
#define LINEERR_STRUCTURETOOSMALL 0x8000004D
#define TAPIERR_INVALDESTADDRESS (-4)

enum { LINE_CALLINFO = 1, LINE_CALLSTATE = 2, LINE_REPLY = 12, LINE_APPNEWCALL = 23 };
enum { IDLE = 1, DIALING = 0x10, PROCEEDING = 0x200, CONNECTED = 0x100 };
#define CALLINFOSTATE_ORIGIN 0x100
#define CALLINFOSTATE_CALLEDID 0x10000
#define PRIVILEGE_MONITOR 2
#define PRIVILEGE_OWNER 4

#define DEVICES 1
#define MAX_APPS 64
#define MAX_LINES 64
#define MAX_CALLS 64
#define APP_BASE 0x100
#define LINE_BASE 0x1000
#define CALL_BASE 0x10000
#define DEVCAPS_FIXED 236
#define CALLINFO_FIXED 296

typedef uint16_t wchar16;

struct message {
    intptr_t hDevice;
    int32_t dwMessageID;
    intptr_t dwCallbackInstance, dwParam1, dwParam2, dwParam3;
};

struct queued {
    struct message m;
    struct queued *next;
};

static struct app {
    int used, shut;
    struct queued *head, *tail;
    pthread_cond_t arrived;
} apps[MAX_APPS];

static struct line {
    int used, app, device, privileges;
    intptr_t instance;
} lines[MAX_LINES];

static struct call {
    int used, device, state;
    wchar16 called[64];
    int line_of_app[MAX_APPS]; /* line index + 1 through which an app holds the call, 0 = none */
} calls[MAX_CALLS];

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static int apps_made, next_request;
static const char line_name[] = "Cellular Line";

static struct app *app_of(intptr_t handle) {
    intptr_t i = handle - APP_BASE;
    return i >= 0 && i < apps_made && !apps[i].shut ? &apps[i] : NULL;
}

static struct line *line_of(intptr_t handle) {
    intptr_t i = handle - LINE_BASE;
    return i >= 0 && i < MAX_LINES && lines[i].used ? &lines[i] : NULL;
}

static intptr_t call_handle(int call, int app) {
    return CALL_BASE + (intptr_t)call * MAX_APPS + app;
}

/* The call an application's call handle names, or NULL; *app gets the application. */
static struct call *call_of(intptr_t handle, int *app) {
    intptr_t i = handle - CALL_BASE;
    struct call *c;
    if (i < 0 || i >= (intptr_t)MAX_CALLS * MAX_APPS)
        return NULL;
    c = &calls[i / MAX_APPS];
    *app = (int)(i % MAX_APPS);
    return c->used && c->line_of_app[*app] ? c : NULL;
}

static void post(int app, intptr_t device, int id, intptr_t p1, intptr_t p2, intptr_t p3) {
    struct queued *q = calloc(1, sizeof *q);
    int line = -1, i;
    for (i = 0; i < MAX_CALLS && id != LINE_REPLY; i++)
        if (calls[i].used && device == call_handle(i, app))
            line = calls[i].line_of_app[app] - 1;
    if (id == LINE_APPNEWCALL)
        line = (int)(device - LINE_BASE);
    q->m.hDevice = device;
    q->m.dwMessageID = id;
    q->m.dwCallbackInstance = line >= 0 ? lines[line].instance : 0;
    q->m.dwParam1 = p1;
    q->m.dwParam2 = p2;
    q->m.dwParam3 = p3;
    if (apps[app].tail)
        apps[app].tail->next = q;
    else
        apps[app].head = q;
    apps[app].tail = q;
    pthread_cond_signal(&apps[app].arrived);
}

/* A call no application holds any more is gone. */
static void release_if_unheld(int call) {
    int app;
    for (app = 0; app < MAX_APPS && !calls[call].line_of_app[app]; app++)
        ;
    if (app == MAX_APPS)
        calls[call].used = 0;
}

static void set_call_state(int call, int state) {
    int app;
    calls[call].state = state;
    for (app = 0; app < apps_made; app++)
        if (calls[call].line_of_app[app] && !apps[app].shut)
            post(app, call_handle(call, app), LINE_CALLSTATE, state, 0, 0);
}

/* A new outbound call on a device, placed by application `by` (-1: the phone's own dialer). */
static int place_call(int device, int by, int by_line, const wchar16 *to, const char *to8) {
    int call, i;
    for (call = 0; call < MAX_CALLS && calls[call].used; call++)
        ;
    if (call == MAX_CALLS)
        return -1;
    memset(&calls[call], 0, sizeof calls[call]);
    calls[call].used = 1;
    calls[call].device = device;
    for (i = 0; i < 63 && (to ? to[i] : to8[i]); i++)
        calls[call].called[i] = to ? to[i] : (unsigned char)to8[i];
    if (by >= 0)
        calls[call].line_of_app[by] = by_line + 1;
    for (i = 0; i < MAX_LINES; i++)
        if (lines[i].used && lines[i].device == device && lines[i].app != by
            && !calls[call].line_of_app[lines[i].app]) {
            int app = lines[i].app;
            calls[call].line_of_app[app] = i + 1;
            post(app, LINE_BASE + i, LINE_APPNEWCALL, 0, call_handle(call, app),
                 lines[i].privileges & PRIVILEGE_OWNER ? PRIVILEGE_OWNER : PRIVILEGE_MONITOR);
        }
    set_call_state(call, DIALING);
    for (i = 0; i < apps_made; i++)
        if (i != by && calls[call].line_of_app[i])
            post(i, call_handle(call, i), LINE_CALLINFO, CALLINFOSTATE_ORIGIN | CALLINFOSTATE_CALLEDID, 0, 0);
    return call;
}

static void put32(uint8_t *buffer, int at, uint32_t value) {
    memcpy(buffer + at, &value, 4);
}

int lineInitializeEx(intptr_t *lineApp, void *instance, void *callback, const char *appName,
                     uint32_t *numDevs, uint32_t *apiVersion, void *params) {
    int result = 0;
    pthread_mutex_lock(&lock);
    if (*apiVersion < 0x10004) {
        result = LINEERR_INCOMPATIBLEAPIVERSION;
    } else if (apps_made == MAX_APPS) {
        result = LINEERR_NOMEM;
    } else {
        struct app *a = &apps[apps_made];
        a->used = 1;
        pthread_cond_init(&a->arrived, NULL);
        *lineApp = APP_BASE + apps_made++;
        *numDevs = DEVICES;
        *apiVersion = 0x20000;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

int lineShutdown(intptr_t lineApp) {
    struct app *a;
    int i, result = LINEERR_INVALAPPHANDLE;
    pthread_mutex_lock(&lock);
    if ((a = app_of(lineApp))) {
        int app = (int)(a - apps);
        a->shut = 1;
        for (i = 0; i < MAX_LINES; i++)
            if (lines[i].used && lines[i].app == app)
                lines[i].used = 0;
        for (i = 0; i < MAX_CALLS; i++) {
            calls[i].line_of_app[app] = 0;
            release_if_unheld(i);
        }
        pthread_cond_broadcast(&a->arrived);
        result = 0;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

/* Blocks until a message is there (timeout in ms, 0xFFFFFFFF = INFINITE) or the application
 * shuts down. */
int lineGetMessage(intptr_t lineApp, struct message *message, uint32_t timeout) {
    struct app *a;
    struct timespec until;
    int result = 0;
    clock_gettime(CLOCK_REALTIME, &until);
    until.tv_sec += timeout / 1000;
    until.tv_nsec += (long)(timeout % 1000) * 1000000;
    if (until.tv_nsec >= 1000000000) {
        until.tv_sec++;
        until.tv_nsec -= 1000000000;
    }
    pthread_mutex_lock(&lock);
    if (!(a = app_of(lineApp))) {
        pthread_mutex_unlock(&lock);
        return LINEERR_INVALAPPHANDLE;
    }
    while (!a->head && !a->shut && result == 0) {
        if (timeout == 0xFFFFFFFF)
            pthread_cond_wait(&a->arrived, &lock);
        else if (pthread_cond_timedwait(&a->arrived, &lock, &until))
            result = LINEERR_OPERATIONFAILED;
    }
    if (a->shut) {
        result = LINEERR_INVALAPPHANDLE;
    } else if (a->head) {
        struct queued *q = a->head;
        a->head = q->next;
        if (!a->head)
            a->tail = NULL;
        *message = q->m;
        free(q);
        result = 0;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

int lineNegotiateAPIVersion(intptr_t lineApp, uint32_t device, uint32_t low, uint32_t high,
                            uint32_t *apiVersion, uint32_t *extensionId) {
    int result = 0;
    pthread_mutex_lock(&lock);
    if (!app_of(lineApp))
        result = LINEERR_INVALAPPHANDLE;
    else if (device >= DEVICES)
        result = LINEERR_BADDEVICEID;
    else if (low > 0x20000 || high < 0x10004)
        result = LINEERR_INCOMPATIBLEAPIVERSION;
    else {
        *apiVersion = high > 0x20000 ? 0x20000 : high;
        memset(extensionId, 0, 16);
    }
    pthread_mutex_unlock(&lock);
    return result;
}

/* LINEDEVCAPS: dwPermanentLineID @28, dwLineNameSize @32, dwLineNameOffset @36, dwStringFormat
 * @40, dwNumAddresses @48, dwMediaModes @60; the name follows the fixed part. */
int lineGetDevCaps(intptr_t lineApp, uint32_t device, uint32_t apiVersion, uint32_t extVersion,
                   uint8_t *caps) {
    uint32_t total, name = (uint32_t)(sizeof line_name) * 2, i;
    int result = 0;
    pthread_mutex_lock(&lock);
    memcpy(&total, caps, 4);
    if (!app_of(lineApp)) {
        result = LINEERR_INVALAPPHANDLE;
    } else if (device >= DEVICES) {
        result = LINEERR_BADDEVICEID;
    } else if (total < DEVCAPS_FIXED) {
        if (total >= 8)
            put32(caps, 4, DEVCAPS_FIXED + name);
        result = LINEERR_STRUCTURETOOSMALL;
    } else {
        memset(caps + 4, 0, DEVCAPS_FIXED - 4);
        put32(caps, 4, DEVCAPS_FIXED + name);
        put32(caps, 8, DEVCAPS_FIXED);
        put32(caps, 28, device);
        put32(caps, 40, 3); /* STRINGFORMAT_UNICODE */
        put32(caps, 48, 1);
        put32(caps, 60, 4); /* LINEMEDIAMODE_INTERACTIVEVOICE */
        if (total >= DEVCAPS_FIXED + name) {
            for (i = 0; i < sizeof line_name; i++) {
                wchar16 c = (unsigned char)line_name[i];
                memcpy(caps + DEVCAPS_FIXED + 2 * i, &c, 2);
            }
            put32(caps, 8, DEVCAPS_FIXED + name);
            put32(caps, 32, name);
            put32(caps, 36, DEVCAPS_FIXED);
        }
    }
    pthread_mutex_unlock(&lock);
    return result;
}

int lineOpen(intptr_t lineApp, uint32_t device, intptr_t *hLine, uint32_t apiVersion, uint32_t extVersion,
             intptr_t instance, uint32_t privileges, uint32_t mediaModes, void *callParams) {
    struct app *a;
    int i, result = LINEERR_NOMEM;
    pthread_mutex_lock(&lock);
    if (!(a = app_of(lineApp))) {
        result = LINEERR_INVALAPPHANDLE;
    } else if (device >= DEVICES) {
        result = LINEERR_BADDEVICEID;
    } else {
        for (i = 0; i < MAX_LINES && lines[i].used; i++)
            ;
        if (i < MAX_LINES) {
            lines[i].used = 1;
            lines[i].app = (int)(a - apps);
            lines[i].device = (int)device;
            lines[i].privileges = (int)privileges;
            lines[i].instance = instance;
            *hLine = LINE_BASE + i;
            result = 0;
        }
    }
    pthread_mutex_unlock(&lock);
    return result;
}

int lineClose(intptr_t hLine) {
    struct line *l;
    int result = LINEERR_INVALLINEHANDLE;
    pthread_mutex_lock(&lock);
    if ((l = line_of(hLine))) {
        l->used = 0;
        result = 0;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

/* Asynchronous: returns a request id; LINE_REPLY with it follows the call's first state. */
int lineMakeCall(intptr_t hLine, intptr_t *hCall, const char *destAddress, uint32_t countryCode,
                 const uint8_t *callParams) {
    struct line *l;
    int call, result = LINEERR_INVALLINEHANDLE;
    pthread_mutex_lock(&lock);
    if ((l = line_of(hLine))) {
        call = place_call(l->device, l->app, (int)(l - lines), NULL, destAddress ? destAddress : "");
        if (call < 0) {
            result = LINEERR_NOMEM;
        } else {
            *hCall = call_handle(call, l->app);
            result = ++next_request;
            post(l->app, 0, LINE_REPLY, result, 0, 0);
            set_call_state(call, PROCEEDING);
            set_call_state(call, CONNECTED);
        }
    }
    pthread_mutex_unlock(&lock);
    return result;
}

/* The phone's own dialer places the call (Assisted TAPI); appName, calledParty, comment unused. */
int tapiRequestMakeCall(const wchar16 *destAddress, const wchar16 *appName, const wchar16 *calledParty,
                        const wchar16 *comment) {
    int call;
    if (!destAddress || !destAddress[0])
        return TAPIERR_INVALDESTADDRESS;
    pthread_mutex_lock(&lock);
    call = place_call(0, -1, -1, destAddress, NULL);
    if (call >= 0) {
        set_call_state(call, PROCEEDING);
        set_call_state(call, CONNECTED);
        release_if_unheld(call);
    }
    pthread_mutex_unlock(&lock);
    return call < 0 ? -1 : 0;
}

int lineSetCallPrivilege(intptr_t hCall, uint32_t privilege) {
    int app, result;
    pthread_mutex_lock(&lock);
    result = call_of(hCall, &app) ? 0 : LINEERR_INVALCALLHANDLE;
    pthread_mutex_unlock(&lock);
    return result;
}

/* LINECALLINFO: hLine @12, dwLineDeviceID @16, dwMediaMode @32, dwCallStates @52, dwOrigin @80,
 * dwCalledIDFlags @128, dwCalledIDSize @132, dwCalledIDOffset @136; the number follows the fixed
 * part, UTF-16 with its NUL. */
int lineGetCallInfo(intptr_t hCall, uint8_t *info) {
    struct call *c;
    uint32_t total, size, i;
    int app, result = 0;
    pthread_mutex_lock(&lock);
    memcpy(&total, info, 4);
    if (!(c = call_of(hCall, &app))) {
        result = LINEERR_INVALCALLHANDLE;
    } else {
        for (i = 0; c->called[i]; i++)
            ;
        size = (i + 1) * 2;
        if (total < CALLINFO_FIXED) {
            if (total >= 8)
                put32(info, 4, CALLINFO_FIXED + size);
            result = LINEERR_STRUCTURETOOSMALL;
        } else {
            memset(info + 4, 0, CALLINFO_FIXED - 4);
            put32(info, 4, CALLINFO_FIXED + size);
            put32(info, 8, CALLINFO_FIXED);
            put32(info, 12, LINE_BASE + c->line_of_app[app] - 1);
            put32(info, 16, c->device);
            put32(info, 32, 4);
            put32(info, 52, c->state);
            put32(info, 80, 1); /* LINECALLORIGIN_OUTBOUND */
            if (total >= CALLINFO_FIXED + size) {
                memcpy(info + CALLINFO_FIXED, c->called, size);
                put32(info, 8, CALLINFO_FIXED + size);
                put32(info, 128, 8); /* LINECALLPARTYID_ADDRESS */
                put32(info, 132, size);
                put32(info, 136, CALLINFO_FIXED);
            }
        }
    }
    pthread_mutex_unlock(&lock);
    return result;
}

/* Asynchronous: the call goes idle for every holder, then LINE_REPLY. */
int lineDrop(intptr_t hCall, const char *userUserInfo, uint32_t size) {
    struct call *c;
    int app, result = LINEERR_INVALCALLHANDLE;
    pthread_mutex_lock(&lock);
    if ((c = call_of(hCall, &app))) {
        set_call_state((int)(c - calls), IDLE);
        result = ++next_request;
        post(app, 0, LINE_REPLY, result, 0, 0);
    }
    pthread_mutex_unlock(&lock);
    return result;
}

int lineDeallocateCall(intptr_t hCall) {
    struct call *c;
    int app, result = LINEERR_INVALCALLHANDLE;
    pthread_mutex_lock(&lock);
    if ((c = call_of(hCall, &app))) {
        c->line_of_app[app] = 0;
        release_if_unheld((int)(c - calls));
        result = 0;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

uint32_t GetTickCount(void) {
    struct timespec now;
    clock_gettime(CLOCK_MONOTONIC, &now);
    return (uint32_t)(now.tv_sec * 1000 + now.tv_nsec / 1000000);
}

/* There is no idle timer to hold off on this host: the call has nothing to reset. */
void SystemIdleTimerReset(void) {
}
