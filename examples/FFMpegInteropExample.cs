/*
 * Decodes the first audio stream of a media file through FFmpeg to planar 16-bit PCM and reports
 * the header duration, the decoded sample count and each channel's peak. The frame consumer is
 * registered before the stream is added. The Proceed/ProceedStream loop feeds it each decoded
 * frame until Proceed returns a negative value. With no argument, NAudio first writes a one-second
 * stereo tone.
 */
using System;
using System.IO;
using System.Linq;
using FFMpegInterop;
using NAudio.Wave;

namespace Examples
{
    /// <summary>
    /// FFMpegInterop: decode a media file (or a generated stereo WAV) to 16-bit PCM through FFmpeg,
    /// as the waveform and recognition code do, and print its duration, rate, channels and peaks.
    /// </summary>
    public static class FFMpegInteropExample
    {
        public static void Run(string[] args)
        {
            string path = args.Length > 0 ? args[0] : WriteTone(Path.Combine(Path.GetTempPath(), "ffmpeginterop-example.wav"));
            Console.WriteLine("{0}; FFmpeg: avformat {1}, avcodec {2}, avfilter {3}", FFMpegInterop.Version.GetVersionWrapper(),
                FFMpegInterop.Version.GetVersionAvformat(), FFMpegInterop.Version.GetVersionAvcodec(), FFMpegInterop.Version.GetVersionAvfilter());
            using (var reader = new FFReader())
            {
                reader.Open(path, "");
                var stream = reader.GetStreams().FirstOrDefault(s => s.StreamType == StreamDescription.Type.Audio);
                if (stream == null)
                {
                    Console.WriteLine("{0}: no audio stream", path);
                    return;
                }
                var audio = stream.AudioDescription;
                // Output is limited to one or two channels to match the mono or stereo layout
                // configured below, so peaks has at most two entries.
                int channels = Math.Min(audio.Channels, 2);
                var peaks = new int[channels];
                long samples = 0;
                reader.SetFrameConsumer((AudioFrame frame) =>
                {
                    using (frame)
                    {
                        // Null planes are dropped, and Take cuts each plane to NumberOfSamples, so
                        // with planar s16p each remaining plane holds one channel's valid samples.
                        var planes = frame.Data.Where(d => d != null).Select(d => d.GetShorts().Take(frame.NumberOfSamples).ToArray()).ToList();
                        for (int c = 0; c < planes.Count; c++)
                            peaks[c] = Math.Max(peaks[c], planes[c].Select(v => Math.Abs((int)v)).DefaultIfEmpty().Max());
                        samples += frame.NumberOfSamples;
                    }
                });
                var graph = new FFilterGraphAudio();
                FFilterGraphAudio.PrepareAudioGraph(audio, AudioSampleFormat.sample_fmt_s16p, graph);
                FFilterGraphAudio.ConfigureDefaultAudioGraph(channels == 1 ? AudioChannelsLayout.ch_layout_mono : AudioChannelsLayout.ch_layout_stereo, audio.SampleRate, graph);
                reader.AddStreamAudio(audio.Index, graph, false);
                while (reader.Proceed() >= 0)
                    reader.ProceedStream(audio.Index);
                graph.Dispose();

                // Header duration is Duration × TimeUnit in seconds, and decoded length is samples
                // / rate: 16000 samples at 16000 Hz give 1.000 s.
                Console.WriteLine("{0}: {1}, {2} Hz, {3} channel(s), {4:F3} s in the header, {5} samples decoded ({6:F3} s)",
                    path, audio.CodecName, audio.SampleRate, audio.Channels, audio.Duration * audio.TimeUnit.ToDouble(), samples, (double)samples / audio.SampleRate);
                for (int c = 0; c < channels; c++)
                    Console.WriteLine("channel {0}: peak {1} ({2:F1} dBFS)", c, peaks[c], 20 * Math.Log10(Math.Max(1, peaks[c]) / 32768.0));
            }
        }

        /// <summary>
        /// One second of 440 Hz on the left and a quieter 880 Hz on the right, 16 kHz.
        /// </summary>
        private static string WriteTone(string path)
        {
            // The format is 16-bit stereo, so each loop pass writes two interleaved samples, left
            // then right.
            using (var writer = new WaveFileWriter(path, new WaveFormat(16000, 16, 2)))
            {
                for (int i = 0; i < 16000; i++)
                {
                    writer.WriteSample((float)(0.5 * Math.Sin(2 * Math.PI * 440 * i / 16000)));
                    writer.WriteSample((float)(0.25 * Math.Sin(2 * Math.PI * 880 * i / 16000)));
                }
            }
            return path;
        }
    }
}
