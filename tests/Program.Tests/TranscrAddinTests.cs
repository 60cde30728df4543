using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using ASRInteraction.CustomEventArgs;
using Microsoft.Office.Interop.Word;
using PedalsProcessing;
using SoundPlayer;
using TranscrAddin;
using TranscrAddin.Forms;
using TranscrAddin.Logic;
using TranscrAddin.Ui;
using WordHost;
using Xunit;

public class TranscrAddinTests
{
    /// <summary>
    /// The add-in's UI (TranscriberUi needs WPF): runs what the logic hands it and gives the
    /// options and the player; every other call does nothing.
    /// </summary>
    class UiStandIn : RealProxy
    {
        private readonly TranscrOptions _options;
        private readonly SoundPlayerViewModel _player;

        public UiStandIn(TranscrOptions options, SoundPlayerViewModel player) : base(typeof(ITranscriberUi))
        {
            _options = options;
            _player = player;
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var returnType = ((MethodInfo)call.MethodBase).ReturnType;
            object result = returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
            if (call.MethodName == "PlayerBeginInvoke")
                ((Delegate)call.Args[0]).DynamicInvoke();
            else if (call.MethodName == "get_TranscriberOptions")
                result = _options;
            else if (call.MethodName == "get_PlayerManager")
                result = _player;
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }

    static WordDocument TranscriberDocument(string text)
    {
        var doc = new WordDocument("interview.doc", text) { AttachedTemplate = @"C:\Templates\TRANSCRIBER_TEMPLATE_2016.DOTM" };
        doc.Bookmarks.DefaultSorting = WdBookmarkSortBy.wdSortByLocation;
        return doc;
    }

    static TranscriberLogic Logic(WordDocument doc, TranscrOptions options, SoundPlayerViewModel soundPlayer = null)
    {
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
        object range = doc.Range(position, position);
        doc.Bookmarks.Add(name, ref range);
    }

    static T Find<T>(Control form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

    [Fact]
    public void RecognitionReplacesProvisionalTextAndHeadsEachSpeaker()
    {
        var options = new TranscrOptions();
        options.SpeakerNames.Add("Анна");
        var doc = TranscriberDocument("");
        var writer = new WordTextWriter(Logic(doc, options));
        writer.PrepareForNewSession();

        writer.WriteOutput(new ITranscriberResult[] { TranscrResult.Parse("Result<1000<500<добрый<0.9") }, 1);
        Assert.Equal("\rАнна: добрый ", doc.Text);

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
        AddBookmark(doc, "player_bm_00001000", 0);
        AddBookmark(doc, "player_bm_00005000", 4);
        AddBookmark(doc, "player_bm_00009000", 8);
        AddBookmark(doc, "FINAL_BM", 6);
        var bookmarks = new BookmarksUiLogic(new TranscriberPlayerWrapper(null), doc);

        Assert.Equal(5000, bookmarks.GetLeftPlayerPosForText(6));
        Assert.Equal(9000, bookmarks.GetRightPlayerPosForText(6));
        Assert.Equal(5000, bookmarks.GetLeftPlayerPosForText(4));
        Assert.Equal(-1, bookmarks.GetRightPlayerPosForText(8));

        // go to text: the bookmark at or before the audio position less the latency
        bookmarks.CreateTempBookmarkCollection(true);
        bookmarks.GotoText(1, 7000);
        Assert.Equal(4, doc.ActiveWindow.Selection.Start);
        Assert.Equal(4, doc.ActiveWindow.Selection.End);
        bookmarks.GotoText(1, 1500);
        Assert.Equal(0, doc.ActiveWindow.Selection.Start);

        bookmarks.DeleteAllPlayerBookmarks();
        Assert.False(bookmarks.ThereArePlayerBookmarks());
        Assert.True(doc.Bookmarks.Exists("FINAL_BM"));
    }

    [Fact]
    public void DocumentPropertiesKeepTheSoundFileLatencyAndSpeakers()
    {
        var doc = TranscriberDocument("");
        DocPropMethods.SetCustomProperty(doc, "Sound File Name", "/tmp/a.wav");
        DocPropMethods.SetCustomProperty(doc, "Sound File Name", "/tmp/b.wav");
        Assert.Equal("/tmp/b.wav", DocPropMethods.GetCustomProperty(doc, "Sound File Name"));
        Assert.Equal(-1, DocPropMethods.GetCustomIntProperty(doc, "Sound File Name"));
        DocPropMethods.RemoveCustomProperty(doc, "Sound File Name");
        Assert.Equal("", DocPropMethods.GetCustomProperty(doc, "Sound File Name"));

        var options = new TranscrOptions { BookmarksAverageLatency = 3 };
        options.SpeakerNames.Add("Анна");
        options.SpeakerNames.Add("Борис");
        var logic = Logic(doc, options);
        logic.WriteDocCustProps();
        options.SpeakerNames.RemoveAt(1);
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
        Func<int, bool, bool> press = (id, down) => { pedal.Invoke(logic, new object[] { id, down }); return player.IsRingMode; };

        Assert.True(press(0, true));
        Assert.True(press(0, false));   // a toggle acts on the press only
        Assert.True(press(1, true));    // rewinding back needs an open file
        Assert.False(press(2, true));
        Assert.False(press(3, true));   // no such pedal
        player.Dispose();
    }

    [Fact]
    public void OptionsAreSavedAndReadBack()
    {
        // the user's application data folder, here a folder of the test's own
        var home = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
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
            Assert.Equal("http://localhost:8080/WSServer/", read.RecognitionConnectionSettings.ServerUrl);

            var config = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Northwind Audio", "TranscriberVoice", "Config", "TranscriberOptions.config");
            File.WriteAllText(config, "not xml");
            TranscrOptions.ReadOptions(out read);
            Assert.Equal(0.5, read.RewindOnPause);
        }
        finally
        {
            Directory.Delete(Path.Combine(Path.GetTempPath(), "transcraddin-tests"), true);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
        }
    }

    [Fact]
    public void DialogsAreBuiltFromTheirResources()
    {
        var options = new TranscrOptions();
        options.SpeakerNames.Add("Анна");
        using (var form = new OptionsForm(options, () => new PedalsProcessing.PedalInformation[0]))
        {
            form.Show();
            Assert.Equal("Настройки Транскрайбера", form.Text);
            Assert.Equal(new object[] { "Анна" }, Find<ListBox>(form, "listBoxSpeakers").Items.Cast<object>());
        }

        using (var form = new PedalSettingsForm(new PedalSettings(), new PedalsProcessing.PedalInformation[0]))
        {
            form.Show();
            Assert.Equal("Настройки педалей", form.Text);
        }

        using (var form = new ProgressBarForm())
        {
            form.SetState("");
            Assert.Equal("Идёт распознавание...", Find<Control>(form, "statusLabel").Text);
        }

        using (var form = new VNWebSettingsForm(new VNWebConnectionSettings { ServerUrl = "http://localhost:8080/WSServer/", ProxyUrl = "proxy:3128" }))
        {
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
}
