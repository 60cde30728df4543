/*
 * Stand-in for the native player core PCORE behind CLIWrapper (023), built as libpcore.so: the
 * entry points Module1 imports from PCORE.dll, and the wave-out device count and capabilities it
 * imports from winmm.dll (CLIWrapper.dll.config maps both here).
 *
 * There is no sound card: one output device whose clock plays. The core reads the RIFF/WAVE
 * header and data of the file it opens, moves the position by the clock (at the stretcher's speed
 * when that object is on), loops the ring, stops at the stop position or the end of the file,
 * reports the peak levels of the samples it passes, and answers every command through the
 * wrapper's event table (PlayerEvents: a vtable word, then per event the GC handle and the
 * function pointer of the managed callback). The clock runs on its own thread while playing.
 *
 * Between the wrapper and this core a file list is begin, end and end of storage over
 * zero-terminated UTF-16 names, a level list the same over ints, and a format name a std::string
 * of this bitness (16 bytes of text or a pointer, size, capacity).
 */
#include <math.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <uchar.h>

typedef unsigned char u1; /* a C++ bool */
typedef char16_t wchar16;

/* The events in the order of their slots in PlayerEvents. */
enum { EV_OPEN, EV_CLOSE, EV_MONITORING, EV_STATE, EV_FILESIZE, EV_POSITION, EV_VOLUME, EV_RING,
       EV_BEGINCONF, EV_ENDCONF, EV_RINGSIZE, EV_GAINBALANCE, EV_OBJECT, EV_CHANNELS,
       EV_CHANNELSTATE, EV_LEVEL, EV_AGC, EV_SPEECHSEARCH, EV_STRETCHER, EV_DENOISER, EV_HLFILTER,
       EV_ENDOFFILE };
/* States as the wrapper reads them. */
enum { STOPPED = 0, PLAYING = 1, PAUSED = 2 };
/* Processing objects: mixer, denoiser, AGC, speech search, stretcher, hi/lo filter. */
enum { OBJECTS = 6, STRETCHER = 4, MAX_CHANNELS = 8, SILENCE_DB = -100 };

typedef struct { void *begin, *end, *end_of_storage; } vector;

typedef struct core {
    pthread_mutex_t lock;
    pthread_cond_t wake, idle;
    pthread_t clock;
    int running, quit;
    void **notify;
    int device, period;
    /* the open file */
    FILE *file;
    wchar16 *name;
    long data;
    uint32_t data_size;
    int format, channels, rate, bits, block, length;
    /* playback */
    int state, stop_pos;
    double pos;
    struct timespec tick;
    int gain, balance, ring, ring_head, ring_tail, ring_size, monitoring;
    int object[OBJECTS], agc, denoiser_mode, denoiser_depth, speech_threshold, speed;
    double low_gain, high_gain;
    u1 mute[MAX_CHANNELS], solo[MAX_CHANNELS];
    int left[MAX_CHANNELS], right[MAX_CHANNELS];
} core;

#define CORE(p) (*(core **)(p))

static void *callback(core *c, int ev)
{
    return c->notify ? c->notify[2 + 2 * ev] : NULL;
}

static void fire0(core *c, int ev)
{
    void (*f)(void) = (void (*)(void))callback(c, ev);
    if (f) f();
}

static void fire1(core *c, int ev, int a)
{
    void (*f)(int) = (void (*)(int))callback(c, ev);
    if (f) f(a);
}

static void fire2(core *c, int ev, int a, int b)
{
    void (*f)(int, int) = (void (*)(int, int))callback(c, ev);
    if (f) f(a, b);
}

static void fire_ring(core *c, u1 on, int head, int tail)
{
    void (*f)(u1, int, int) = (void (*)(u1, int, int))callback(c, EV_RING);
    if (f) f(on, head, tail);
}

static void fire_list(core *c, int ev, void *items, int count, int size)
{
    vector v = { items, (char *)items + count * size, (char *)items + count * size };
    void (*f)(vector *) = (void (*)(vector *))callback(c, ev);
    if (f) f(&v);
}

static void fire_channel(core *c, int id)
{
    void (*f)(int, u1, u1, int, int) = (void (*)(int, u1, u1, int, int))callback(c, EV_CHANNELSTATE);
    if (f) f(id, c->mute[id], c->solo[id], c->left[id], c->right[id]);
}

