/*
 * Tests for the player view model's FFmpeg filter builder, its callback barrier and its audio
 * module, checked against audio that FFmpeg actually decodes. Filter strings are checked as text
 * first, and then the stereo graph is run over a generated file so that tempo and per-channel gain
 * can be measured. The barrier type is internal, so it is reached by reflection. The module test
 * opens a stereo file, seeks, and reads the provider's mixed bytes, then reads through the reader
 * at double speed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FFMpegInterop;
using PlayerViewModel;
using PlayerViewModel.Moduls;
using PlayerViewModel.Moduls.FFMpegFilterBuilder;
using Xunit;

public class PlayerViewModelTests
{
    /// <summary>
    /// The transcriber's AGC channel filter, as its creator writes it.
    /// </summary>
    private class AgcFilter : IBoolFilterCreator
    {
        /// <summary>
        /// AddChannelFilterParameter and RemoveChannelFilterParameter match this key to switch the
        /// filter on and off.
        /// </summary>
        public string Key => "AgcBoolFilter";
        public string Abbreviation => "AGC";
        public string FilterString => "auserdef=args=ralmefen_noise\\,nf-dynamic(strong=1\\;weak=2\\;base_level=8000.0)";
    }

    private class AudioModule : BaseAudioModule
    {
        /// <summary>
        /// The protected provider the sound card would read. Reading it here stands in for
        /// playback.
        /// </summary>
        public IPlayerWaveProvider Provider => WaveProvider;
    }

    [Fact]
    public void FilterBuilderJoinsSpeedAndChannelFiltersIntoAGraphFFmpegRuns()
    {
        var builder = new FfmpegFilterBuilder();
        builder.AddCommonFilter(new SpeedFilterCreator());
        builder.AddChannelFilter(new AgcFilter());
        // The common speed filter takes its value from a parameter stored under its key.
        builder.AddCommonFilterParameter(SpeedFilterCreator.SpeedFilterKey, "1.5");
        // While no channel filter is switched on, the graph is just the common filter, whatever
        // the channel count.
        Assert.Equal("atempo=1.5", builder.GetFilter(2));
        builder.AddChannelFilterParameter("AgcBoolFilter");
        string agc = new AgcFilter().FilterString;
        Assert.Equal("atempo=1.5," + agc, builder.GetFilter(1));
        string stereo = builder.GetFilter(2);
        // For stereo, the channels are split into FL and FR, each runs its own copy of the channel
        // filter with a label suffix, and the results are joined back into a stereo layout.
        Assert.Equal("atempo=1.5, channelsplit [FL][FR],[FL]" + agc + "[FLAGC],[FR]" + agc + "[FRAGC], [FLAGC][FRAGC] join=inputs=2:map=0.0-FL|1.0-FR:channel_layout=stereo", stereo);
        // With a channel filter on, a four-channel graph is the empty string: the builder only
        // builds the split for one or two channels.
        Assert.Equal("", builder.GetFilter(4));
        builder.RemoveChannelFilterParameter("AgcBoolFilter");
        // Once the AGC is switched off, even six channels get the plain common graph.
        Assert.Equal("atempo=1.5", builder.GetFilter(6));

        // quiet on the left, silent on the right: 1.5 times faster, the left raised, the right still silent
        var samples = new short[2 * 24000];
        // 24000 frames at 8000 Hz is 3 s. Only the left channel gets a quiet 1500-amplitude tone.
        var left = FFMpegInteropTests.Tone(24000, 440, 8000, 1500);
        for (int i = 0; i < 24000; i++)
            samples[2 * i] = left[i];
        string path = FFMpegInteropTests.WriteWav("playerviewmodel-filters.wav", 8000, 2, samples);
        var planes = FFMpegInteropTests.Decode(path, stereo, AudioSampleFormat.sample_fmt_s16p, AudioChannelsLayout.ch_layout_stereo, 8000);
        Assert.Equal(2, planes.Length);
        // 3 s played at 1.5 times speed is 2 s, or 16000 samples per plane, give or take 500.
        Assert.InRange(planes[0].Count, 15500, 16500);
        // Past the first second, which leaves the AGC time to settle, the left peak has been
        // raised above 4000 from 1500.
        Assert.True(planes[0].Skip(8000).Max() > 4000);
        // Silence must stay silent: the AGC may not invent a signal on the right channel.
        Assert.Equal(0, planes[1].Max(s => Math.Abs((int)s)));
    }

    [Fact]
    public void CallbackBarrierDropsCallbacksMadeBeforeExpire()
    {
        var type = typeof(FfmpegFilterBuilder).Assembly.GetType("PlayerViewModel.Utils.AsyncCallbackBarrier");
        object barrier = Activator.CreateInstance(type);
        var runs = new List<int>();
        // Do returns a wrapper around the callback. Expire invalidates every wrapper handed out
        // before it, so calling the stale wrapper afterwards does nothing.
        Func<int, Action> wrap = n => (Action)type.GetMethod("Do").Invoke(barrier, new object[] { (Action)(() => runs.Add(n)) });
        var stale = wrap(1);
        type.GetMethod("Expire").Invoke(barrier, null);
        var fresh = wrap(2);
        stale();
        fresh();
        Assert.Equal(new[] { 2 }, runs);
    }

    [Fact]
    public void AudioModulePlaysAtTheSpeedSetFromTheSoughtPositionWithVolumeAndBalance()
    {
        var samples = new short[2 * 16000];
        for (int i = 0; i < 16000; i++)
        {
            // Sawtooth ramps: the left is 0 to 9900 in steps of 100. The right is −(i % 100) ×
            // 200, so 0 to −19800. These make any per-sample scaling show exactly.
            samples[2 * i] = (short)(i % 100 * 100);
            samples[2 * i + 1] = (short)(-i % 100 * 200);
        }
        string path = FFMpegInteropTests.WriteWav("playerviewmodel-module.wav", 8000, 2, samples);
        var reader = new FFSyncedReader();
        reader.Open(path, "", new Dictionary<string, string> { { "avioflags", "8" } });
        var stream = reader.GetStreams().Single();
        var module = new AudioModule();
        var errors = new List<string>();
        module.OnError += errors.Add;
        module.Init(reader, stream);
        // the sound card (winmm's stand-in) is opened without an error
        Assert.Empty(errors);
        // 16000 frames at 8000 Hz gives a duration of 2.0 s.
        Assert.Equal(new object[] { 2.0, 2, 8000 }, new object[] { module.Duration, module.ChannelsCount, module.SampleRate });
        int idx = stream.AudioDescription.Index;

        // from second 1, the samples as they are, with volume and balance
        Assert.True(reader.SeekOnTimeSync(1.0));
        // Volume 0.5 on both sides together with balance 0.5 works out to factors of 0.25 on the
        // left and 0.5 on the right, as the loop below checks sample by sample.
        module.LeftVolume = module.RightVolume = 0.5f;
        module.Balance = 0.5;
        // A few rounds of Proceed/ProceedStream fill the stream's buffer after the seek, before
        // the provider is read.
        for (int i = 0; i < 4; i++)
        {
            reader.Proceed();
            reader.ProceedStream(idx);
        }
        double at = -1;
        module.Provider.PositionChanged += p => at = p;
        // 3200 bytes are 800 stereo frames of two 16-bit samples each, so frame i sits at byte 4 ×
        // i. After the seek to 1 s it maps to source frame 8000 + i.
        var buffer = new byte[3200];
        Assert.Equal(buffer.Length, module.Provider.Read(buffer, 0, buffer.Length));
        Assert.Equal(1.0, at, 3);
        for (int i = 0; i < buffer.Length / 4; i++)
        {
            Assert.Equal((short)(samples[2 * (8000 + i)] * 0.25), BitConverter.ToInt16(buffer, 4 * i));
            Assert.Equal((short)(samples[2 * (8000 + i) + 1] * 0.5), BitConverter.ToInt16(buffer, 4 * i + 2));
        }

        // the speed doubled: the two seconds come out in one, positions in media time up to the end
        module.SetSpeed(2.0);
        Assert.True(reader.SeekOnTimeSync(0));
        double position = 0, last = 0;
        int bytes = 0, empty = 0;
        // Reads until Proceed reports nothing left to do (a negative value) and no bytes arrive,
        // five rounds in a row, so a short stall does not end the loop early.
        while (empty < 5)
        {
            int wait = reader.Proceed();
            reader.ProceedStream(idx);
            int read = reader.ReadSoundData(idx, buffer, 0, buffer.Length, ref position);
            Assert.True(position >= last);
            last = position;
            bytes += read;
            empty = wait < 0 && read == 0 ? empty + 1 : 0;
        }
        // 2 s of 16-bit stereo at 8000 Hz is 64000 bytes. At double speed about half of that,
        // 32000, comes out.
        Assert.InRange(bytes, 31000, 33000);
        Assert.Equal(2.0, position, 1);
        module.Dispose();
        reader.Dispose();
    }
}
