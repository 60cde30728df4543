/*
 * Stand-in for the winmm.dll sound card and microphone that the program calls under Mono; these
 * machines have no sound device.
 *  - waveOutGetNumDevs and waveOutGetDevCaps (031_UserProfile's WavDevsList, the options'
 *    multichannel output): two stand-in output devices, named in WAVEOUTCAPS as WavDevsList
 *    declares it (its CharSet.Auto is 8-bit, UTF-8, under Mono); an unknown device id is
 *    MMSYSERR_BADDEVICEID, a smaller struct MMSYSERR_INVALPARAM.
 *  - The wave output that NAudio's WaveOutEvent plays through (015's BaseAudioModule): each buffer
 *    written is played in the order written, held for its length at the byte rate of the format
 *    the device was opened with, then marked done. Pause stops that clock, restart goes on, reset
 *    hands every queued buffer back done at once. WaveOutEvent looks at its buffers each time its
 *    event wait times out, so its event is not signalled.
 *  - The wave input that NAudio's WaveIn records from (007's TranscriberLogic.Record), the
 *    microphone: each buffer added is filled, at the pace a microphone fills it, with the next
 *    bytes of the file named by WINMM_WAVEIN when the device is opened (raw PCM in the device's
 *    format), or with silence once that file ends or when none is named; it is marked done with
 *    its bytes recorded and handed to the callback function with WIM_DATA. Stop halts, handing
 *    back the buffer begun with what it holds; reset hands back what is still queued.
 * UserProfile.dll.config and NAudio.dll.config map winmm.dll here for Mono.
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

typedef struct
{
    unsigned short wManufacturerID;
    unsigned short wProductID;
    unsigned int vDriverVersion;
    char szProductName[32];
    unsigned int dwFormats;
    unsigned short wChannels;
    unsigned short wReserved1;
    unsigned int dwSupport;
} WAVEOUTCAPS;

static const char *const names[] = { "Выход-заглушка 1", "Выход-заглушка 2" };

int waveOutGetNumDevs(void)
{
    return 2;
}

unsigned int waveOutGetDevCaps(uintptr_t device, WAVEOUTCAPS *caps, unsigned int size)
{
    if (device >= 2)
        return 2; /* MMSYSERR_BADDEVICEID */
    if (size < sizeof(WAVEOUTCAPS))
        return 11; /* MMSYSERR_INVALPARAM */
    memset(caps, 0, sizeof(WAVEOUTCAPS));
    strncpy(caps->szProductName, names[device], sizeof caps->szProductName - 1);
    caps->wChannels = 2;
    return 0;
}

typedef struct wavehdr
{
    char *lpData;
    unsigned int dwBufferLength;
    unsigned int dwBytesRecorded;
    uintptr_t dwUser;
    unsigned int dwFlags;
    unsigned int dwLoops;
    struct wavehdr *lpNext;
    uintptr_t reserved;
} WAVEHDR;

typedef struct __attribute__((packed))
{
    unsigned short wFormatTag;
    unsigned short nChannels;
    unsigned int nSamplesPerSec;
    unsigned int nAvgBytesPerSec;
    unsigned short nBlockAlign;
    unsigned short wBitsPerSample;
    unsigned short cbSize;
} WAVEFORMATEX;

#define WHDR_DONE 0x01
#define WHDR_PREPARED 0x02
#define WHDR_INQUEUE 0x10
#define CALLBACK_TYPEMASK 0x70000
#define CALLBACK_FUNCTION 0x30000
#define WIM_DATA 0x3C0

typedef void (*WAVECALLBACK)(void *device, unsigned int message, uintptr_t instance, WAVEHDR *header, uintptr_t reserved);

/* One open device, output or input: its queue of buffers (linked through lpNext) and the thread
 * that plays or records them in real time. */
typedef struct
{
    pthread_mutex_t lock;
    pthread_cond_t changed;
    pthread_t thread;
    int running;
    int paused;
    WAVEHDR *head, *tail;
    long long since; /* when the head buffer began (microseconds), less what pauses took */
    WAVEFORMATEX format;
    FILE *source;
    WAVECALLBACK callback;
    uintptr_t instance;
    int input;
} WAVEDEVICE;

static long long now_us(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_REALTIME, &ts);
    return ts.tv_sec * 1000000LL + ts.tv_nsec / 1000;
}

