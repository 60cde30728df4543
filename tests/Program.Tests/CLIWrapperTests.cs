/*
 * Drives a wave-out player from PlayerCaseFactory through opening a generated WAV, playing it to
 * the end, seeking, ring playback, a stop position and effect settings, and checks that a non-WAV
 * file and device 1 are refused. Each test subscribes to the player's events before acting and
 * records them in lists, so the assertions check both return values and the order of raised
 * events. Playback runs asynchronously, so tests wait on a ManualResetEventSlim that an event
 * handler sets, instead of sleeping.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using CLIWrapper;
using WaveFileLibWrap;
using Xunit;

public class CLIWrapperTests
{
    // 0.6 s of stereo at 8 kHz: silence in the left channel, full scale in the right
    static string WriteWav()
    {
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".wav");
        // 4800 frames of two shorts each; at 8000 Hz they last 600 ms, the MaxPos the tests
        // expect.
        var samples = new short[2 * 4800];
        // Only odd indices, the right channel, are written, and their sign alternates: i=1 gives
        // 32767, i=3 gives -32767, while the even left samples stay zero.
        for (int i = 1; i < samples.Length; i += 2)
            samples[i] = (short)(i % 4 == 1 ? 32767 : -32767);
        // Disposing the writer closes the file before the path is returned for the player to open.
        using (var writer = new OutSoundFile(path, 8000, 2))
            writer.Write(samples);
        return path;
    }

    [Fact]
    public void PlayerCaseOpensPlaysToTheEndSeeksAndStops()
    {
        var path = WriteWav();
        var events = new List<string>();
        var positions = new List<int>();
        var end = new ManualResetEventSlim();
        using (var factory = new PlayerCaseFactory())
        using (var player = factory.OpenWaveOutInstance(-1, 50))
        {
            player.OnOpenFile += files => events.Add("open " + files[0]);
            player.OnSetFileSize += ms => events.Add("size " + ms);
            player.OnPlay += pos => events.Add("play " + pos);
            // Opening also raises a stop at 0, so only a stop at a positive position releases the
            // wait for the end of playback.
            player.OnStop += pos => { events.Add("stop " + pos); if (pos > 0) end.Set(); };
            player.OnLevelChanged += (left, right) => events.Add("level " + left + " " + right);
            // Position changes may arrive from the playback thread while the test reads the list,
            // hence the lock on both sides.
            player.OnPositionChange += pos => { lock (positions) positions.Add(pos); };
            player.OnEndOfFile += () => events.Add("eof");

            player.OpenFile(path);
            Assert.Equal(600, player.MaxPos);
            Assert.Equal(8000, player.FileSampleRate);
            Assert.Equal(2, player.FileChannelCount);
            Assert.Equal("PCM, 16 бит", player.FileFormat);
            // Opening raises exactly three events, in this order: open, size in milliseconds, and
            // a stop at 0.
            Assert.Equal(new[] { "open " + path, "size 600", "stop 0" }, events);

            Assert.True(player.Play());
            Assert.True(end.Wait(5000));
            Assert.Equal(600, player.CurrentPos);
            Assert.Contains("play 0", events);
            // The silent left channel reports level -100 and the full-scale right channel 0.
            Assert.Contains("level -100 0", events);
            // Reaching the end raises eof and then a stop at 600 as the last two events.
            Assert.Equal(new[] { "eof", "stop 600" }, events.GetRange(events.Count - 2, 2));
            lock (positions)
            {
                Assert.True(positions.Count > 3);
                // Starting at 2 leaves the first two reported positions uncompared; every later
                // one must be larger than the one before it.
                for (int i = 2; i < positions.Count; i++)
                    Assert.True(positions[i] > positions[i - 1]);
            }

            // Setting CurrentPos seeks, and the new value reads back at once, before play.
            player.CurrentPos = 200;
            Assert.Equal(200, player.CurrentPos);
            player.Play();
            player.Stop();
            // Stop after play returns the position to 0, not to where playback was, and raises a
            // stop at 0.
            Assert.Equal(0, player.CurrentPos);
            Assert.Equal("stop 0", events[events.Count - 1]);
        }
        File.Delete(path);
    }

    [Fact]
    public void AFileThatIsNotAWavCannotBeOpened()
    {
        var path = Path.GetTempFileName();
        File.WriteAllText(path, "не звук");
        var states = new List<string>();
        using (var player = new PlayerCaseFactory().OpenWaveOutInstance(0))
        {
            player.OnPlay += pos => states.Add("play");
            player.OnCloseFile += () => states.Add("closed");
            // Both a text file and a missing path throw COMException, and the player stays without
            // a file: MaxPos is 0.
            Assert.Throws<COMException>(() => player.OpenFile(path));
            Assert.Throws<COMException>(() => player.OpenFile(path + ".missing"));
            Assert.Equal(0, player.MaxPos);
            // with no file play fails, and the player's state is asked for instead
            player.Play();
            // The only recorded event is closed; play raised no OnPlay.
            Assert.Equal(new[] { "closed" }, states);
        }
        File.Delete(path);
    }

    [Fact]
    public void AnUnknownDeviceGivesNoPlayer()
    {
        // Device 1 gives null instead of throwing.
        Assert.Null(new PlayerCaseFactory().OpenWaveOutInstance(1));
    }

    [Fact]
    public void TheRingReplaysTheLastRingSizeAndTheStopPositionEndsPlay()
    {
        var path = WriteWav();
        var rings = new List<string>();
        var end = new ManualResetEventSlim();
        using (var player = new PlayerCaseFactory().OpenWaveOutInstance(0, 20))
        {
            player.OnRing += (on, head, tail) => rings.Add(on + " " + head + " " + tail);
            player.OnEndOfFile += () => end.Set();
            player.OpenFile(path);
            player.RingSize = 200;
            Assert.Equal(200, player.RingSize);
            player.CurrentPos = 300;
            Assert.True(player.RingOn());
            // With ring size 200 at position 300, the ring spans head 100 to tail 300 (300 - 200).
            Assert.Equal("True 100 300", rings[0]);
            player.Play();
            // From 300, the 600 ms file would end within 300 ms, so not reaching eof in 700 ms
            // while staying in 100..300 shows that the ring replays its span.
            Assert.False(end.Wait(700));
            Assert.InRange(player.CurrentPos, 100, 300);

            // Turning the ring off lets play go on, and StopPos 400 ends it there, raising
            // OnEndOfFile before the file's end at 600.
            player.Ring(false, 0, 0);
            player.StopPos = 400;
            Assert.True(end.Wait(2000));
            Assert.Equal(400, player.CurrentPos);
        }
        File.Delete(path);
    }

    [Fact]
    public void SettingsAreCheckedEchoedAndReadBack()
    {
        var echoes = new List<string>();
        using (var player = new PlayerCaseFactory().OpenWaveOutInstance(0))
        {
            player.OnGainBalance += (gain, balance) => echoes.Add("gain " + gain + " " + balance);
            player.OnAgc += agc => echoes.Add("agc " + agc);
            player.OnDenoiser += (mode, depth) => echoes.Add("denoiser " + mode + " " + depth);
            player.OnObject += (obj, cmd) => echoes.Add("object " + obj + " " + cmd);
            // The balance echo also carries the gain, 100 here.
            player.Balance = -5;
            Assert.True(player.SetAgc(40));
            Assert.True(player.SetDenoiser(1, 12000));
            Assert.False(player.SetDenoiser(1, 100));
            Assert.True(player.Object((int)ObjectOrder.E_AGC, (int)ObjectCommand.E_CMD_ON));
            Assert.False(player.Object(9, 1));
            // Rejected calls (depth 100, object 9) return false and raise no echo, so only the
            // four accepted settings appear; object order E_AGC is sent as 2.
            Assert.Equal(new[] { "gain 100 -5", "agc 40", "denoiser 1 12000", "object 2 1" }, echoes);
            Assert.Equal(-5, player.Balance);
            Assert.Equal(40, player.GetAgc());
            Assert.Equal(1, player.GetDenoiserMode());
            Assert.Equal(12000, player.GetDenoiserDepth());
        }
    }
}
