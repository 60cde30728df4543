/*
 * Static helpers that configure the native filter graphs behind FFilterGraphVideo and
 * FFilterGraphAudio, plus readers for the output size, sample rate and channel layout that a
 * configured graph holds. ConfigureDefaultVideoGraph and the audio helpers first check that the
 * graph still has a native pointer and throw FFMpegException if it does not. They then call the
 * native configuration function and throw with a different code when it returns a negative result.
 * The PrepareVideoGraph overloads only forward to fuller overloads, filling the omitted arguments
 * with null.
 */
using System;
using FFMpegWrapper;

namespace FFMpegInterop
{
    public unsafe partial class FFilterGraphVideo : FFilterGraph
    {

        /// <summary>
        /// Forwards with null as the final argument; the PixFmts and Int32 overloads mirror each
        /// other.
        /// </summary>
        public static void PrepareVideoGraph(VideoStreamDescription src_stream,
            FFilterGraphVideo graph, PixFmts pix_fmt, string fin)
        {
            FFilterGraphVideo.PrepareVideoGraph(src_stream,
            graph, pix_fmt, fin, null);
        }
        public static void PrepareVideoGraph(VideoStreamDescription src_stream,
            FFilterGraphVideo graph, Int32 pix_fmt, string fin)
        {
            FFilterGraphVideo.PrepareVideoGraph(src_stream, graph, 
                pix_fmt, fin, null);
        }

        // with optional parameters
        public static void PrepareVideoGraph(VideoStreamDescription src_stream,
            FFilterGraphVideo graph, string fin)
        {
            // Without a pixel format, the call goes to the overload that takes only the filter
            // string and the final argument.
            FFilterGraphVideo.PrepareVideoGraph(src_stream, graph, fin, null);
        }

        // with optional parameters
        public static void PrepareVideoGraph(VideoStreamDescription src_stream,
            FFilterGraphVideo graph, PixFmts pix_fmt)
        {
            // Both the filter string and the final argument become null.
            FFilterGraphVideo.PrepareVideoGraph(src_stream, graph, pix_fmt, null, null);
        }
        public static void PrepareVideoGraph(VideoStreamDescription src_stream,
            FFilterGraphVideo graph, Int32 pix_fmt)
        {
            FFilterGraphVideo.PrepareVideoGraph(src_stream, graph, pix_fmt, null, null);
        }

        // with optional parameters
        public static void PrepareVideoGraph(VideoStreamDescription src_stream,
            FFilterGraphVideo graph)
        {
            // With no format and no filter string, both optional arguments become null.
            FFilterGraphVideo.PrepareVideoGraph(src_stream, graph, null, null);
        }


        public static void ConfigureDefaultVideoGraph(int width, int height, FFilterGraphVideo graph)
        {
            // The graph pointer is null before creation or after disposal; checking it turns that
            // case into an FFMpegException before any native call.
            FilterGraph* wrpGraph = graph._graph;
            if (wrpGraph == null)
            {
                throw new FFMpegException(String.Format("Filter build error. Graph Disposed, or not created", new object[0]), -1094995529);
            }

            // A negative return from the native size setter counts as failure; zero or positive
            // counts as success.
            if (NativeMethods.SetVideoGraphSize(width, height, (FilterGraphVideo*)wrpGraph) < 0)
            {
                throw new FFMpegException(String.Format("Filter build error", new object[0]), -1279870712);
            }
        }

        /// <summary>
        /// Reads the output size straight from the native graph without a null check, so the graph
        /// must exist and must not be disposed.
        /// </summary>
        public int GetWidth()
        {
            return _graph->_videoOut._width;
        }

        public int GetHeight()
        {
            return _graph->_videoOut._height;
        }

    };


    public unsafe partial class FFilterGraphAudio : FFilterGraph
    {
        public static void PrepareAudioGraph(AudioStreamDescription src_stream,
            AudioSampleFormat fmt, FFilterGraphAudio graph)
        {
            FilterGraph* wrpGraph = graph._graph;
            if (wrpGraph == null)
            {
                throw new FFMpegException(String.Format("Filter build error. Graph Disposed, or not created", new object[0]), -1094995529);
            }

            // The format enum is converted to a native id and then cast to AVSampleFormat.
            // src_stream must still hold its native copy, because NativeDescr is passed as is.
            if (NativeMethods.ConfigureSourceAudioGraph(src_stream.NativeDescr, (AVSampleFormat)(int)NativeMethods.AudioSampleFormatToId(fmt), (FilterGraphAudio*)wrpGraph) < 0)
            {
                throw new FFMpegException(String.Format("Filter build error", new object[0]), -1279870712);
            }
        }

        /// <summary>
        /// with optional sample format
        /// </summary>
        public static void PrepareAudioGraph(AudioStreamDescription src_stream, FFilterGraphAudio graph)
        {
            FilterGraph* wrpGraph = graph._graph;
            if (wrpGraph == null)
            {
                throw new FFMpegException(String.Format("Filter build error. Graph Disposed, or not created", new object[0]), -1094995529);
            }

            // This native overload receives no sample format argument.
            if (NativeMethods.ConfigureSourceAudioGraph(src_stream.NativeDescr, (FilterGraphAudio*)wrpGraph) < 0)
            {
                throw new FFMpegException(String.Format("Filter build error", new object[0]), -1279870712);
            }
        }

        public static void ConfigureDefaultAudioGraph(AudioChannelsLayout ch_layout, int rate, FFilterGraphAudio graph)
        {
            FilterGraph* wrpGraph = graph._graph;
            if (wrpGraph == null)
            {
                throw new FFMpegException(String.Format("Filter build error. Graph Disposed, or not created", new object[0]), -1094995529);
            }
            // The layout enum is converted to a mask and widened to ulong for the native rate
            // setter.
            if (NativeMethods.SetAudioGraphRate((ulong)NativeMethods.AudioChannelsLayoutToMask(ch_layout), rate, (FilterGraphAudio*)wrpGraph) < 0)
            {
                throw new FFMpegException(String.Format("Filter build error", new object[0]), -1279870712);
            }
        }


        public AudioChannelsLayout GetChannelLayout()
        {
            // Converts the mask stored in the graph back to the enum, the inverse of the
            // conversion done in ConfigureDefaultAudioGraph.
            return NativeMethods.AudioChannelsLayoutFromMask((long)_graph->_audioOut._channelLayout);
        }

        public int GetSampleRate()
        {
            return _graph->_audioOut._rate;
        }
    };

}
