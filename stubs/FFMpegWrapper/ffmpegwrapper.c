/*
 * Stand-in for FFMpegWrapper, the native half of 036_FFMpegInterop (the C++ library its managed
 * classes were built around). It is written from the calls 036 makes and hands the work to the
 * FFmpeg libraries of the system (libavformat, libavcodec, libavfilter):
 *  - sources open a url (or read through a managed data provider), list their streams, demux
 *    packets (Proceed) and decode and filter a stream (ProceedStream);
 *  - a reader with a data owner hands each filtered frame to managed code; the synced reader keeps
 *    decoded audio and video for the player to pull at its own pace (ReadSoundData, GetVideoFrame);
 *  - filter graphs take FFmpeg filter strings; the filters of the original library that stock
 *    FFmpeg lacks become stock ones of the same kind: auserdef nf-dynamic (AGC) -> dynaudnorm,
 *    auserdef nf-combi (noise reduction) -> afftdn, ahide (mute regions) -> volume with enable;
 *  - writing (packet and frame writers), graph-only readers and the timeline are not done by this
 *    stand-in: nothing in the program creates them, and their entry points are left out.
 * Built by 036_FFMpegInterop/FFMpegInterop.csproj with gcc into libFFMpegWrapper.so.
 */
#include <libavcodec/avcodec.h>
#include <libavdevice/avdevice.h>
#include <libavfilter/avfilter.h>
#include <libavfilter/buffersink.h>
#include <libavfilter/buffersrc.h>
#include <libavformat/avformat.h>
#include <libavutil/avstring.h>
#include <libavutil/bprint.h>
#include <libavutil/imgutils.h>
#include <libavutil/opt.h>
#include <libavutil/pixdesc.h>
#include <libswresample/swresample.h>
#include <libswscale/swscale.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/time.h>

#define EXPORT __attribute__((visibility("default")))

#if LIBAVUTIL_VERSION_INT >= AV_VERSION_INT(58, 2, 100)
#define FRAME_DURATION(f) ((f)->duration)
#else
#define FRAME_DURATION(f) ((f)->pkt_duration)
#endif

/* ---- types shared with 036_FFMpegInterop/src/NativeTypes.cs (same order, natural alignment) ---- */

typedef struct { union { char buf[16]; char *ptr; } bx; size_t size; size_t res; } NativeString;

typedef struct {
    int index, codecId;
    AVRational timeUnit;
    int64_t channelLayout;
    int channelNumb, sampleRate;
    int64_t sampleFormat, nSamples, duration;
    int bitsPerRawSample, bitsPerCodedSample;
    NativeString codecName;
} AudioStreamDescr;

typedef struct {
    int index, codecId, width, height;
    AVRational rate, timeUnit;
    int64_t nFrames, duration;
    NativeString codecName;
} VideoStreamDescr;

typedef struct { AVBufferRef *ref; } BufferRef;

typedef struct {
    void *reserved;
    uint8_t *data[8];
    int linesize[8];
    BufferRef *buf[8];
    int64_t pts, pkt_dts, pkt_pts, best_effort_timestamp;
    int stream_index, format;
} AVFrameU;

typedef struct { AVFrameU base; struct { int nb_samples, sample_rate, channels, reserved; } frame; } AudioFrameUnmanaged;
typedef struct { AVFrameU base; int width, height; } VideoFrameUnmanaged;

enum { GRAPH_UNKNOWN, GRAPH_AUDIO, GRAPH_VIDEO };

typedef struct {
    int has_src;
    int src_rate, src_fmt, src_channels, src_w, src_h, src_pix;
    uint64_t src_layout;
    AVRational src_tb;
    char *filters;
    AVDictionary *opts;
} GraphCfg;

typedef struct {
    int type;
    struct { int width, height, pix_fmt; } videoOut;
    struct { uint64_t channelLayout; int rate, sample_fmt; } audioOut;
    GraphCfg *impl;
} FilterGraph;

typedef struct { intptr_t vtbl, handle; } DataOwner;

struct Source;
typedef struct { struct Source *impl; } Pkt_Source;
typedef struct { Pkt_Source *source; int index; } PktDataProvider;

/* ---- managed ends ---- */

typedef int (*frame_cb)(DataOwner *owner, void *frame, unsigned char *owned);
typedef int (*io_read_cb)(intptr_t handle, uint8_t *buf, int size);
typedef int64_t (*io_seek_cb)(intptr_t handle, int64_t offset, int whence);
typedef void (*io_close_cb)(intptr_t handle);
typedef void (*log_cb)(int level, const char *line);

static frame_cb g_audio_cb, g_video_cb;
static io_read_cb g_io_read;
static io_seek_cb g_io_seek;
static io_close_cb g_io_close;
static log_cb g_log;

static void log_line(void *avcl, int level, const char *fmt, va_list vl)
{
    char line[1024];
    int prefix = 1;
    if (!g_log || level > av_log_get_level())
        return;
    av_log_format_line2(avcl, level, fmt, vl, line, sizeof(line), &prefix);
    size_t n = strlen(line);
    while (n > 0 && (line[n - 1] == '\n' || line[n - 1] == '\r'))
        line[--n] = 0;
    if (n > 0)
        g_log(level, line);
}

EXPORT void ffw_set_frame_callbacks(frame_cb audio, frame_cb video)
{
    g_audio_cb = audio;
    g_video_cb = video;
    av_log_set_callback(log_line);
}

EXPORT void ffw_set_io_callbacks(io_read_cb r, io_seek_cb s, io_close_cb c)
{
    g_io_read = r;
    g_io_seek = s;
    g_io_close = c;
}

EXPORT void ffw_set_log_callback(log_cb cb, int level)
{
    g_log = cb;
    av_log_set_level(level);
    av_log_set_callback(log_line);
}

/* ---- memory, strings, buffers, frames, descriptions ---- */

EXPORT void *ffw_alloc(unsigned size) { return calloc(1, size ? size : 1); }
EXPORT void ffw_free(void *p) { free(p); }

static void ns_set(NativeString *s, const char *text)
{
    size_t n = text ? strlen(text) : 0;
    memset(s, 0, sizeof(*s));
    s->size = n;
    if (n < 16) {
        s->res = 15;
        if (n)
            memcpy(s->bx.buf, text, n);
    } else {
        s->res = n;
        s->bx.ptr = malloc(n + 1);
        memcpy(s->bx.ptr, text, n + 1);
    }
}

static void ns_copy(NativeString *dst, const NativeString *src)
{
    ns_set(dst, src->res >= 16 ? src->bx.ptr : src->bx.buf);
}

static void ns_free(NativeString *s)
{
    if (s->res >= 16)
        free(s->bx.ptr);
    ns_set(s, NULL);
}

EXPORT AudioStreamDescr *ffw_audio_descr_copy(AudioStreamDescr *d, const AudioStreamDescr *s)
{
    *d = *s;
    ns_copy(&d->codecName, &s->codecName);
    return d;
}

EXPORT VideoStreamDescr *ffw_video_descr_copy(VideoStreamDescr *d, const VideoStreamDescr *s)
{
    *d = *s;
    ns_copy(&d->codecName, &s->codecName);
    return d;
}

static void free_data(void *opaque, uint8_t *data) { free(data); }

EXPORT BufferRef *ffw_buffer_wrap(BufferRef *b, uint8_t *data, int size)
{
    b->ref = data ? av_buffer_create(data, size, free_data, NULL, 0) : NULL;
    return b;
}

