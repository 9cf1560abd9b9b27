/* Stand-in for pjsipDll_mobile.dll, the SIP engine PhoneService drives (dll_* calls and the
 * on*Callback registrations).  It keeps the engine's state (started or not, accounts, calls and
 * their states, hold, levels, encryption, recording) and reports events as the engine does: from
 * its own thread, after the dll_* call that caused them has returned, never holding a lock while
 * it calls back and never passing a NULL string.
 *
 * No network, except the far end: when SOFTPHONE_FAR_END_PORT names a port, dll_init listens on
 * 127.0.0.1 at that port.  A client there plays the far end, one text line per action:
 *   call NUMBER        a call comes in from sip:NUMBER@127.0.0.1
 *   message FROM TEXT  a message comes in from sip:FROM@127.0.0.1
 *   hangup             the far end hangs up the latest call
 *   busy               the far end is busy: the next call made ends with 486
 *   dtmf DIGITS        the far end dials DIGITS on the latest call, one digit event each
 * and reads what the engine sends it: "hello" once connected, "invite ID URI", "answer ID CODE", "bye ID",
 * "dtmf ID DIGITS", "message TO TEXT". */
#include <arpa/inet.h>
#include <netinet/in.h>
#include <pthread.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <sys/socket.h>
#include <unistd.h>

#define PJ_SUCCESS 0
#define PJ_EINVAL 70004
#define PJ_EINVALIDOP 70013
#define MAX_CALLS 32

enum { NUL, CALLING, INCOMING, EARLY, CONNECTING, CONFIRMED, DISCONNECTED };
enum { MEDIA_NONE, MEDIA_ACTIVE, MEDIA_LOCAL_HOLD };
enum { EV_REG, EV_INCOMING, EV_STATE, EV_MESSAGE, EV_MEDIA, EV_DTMF };

typedef int (*reg_cb)(int, int);
typedef int (*incoming_cb)(int, const char *);
typedef int (*state_cb)(int, int, int, const char *);
typedef int (*message_cb)(const char *, const char *, const char *);
typedef int (*dtmf_cb)(int, int);
typedef int (*media_cb)(int);

struct event {
    int kind, a, b, c;
    char s1[256], s2[512];
    struct event *next;
};

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t queued = PTHREAD_COND_INITIALIZER;
static struct event *head, *tail;
static int worker_started, listening, far_end = -1;

static reg_cb on_reg;
static incoming_cb on_incoming;
static state_cb on_state;
static message_cb on_message;
static dtmf_cb on_dtmf;
static media_cb on_media;

static int created, started, accounts, far_end_busy;
static int call_state[MAX_CALLS], call_held[MAX_CALLS], latest_call = -1;
static float mic_level = 1, speaker_level = 1;
static int encryption_available, encrypted_call;
static FILE *recording;
static int sip_port = 5060;
static char user_agent[256], tunnel_ip[256];
static unsigned short tunnel_port;

static void copy(char *to, const char *from, size_t size) {
    snprintf(to, size, "%s", from ? from : "");
}

/* Called with the lock held. */
static void tell_far_end(const char *format, ...) {
    char line[1024];
    va_list args;
    if (far_end < 0)
        return;
    va_start(args, format);
    vsnprintf(line, sizeof line - 1, format, args);
    va_end(args);
    strcat(line, "\n");
    send(far_end, line, strlen(line), MSG_NOSIGNAL);
}

static void *deliver(void *unused) {
    for (;;) {
        struct event *e;
        struct timespec until;
        pthread_mutex_lock(&lock);
        clock_gettime(CLOCK_REALTIME, &until);
        until.tv_nsec += 200000000;
        if (until.tv_nsec >= 1000000000) {
            until.tv_sec++;
            until.tv_nsec -= 1000000000;
        }
        while (!head && pthread_cond_timedwait(&queued, &lock, &until) == 0) {
        }
        if (!head) {
            /* Idle: the thread ends, so the runtime it called into can exit; post starts another. */
            worker_started = 0;
            pthread_mutex_unlock(&lock);
            return NULL;
        }
        e = head;
        head = e->next;
        if (!head)
            tail = NULL;
        pthread_mutex_unlock(&lock);
        usleep(20000); /* a network round trip */
        switch (e->kind) {
        case EV_REG: if (on_reg) on_reg(e->a, e->b); break;
        case EV_INCOMING: if (on_incoming) on_incoming(e->a, e->s1); break;
        case EV_STATE: if (on_state) on_state(e->a, e->b, e->c, e->s1); break;
        case EV_MESSAGE: if (on_message) on_message(e->s1, e->s2, ""); break;
        case EV_MEDIA: if (on_media) on_media(e->a); break;
        case EV_DTMF: if (on_dtmf) on_dtmf(e->a, e->b); break;
        }
        free(e);
    }
    return NULL;
}

