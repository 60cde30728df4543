/*
 * Turns one Word document, recognised by its attached template, into a transcription workspace
 * with an audio player, bookmarks, microphone recording, speech recognition and foot-pedal
 * control. The ThisDocument setter and InitTranscriber pick and activate that document, claim a
 * named mutex shared across processes, build the UI and player wrapper, and read per-document
 * custom properties; UnInitTranscriber tears these down again. UI actions arrive as events wired
 * in SubscribeTranscriberUiEvents and go to the player wrapper, the bookmark logic or two
 * background workers. In hot mode the recording worker feeds a queue that the recognition worker
 * reads, and the shared recognition mode field steers both.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using ASRInteraction;
using ASRInteraction.DataProviders;
using Infragistics.Win;
using log4net;
using Microsoft.Office.Core;
using NAudio.Wave;
using SoundPlayer;
using TranscrAddin.Forms;
using TranscrAddin.MicRecording;
using TranscrAddin.Properties;
using TranscrAddin.ViewModels;
using TranscrAddin.Windows;
using Application = Microsoft.Office.Interop.Word.Application;
using Button = System.Windows.Forms.Button;
using Document = Microsoft.Office.Interop.Word.Document;
using MessageBox = System.Windows.Forms.MessageBox;
using Task= System.Threading.Tasks.Task;
using Template = Microsoft.Office.Interop.Word.Template;
using WdProtectionType = Microsoft.Office.Interop.Word.WdProtectionType;
using WdBookmarkSortBy = Microsoft.Office.Interop.Word.WdBookmarkSortBy;
using TranscrAddin.Ui;
using FileDialog = Microsoft.Win32.FileDialog;
using UserProfile;

namespace TranscrAddin.Logic
{
    [ComVisible(false)]
    public partial class TranscriberLogic
    {
        /// <summary>
        /// None marks idle, Recognize transcribes the attached sound file, and HotRecognize
        /// transcribes live microphone data while it is being recorded. The value is set before a
        /// worker starts and is reset to None when recognition completes.
        /// </summary>
        public enum RecognitionMode { None, Recognize, HotRecognize };

        /// <summary>
        /// Shared by the static Error helpers and the unhandled-exception handler, so every message
        /// of this class lands in one named log.
        /// </summary>
        internal static readonly ILog Logger = LogManager.GetLogger("TranscriberLogic");

        /// <summary>
        /// Created lazily by RefreshPedal, then disposed and nulled by UnInitPedal, so the
        /// FootPedalManager property can return null outside that span.
        /// </summary>
        FootPedalManager _footPedalManager;


        internal FootPedalManager FootPedalManager
        {
            get { return _footPedalManager; }
        }

        /// <summary>
        /// Starts the pedal and subscribes PedalStateChanged to its state events. If anything
        /// throws, it logs and returns false; InitTranscriber ignores the result, so a missing or
        /// failing pedal does not stop activation.
        /// </summary>
        internal bool InitPedal()
        {
            try
            {
                RefreshPedal();
                // Subscribed after RefreshPedal so that the manager exists. Each successful call
                // adds one more handler, and UnInitPedal removes one.
                _footPedalManager.Pedal.OnPedalStateChanged += PedalStateChanged;
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error("InitPedal(): произошла ошибка инициализации педалей", ex);
            }
            return false;
        }

        /// <summary>
        /// Reverses InitPedal. The handler is detached first so no pedal event reaches a player
        /// that is being torn down, then the device is stopped if running and the manager is
        /// disposed. Errors are only logged, because this runs inside UnInitTranscriber's shutdown
        /// path.
        /// </summary>
        internal void UnInitPedal()
        {
            try
            {
                if (_footPedalManager != null)
                {
                    _footPedalManager.Pedal.OnPedalStateChanged -= PedalStateChanged;
                    if (_footPedalManager.Pedal.IsActive())
                    {
                        _footPedalManager.Pedal.Stop();
                    }
                    _footPedalManager.Dispose();
                    _footPedalManager = null;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("UnInitPedal(): произошла ошибка инициализации педалей", ex);
            }
        }

        /// <summary>
        /// Restarts the pedal from the current options; it runs at activation and again after the
        /// options dialog reports a pedal change. An active device is stopped first so Start always
        /// begins from a stopped state. When the options say no pedal is installed, the device
        /// simply stays stopped.
        /// </summary>
        internal void RefreshPedal()
        {
            if (_footPedalManager == null)
            {
                _footPedalManager = new FootPedalManager();
            }

            if (_footPedalManager.Pedal.IsActive())
            {
                _footPedalManager.Pedal.Stop();
            }

            if (TranscriberOptions.PedalOptions.IsPedalInstalled)
            {
                try
                {
                    PedalsProcessing.ErrorCodes errorCode = _footPedalManager.Pedal.Start(TranscriberOptions.PedalOptions.PedalInfo);
                    // The enum's default value counts as success. Any other code is shown only
                    // once per user, because the flag is saved to the settings and later sessions
                    // stay silent even if the pedal keeps failing.
                    if (errorCode != default(PedalsProcessing.ErrorCodes) && !Properties.Settings.Default.PedalErrorReported)
                    {
                        Error("Произошла ошибка инициализации педалей: " + errorCode, "Инициализация педали");
                        Properties.Settings.Default.PedalErrorReported = true;
                        Properties.Settings.Default.Save();
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("RefreshPedal(): произошла ошибка инициализации педалей", ex);
                }
            }
        }

        /// <summary>
        /// Maps the device's pedal number to a role: 0 is left, 1 is middle and 2 is right, and
        /// other numbers are ignored. The role's configured operation is looked up in the options
        /// on every event, so option changes take effect without resubscribing.
        /// </summary>
        private void PedalStateChanged(int pedalID, bool state)
        {
            Logger.DebugFormat("PedalStateChanged {0} {1}", pedalID, state);
            switch (pedalID)
            {
                case 0:
                    OnLeftButtonChanged(state);
                    break;
                case 1:
                    OnMiddleButtonChanged(state);
                    break;
                case 2:
                    OnRightButtonChanged(state);
                    break;
            }
        }

        /// <summary>
        /// Works in one of two modes. In trigger mode each press toggles, pausing if playing and
        /// playing otherwise, and releases are ignored. Otherwise the pedal works as hold-to-play:
        /// pressing plays and releasing pauses.
        /// </summary>
        private void FootPedalPlaybackButton(bool bButtonIsDown)
        {
            Logger.Debug("FootPedalPlaybackButton " + bButtonIsDown);
            if (TranscriberOptions.PedalOptions.TriggerModePlayback)
            {
                if (bButtonIsDown)
                {
                    if (_playerWrapper.Action == TranscriberPlayerWrapper.PlayerActions.Playing)
                        _playerWrapper.PlayerPause(true);
                    else
                        _playerWrapper.PlayerPlay(false);
                }
            }
            else
            {
                if (bButtonIsDown)
                    _playerWrapper.PlayerPlay(false);
                else
                    _playerWrapper.PlayerPause(true);
            }
        }

        private void FootPedalRollbackButton(bool bButtonIsDown)
        {
            if (bButtonIsDown)
            {
                // Steps back by RollbackInterval seconds, converted to milliseconds and clamped at
                // zero. With an interval of 3 and a position of 5,000 ms the player goes to 2,000;
                // from a position of 1,000 it goes to 0.
                int position = Math.Max(0, _playerWrapper.CurrentPosition - (int)(TranscriberOptions.PedalOptions.RollbackInterval * 1000d));
                _playerWrapper.SetPlayerPos(position, false);
            }
        }

        /// <summary>
        /// Pressing goes through the same handler as the UI button, so a second press while already
        /// rewinding backward stops the rewind. Releasing always stops rewinding.
        /// </summary>
        private void FootPedalGoBackButton(bool bButtonIsDown)
        {
            if (bButtonIsDown)
            {
                transcriberUI_RewindBack(this, new EventArgs());
                return;
            }
            _playerWrapper.RewindState = TranscriberPlayerWrapper.RewindDirection.None;
        }

        /// <summary>
        /// Same pattern as FootPedalGoBackButton, in the forward direction.
        /// </summary>
        private void FootPedalGoForwardButton(bool bButtonIsDown)
        {
            if (bButtonIsDown)
            {
                transcriberUI_RewindForward(this, new EventArgs());
                return;
            }
            _playerWrapper.RewindState = TranscriberPlayerWrapper.RewindDirection.None;
        }

        private void FootPedalToggleRingButton()
        {
            _playerWrapper.RingModeChange();
        }

        private void FootPedalToggleAgcButton()
        {
            _playerWrapper.InvertAGCMode();
        }

        private void FootPedalToggleDenoiserButton()
        {
            _playerWrapper.InvertDenoiserMode();
        }

        private void FootPedalStepBack()
        {
            _playerWrapper.StepBack();
        }

        /// <summary>
        /// Dispatches one pedal event to its operation. Playback, rollback and the two rewind
        /// operations receive both press and release. The toggles and StepBack act on press only,
        /// so holding the pedal changes a mode once rather than twice. Operations without a case do
        /// nothing.
        /// </summary>
        private void OnPedalButtonChanged(bool bButtonIsDown, PedalSettings.Operations buttonOperation)
        {
            switch (buttonOperation)
            {
                case PedalSettings.Operations.Playback:
                    FootPedalPlaybackButton(bButtonIsDown);
                    break;
                case PedalSettings.Operations.Rollback:
                    FootPedalRollbackButton(bButtonIsDown);
                    break;
                case PedalSettings.Operations.GoBack:
                    FootPedalGoBackButton(bButtonIsDown);
                    break;
                case PedalSettings.Operations.GoForward:
                    FootPedalGoForwardButton(bButtonIsDown);
                    break;
                case PedalSettings.Operations.ToggleRing:
                    if (bButtonIsDown) FootPedalToggleRingButton();
                    break;
                case PedalSettings.Operations.ToggleAGC:
                    if (bButtonIsDown) FootPedalToggleAgcButton();
                    break;
                case PedalSettings.Operations.ToggleDenoiser:
                    if (bButtonIsDown) FootPedalToggleDenoiserButton();
                    break;
                case PedalSettings.Operations.StepBack:
                    if (bButtonIsDown) FootPedalStepBack();
                    break;
            }
        }

        private void OnLeftButtonChanged(bool bButtonIsDown)
        {
            OnPedalButtonChanged(bButtonIsDown, TranscriberOptions.PedalOptions.LeftOperation);
        }

        private void OnRightButtonChanged(bool bButtonIsDown)
        {
            OnPedalButtonChanged(bButtonIsDown, TranscriberOptions.PedalOptions.RightOperation);
        }

        private void OnMiddleButtonChanged(bool bButtonIsDown)
        {
            OnPedalButtonChanged(bButtonIsDown, TranscriberOptions.PedalOptions.MiddleOperation);
        }

        /// <summary>
        /// Name of the document custom property that stores the path of the sound file bound to the
        /// document.
        /// </summary>
        const string SOUND_FILE_PROP_NAME = "Sound File Name";
        /// <summary>
        /// Base minimum spacing, in milliseconds, between automatically inserted bookmarks;
        /// ApplyProportionalBookmarkDistance scales it for long files.
        /// </summary>
        internal const int MinInsBookmarksTryesPeriod = 2000;
        private const bool B_LET_SAVE_CUSTOM_NAME = true;
        /// <summary>
        /// Static, so it is shared by all instances. It starts at the base value, and
        /// ApplyProportionalBookmarkDistance sets it to at least that base.
        /// </summary>
        internal static int MinBookmarksMsecDistance = MinInsBookmarksTryesPeriod;

        readonly ITranscriberWordAddin _transcriber;
        ITranscriberUi _transcriberUi;
        /// <summary>
        /// The same object as _transcriberUi, seen through its user-action events; both fields are
        /// assigned from one TranscriberUi instance at startup.
        /// </summary>
        ITranscriberUserActions _transcriberUiUserActions;
        DocEvents _docEvents;
        AppEvents _appEvents;
        /// <summary>
        /// Length of the recognised or recorded audio. The recognizer fills it through a ref
        /// argument, or Record computes it after hot recognition, and it is used to scale bookmark
        /// spacing.
        /// </summary>
        long _fileLength;
        readonly IOutputWriter _outputWriter;
        readonly IAsrRecognizer _recognizer;

        BookmarksUiLogic _bookmarksUiLogic;

        /// <summary>
        /// Runs Record. It supports cancellation because a recording is stopped through
        /// CancelAsync, which Record polls.
        /// </summary>
        readonly BackgroundWorker _recordingBackgroundWorker;
        TranscriberPlayerWrapper _playerWrapper;
        /// <summary>
        /// Named mutex held while a document is active, so that only one transcriber runs at a
        /// time. It is created on first activation and released and nulled in UnInitTranscriber.
        /// </summary>
        Mutex _mutexSingleTranscriber;

        internal BookmarksUiLogic BookmarksUiLogic
        {
            get { return _bookmarksUiLogic; }
        }

        internal ITranscriberWordAddin Transcriber
        {
            get { return _transcriber; }
        }

        internal ITranscriberUi TranscriberUi
        {
            get { return _transcriberUi; }
        }

        internal DocEvents DocEvents
        {
            get { return _docEvents; }
        }

        internal AppEvents AppEvents
        {
            get { return _appEvents; }
        }

        internal long FileLength
        {
            get { return _fileLength; }
        }

        internal SoundPlayerViewModel PlayerManager => TranscriberUi?.PlayerManager;

        /// <summary>
        /// Holds the channel list shown in the channel-choice dialog. It is reused across
        /// recognitions and reloaded before each file recognition.
        /// </summary>
        readonly IChooseChannelViewModel m_chooseChannelViewModel = new ChooseChannelViewModel();

        Application _thisApplication;
        Document _thisDocument;
        /// <summary>
        /// Full path of the sound file bound to the held document. It is empty when no file is
        /// bound or when the bound file no longer exists.
        /// </summary>
        string _attachedSoundFile;

        /// <summary>
        /// True from the point in InitTranscriber where the mutex is taken until UnInitTranscriber
        /// starts; it guards against initialising twice.
        /// </summary>
        bool _bIsTranscriberActive;

        RecognitionMode _recognitionMode;
        /// <summary>
        /// Queue-backed consumer created fresh for each hot recognition. The recording worker
        /// writes microphone data into it and the recognition worker reads its queue.
        /// </summary>
        RecognizerMicRecordDataConsumer _recognizerDataProvider;



        /// <summary>
        /// Save dialog reused for every recording. OverwritePrompt asks before an existing file is
        /// chosen, and StartRecording then deletes that file before recording into it.
        /// </summary>
        SaveFileDialog _saveSndFile;
        readonly BackgroundWorker _recognizerThread = new BackgroundWorker();


        /// <summary>
        /// Wires both background workers and creates the text writer and the recognizer. The UI is
        /// not created here but later, in OnApplicationStartupComplete, so members that read
        /// TranscriberUi or TranscriberOptions must not run before that.
        /// </summary>
        internal TranscriberLogic(ITranscriberWordAddin transcriber)
        {
            Logger.Info("TranscriberLogic creating..");
            _transcriber = transcriber;

            _docEvents = new DocEvents(this);
            _appEvents = new AppEvents(this);

            // Recognition can be cancelled from the UI through CancelRecognize, and
            // BackgroundWorker only allows CancelAsync when WorkerSupportsCancellation is set.
            _recognizerThread.WorkerSupportsCancellation = true;
            _recognizerThread.WorkerReportsProgress = true;
            _recognizerThread.DoWork += _recognizerThread_DoWork;
            _recognizerThread.RunWorkerCompleted += _recognizerThread_RunWorkerCompleted;


            _outputWriter = new WordTextWriter(this);
            _recordingBackgroundWorker = new BackgroundWorker{WorkerSupportsCancellation = true};
            _recordingBackgroundWorker.DoWork += Record;
            _recordingBackgroundWorker.RunWorkerCompleted += RecordCompleted;
            _recognizer = new VocoAsrRecognizer();

            _saveSndFile = new SaveFileDialog{Filter = Resources.FileDialogRecorderFilter, 
                                              Title = Resources.SelectSoundFileToRecordInto, 
                                              OverwritePrompt = true, 
                                              ValidateNames = true, 
                                              DefaultExt = "wav",
                                              FilterIndex = 1,
                                              RestoreDirectory = true
            };

            Logger.Info("TranscriberLogic created");
        }

        internal TranscriberPlayerWrapper PlayerWrapper
        {
            get { return _playerWrapper; }
        }

        internal bool LetSaveCustomName
        {
            get { return B_LET_SAVE_CUSTOM_NAME; }
        }

        /// <summary>
        /// Set only once: null clears it, and a non-null value is ignored while one is already
        /// held. On the first assignment the current thread's culture and UI culture follow Word's
        /// interface language, so resources load in that language.
        /// </summary>
        public Application ThisApplication
        {
            get
            {
                return _thisApplication;
            }
            set
            {
                if (value == null)
                {
                    _thisApplication = null;
                    return;
                }

                if (_thisApplication != null)
                    return;

                _thisApplication = value;
                Thread.CurrentThread.CurrentCulture =
                    Thread.CurrentThread.CurrentUICulture = GetCultureInfoForCurOfficeLanguage();
            }
        }

        /// <summary>
        /// Throws if read before OnApplicationStartupComplete has created the UI, because the
        /// options live there.
        /// </summary>
        public TranscrOptions TranscriberOptions
        {
            get { return TranscriberUi.TranscriberOptions; }
        }

        internal CultureInfo GetCultureInfoForCurOfficeLanguage()
        {
            Logger.Debug("thisApplication.Language = " + _thisApplication.Language);
            return GetCultureInfoByOfficeLanguage(_thisApplication.Language);
        }

        /// <summary>
        /// Russian and Russian (Moldova) give ru-RU, and every listed Spanish variant gives es-ES.
        /// Any other language, including Spanish variants not listed, falls back to en-US.
        /// </summary>
        internal static CultureInfo GetCultureInfoByOfficeLanguage(MsoLanguageID languageID)
        {
            switch (languageID)
            {
                case MsoLanguageID.msoLanguageIDRussian:
                case MsoLanguageID.msoLanguageIDRussianMoldova:
                    return CultureInfo.CreateSpecificCulture("ru-RU");
                case MsoLanguageID.msoLanguageIDSpanish:
                case MsoLanguageID.msoLanguageIDSpanishModernSort:
                case MsoLanguageID.msoLanguageIDSpanishGuatemala:
                case MsoLanguageID.msoLanguageIDSpanishCostaRica:
                case MsoLanguageID.msoLanguageIDSpanishPanama:
                case MsoLanguageID.msoLanguageIDSpanishDominicanRepublic:
                case MsoLanguageID.msoLanguageIDSpanishVenezuela:
                case MsoLanguageID.msoLanguageIDSpanishColombia:
                case MsoLanguageID.msoLanguageIDSpanishPeru:
                case MsoLanguageID.msoLanguageIDSpanishArgentina:
                case MsoLanguageID.msoLanguageIDSpanishEcuador:
                case MsoLanguageID.msoLanguageIDSpanishChile:
                case MsoLanguageID.msoLanguageIDSpanishUruguay:
                case MsoLanguageID.msoLanguageIDSpanishParaguay:
                case MsoLanguageID.msoLanguageIDSpanishBolivia:
                case MsoLanguageID.msoLanguageIDSpanishElSalvador:
                case MsoLanguageID.msoLanguageIDSpanishHonduras:
                case MsoLanguageID.msoLanguageIDSpanishNicaragua:
                case MsoLanguageID.msoLanguageIDSpanishPuertoRico:
                    return CultureInfo.CreateSpecificCulture("es-ES");
                default:
                    return CultureInfo.CreateSpecificCulture("en-US");
            }
        }

        /// <summary>
        /// Keeps at most one transcriber document. A null value clears the field. A non-null value
        /// is ignored while the held document still carries a transcriber template; otherwise
        /// IsTranscriberDoc has already cleared the field. The value is then stored, and
        /// IsTranscriberDoc runs again, clearing it once more if the new document lacks the
        /// template. After a set the field holds the previous transcriber document, the new one if
        /// it has the template, or null.
        /// </summary>
        public Document ThisDocument
        {
            get
            {
                return _thisDocument;
            }
            set
            {
                if (value == null)
                {
                    if (_thisDocument != null)
                    {
                        Logger.Debug("_thisDocument set to null");
                        _thisDocument = null;
                    }

                    return;
                }

                // Checks the currently held document, not the incoming one; a false result also
                // nulls the field through this same setter.
                if (IsTranscriberDoc())
                    return;

                Logger.Debug("_thisDocument set to " + value.Name);
                if (_thisDocument != null)
                {
                    Logger.Debug("prev _thisDocument was " + _thisDocument.Name);
                }

                _thisDocument = value;

                IsTranscriberDoc();
            }
        }

        public string AttachedSoundFile
        {
            get
            {
                return _attachedSoundFile;
            }
            set
            {
                _attachedSoundFile = value;
            }
        }

        /// <summary>
        /// Confirms the held document is still open in Word, and nothing changes if it appears in
        /// the Documents collection. If it does not, Activate is tried: success keeps it. A
        /// failure, or an empty collection, clears the field and deactivates the transcriber
        /// without marking the document saved.
        /// </summary>
        internal void CheckIfCurrentDocumentCorrect()
        {
            if (ThisDocument == null) return;

            if (ThisApplication.Documents.Count == 0)
            {
                Error("was incorrect ThisDocument");
            }
            else
            {
                foreach (Document doc in ThisApplication.Documents)
                {
                    if (ThisDocument == doc)
                    {
                        return;
                    }
                }

                try
                {
                    ThisDocument.Activate();
                    Error("это ну очень маловероятно", ThisDocument.Name);
                    return;
                }
                catch (Exception)
                {
                    Error(string.Format("was incorrect ThisDocument. Doc No {0}", ThisApplication.Documents.Count));
                }
            }

            ThisDocument = null;
            UnInitTranscriber(false);
        }

        /// <summary>
        /// The startup order matters. Options are read first because the UI is built from them, and
        /// the UI and its event wiring must exist before InitTranscriber. The menu items and ribbon
        /// are updated last, so they reflect whether activation worked. Any exception is logged at
        /// debug level and the rest of the sequence is skipped.
        /// </summary>
        internal void OnApplicationStartupComplete()
        {
            try
            {
                TranscrOptions transcriberOptions;
                TranscrOptions.ReadOptions(out transcriberOptions); //забираем настройки из файла или ставим по умолчанию

                Logger.Debug("Start init APP Events");
                _appEvents.InitMainAppEvents();
                Logger.Debug("Done init APP Events");

                TranscrAddin.Ui.TranscriberUi transcriberUi = new TranscrAddin.Ui.TranscriberUi(Transcriber, transcriberOptions);
                _transcriberUi = transcriberUi;
                _transcriberUiUserActions = transcriberUi;

                SubscribeTranscriberUiEvents();

                // Activates only if a transcriber document was already assigned before startup
                // finished. Otherwise it returns false and activation happens later, for example
                // through the attach command.
                if (InitTranscriber()) Logger.Debug("InitTranscriber from StartupComplete()!!!");
                else Logger.Debug("InitTranscriber not worked from StartupComplete()");

                _transcriberUi.CreateMenuBarAttachDetachItems();
                _transcriberUi.UpdateRibbon();

                ASRInteraction.DirectoryManager.Clean();

            }
            catch (Exception ex)
            {
                Logger.Debug("Startup error: ", ex);
            }
        }

        /// <summary>
        /// Detaches UI events and menu items and asks the recognizer to quit. The sleep keeps the
        /// add-in in this method for one second after Quit returns, before Word's shutdown
        /// proceeds.
        /// </summary>
        internal void OnApplicationBeginShutdown()
        {
            UnSubscribeTranscriberUiEvents();

            _transcriberUi.DeleteMenuBarAttachDetachItems();

            _recognizer.Quit();
            Thread.Sleep(1000);

        }

        /// <summary>
        /// Returns the attached template only when its name, compared case-insensitively through
        /// ToUpper, is one of the transcriber template names for the supported Word versions. Any
        /// other template, or a null document, gives null.
        /// </summary>
        internal static Template GetTranscriberTemplate(Document doc)
        {
            if (doc != null)
            {
                Template _doc = (Template)doc.AttachedTemplate; //from latter binding it is possible to cast COMOblect to Word.Template

                if (_doc != null)
                {
                    Logger.Debug("_Doc.AttachedTemplate = " + _doc.Name);
                    string strDot = _doc.Name.ToUpper();
                    if (strDot == "TRANSCRIBER_TEMPLATE_2003.DOT" ||
                        strDot == "TRANSCRIBER_TEMPLATE_2007.DOTM" ||
                        strDot == "TRANSCRIBER_TEMPLATE_2010.DOTM" ||
                        strDot == "TRANSCRIBER_TEMPLATE_2013.DOTM" ||
                        strDot == "TRANSCRIBER_TEMPLATE_2016.DOTM" ||
                        strDot == "TRANSCRIBER_TEMPLATE_2019.DOTM")
                        return _doc;
                }
            }

            return null;
        }

        /// <summary>
        /// Null when no document is held or it lacks a transcriber template. If reading the
        /// template throws, the document is dropped and the transcriber deactivated before null is
        /// returned, so callers must expect side effects from this getter.
        /// </summary>
        internal Template TemplateOn
        {
            get
            {
                try
                {
                    Template _doc = GetTranscriberTemplate(_thisDocument);

                    return _doc;
                }
                catch (Exception ex)
                {
                    Error(ex.Message + " TemplateOn error ", ex.Source);
                    ThisDocument = null;
                    UnInitTranscriber(false);
                }
                return null;
            }
        }

        /// <summary>
        /// Besides giving its answer, it clears the held document whenever the answer is false.
        /// </summary>
        private bool IsTranscriberDoc()
        {
            if (TemplateOn == null)
            {
                ThisDocument = null;
                return false;
            }

            return true;
        }

        internal bool IsInited()
        {
            return _bIsTranscriberActive;
        }

        /// <summary>
        /// Activates the transcriber for the held document. It returns false early when there is no
        /// application or document, the transcriber is already active, Word is not visible, the
        /// document lacks the template, another process holds the mutex, or the player cannot be
        /// set up. Past those checks, exceptions are caught and reported, and the method still
        /// marks the template saved and returns true.
        /// </summary>
        internal bool InitTranscriber()
        {
            if (ThisApplication == null)
            {
                Logger.Warn("InitTranscriber ThisApplication == null");
                return false;
            }

            // Removing before adding keeps exactly one subscription of the static handler, however
            // often activation runs.
            AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;


            if (ThisApplication == null || ThisDocument == null)
            {
                Logger.Warn("InitTranscriber ThisDocument == null");
                return false;
            }

            if (IsInited())
            {
                Logger.Warn("транскрайбер уже был инициализирован!");
                return false;
            }

            string appdataPath;
            string configPath;
            try
            {
                // Points the user profile at its config file under the roaming application-data
                // folder. A failure is only logged and activation goes on.
                appdataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                configPath = Path.Combine(appdataPath, @"Contoso\TranscriberVoice\Config\config.xml");
                UserProfile.Config.SetConfigPathForTranscriber(configPath);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }

            if (!ThisApplication.Visible)
            {
                Logger.Warn("транскрайбер не Visible и не активирован.");
                ThisDocument = null;
                return false;
            }

            // Progress marker included in the error log if the body throws, showing which step
            // failed.
            int currentCycleNumber = 0;
            Template _doc = TemplateOn;

            try
            {
                if (_doc == null)
                {
                    Logger.Debug("Транскрайбер не активирован, это не его документ! " + ThisDocument.Name);
                    ThisDocument = null;
                    return false;
                }

                currentCycleNumber = 2;

                currentCycleNumber = 3;
                if (_mutexSingleTranscriber == null)
                {
                    // Named mutex, so a second Word process running this add-in sees it as taken.
                    // WaitOne with a zero timeout does not block: false means another owner holds
                    // it, and this document is closed instead of being activated.
                    _mutexSingleTranscriber = new Mutex(false, "MySingleTranscriberMutex");
                }

                if (!_mutexSingleTranscriber.WaitOne(0, false))
                {
                    CloseBacauseSecondTranscriber(ThisDocument);
                    return false;
                }

                currentCycleNumber = 4;
                _bIsTranscriberActive = true;

                currentCycleNumber = 41;
                // Reads the path stored in the document's custom property. A path to a missing
                // file is reported and dropped, so the player is never handed a file that is not
                // there.
                _attachedSoundFile = GetSndFileBoundToDocument();
                if (_attachedSoundFile != "")
                {
                    if (!File.Exists(_attachedSoundFile))
                    {
                        Error("Attached sound file '" + _attachedSoundFile + "' doesn't exist");
                        _attachedSoundFile = string.Empty;
                    }
                }

                currentCycleNumber = 5;

                currentCycleNumber = 6;

                // Any protection is removed so the document can be edited, and no password is
                // supplied.
                if (ThisDocument.ProtectionType != WdProtectionType.wdNoProtection)
                {
                    object oMissing = System.Reflection.Missing.Value;
                    ThisDocument.Unprotect(ref oMissing);
                }

                currentCycleNumber = 7;

                // Must come before CreateShortCuts below, which relies on this customization
                // context.
                ThisApplication.CustomizationContext = _doc;

                currentCycleNumber = 8;
                ThisDocument.Bookmarks.DefaultSorting = WdBookmarkSortBy.wdSortByLocation;
                currentCycleNumber = 88;
                ThisDocument.ActiveWindow.View.ShowBookmarks = true; // необходимо для дефолтных закладок в ворде

                currentCycleNumber = 9;
                // Document and application events are hooked only now, once the document is known
                // to carry the transcriber template.
                _appEvents.InitAppEvents();
                _docEvents.InitDocEvents();

                currentCycleNumber = 10;
                currentCycleNumber = 1001;

                // The theme list is fetched before CreateUi, which receives it.
                List<ThemeSelection> rThemesList = (_recognizer != null) ? _recognizer.GetThemesList() : new List<ThemeSelection>();

                currentCycleNumber = 1002;

                TranscriberUi.CreateUi(rThemesList);
                // The player's hot keys as Word key bindings, in the template made the
                // customization context above.
                TranscriberUi.CreateShortCuts();

                currentCycleNumber = 1003;
                foreach (var theme in rThemesList)
                {
                    Logger.DebugFormat("Theme loaded {0}", theme.Name);
                }
                currentCycleNumber = 101;

                // A new wrapper is made per activation and UnInitTranscriber disposes it, so
                // player state does not carry over between documents.
                _playerWrapper = new TranscriberPlayerWrapper(this);


                currentCycleNumber = 102;
                bool bInited;
                try
                {
                    bInited = InitPlayerWrapper();
                    if (!bInited)
                    {
                        TranscriberUi.ShowMessageBox(Resources.CannotInitPlayer, Resources.PlayerInitError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        UnInitPlayerWrapper();
                        return false;
                    }
                    // Subscribed only after setup succeeds; UnInitPlayerWrapper removes it again.
                    _playerWrapper.OnRewindChanged += playerWrapper_OnRewindChanged;
                }
                catch (Exception e)
                {
                    Logger.ErrorFormat(e.Message);
                    return false;
                }

                // Built after the wrapper because the bookmark logic takes both the player and the
                // document.
                _bookmarksUiLogic = new BookmarksUiLogic(_playerWrapper, ThisDocument);


                currentCycleNumber = 103;
                // Must follow the wrapper's creation, because it assigns the attached sound file
                // to the player's FileName before TryOpenFileIfSpecified runs.
                ReadDocCustProps();

                currentCycleNumber = 104;
                // Speaker menu items are created only when the document stored at least one
                // speaker name.
                if (TranscriberOptions.SpeakerNames.Count > 0)
                {
                    TranscriberUi.CreateSpeakersItems(TranscriberOptions.SpeakerNames);
                }

                if (!bInited)
                {
                    return false;
                }

                _playerWrapper.TryOpenFileIfSpecified();

                currentCycleNumber = 11;
                _appEvents.BUserCanceledSavingDialog = false;

                currentCycleNumber = 12;
                // Pedal start-up failures do not stop activation: InitPedal logs them and returns
                // false, and that result is ignored here.
                InitPedal();

                TranscriberUi.UpdateRibbon();
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format(Resources.InitTranscriberError, ex.Message));
                Error(ex.Message + " InitTranscriber error " + currentCycleNumber, ex.Source);
            }

            // Marks the template as unchanged, so the customization and key-binding changes made
            // during activation are not counted as template edits.
            if (_doc != null) _doc.Saved = true;

            return true;
        }

        /// <summary>
        /// Forwards rewind-state changes from the player to the UI, and does nothing once the UI is
        /// gone.
        /// </summary>
        private void playerWrapper_OnRewindChanged(TranscriberPlayerWrapper.RewindDirection currentState)
        {
            if (TranscriberUi == null)
                return;
            TranscriberUi.OnRewindChanged(currentState);
        }


        internal bool InitPlayerWrapper()
        {
            try
            {

                return true;
            }
            catch (IndexOutOfRangeException ex)
            {
                Logger.Error(ex);
                return false;
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Detaches the rewind handler before disposing, so a late event cannot reach the UI
        /// through a disposed wrapper. Requires a non-null wrapper.
        /// </summary>
        internal void UnInitPlayerWrapper()
        {
            _playerWrapper.OnRewindChanged -= playerWrapper_OnRewindChanged;
            _playerWrapper.Dispose();
            _playerWrapper = null;
        }

        

        /// <summary>
        /// Deactivates the transcriber and releases what InitTranscriber set up, in roughly reverse
        /// order. The active flag is cleared first. A failure inside the main block is logged with
        /// its stage marker and skips the rest of that block. The UI clean-up, template and
        /// document state, profile save and collection after it still run. With bConsiderDocSaved
        /// true the document is also marked saved, so Word does not ask about unsaved changes.
        /// </summary>
        internal void UnInitTranscriber(bool bConsiderDocSaved)
        {
            _bIsTranscriberActive = false;

            int currentCycleNumber = 0;
            try
            {
                // Running recognition is stopped before anything else is torn down.
                _recognizer.Cancel();

                Logger.Debug("UnInitTranscriber");
                currentCycleNumber = 1;
                
                UnInitPedal();

                currentCycleNumber = 2;
                if (ThisDocument != null)
                {
                    _docEvents.UnInitDocEvents();
                }

                if (_playerWrapper != null && _playerWrapper.IsFileOpened)
                {
                    currentCycleNumber = 3;
                    _playerWrapper.CallClosePlayerFile();

                    Thread.Sleep(1000);
                }

                currentCycleNumber = 4;

                _transcriberUi.UninitAndRemovePlayerWindow();

                currentCycleNumber = 5;
                if (_playerWrapper != null)
                {
                    UnInitPlayerWrapper();
                }

                currentCycleNumber = 7;
                // ReleaseMutex must be called on the thread that acquired the mutex in
                // InitTranscriber, or it throws. The field is nulled so the next activation
                // creates a fresh mutex.
                if (_mutexSingleTranscriber != null)
                {
                    currentCycleNumber = 8;
                    _mutexSingleTranscriber.ReleaseMutex();
                    _mutexSingleTranscriber = null;
                }

                currentCycleNumber = 11;
                _transcriberUi.UninitMainWindowHandle();

                currentCycleNumber = 12;
                _appEvents.UnInitAppEvents();

                _transcriberUi.UpdateRibbon();
            }
            catch (Exception ex)
            {
                Error(ex.Message + " UnInitTranscriber error " + currentCycleNumber, ex.Source);
            }

            // Outside the try, so the UI elements are removed even when a step above failed.
            _transcriberUi.DeleteAll();

            if (ThisDocument != null)
            {
                // Marks the template unchanged, as at the end of InitTranscriber.
                Template _doc = TemplateOn;
                if (_doc != null)
                    _doc.Saved = true;

                if (bConsiderDocSaved) ThisDocument.Saved = true;

                ThisDocument = null;
            }

            _playerWrapper = null;

            try
            {
                UserProfile.Config.Instance.Save();
            }
            catch (Exception e)
            {
                Logger.Debug("UnInitTranscriber() UserProfile save", e);
            }

            // Forces a full collection after the player, UI and document references have been
            // dropped.
            GC.Collect();
        }

        /// <summary>
        /// Used when the named mutex is already held. The document is closed without saving, and if
        /// it was the last one open, Word itself quits.
        /// </summary>
        internal void CloseBacauseSecondTranscriber(Document doc)
        {
            MessageBox.Show(Resources.SecondTranscriberCannotLaunch, Resources.Transcriber);

            if (ThisDocument == doc)
            {
                ThisDocument = null;
            }

            object oMissing = Type.Missing;
            object doNotSave = false;
            doc.Close(ref doNotSave, ref oMissing, ref oMissing);

            if (ThisApplication.Documents.Count == 0)
            {
                ThisApplication.Quit(ref oMissing, ref oMissing, ref oMissing);
            }

        }

        /// <summary>
        /// Loads per-document settings. A stored latency is applied only if positive, so zero or a
        /// negative value keeps the current option. Speaker names are read from SpeakerName1,
        /// SpeakerName2 and so on, stopping at the first empty value. With SpeakerName1 and
        /// SpeakerName2 set, the loop reads SpeakerName3, gets an empty value and stops with two
        /// names.
        /// </summary>
        private void ReadDocCustProps()
        {
            _playerWrapper.FileName = AttachedSoundFile;

            int currentPatNumber = DocPropMethods.GetCustomIntProperty(ThisDocument, "BookmarksAverageLatency");
            if (currentPatNumber > 0)
            {
                TranscriberOptions.BookmarksAverageLatency = currentPatNumber;
            }

            TranscriberOptions.SpeakerNames.Clear();
            for (int i = 1; true; i++)
            {
                String name = DocPropMethods.GetCustomProperty(ThisDocument, "SpeakerName" + i);
                if (name == "") break;
                TranscriberOptions.SpeakerNames.Add(name);
            }
        }

        /// <summary>
        /// Saves the latency and speaker names back to the document. Only the property right after
        /// the last name is removed, which is enough because ReadDocCustProps stops at the first
        /// gap. If the document held four names and two are saved now, SpeakerName3 is removed;
        /// SpeakerName4 stays but is never read.
        /// </summary>
        internal void WriteDocCustProps()
        {
            DocPropMethods.SetCustomIntProperty(ThisDocument, "BookmarksAverageLatency", TranscriberOptions.BookmarksAverageLatency);
            for (int i = 1; i <= TranscriberOptions.SpeakerNames.Count; i++)
            {
                DocPropMethods.SetCustomProperty(ThisDocument, "SpeakerName" + i, TranscriberOptions.SpeakerNames[i - 1]);
            }

            String nextName = "SpeakerName" + (TranscriberOptions.SpeakerNames.Count + 1);
            String name = DocPropMethods.GetCustomProperty(ThisDocument, nextName);
            if (name != "")
            {
                DocPropMethods.RemoveCustomProperty(ThisDocument, nextName);
            }
        }


        private string GetSndFileBoundToDocument()
        {
            return DocPropMethods.GetCustomProperty(ThisDocument, SOUND_FILE_PROP_NAME);
        }

        /// <summary>
        /// Writes the path into the document property and updates the cached copy together, so the
        /// two stay in step. Callers mark the document unsaved themselves.
        /// </summary>
        internal void SetSndFileBoundToDocument(string strFilePath)
        {
            DocPropMethods.SetCustomProperty(ThisDocument, SOUND_FILE_PROP_NAME, strFilePath);
            _attachedSoundFile = strFilePath;
        }

        /// <summary>
        /// Scales bookmark spacing for files longer than 30 minutes, taking the length as
        /// milliseconds. A 90-minute file of 5,400,000 ms gives a factor of 3 and a spacing of
        /// 6,000 ms. A 10-minute file gives a factor below 1, clamped to 1, so the spacing stays at
        /// 2,000 ms.
        /// </summary>
        internal void ApplyProportionalBookmarkDistance(long fileLength)
        {
            float coeff = (fileLength/(30*60*1000f));
            if (coeff < 1)
                coeff = 1;

            MinBookmarksMsecDistance = (int)(MinInsBookmarksTryesPeriod * coeff);
        }

        /// <summary>
        /// Every Error overload ends here and logs one line joining the two parts with a semicolon;
        /// nothing is shown to the user.
        /// </summary>
        internal static void Error(string errMessage, string errAltMessage)
        {
            Logger.Error(errMessage + "; " + errAltMessage);
        }

        internal static void Error(string errMessage)
        {
            Error(errMessage, "Transcriber");
        }

        internal static void Error(Exception ex)
        {
            Error(ex.Message, ex.StackTrace);
        }

        internal static void Error(string errMessage, Exception ex)
        {
            Error(errMessage + " error: " + ex.Message, ex.StackTrace);
        }

        /// <summary>
        /// Starts live recording with hot recognition. It refuses while recognition is already
        /// running or when no ASR theme is selected. The microphone sample rate is taken from the
        /// theme, and a fresh data consumer is made before either worker starts, so both see the
        /// same one. The mode is set before RunWorkerAsync so that Record and the recognition
        /// worker both read HotRecognize. An empty newFile records without saving to disk.
        /// </summary>
        public bool RecordRecognize(string newFile)
        {
            if (_recognizerThread.IsBusy)
            {
                Logger.Debug("_recognizerThread is busy!");
                return false;
            }

            ThemeSelection _selectedTheme = _recognizer.GetTheme(TranscriberUi.GetSelectedASRThemeIndex());

            if (_selectedTheme==null)
            {
                Logger.Debug("currentTheme is null!");
                TranscriberUi.ShowMessageBox(Resources.RecognitionCouldNotBeStartedWithoutAsrTheme,
                    Resources.Error, MessageBoxButtons.OK);
                return false;
            }


            TranscriberOptions.MicRecOptions.SampleRate = _selectedTheme.SampleRate;
            TranscriberUi.UpdateUi(TranscriberPlayerWrapper.PlayerActions.NotLoaded);
            _recognizerDataProvider = new RecognizerMicRecordDataConsumer();
            _outputWriter.PrepareForNewSession();
            TranscriberUi.SetRecordRecognitionStarted();
            _recognitionMode = RecognitionMode.HotRecognize;
            _recordingBackgroundWorker.RunWorkerAsync(newFile);
            // Read-only mode is switched off before the recognition worker starts writing output.
            SetReadonlyMode(false);
            _recognizerThread.RunWorkerAsync();
            return true;
        }

        /// <summary>
        /// Recognises the attached sound file in the background, and does nothing while recognition
        /// is running or when no file is attached. Existing player bookmarks are deleted before the
        /// session starts.
        /// </summary>
        public void Recognize()
        {
            if (_recognizerThread.IsBusy)
            {
                Logger.Debug("_recognizerThread is busy!");
                return;
            }

            Logger.Debug("Recognition started!");
            if (string.IsNullOrEmpty(_attachedSoundFile))
                return;


            _playerWrapper.MbOtherSoundFileOpened = false;
            Logger.DebugFormat("File {0}", _attachedSoundFile);

            _bookmarksUiLogic.DeleteAllPlayerBookmarks();

            TranscriberUi.OnRecognitionStarted(RecognitionMode.Recognize);
            _recognitionMode = RecognitionMode.Recognize;
            SetReadonlyMode(false);

            _outputWriter.PrepareForNewSession();
            _recognizerThread.RunWorkerAsync();
        }

        internal void CancelRecognize()
        {
            if (_recognizerThread.IsBusy)
            {
                _recognizerThread.CancelAsync();
                _recognizer.Cancel();
            }
        }

        /// <summary>
        /// Runs on the worker thread. It reloads the theme list and throws if the list is empty or
        /// if the theme selected in the UI is no longer in it; the exception reaches
        /// _recognizerThread_RunWorkerCompleted as e.Error. With no selection the first theme is
        /// used. The player's selection position and length are passed to the recognizer as its
        /// part position and length.
        /// </summary>
        private void _recognizerThread_DoWork(object sender, DoWorkEventArgs e)
        {
            var selectedThemeNumber = TranscriberUi.GetSelectedASRThemeIndex();
            ThemeSelection selectedTheme = _recognizer.GetTheme(selectedThemeNumber);

            List<ThemeSelection> themes = _recognizer.ReloadThemesList();

            if (themes.Count == 0)
            {
                throw new Exception(Resources.NoAsrThemesFound);
            }
            
            if (   (selectedTheme != null) 
                && themes.Find(delegate (ThemeSelection x) { return x.Name == selectedTheme.Name; }) == null)
            {
                Logger.InfoFormat("Theme has  been removed");
                throw new Exception(Resources.AsrThemeNotFound);
            }

            if (selectedTheme == null) selectedTheme = themes.First();

            _recognizer.PartPosition = PlayerManager.SelectPosition;
            _recognizer.PartLength = PlayerManager.SelectLength;

            switch (_recognitionMode)
            {
                // Hot mode reads from the queue filled by the recording worker, so Record must
                // already be running with the same _recognizerDataProvider.
                case RecognitionMode.HotRecognize:

                    QueueDataProvider dataProvider = new QueueDataProvider(_recognizerDataProvider.GetDataQueue());
                    _recognizer.PrepareForRecognition(dataProvider, selectedTheme, _outputWriter);
                    _recognizer.Recognize();

                    break;
                case RecognitionMode.Recognize:

                    // File mode opens the sound file, reporting its length through the ref
                    // argument and its channel count through FilesCount.
                    _recognizer.PrepareForRecognition(_attachedSoundFile, selectedTheme, _outputWriter, ref _fileLength);
                    // Every channel starts ticked and named by GetSpeakerName, so with a single
                    // channel the dialog is skipped and that channel is recognised.
                    IEnumerable<ChannelChoiceViewModel> channels =
                        Enumerable.Range(0, _recognizer.FilesCount).Select(num => new ChannelChoiceViewModel
                        {
                            Number = num,
                            IsChoosed = true,
                            Name = GetSpeakerName(num)
                        });

                    m_chooseChannelViewModel.LoadChannels(channels);
                    if (_recognizer.FilesCount > 1)
                    {
                        var strChooseChannelViewModel =
                            new SpeechTextRecognizeChooseChannelViewModel(m_chooseChannelViewModel);
                        // The dialog is a WPF window created on the progress form's thread through
                        // Invoke, which blocks this worker until the dialog closes. Setting the
                        // interop owner ties the window to the progress form.
                        TranscriberUi.ProgressBarForm.Invoke(new Action(
                            () =>
                            {
                                var speechTextRecognizeChooseChannelWindow = new SpeechTextRecognizeChooseChannelWindow()
                                {
                                    DataContext = strChooseChannelViewModel
                                };
                                var owner = new System.Windows.Interop.WindowInteropHelper(speechTextRecognizeChooseChannelWindow);
                                owner.Owner = TranscriberUi.ProgressBarForm.Handle;

                                speechTextRecognizeChooseChannelWindow.ShowDialog();
                            }
                            ));
                        // Declining the dialog ends the work without recognising anything;
                        // completion then takes the normal, non-error path.
                        if (!strChooseChannelViewModel.DialogResult)
                        {
                            return;
                        }
                    }

                    // Only the channel numbers still ticked are passed; if the user unticks every
                    // channel, an empty array is passed.
                    _recognizer.Recognize(m_chooseChannelViewModel.Channels.Where(channel => channel.IsChoosed).Select(channel => channel.Number).ToArray());

                    // Bookmark spacing is scaled from the length that PrepareForRecognition
                    // reported.
                    ApplyProportionalBookmarkDistance(_fileLength);
                    return;
            }
        }

        /// <summary>
        /// Channel numbers are zero-based. Names come from the options where present; beyond them a
        /// numbered default is formatted with the channel plus one, so with two stored names
        /// channel 2 is shown as speaker 3.
        /// </summary>
        internal string GetSpeakerName(int channel)
        {
            if (TranscriberOptions.SpeakerNames.Count <= channel)
            {
                return string.Format(Resources.Speaker, channel + 1);
            }
            return TranscriberOptions.SpeakerNames[channel];
        }

        private void _recognizerThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Check if the worker was cancelled
            if (e.Cancelled)
            {
                Logger.Info("Recognition was cancelled");
                return;
            }

            // If the worker was not cancelled, check if it completed with an error:
            if (e.Error != null)
            {
                Logger.ErrorFormat("Recognition failed with message {0} {1}", e.Error.Message, e.Error.StackTrace);
                TranscriberUi.ShowMessageBox(e.Error.Message, Resources.RecognitionFailed, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                Logger.Info("recognition finished");
            }

            // Runs after errors and after normal completion alike; only cancellation skips it. The
            // UI receives a freshly read theme list.
            TranscriberUi.OnRecognitionFinished(_recognizer.GetThemesList());

            // In hot mode the recording is stopped here, so it ends when recognition ends as well
            // as when the user stops it.
            if (_recognitionMode == RecognitionMode.HotRecognize)
            {
                transcriberUI_StopRecording(this, new EventArgs());
            }

            _recognitionMode = RecognitionMode.None;
        }

        /// <summary>
        /// Recording worker. It builds the consumers: a WAV file when a path is given, and the
        /// hot-recognition queue in hot mode. NAudio's WaveIn with a function callback delivers
        /// buffers without needing a window message loop on this thread. The loop polls every 100
        /// ms until cancellation is requested. Then the device stops, the consumers are told to
        /// stop, and all handlers are detached and consumers disposed even on failure. The recorded
        /// file is then opened in the player.
        /// </summary>
        private void Record(object sender, DoWorkEventArgs args)
        {
            string newFile = args.Argument.ToString();

            try
            {
                MicRecSettings activeRecordingSettings = TranscriberOptions.MicRecOptions;

                List<IMicRecordDataConsumer> consumersList = new List<IMicRecordDataConsumer>();
                //we want to save data to wav file chunk by chunk as they are arrived.
                //so we use this class which is  stream like, but just saves data it receives to wav file
                if (!string.IsNullOrEmpty(newFile))
                {
                    consumersList.Add(new WavFileMicRecordDataConsumer(activeRecordingSettings, newFile));
                }
                if (_recognitionMode == RecognitionMode.HotRecognize)
                {
                    consumersList.Add(_recognizerDataProvider);
                    ThemeSelection _selectedTheme = _recognizer.GetTheme(TranscriberUi.GetSelectedASRThemeIndex());
                    activeRecordingSettings.SampleRate = _selectedTheme.SampleRate;
                }

                // Five buffers of 250 ms give about 1.25 s of device buffering. The device, sample
                // rate, bit depth and channel count all come from the options.
                WaveIn waveFile = new WaveIn(WaveCallbackInfo.FunctionCallback())
                {
                    BufferMilliseconds = 250,
                    NumberOfBuffers = 5,
                    DeviceNumber = (int)activeRecordingSettings.DeviceID,
                    WaveFormat = new WaveFormat(activeRecordingSettings.SampleRate,
                        (int)activeRecordingSettings.BitsPerSample,
                        (int)activeRecordingSettings.ChannelsCount)
                };
                try
                {
                    Logger.DebugFormat("consumersList.count={0}", consumersList.Count);
                    foreach (var consumer in consumersList)
                    {
                        waveFile.DataAvailable += consumer.DataAvailable;
                    }
                    waveFile.RecordingStopped += waveFile_RecordingStopped;
                    waveFile.StartRecording();

                    var worker = sender as BackgroundWorker;

                    while (worker != null && !worker.CancellationPending)
                    {
                        Thread.Sleep(100);
                    }

                    waveFile.StopRecording();

                    if (_recognitionMode == RecognitionMode.HotRecognize && _recognizerDataProvider != null)
                    {
                        // Divides the bytes delivered to the recognizer by the sample rate and
                        // scales by 1000; for example, 320,000 bytes at 16,000 Hz give 20,000.
                        _fileLength = (int)((double)_recognizerDataProvider.FileLengthInBytes / activeRecordingSettings.SampleRate * 1000);
                    }

                    foreach (var consumer in consumersList)
                    {
                        consumer.StopRecording();
                    }
                }
                catch (Exception e)
                {
                    Logger.Error(e);
                    throw;
                }
                finally
                {
                    foreach (var consumer in consumersList)
                    {
                        waveFile.DataAvailable -= consumer.DataAvailable;
                        consumer.Dispose();
                    }
                    waveFile.RecordingStopped -= waveFile_RecordingStopped;
                }
            }
            catch (Exception exc)
            {
                // Errors from the recording part are logged and swallowed here, so the
                // file-opening step below still runs.
                Logger.ErrorFormat("Error initializing wave in event \n\n\n {0}", exc.Message);
            }

            // If the player cannot open the new file, its name is still stored on the player, so
            // RecordCompleted binds it to the document anyway.
            if (!string.IsNullOrEmpty(newFile))
            {
                try
                {
                    if (!_playerWrapper.PlayerOpenFile(newFile))
                    {
                        _playerWrapper.FileName = newFile;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("FileOpening Exception in Player", ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// A device error during recording cancels the worker, which ends the polling loop in
        /// Record and with it the recording.
        /// </summary>
        void waveFile_RecordingStopped(object sender, StoppedEventArgs e)
        {
            if (e.Exception != null)
            {
                Logger.Error(e.Exception);
                if (_recordingBackgroundWorker.IsBusy)
                {
                    _recordingBackgroundWorker.CancelAsync();
                }
            }
        }

        /// <summary>
        /// Runs after Record even when it failed. It binds whatever file the player now names to
        /// the document and marks the document unsaved, so the new binding is kept when the user
        /// saves.
        /// </summary>
        private void RecordCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Logger.Error(e.Error);
            }

            SetSndFileBoundToDocument(_playerWrapper.FileName);
            ThisDocument.Saved = false;
            TranscriberUi.SetRecordingStopped();
        }

        /// <summary>
        /// Logs any unhandled exception in the add-in's app domain as fatal; objects that are not
        /// exceptions are logged through ToString.
        /// </summary>
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (e.ExceptionObject is  Exception)
                Logger.Fatal("CurrentDomain_UnhandledException: Unexpected error", (Exception)e.ExceptionObject);
            else
                Logger.Fatal("CurrentDomain_UnhandledException: Unexpected error" + e.ExceptionObject.ToString());
        }

        /// <summary>
        /// Connects every UI action to its handler. It runs once at startup, before
        /// InitTranscriber, so the handlers are in place before any UI is built for a document.
        /// </summary>
        private void SubscribeTranscriberUiEvents()
        {
            _transcriberUiUserActions.AboutProgram += transcriberUI_AboutProgram;
            _transcriberUiUserActions.Accelerate += transcriberUI_Accelerate;
            _transcriberUiUserActions.CancelRecognize += transcriberUI_CancelRecognize;
            _transcriberUiUserActions.Deaccelerate += transcriberUI_Deaccelerate;
            _transcriberUiUserActions.GotoText += transcriberUI_GotoText;
            _transcriberUiUserActions.OpenSoundFile += transcriberUI_OpenSoundFile;
            _transcriberUiUserActions.Pause += transcriberUI_Pause;
            _transcriberUiUserActions.Play += transcriberUI_Play;
            _transcriberUiUserActions.PlayFromLeftBookmark += transcriberUI_PlayFromLeftBookmark;
            _transcriberUiUserActions.PlayFromRightBookmark += transcriberUI_PlayFromRightBookmark;
            _transcriberUiUserActions.SetReadonlyMode += transcriberUI_SetReadonlyMode;
            _transcriberUiUserActions.Recognize += transcriberUI_Recognize;
            _transcriberUiUserActions.Respeaking += transcriberUI_Respeaking;
            _transcriberUiUserActions.RewindBack += transcriberUI_RewindBack;
            _transcriberUiUserActions.RewindForward += transcriberUI_RewindForward;
            _transcriberUiUserActions.RewindStepBack += transcriberUI_RewindStepBack;
            _transcriberUiUserActions.RewindStepForward += transcriberUI_RewindStepForward;
            _transcriberUiUserActions.SetRingMode += transcriberUI_RingMode;
            _transcriberUiUserActions.ShowTranscriberOptions += transcriberUI_ShowTranscriberOptions;
            _transcriberUiUserActions.StartRecording += transcriberUI_StartRecording;
            _transcriberUiUserActions.StopPlay += transcriberUI_StopPlay;
            _transcriberUiUserActions.StopRecording += transcriberUI_StopRecording;
            _transcriberUiUserActions.SetPlayerPosFromEdit += transcriberUI_SetPlayerPosFromEdit;
            _transcriberUiUserActions.SetTemplateSaved += transcriberUI_SetTemplateSaved;
            _transcriberUiUserActions.AttachTemplate += transcriberUi_AttachTemplate;
            _transcriberUiUserActions.DetachTemplate += transcriberUi_DetachTemplate;
            _transcriberUiUserActions.RingModeChange += transcriberUi_RingModeChange;
            _transcriberUiUserActions.ChangePlayerVisibility += TranscriberUiUserActionsOnChangePlayerVisibility;
            _transcriberUiUserActions.ChangeMarksVisibility += TranscriberUiUserActionsOnChangeMarksVisibility;
        }

        private void TranscriberUiUserActionsOnChangeMarksVisibility(object sender, EventArgs eventArgs)
        {
            // Toggles Word's display of bookmark brackets in the active window of the held
            // document.
            ThisDocument.ActiveWindow.View.ShowBookmarks = !ThisDocument.ActiveWindow.View.ShowBookmarks;
        }

        private void TranscriberUiUserActionsOnChangePlayerVisibility(object sender, EventArgs eventArgs)
        {
            TranscriberUi.ChangePlayerVisibility();
        }

        /// <summary>
        /// Called at shutdown to detach handlers added in SubscribeTranscriberUiEvents.
        /// </summary>
        private void UnSubscribeTranscriberUiEvents()
        {
            _transcriberUiUserActions.AboutProgram -= transcriberUI_AboutProgram;
            _transcriberUiUserActions.Accelerate -= transcriberUI_Accelerate;
            _transcriberUiUserActions.CancelRecognize -= transcriberUI_CancelRecognize;
            _transcriberUiUserActions.Deaccelerate -= transcriberUI_Deaccelerate;
            _transcriberUiUserActions.GotoText -= transcriberUI_GotoText;
            _transcriberUiUserActions.OpenSoundFile -= transcriberUI_OpenSoundFile;
            _transcriberUiUserActions.Pause -= transcriberUI_Pause;
            _transcriberUiUserActions.Play -= transcriberUI_Play;
            _transcriberUiUserActions.PlayFromLeftBookmark -= transcriberUI_PlayFromLeftBookmark;
            _transcriberUiUserActions.PlayFromRightBookmark -= transcriberUI_PlayFromRightBookmark;
            _transcriberUiUserActions.SetReadonlyMode -= transcriberUI_SetReadonlyMode;
            _transcriberUiUserActions.Recognize -= transcriberUI_Recognize;
            _transcriberUiUserActions.Respeaking -= transcriberUI_Respeaking;
            _transcriberUiUserActions.RewindBack -= transcriberUI_RewindBack;
            _transcriberUiUserActions.RewindForward -= transcriberUI_RewindForward;
            _transcriberUiUserActions.RewindStepBack -= transcriberUI_RewindStepBack;
            _transcriberUiUserActions.RewindStepForward -= transcriberUI_RewindStepForward;
            _transcriberUiUserActions.SetRingMode -= transcriberUI_RingMode;
            _transcriberUiUserActions.ShowTranscriberOptions -= transcriberUI_ShowTranscriberOptions;
            _transcriberUiUserActions.StartRecording -= transcriberUI_StartRecording;
            _transcriberUiUserActions.StopPlay -= transcriberUI_StopPlay;
            _transcriberUiUserActions.StopRecording -= transcriberUI_StopRecording;
            _transcriberUiUserActions.SetTemplateSaved -= transcriberUI_SetTemplateSaved;
            _transcriberUiUserActions.AttachTemplate -= transcriberUi_AttachTemplate;
            _transcriberUiUserActions.DetachTemplate -= transcriberUi_DetachTemplate;
            _transcriberUiUserActions.RingModeChange -= transcriberUi_RingModeChange;
        }

        private void transcriberUI_SetTemplateSaved(object sender, StateEventArgs e)
        {
            // Uses a logical AND, so a false state marks the template changed while a true state
            // leaves it as it was instead of forcing it saved. Saved true with state false gives
            // false; Saved false with state true stays false.
            TemplateOn.Saved &= e.State;
        }

        private void transcriberUI_StopPlay(object sender, EventArgs e)
        {
            SetRewindStateNone();
            _playerWrapper.PlayerStop();
        }

        /// <summary>
        /// Changes playback speed by one step, -1 for slower or +1 for faster, then refreshes the
        /// UI for the resulting player state.
        /// </summary>
        private void PlayStretcher(int value)
        {
            _playerWrapper.PlayerStretcher(value);
            TranscriberUi.UpdateUi(_playerWrapper.PlayerAction);
        }

        /// <summary>
        /// Starts a recording and is ignored while one is already running. A running recognition is
        /// cancelled only if the user agrees. If a file is open, the user chooses: Yes picks a new
        /// target file, No records without saving to a file, and Cancel aborts. With no file open
        /// the answer defaults to Yes and the save dialog appears at once.
        /// </summary>
        private void transcriberUI_StartRecording(object sender, EventArgs e)
        {
            if (_recordingBackgroundWorker.IsBusy)
                return;

            if (_recognizerThread.IsBusy)
            {
                if (!CancelRecognitionWithDialogBox())
                    return;
            }

            string fileName = "";
            Logger.Info("transcriberUI_StartRecording");

            DialogResult answer = DialogResult.Yes;

            if (_playerWrapper.IsFileOpened)
            {
                answer = TranscriberUi.ShowMessageBox(Resources.SaveCurrentSoundFile, Resources.TranscrMenuMicRecordTT,
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            }

            switch (answer)
            {
                case DialogResult.Yes:
                {
                    if (_saveSndFile.ShowDialog() != DialogResult.OK)
                        return;
                    // An existing target file is deleted so the recording starts empty. The
                    // document's attached file is the exception: it is refused with a message and
                    // left untouched.
                    if (File.Exists(_saveSndFile.FileName))
                    {
                        if (_saveSndFile.FileName.Equals(AttachedSoundFile))
                        {
                            TranscriberUi.ShowMessageBox(Resources.FilesSameError, AttachedSoundFile, MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
                            return;
                        }
                        File.Delete(_saveSndFile.FileName);
                    }
                    fileName = _saveSndFile.FileName;
                    //удаляем закладки предыдущего рекординга или прослушивания
                    _bookmarksUiLogic.DeleteAllPlayerBookmarks();
                    break;
                }
                case DialogResult.Cancel:
                    return;
                // No leaves fileName empty, so RecordRecognize starts without a WAV consumer and
                // only hot recognition receives the audio.
                case DialogResult.No:
                    _playerWrapper.MbOtherSoundFileOpened = true;
                    break;
            }

            // Only a newly chosen file that differs from the player's current one is bound to the
            // document, and the player's current file is then closed.
            if (fileName != "" && _playerWrapper.FileName != fileName)
            {
                SetSndFileBoundToDocument(fileName);
                ThisDocument.Saved = false;
                _playerWrapper.CloseFile();
            }

            TranscriberUi.UpdateUi(TranscriberPlayerWrapper.PlayerActions.NotLoaded);

            // The recording UI state is set only if RecordRecognize accepted the start.
            if (RecordRecognize(fileName))
                TranscriberUi.SetRecordingStarted();
        }

        /// <summary>
        /// Only requests cancellation. Record notices within about 100 ms and stops, and
        /// RecordCompleted runs after that.
        /// </summary>
        private void transcriberUI_StopRecording(object sender, EventArgs e)
        {
            _recordingBackgroundWorker.CancelAsync();
        }

        /// <summary>
        /// Detaches the transcriber after four checks, each showing a message if it fails: Word has
        /// documents, a transcriber document is held, it is the active one, and it has the
        /// template. After confirmation, playback is stopped, the template is marked saved, and the
        /// transcriber is deactivated without marking the document saved. The stage number is
        /// logged if anything throws.
        /// </summary>
        private void transcriberUi_DetachTemplate(object sender, EventArgs e)
        {
            int stage = 0;
            try
            {
                if (ThisApplication.Documents.Count == 0)
                {
                    TranscriberUi.ShowMessageBox(Resources.NoDocumentOpened, Resources.Transcriber, MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    return;
                }

                stage = 1;
                if (ThisDocument == null)
                {
                    TranscriberUi.ShowMessageBox(Resources.NotTranscriberDoc, Resources.Transcriber,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    Logger.Warn(" TranscrDetach_Click while ThisDocument == null!");
                    return;
                }

                stage = 2;
                if (ThisDocument != ThisApplication.ActiveDocument)
                {
                    TranscriberUi.ShowMessageBox(Resources.NotTranscriberDoc, Resources.Transcriber,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    Logger.Warn(" TranscrDetach_Click while ThisDocument != ThisApplication.ActiveDocument!");
                    return;
                }

                stage = 3;
                Template _doc = TemplateOn;

                stage = 4;
                if (_doc == null)
                {
                    stage = 5;
                    TranscriberUi.ShowMessageBox(Resources.NotTranscriberDoc, Resources.Transcriber,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    Logger.Error("TranscrDetach_Click while not attached!");
                    return;
                }

                if (DialogResult.Yes !=
                    TranscriberUi.ShowMessageBox(
                        string.Format(Resources.QuestionDetach, ThisDocument.Name),
                        Resources.Transcriber, MessageBoxButtons.YesNo))
                {
                    return;
                }

                Logger.Info("Transcr Detaching...");


                StopPlayer();
                stage = 10;
                _doc.Saved = true;

                stage = 11;
                TranscriberUi.EnableTranscrMenuIfExists(false);
                stage = 12;
                UnInitTranscriber(false);
            }
            catch (Exception ex)
            {
                Error("TranscrDetach_Click " + stage, ex);
            }
        }

        /// <summary>
        /// Makes the active document the transcriber document. A document without a transcriber
        /// template gets one after the user confirms. Assigning ThisDocument goes through the
        /// setter's template check, then InitTranscriber activates it, and the menu is enabled only
        /// if that succeeds.
        /// </summary>
        private void transcriberUi_AttachTemplate(object sender, EventArgs e)
        {
            int stage = 0;
            try
            {
                if (ThisApplication.Documents.Count == 0)
                {
                    TranscriberUi.ShowMessageBox(Resources.NoDocumentOpened, Resources.Transcriber, MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    return;
                }

                stage = 1;
                // Only one document at a time is the transcriber's.
                if (ThisDocument != null)
                {
                    TranscriberUi.ShowMessageBox(Resources.TranscriberIsAlreadyActive, Resources.Transcriber,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                stage = 2;
                Document doc = ThisApplication.ActiveDocument;
                if (GetTranscriberTemplate(doc) == null)
                {
                    if (DialogResult.Yes !=
                        TranscriberUi.ShowMessageBox(
                            string.Format(Resources.QuestionAttach, doc.Name),
                            Resources.Transcriber, MessageBoxButtons.YesNo))
                    {
                        return;
                    }

                    stage = 3;
                    Logger.Info("Transcr Attaching...");
                    // The template of this host version, from the add-in's folder.
                    doc.AttachedTemplate = Path.Combine(Connect.AssemblyDirectory, GetTranscriberTemplateName());
                }

                stage = 4;
                ThisDocument = doc;
                if (InitTranscriber())
                {
                    TranscriberUi.EnableTranscrMenuIfExists(true);
                }
            }
            catch (Exception ex)
            {
                Error("TranscrAttach_Click " + stage, ex);
            }
        }

        /// <summary>
        /// Picks the template file for the running Word major version. Versions 11, 12, 14 and 15
        /// map to their own names, and every other version number falls back to the 2016 template.
        /// </summary>
        private string GetTranscriberTemplateName()
        {
            switch (Transcriber.GetWordMajorVersion())
            {
                case 11: return "TRANSCRIBER_TEMPLATE_2003.DOT";
                case 12: return "TRANSCRIBER_TEMPLATE_2007.DOTM";
                case 14: return "TRANSCRIBER_TEMPLATE_2010.DOTM";
                case 15: return "TRANSCRIBER_TEMPLATE_2013.DOTM";
                default: return "TRANSCRIBER_TEMPLATE_2016.DOTM";
            }
        }

        /// <summary>
        /// Stops playback if it is running, then waits 250 ms and pumps pending Windows messages
        /// before returning to the caller.
        /// </summary>
        private void StopPlayer()
        {
            if (_playerWrapper != null && _playerWrapper.PlayerAction != TranscriberPlayerWrapper.PlayerActions.Stopped)
            {
                _playerWrapper.PlayerStop();

                Thread.Sleep(250);
                System.Windows.Forms.Application.DoEvents();
            }
        }

        /// <summary>
        /// Runs the options dialog and applies only what changed. The old hot keys are read before
        /// the dialog so that their bindings can be removed before new ones are made. On OK the
        /// options are saved to file, the speaker names and latency are written to the document,
        /// which is marked unsaved, and the pedal is restarted if its settings changed.
        /// </summary>
        private void transcriberUI_ShowTranscriberOptions(object sender, EventArgs e)
        {
            ModificationFlags modified;
            HotKeysControl.HotKeys oldKeys = TranscriberOptions.HotKeys;
            if (TranscriberUi.ShowOptionsDialog(TranscriberOptions, FootPedalManager.Pedal.GetDeviceList, out modified))
            {
                TranscriberOptions.SaveOptions();
                if (modified.HasFlag(ModificationFlags.SpeakersModified))
                {
                    TranscriberUi.CreateSpeakersItems(TranscriberOptions.SpeakerNames);
                    TranscriberUi.UpdateUi(_playerWrapper.PlayerAction);
                }
                WriteDocCustProps();
                ThisDocument.Saved = false;

                if (modified.HasFlag(ModificationFlags.PedalModified))
                {
                    RefreshPedal();
                }
                if (modified.HasFlag(ModificationFlags.HotKeysModified))
                {
                    TranscriberUi.UnbindPlayerShortCuts(oldKeys);
                    TranscriberUi.CreateShortCuts();
                }
            }
        }

        private void transcriberUI_RingMode(object sender, StateEventArgs e)
        {
            try
            {
                // The UI is refreshed only when SetRingMode returns true.
                if (_playerWrapper.SetRingMode(e.State))
                {
                    TranscriberUi.UpdateUi(_playerWrapper.PlayerAction);
                }
            }
            catch (Exception ex)
            {
                Error(ex.Message + " buttonRing_Click error ", ex.Source);
            }
        }

        private void transcriberUi_RingModeChange(object sender, EventArgs e)
        {
            try
            {
                _playerWrapper.RingModeChange();
            }
            catch (Exception ex)
            {
                Error(ex.Message + " buttonRing_Click error ", ex.Source);
            }
        }

        /// <summary>
        /// Works as a toggle. A second request for forward rewinding stops it, and a request while
        /// rewinding backward switches direction. Nothing happens when no file is open.
        /// </summary>
        private void transcriberUI_RewindForward(object sender, EventArgs e)
        {
            if (!_playerWrapper.IsFileOpened)
                return;

            if (_playerWrapper.RewindState == TranscriberPlayerWrapper.RewindDirection.Forward)
            {
                SetRewindStateNone();
                return;
            }

            _playerWrapper.RewindState = TranscriberPlayerWrapper.RewindDirection.Forward;
        }

        public void SetRewindStateNone()
        {
            _playerWrapper.RewindState = TranscriberPlayerWrapper.RewindDirection.None;
        }

        /// <summary>
        /// Mirror of transcriberUI_RewindForward for the backward direction.
        /// </summary>
        private void transcriberUI_RewindBack(object sender, EventArgs e)
        {
            if (!_playerWrapper.IsFileOpened)
                return;

            if (_playerWrapper.RewindState == TranscriberPlayerWrapper.RewindDirection.Backward)
            {
                SetRewindStateNone();
                return;
            }

            _playerWrapper.RewindState = TranscriberPlayerWrapper.RewindDirection.Backward;
        }

        private void transcriberUI_RewindStepBack(object sender, EventArgs e)
        {
            _playerWrapper.RewindStepBack();
        }

        private void transcriberUI_RewindStepForward(object sender, EventArgs e)
        {
            _playerWrapper.RewindStepForward();
        }

        /// <summary>
        /// Recognition needs a bound sound file; without one a message is shown instead.
        /// </summary>
        private void transcriberUI_Recognize(object sender, EventArgs e)
        {
            if (_recognizerThread.IsBusy)
                return;
            if (!string.IsNullOrEmpty(AttachedSoundFile))
            {
                Recognize();
            }
            else
            {
                MessageBox.Show(Resources.WrongAudioFormat);
            }
        }

        private void transcriberUI_Respeaking(object sender, EventArgs e)
        {
        }

        private void transcriberUI_SetReadonlyMode(object sender, StateEventArgs e)
        {
            SetReadonlyMode(e.State);
        }

        /// <summary>
        /// Read-only mode protects the document for reading only. Any other protection type is
        /// removed first, and read-only protection is applied only once no protection is left.
        /// Leaving read-only mode removes whatever protection is present. The mode is stored on the
        /// player wrapper, and a request for the current mode returns at once.
        /// </summary>
        private void SetReadonlyMode(bool isReadonly)
        {
            try
            {
                object oMissing = Type.Missing;
                if (isReadonly == _playerWrapper.MbModePlayReadOnly) return;

                _playerWrapper.MbModePlayReadOnly = isReadonly;

                if (isReadonly)
                {
                    if (ThisDocument.ProtectionType != WdProtectionType.wdNoProtection && ThisDocument.ProtectionType != WdProtectionType.wdAllowOnlyReading)
                    {
                        ThisDocument.Unprotect(ref oMissing);
                    }

                    if (ThisDocument.ProtectionType == WdProtectionType.wdNoProtection)
                    {
                        ThisDocument.Protect(WdProtectionType.wdAllowOnlyReading, ref oMissing, ref oMissing, ref oMissing, ref oMissing);
                    }

                    _bookmarksUiLogic.CreateTempBookmarkCollection(false);
                }
                else if (ThisDocument.ProtectionType != WdProtectionType.wdNoProtection)
                {
                    ThisDocument.Unprotect(ref oMissing);
                }

                TranscriberUi.UpdateUi(_playerWrapper.PlayerAction);
            }
            catch (Exception ex)
            {
                Error(ex.Message + " InvertReadOnlyMode error", ex.Source);
            }
        }

        /// <summary>
        /// Starts playback from the right-hand bookmark position for the selection start, and a
        /// negative position means none was found. The average latency, in seconds, is added and
        /// the result clamped at zero: a bookmark at 12,000 ms with latency -2 starts at 10,000 ms.
        /// That position is also recorded as the last bookmark addition time.
        /// </summary>
        private void transcriberUI_PlayFromRightBookmark(object sender, EventArgs e)
        {
            try
            {
                int currentPos = _bookmarksUiLogic.GetRightPlayerPosForText(ThisDocument.ActiveWindow.Selection.Start);
                if (currentPos >= 0)
                {
                    currentPos += TranscriberOptions.BookmarksAverageLatency * 1000;
                    if (currentPos < 0) currentPos = 0;
                    _bookmarksUiLogic.m_nLastBmAdditionTime = currentPos;
                    _playerWrapper.SetPlayerPos(currentPos, true);
                    if (_playerWrapper.Action != TranscriberPlayerWrapper.PlayerActions.Playing)
                        _playerWrapper.PlayerPlay(true);
                }
            }
            catch (Exception ex)
            {
                Error(ex.Message + " buttonPlayFromRightBm_Click error", ex.Source);
            }
        }

        /// <summary>
        /// Same as transcriberUI_PlayFromRightBookmark, using the left-hand bookmark position for
        /// the selection start.
        /// </summary>
        private void transcriberUI_PlayFromLeftBookmark(object sender, EventArgs e)
        {
            try
            {
                int currentPos = _bookmarksUiLogic.GetLeftPlayerPosForText(ThisDocument.ActiveWindow.Selection.Start);

                if (currentPos >= 0)
                {
                    currentPos += TranscriberOptions.BookmarksAverageLatency * 1000;
                    if (currentPos < 0) currentPos = 0;
                    _bookmarksUiLogic.m_nLastBmAdditionTime = currentPos;
                    _playerWrapper.SetPlayerPos(currentPos, true);
                    if (_playerWrapper.Action != TranscriberPlayerWrapper.PlayerActions.Playing)
                        _playerWrapper.PlayerPlay(true);
                }
            }
            catch (Exception ex)
            {
                Error(ex.Message + " buttonPlayFromLeftBm_Click error", ex.Source);
            }
        }

        /// <summary>
        /// On success the player is moved to its own CurrentPosition with the second flag set.
        /// Otherwise the value handed back through the ref argument is written into the position
        /// field, replacing the rejected text.
        /// </summary>
        internal void transcriberUI_SetPlayerPosFromEdit(object sender, PositionEventArgs e)
        {
            try
            {
                int rejectedPos = e.Position;
                bool enteredProperly = _bookmarksUiLogic.ParsePlayerPosFromEdit(ref rejectedPos);
                if (enteredProperly)
                {
                    _playerWrapper.SetPlayerPos(_playerWrapper.CurrentPosition, true);
                }
                else
                {
                    TranscriberUi.PlayerPositionText = rejectedPos; // reject input
                }
            }
            catch (Exception ex)
            {
                Error(ex.Message + " SetPlayerPosFromEdit error", ex.Source);
            }
        }

        /// <summary>
        /// Stops any rewinding, then opens the bound sound file if the player has none open;
        /// playback starts only if that succeeds.
        /// </summary>
        private void transcriberUI_Play(object sender, EventArgs e)
        {
            SetRewindStateNone();

            if (!_playerWrapper.OpenSndFileIfNeed())
            {
                Logger.Info("buttonPlay_Click failed OpenSndFileIfNeed");
                return;
            }

            try
            {
                _playerWrapper.PlayerPlay(false);
            }
            catch (Exception ex)
            {
                Error(ex.Message + " buttonPlay_Click error", ex.Source);
                Error(ex);
            }
        }

        private void transcriberUI_Pause(object sender, EventArgs e)
        {
            SetRewindStateNone();
            _playerWrapper.PlayerPause(true);
        }

        /// <summary>
        /// Opening another file while recognition runs first requires the user to cancel that
        /// recognition.
        /// </summary>
        private void transcriberUI_OpenSoundFile(object sender, EventArgs e)
        {
            if (_recognizerThread.IsBusy)
            {
                if (!CancelRecognitionWithDialogBox())
                    return;
            }
            try
            {
                if (!_playerWrapper.OpenSndFile(true))
                {
                    Logger.Info("buttonOpenFile_Click failed OpenSndFile");
                }
                else
                {
                    TranscriberUi.UpdateUi(TranscriberPlayerWrapper.PlayerActions.Stopped);
                }
            }
            catch (Exception ex)
            {
                Error(ex.Message + " buttonOpenFile_Click error", ex.Source);
            }
        }

        /// <summary>
        /// Returns true only after the user confirms with OK and cancellation has been requested;
        /// the recognition may still be finishing when this returns.
        /// </summary>
        private bool CancelRecognitionWithDialogBox()
        {
            DialogResult result = 
                _transcriberUi.ShowMessageBox(Resources.RecognitionWillBeStopped,
                Resources.StopRecognition,
                MessageBoxButtons.OKCancel);
            if (result != DialogResult.OK)
                return false;
            transcriberUI_CancelRecognize(this, EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// Moves the text cursor to the place matching the current player position, adjusted by the
        /// average latency, using a fresh temporary bookmark collection, then scrolls it into view.
        /// </summary>
        private void transcriberUI_GotoText(object sender, PositionEventArgs e)
        {
            try
            {
                int currentPos = _playerWrapper.CurrentPosition;
                _bookmarksUiLogic.CreateTempBookmarkCollection(true);
                _bookmarksUiLogic.GotoText(TranscriberOptions.BookmarksAverageLatency, currentPos);
                this.TranscriberUi.AssureCursorVisible();
            }
            catch (Exception ex)
            {
                Error(ex.Message + " buttonGotoText_Click error", ex.Source);
            }
        }

        private void transcriberUI_Deaccelerate(object sender, EventArgs e)
        {
            PlayStretcher(-1);
        }

        private void transcriberUI_CancelRecognize(object sender, EventArgs e)
        {
            CancelRecognize();
        }

        private void transcriberUI_Accelerate(object sender, EventArgs e)
        {
            PlayStretcher(1);
        }

        private void transcriberUI_AboutProgram(object sender, EventArgs e)
        {
        }
    }
}