static double now_ms(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return t.tv_sec * 1000.0 + t.tv_nsec / 1e6;
}

static int end_pos(core *c)
{
    return c->stop_pos > 0 && c->stop_pos < c->length ? c->stop_pos : c->length;
}

/* One sample of the file as -1..1. */
static double sample(core *c, const unsigned char *s)
{
    int bytes = c->bits / 8;
    if (c->format == 3 && bytes == 4) {
        float f;
        memcpy(&f, s, 4);
        return f;
    }
    if (c->format != 1) return 0;
    if (bytes == 1) return (s[0] - 128) / 128.0;
    int32_t v = 0;
    for (int i = 0; i < bytes; i++) v |= (int32_t)s[i] << (8 * i + 32 - 8 * bytes);
    return v / 2147483648.0;
}

/* Peak levels in dB of the samples between two positions (ms). */
static void measure(core *c, double from, double to, int *db)
{
    double peak[MAX_CHANNELS] = { 0 };
    long first = (long)(from * c->rate / 1000), count = (long)(to * c->rate / 1000) - first;
    if (count > c->rate) count = c->rate;
    unsigned char frame[MAX_CHANNELS * 4];
    if (count > 0 && c->block <= (int)sizeof frame && fseek(c->file, c->data + first * c->block, SEEK_SET) == 0) {
        for (long i = 0; i < count && fread(frame, c->block, 1, c->file) == 1; i++)
            for (int ch = 0; ch < c->channels && ch < MAX_CHANNELS; ch++) {
                double v = fabs(sample(c, frame + ch * c->bits / 8));
                if (v > peak[ch]) peak[ch] = v;
            }
    }
    for (int ch = 0; ch < c->channels && ch < MAX_CHANNELS; ch++)
        db[ch] = peak[ch] > 0 ? (int)fmax(SILENCE_DB, lround(20 * log10(peak[ch]))) : SILENCE_DB;
}

/* The clock: runs while playing, one tick per notification period. */
static void *run(void *arg)
{
    core *c = arg;
    pthread_mutex_lock(&c->lock);
    while (!c->quit && c->state == PLAYING) {
        struct timespec until;
        clock_gettime(CLOCK_MONOTONIC, &until);
        until.tv_nsec += c->period * 1000000L;
        until.tv_sec += until.tv_nsec / 1000000000L;
        until.tv_nsec %= 1000000000L;
        pthread_cond_timedwait(&c->wake, &c->lock, &until);
        if (c->quit || c->state != PLAYING) break;
        double now = now_ms(), last = c->tick.tv_sec * 1000.0 + c->tick.tv_nsec / 1e6;
        clock_gettime(CLOCK_MONOTONIC, &c->tick);
        double speed = c->object[STRETCHER] ? c->speed / 100.0 : 1;
        double from = c->pos, to = from + (now - last) * speed;
        int end = end_pos(c), eof = 0, db[MAX_CHANNELS];
        if (c->ring && to >= c->ring_tail) {
            measure(c, from, c->ring_tail, db);
            to = c->ring_head;
        } else {
            if (to >= end) {
                to = end;
                eof = 1;
                c->state = STOPPED;
            }
            measure(c, from, to, db);
        }
        c->pos = to;
        int channels = c->channels < MAX_CHANNELS ? c->channels : MAX_CHANNELS;
        pthread_mutex_unlock(&c->lock);
        fire1(c, EV_POSITION, (int)to);
        fire2(c, EV_VOLUME, db[0], channels > 1 ? db[1] : db[0]);
        fire_list(c, EV_LEVEL, db, channels, sizeof(int));
        if (eof) {
            fire0(c, EV_ENDOFFILE);
            fire2(c, EV_STATE, STOPPED, (int)to);
        }
        pthread_mutex_lock(&c->lock);
    }
    c->running = 0;
    pthread_cond_broadcast(&c->idle);
    pthread_mutex_unlock(&c->lock);
    return NULL;
}

/* Sets the state under the lock; the clock starts when playing begins. */
static void set_state(core *c, int state)
{
    c->state = state;
    if (state == PLAYING) {
        clock_gettime(CLOCK_MONOTONIC, &c->tick);
        if (!c->running) {
            pthread_attr_t attr;
            pthread_attr_init(&attr);
            pthread_attr_setdetachstate(&attr, PTHREAD_CREATE_DETACHED);
            c->running = pthread_create(&c->clock, &attr, run, c) == 0;
            pthread_attr_destroy(&attr);
        }
    }
    pthread_cond_broadcast(&c->wake);
}

