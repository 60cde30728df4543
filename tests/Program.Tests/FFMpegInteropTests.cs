/*
 * Tests the FFmpeg interop layer: FFReader opens WAV files written with NAudio, lists their
 * streams and decodes them through an FFilterGraphAudio, and the samples are compared with what
 * was written. Decode is the shared path: open the file, pick the first audio stream, prepare and
 * configure the graph, attach it to the stream, optionally seek, then pump Proceed and
 * ProceedStream while the frame consumer collects shorts per plane. Further tests route file
 * access through a globally set IFFMpegDataFactory, check seeking and that consumer exceptions
 * reach the caller, and check tempo, resampling and the library's own filters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FFMpegInterop;
using NAudio.Wave;
using Xunit;

public class FFMpegInteropTests
{
    /// <summary>
    /// A 16-bit WAV of the samples, channels interleaved.
    /// </summary>
    internal static string WriteWav(string name, int rate, int channels, short[] samples)
    {
        // The names are fixed in the temp directory, and each run overwrites them.
        string path = Path.Combine(Path.GetTempPath(), name);
        using (var writer = new WaveFileWriter(path, new WaveFormat(rate, 16, channels)))
            writer.WriteSamples(samples, 0, samples.Length);
        return path;
    }

    internal static short[] Tone(int count, double frequency, int rate, double amplitude)
    {
        // Each sample is amplitude·sin(2π·frequency·i/rate) truncated to short; at 440 Hz and rate
        // 8000, i=0 gives 0.
        return Enumerable.Range(0, count).Select(i => (short)(amplitude * Math.Sin(2 * Math.PI * frequency * i / rate))).ToArray();
    }

    /// <summary>
    /// Decodes the first audio stream through a graph with the given filters, format, layout and
    /// rate, as the waveform and recognition code do; one list of samples per plane.
    /// </summary>
    internal static List<short>[] Decode(string path, string filters, AudioSampleFormat format, AudioChannelsLayout layout, int rate, Action<FFReader, int> beforeReading = null)
    {
        using (var reader = new FFReader())
        using (var graph = new FFilterGraphAudio())
        {
            reader.Open(path, "");
            var audio = reader.GetStreams().First(s => s.StreamType == StreamDescription.Type.Audio).AudioDescription;
            // Eight slots indexed by plane; null entries mark planes that are not used.
            var planes = new List<short>[8];
            reader.SetFrameConsumer((AudioFrame frame) =>
            {
                using (frame)
                {
                    for (int i = 0; i < frame.Data.Length; i++)
                        if (frame.Data[i] != null)
                            (planes[i] = planes[i] ?? new List<short>()).AddRange(frame.Data[i].GetShorts().Take(frame.NumberOfSamples * (format == AudioSampleFormat.sample_fmt_s16 ? audio.Channels : 1)));
                }
            });
            // The graph is prepared from the stream's description and output format, then
            // configured either with the default chain when filters is null or with the given
            // filter string, both ending in the given layout and rate.
            FFilterGraphAudio.PrepareAudioGraph(audio, format, graph);
            if (filters == null)
                FFilterGraphAudio.ConfigureDefaultAudioGraph(layout, rate, graph);
            else
                FFilterGraphAudio.ConfigureAudioGraph(filters, layout, rate, graph);
            reader.AddStreamAudio(audio.Index, graph, false);
            // The hook runs after the stream is attached and before any packet is read, which is
            // where the seeking test seeks.
            beforeReading?.Invoke(reader, audio.Index);
            // Proceed reads until it returns a negative value, and each ProceedStream pushes the
            // stream's decoded frames to the consumer.
            while (reader.Proceed() >= 0)
                reader.ProceedStream(audio.Index);
            // Unused planes are dropped, so index 0 is the first plane.
            return planes.Where(p => p != null).ToArray();
        }
    }

    [Fact]
    public void ReaderListsStreamsAndDecodesWavToTheSameSamples()
    {
        var mono = Tone(8000, 440, 8000, 12000);
        var stereo = new short[2 * 11025];
        for (int i = 0; i < 11025; i++)
        {
            // A ramp in -15000..14999, with the right channel its negation: i=3000 gives 21000 -
            // 15000 = 6000 on the left and -6000 on the right.
            stereo[2 * i] = (short)(i * 7 % 30000 - 15000);
            stereo[2 * i + 1] = (short)-stereo[2 * i];
        }
        string monoPath = WriteWav("ffmpeginterop-mono.wav", 8000, 1, mono);
        string stereoPath = WriteWav("ffmpeginterop-stereo.wav", 11025, 2, stereo);

        using (var reader = new FFReader())
        {
            // Asking for streams before Open throws.
            Assert.Throws<FFMpegException>(() => reader.GetStreams());
            reader.Open(stereoPath, "");
            var streams = reader.GetStreams();
            Assert.Single(streams);
            Assert.Equal(StreamDescription.Type.Audio, streams[0].StreamType);
            var audio = streams[0].AudioDescription;
            Assert.Equal(new object[] { 0, 2, 11025, "pcm_s16le", AudioChannelsLayout.ch_layout_stereo, AudioSampleFormat.sample_fmt_s16 },
                new object[] { audio.Index, audio.Channels, audio.SampleRate, audio.CodecName, audio.ChannelLayout, audio.SampleFormat });
            // Duration is counted in TimeUnit; 11025 frames at 11025 Hz make 1 s.
            Assert.Equal(1.0, audio.Duration * audio.TimeUnit.ToDouble(), 3);
            var ex = Assert.Throws<FFMpegException>(() => reader.Open(stereoPath + ".missing", ""));
            Assert.Equal(-2, (int)ex.Cause);
        }

        // mono interleaved, as recognition reads one channel; stereo planar, one plane a channel
        var monoOut = Decode(monoPath, null, AudioSampleFormat.AV_SAMPLE_FMT_S16, AudioChannelsLayout.av_channel_layout_mono, 8000);
        Assert.Single(monoOut);
        // At the file's own rate and format, decoding returns the written samples unchanged.
        Assert.Equal(mono, monoOut[0]);
        var stereoOut = Decode(stereoPath, null, AudioSampleFormat.AV_SAMPLE_FMT_S16P, AudioChannelsLayout.av_channel_layout_stereo, 11025);
        Assert.Equal(2, stereoOut.Length);
        // Plane 0 holds the even, left samples and plane 1 the odd, right ones.
        Assert.Equal(stereo.Where((s, i) => i % 2 == 0), stereoOut[0]);
        Assert.Equal(stereo.Where((s, i) => i % 2 == 1), stereoOut[1]);
    }

    private class FileFactory : IFFMpegDataFactory
    {
        /// <summary>
        /// Counts the providers made, so the test can see that opening went through the factory.
        /// </summary>
        public int Made;

        public IFFMpegDataProvider Make(string url)
        {
            Made++;
            return new FileProvider(File.OpenRead(url));
        }
    }

    private class FileProvider : IFFMpegDataProvider
    {
        private readonly Stream _stream;

        public FileProvider(Stream stream)
        {
            _stream = stream;
        }

        /// <summary>
        /// offset is used as the position in data, cast to int.
        /// </summary>
        public int Read(byte[] data, long offset, int size) => _stream.Read(data, (int)offset, size);

        public int Write(byte[] data, long offset, int size) => throw new NotSupportedException();

        /// <summary>
        /// An AVSEEK_SIZE query returns the length without moving; other whence values 0, 1 and 2
        /// cast to SeekOrigin Begin, Current and End.
        /// </summary>
        public long Seek(long pos, int whence) =>
            whence == (int)IFFMpegDataProvider.WhenceFlags.AVSEEK_SIZE ? _stream.Length : _stream.Seek(pos, (SeekOrigin)whence);

        public void Dispose() => _stream.Dispose();
    }

    [Fact]
    public void ReaderReadsThroughTheFactoryProviderSeeksAndPassesConsumerErrorsOn()
    {
        var samples = Tone(16000, 300, 8000, 9000);
        string path = WriteWav("ffmpeginterop-factory.wav", 8000, 1, samples);
        var factory = new FileFactory();
        // The factory is set globally for all readers, and the finally resets it to null so other
        // tests read files directly.
        FFMpegInteropBase.SetFactory(factory);
        try
        {
            // from 0.5 s, as recognition starts a part of the file
            long first = -1;
            var decoded = Decode(path, null, AudioSampleFormat.sample_fmt_s16, AudioChannelsLayout.ch_layout_mono, 8000,
                (reader, idx) => reader.SeekOnTime(idx, 4000));
            Assert.True(factory.Made > 0);
            // Seeking to sample 4000 makes the output start exactly at sample 4000 of the tone.
            Assert.Equal(samples.Skip(4000), decoded[0]);

            using (var reader = new FFReader())
            using (var graph = new FFilterGraphAudio())
            {
                reader.Open(path, "");
                var audio = reader.GetStreams()[0].AudioDescription;
                FFilterGraphAudio.PrepareAudioGraph(audio, AudioSampleFormat.sample_fmt_s16, graph);
                FFilterGraphAudio.ConfigureDefaultAudioGraph(AudioChannelsLayout.ch_layout_mono, 8000, graph);
                reader.AddStreamAudio(0, graph, false);
                // This overload seeks by seconds: 1.5 s at 8000 Hz is timestamp 12000, which is
                // checked below.
                reader.SeekOnTime(1.5, 0, false);
                reader.SetFrameConsumer((AudioFrame frame) =>
                {
                    first = frame.BestEffortTimestamp;
                    throw new InvalidOperationException("consumer failed");
                });
                Assert.True(reader.Proceed() >= 0);
                // Proceed still succeeds; the consumer's exception comes out of ProceedStream
                // unchanged.
                Assert.Equal("consumer failed", Assert.Throws<InvalidOperationException>(() => reader.ProceedStream(0)).Message);
                Assert.Equal(12000, first);
            }
        }
        finally
        {
            FFMpegInteropBase.SetFactory(null);
        }
    }

    [Fact]
    public void GraphFiltersChangeTempoRateAndLevelAsAsked()
    {
        var samples = Tone(16000, 440, 8000, 2000);
        string path = WriteWav("ffmpeginterop-filters.wav", 8000, 1, samples);

        int half = Decode(path, "atempo=2.0", AudioSampleFormat.sample_fmt_s16, AudioChannelsLayout.ch_layout_mono, 8000)[0].Count;
        // atempo=2.0 halves 16000 samples to about 8000; the ±400 margin covers filter edges.
        Assert.InRange(half, 7600, 8400);
        int doubled = Decode(path, "aresample=16000", AudioSampleFormat.sample_fmt_s16, AudioChannelsLayout.ch_layout_mono, 16000)[0].Count;
        // aresample=16000 with an output rate of 16000 doubles 16000 samples to about 32000.
        Assert.InRange(doubled, 31800, 32200);

        // the original library's own filters, as the transcriber's creators write them
        var louder = Decode(path, "auserdef=args=ralmefen_noise\\,nf-dynamic(strong=1\\;weak=2\\;base_level=8000.0)", AudioSampleFormat.sample_fmt_s16, AudioChannelsLayout.ch_layout_mono, 8000)[0];
        // The source peaks near 2000, so peaks above 4000 past the first second show that the
        // filter raised the level.
        Assert.True(louder.Skip(8000).Max() > 4000);
        var hidden = Decode(path, "ahide=rate=8000:regions=0-8000|", AudioSampleFormat.sample_fmt_s16, AudioChannelsLayout.ch_layout_mono, 8000)[0];
        // regions=0-8000 zeros the first 8000 samples; 100 samples on either side of that edge go
        // unchecked, and after it the tone returns near its 2000 amplitude.
        Assert.Equal(0, hidden.Take(7900).Max(s => Math.Abs((int)s)));
        Assert.True(hidden.Skip(8100).Max() > 1900);

        using (var graph = new FFilterGraphAudio())
        using (var reader = new FFReader())
        {
            reader.Open(path, "");
            // This PrepareAudioGraph overload takes no output format.
            FFilterGraphAudio.PrepareAudioGraph(reader.GetStreams()[0].AudioDescription, graph);
            var ex = Assert.Throws<FFMpegException>(() => FFilterGraphAudio.ConfigureAudioGraph("nosuchfilter=1", AudioChannelsLayout.ch_layout_mono, 8000, graph));
            // An unknown filter name fails configuration with cause FilterNotFound.
            Assert.Equal(FFMpegException.ErrorCode.FilterNotFound, ex.Cause);
        }
    }
}
