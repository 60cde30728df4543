/*
 * Runs each speech recognizer end to end on tone files with known timings and checks the timed
 * words it reports. Tones builds sine bursts, ToneFile writes them to a WAV file, and Recognize
 * builds a recognizer of the given kind with the server or registry theme it needs. Recognize then
 * lets a callback hook in, runs preparation and recognition into a Writer, and tears everything
 * down. AssertWords compares the collected (speaker, begin, end) triples within a tolerance. xUnit
 * disposes the class instance after every test, so Dispose clears the factory after each one.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ASRInteraction;
using ASRInteraction.CustomEventArgs;
using ASRInteraction.DataProviders;
using Microsoft.Win32;
using VNWAgent.Data;
using VNWAgent.Managers;
using VNWAgent.XmlJob;
using WaveFileLibWrap;
using Xunit;

public class ASRInteractionTests : IDisposable
{
    /// <summary>The recognizers set FFmpeg's shared data-provider factory; other tests read files directly.</summary>
    public void Dispose()
    {
        FFMpegInterop.FFMpegInteropBase.SetFactory(null);
    }

    private const string ServerUrl = "http://127.0.0.1:47321/WSServer/";
    private const string ThemesKey = @"Software\Fabrikam Audio\Caesar-T\Themes\";

    /// <summary>Takes the final words as the add-in's document writer does: (speaker, begin ms, end ms).</summary>
    private sealed class Writer : IOutputWriter
    {
        public readonly List<Tuple<int, int, int>> Words = new List<Tuple<int, int, int>>();
        public readonly List<string> Errors = new List<string>();
        /// <summary>
        /// Called after each word is stored, so a test can act in the middle of recognition, for
        /// example cancel after the first word.
        /// </summary>
        public Action<Writer> OnWord = w => { };
        /// <summary>
        /// Called after the error text is stored; the server-error test frees the server's engines
        /// from here.
        /// </summary>
        public Action OnError = () => { };

        public void WriteOutput(ITranscriberResult[] phrase, int dictorNumber)
        {
            foreach (var word in phrase.Where(w => w.ResultType == ResultType.Final))
            {
                Words.Add(Tuple.Create(dictorNumber, word.Begin, word.End));
                OnWord(this);
            }
        }

        public void WriteError(string text, bool fatal)
        {
            // A fatal error gets a suffix, so an assertion on the exact texts also proves the
            // error was not fatal.
            Errors.Add(text + (fatal ? " (fatal)" : ""));
            OnError();
        }

        public void ReportProgress(object state, int progress) { }
        public void ReportFirstChannelStep(int timeInMilliseconds) { }
        public void ReportSecondChannelStep(int timeInMilliseconds) { }
        public void PrepareForNewSession() { }
    }

    /// <summary>Channel 1: 440 Hz at 250-550 ms and 880 Hz at 900-1300 ms, broken off at 1050-1110 ms
    /// (shorter than a pause: one word, not all of it loud); channel 2: 660 Hz at 600-800 ms and
    /// 1400-1600 ms; 1.8 s.</summary>
    private static short[] Tones(int rate, int channels)
    {
        // Each row is one channel, laid out as frequency, begin ms, end ms, twice.
        var bursts = new[] { new[] { 440, 250, 550, 880, 900, 1300 }, new[] { 660, 600, 800, 660, 1400, 1600 } };
        // Interleaved frames: at 22050 Hz there are 22050 * 18 / 10 = 39690 frames per channel, so
        // a stereo file holds 79380 samples.
        var samples = new short[rate * 18 / 10 * channels];
        // Sample i of channel ch sits at i * channels + ch, and its ms-to-sample bounds use
        // integer division (250 ms at 22050 Hz is sample 5512). With channels = 1 the second row
        // is never used, and only channel 0 gets the 1050-1110 ms gap.
        for (int ch = 0; ch < channels; ch++)
            for (int b = 0; b < 6; b += 3)
                for (int i = rate * bursts[ch][b + 1] / 1000; i < rate * bursts[ch][b + 2] / 1000; i++)
                    if (ch > 0 || i < rate * 1050 / 1000 || i >= rate * 1110 / 1000)
                        samples[i * channels + ch] = (short)(8000 * Math.Sin(2 * Math.PI * bursts[ch][b] * i / rate));
        return samples;
    }

    private static string ToneFile(int channels)
    {
        // There is one fixed name per channel count, so each call overwrites the previous file
        // with the same content.
        var path = Path.Combine(Path.GetTempPath(), "asr-tones-" + channels + ".wav");
        using (var file = new OutSoundFile(path, 22050, channels))
            file.Write(Tones(22050, channels));
        return path;
    }

    private static void AssertWords(IEnumerable<Tuple<int, int, int>> expected, IEnumerable<Tuple<int, int, int>> words)
    {
        // Counts are compared first because Zip below stops at the shorter list and would hide
        // extra or missing words.
        Assert.Equal(expected.Count(), words.Count());
        foreach (var pair in expected.Zip(words, (e, w) => new { e, w }))
        {
            Assert.Equal(pair.e.Item1, pair.w.Item1);
            // Begin and end may each be off by up to 20 ms: an expected 250 accepts 230 through
            // 270. The speaker must match exactly.
            Assert.InRange(pair.w.Item2, pair.e.Item2 - 20, pair.e.Item2 + 20);
            Assert.InRange(pair.w.Item3, pair.e.Item3 - 20, pair.e.Item3 + 20);
        }
    }

    /// <summary>Runs a recognizer as the add-in does: theme, preparation, the part, recognition.</summary>
    private static Writer Recognize(string kind, int channels, int[] chosen = null, Action<IAsrRecognizer, Writer> prepare = null)
    {
        VNWebServer.Server server = null;
        RegistryKey themes = null;
        IAsrRecognizer recognizer = null;
        try
        {
            // An unknown kind leaves recognizer null, so the first call on it below throws and the
            // finally block skips Quit.
            switch (kind)
            {
                case "voco":
                    recognizer = new VocoAsrRecognizer();
                    break;
                case "remote":
                    ASRInteraction.Properties.Settings.Default.VNWebPingInterval = 20;
                    // The server is started with 2 as its second argument; the server-error test
                    // relies on it holding two engines.
                    server = new VNWebServer.Server(ServerUrl, 2);
                    recognizer = new RemoteAsrRecognizer(ServerUrl, "");
                    break;
                case "local":
                    var themeFile = Path.Combine(Path.GetTempPath(), "asr-test.theme");
                    File.WriteAllText(themeFile, "");
                    // The theme goes into the 32-bit view of the local-machine hive, with an empty
                    // file as theme and profile and an 8000 Hz sample rate. The finally block
                    // removes the whole subkey again.
                    themes = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).CreateSubKey(ThemesKey + "Test");
                    themes.SetValue("DisplayName", "Тест");
                    themes.SetValue("ThemePath", themeFile);
                    themes.SetValue("ProfilePath", themeFile);
                    themes.SetValue("SampleRate", "8000");
                    recognizer = new LocalAsrRecognizer();
                    break;
            }
            var writer = new Writer();
            // The callback runs once the recognizer (and for remote, the server) exists but before
            // preparation, so hooks and extra sessions are in place before any word is written.
            if (prepare != null)
                prepare(recognizer, writer);
            long length = 0;
            // Theme 0 is used for every kind; the length returned through the ref argument is not
            // checked here.
            recognizer.PrepareForRecognition(ToneFile(channels), recognizer.GetTheme(0), writer, ref length);
            recognizer.PartLength = 1800; // the whole file, as the player's selection gives it
            if (chosen == null)
                recognizer.Recognize();
            else
                recognizer.Recognize(chosen);
            return writer;
        }
        finally
        {
            // Cleanup runs even when a step throws: the recognizer quits, the server stops, and
            // the theme is deleted only if it was created.
            recognizer?.Quit();
            server?.Dispose();
            if (themes != null)
                RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).DeleteSubKeyTree(ThemesKey + "Test");
        }
    }

    [Theory]
    [InlineData("voco", 0)]
    [InlineData("remote", 1)]
    [InlineData("local", 1)]
    public void EachRecognizerWritesTwoBurstsAsTwoTimedWords(string kind, int speaker)
    {
        // On mono input the voco kind numbers the speaker 0 and the other kinds 1. The 880 Hz
        // burst, cut for 60 ms, must still come out as one word from 900 to 1300 ms.
        AssertWords(new[] { Tuple.Create(speaker, 250, 550), Tuple.Create(speaker, 900, 1300) }, Recognize(kind, 1).Words);
    }

    [Fact]
    public void OnlyTheChosenChannelOfAStereoFileIsRecognized()
    {
        // Channel index 1 is the second channel, and its words carry speaker 2; the first
        // channel's bursts must not appear.
        AssertWords(new[] { Tuple.Create(2, 600, 800), Tuple.Create(2, 1400, 1600) }, Recognize("voco", 2, new[] { 1 }).Words);
    }

    [Theory]
    [InlineData("voco")]
    [InlineData("local")]
    public void TwoChannelsAreMergedByTime(string kind)
    {
        // Words of both channels come out ordered by begin time (250, 600, 900, 1400 ms), not
        // grouped channel by channel.
        AssertWords(new[] { Tuple.Create(1, 250, 550), Tuple.Create(2, 600, 800), Tuple.Create(1, 900, 1300), Tuple.Create(2, 1400, 1600) },
            Recognize(kind, 2).Words);
    }

    [Fact]
    public void AServerErrorReachesTheWriterAndRecognitionGoesOnAfterIt()
    {
        // Other clients hold both engines of the server until the first error is reported.
        var requests = new RequestManager(ServerUrl, "");
        // A null body sends a GET, anything else a POST with the XML; the response body is read
        // fully and returned.
        Func<string, string, string> send = (command, xml) =>
        {
            using (var response = requests.GetRequest(command, xml == null ? "GET" : "POST", xml).GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
                return reader.ReadToEnd();
        };
        // The server exists only inside Recognize, so the engines are taken from within the
        // prepare callback.
        var writer = Recognize("remote", 1, null, (recognizer, w) =>
        {
            // Opens two sessions and keeps their ids, one for each engine the server was started
            // with.
            var held = Enumerable.Range(0, 2).Select(i =>
            {
                StartSessionResponse session;
                StartSessionResponse.TryParse(send("session/start", XmlHandler.OpenConnection("-1", Measures.eOn, Measures.eOn,
                    AsrType.eServerSpeechRecognition, TtsType.eServerSpeechSynthesis, Modes.eModeStreaming, "key", "Общая")), out session);
                return session.SessionId;
            }).ToList();
            // Ending both held sessions once the error arrives frees the engines, so recognition
            // can go on.
            w.OnError = () => held.ForEach(id => send("session/end/" + id, null));
        });
        // Exactly one error, without the fatal suffix: the server's message that no engine of the
        // required configuration is free.
        Assert.Equal(new[] { "Нет свободных движков требуемой конфигурации." }, writer.Errors);
        Assert.Equal(2, writer.Words.Count);
    }

    [Fact]
    public void MicrophoneSoundFromAQueueIsRecognized()
    {
        // The collection is unbounded, so every Add below returns at once even though recognition
        // has not started.
        var queue = new BlockingCollection<byte[]>();
        var recognizer = new VocoAsrRecognizer();
        var writer = new Writer();
        try
        {
            recognizer.PrepareForRecognition(new QueueDataProvider(queue), recognizer.GetTheme(0), writer);
            var sound = Tones(16000, 1);
            // At 16000 Hz the sound is 28800 samples; steps of 1600 samples (100 ms) give exactly
            // 18 blocks.
            for (int i = 0; i < sound.Length; i += 1600)
            {
                var block = new byte[3200];
                // BlockCopy counts bytes: sample i starts at byte i * 2, and 3200 bytes are 1600
                // samples.
                Buffer.BlockCopy(sound, i * 2, block, 0, block.Length);
                queue.Add(block);
            }
            // Marks the end of the sound, so the queue's consumer can tell that no more blocks
            // will come.
            queue.CompleteAdding();
            recognizer.Recognize();
        }
        finally
        {
            recognizer.Quit();
        }
        AssertWords(new[] { Tuple.Create(0, 250, 550), Tuple.Create(0, 900, 1300) }, writer.Words);
    }

    [Fact]
    public void PreparationGivesTheFileLengthAndRefusesMoreThanTwoChannels()
    {
        var recognizer = new VocoAsrRecognizer();
        try
        {
            // FFmpeg reads the file through a provider that gives no size, so the length comes from
            // a fact chunk: 1 s of silence at 8000 Hz
            var path = Path.Combine(Path.GetTempPath(), "asr-fact.wav");
            using (var wav = new BinaryWriter(File.Create(path), System.Text.Encoding.ASCII))
            {
                wav.Write("RIFF".ToCharArray()); wav.Write(16048); wav.Write("WAVEfmt ".ToCharArray());
                // The fmt chunk is 16 bytes: PCM, one channel, 8000 Hz, 16000 bytes per second,
                // 2-byte blocks, 16 bits.
                wav.Write(16); wav.Write((short)1); wav.Write((short)1); wav.Write(8000); wav.Write(16000); wav.Write((short)2); wav.Write((short)16);
                // The fact chunk gives 8000 sample frames, which at 8000 Hz is the 1000 ms
                // asserted below.
                wav.Write("fact".ToCharArray()); wav.Write(4); wav.Write(8000);
                wav.Write("data".ToCharArray()); wav.Write(16000); wav.Write(new byte[16000]);
            }
            long length = 0;
            recognizer.PrepareForRecognition(path, recognizer.GetTheme(0), new Writer(), ref length);
            // The length comes back both through the ref argument and from GetFileLengthInMs.
            Assert.Equal(1000, length);
            Assert.Equal(1000, recognizer.GetFileLengthInMs());

            path = Path.Combine(Path.GetTempPath(), "asr-three-channels.wav");
            using (var file = new OutSoundFile(path, 22050, 3))
                file.Write(new short[22050 * 3]);
            // Assert.Throws demands exactly the type Exception, not a subclass, for the
            // three-channel file.
            Assert.Throws<Exception>(() => recognizer.PrepareForRecognition(path, recognizer.GetTheme(0), new Writer(), ref length));
        }
        finally
        {
            recognizer.Quit();
        }
    }

    [Fact]
    public void CancelStopsRecognitionAfterTheWordsSoFar()
    {
        // OnWord cancels while the first word is being written, so the second burst never becomes
        // a word.
        var writer = Recognize("voco", 1, null, (recognizer, w) => w.OnWord = _ => recognizer.Cancel());
        Assert.Single(writer.Words);
    }

    [Fact]
    public void TemporaryFilesLiveInTheirOwnFolderUntilCleaned()
    {
        var file = DirectoryManager.TmpDir.GetNewTmpFile("wav");
        Assert.Equal(".wav", Path.GetExtension(file));
        // The file sits in a subfolder of a fixed folder in the temp path, hence the two
        // GetDirectoryName steps.
        Assert.Equal(Path.Combine(Path.GetTempPath(), "TranscriberWord"), Path.GetDirectoryName(Path.GetDirectoryName(file)));
        File.WriteAllText(file, "");
        DirectoryManager.Clean();
        Assert.False(File.Exists(file));
    }
}