EXPORT BufferRef *ffw_buffer_ref(BufferRef *b, BufferRef *src)
{
    b->ref = src && src->ref ? av_buffer_ref(src->ref) : NULL;
    return b;
}

EXPORT void ffw_buffer_unref(BufferRef *b) { av_buffer_unref(&b->ref); }
EXPORT int ffw_buffer_size(BufferRef *b) { return b->ref ? (int)b->ref->size : 0; }
EXPORT uint8_t *ffw_buffer_data(BufferRef *b) { return b->ref ? b->ref->data : NULL; }

EXPORT AudioFrameUnmanaged *ffw_audio_frame_init(AudioFrameUnmanaged *f)
{
    memset(f, 0, sizeof(*f));
    return f;
}

EXPORT VideoFrameUnmanaged *ffw_video_frame_init(VideoFrameUnmanaged *f)
{
    memset(f, 0, sizeof(*f));
    return f;
}

EXPORT void ffw_frame_set_buffer(AVFrameU *f, int plane, BufferRef *b)
{
    if (plane >= 0 && plane < 8)
        f->buf[plane] = b;
}

EXPORT void ffw_frame_free(AVFrameU *f)
{
    if (!f)
        return;
    for (int i = 0; i < 8; i++) {
        if (f->buf[i]) {
            av_buffer_unref(&f->buf[i]->ref);
            free(f->buf[i]);
        }
    }
    free(f);
}

/* plane i of the wrapper frame gets its own buffer holding a copy of size bytes */
static void put_plane(AVFrameU *f, int i, const uint8_t *data, int size, int linesize)
{
    BufferRef *b = malloc(sizeof(*b));
    b->ref = av_buffer_alloc(size);
    memcpy(b->ref->data, data, size);
    f->buf[i] = b;
    f->data[i] = b->ref->data;
    f->linesize[i] = linesize;
}

static AudioFrameUnmanaged *make_audio_frame(const AVFrame *in)
{
    AudioFrameUnmanaged *f = calloc(1, sizeof(*f));
    int planar = av_sample_fmt_is_planar(in->format);
    int channels = in->ch_layout.nb_channels;
    int size = in->nb_samples * av_get_bytes_per_sample(in->format) * (planar ? 1 : channels);
    for (int i = 0; i < (planar ? channels : 1) && i < 8; i++)
        put_plane(&f->base, i, in->extended_data[i], size, size);
    f->base.format = in->format;
    f->frame.nb_samples = in->nb_samples;
    f->frame.sample_rate = in->sample_rate;
    f->frame.channels = channels;
    return f;
}

static VideoFrameUnmanaged *make_video_frame(const AVFrame *in)
{
    VideoFrameUnmanaged *f = calloc(1, sizeof(*f));
    const AVPixFmtDescriptor *desc = av_pix_fmt_desc_get(in->format);
    for (int i = 0; i < 8 && in->data[i]; i++) {
        int h = in->height;
        if (desc && (i == 1 || i == 2))
            h = AV_CEIL_RSHIFT(h, desc->log2_chroma_h);
        put_plane(&f->base, i, in->data[i], in->linesize[i] * h, in->linesize[i]);
    }
    f->base.format = in->format;
    f->width = in->width;
    f->height = in->height;
    return f;
}

/* ---- filter graphs ---- */

EXPORT FilterGraph *ffw_graph_create(FilterGraph *g, int type)
{
    memset(g, 0, sizeof(*g));
    g->type = type;
    g->videoOut.pix_fmt = AV_PIX_FMT_NONE;
    g->audioOut.sample_fmt = AV_SAMPLE_FMT_NONE;
    g->impl = calloc(1, sizeof(GraphCfg));
    return g;
}

static void cfg_clear(GraphCfg *c)
{
    free(c->filters);
    av_dict_free(&c->opts);
    memset(c, 0, sizeof(*c));
}

EXPORT void ffw_graph_destroy(FilterGraph *g)
{
    if (g->impl) {
        cfg_clear(g->impl);
        free(g->impl);
        g->impl = NULL;
    }
}

EXPORT int ffw_graph_audio_source(const AudioStreamDescr *d, int sample_fmt, FilterGraph *g)
{
    if (!d || !g->impl)
        return AVERROR(EINVAL);
    g->impl->has_src = 1;
    g->impl->src_rate = d->sampleRate;
    g->impl->src_fmt = (int)d->sampleFormat;
    g->impl->src_channels = d->channelNumb;
    g->impl->src_layout = d->channelLayout > 0 ? (uint64_t)d->channelLayout : 0;
    g->impl->src_tb = d->timeUnit;
    g->audioOut.sample_fmt = sample_fmt;
    return 0;
}

EXPORT int ffw_graph_audio_output(uint64_t layout, int rate, FilterGraph *g)
{
    if (rate < 0)
        return AVERROR(EINVAL);
    g->audioOut.channelLayout = (int64_t)layout > 0 ? layout : 0;
    g->audioOut.rate = rate;
    return 0;
}

EXPORT int ffw_graph_video_source(const VideoStreamDescr *d, int pix_fmt, FilterGraph *g)
{
    if (!d || !g->impl)
        return AVERROR(EINVAL);
    g->impl->has_src = 1;
    g->impl->src_w = d->width;
    g->impl->src_h = d->height;
    g->impl->src_pix = AV_PIX_FMT_YUV420P;
    g->impl->src_tb = d->timeUnit;
    g->videoOut.pix_fmt = pix_fmt;
    return 0;
}

EXPORT int ffw_graph_video_output(int width, int height, FilterGraph *g)
{
    if (width < 0 || height < 0)
        return AVERROR(EINVAL);
    g->videoOut.width = width;
    g->videoOut.height = height;
    return 0;
}

static AVDictionary *dict_from(char **pairs, int count)
{
    AVDictionary *d = NULL;
    for (int i = 0; i < count; i++)
        if (pairs[2 * i])
            av_dict_set(&d, pairs[2 * i], pairs[2 * i + 1], 0);
    return d;
}

/* Copies a filter's arguments without backslash escapes. */
static void unescape(const char *s, size_t n, char *out)
{
    size_t j = 0;
    for (size_t i = 0; i < n; i++) {
        if (s[i] == '\\' && i + 1 < n)
            i++;
        out[j++] = s[i];
    }
    out[j] = 0;
}

static double arg_value(const char *args, const char *key, double fallback)
{
    const char *p = strstr(args, key);
    return p ? atof(p + strlen(key)) : fallback;
}