static long long length_us(WAVEDEVICE *dev, unsigned int bytes)
{
    return bytes * 1000000LL / dev->format.nAvgBytesPerSec;
}

/* Waits on the device's condition until the time given (microseconds) or a change. */
static void wait_until(WAVEDEVICE *dev, long long until)
{
    struct timespec ts = { until / 1000000, until % 1000000 * 1000 };
    pthread_cond_timedwait(&dev->changed, &dev->lock, &ts);
}

static WAVEHDR *dequeue_done(WAVEDEVICE *dev)
{
    WAVEHDR *hdr = dev->head;
    dev->head = hdr->lpNext;
    if (dev->head == 0)
        dev->tail = 0;
    hdr->lpNext = 0;
    hdr->dwFlags = (hdr->dwFlags & ~WHDR_INQUEUE) | WHDR_DONE;
    return hdr;
}

static void enqueue(WAVEDEVICE *dev, WAVEHDR *hdr)
{
    pthread_mutex_lock(&dev->lock);
    hdr->dwFlags = (hdr->dwFlags & ~WHDR_DONE) | WHDR_INQUEUE;
    hdr->lpNext = 0;
    if (dev->tail)
        dev->tail->lpNext = hdr;
    else
    {
        dev->head = hdr;
        dev->since = dev->paused ? 0 : now_us();
    }
    dev->tail = hdr;
    pthread_cond_signal(&dev->changed);
    pthread_mutex_unlock(&dev->lock);
}

static unsigned int open_device(void **handle, uintptr_t device, const WAVEFORMATEX *format, WAVEDEVICE **out)
{
    if ((unsigned int)device != 0xFFFFFFFFu && device >= 2)
        return 2; /* MMSYSERR_BADDEVICEID */
    if (format->nAvgBytesPerSec == 0 || format->nBlockAlign == 0)
        return 32; /* WAVERR_BADFORMAT */
    WAVEDEVICE *dev = calloc(1, sizeof(WAVEDEVICE));
    pthread_mutex_init(&dev->lock, 0);
    pthread_cond_init(&dev->changed, 0);
    dev->format = *format;
    *handle = dev;
    *out = dev;
    return 0;
}

static void stop_thread(WAVEDEVICE *dev)
{
    pthread_mutex_lock(&dev->lock);
    int running = dev->running;
    dev->running = 0;
    pthread_cond_signal(&dev->changed);
    pthread_mutex_unlock(&dev->lock);
    if (running)
        pthread_join(dev->thread, 0);
}

static void close_device(WAVEDEVICE *dev)
{
    stop_thread(dev);
    if (dev->source)
        fclose(dev->source);
    pthread_cond_destroy(&dev->changed);
    pthread_mutex_destroy(&dev->lock);
    free(dev);
}

unsigned int waveOutPrepareHeader(void *device, WAVEHDR *hdr, unsigned int size)
{
    hdr->dwFlags = (hdr->dwFlags & ~WHDR_DONE) | WHDR_PREPARED;
    return 0;
}

unsigned int waveOutUnprepareHeader(void *device, WAVEHDR *hdr, unsigned int size)
{
    hdr->dwFlags &= ~WHDR_PREPARED;
    return 0;
}

/* Fills the head buffer's first bytes with the microphone's next sound and hands it back. */
static void record_head(WAVEDEVICE *dev, unsigned int bytes)
{
    WAVEHDR *hdr = dequeue_done(dev);
    unsigned int read = dev->source ? fread(hdr->lpData, 1, bytes, dev->source) : 0;
    memset(hdr->lpData + read, dev->format.wBitsPerSample == 8 ? 0x80 : 0, bytes - read);
    hdr->dwBytesRecorded = bytes;
    pthread_mutex_unlock(&dev->lock);
    if (dev->callback)
        dev->callback(dev, WIM_DATA, dev->instance, hdr, 0);
    pthread_mutex_lock(&dev->lock);
}

/* The device's clock: the head buffer is done once its length has passed, played or recorded;
 * a microphone stopped hands back the buffer begun with what it holds. */