/* Waits until the clock has stopped, unless it is the caller. */
static void wait_idle(core *c)
{
    while (c->running && !pthread_equal(c->clock, pthread_self()))
        pthread_cond_wait(&c->idle, &c->lock);
}

static void close_file(core *c)
{
    if (c->file) fclose(c->file);
    free(c->name);
    c->file = NULL;
    c->name = NULL;
    c->length = c->channels = c->rate = 0;
    c->ring = 0;
}

core *PcoreAdvanceNode(core **p, int device, short period)
{
    core *c = calloc(1, sizeof(core));
    pthread_condattr_t attr;
    pthread_condattr_init(&attr);
    pthread_condattr_setclock(&attr, CLOCK_MONOTONIC);
    pthread_mutex_init(&c->lock, NULL);
    pthread_cond_init(&c->wake, &attr);
    pthread_cond_init(&c->idle, NULL);
    pthread_condattr_destroy(&attr);
    c->device = device;
    c->period = period > 0 ? period : 100;
    c->gain = 100;
    c->ring_size = 3000;
    c->agc = 30;
    c->denoiser_depth = 20000;
    c->speed = 100;
    c->object[0] = c->object[STRETCHER] = 1; /* the mixer, and the stretcher at normal speed */
    for (int i = 0; i < MAX_CHANNELS; i++) c->left[i] = c->right[i] = 100;
    *p = c;
    return (core *)p;
}

void PcoreSetNotify(core **p, void **notify)
{
    CORE(p)->notify = notify;
}

void PcoreDispose(core **p)
{
    core *c = CORE(p);
    pthread_mutex_lock(&c->lock);
    c->quit = 1;
    pthread_cond_broadcast(&c->wake);
    wait_idle(c);
    close_file(c);
    pthread_mutex_unlock(&c->lock);
    pthread_mutex_destroy(&c->lock);
    pthread_cond_destroy(&c->wake);
    pthread_cond_destroy(&c->idle);
    free(c);
    *p = NULL;
}

static uint32_t le32(const unsigned char *b) { return b[0] | b[1] << 8 | b[2] << 16 | (uint32_t)b[3] << 24; }
static int le16(const unsigned char *b) { return b[0] | b[1] << 8; }

/* Opens a RIFF/WAVE file: its format chunk and where its data lie. */
static int read_header(core *c, const char *path)
{
    unsigned char h[40];
    uint32_t avg = 0;
    int found = 0;
    FILE *f = fopen(path, "rb");
    if (!f) return 0;
    if (fread(h, 12, 1, f) != 1 || memcmp(h, "RIFF", 4) || memcmp(h + 8, "WAVE", 4)) goto fail;
    while (found != 3 && fread(h, 8, 1, f) == 1) {
        uint32_t size = le32(h + 4);
        long next = ftell(f) + size + (size & 1);
        if (!memcmp(h, "fmt ", 4) && size >= 16 && fread(h, 16, 1, f) == 1) {
            c->format = le16(h);
            c->channels = le16(h + 2);
            c->rate = (int)le32(h + 4);
            avg = le32(h + 8);
            c->block = le16(h + 12);
            c->bits = le16(h + 14);
            /* WAVE_FORMAT_EXTENSIBLE: the subformat GUID begins with the format tag */
            if (c->format == 0xFFFE && size >= 40 && fread(h, 24, 1, f) == 1) c->format = le16(h + 8);
            found |= 1;
        } else if (!memcmp(h, "data", 4)) {
            c->data = ftell(f);
            c->data_size = size;
            found |= 2;
        }
        if (fseek(f, next, SEEK_SET)) break;
    }
    if (found != 3 || c->channels <= 0 || c->rate <= 0 || c->block <= 0) goto fail;
    if (!avg) avg = (uint32_t)c->rate * c->block;
    c->length = (int)((uint64_t)c->data_size * 1000 / avg);
    c->file = f;
    return 1;
fail:
    fclose(f);
    return 0;
}