/* The stock filter doing the work of a filter the original library added to FFmpeg. */
static void map_filter(const char *name, const char *args, AVBPrint *out)
{
    if (!strcmp(name, "auserdef") && strstr(args, "nf-dynamic")) {
        /* automatic gain control: the base level is a 16-bit amplitude */
        double level = arg_value(args, "base_level=", 500) / 32767.0;
        av_bprintf(out, "dynaudnorm=f=100:g=5:r=%.4f", level < 0 ? 0 : level > 1 ? 1 : level);
    } else if (!strcmp(name, "auserdef") && strstr(args, "nf-combi")) {
        /* noise reduction: the gain is the most it takes off, in dB */
        double gain = arg_value(args, "gain_max=", 12);
        av_bprintf(out, "afftdn=nr=%g", gain < 0.01 ? 0.01 : gain > 97 ? 97 : gain);
    } else if (!strcmp(name, "ahide")) {
        /* mutes the regions start-end|..., counted in 1/rate s */
        double rate = arg_value(args, "rate=", 0);
        const char *r = strstr(args, "regions=");
        int n = 0;
        if (rate > 0 && r) {
            r += 8;
            while (*r && *r != ':') {
                long long a, b;
                int used = 0;
                if (sscanf(r, "%lld-%lld%n", &a, &b, &used) != 2)
                    break;
                av_bprintf(out, n++ ? "+between(t,%g,%g)" : "volume=volume=0:enable='between(t,%g,%g)", a / rate, b / rate);
                r += used;
                while (*r == '|')
                    r++;
            }
        }
        av_bprintf(out, n ? "'" : "anull");
    } else {
        av_bprintf(out, "anull");
    }
}

/* The filter string with the original library's own filters replaced by stock ones. */
static char *map_filters(const char *in)
{
    AVBPrint out;
    av_bprint_init(&out, 0, AV_BPRINT_SIZE_UNLIMITED);
    const char *p = in;
    while (*p) {
        /* labels and blanks before the filter name */
        while (*p == ' ' || *p == '[') {
            const char *e = *p == '[' ? strchr(p, ']') : p;
            if (!e)
                break;
            av_bprint_append_data(&out, p, (int)(e - p + 1));
            p = e + 1;
        }
        const char *name = p;
        while (*p && *p != '=' && *p != ',' && *p != ';' && *p != '[')
            p++;
        const char *args = *p == '=' ? p + 1 : p;
        const char *end = args;
        while (*end && *end != ',' && *end != ';' && *end != '[')
            end += *end == '\\' && end[1] ? 2 : 1;
        char fname[32] = "";
        size_t nlen = (size_t)(p - name);
        while (nlen > 0 && name[nlen - 1] == ' ')
            nlen--;
        if (nlen < sizeof(fname))
            memcpy(fname, name, nlen), fname[nlen] = 0;
        if (!strcmp(fname, "auserdef") || !strcmp(fname, "ahide")) {
            char *a = malloc(end - args + 1);
            unescape(args, end - args, a);
            map_filter(fname, a, &out);
            free(a);
        } else {
            av_bprint_append_data(&out, name, (int)(end - name));
        }
        /* labels after the filter, then the separator */
        while (*end == '[' || *end == ' ') {
            const char *e = *end == '[' ? strchr(end, ']') : end;
            if (!e)
                break;
            av_bprint_append_data(&out, end, (int)(e - end + 1));
            end = e + 1;
        }
        if (*end == ',' || *end == ';')
            av_bprint_chars(&out, *end++, 1);
        p = end;
    }
    char *result;
    av_bprint_finalize(&out, &result);
    return result;
}

/* atempo changes the speed: output time times the product of its factors is media time */
static double tempo_of(const char *filters)
{
    double tempo = 1;
    for (const char *p = filters; p && (p = strstr(p, "atempo=")); p += 7) {
        double t = atof(p + 7);
        if (t > 0)
            tempo *= t;
    }
    return tempo;
}

typedef struct {
    AVFilterGraph *graph;
    AVFilterContext *src, *sink;
} BuiltGraph;

/* Builds source -> filters -> output conversion -> sink for frames like the one given. */
static int build_graph(const FilterGraph *g, const GraphCfg *c, int type, const AVFrame *f, AVRational tb, BuiltGraph *out)
{
    char args[512], layout[64], outfmt[256];
    AVBPrint desc;
    int ret;
    out->graph = avfilter_graph_alloc();
    if (!out->graph)
        return AVERROR(ENOMEM);
    if (c && c->opts) {
        AVDictionary *opts = NULL;
        av_dict_copy(&opts, c->opts, 0);
        ret = av_opt_set_dict(out->graph, &opts);
        av_dict_free(&opts);
        if (ret < 0)
            return ret;
    }
    if (type == GRAPH_AUDIO) {
        AVChannelLayout in_layout;
        if (f->ch_layout.order == AV_CHANNEL_ORDER_UNSPEC)
            av_channel_layout_default(&in_layout, f->ch_layout.nb_channels);
        else
            av_channel_layout_copy(&in_layout, &f->ch_layout);
        av_channel_layout_describe(&in_layout, layout, sizeof(layout));
        snprintf(args, sizeof(args), "time_base=%d/%d:sample_rate=%d:sample_fmt=%s:channel_layout=%s",
                 tb.num, tb.den, f->sample_rate, av_get_sample_fmt_name(f->format), layout);
        int fmt = g->audioOut.sample_fmt >= 0 ? g->audioOut.sample_fmt : f->format;
        if (g->audioOut.channelLayout) {
            AVChannelLayout ol;
            av_channel_layout_from_mask(&ol, g->audioOut.channelLayout);
            av_channel_layout_describe(&ol, layout, sizeof(layout));
        }
        snprintf(outfmt, sizeof(outfmt), "aformat=sample_fmts=%s:sample_rates=%d:channel_layouts=%s",
                 av_get_sample_fmt_name(fmt), g->audioOut.rate > 0 ? g->audioOut.rate : f->sample_rate, layout);
        av_channel_layout_uninit(&in_layout);
        ret = avfilter_graph_create_filter(&out->src, avfilter_get_by_name("abuffer"), "in", args, NULL, out->graph);
        if (ret >= 0)
            ret = avfilter_graph_create_filter(&out->sink, avfilter_get_by_name("abuffersink"), "out", NULL, NULL, out->graph);
    } else {
        snprintf(args, sizeof(args), "video_size=%dx%d:pix_fmt=%d:time_base=%d/%d:pixel_aspect=%d/%d",
                 f->width, f->height, f->format, tb.num, tb.den,
                 f->sample_aspect_ratio.num ? f->sample_aspect_ratio.num : 1, f->sample_aspect_ratio.den ? f->sample_aspect_ratio.den : 1);
        int pix = g->videoOut.pix_fmt >= 0 ? g->videoOut.pix_fmt : AV_PIX_FMT_RGB24;
        if (g->videoOut.width > 0 && g->videoOut.height > 0)
            snprintf(outfmt, sizeof(outfmt), "scale=%d:%d,format=pix_fmts=%s", g->videoOut.width, g->videoOut.height, av_get_pix_fmt_name(pix));
        else
            snprintf(outfmt, sizeof(outfmt), "format=pix_fmts=%s", av_get_pix_fmt_name(pix));
        ret = avfilter_graph_create_filter(&out->src, avfilter_get_by_name("buffer"), "in", args, NULL, out->graph);
        if (ret >= 0)
            ret = avfilter_graph_create_filter(&out->sink, avfilter_get_by_name("buffersink"), "out", NULL, NULL, out->graph);
    }
    if (ret < 0)
        return ret;
    av_bprint_init(&desc, 0, AV_BPRINT_SIZE_UNLIMITED);
    if (c && c->filters && *c->filters) {
        char *mapped = map_filters(c->filters);
        av_bprintf(&desc, "%s,", mapped);
        av_free(mapped);
    }
    av_bprintf(&desc, "%s", outfmt);
    AVFilterInOut *outputs = avfilter_inout_alloc(), *inputs = avfilter_inout_alloc();
    outputs->name = av_strdup("in");
    outputs->filter_ctx = out->src;
    inputs->name = av_strdup("out");
    inputs->filter_ctx = out->sink;
    ret = avfilter_graph_parse_ptr(out->graph, desc.str, &inputs, &outputs, NULL);
    if (ret >= 0)
        ret = avfilter_graph_config(out->graph, NULL);
    avfilter_inout_free(&inputs);
    avfilter_inout_free(&outputs);
    av_bprint_finalize(&desc, NULL);
    return ret;
}