/* Called with the lock held. */
static void post(int kind, int a, int b, int c, const char *s1, const char *s2) {
    struct event *e = calloc(1, sizeof *e);
    pthread_t thread;
    e->kind = kind; e->a = a; e->b = b; e->c = c;
    copy(e->s1, s1, sizeof e->s1);
    copy(e->s2, s2, sizeof e->s2);
    if (tail)
        tail->next = e;
    else
        head = e;
    tail = e;
    if (!worker_started && pthread_create(&thread, NULL, deliver, NULL) == 0) {
        pthread_detach(thread);
        worker_started = 1;
    }
    pthread_cond_signal(&queued);
}

/* Called with the lock held: a state change of a call, reported to the engine's user. */
static void set_state(int call, int state, int code, const char *text) {
    call_state[call] = state;
    post(EV_STATE, call, state, code, text, NULL);
    if (state == DISCONNECTED)
        call_state[call] = NUL;
}

static int new_call(int state) {
    int call;
    for (call = 0; call < MAX_CALLS; call++)
        if (call_state[call] == NUL) {
            call_state[call] = state;
            call_held[call] = 0;
            latest_call = call;
            return call;
        }
    return -1;
}

static int live(int call) {
    return started && call >= 0 && call < MAX_CALLS && call_state[call] != NUL;
}

static void far_end_says(char *line) {
    char *word = strtok(line, " \r\n"), *rest = strtok(NULL, "\r\n");
    char from[256];
    pthread_mutex_lock(&lock);
    if (!word || !started) {
    } else if (!strcmp(word, "call") && rest) {
        int call = new_call(INCOMING);
        snprintf(from, sizeof from, "<sip:%s@127.0.0.1>", rest);
        if (call >= 0)
            post(EV_INCOMING, call, 0, 0, from, NULL);
    } else if (!strcmp(word, "message") && rest) {
        char *text = strchr(rest, ' ');
        if (text)
            *text++ = 0;
        snprintf(from, sizeof from, "<sip:%s@127.0.0.1>", rest);
        post(EV_MESSAGE, 0, 0, 0, from, text ? text : "");
    } else if (!strcmp(word, "hangup") && live(latest_call)) {
        if (call_state[latest_call] == CONFIRMED)
            set_state(latest_call, DISCONNECTED, 200, "Normal call clearing");
        else
            set_state(latest_call, DISCONNECTED, 487, "Request Terminated");
    } else if (!strcmp(word, "dtmf") && rest && live(latest_call)) {
        for (; *rest; rest++)
            post(EV_DTMF, latest_call, *rest, 0, NULL, NULL);
    } else if (!strcmp(word, "busy")) {
        far_end_busy = 1;
    }
    pthread_mutex_unlock(&lock);
}

static void *listen_far_end(void *arg) {
    int server = (int)(long)arg;
    for (;;) {
        char buffer[1024], *line;
        size_t used = 0;
        ssize_t got;
        int client = accept(server, NULL, NULL);
        if (client < 0)
            continue;
        pthread_mutex_lock(&lock);
        far_end = client;
        tell_far_end("hello");
        pthread_mutex_unlock(&lock);
        while ((got = recv(client, buffer + used, sizeof buffer - 1 - used, 0)) > 0) {
            char *end;
            used += got;
            buffer[used] = 0;
            line = buffer;
            while ((end = strchr(line, '\n'))) {
                *end = 0;
                far_end_says(line);
                line = end + 1;
            }
            used = strlen(line);
            memmove(buffer, line, used + 1);
            if (used == sizeof buffer - 1)
                used = 0;
        }
        pthread_mutex_lock(&lock);
        far_end = -1;
        pthread_mutex_unlock(&lock);
        close(client);
    }
    return NULL;
}