/* UTF-16 to UTF-8, for the file system. */
static char *utf8(const wchar16 *w)
{
    size_t n = 0;
    while (w[n]) n++;
    char *s = malloc(n * 3 + 1), *o = s;
    for (size_t i = 0; i < n; i++) {
        uint32_t u = w[i];
        if (u >= 0xD800 && u < 0xDC00 && i + 1 < n) u = 0x10000 + ((u - 0xD800) << 10) + (w[++i] - 0xDC00);
        if (u < 0x80) *o++ = (char)u;
        else if (u < 0x800) { *o++ = (char)(0xC0 | u >> 6); *o++ = (char)(0x80 | (u & 0x3F)); }
        else if (u < 0x10000) { *o++ = (char)(0xE0 | u >> 12); *o++ = (char)(0x80 | (u >> 6 & 0x3F)); *o++ = (char)(0x80 | (u & 0x3F)); }
        else { *o++ = (char)(0xF0 | u >> 18); *o++ = (char)(0x80 | (u >> 12 & 0x3F)); *o++ = (char)(0x80 | (u >> 6 & 0x3F)); *o++ = (char)(0x80 | (u & 0x3F)); }
    }
    *o = 0;
    return s;
}

/* Open: the first file of the list. */
u1 PcoreAttach(core **p, vector *files)
{
    core *c = CORE(p);
    if (files->begin == files->end) return 0;
    const wchar16 *name = *(wchar16 **)files->begin;
    char *path = utf8(name);
    pthread_mutex_lock(&c->lock);
    set_state(c, STOPPED);
    wait_idle(c);
    close_file(c);
    int opened = read_header(c, path);
    free(path);
    if (opened) {
        size_t n = 0;
        while (name[n]) n++;
        c->name = malloc((n + 1) * sizeof(wchar16));
        memcpy(c->name, name, (n + 1) * sizeof(wchar16));
        c->pos = 0;
        c->stop_pos = 0;
    }
    int length = c->length, channels = c->channels;
    pthread_mutex_unlock(&c->lock);
    if (!opened) return 0;
    fire0(c, EV_BEGINCONF);
    fire_list(c, EV_OPEN, &c->name, 1, sizeof(wchar16 *));
    fire1(c, EV_FILESIZE, length);
    fire1(c, EV_CHANNELS, channels);
    fire2(c, EV_STATE, STOPPED, 0);
    fire1(c, EV_POSITION, 0);
    fire0(c, EV_ENDCONF);
    return 1;
}

/* Close. */
u1 PcoreIsOpen(core **p)
{
    core *c = CORE(p);
    pthread_mutex_lock(&c->lock);
    int was_open = c->file != NULL;
    c->state = STOPPED;
    pthread_cond_broadcast(&c->wake);
    wait_idle(c);
    close_file(c);
    pthread_mutex_unlock(&c->lock);
    if (was_open) fire0(c, EV_CLOSE);
    return (u1)was_open;
}

/* Whether a file is open, so that positions can be set. */
u1 PcoreIsReady(core **p)
{
    core *c = CORE(p);
    pthread_mutex_lock(&c->lock);
    int open = c->file != NULL;
    pthread_mutex_unlock(&c->lock);
    return (u1)open;
}

/* Play: from where it stopped or paused; a stopped player at the end starts over. */
u1 PcoreRollback(core **p)
{
    core *c = CORE(p);
    pthread_mutex_lock(&c->lock);
    if (!c->file) {
        pthread_mutex_unlock(&c->lock);
        return 0;
    }
    if (c->state == STOPPED && c->pos >= end_pos(c)) c->pos = 0;
    set_state(c, PLAYING);
    int pos = (int)c->pos;
    pthread_mutex_unlock(&c->lock);
    fire2(c, EV_STATE, PLAYING, pos);
    return 1;
}

/* Pause: keeps the position. */
u1 PcoreFlush(core **p)
{
    core *c = CORE(p);
    pthread_mutex_lock(&c->lock);
    if (!c->file || c->state == STOPPED) {
        pthread_mutex_unlock(&c->lock);
        return 0;
    }
    set_state(c, PAUSED);
    int pos = (int)c->pos;
    pthread_mutex_unlock(&c->lock);
    fire2(c, EV_STATE, PAUSED, pos);
    return 1;
}