/* Sets the filters; with a known source they are checked by building the graph once. */
EXPORT int ffw_graph_set_filters(FilterGraph *g, const char *filters, char **opts, int count)
{
    GraphCfg *c = g->impl;
    if (!c)
        return AVERROR(EINVAL);
    free(c->filters);
    c->filters = filters ? strdup(filters) : NULL;
    av_dict_free(&c->opts);
    c->opts = dict_from(opts, count);
    if (!c->has_src)
        return 0;
    AVFrame *f = av_frame_alloc();
    AVRational tb = c->src_tb.num > 0 && c->src_tb.den > 0 ? c->src_tb : (AVRational){ 1, 1000 };
    if (g->type == GRAPH_AUDIO) {
        f->sample_rate = c->src_rate > 0 ? c->src_rate : 44100;
        f->format = c->src_fmt >= 0 ? c->src_fmt : AV_SAMPLE_FMT_S16;
        if (c->src_layout)
            av_channel_layout_from_mask(&f->ch_layout, c->src_layout);
        else
            av_channel_layout_default(&f->ch_layout, c->src_channels > 0 ? c->src_channels : 1);
    } else {
        f->width = c->src_w > 0 ? c->src_w : 64;
        f->height = c->src_h > 0 ? c->src_h : 64;
        f->format = c->src_pix;
    }
    BuiltGraph b = { 0 };
    int ret = build_graph(g, c, g->type, f, tb, &b);
    avfilter_graph_free(&b.graph);
    av_frame_free(&f);
    return ret;
}

/* ---- sources ---- */

enum { KIND_READER, KIND_SYNC, KIND_PACKETS, KIND_FRAMES };

typedef struct Chunk {
    uint8_t *data;
    int len, off;
    double t0, t1;
    struct Chunk *next;
} Chunk;

typedef struct VFrame {
    VideoFrameUnmanaged *frame;
    double t;
    struct VFrame *next;
} VFrame;

typedef struct {
    AVStream *st;
    int type; /* 0 audio, 1 video, -1 other */
    void *descr;
    int added, live;
    AVCodecContext *dec;
    FilterGraph cfg;
    GraphCfg gcfg;
    double tempo;
    BuiltGraph graph;
    int in_fmt, in_rate, in_w, in_h, in_channels;
    double graph_media0, graph_out0; /* media and output time of the graph's first frames */
    int graph_started;
    AVPacket **queue; /* NULL entries flush the decoder */
    int q_head, q_count, q_cap;
    double skip; /* after a seek: what ends before this time is dropped */
    Chunk *chunks, *chunks_tail;
    double pos;
    VFrame *frames, *frames_tail;
    int nb_frames;
} Stream;

typedef struct Source {
    int kind;
    DataOwner *owner;
    pthread_mutex_t lock;
    AVFormatContext *fmt;
    AVIOContext *avio;
    intptr_t io;
    Stream *streams;
    int nb_streams;
    int eof, loop, drop, buffers;
    int64_t clock_start;
    double clock_base;
} Source;

static Source *source_new(int kind, DataOwner *owner)
{
    Source *s = calloc(1, sizeof(*s));
    pthread_mutexattr_t attr;
    pthread_mutexattr_init(&attr);
    pthread_mutexattr_settype(&attr, PTHREAD_MUTEX_RECURSIVE);
    pthread_mutex_init(&s->lock, &attr);
    pthread_mutexattr_destroy(&attr);
    s->kind = kind;
    s->owner = owner;
    s->buffers = 5;
    return s;
}

EXPORT Pkt_Source *ffw_reader_create(Pkt_Source *b, DataOwner *owner) { b->impl = source_new(KIND_READER, owner); return b; }
EXPORT Pkt_Source *ffw_sync_reader_create(Pkt_Source *b) { b->impl = source_new(KIND_SYNC, NULL); return b; }
EXPORT Pkt_Source *ffw_pkt_reader_create(Pkt_Source *b) { b->impl = source_new(KIND_PACKETS, NULL); return b; }
EXPORT Pkt_Source *ffw_frame_reader_create(Pkt_Source *b) { b->impl = source_new(KIND_FRAMES, NULL); return b; }

static void queue_push(Stream *t, AVPacket *p)
{
    if (t->q_count == t->q_cap) {
        int cap = t->q_cap ? 2 * t->q_cap : 16;
        AVPacket **q = calloc(cap, sizeof(*q));
        for (int i = 0; i < t->q_count; i++)
            q[i] = t->queue[(t->q_head + i) % t->q_cap];
        free(t->queue);
        t->queue = q;
        t->q_head = 0;
        t->q_cap = cap;
    }
    t->queue[(t->q_head + t->q_count++) % t->q_cap] = p;
}

static int queue_pop(Stream *t, AVPacket **p)
{
    if (!t->q_count)
        return 0;
    *p = t->queue[t->q_head];
    t->q_head = (t->q_head + 1) % t->q_cap;
    t->q_count--;
    return 1;
}

static void free_output(Stream *t)
{
    while (t->chunks) {
        Chunk *c = t->chunks;
        t->chunks = c->next;
        free(c->data);
        free(c);
    }
    t->chunks_tail = NULL;
    while (t->frames) {
        VFrame *v = t->frames;
        t->frames = v->next;
        ffw_frame_free(&v->frame->base);
        free(v);
    }
    t->frames_tail = NULL;
    t->nb_frames = 0;
}

/* Drops what is queued, decoded or in the graph; the graph is built anew for the next frame. */
static void stream_reset(Stream *t, double skip)
{
    AVPacket *p;
    while (queue_pop(t, &p))
        av_packet_free(&p);
    free_output(t);
    avfilter_graph_free(&t->graph.graph);
    t->graph_started = 0;
    if (t->dec)
        avcodec_flush_buffers(t->dec);
    t->skip = skip;
    t->pos = skip;
}

static void stream_free(Stream *t)
{
    stream_reset(t, 0);
    free(t->queue);
    avcodec_free_context(&t->dec);
    cfg_clear(&t->gcfg);
    if (t->type == 0)
        ns_free(&((AudioStreamDescr *)t->descr)->codecName);
    else if (t->type == 1)
        ns_free(&((VideoStreamDescr *)t->descr)->codecName);
    free(t->descr);
}

static void source_close(Source *s)
{
    for (int i = 0; i < s->nb_streams; i++)
        stream_free(&s->streams[i]);
    free(s->streams);
    s->streams = NULL;
    s->nb_streams = 0;
    avformat_close_input(&s->fmt);
    if (s->avio) {
        av_freep(&s->avio->buffer);
        avio_context_free(&s->avio);
    }
    s->eof = 0;
}

EXPORT void ffw_source_destroy(Pkt_Source *b)
{
    Source *s = b->impl;
    if (!s)
        return;
    source_close(s);
    if (s->io && g_io_close)
        g_io_close(s->io);
    pthread_mutex_destroy(&s->lock);
    free(s);
    b->impl = NULL;
}

