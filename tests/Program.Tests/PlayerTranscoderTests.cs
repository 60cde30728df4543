/*
 * Unit tests that feed generated WAV files through the transcoder's audio and waveform modules and
 * check what comes out. The audio test reads the filter string the switches build. The
 * segmentation test checks the ranges and the silencing filter worked out from a packed array of
 * longs. The waveform test calls the module's private reading steps by reflection, in the order
 * BuildOscillo would, and then checks the peaks kept for each channel. Errors are collected from
 * OnError, and each test expects a set number of them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using FFMpegInterop;
using PlayerTranscoder;
using PlayerTranscoder.OscillogramModule;
using PlayerTranscoder.TranscoderAudio;
using PlayerTranscoder.TranscoderAudio.AudioFilters;
using Xunit;

public class PlayerTranscoderTests
{
    /// <summary>
    /// Exposes the protected filter builder's graph for a single channel, the string the module
    /// hands FFmpeg for mono input.
    /// </summary>
    private class AudioModule : TranscoderAudioViewModel
    {
        public string Filter => FilterBuilder.GetFilter(1);
    }

    /// <summary>
    /// Exposes the protected builder so the test can call Init before reading and can inspect the
    /// peaks afterwards.
    /// </summary>
    private class OscillogramModule : BaseOscillogramModule
    {
        public OscilloBuilder.OscillogramBuilder Builder => OscillogramBuilder;
    }

    /// <summary>
    /// Expected filter texts, compared character for character. The backslashes escape the commas
    /// and semicolons inside one FFmpeg filter argument.
    /// </summary>
    private const string Agc = "auserdef=args=ralmefen_noise\\,nf-dynamic(strong=1\\;weak=2\\;base_level=500.0)";
    private const string NoiseReduction = "auserdef=args=ralmefen_noise\\,nf-combi(equ_type=0\\;gain_max=20)";

    /// <summary>
    /// Writes a mono 440 Hz tone lasting a quarter second (rate / 4 samples) at the given rate,
    /// then opens it and binds the module to its audio stream. The error handler is attached only
    /// after Init, so Init's sound-card report never reaches the list.
    /// </summary>
    private static AudioModule OpenAudio(int rate, List<string> errors)
    {
        string path = FFMpegInteropTests.WriteWav("playertranscoder-" + rate + ".wav", rate, 1, FFMpegInteropTests.Tone(rate / 4, 440, rate, 8000));
        var reader = new FFSyncedReader();
        reader.Open(path, "", new Dictionary<string, string>());
        var module = new AudioModule();
        // no sound card under Mono: Init reports that, and decoding goes on
        module.Init(reader, reader.GetStreams().First(s => s.StreamType == StreamDescription.Type.Audio));
        module.OnError += errors.Add;
        return module;
    }

    [Fact]
    public void AgcAndNoiseReductionSwitchTheirFiltersAndResampleOnlyAbove44100()
    {
        var errors = new List<string>();
        var module = OpenAudio(48000, errors);
        // At 48000 Hz every graph starts with a resample to 44100, and the switched-on filters
        // follow in a fixed order: AGC first, then noise reduction.
        module.IsAgc = true;
        Assert.Equal("aresample=44100," + Agc, module.Filter);
        module.IsNoiseReduction = true;
        Assert.Equal("aresample=44100," + Agc + "," + NoiseReduction, module.Filter);
        module.IsAgc = false;
        Assert.Equal("aresample=44100," + NoiseReduction, module.Filter);
        Assert.False(module.IsAgc == true);

        // At 16000 Hz, which is not above 44100, no resample is added and the noise filter stands
        // alone.
        var low = OpenAudio(16000, errors);
        low.IsNoiseReduction = true;
        Assert.Equal(NoiseReduction, low.Filter);
        // A null switch removes its filter just as false does, and with nothing switched on the
        // graph is the empty string.
        low.IsNoiseReduction = null;
        Assert.Equal("", low.Filter);
        // FFmpeg took every graph the switches built
        Assert.Equal(new string[0], errors);
    }

    [Fact]
    public void SegmentationBecomesTheGapsTheHideFilterSilences()
    {
        // Builds a segmentation blob: the longs 0 and 2, then two start/end pairs.
        var stream = new MemoryStream();
        var writer = new BinaryWriter(stream);
        writer.Write(0L);
        writer.Write(2L);
        foreach (long value in new[] { 22050L, 33075L, 44100L, 55125L })
            writer.Write(value);
        byte[] segmentation = stream.ToArray();

        // Each pair becomes (start, length) in seconds: 22050 / 11025 = 2.0 and (33075 − 22050) /
        // 11025 = 1.0, then 44100 / 11025 = 4.0 and 11025 / 11025 = 1.0.
        Assert.Equal(new[] { new KeyValuePair<double, double>(2.0, 1.0), new KeyValuePair<double, double>(4.0, 1.0) }, AudioFileHelper.GetRanges(segmentation));
        var hide = new AHideBoolFilterCreator { Rate = 11025, Ranges = AHideBoolFilterCreator.CreateRanges(segmentation) };
        // The regions are the gaps outside the kept ranges, in samples: from 0 to the first start
        // (22050), then from the first end (33075) to the second start (44100). Each region is
        // followed by a "|".
        Assert.Equal("ahide=rate=11025:regions=0-22050|33075-44100|", hide.FilterString);
        // Without segmentation there are no regions, so the range text is empty.
        Assert.Equal("", AHideBoolFilterCreator.CreateRanges(null));
    }

    [Fact]
    public void WaveformModuleReadsEachChannelIntoItsOwnPeaks()
    {
        // 8000 interleaved stereo frames at 8000 Hz. The left channel jumps from 1000 to 20000
        // halfway through, and the right channel stays at −5000, so a mix-up between channels
        // would show in the peaks.
        var samples = new short[2 * 8000];
        for (int i = 0; i < 8000; i++)
        {
            samples[2 * i] = (short)(i < 4000 ? 1000 : 20000);
            samples[2 * i + 1] = -5000;
        }
        string path = FFMpegInteropTests.WriteWav("playertranscoder-waveform.wav", 8000, 2, samples);

        // the reading half of BuildOscillo (its other half makes the WPF colours of each channel)
        var module = new OscillogramModule();
        var errors = new List<string>();
        bool finished = false;
        module.OnError += errors.Add;
        module.BuildingFinished += () => finished = true;
        var flags = BindingFlags.Instance | BindingFlags.NonPublic;
        var reader = new FFReader();
        // Decoded frames go straight to the module's private frame handler, just as the module
        // wires them itself.
        reader.SetFrameConsumer((Action<AudioFrame>)Delegate.CreateDelegate(typeof(Action<AudioFrame>), module, typeof(BaseOscillogramModule).GetMethod("FrOnAudioFrameReady", flags)));
        reader.Open(path, "");
        var audio = reader.GetStreams().First(s => s.StreamType == StreamDescription.Type.Audio).AudioDescription;
        // The builder must be sized to the channel count before any frame arrives. It then keeps
        // one data set per channel.
        module.Builder.Init(audio.Channels);
        // Sets up the reader's audio graph first; RenderOscilloAsync then pulls the frames through
        // it.
        typeof(BaseOscillogramModule).GetMethod("AddAudioGraph", flags).Invoke(module, new object[] { reader, audio });
        typeof(BaseOscillogramModule).GetMethod("RenderOscilloAsync", flags).Invoke(module, new object[] { reader, audio.Index, CancellationToken.None });

        Assert.Empty(errors);
        Assert.True(finished);
        Assert.Equal(2, module.Builder.OscilloDatum.Count);
        Assert.All(module.Builder.OscilloDatum, d => Assert.Equal(8000, d.OriginalSamplesCount));
        short[] left = module.Builder.OscilloDatum[0].GetData(), right = module.Builder.OscilloDatum[1].GetData();
        Assert.Equal(1000, left.First());
        Assert.Equal(20000, left.Last());
        Assert.All(right, s => Assert.Equal(-5000, s));

        // the reader thread's half when the stream description is given: a file gone by then
        typeof(BaseOscillogramModule).GetMethod("InitReaderAndRenderOscilloAsync", flags).Invoke(module, new object[] { path + ".gone", "", CancellationToken.None });
        Assert.Single(errors);
    }
}