/* Stop: back to the start of the file. A stopped player stays as it is. */
u1 PcoreIsDisposed(core **p)
{
    core *c = CORE(p);
    pthread_mutex_lock(&c->lock);
    if (!c->file || c->state == STOPPED) {
        int open = c->file != NULL;
        pthread_mutex_unlock(&c->lock);
        return (u1)open;
    }
    set_state(c, STOPPED);
    c->pos = 0;
    pthread_mutex_unlock(&c->lock);
    fire2(c, EV_STATE, STOPPED, 0);
    fire1(c, EV_POSITION, 0);
    return 1;
}

/* Reports the player's state: file, size, state and position (or that no file is open), gain and
 * balance, ring. */
u1 PcoreCommit(core **p)
{
    core *c = CORE(p);
    pthread_mutex_lock(&c->lock);
    core s = *c;
    pthread_mutex_unlock(&c->lock);
    fire0(c, EV_BEGINCONF);
    if (s.file) {
        fire_list(c, EV_OPEN, &s.name, 1, sizeof(wchar16 *));
        fire1(c, EV_FILESIZE, s.length);
        fire2(c, EV_STATE, s.state, (int)s.pos);
        fire1(c, EV_POSITION, (int)s.pos);
    } else {
        fire0(c, EV_CLOSE);
    }
    fire2(c, EV_GAINBALANCE, s.gain, s.balance);
    fire1(c, EV_RINGSIZE, s.ring_size);
    fire_ring(c, (u1)s.ring, s.ring_head, s.ring_tail);
    fire0(c, EV_ENDCONF);
    return 1;
}

/* Reports the processing objects and their settings. */
u1 PcoreIsEmpty(core **p)
{
    core *c = CORE(p);
    pthread_mutex_lock(&c->lock);
    core s = *c;
    pthread_mutex_unlock(&c->lock);
    fire0(c, EV_BEGINCONF);
    for (int i = 0; i < OBJECTS; i++) fire2(c, EV_OBJECT, i, s.object[i]);
    fire1(c, EV_AGC, s.agc);
    fire2(c, EV_DENOISER, s.denoiser_mode, s.denoiser_depth);
    fire1(c, EV_SPEECHSEARCH, s.speech_threshold);
    fire1(c, EV_STRETCHER, s.speed);
    void (*f)(double, double) = (void (*)(double, double))callback(c, EV_HLFILTER);
    if (f) f(s.low_gain, s.high_gain);
    fire0(c, EV_ENDCONF);
    return 1;
}

/* Reports the mixer: the channel count, then each channel. */
void PcoreReset(core **p)
{
    core *c = CORE(p);
    int channels = c->channels < MAX_CHANNELS ? c->channels : MAX_CHANNELS;
    fire1(c, EV_CHANNELS, channels);
    for (int i = 0; i < channels; i++) fire_channel(c, i);
}

/* Sets an int setting within its bounds, then reports it. */
static u1 set_int(core *c, int *field, int value, int low, int high)
{
    if (value < low || value > high) return 0;
    pthread_mutex_lock(&c->lock);
    *field = value;
    pthread_mutex_unlock(&c->lock);
    return 1;
}

/* Seek. */
u1 PcoreApplyInt(core **p, int pos)
{
    core *c = CORE(p);
    pthread_mutex_lock(&c->lock);
    if (!c->file || pos < 0 || pos > c->length) {
        pthread_mutex_unlock(&c->lock);
        return 0;
    }
    c->pos = pos;
    clock_gettime(CLOCK_MONOTONIC, &c->tick);
    pthread_mutex_unlock(&c->lock);
    fire1(c, EV_POSITION, pos);
    return 1;
}

/* Stop position; 0 plays to the end. */
u1 PcoreCheckInt(core **p, int pos)
{
    core *c = CORE(p);
    return set_int(c, &c->stop_pos, pos, 0, c->length);
}

/* Gain, in percent. */
u1 PcoreTestInt(core **p, int gain)
{
    core *c = CORE(p);
    if (!set_int(c, &c->gain, gain, 0, 100)) return 0;
    fire2(c, EV_GAINBALANCE, c->gain, c->balance);
    return 1;
}

/* Balance, -100 (left) to 100 (right). */
u1 PcoreSetFlag(core **p, int balance)
{
    core *c = CORE(p);
    if (!set_int(c, &c->balance, balance, -100, 100)) return 0;
    fire2(c, EV_GAINBALANCE, c->gain, c->balance);
    return 1;
}