static int io_read(void *opaque, uint8_t *buf, int size)
{
    int n = g_io_read(((Source *)opaque)->io, buf, size);
    return n > 0 ? n : n == 0 ? AVERROR_EOF : AVERROR(EIO);
}

static int64_t io_seek(void *opaque, int64_t offset, int whence)
{
    return g_io_seek(((Source *)opaque)->io, offset, whence);
}

static const AVInputFormat *format_by_mime(const char *mime)
{
    const AVInputFormat *f;
    void *it = NULL;
    if (!mime || !*mime)
        return NULL;
    while ((f = av_demuxer_iterate(&it)))
        if (f->mime_type && av_match_name(mime, f->mime_type))
            return f;
    return av_find_input_format(mime);
}

static int64_t stream_duration(AVFormatContext *fmt, AVStream *st)
{
    if (st->duration != AV_NOPTS_VALUE)
        return st->duration;
    if (fmt->duration != AV_NOPTS_VALUE)
        return av_rescale_q(fmt->duration, AV_TIME_BASE_Q, st->time_base);
    return 0;
}

static void describe_stream(AVFormatContext *fmt, Stream *t)
{
    AVStream *st = t->st;
    AVCodecParameters *par = st->codecpar;
    if (par->codec_type == AVMEDIA_TYPE_AUDIO) {
        AudioStreamDescr *d = calloc(1, sizeof(*d));
        AVChannelLayout l;
        if (par->ch_layout.order == AV_CHANNEL_ORDER_NATIVE)
            av_channel_layout_copy(&l, &par->ch_layout);
        else
            av_channel_layout_default(&l, par->ch_layout.nb_channels);
        d->index = st->index;
        d->codecId = par->codec_id;
        d->timeUnit = st->time_base;
        d->channelLayout = l.order == AV_CHANNEL_ORDER_NATIVE ? (int64_t)l.u.mask : 0;
        d->channelNumb = par->ch_layout.nb_channels;
        d->sampleRate = par->sample_rate;
        d->sampleFormat = par->format;
        d->duration = stream_duration(fmt, st);
        d->nSamples = par->sample_rate > 0 ? av_rescale_q(d->duration, st->time_base, (AVRational){ 1, par->sample_rate }) : 0;
        d->bitsPerRawSample = par->bits_per_raw_sample;
        d->bitsPerCodedSample = par->bits_per_coded_sample;
        ns_set(&d->codecName, avcodec_get_name(par->codec_id));
        av_channel_layout_uninit(&l);
        t->type = 0;
        t->descr = d;
    } else if (par->codec_type == AVMEDIA_TYPE_VIDEO) {
        VideoStreamDescr *d = calloc(1, sizeof(*d));
        d->index = st->index;
        d->codecId = par->codec_id;
        d->width = par->width;
        d->height = par->height;
        d->rate = st->avg_frame_rate.num ? st->avg_frame_rate : st->r_frame_rate;
        d->timeUnit = st->time_base;
        d->duration = stream_duration(fmt, st);
        d->nFrames = st->nb_frames ? st->nb_frames
                                   : d->rate.num ? av_rescale_q(d->duration, st->time_base, av_inv_q(d->rate)) : 0;
        ns_set(&d->codecName, avcodec_get_name(par->codec_id));
        t->type = 1;
        t->descr = d;
    } else {
        t->type = -1;
    }
}

EXPORT int ffw_source_open(Pkt_Source *b, const char *url, const char *mime, char **opts, int count, intptr_t io)
{
    Source *s = b->impl;
    int ret;
    if (!s)
        return AVERROR(EINVAL);
    pthread_mutex_lock(&s->lock);
    source_close(s);
    if (io) {
        if (s->io && g_io_close)
            g_io_close(s->io);
        s->io = io;
    }
    AVDictionary *d = dict_from(opts, count);
    AVFormatContext *fmt = avformat_alloc_context();
    if (s->io) {
        s->avio = avio_alloc_context(av_malloc(32768), 32768, 0, s, io_read, NULL, io_seek);
        fmt->pb = s->avio;
        fmt->flags |= AVFMT_FLAG_CUSTOM_IO;
    }
    ret = avformat_open_input(&fmt, url ? url : "", format_by_mime(mime), &d);
    av_dict_free(&d);
    if (ret >= 0 && (ret = avformat_find_stream_info(fmt, NULL)) < 0)
        avformat_close_input(&fmt);
    if (ret >= 0) {
        s->fmt = fmt;
        s->nb_streams = fmt->nb_streams;
        s->streams = calloc(fmt->nb_streams ? fmt->nb_streams : 1, sizeof(Stream));
        for (unsigned i = 0; i < fmt->nb_streams; i++) {
            s->streams[i].st = fmt->streams[i];
            describe_stream(fmt, &s->streams[i]);
        }
        ret = 0;
    }
    pthread_mutex_unlock(&s->lock);
    return ret;
}

EXPORT int ffw_source_stream_count(Pkt_Source *b)
{
    return b->impl ? b->impl->nb_streams : 0;
}

EXPORT int ffw_source_stream(Pkt_Source *b, int i, void **descr)
{
    Source *s = b->impl;
    if (!s || i < 0 || i >= s->nb_streams)
        return -1;
    *descr = s->streams[i].descr;
    return s->streams[i].type;
}

static Stream *find_stream(Source *s, int idx)
{
    return s && idx >= 0 && idx < s->nb_streams && s->streams[idx].type >= 0 ? &s->streams[idx] : NULL;
}

static int open_decoder(Stream *t, const char *name, char **opts, int count)
{
    const AVCodec *codec = name ? avcodec_find_decoder_by_name(name) : avcodec_find_decoder(t->st->codecpar->codec_id);
    if (!codec)
        return AVERROR_DECODER_NOT_FOUND;
    AVCodecContext *dec = avcodec_alloc_context3(codec);
    AVDictionary *d = dict_from(opts, count);
    int ret = avcodec_parameters_to_context(dec, t->st->codecpar);
    dec->pkt_timebase = t->st->time_base;
    if (ret >= 0)
        ret = avcodec_open2(dec, codec, &d);
    av_dict_free(&d);
    if (ret < 0) {
        avcodec_free_context(&dec);
        return ret;
    }
    avcodec_free_context(&t->dec);
    t->dec = dec;
    return 0;
}

/* The stream keeps its own copy of the graph's settings, so the graph may go away after this. */
static void set_graph(Source *s, Stream *t, const FilterGraph *g)
{
    cfg_clear(&t->gcfg);
    if (g) {
        t->cfg = *g;
        if (g->impl) {
            t->gcfg.filters = g->impl->filters ? strdup(g->impl->filters) : NULL;
            av_dict_copy(&t->gcfg.opts, g->impl->opts, 0);
        }
    } else {
        memset(&t->cfg, 0, sizeof(t->cfg));
        t->cfg.type = t->type == 0 ? GRAPH_AUDIO : GRAPH_VIDEO;
        t->cfg.audioOut.sample_fmt = AV_SAMPLE_FMT_S16;
        t->cfg.videoOut.pix_fmt = AV_PIX_FMT_RGB24;
    }
    /* the player pulls interleaved samples */
    if (s->kind == KIND_SYNC && t->cfg.audioOut.sample_fmt >= 0)
        t->cfg.audioOut.sample_fmt = av_get_packed_sample_fmt(t->cfg.audioOut.sample_fmt);
    t->tempo = tempo_of(t->gcfg.filters);
    avfilter_graph_free(&t->graph.graph);
    t->graph_started = 0;
}

