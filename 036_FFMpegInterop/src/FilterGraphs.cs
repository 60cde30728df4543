/*
 * Wraps a native FFmpeg filter graph. The protected constructor allocates a block and creates the
 * graph of the requested type in it, and the audio and video subclasses choose that type. The
 * static helpers configure the graph's source or output first and then add a filter chain through
 * SetFilters. Each helper reads _graph first and throws FFMpegException when it is null, as after
 * release or a failed allocation.
 */
using System;
using System.Collections.Generic;
using FFMpegWrapper;

namespace FFMpegInterop
{
    public partial class FFilterGraph
    {
        /// <summary>
        /// Creates the native graph of the type in a block of its own.
        /// </summary>
        protected unsafe FFilterGraph(FilterGraph.GraphType type)
        {
            // The block comes from the wrapper's allocator and goes back through delete in
            // ReleaseUnmanagedData; a null block leaves _graph null instead of creating a graph.
            FilterGraph* block = (FilterGraph*)NativeMethods.AllocateMemory((uint)sizeof(FilterGraph));
            _graph = block != null ? NativeMethods.CreateFilterGraph(block, type) : null;
        }

        private void ReleaseManagedData()
        {
            // Only the native graph is held, so both release paths do the same work.
            ReleaseUnmanagedData();
        }

        private unsafe void ReleaseUnmanagedData()
        {
            if (_graph != null)
            {
                // The graph is destroyed before its block is freed, and clearing _graph makes a
                // repeated release do nothing.
                NativeMethods.DestroyFilterGraph(_graph);
                NativeMethods.delete(_graph);
                _graph = null;
            }
        }

        /// <summary>
        /// Sets the filters and the graph options; the native side checks them by building the
        /// graph once.
        /// </summary>
        internal static unsafe void SetFilters(FFilterGraph graph, string filters, IDictionary<string, string> options)
        {
            FilterGraph* wrpGraph = graph._graph;
            if (wrpGraph == null)
            {
                throw new FFMpegException(String.Format("Filter build error. Graph Disposed, or not created", new object[0]), -1094995529);
            }
            Tm_StringConverter text;
            // text lives on the stack; its ANSI copy and the option pairs are freed in the finally
            // block even when the native call throws.
            NativeMethods.CreateAnsiConverter(&text, filters);
            int count;
            Tm_StringConverter* opts = NativeMethods.CreateOptions(options, out count);
            int ret;
            try
            {
                ret = NativeMethods.SetGraphFilters(wrpGraph, (sbyte*)text._buffer, opts, count);
            }
            finally
            {
                NativeMethods.FreeOptions(opts, count);
                NativeMethods.FreeAnsiConverter(&text);
            }
            // A negative result is reported together with the filter text, so the failing chain
            // shows in the message.
            if (ret < 0)
            {
                throw new FFMpegException(String.Format("Filter build error: {0}", filters), -1279870712);
            }
        }
    }

    public unsafe partial class FFilterGraphAudio
    {
        public FFilterGraphAudio() : base(FilterGraph.GraphType.Audio)
        {
        }

        /// <summary>
        /// Output layout and rate as ConfigureDefaultAudioGraph sets them, after the filters.
        /// </summary>
        public static void ConfigureAudioGraph(string filters, AudioChannelsLayout ch_layout, int rate, FFilterGraphAudio graph)
        {
            // The output layout and rate are set before the filter chain is added.
            ConfigureDefaultAudioGraph(ch_layout, rate, graph);
            SetFilters(graph, filters, null);
        }
    }

    public unsafe partial class FFilterGraphVideo
    {
        public FFilterGraphVideo() : base(FilterGraph.GraphType.Video)
        {
        }

        public static void PrepareVideoGraph(VideoStreamDescription src_stream,
            FFilterGraphVideo graph, PixFmts pix_fmt, string fin, IDictionary<string, string> opts)
        {
            PrepareVideoGraph(src_stream, graph, (int)pix_fmt, fin, opts);
        }

        /// <summary>
        /// Frames come out in RGB24 unless a pixel format is given.
        /// </summary>
        public static void PrepareVideoGraph(VideoStreamDescription src_stream,
            FFilterGraphVideo graph, string fin, IDictionary<string, string> opts)
        {
            // The pixel format goes to the main overload as its integer value.
            PrepareVideoGraph(src_stream, graph, (int)PixFmts.pix_fmt_rgb24, fin, opts);
        }

        /// <summary>
        /// fin is a chain of filters run before the output conversion; opts are options of the
        /// graph.
        /// </summary>
        public static void PrepareVideoGraph(VideoStreamDescription src_stream,
            FFilterGraphVideo graph, Int32 pix_fmt, string fin, IDictionary<string, string> opts)
        {
            FilterGraph* wrpGraph = graph._graph;
            if (wrpGraph == null)
            {
                throw new FFMpegException(String.Format("Filter build error. Graph Disposed, or not created", new object[0]), -1094995529);
            }
            // The source takes its parameters from the stream description and its output format
            // from pix_fmt; a negative result means the build failed.
            if (NativeMethods.ConfigureSourceVideoGraph(src_stream.NativeDescr, pix_fmt, (FilterGraphVideo*)wrpGraph) < 0)
            {
                throw new FFMpegException(String.Format("Filter build error", new object[0]), -1279870712);
            }
            // With neither a chain nor options, the graph keeps only the source configuration.
            if (fin != null || opts != null)
            {
                SetFilters(graph, fin, opts);
            }
        }
    }
}