/* Ring size in ms. */
u1 PcoreSetInt(core **p, int size)
{
    core *c = CORE(p);
    if (!set_int(c, &c->ring_size, size, 1, 0x7FFFFFFF)) return 0;
    fire1(c, EV_RINGSIZE, size);
    return 1;
}

/* Ring on over the last ring size before the position, which plays again and again. */
u1 PcoreRingOn(core **p)
{
    core *c = CORE(p);
    pthread_mutex_lock(&c->lock);
    if (!c->file) {
        pthread_mutex_unlock(&c->lock);
        return 0;
    }
    c->ring_tail = (int)c->pos;
    c->ring_head = c->ring_tail > c->ring_size ? c->ring_tail - c->ring_size : 0;
    c->ring = c->ring_tail > c->ring_head;
    if (c->ring) c->pos = c->ring_head;
    int ring = c->ring, head = c->ring_head, tail = c->ring_tail;
    pthread_mutex_unlock(&c->lock);
    fire_ring(c, (u1)ring, head, tail);
    return (u1)ring;
}

/* Ring on between two positions, or off. */
u1 PcoreRing(core **p, u1 on, int high, int low)
{
    core *c = CORE(p);
    int head = high < low ? high : low, tail = high < low ? low : high;
    pthread_mutex_lock(&c->lock);
    if (on && (!c->file || head < 0 || tail > c->length || head == tail)) {
        pthread_mutex_unlock(&c->lock);
        return 0;
    }
    c->ring = on;
    if (on) {
        c->ring_head = head;
        c->ring_tail = tail;
        if (c->pos < head || c->pos >= tail) c->pos = head;
    }
    head = c->ring_head;
    tail = c->ring_tail;
    pthread_mutex_unlock(&c->lock);
    fire_ring(c, on, head, tail);
    return 1;
}

/* A processing object on or off. */
u1 PcoreTryReplace(core **p, int object, int cmd)
{
    core *c = CORE(p);
    if (object < 0 || object >= OBJECTS || !set_int(c, &c->object[object], cmd, 0, 1)) return 0;
    fire2(c, EV_OBJECT, object, cmd);
    return 1;
}

/* AGC coefficient. */
u1 PcoreTryRemove(core **p, int coefficient)
{
    core *c = CORE(p);
    if (!set_int(c, &c->agc, coefficient, 0, 0x7FFFFFFF)) return 0;
    fire1(c, EV_AGC, coefficient);
    return 1;
}

/* Denoiser mode and depth (6000 to 36000). */
u1 PcoreTryRange(core **p, int mode, int depth)
{
    core *c = CORE(p);
    if (mode < 0 || !set_int(c, &c->denoiser_depth, depth, 6000, 36000)) return 0;
    set_int(c, &c->denoiser_mode, mode, 0, 0x7FFFFFFF);
    fire2(c, EV_DENOISER, mode, depth);
    return 1;
}

/* Speech search threshold. */
u1 PcoreTrySeek(core **p, int threshold)
{
    core *c = CORE(p);
    if (!set_int(c, &c->speech_threshold, threshold, 0, 0x7FFFFFFF)) return 0;
    fire1(c, EV_SPEECHSEARCH, threshold);
    return 1;
}

/* Stretcher speed in percent (25 to 400) of the normal speed. */
u1 PcoreTryAdvance(core **p, int speed)
{
    core *c = CORE(p);
    if (!set_int(c, &c->speed, speed, 25, 400)) return 0;
    fire1(c, EV_STRETCHER, speed);
    return 1;
}

/* A mixer channel. */
void PcoreAssignFlags(core **p, int id, u1 mute, u1 solo, int left, int right)
{
    core *c = CORE(p);
    if (id < 0 || id >= MAX_CHANNELS) return;
    pthread_mutex_lock(&c->lock);
    c->mute[id] = mute;
    c->solo[id] = solo;
    c->left[id] = left;
    c->right[id] = right;
    pthread_mutex_unlock(&c->lock);
    fire_channel(c, id);
}

/* Monitoring of a channel on, or off. */
u1 PcoreTruncate(core **p, int channel)
{
    core *c = CORE(p);
    pthread_mutex_lock(&c->lock);
    c->monitoring = channel;
    pthread_mutex_unlock(&c->lock);
    void (*f)(u1, int) = (void (*)(u1, int))callback(c, EV_MONITORING);
    if (f) f(1, channel);
    return 1;
}