/* Called with the lock held. */
static void listen_if_named(void) {
    const char *port = getenv("SOFTPHONE_FAR_END_PORT");
    struct sockaddr_in address;
    pthread_t thread;
    int server, yes = 1;
    if (listening || !port || !*port)
        return;
    server = socket(AF_INET, SOCK_STREAM, 0);
    setsockopt(server, SOL_SOCKET, SO_REUSEADDR, &yes, sizeof yes);
    memset(&address, 0, sizeof address);
    address.sin_family = AF_INET;
    address.sin_port = htons((unsigned short)atoi(port));
    address.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    if (bind(server, (struct sockaddr *)&address, sizeof address) || listen(server, 1)
        || pthread_create(&thread, NULL, listen_far_end, (void *)(long)server)) {
        close(server);
        return;
    }
    pthread_detach(thread);
    listening = 1;
}

int onRegStateCallback(reg_cb cb) { on_reg = cb; return 0; }
int onCallIncoming(incoming_cb cb) { on_incoming = cb; return 0; }
int onCallStateCallback(state_cb cb) { on_state = cb; return 0; }
int onMessageReceivedCallback(message_cb cb) { on_message = cb; return 0; }
int onDtmfDigitCallback(dtmf_cb cb) { on_dtmf = cb; return 0; }
int onCallMediaStateCallback(media_cb cb) { on_media = cb; return 0; }

/* The config struct starts with the SIP port (int32); the stand-in listens on no SIP port. */
void dll_setSipConfig(const void *config) { memcpy(&sip_port, config, sizeof sip_port); }
void dll_setUserAgent(const char *agent) { copy(user_agent, agent, sizeof user_agent); }
void dll_setTunnelIP(const char *address) { copy(tunnel_ip, address, sizeof tunnel_ip); }
void dll_setTunnelPort(unsigned short port) { tunnel_port = port; }

