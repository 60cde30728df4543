/*
 * Tests for the transcriber add-in, running its logic against the in-process Word host model under
 * Mono with the UI replaced. UiStandIn, a RealProxy for ITranscriberUi, records every UI call and
 * answers the few the logic depends on. Word connects the add-in and, by reflection, repeats its
 * start-up steps, so documents opened, activated, saved or closed in the host fire the add-in's
 * handlers. Commands raises the UI's command events. Lighter tests build a TranscriberLogic
 * straight from Logic(). Recognition and recording tests pump the WinForms message loop until the
 * UI hears that the work has ended.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using ASRInteraction.CustomEventArgs;
using Extensibility;
using Microsoft.Office.Interop.Word;
using PedalsProcessing;
using SoundPlayer;
using TranscrAddin;
using TranscrAddin.Forms;
using TranscrAddin.Logic;
using TranscrAddin.Ui;
using WaveFileLibWrap;
using WordHost;
using Xunit;

public class TranscrAddinTests : IDisposable
{
    /// <summary>Recognition sets FFmpeg's shared data-provider factory.</summary>
    public void Dispose()
    {
        // xUnit disposes each test instance, so the factory that recognition installs is cleared
        // before the next test runs.
        FFMpegInterop.FFMpegInteropBase.SetFactory(null);
    }

    /// <summary>
    /// The add-in's UI (TranscriberUi can't load under Mono: its key handling needs WPF): runs what
    /// the logic hands it, gives the options and the player, answers its questions with Answer,
    /// accepts the options dialog as OptionsDialog changes them, and records every call.
    /// </summary>
    class UiStandIn : RealProxy
    {
        public readonly TranscrOptions Options;
        public readonly SoundPlayerViewModel Player;
        public readonly List<string> Calls = new List<string>();
        /// <summary>
        /// The reply given to ShowMessageBox. Tests set No to decline a question.
        /// </summary>
        public DialogResult Answer = DialogResult.Yes;
        /// <summary>
        /// Must be set before ShowOptionsDialog is raised: it edits the options and returns the
        /// flags the logic then acts on.
        /// </summary>
        public Func<TranscrOptions, ModificationFlags> OptionsDialog;
        public HotKeysControl.HotKeys Unbound;

        public UiStandIn(TranscrOptions options, SoundPlayerViewModel player) : base(typeof(ITranscriberUi))
        {
            Options = options;
            Player = player;
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            lock (Calls)
                Calls.Add(call.MethodName);
            var returnType = ((MethodInfo)call.MethodBase).ReturnType;
            // The default reply: a default instance for value types, null for reference types and
            // void, so calls not handled below return quietly.
            object result = returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
            var args = call.Args;
            switch (call.MethodName)
            {
                case "PlayerBeginInvoke":
                    ((Delegate)args[0]).DynamicInvoke();
                    break;
                case "get_TranscriberOptions":
                    result = Options;
                    break;
                case "get_PlayerManager":
                    result = Player;
                    break;
                case "ShowMessageBox":
                    result = Answer;
                    break;
                case "ShowOptionsDialog":
                    // The third argument is written back through the ReturnMessage, so the logic
                    // receives the flags as the dialog's output argument. Returning true means the
                    // dialog was accepted.
                    args[2] = OptionsDialog(Options);
                    result = true;
                    break;
                case "UnbindPlayerShortCuts":
                    // Keeps the key set the logic asked to unbind, so a test can check that the
                    // old keys were the ones released.
                    Unbound = (HotKeysControl.HotKeys)args[0];
                    break;
            }
            // Passing the argument array back is what carries the written arguments, such as the
            // ShowOptionsDialog flags, out to the caller.
            return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
        }

        public bool WasCalled(string method)
        {
            // Calls come in from worker threads too, so reads take the same lock as the writes.
            lock (Calls)
                return Calls.Contains(method);
        }
    }

    /// <summary>The UI's commands, raised as TranscriberUi raises them for its ribbon buttons and keys.</summary>
    class Commands : AbstractTranscriberUserActions
    {
        /// <summary>
        /// Invokes the non-public raise_On&lt;command&gt; method, which fires the matching event
        /// with the given arguments.
        /// </summary>
        public void Press(string command, params object[] args)
            => typeof(AbstractTranscriberUserActions).GetMethod("raise_On" + command, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, args);
    }

    /// <summary>
    /// The host with the add-in connected as the host connects it. Start-up
    /// (OnApplicationStartupComplete) can't be compiled under Mono, as it creates TranscriberUi; its
    /// steps run here with the UI stood in: Word's events connected, the UI's commands subscribed.
    /// The options, the user profile and the settings go to a folder of the test's own.
    /// </summary>
    sealed class Word : IDisposable
    {
        /// <summary>
        /// Options, profile and settings are written under this temp folder. Dispose deletes it.
        /// </summary>
        private static readonly string Config = Path.Combine(Path.GetTempPath(), "transcraddin-host-tests");
        /// <summary>
        /// The XDG variables in force before the test, put back in Dispose.
        /// </summary>
        private readonly string _config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        private readonly string _data = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        public readonly WordApplication App = new WordApplication();
        public readonly Connect AddIn;
        public readonly UiStandIn Ui = new UiStandIn(new TranscrOptions(), new SoundPlayerViewModel(PlayerType.Transcriber));
        public readonly Commands Commands = new Commands();

        /// <param name="open">Documents open in the host before it starts the add-in.</param>
        public Word(params WordDocument[] open)
        {
            // ConfigLib fixes the user's folder at its first use, for every part: taken before
            _ = ConfigLib.Config.Instance;
            // Under Mono the application-data folders follow the XDG variables, so from here on
            // the add-in writes into the test's folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Config);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Config);
            foreach (var document in open)
                App.Open(document);
            AddIn = new Connect();
            Array custom = new object[0];
            // Connects as if at host start-up. Documents already open are not taken over here;
            // ATranscriberDocumentOpenBeforeStartUpIsTakenOnTheFirstDocumentChange shows that.
            AddIn.OnConnection(App, ext_ConnectMode.ext_cm_Startup, null, ref custom);
            typeof(AppEvents).GetMethod("InitMainAppEvents", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Logic.AppEvents, null);
            // The proxy and the command source must be in place before
            // SubscribeTranscriberUiEvents, which attaches to the commands.
            Set(Logic, "_transcriberUi", Ui.GetTransparentProxy());
            Set(Logic, "_transcriberUiUserActions", Commands);
            typeof(TranscriberLogic).GetMethod("SubscribeTranscriberUiEvents", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Logic, null);
        }

        public TranscriberLogic Logic => AddIn.TranscriberLogic;

        /// <summary>A document of the transcriber template, opened in the host.</summary>
        public WordDocument OpenTranscriberDocument(string text = "")
            => App.Open(new WordDocument("interview.doc", text) { AttachedTemplate = "TRANSCRIBER_TEMPLATE_2016.DOTM" });

        public void Dispose()
        {
            // Exits the host before shutting the add-in down, so the add-in sees its documents
            // closed first.
            App.Exit();
            Array custom = new object[0];
            AddIn.OnBeginShutdown(ref custom);
            Ui.Player.Dispose();
            if (Directory.Exists(Config))
                Directory.Delete(Config, true);
            // Drops settings held in memory from this test, so the next one starts from defaults.
            TranscrAddin.Properties.Settings.Default.Reload();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _config);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _data);
        }
    }

    /// <summary>Mono 440 Hz at 250-550 ms and 880 Hz at 900-1300 ms, 1.8 s.</summary>
    static string ToneFile()
    {
        var path = Path.Combine(Path.GetTempPath(), "transcraddin-tones.wav");
        // 22050 × 18 / 10 = 39690 mono samples. The 440 Hz burst fills samples 5512 to 12127 and
        // the 880 Hz burst 19845 to 28665, at amplitude 8000.
        var samples = new short[22050 * 18 / 10];
        foreach (var burst in new[] { new[] { 440, 250, 550 }, new[] { 880, 900, 1300 } })
            for (int i = 22050 * burst[1] / 1000; i < 22050 * burst[2] / 1000; i++)
                samples[i] = (short)(8000 * Math.Sin(2 * Math.PI * burst[0] * i / 22050));
        using (var file = new OutSoundFile(path, 22050, 1))
            file.Write(samples);
        return path;
    }

    static WordDocument TranscriberDocument(string text)
    {
        var doc = new WordDocument("interview.doc", text) { AttachedTemplate = @"C:\Templates\TRANSCRIBER_TEMPLATE_2016.DOTM" };
        // Sorting by location makes the bookmark order follow text positions, which the bookmark
        // lookups rely on.
        doc.Bookmarks.DefaultSorting = WdBookmarkSortBy.wdSortByLocation;
        return doc;
    }

    static TranscriberLogic Logic(WordDocument doc, TranscrOptions options, SoundPlayerViewModel soundPlayer = null)
    {
        // A logic with no add-in behind it, given the UI proxy, the player wrapper and the
        // bookmark logic through its private fields.
        var logic = new TranscriberLogic(null);
        Set(logic, "_transcriberUi", new UiStandIn(options, soundPlayer).GetTransparentProxy());
        var player = new TranscriberPlayerWrapper(logic);
        Set(logic, "_playerWrapper", player);
        Set(logic, "_bookmarksUiLogic", new BookmarksUiLogic(player, doc));
        logic.ThisDocument = doc;
        return logic;
    }

    static void Set(object target, string field, object value)
        => target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);

    static void AddBookmark(Document doc, string name, int position)
    {
        // A collapsed range, so the bookmark sits at a single text position.
        object range = doc.Range(position, position);
        doc.Bookmarks.Add(name, ref range);
    }

    /// <summary>
    /// Searches child controls at every depth. Single throws unless exactly one control has the
    /// name.
    /// </summary>
    static T Find<T>(Control form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

    [Fact]
    public void RecognitionReplacesProvisionalTextAndHeadsEachSpeaker()
    {
        var options = new TranscrOptions();
        options.SpeakerNames.Add("Анна");
        var doc = TranscriberDocument("");
        var writer = new WordTextWriter(Logic(doc, options));
        writer.PrepareForNewSession();

        // A provisional "Result" opens the first speaker's paragraph with that speaker's name.
        // Speaker 1 maps to the first configured name.
        writer.WriteOutput(new ITranscriberResult[] { TranscrResult.Parse("Result<1000<500<добрый<0.9") }, 1);
        Assert.Equal("\rАнна: добрый ", doc.Text);

        // The "Final" words replace the provisional text in place, rather than being added after
        // it.
        writer.WriteOutput(new ITranscriberResult[] { TranscrResult.Parse("Final<1000<500<добрый<0.9"), TranscrResult.Parse("Final<1600<400<день<0.9") }, 1);
        Assert.Equal("\rАнна: добрый день ", doc.Text);
        // the phrase's first final word ties its text to its audio position
        Assert.True(doc.Bookmarks.Exists("player_bm_00001000"));
        Assert.False(doc.Bookmarks.Exists("player_bm_00001600"));

        // final text stays; the next speaker, without a name, is numbered
        writer.WriteOutput(new ITranscriberResult[] { TranscrResult.Parse("Result<3000<500<здравствуйте<0.9") }, 2);
        Assert.Equal("\rАнна: добрый день \rДиктор 2: здравствуйте ", doc.Text);
    }

    [Fact]
    public void BookmarksTieTextPositionsToAudioPositions()
    {
        var doc = TranscriberDocument("раз два три четыре");
        // Text positions 0, 4 and 8 are tied to 1000, 5000 and 9000 ms. FINAL_BM has a different
        // prefix and is not a player bookmark.
        AddBookmark(doc, "player_bm_00001000", 0);
        AddBookmark(doc, "player_bm_00005000", 4);
        AddBookmark(doc, "player_bm_00009000", 8);
        AddBookmark(doc, "FINAL_BM", 6);
        var bookmarks = new BookmarksUiLogic(new TranscriberPlayerWrapper(null), doc);

        // From position 6, the left lookup takes the bookmark at 4 (5000 ms) and the right lookup
        // the one at 8 (9000 ms).
        Assert.Equal(5000, bookmarks.GetLeftPlayerPosForText(6));
        Assert.Equal(9000, bookmarks.GetRightPlayerPosForText(6));
        // The left lookup includes a bookmark exactly at the position. The right lookup does not,
        // so from 8 there is nothing to the right and the result is −1.
        Assert.Equal(5000, bookmarks.GetLeftPlayerPosForText(4));
        Assert.Equal(-1, bookmarks.GetRightPlayerPosForText(8));

        // go to text: the bookmark at or before the audio position less the latency
        bookmarks.CreateTempBookmarkCollection(true);
        // 7000 ms lands on the 5000 ms bookmark at text position 4, and the selection collapses
        // there.
        bookmarks.GotoText(1, 7000);
        Assert.Equal(4, doc.ActiveWindow.Selection.Start);
        Assert.Equal(4, doc.ActiveWindow.Selection.End);
        // 1500 ms puts the cursor at the start of the document.
        bookmarks.GotoText(1, 1500);
        Assert.Equal(0, doc.ActiveWindow.Selection.Start);

        // Only player bookmarks are deleted; FINAL_BM stays.
        bookmarks.DeleteAllPlayerBookmarks();
        Assert.False(bookmarks.ThereArePlayerBookmarks());
        Assert.True(doc.Bookmarks.Exists("FINAL_BM"));
    }

    [Fact]
    public void DocumentPropertiesKeepTheSoundFileLatencyAndSpeakers()
    {
        var doc = TranscriberDocument("");
        DocPropMethods.SetCustomProperty(doc, "Sound File Name", "/tmp/a.wav");
        // Setting a property that already exists replaces its value.
        DocPropMethods.SetCustomProperty(doc, "Sound File Name", "/tmp/b.wav");
        Assert.Equal("/tmp/b.wav", DocPropMethods.GetCustomProperty(doc, "Sound File Name"));
        // A value that is not a number reads as −1 through the integer getter.
        Assert.Equal(-1, DocPropMethods.GetCustomIntProperty(doc, "Sound File Name"));
        DocPropMethods.RemoveCustomProperty(doc, "Sound File Name");
        // A removed property reads as the empty string.
        Assert.Equal("", DocPropMethods.GetCustomProperty(doc, "Sound File Name"));

        var options = new TranscrOptions { BookmarksAverageLatency = 3 };
        options.SpeakerNames.Add("Анна");
        options.SpeakerNames.Add("Борис");
        var logic = Logic(doc, options);
        logic.WriteDocCustProps();
        options.SpeakerNames.RemoveAt(1);
        // Rewriting after a speaker is removed clears the stale SpeakerName2, not just the names
        // still present.
        logic.WriteDocCustProps();
        Assert.Equal(3, DocPropMethods.GetCustomIntProperty(doc, "BookmarksAverageLatency"));
        Assert.Equal("Анна", DocPropMethods.GetCustomProperty(doc, "SpeakerName1"));
        Assert.Equal("", DocPropMethods.GetCustomProperty(doc, "SpeakerName2"));
    }

    [Fact]
    public void EachPedalDoesItsOperation()
    {
        var options = new TranscrOptions();
        options.PedalOptions.LeftOperation = PedalSettings.Operations.ToggleRing;
        options.PedalOptions.MiddleOperation = PedalSettings.Operations.GoBack;
        options.PedalOptions.RightOperation = PedalSettings.Operations.ToggleRing;
        var player = new SoundPlayerViewModel(PlayerType.Transcriber);
        player.Player.Position = 10;
        var logic = Logic(TranscriberDocument(""), options, player);
        // what the pedal service calls with the pedal's id (0 left, 1 middle, 2 right) and state
        var pedal = typeof(TranscriberLogic).GetMethod("PedalStateChanged", BindingFlags.NonPublic | BindingFlags.Instance);
        // Invokes the private pedal handler and returns ring mode after the press, so each step
        // can be checked.
        Func<int, bool, bool> press = (id, down) => { pedal.Invoke(logic, new object[] { id, down }); return player.IsRingMode; };

        // The left pedal toggles ring mode on when pressed.
        Assert.True(press(0, true));
        Assert.True(press(0, false));   // a toggle acts on the press only
        Assert.True(press(1, true));    // rewinding back needs an open file
        // The right pedal is also set to ToggleRing, so it turns ring mode off.
        Assert.False(press(2, true));
        Assert.False(press(3, true));   // no such pedal
        player.Dispose();
    }

    [Fact]
    public void OptionsAreSavedAndReadBack()
    {
        // the user's application data folder, here a folder of the test's own
        var home = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        // Under Mono, ApplicationData follows XDG_CONFIG_HOME, so the options file is written
        // inside this temp folder.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "transcraddin-tests"));
        try
        {
            var options = new TranscrOptions { RewindOnPause = 1.5, PlayerWindowInside = false, RingLength = 7 };
            options.PedalOptions.LeftOperation = PedalSettings.Operations.Rollback;
            options.MicRecOptions.SampleRate = 16000;
            options.HotKeys.PlayPause = Keys.F9;
            options.SpeakerNames.Add("Анна");
            options.SaveOptions();

            TranscrOptions.ReadOptions(out var read);
            Assert.Equal(1.5, read.RewindOnPause);
            Assert.False(read.PlayerWindowInside);
            Assert.Equal(7, read.RingLength);
            Assert.Equal(PedalSettings.Operations.Rollback, read.PedalOptions.LeftOperation);
            Assert.Equal(16000, read.MicRecOptions.SampleRate);
            Assert.Equal(Keys.F9, read.HotKeys.PlayPause);
            // the speakers are the document's, not the options'
            Assert.Empty(read.SpeakerNames);
            // The server address was not set, so it reads back as the built-in default.
            Assert.Equal("http://localhost:8080/WSServer/", read.RecognitionConnectionSettings.ServerUrl);

            var config = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Northwind Audio", "TranscriberVoice", "Config", "TranscriberOptions.config");
            // A corrupt options file reads as defaults: RewindOnPause falls back to 0.5, not the
            // saved 1.5.
            File.WriteAllText(config, "not xml");
            TranscrOptions.ReadOptions(out read);
            Assert.Equal(0.5, read.RewindOnPause);
        }
        finally
        {
            // Deletes the folder and restores the variable even when an assertion fails.
            Directory.Delete(Path.Combine(Path.GetTempPath(), "transcraddin-tests"), true);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
        }
    }

    [Fact]
    public void DialogsAreBuiltFromTheirResources()
    {
        var options = new TranscrOptions();
        options.SpeakerNames.Add("Анна");
        // The delegate supplies the pedal devices the dialog lists; here there are none.
        using (var form = new OptionsForm(options, () => new PedalsProcessing.PedalInformation[0]))
        {
            form.Show();
            Assert.Equal("Настройки Транскрайбера", form.Text);
            Assert.Equal("Клавиши...", Find<Control>(form, "ultraButtonHotkeysSettings").Text);
            // The speakers list is filled from the options passed in.
            Assert.Equal(new object[] { "Анна" }, Find<ListBox>(form, "listBoxSpeakers").Items.Cast<object>());
        }

        using (var form = new PedalSettingsForm(new PedalSettings(), new PedalsProcessing.PedalInformation[0]))
        {
            form.Show();
            Assert.Equal("Настройки педалей", form.Text);
        }

        // COM ports as the pedal service lists them, and a USB pedal: the saved port is shown and kept
        var devices = new[] { "/dev/ttyS0", "/dev/ttyS1" }.Select(port => new PedalInformation { PortName = port, DevicePath = port })
            .Concat(new[] { new PedalInformation { Type = PedalType.USBPedal, DevicePath = "/dev/hidraw0" } }).ToArray();
        var pedal = new PedalSettings { PedalInfo = new PedalInformation { PortName = "/dev/ttyS1", DevicePath = "/dev/ttyS1" } };
        using (var form = new PedalSettingsForm(pedal, devices))
        {
            form.Show();
            Find<Button>(form, "buttonOK").PerformClick();
            // The saved port is found among the devices and kept when OK is pressed.
            Assert.Equal("/dev/ttyS1", pedal.PedalInfo.PortName);
        }
        pedal = new PedalSettings();
        using (var form = new PedalSettingsForm(pedal, devices))
        {
            form.Show();
            Find<Button>(form, "buttonOK").PerformClick();
            // With no saved pedal, pressing OK stores the USB pedal.
            Assert.Equal(PedalType.USBPedal, pedal.PedalInfo.Type);
        }

        using (var form = new ProgressBarForm())
        {
            // An empty state shows the form's default status text.
            form.SetState("");
            Assert.Equal("Идёт распознавание...", Find<Control>(form, "statusLabel").Text);
        }

        using (var form = new VNWebSettingsForm(new VNWebConnectionSettings { ServerUrl = "http://localhost:8080/WSServer/", ProxyUrl = "proxy:3128" }))
        {
            // The server URL is split into host, port and path name, and the proxy's port is taken
            // from "proxy:3128".
            Assert.Equal("localhost", Find<TextBox>(form, "textBoxServer").Text);
            Assert.Equal("8080", Find<MaskedTextBox>(form, "textBoxServerPort").Text);
            Assert.Equal("WSServer", Find<TextBox>(form, "textBoxServerName").Text);
            Assert.Equal("3128", Find<MaskedTextBox>(form, "textBoxProxyPort").Text);
        }

        using (var form = new RecorderForm(new MicRecSettings()))
            Assert.Equal("Запись с микрофона", form.Text);

        using (var form = new AboutForm())
            Assert.NotNull(form.BackgroundImage);
    }
    [Fact]
    public void OpeningATranscriberDocumentStartsTheTranscriberAndQuittingEndsIt()
    {
        using (var word = new Word())
        {
            var letter = word.App.Open(new WordDocument("letter.doc", "письмо"));
            // A document with another template does not start the transcriber.
            Assert.False(word.Logic.IsInited());

            // Lower-case template path: the template name still matches the one that starts the
            // transcriber.
            var doc = new WordDocument("interview.doc", "текст") { AttachedTemplate = @"C:\Templates\transcriber_template_2016.dotm" };
            DocPropMethods.SetCustomProperty(doc, "SpeakerName1", "Анна");
            DocPropMethods.SetCustomIntProperty(doc, "BookmarksAverageLatency", 3);
            object none = Type.Missing;
            // Opened read-only, so the test can check that taking the document over lifts the
            // protection.
            doc.Protect(WdProtectionType.wdAllowOnlyReading, ref none, ref none, ref none, ref none);
            word.App.Open(doc);

            Assert.True(word.Logic.IsInited());
            Assert.Same(doc, word.Logic.ThisDocument);
            Assert.Equal(WdProtectionType.wdNoProtection, doc.ProtectionType);
            Assert.True(doc.ActiveWindow.View.ShowBookmarks);
            // key bindings go to the document's template
            Assert.Same(doc.AttachedTemplate, word.App.CustomizationContext);
            // The speaker names and latency stored in the document's properties are loaded into
            // the options.
            Assert.Equal(new[] { "Анна" }, word.Ui.Options.SpeakerNames.Cast<string>());
            Assert.Equal(3, word.Ui.Options.BookmarksAverageLatency);
            // Taking the document over builds the UI, its shortcuts and the speaker items.
            Assert.True(word.Ui.WasCalled("CreateUi") && word.Ui.WasCalled("CreateShortCuts") && word.Ui.WasCalled("CreateSpeakersItems"));

            // another active document leaves the transcriber on its own
            word.App.Activate(letter);
            Assert.Same(doc, word.Logic.ThisDocument);

            doc.Saved = false;
            word.App.Exit();
            Assert.False(word.Logic.IsInited());
            Assert.Null(word.Logic.ThisDocument);
            // On exit the add-in releases the document and marks it saved, after the test marked
            // it unsaved.
            Assert.True(doc.Saved);
        }
    }

    [Fact]
    public void TheTemplateIsAttachedAndDetachedOnRequest()
    {
        using (var word = new Word())
        {
            var doc = word.App.Open(new WordDocument("letter.doc", "текст"));
            // Declining the question leaves Normal.dotm attached and the transcriber off.
            word.Ui.Answer = DialogResult.No;
            word.Commands.Press("AttachTemplate");
            Assert.Equal("Normal.dotm", ((Template)doc.AttachedTemplate).Name);
            Assert.False(word.Logic.IsInited());

            word.Ui.Answer = DialogResult.Yes;
            word.Commands.Press("AttachTemplate");
            // the template of this host version, from the add-in's folder
            Assert.Equal("TRANSCRIBER_TEMPLATE_2016.DOTM", ((Template)doc.AttachedTemplate).Name);
            Assert.True(word.Logic.IsInited());

            word.Commands.Press("DetachTemplate");
            Assert.False(word.Logic.IsInited());
            Assert.Null(word.Logic.ThisDocument);

            // switching to another document and back leaves it detached
            word.App.Open(new WordDocument("other.doc", ""));
            // After a detach, coming back to the document does not start the transcriber again.
            word.App.Activate(doc);
            Assert.False(word.Logic.IsInited());
            Assert.Null(word.Logic.ThisDocument);
        }
    }

    [Fact]
    public void ATranscriberDocumentOpenBeforeStartUpIsTakenOnTheFirstDocumentChange()
    {
        var doc = new WordDocument("interview.doc", "текст") { AttachedTemplate = "TRANSCRIBER_TEMPLATE_2016.DOTM" };
        using (var word = new Word(doc))
        {
            Assert.False(word.Logic.IsInited());
            // A document open before start-up is taken over only once the active document changes.
            word.App.Activate(doc);
            Assert.True(word.Logic.IsInited());
            Assert.Same(doc, word.Logic.ThisDocument);
        }
    }

    [Fact]
    public void ReadOnlyModeProtectsTheDocumentAndMarksAreShownOrHidden()
    {
        using (var word = new Word())
        {
            var doc = word.OpenTranscriberDocument("текст");
            word.Commands.Press("ReadonlyMode", true);
            Assert.Equal(WdProtectionType.wdAllowOnlyReading, doc.ProtectionType);
            word.Commands.Press("ReadonlyMode", false);
            Assert.Equal(WdProtectionType.wdNoProtection, doc.ProtectionType);

            // ShowMarks toggles bookmark display, which the takeover had switched on, so one press
            // hides the marks.
            word.Commands.Press("ShowMarks");
            Assert.False(doc.ActiveWindow.View.ShowBookmarks);
        }
    }

    [Fact]
    public void AcceptedOptionsGoToTheDocumentAndBindTheNewHotKeys()
    {
        using (var word = new Word())
        {
            var doc = word.OpenTranscriberDocument();
            var oldPlayPause = word.Ui.Options.HotKeys.PlayPause;
            word.Ui.OptionsDialog = options =>
            {
                options.SpeakerNames.Add("Анна");
                options.SpeakerNames.Add("Борис");
                // the hot-keys dialog hands back a copy, as HotKeysForm does
                options.HotKeys = new HotKeysControl.HotKeys(options.HotKeys) { PlayPause = Keys.F9 };
                return ModificationFlags.SpeakersModified | ModificationFlags.HotKeysModified;
            };
            // Marked saved first, so the check below shows that the new speakers changed the
            // document.
            doc.Saved = true;
            word.Commands.Press("ShowTranscriberOptions");

            Assert.Equal("Борис", DocPropMethods.GetCustomProperty(doc, "SpeakerName2"));
            Assert.False(doc.Saved);
            Assert.True(word.Ui.WasCalled("CreateSpeakersItems"));
            // the old keys are unbound, then the new ones bound
            var calls = word.Ui.Calls;
            // The last unbind must come before the last CreateShortCuts, so the old keys are
            // released before the new ones are bound.
            Assert.InRange(calls.LastIndexOf("UnbindPlayerShortCuts"), 0, calls.LastIndexOf("CreateShortCuts") - 1);
            Assert.Equal(oldPlayPause, word.Ui.Unbound.PlayPause);
            TranscrOptions.ReadOptions(out var saved);
            Assert.Equal(Keys.F9, saved.HotKeys.PlayPause);
        }
    }

    [Fact]
    public void BookmarksAreDroppedWhilePlaying()
    {
        using (var word = new Word())
        {
            var doc = word.OpenTranscriberDocument();
            var player = word.Ui.Player.Player;
            // the player starts and moves on as playback moves it
            typeof(PlayerViewModel.BasePlayerViewModel).GetProperty("PlayerState").SetValue(player, PlayerViewModel.PlayerState.Playing);
            // 27 characters are typed, ending with the space.
            doc.ActiveWindow.Selection.TypeText("добрый день, как ваши дела ");
            player.Position = 1;
            player.Position = 3;

            // none closer than 2 s of audio, at the cursor
            Assert.Equal(new[] { "player_bm_00000000", "player_bm_00003000" }, doc.Bookmarks.Cast<Bookmark>().Select(b => b.Name));
            Assert.Equal(27, doc.Bookmarks.Cast<Bookmark>().Last().Start);
        }
    }

    [Fact]
    public void GoToTextAndPlayFromABookmarkJoinTextAndAudio()
    {
        using (var word = new Word())
        {
            var doc = word.OpenTranscriberDocument("раз два три четыре");
            AddBookmark(doc, "player_bm_00001000", 0);
            AddBookmark(doc, "player_bm_00005000", 8);
            word.Ui.Player.Player.Position = 6;
            // At 6 s the cursor goes to the 5000 ms bookmark at position 8.
            word.Commands.Press("GotoText", 0);
            Assert.Equal(8, doc.ActiveWindow.Selection.Start);

            // the player is sent to the bookmark left of the cursor (it can't seek with no file open)
            doc.ActiveWindow.Selection.Start = 4;
            word.Commands.Press("PlayFromLeftBookmark");
            // The left bookmark of position 4 is the one at 0 (1000 ms). The recorded time adds
            // the average latency in seconds, times 1000.
            Assert.Equal(1000 + 1000 * word.Ui.Options.BookmarksAverageLatency, word.Logic.BookmarksUiLogic.m_nLastBmAdditionTime);
        }
    }

    [Fact]
    public void RecognitionWritesTheSoundFileIntoTheDocument()
    {
        using (var word = new Word())
        {
            var doc = word.OpenTranscriberDocument();
            // as opening the file in the player binds it and selects the whole of it
            word.Logic.SetSndFileBoundToDocument(ToneFile());
            word.Ui.Player.Player.SelectLength = 1.8;
            // Recognition runs on a worker. The loop below allows up to 300 × 100 ms = 30 s.
            word.Commands.Press("Recognize");
            // the host's message loop, where the recognition worker reports its end
            for (int i = 0; i < 300 && !word.Ui.WasCalled("OnRecognitionFinished"); i++)
            {
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(100);
            }
            Assert.True(word.Ui.WasCalled("OnRecognitionFinished"));

            // One word for each tone burst, with the pitch in the word, and separated by a space.
            Assert.Matches(@"^Тон4\d\d тон8\d\d $", doc.Text);
            // Comparing the first 17 characters checks the positions to 10 ms: "0000025" covers
            // 250–259 ms, the first burst, and "0000090" covers 900–909 ms, the second.
            Assert.Equal(new[] { "player_bm_0000025", "player_bm_0000090" }, doc.Bookmarks.Cast<Bookmark>().Where(BookmarksUiLogic.IsPlayerBookmark).Select(b => b.Name.Substring(0, 17)));
        }
    }

    [Fact]
    public void TheMicrophoneIsRecordedIntoTheNewFileAndRecognizedIntoTheDocument()
    {
        // the microphone (winmm's stand-in) hears 440 Hz at 250-550 ms and 880 Hz at 900-1300 ms, at the theme's 16 kHz
        var sound = new byte[2 * 16000 * 14 / 10];
        foreach (var burst in new[] { new[] { 440, 250, 550 }, new[] { 880, 900, 1300 } })
            for (int i = 16 * burst[1]; i < 16 * burst[2]; i++)
                BitConverter.GetBytes((short)(8000 * Math.Sin(2 * Math.PI * burst[0] * i / 16000))).CopyTo(sound, 2 * i);
        string microphone = Path.Combine(Path.GetTempPath(), "transcraddin-microphone.raw");
        string recording = Path.Combine(Path.GetTempPath(), "transcraddin-recording.wav");
        File.WriteAllBytes(microphone, sound);
        File.Delete(recording);
        // WINMM_WAVEIN names the raw file the microphone input is read from.
        Environment.SetEnvironmentVariable("WINMM_WAVEIN", microphone);
        try
        {
            using (var word = new Word())
            {
                var doc = word.OpenTranscriberDocument();
                Assert.True(word.Logic.RecordRecognize(recording));
                // the host's message loop; the UI's stop comes after the bursts; the player can't
                // open the recording under Mono (WPF) and says so in a message box, closed here
                for (int i = 0; i < 300 && !(word.Ui.WasCalled("OnRecognitionFinished") && word.Ui.WasCalled("SetRecordingStopped")); i++)
                {
                    // Round 18 is about 1.8 s in, after the 1.4 s of sound has been captured.
                    if (i == 18)
                        word.Commands.Press("StopRecording");
                    foreach (var box in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                        box.BeginInvoke(new Action(box.Close));
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(100);
                }

                Assert.True(word.Ui.WasCalled("SetRecordingStopped"));
                Assert.Matches(@"^Тон4\d\d тон8\d\d $", doc.Text);
                using (var reader = new NAudio.Wave.WaveFileReader(recording))
                {
                    Assert.Equal(new NAudio.Wave.WaveFormat(16000, 16, 1), reader.WaveFormat);
                    var recorded = new byte[reader.Length];
                    reader.Read(recorded, 0, recorded.Length);
                    // The recording starts with exactly the microphone bytes. Everything captured
                    // after them is silence.
                    Assert.Equal(sound, recorded.Take(sound.Length));
                    Assert.All(recorded.Skip(sound.Length), b => Assert.Equal(0, b));
                }
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("WINMM_WAVEIN", null);
        }
    }

    [Fact]
    public void SavingAsTakesTheSoundFileNameAndClosingReleasesTheDocument()
    {
        using (var word = new Word())
        {
            var doc = word.OpenTranscriberDocument("текст");
            word.Logic.PlayerWrapper.FileName = "/records/beseda.wav";
            // the add-in saves through the Save As dialog and cancels the host's own saving
            Assert.False(word.App.Save(doc, true));
            Assert.Equal("beseda.doc", doc.Name);
            Assert.True(doc.Saved);

            // Closing the document releases it, and the transcriber turns off.
            Assert.True(word.App.Close(doc));
            Assert.False(word.Logic.IsInited());
        }
    }
}