static int attach(Pkt_Source *b, int idx, const FilterGraph *g, int live, const char *decoder, char **opts, int count, int replace)
{
    Source *s = b->impl;
    int ret = 0;
    if (!s)
        return AVERROR(EINVAL);
    pthread_mutex_lock(&s->lock);
    Stream *t = find_stream(s, idx);
    if (!t)
        ret = AVERROR_STREAM_NOT_FOUND;
    else if (!t->dec || decoder)
        ret = open_decoder(t, decoder, opts, count);
    if (ret >= 0) {
        if (!replace)
            t->live = live;
        set_graph(s, t, g);
        t->added = 1;
    }
    pthread_mutex_unlock(&s->lock);
    return ret;
}

EXPORT int ffw_source_add_stream(Pkt_Source *b, int idx, const FilterGraph *g, int live, const char *decoder, char **opts, int count)
{
    return attach(b, idx, g, live, decoder, opts, count, 0);
}

EXPORT int ffw_source_replace_graph(Pkt_Source *b, int idx, const FilterGraph *g, const char *decoder, char **opts, int count)
{
    return attach(b, idx, g, 0, decoder, opts, count, 1);
}

static double media_time(Stream *t, int64_t out_pts, AVRational out_tb)
{
    return t->graph_media0 + (out_pts * av_q2d(out_tb) - t->graph_out0) * t->tempo;
}

/* One filtered frame goes to the owner, the player's buffers or the frame queue. */
static int deliver(Source *s, Stream *t, AVFrame *f)
{
    AVRational tb = av_buffersink_get_time_base(t->graph.sink);
    if (!t->graph_started) {
        t->graph_out0 = f->pts != AV_NOPTS_VALUE ? f->pts * av_q2d(tb) : 0;
        t->graph_started = 1;
    }
    double t0 = f->pts != AV_NOPTS_VALUE ? media_time(t, f->pts, tb) : t->pos;
    double len = t->type == 0 ? (double)f->nb_samples / f->sample_rate * t->tempo
                              : FRAME_DURATION(f) > 0 ? FRAME_DURATION(f) * av_q2d(tb) * t->tempo : 0;
    if (t0 + len <= t->skip && len > 0)
        return 0;
    if (s->kind == KIND_READER) {
        AVFrameU *u = t->type == 0 ? &make_audio_frame(f)->base : &make_video_frame(f)->base;
        unsigned char owned = 0;
        u->pts = u->best_effort_timestamp = llrint(t0 / av_q2d(t->st->time_base));
        u->pkt_dts = u->pkt_pts = u->pts;
        u->stream_index = t->st->index;
        int ret = (t->type == 0 ? g_audio_cb : g_video_cb)(s->owner, u, &owned);
        if (!owned)
            ffw_frame_free(u);
        return ret < 0 ? AVERROR_EXTERNAL : 0;
    }
    if (t->type == 0) {
        int frame_size = av_get_bytes_per_sample(f->format) * f->ch_layout.nb_channels;
        int bytes = f->nb_samples * frame_size, skip = 0;
        if (t0 < t->skip)
            skip = (int)((t->skip - t0) / t->tempo * f->sample_rate) * frame_size;
        if (skip >= bytes)
            return 0;
        Chunk *c = calloc(1, sizeof(*c));
        c->len = bytes - skip;
        c->data = malloc(c->len);
        memcpy(c->data, f->data[0] + skip, c->len);
        c->t0 = t0 + (len * skip) / bytes;
        c->t1 = t0 + len;
        if (t->chunks_tail)
            t->chunks_tail->next = c;
        else
            t->chunks = c;
        t->chunks_tail = c;
        return 0;
    }
    VFrame *v = calloc(1, sizeof(*v));
    v->frame = make_video_frame(f);
    v->frame->base.pts = v->frame->base.best_effort_timestamp = llrint(t0 / av_q2d(t->st->time_base));
    v->frame->base.stream_index = t->st->index;
    v->t = t0;
    if (t->frames_tail)
        t->frames_tail->next = v;
    else
        t->frames = v;
    t->frames_tail = v;
    t->nb_frames++;
    return 0;
}

/* Feeds a decoded frame (NULL: the end) to the stream's graph and passes on what comes out. */
static int filter_frame(Source *s, Stream *t, AVFrame *f)
{
    int ret;
    if (f) {
        int changed = t->type == 0
            ? f->format != t->in_fmt || f->sample_rate != t->in_rate || f->ch_layout.nb_channels != t->in_channels
            : f->format != t->in_fmt || f->width != t->in_w || f->height != t->in_h;
        if (!t->graph.graph || changed) {
            avfilter_graph_free(&t->graph.graph);
            if ((ret = build_graph(&t->cfg, &t->gcfg, t->cfg.type ? t->cfg.type : (t->type == 0 ? GRAPH_AUDIO : GRAPH_VIDEO), f, t->st->time_base, &t->graph)) < 0) {
                av_log(NULL, AV_LOG_ERROR, "FFMpegWrapper: can't build the graph of stream %d: %s\n", t->st->index, av_err2str(ret));
                avfilter_graph_free(&t->graph.graph);
                return ret;
            }
            t->in_fmt = f->format;
            t->in_rate = f->sample_rate;
            t->in_channels = f->ch_layout.nb_channels;
            t->in_w = f->width;
            t->in_h = f->height;
            t->graph_started = 0;
            t->graph_media0 = f->best_effort_timestamp != AV_NOPTS_VALUE ? f->best_effort_timestamp * av_q2d(t->st->time_base) : t->pos;
        }
        f->pts = f->best_effort_timestamp;
        ret = av_buffersrc_add_frame_flags(t->graph.src, f, AV_BUFFERSRC_FLAG_KEEP_REF);
    } else if (t->graph.graph) {
        ret = av_buffersrc_add_frame(t->graph.src, NULL);
    } else {
        return 0;
    }
    if (ret < 0)
        return ret;
    AVFrame *out = av_frame_alloc();
    while ((ret = av_buffersink_get_frame(t->graph.sink, out)) >= 0) {
        ret = deliver(s, t, out);
        av_frame_unref(out);
        if (ret < 0)
            break;
    }
    av_frame_free(&out);
    if (!f)
        avfilter_graph_free(&t->graph.graph);
    return ret == AVERROR(EAGAIN) || ret == AVERROR_EOF ? 0 : ret;
}

/* Decodes a packet (NULL: drains the decoder and the graph). A packet that does not decode is
   skipped; a graph that can't be built or a failed frame callback gives its error. */
static int decode(Source *s, Stream *t, AVPacket *p)
{
    int ret = avcodec_send_packet(t->dec, p);
    if (ret < 0 && ret != AVERROR_EOF) {
        av_log(NULL, AV_LOG_WARNING, "FFMpegWrapper: decoding stream %d: %s\n", t->st->index, av_err2str(ret));
        return 0;
    }
    AVFrame *f = av_frame_alloc();
    while ((ret = avcodec_receive_frame(t->dec, f)) >= 0) {
        ret = filter_frame(s, t, f);
        av_frame_unref(f);
        if (ret < 0)
            break;
    }
    av_frame_free(&f);
    if (ret == AVERROR(EAGAIN) || ret == AVERROR_EOF)
        ret = 0;
    if (!p) {
        if (ret >= 0)
            ret = filter_frame(s, t, NULL);
        avcodec_flush_buffers(t->dec);
    }
    return ret;
}