u1 PcoreClearAll(core **p)
{
    core *c = CORE(p);
    pthread_mutex_lock(&c->lock);
    c->monitoring = 0;
    pthread_mutex_unlock(&c->lock);
    void (*f)(u1, int) = (void (*)(u1, int))callback(c, EV_MONITORING);
    if (f) f(0, 0);
    return 1;
}

/* Low and high frequency gains of the hi/lo filter. */
static u1 set_filter(core *c, double *field, double value)
{
    pthread_mutex_lock(&c->lock);
    *field = value;
    double low = c->low_gain, high = c->high_gain;
    pthread_mutex_unlock(&c->lock);
    void (*f)(double, double) = (void (*)(double, double))callback(c, EV_HLFILTER);
    if (f) f(low, high);
    return 1;
}

u1 PcoreAssignDouble(core **p, double gain)
{
    return set_filter(CORE(p), &CORE(p)->low_gain, gain);
}

u1 PcoreCompareDouble(core **p, double gain)
{
    return set_filter(CORE(p), &CORE(p)->high_gain, gain);
}

/* Reads an int under the lock. */
static u1 get_int(core *c, const int *field, int *value)
{
    pthread_mutex_lock(&c->lock);
    *value = *field;
    pthread_mutex_unlock(&c->lock);
    return 1;
}

u1 PcoreQueryIntPtr(core **p, int *pos)
{
    core *c = CORE(p);
    pthread_mutex_lock(&c->lock);
    *pos = (int)c->pos;
    pthread_mutex_unlock(&c->lock);
    return 1;
}

u1 PcoreFetchIntPtr(core **p, int *length) { return get_int(CORE(p), &CORE(p)->length, length); }
u1 PcoreLoadIntPtr(core **p, int *size) { return get_int(CORE(p), &CORE(p)->ring_size, size); }
u1 PcoreReadIntPtr(core **p, int *balance) { return get_int(CORE(p), &CORE(p)->balance, balance); }
u1 PcoreGetIntPtr(core **p, int *channels) { return get_int(CORE(p), &CORE(p)->channels, channels); }
u1 PcoreGetIntPtrAlt(core **p, int *rate) { return get_int(CORE(p), &CORE(p)->rate, rate); }
u1 PcoreTryIntPtr(core **p, int *agc) { return get_int(CORE(p), &CORE(p)->agc, agc); }

u1 PcoreTryPair(core **p, int *mode, int *depth)
{
    core *c = CORE(p);
    pthread_mutex_lock(&c->lock);
    *mode = c->denoiser_mode;
    *depth = c->denoiser_depth;
    pthread_mutex_unlock(&c->lock);
    return 1;
}

/* The format of the open file, as a std::string; a heap text is freed by PcoreFreeName. */
u1 PcoreAssignString(core **p, char *text)
{
    core *c = CORE(p);
    char name[64];
    pthread_mutex_lock(&c->lock);
    if (!c->file) {
        pthread_mutex_unlock(&c->lock);
        return 0;
    }
    const char *kind = c->format == 1 ? "PCM" : c->format == 3 ? "IEEE float" : c->format == 6 ? "A-law"
                     : c->format == 7 ? "μ-law" : NULL;
    if (kind) snprintf(name, sizeof name, "%s, %d бит", kind, c->bits);
    else snprintf(name, sizeof name, "0x%04X, %d бит", c->format, c->bits);
    pthread_mutex_unlock(&c->lock);
    size_t size = strlen(name);
    size_t *words = (size_t *)(text + 16);
    if (size > 15) *(char **)text = strdup(name);
    else memcpy(text, name, size + 1);
    words[0] = size;
    words[1] = size > 15 ? size : 15;
    return 1;
}

void PcoreFreeName(char *name)
{
    free(name);
}

/* winmm: one output device, the clock. */
unsigned waveOutGetNumDevs(void)
{
    return 1;
}

unsigned waveOutGetDevCapsW(unsigned device, unsigned char *caps, unsigned size)
{
    static const char16_t name[] = u"Часы PCORE";
    if (device != 0) return 2; /* MMSYSERR_BADDEVICEID */
    if (size < 84) return 11; /* MMSYSERR_INVALPARAM */
    memset(caps, 0, 84);
    memcpy(caps + 8, name, sizeof name); /* szPname */
    caps[76] = 2; /* wChannels */
    return 0;
}
