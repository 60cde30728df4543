/*
 * Opens a file in an FFSyncedReader, or first writes a quiet 48 kHz mono WAV with NAudio, and
 * binds a TranscoderAudioViewModel subclass to its first audio stream. It then toggles IsAgc and
 * IsNoiseReduction in turn. After each change it prints the chain FilterBuilder builds for the
 * channel count, plus the highest first-channel sample FFmpeg decodes through that chain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FFMpegInterop;
using NAudio.Wave;
using PlayerTranscoder.TranscoderAudio;

namespace Examples
{
    /// <summary>
    /// PlayerTranscoder: the transcriber's audio module opens a file (or a quiet generated 48 kHz
    /// recording) and switches AGC and noise reduction as the play bar does; prints the filter
    /// chain after each switch and the peak level that chain gives when FFmpeg decodes through it.
    /// </summary>
    public static class PlayerTranscoderExample
    {
        private class AudioModule : TranscoderAudioViewModel
        {
            /// <summary>
            /// Exposes the base class's filter chain for the current ChannelsCount so that it can
            /// be printed and passed to Peak.
            /// </summary>
            public string Filter => FilterBuilder.GetFilter(ChannelsCount);
        }

        public static void Run(string[] args)
        {
            string path = args.Length > 0 ? args[0] : WriteQuietTone(Path.Combine(Path.GetTempPath(), "playertranscoder-example.wav"));
            var reader = new FFSyncedReader();
            reader.Open(path, "", new Dictionary<string, string> { { "avioflags", "8" } });
            var module = new AudioModule();
            module.Init(reader, reader.GetStreams().First(s => s.StreamType == StreamDescription.Type.Audio));
            module.OnError += error => Console.WriteLine("audio module: " + error.Split('\n')[0]);
            // An empty filter gives the unfiltered baseline for the three chains that follow.
            Console.WriteLine("{0}: {1} Hz, {2} channel(s); peak {3}", path, module.SampleRate, module.ChannelsCount, Peak(path, ""));

            module.IsAgc = true;
            Console.WriteLine("AGC on: \"{0}\"; peak {1}", module.Filter, Peak(path, module.Filter));
            module.IsNoiseReduction = true;
            Console.WriteLine("AGC and noise reduction on: \"{0}\"; peak {1}", module.Filter, Peak(path, module.Filter));
            module.IsAgc = false;
            Console.WriteLine("noise reduction on: \"{0}\"; peak {1}", module.Filter, Peak(path, module.Filter));
            // The module is disposed before the reader it was bound to.
            module.Dispose();
            reader.Dispose();
        }

        /// <summary>
        /// The highest sample of the first channel after the filter chain (none when empty).
        /// </summary>
        private static int Peak(string path, string filters)
        {
            int peak = 0;
            using (var reader = new FFReader())
            using (var graph = new FFilterGraphAudio())
            {
                reader.Open(path, "");
                var audio = reader.GetStreams().First(s => s.StreamType == StreamDescription.Type.Audio).AudioDescription;
                reader.SetFrameConsumer((AudioFrame frame) =>
                {
                    using (frame)
                        peak = Math.Max(peak, frame.Data[0].GetShorts().Take(frame.NumberOfSamples).Max(s => Math.Abs((int)s)));
                });
                // Planar s16 output puts each channel in its own plane, so Data[0] is the first
                // channel only.
                FFilterGraphAudio.PrepareAudioGraph(audio, AudioSampleFormat.sample_fmt_s16p, graph);
                if (filters == "")
                    FFilterGraphAudio.ConfigureDefaultAudioGraph(audio.ChannelLayout, audio.SampleRate, graph);
                else
                    FFilterGraphAudio.ConfigureAudioGraph(filters, audio.ChannelLayout, audio.SampleRate, graph);
                reader.AddStreamAudio(audio.Index, graph, false);
                // Proceed runs until it returns a negative value, pushing each step's audio
                // through the graph to the frame consumer.
                while (reader.Proceed() >= 0)
                    reader.ProceedStream(audio.Index);
            }
            return peak;
        }

        private static string WriteQuietTone(string path)
        {
            using (var writer = new WaveFileWriter(path, new WaveFormat(48000, 16, 1)))
            {
                var random = new Random(1);
                for (int i = 0; i < 3 * 48000; i++)
                    writer.WriteSample((float)(0.005 * Math.Sin(2 * Math.PI * 300 * i / 48000) * (i / 12000 % 2) + 0.0005 * (random.NextDouble() - 0.5)));
            }
            return path;
        }
    }
}