static double buffered_seconds(Stream *t)
{
    return t->chunks ? (t->chunks_tail->t1 - t->chunks->t0) / t->tempo : 0;
}

static void seek_reset(Source *s, double seconds)
{
    for (int i = 0; i < s->nb_streams; i++)
        stream_reset(&s->streams[i], seconds);
    s->eof = 0;
    s->clock_start = 0;
}

static int seek(Source *s, int stream, int64_t ts, double seconds, int flags)
{
    if (!s->fmt)
        return AVERROR(EINVAL);
    int ret = av_seek_frame(s->fmt, stream, ts, flags);
    if (ret < 0)
        ret = avformat_seek_file(s->fmt, stream, INT64_MIN, ts, INT64_MAX, flags & AVSEEK_FLAG_ANY);
    if (ret >= 0)
        seek_reset(s, seconds);
    return ret;
}

/* Demuxes one packet into its stream's queue; 0 to go on, a wait in ms, or <0 at the end. */
EXPORT int ffw_source_proceed(Pkt_Source *b)
{
    Source *s = b->impl;
    int ret = 0;
    if (!s || !s->fmt)
        return AVERROR(EINVAL);
    pthread_mutex_lock(&s->lock);
    if (s->eof) {
        pthread_mutex_unlock(&s->lock);
        return AVERROR_EOF;
    }
    if (s->kind == KIND_SYNC) {
        for (int i = 0; i < s->nb_streams; i++) {
            Stream *t = &s->streams[i];
            if (t->added && !t->live && t->q_count >= 32) {
                pthread_mutex_unlock(&s->lock);
                return 10;
            }
        }
    }
    AVPacket *p = av_packet_alloc();
    ret = av_read_frame(s->fmt, p);
    if (ret >= 0) {
        Stream *t = find_stream(s, p->stream_index);
        if (t && t->added && !s->drop) {
            queue_push(t, p);
            p = NULL;
        }
        ret = 0;
    } else if (ret == AVERROR(EAGAIN)) {
        ret = 10;
    } else if (s->loop && s->nb_streams) {
        ret = seek(s, -1, 0, 0, AVSEEK_FLAG_BACKWARD) < 0 ? AVERROR_EOF : 0;
    } else {
        /* the end: once more to drain the decoders, then the end for good */
        s->eof = 1;
        for (int i = 0; i < s->nb_streams; i++)
            if (s->streams[i].added)
                queue_push(&s->streams[i], NULL);
        ret = 0;
    }
    av_packet_free(&p);
    pthread_mutex_unlock(&s->lock);
    return ret;
}

/* Decodes and filters queued packets of one stream. The synced reader does one packet at a time
   while less than its buffers are decoded ahead and returns the wait in ms otherwise. */
EXPORT int ffw_source_proceed_stream(Pkt_Source *b, int idx)
{
    Source *s = b->impl;
    int ret = 0;
    if (!s)
        return AVERROR(EINVAL);
    pthread_mutex_lock(&s->lock);
    Stream *t = find_stream(s, idx);
    AVPacket *p;
    if (!t || !t->added) {
        ret = AVERROR_STREAM_NOT_FOUND;
    } else if (s->kind == KIND_SYNC) {
        int full = t->type == 0 ? buffered_seconds(t) >= 0.1 * s->buffers : t->nb_frames >= s->buffers;
        if (full || !queue_pop(t, &p)) {
            ret = 10;
        } else {
            ret = decode(s, t, p) < 0 ? 10 : 0;
            av_packet_free(&p);
        }
    } else {
        while (ret >= 0 && queue_pop(t, &p)) {
            ret = decode(s, t, p);
            av_packet_free(&p);
        }
    }
    pthread_mutex_unlock(&s->lock);
    return ret;
}

EXPORT int ffw_source_seek_time(Pkt_Source *b, double seconds, int stream, int any)
{
    Source *s = b->impl;
    if (!s)
        return AVERROR(EINVAL);
    pthread_mutex_lock(&s->lock);
    Stream *t = find_stream(s, stream);
    int64_t ts = t ? llrint(seconds / av_q2d(t->st->time_base)) : llrint(seconds * AV_TIME_BASE);
    int ret = seek(s, t ? stream : -1, ts, seconds, any ? AVSEEK_FLAG_ANY : AVSEEK_FLAG_BACKWARD);
    pthread_mutex_unlock(&s->lock);
    return ret;
}

EXPORT int ffw_source_seek_ts(Pkt_Source *b, int stream, int64_t ts)
{
    Source *s = b->impl;
    if (!s)
        return AVERROR(EINVAL);
    pthread_mutex_lock(&s->lock);
    Stream *t = find_stream(s, stream);
    int ret = t ? seek(s, stream, ts, ts * av_q2d(t->st->time_base), AVSEEK_FLAG_BACKWARD) : AVERROR_STREAM_NOT_FOUND;
    pthread_mutex_unlock(&s->lock);
    return ret;
}

EXPORT int ffw_sync_seek(Pkt_Source *b, double seconds)
{
    return ffw_source_seek_time(b, seconds < 0 ? 0 : seconds, -1, 0) >= 0;
}

EXPORT void ffw_sync_set_buffers(Pkt_Source *b, int count)
{
    if (b->impl && count > 0)
        b->impl->buffers = count;
}

EXPORT void ffw_source_set_loop(Pkt_Source *b, int loop)
{
    if (b->impl)
        b->impl->loop = loop;
}

EXPORT void ffw_source_set_drop(Pkt_Source *b, int drop)
{
    Source *s = b->impl;
    if (!s)
        return;
    pthread_mutex_lock(&s->lock);
    s->drop = drop;
    if (drop)
        for (int i = 0; i < s->nb_streams; i++)
            stream_reset(&s->streams[i], s->streams[i].pos);
    pthread_mutex_unlock(&s->lock);
}

EXPORT int ffw_source_flush_stream(Pkt_Source *b, int idx)
{
    Source *s = b->impl;
    if (!s)
        return 0;
    pthread_mutex_lock(&s->lock);
    Stream *t = find_stream(s, idx);
    if (t)
        stream_reset(t, t->pos);
    pthread_mutex_unlock(&s->lock);
    return t != NULL;
}

EXPORT int ffw_source_queue_size(Pkt_Source *b, int idx)
{
    Stream *t = find_stream(b->impl, idx);
    return t ? t->q_count : -1;
}

EXPORT void ffw_source_close(Pkt_Source *b)
{
    Source *s = b->impl;
    if (!s)
        return;
    pthread_mutex_lock(&s->lock);
    source_close(s);
    pthread_mutex_unlock(&s->lock);
}

/* ---- the synced reader's pulls ---- */