int dll_init(void) {
    int result = PJ_EINVALIDOP;
    pthread_mutex_lock(&lock);
    if (!created) {
        created = 1;
        listen_if_named();
        result = PJ_SUCCESS;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

int dll_main(void) {
    int result = PJ_EINVALIDOP;
    pthread_mutex_lock(&lock);
    if (created) {
        started = 1;
        result = PJ_SUCCESS;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

/* Ends the engine: calls and accounts go, events not yet reported are dropped. */
int dll_shutdown(void) {
    pthread_mutex_lock(&lock);
    while (head) {
        struct event *e = head;
        head = e->next;
        free(e);
    }
    tail = NULL;
    memset(call_state, 0, sizeof call_state);
    created = started = accounts = far_end_busy = 0;
    latest_call = -1;
    if (recording)
        fclose(recording);
    recording = NULL;
    pthread_mutex_unlock(&lock);
    return PJ_SUCCESS;
}

int dll_registerAccount(const char *uri, const char *registrar, const char *realm,
                        const char *user, const char *password, const char *proxy, int isDefault) {
    int account = -1;
    pthread_mutex_lock(&lock);
    if (started && uri && registrar) {
        account = accounts++;
        post(EV_REG, account, 200, 0, NULL, NULL);
    }
    pthread_mutex_unlock(&lock);
    return account;
}

int dll_removeAccounts(void) {
    pthread_mutex_lock(&lock);
    accounts = 0;
    pthread_mutex_unlock(&lock);
    return PJ_SUCCESS;
}

int dll_makeCall(int account, const char *uri) {
    int call = -1;
    pthread_mutex_lock(&lock);
    if (started && account >= 0 && account < accounts && uri && (call = new_call(CALLING)) >= 0) {
        tell_far_end("invite %d %s", call, uri);
        set_state(call, CALLING, 0, "Trying");
        if (far_end_busy) {
            far_end_busy = 0;
            set_state(call, DISCONNECTED, 486, "Busy Here");
        } else {
            set_state(call, EARLY, 180, "Ringing");
            set_state(call, CONNECTING, 200, "OK");
            set_state(call, CONFIRMED, 200, "OK");
        }
    }
    pthread_mutex_unlock(&lock);
    return call;
}

int dll_releaseCall(int call) {
    int result = PJ_EINVAL;
    pthread_mutex_lock(&lock);
    if (live(call)) {
        tell_far_end("bye %d", call);
        set_state(call, DISCONNECTED, 200, "Normal call clearing");
        result = PJ_SUCCESS;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

int dll_releaseAllCalls(void) {
    int call;
    for (call = 0; call < MAX_CALLS; call++)
        dll_releaseCall(call);
    return PJ_SUCCESS;
}

int dll_answerCall(int call, int code) {
    int result = PJ_EINVAL;
    pthread_mutex_lock(&lock);
    if (live(call) && (call_state[call] == INCOMING || call_state[call] == EARLY)) {
        tell_far_end("answer %d %d", call, code);
        if (code < 200) {
            set_state(call, EARLY, code, "Ringing");
        } else if (code < 300) {
            set_state(call, CONNECTING, code, "OK");
            set_state(call, CONFIRMED, code, "OK");
        } else {
            set_state(call, DISCONNECTED, code, code == 486 ? "Busy Here" : "Declined");
        }
        result = PJ_SUCCESS;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

static int hold(int call, int held) {
    int result = PJ_EINVALIDOP;
    pthread_mutex_lock(&lock);
    if (live(call) && call_state[call] == CONFIRMED && call_held[call] != held) {
        call_held[call] = held;
        post(EV_MEDIA, held ? MEDIA_LOCAL_HOLD : MEDIA_ACTIVE, 0, 0, NULL, NULL);
        result = PJ_SUCCESS;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

int dll_holdCall(int call) { return hold(call, 1); }
int dll_retrieveCall(int call) { return hold(call, 0); }

int dll_makeConference(int call) {
    int result;
    pthread_mutex_lock(&lock);
    result = live(call) && call_state[call] == CONFIRMED ? PJ_SUCCESS : PJ_EINVAL;
    pthread_mutex_unlock(&lock);
    return result;
}

int dll_dialDtmf(int call, const char *digits, int mode) {
    int result = PJ_EINVALIDOP;
    pthread_mutex_lock(&lock);
    if (live(call) && call_state[call] == CONFIRMED && digits) {
        tell_far_end("dtmf %d %s", call, digits);
        result = PJ_SUCCESS;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

/* Records the call's audio to a WAV file; the stand-in has no audio, so the file holds none. */
void dll_record(const char *path) {
    static const unsigned char header[44] = { 'R', 'I', 'F', 'F', 36, 0, 0, 0, 'W', 'A', 'V', 'E',
        'f', 'm', 't', ' ', 16, 0, 0, 0, 1, 0, 1, 0, 0x40, 0x1f, 0, 0, 0x80, 0x3e, 0, 0, 2, 0, 16, 0,
        'd', 'a', 't', 'a', 0, 0, 0, 0 };
    pthread_mutex_lock(&lock);
    if (!recording && path && (recording = fopen(path, "wb")))
        fwrite(header, 1, sizeof header, recording);
    pthread_mutex_unlock(&lock);
}

void dll_stopRecording(void) {
    pthread_mutex_lock(&lock);
    if (recording)
        fclose(recording);
    recording = NULL;
    pthread_mutex_unlock(&lock);
}

void dll_sendSMS(int account, const char *text, const char *to, const char *from, const char *extra) {
    pthread_mutex_lock(&lock);
    if (started && account >= 0 && account < accounts && text && to)
        tell_far_end("message %s %s", to, text);
    pthread_mutex_unlock(&lock);
}

void dll_setMicrophoneLevel(float level) { mic_level = level; }
void dll_setSpeakerLevel(float level) { speaker_level = level; }
void dll_setEncryptionAvailable(int available) { encryption_available = available; }
int dll_getEncryptionAvailable(void) { return encryption_available; }
void dll_setEncryptedCall(int encrypted) { encrypted_call = encrypted; }
int dll_getEncryptedCall(void) { return encrypted_call; }

int dll_setCodecPriority(const char *codec, int priority) {
    return created && codec ? PJ_SUCCESS : PJ_EINVALIDOP;
}
