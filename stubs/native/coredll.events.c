/* Stand-in for coredll.dll's event calls (CreateEvent, EventModify, CloseHandle): named and
 * unnamed events as the OS keeps them.  Opening a name that exists gives the same event; an event
 * lives until its last handle is closed.  Signalled state is kept; nothing here waits on it. */
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define EVENT_PULSE 1
#define EVENT_RESET 2
#define EVENT_SET 3

struct event {
    char *name;
    int manual_reset, signalled, handles;
    struct event *next;
};

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static struct event *events;

void *CreateEvent(void *attributes, int manualReset, int initialState, const char *name) {
    struct event *e;
    pthread_mutex_lock(&lock);
    for (e = events; e && !(name && *name && e->name && !strcmp(e->name, name)); e = e->next)
        ;
    if (!e) {
        e = calloc(1, sizeof *e);
        e->name = name && *name ? strdup(name) : NULL;
        e->manual_reset = manualReset;
        e->signalled = initialState;
        e->next = events;
        events = e;
    }
    e->handles++;
    pthread_mutex_unlock(&lock);
    return e;
}

static struct event *find(void *handle) {
    struct event *e;
    for (e = events; e && e != handle; e = e->next)
        ;
    return e;
}

int EventModify(void *handle, uint32_t function) {
    struct event *e;
    int result = 0;
    pthread_mutex_lock(&lock);
    if ((e = find(handle)) && function >= EVENT_PULSE && function <= EVENT_SET) {
        e->signalled = function == EVENT_SET;
        result = 1;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

int CloseHandle(void *handle) {
    struct event *e, **link;
    int result = 0;
    pthread_mutex_lock(&lock);
    if ((e = find(handle))) {
        result = 1;
        if (--e->handles == 0) {
            for (link = &events; *link != e; link = &(*link)->next)
                ;
            *link = e->next;
            free(e->name);
            free(e);
        }
    }
    pthread_mutex_unlock(&lock);
    return result;
}