EXPORT int ffw_sync_read_audio(Pkt_Source *b, int idx, uint8_t *buf, int count, double *position)
{
    Source *s = b->impl;
    int copied = 0, first = 1;
    if (!s)
        return AVERROR(EINVAL);
    pthread_mutex_lock(&s->lock);
    Stream *t = find_stream(s, idx);
    if (!t || t->type != 0 || !t->added) {
        pthread_mutex_unlock(&s->lock);
        return AVERROR_STREAM_NOT_FOUND;
    }
    while (copied < count && t->chunks) {
        Chunk *c = t->chunks;
        if (first) {
            *position = c->t0 + (c->t1 - c->t0) * c->off / c->len;
            first = 0;
        }
        int n = FFMIN(count - copied, c->len - c->off);
        memcpy(buf + copied, c->data + c->off, n);
        c->off += n;
        copied += n;
        t->pos = c->t0 + (c->t1 - c->t0) * c->off / c->len;
        if (c->off == c->len) {
            t->chunks = c->next;
            if (!t->chunks)
                t->chunks_tail = NULL;
            free(c->data);
            free(c);
        }
    }
    if (first)
        *position = t->pos;
    pthread_mutex_unlock(&s->lock);
    return copied;
}

static int64_t now_us(void)
{
    struct timeval tv;
    gettimeofday(&tv, NULL);
    return (int64_t)tv.tv_sec * 1000000 + tv.tv_usec;
}

/* The time frames are shown against: where the audio is, or the wall clock without audio. */
static double clock_of(Source *s, double head)
{
    for (int i = 0; i < s->nb_streams; i++)
        if (s->streams[i].added && s->streams[i].type == 0)
            return s->streams[i].pos;
    if (!s->clock_start) {
        s->clock_start = now_us();
        s->clock_base = head;
    }
    return s->clock_base + (now_us() - s->clock_start) / 1e6;
}

EXPORT VideoFrameUnmanaged *ffw_sync_read_video(Pkt_Source *b, int idx, int64_t *delay)
{
    Source *s = b->impl;
    VideoFrameUnmanaged *frame = NULL;
    *delay = 10;
    if (!s)
        return NULL;
    pthread_mutex_lock(&s->lock);
    Stream *t = find_stream(s, idx);
    if (t && t->type == 1 && t->frames) {
        double clock = clock_of(s, t->frames->t);
        if (t->frames->t <= clock + 0.005) {
            VFrame *v = t->frames;
            t->frames = v->next;
            if (!t->frames)
                t->frames_tail = NULL;
            t->nb_frames--;
            frame = v->frame;
            free(v);
        }
        if (t->frames)
            *delay = (int64_t)FFMAX(1, FFMIN(100, (t->frames->t - clock) * 1000));
    }
    pthread_mutex_unlock(&s->lock);
    return frame;
}

/* ---- the frame reader ---- */

EXPORT VideoFrameUnmanaged *ffw_frame_read(Pkt_Source *b, int idx)
{
    Source *s = b->impl;
    VideoFrameUnmanaged *frame = NULL;
    if (!s || !s->fmt)
        return NULL;
    pthread_mutex_lock(&s->lock);
    Stream *t = find_stream(s, idx);
    if (t && t->type == 1 && (t->added || attach(b, idx, NULL, 0, NULL, NULL, 0, 0) >= 0)) {
        AVPacket *p;
        while (!t->frames) {
            if (queue_pop(t, &p)) {
                decode(s, t, p);
                av_packet_free(&p);
            } else if (ffw_source_proceed(b) < 0) {
                break;
            }
        }
        if (t->frames) {
            VFrame *v = t->frames;
            t->frames = v->next;
            if (!t->frames)
                t->frames_tail = NULL;
            t->nb_frames--;
            frame = v->frame;
            free(v);
        }
    }
    pthread_mutex_unlock(&s->lock);
    return frame;
}

EXPORT VideoFrameUnmanaged *ffw_frame_read_at(Pkt_Source *b, int idx, double seconds)
{
    if (ffw_source_seek_time(b, seconds, idx, 0) < 0)
        return NULL;
    return ffw_frame_read(b, idx);
}

EXPORT VideoFrameUnmanaged *ffw_frame_read_number(Pkt_Source *b, int idx, int number)
{
    Stream *t = find_stream(b->impl, idx);
    if (!t || t->type != 1)
        return NULL;
    AVRational rate = ((VideoStreamDescr *)t->descr)->rate;
    return ffw_frame_read_at(b, idx, rate.num ? number / av_q2d(rate) : 0);
}

EXPORT PktDataProvider *ffw_pkt_provider_create(PktDataProvider *p, Pkt_Source *source)
{
    p->source = source;
    p->index = -1;
    return p;
}

EXPORT int ffw_pkt_provider_set_index(PktDataProvider *p, int idx)
{
    if (!find_stream(p->source->impl, idx))
        return AVERROR_STREAM_NOT_FOUND;
    p->index = idx;
    return 0;
}

EXPORT AVRational ffw_pkt_provider_time_base(PktDataProvider *p)
{
    Stream *t = find_stream(p->source->impl, p->index);
    return t ? t->st->time_base : (AVRational){ 0, 1 };
}

/* ---- format table, versions ---- */

typedef struct { int cls; const char *name, *mime; } FormatEntry;

static FormatEntry *g_formats;
static pthread_once_t g_formats_once = PTHREAD_ONCE_INIT;

/* One entry per file extension a muxer writes: its class (1 video, 2 audio, 3 image) and mime. */
static void build_formats(void)
{
    const AVOutputFormat *f;
    void *it = NULL;
    int n = 0, cap = 64;
    g_formats = calloc(cap, sizeof(FormatEntry));
    while ((f = av_muxer_iterate(&it))) {
        if (!f->extensions)
            continue;
        int cls = f->video_codec != AV_CODEC_ID_NONE ? (strstr(f->name, "image") || strstr(f->name, "_pipe") ? 3 : 1)
                                                    : f->audio_codec != AV_CODEC_ID_NONE ? 2 : 0;
        char *exts = strdup(f->extensions), *save = NULL;
        for (char *e = strtok_r(exts, ",", &save); e; e = strtok_r(NULL, ",", &save)) {
            if (n + 1 >= cap)
                g_formats = realloc(g_formats, (cap *= 2) * sizeof(FormatEntry));
            g_formats[n].cls = cls;
            g_formats[n].name = strdup(e);
            g_formats[n++].mime = f->mime_type ? f->mime_type : "";
        }
        free(exts);
    }
    memset(&g_formats[n], 0, sizeof(FormatEntry));
}

EXPORT FormatEntry *ffw_format_translations(void)
{
    pthread_once(&g_formats_once, build_formats);
    return g_formats;
}

static const char *version(char *buf, unsigned v)
{
    sprintf(buf, "%u.%u.%u", AV_VERSION_MAJOR(v), AV_VERSION_MINOR(v), AV_VERSION_MICRO(v));
    return buf;
}

EXPORT const char *ffw_version_wrapper(void)
{
    static char buf[96];
    snprintf(buf, sizeof(buf), "FFMpegWrapper stand-in 1.0 (FFmpeg %s)", av_version_info());
    return buf;
}

EXPORT const char *ffw_version_avutil(void) { static char b[32]; return version(b, avutil_version()); }
EXPORT const char *ffw_version_avcodec(void) { static char b[32]; return version(b, avcodec_version()); }
EXPORT const char *ffw_version_avdevice(void) { static char b[32]; return version(b, avdevice_version()); }
EXPORT const char *ffw_version_avfilter(void) { static char b[32]; return version(b, avfilter_version()); }
EXPORT const char *ffw_version_avformat(void) { static char b[32]; return version(b, avformat_version()); }
EXPORT const char *ffw_version_swresample(void) { static char b[32]; return version(b, swresample_version()); }
EXPORT const char *ffw_version_swscale(void) { static char b[32]; return version(b, swscale_version()); }