static void *run(void *arg)
{
    WAVEDEVICE *dev = arg;
    pthread_mutex_lock(&dev->lock);
    while (dev->running)
    {
        if (dev->head == 0 || dev->paused)
        {
            pthread_cond_wait(&dev->changed, &dev->lock);
            continue;
        }
        long long due = dev->since + length_us(dev, dev->head->dwBufferLength);
        if (now_us() < due)
            wait_until(dev, due);
        else
        {
            if (dev->input)
                record_head(dev, dev->head->dwBufferLength);
            else
                dequeue_done(dev);
            dev->since = due;
        }
    }
    if (dev->input && dev->head)
    {
        unsigned int bytes = (now_us() - dev->since) * dev->format.nAvgBytesPerSec / 1000000;
        bytes -= bytes % dev->format.nBlockAlign;
        if (bytes > dev->head->dwBufferLength)
            bytes = dev->head->dwBufferLength;
        if (bytes > 0)
            record_head(dev, bytes);
    }
    pthread_mutex_unlock(&dev->lock);
    return 0;
}

unsigned int waveOutOpen(void **handle, uintptr_t device, const WAVEFORMATEX *format, uintptr_t callback, uintptr_t instance, unsigned int flags)
{
    WAVEDEVICE *dev;
    unsigned int result = open_device(handle, device, format, &dev);
    if (result == 0)
    {
        dev->running = 1;
        pthread_create(&dev->thread, 0, run, dev);
    }
    return result;
}

unsigned int waveOutWrite(void *device, WAVEHDR *hdr, unsigned int size)
{
    enqueue(device, hdr);
    return 0;
}

unsigned int waveOutPause(void *device)
{
    WAVEDEVICE *dev = device;
    pthread_mutex_lock(&dev->lock);
    if (!dev->paused)
    {
        dev->paused = 1;
        dev->since -= now_us();
    }
    pthread_cond_signal(&dev->changed);
    pthread_mutex_unlock(&dev->lock);
    return 0;
}

unsigned int waveOutRestart(void *device)
{
    WAVEDEVICE *dev = device;
    pthread_mutex_lock(&dev->lock);
    if (dev->paused)
    {
        dev->paused = 0;
        dev->since += now_us();
    }
    pthread_cond_signal(&dev->changed);
    pthread_mutex_unlock(&dev->lock);
    return 0;
}

unsigned int waveOutReset(void *device)
{
    WAVEDEVICE *dev = device;
    pthread_mutex_lock(&dev->lock);
    while (dev->head)
        dequeue_done(dev);
    dev->paused = 0;
    pthread_cond_signal(&dev->changed);
    pthread_mutex_unlock(&dev->lock);
    return 0;
}

unsigned int waveOutClose(void *device)
{
    close_device(device);
    return 0;
}

unsigned int waveInPrepareHeader(void *device, WAVEHDR *hdr, unsigned int size)
{
    return waveOutPrepareHeader(device, hdr, size);
}

unsigned int waveInUnprepareHeader(void *device, WAVEHDR *hdr, unsigned int size)
{
    return waveOutUnprepareHeader(device, hdr, size);
}

unsigned int waveInOpen(void **handle, uintptr_t device, const WAVEFORMATEX *format, uintptr_t callback, uintptr_t instance, unsigned int flags)
{
    WAVEDEVICE *dev;
    unsigned int result = open_device(handle, device, format, &dev);
    if (result == 0)
    {
        const char *source = getenv("WINMM_WAVEIN");
        dev->source = source && *source ? fopen(source, "rb") : 0;
        if ((flags & CALLBACK_TYPEMASK) == CALLBACK_FUNCTION)
            dev->callback = (WAVECALLBACK)callback;
        dev->instance = instance;
        dev->input = 1;
    }
    return result;
}

unsigned int waveInAddBuffer(void *device, WAVEHDR *hdr, unsigned int size)
{
    enqueue(device, hdr);
    return 0;
}

unsigned int waveInStart(void *device)
{
    WAVEDEVICE *dev = device;
    pthread_mutex_lock(&dev->lock);
    if (!dev->running)
    {
        dev->running = 1;
        dev->since = now_us();
        pthread_create(&dev->thread, 0, run, dev);
    }
    pthread_mutex_unlock(&dev->lock);
    return 0;
}

unsigned int waveInStop(void *device)
{
    stop_thread(device);
    return 0;
}

unsigned int waveInReset(void *device)
{
    WAVEDEVICE *dev = device;
    stop_thread(dev);
    pthread_mutex_lock(&dev->lock);
    while (dev->head)
        record_head(dev, 0);
    pthread_mutex_unlock(&dev->lock);
    return 0;
}

unsigned int waveInClose(void *device)
{
    close_device(device);
    return 0;
}
