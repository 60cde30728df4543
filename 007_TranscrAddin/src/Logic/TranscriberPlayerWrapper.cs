/*
 * Wraps the SoundPlayerViewModel that TranscriberLogic supplies and links it to the document, the
 * bookmarks and the Transcriber UI. The constructor creates a stopped rewind timer, starts a
 * background rewind thread and subscribes to the player's events. Commands such as open, play,
 * pause, stop, seek, ring, AGC, denoiser and speed go straight to the player. Player events arrive
 * on the player's thread and are re-posted through TranscriberUi.PlayerBeginInvoke; there they
 * update the shared flags, the tracked position, the file name and the UI. While RewindState is
 * set, the timer signals the rewind thread every 250 ms and the thread moves the position by one
 * second. _lock guards the state that the UI callbacks share with that thread. Dispose stops the
 * thread and unsubscribes the events.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using log4net;
using LogLib;
using SoundPlayer;
using TranscrAddin.Properties;

namespace TranscrAddin.Logic
{
    /// <summary>
    /// Each instance owns a background thread and a timer, so it must be disposed to stop them. The
    /// finalizer path does not stop them.
    /// </summary>
    [ComVisible(false)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public class TranscriberPlayerWrapper : IDisposable
    {
        private static readonly ILog Log = Logger.GetLogger("TranscriberPlayerWrapper");
        /// <summary>
        /// Guards the state shared between UI-thread callbacks and the rewind thread: the open
        /// flag, the player action, the tracked position and the rewind state. It is also held
        /// while reading the player's length.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// Milliseconds moved by each rewind tick and by each RewindStepBack or RewindStepForward
        /// call.
        /// </summary>
        private const int PLAYER_REWIND_STEP      = 1000;
        /// <summary>
        /// Timer period in milliseconds. With the 1000 ms step, holding rewind moves about 4
        /// seconds of audio per second of wall time.
        /// </summary>
        private const int PLAYER_REWIND_FREQUENCY = 250;
        public delegate void BasicPlayerHandler();

        public delegate void BasicPlayerPositionHandler(int position);

        public delegate void OpenHandler(string[] fileNameArray);

        public delegate void PlayerRingModeHandler(int mode, int head, int tail);

        public delegate void RewindChangedHandler(RewindDirection currentState);

        [ComVisible(false)]
        public enum PlayerActions
        {
            /// <summary>
            /// NotLoaded is 0; Playing, Stopped and Paused follow as 1, 2 and 3.
            /// </summary>
            NotLoaded = 0,
            Playing, Stopped, Paused
        }

        private string _fileName = "";
        private const int MINLEVEL = 15;
        /// <summary>
        /// Starts at -1000, so in read-only mode the first tracked position above 0 already passes
        /// the "more than 1000 ms after the last jump" test.
        /// </summary>
        private int       _mNLastGotoText = -1000;
        /// <summary>
        /// In read-only playback the text cursor jumps at most once per this many milliseconds of
        /// forward movement. Any backward move jumps at once.
        /// </summary>
        private const int MIN_GOTO_MSEC_PERIOD = 1000;
        private readonly TranscriberLogic _transcriberLogic;

        /// <summary>
        /// Set after a successful open and by the play, pause and open events; cleared on close.
        /// Most commands return early while it is false.
        /// </summary>
        private bool _fileIsOpened;

        /// <summary>
        /// True only after PlayerOpenFile succeeds. It is cleared at the start of each open attempt
        /// and on close, and is only read for logging.
        /// </summary>
        private bool _fileOpenedHere;

        /// <summary>
        /// Last position accepted by the position handler or set by rewind. PlayerPause uses it as
        /// the base for rewind-on-pause, and a stop resets it to 0.
        /// </summary>
        private int _mCurrentPlayerPos; //playerPos in Msec

        private int  _curLevel = -1;
        /// <summary>
        /// When true, position changes move the text cursor to the matching bookmark. When false,
        /// bookmarks are added while playing.
        /// </summary>
        internal bool MbModePlayReadOnly;
        /// <summary>
        /// True when the user chose not to bind a different sound file to the document; the file
        /// then plays without changing the document's binding.
        /// </summary>
        internal bool MbOtherSoundFileOpened;
        /// <summary>
        /// Returns null when no TranscriberLogic was given. Of the members here, only
        /// UninitPlayerEvents checks for that.
        /// </summary>
        internal SoundPlayer.SoundPlayerViewModel PlayerManager
        {
            get
            {
                if (_transcriberLogic == null)
                    return null;

                return _transcriberLogic.PlayerManager;
            }
        }

        /// <summary>
        /// Name from the last file-opened notification. A repeat of the same name is dropped.
        /// </summary>
        private string            _mStrCurFileOpened;


        private PlayerActions     _playerAction = PlayerActions.NotLoaded;
        /// <summary>
        /// Volatile because the rewind thread reads it without taking _lock.
        /// </summary>
        private volatile bool     _stopRewindThread;

        public PlayerActions Action {
            get { return _playerAction; }
        }

        internal PlayerActions PlayerAction {
            get { return _playerAction; }
        }

        private bool _bIsSaPlayerExternal;

        private int _waveOutDevID;
        private bool _disposed;

        /// <summary>
        /// The order matters. The timer must exist, stopped, before the rewind thread starts,
        /// because setting RewindState calls Change on it. Events are subscribed last; if
        /// PlayerManager is null, InitPlayerEvents logs the failure instead of throwing.
        /// </summary>
        public TranscriberPlayerWrapper(TranscriberLogic transcriberLogic)
        {
            Log.Debug("TranscriberPlayerWrapper: c..tor()");
            // Due time and period of -1 (Timeout.Infinite) keep the timer idle until RewindState
            // selects a direction.
            _rewindTimer = new System.Threading.Timer(OnRewindTimer_Tick, null, -1, -1);
            _transcriberLogic = transcriberLogic;
            InitRewindTimer();
            InitPlayerEvents();
        }

        // Properties

        internal string FileName {
            get { return _fileName; }
            set { _fileName = value;}
        }

        public bool IsFileOpened {
            get { return _fileIsOpened;}
        }

        /// <summary>
        /// Reads the player's double millisecond position and truncates it. Setting it seeks
        /// directly and does not touch the tracked position.
        /// </summary>
        public int CurrentPosition {
            get { return (int) PlayerManager.Position; }
            internal set { PlayerManager.Position = value; }
        }

        /// <summary>
        /// Does nothing for a null or blank name. Forward slashes become backslashes, e.g.
        /// "C:/rec/a.wav" becomes "C:\rec\a.wav". A failed open is reported through
        /// TranscriberLogic.Error and not thrown.
        /// </summary>
        internal void TryOpenFileIfSpecified()
        {
            if(string.IsNullOrWhiteSpace(_fileName)) return;
            _fileName = _fileName.Replace('/', '\\');
            if (!PlayerOpenFile(_fileName))
                TranscriberLogic.Error("TranscriberPlayerWrapper.CreateAndInit error couldnot open file",_fileName);
        }

        private void AssureLevelNotTooLow()
        {
           
        }

        /// <summary>
        /// nStep records how far the shutdown got, so an exception logs a suffix such as "4" or
        /// "44" to show which stage failed.
        /// </summary>
        private void CloseAndUnInit()
        {
            var nStep = 0;
            try
            {
                Log.Debug("TranscriberPlayerWrapper CloseAndUnInit");
                // The rewind thread is stopped before unsubscribing, so no rewind step runs
                // against a wrapper that no longer tracks player events.
                UninitRewindTimer();
                UninitPlayerEvents();
                nStep = 4;
                AssureLevelNotTooLow();
                nStep = 44;
                Log.Debug("CloseAndUnInit: " + _fileIsOpened + _fileOpenedHere + _bIsSaPlayerExternal);

                nStep = 6;

                if (_bIsSaPlayerExternal)
                {
                    nStep = 61;
                    //if player is external it will be closed outside
                }
                else
                {
                    nStep = 7;
                }
            }
            catch (Exception exc)
            {
                TranscriberLogic.Error(exc.Message + " CloseAndUnInit player error" + nStep, exc.Source);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            Log.InfoFormat("Disposing player...");
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// _disposed makes repeated calls do nothing. From the finalizer, disposing is false, so
        /// CloseAndUnInit and its managed clean-up are skipped.
        /// </summary>
        private void Dispose(bool disposing)
        {
            Log.Debug("Disposing TranscriberPlayerWrapper " + disposing);
            if (!_disposed)
            {
                if (disposing)
                {
                    CloseAndUnInit();
                }
                // Call the appropriate methods to clean up 
                // unmanaged resources here.
                // If disposing is false, 
                // only the following code is executed.

                _disposed = true;
            }
        }

        ~TranscriberPlayerWrapper()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            Dispose(false);
        }


        /// <summary>
        /// Clears both open flags and the attached sound file first, so any failure leaves the
        /// wrapper marked as not open. On success it reports the length, binds the file to the
        /// document and sets the flags. A false result from OpenFile returns quietly; an exception
        /// shows a message box and returns false.
        /// </summary>
        public bool PlayerOpenFile(string strFileName)
        {
            try
            {
                _fileIsOpened = false;
                _fileOpenedHere = false;
                _transcriberLogic.AttachedSoundFile = null;
                var ret = PlayerManager.OpenFile(strFileName);
                if (!ret)return false;
                // The player's length is in milliseconds, as the handler takes it.
                PlayerState_OnSetFileSize((int)PlayerManager.Length);
                _transcriberLogic.SetSndFileBoundToDocument(strFileName);
                Log.Debug("saplayer Opened file");


                _fileIsOpened = true;
                _fileOpenedHere = true;
                return true;
            }
            catch (Exception exc)
            {
                MessageBox.Show(string.Format(Resources.PlayerOpenFileError, strFileName, exc.Message));
                Log.Error("Player could not open file " + strFileName, exc);
            }
            return false;
        }

        /// <summary>
        /// Does nothing unless a file is open. Rewind is cancelled first, which stops the timer;
        /// then, under the lock, the state returns to NotLoaded and the tracked position to 0.
        /// </summary>
        public void CloseFile()
        {
            if (!_fileIsOpened) return;
            try
            {
                RewindState = RewindDirection.None;
                lock (_lock)
                {
                    _fileIsOpened = false;
                    _playerAction = PlayerActions.NotLoaded;

                    _mCurrentPlayerPos = 0;
                    CallCloseFile();
                }
            }
            catch (Exception exc)
            {
                Log.DebugFormat("CloseFile() exception: {0}", exc);
            }
    }
        private void CallPlay()
        {
            Log.Debug("saplayer play");
            PlayerManager.Play();
            Log.Debug("saplayer play ок");
        }

        private void CallCloseFile()
        {
            Log.Debug("saplayer CloseFile");
            Log.Debug("saplayer CloseFile ok");
        }

        /// <summary>
        /// Writes the rewind field directly, not through RewindState, so the timer is not changed
        /// and OnRewindChanged is not raised.
        /// </summary>
        public void CallClosePlayerFile()
        {
            _rewindState = RewindDirection.None;
            CallCloseFile();
        }

        /// <summary>
        /// Does nothing while no file is open. bJustPlay skips the bookmark step that a normal play
        /// triggers.
        /// </summary>
        internal void PlayerPlay(bool bJustPlay)
        {
            if (!_fileIsOpened) 
                return;
            
            if (bJustPlay)
            {
                CallPlay();
                return;
            }

            CallPlay();

            _transcriberLogic.BookmarksUiLogic.AddBookMarkIfNeed();
        }

        /// <summary>
        /// With rewind true and a positive RewindOnPause (seconds), seeks back from the tracked
        /// position, not from the player's live one. Example: tracked 12000 ms and 2.5 s gives
        /// 9500; tracked 1000 ms and 2.5 s gives Max(0, -1500) = 0.
        /// </summary>
        internal void PlayerPause(bool rewind)
        {
            if (!_fileIsOpened)
                return;
            try
            {
                Log.Debug("saplayer Pause");
                PlayerManager.Pause();
                Log.Debug("saplayer Pause ok");
                if (rewind && _transcriberLogic.TranscriberOptions.RewindOnPause > 0)
                {
                    SetPlayerPos(Math.Max(0,
                       _mCurrentPlayerPos -
                        (int)(_transcriberLogic.TranscriberOptions.RewindOnPause * 1000)));
                }
            }
            catch (Exception exc)
            {
                TranscriberLogic.Error(exc.Message + " Pause() error", exc.Source);
            }
        }
        /// <summary>
        /// Only the sign of i matters: positive speeds up one step, negative slows down one step,
        /// zero does nothing.
        /// </summary>
        internal void PlayerStretcher(int i)
        {
            try
            {
                if(i > 0)
                    PlayerManager.SpeedUp();
                if(i < 0)
                    PlayerManager.SpeedDown();
            }
            catch (Exception exc)
            {
                TranscriberLogic.Error(exc.Message + " PlayerStretcher() error", exc.Source);
            }
        }
        public void PlayerGain(int val)
        {
            lock (_lock)
            {
                if (!_fileIsOpened) return;
            }
        }
        /// <summary>
        /// UpdateUi gets the action current at this moment; the Stop event handler later sets
        /// Stopped and refreshes the UI again.
        /// </summary>
        internal void PlayerStop()
        {
            if(!_fileIsOpened) return;
            try
            {
                Log.Debug("saplayer Stoping...");
                PlayerManager.Stop();
                Log.Debug("saplayer Stopped ок!");
                _transcriberLogic.TranscriberUi.UpdateUi(_playerAction);
            }
            catch (Exception exc)
            {
                TranscriberLogic.Error(exc.Message + " Stop() error", exc.Source);
            }
        }
        /// <summary>
        /// With bJustSetPos true the player moves but the tracked position keeps its old value. The
        /// end-of-file handler relies on this.
        /// </summary>
        internal void SetPlayerPos(int nNewPlayerPos, bool bJustSetPos)
        {
            if (!bJustSetPos) _mCurrentPlayerPos = nNewPlayerPos;
            SetPlayerPos(nNewPlayerPos);
        }

        /// <summary>
        /// Seeks without checking whether a file is open. Any exception goes to the caller.
        /// </summary>
        internal void SetPlayerPos(int nNewPlayerPos)
        {
            Log.DebugFormat("saplayer set CurrentPos {0}", nNewPlayerPos);
            PlayerManager.Position = nNewPlayerPos;
            Log.Debug("saplayer set CurrentPos ok");
        }

        private void EnableObject(int index, bool enabled)
        {
        }

        /// <summary>
        /// Toggles the player's AGC flag and returns true whenever the toggle does not throw.
        /// </summary>
        internal bool InvertAGCMode()
        {
            PlayerManager.IsAgc = !PlayerManager.IsAgc;
            return true;
        }

        /// <summary>
        /// Written only by PlayerState_OnDenoiser.
        /// </summary>
        private bool _denoiserIsEnabled;

        internal bool InvertDenoiserMode()
        {
            PlayerManager.IsNoiseReduction = !PlayerManager.IsNoiseReduction;
            return true;
        }

        /// <summary>
        /// Returns true once the player accepts the mode, and false after logging any exception.
        /// </summary>
        internal bool SetRingMode(bool mode)
        {
            try
            {
                Log.Debug("saplayer Ring " + mode);
                PlayerManager.IsRingMode = mode;
                Log.Debug("saplayer Ring ok");
                return true;
            }
            catch (Exception exc)
            {
                TranscriberLogic.Error(exc.Message + " InvertRingMode() error " + mode, exc);
            }
            return false;
        }

        /// <summary>
        /// Reads the mode from the player itself. Setting it goes through SetRingMode, so errors
        /// are logged, not thrown.
        /// </summary>
        public bool IsRing
        {
            get { return PlayerManager.IsRingMode; }
            set { SetRingMode(value); }
        }

        /// <summary>
        /// Flips ring mode based on what the player currently reports.
        /// </summary>
        public void RingModeChange()
        {
            SetRingMode(!IsRing);
        }

        /// <summary>
        /// A sound file attached to the document overrides _fileName; with no name at all, browsing
        /// is forced. When browsing, the dialog starts at the current file's folder. Cancel returns
        /// false. Picking a different file for a document with more than two words needs
        /// confirmation, and confirming deletes the player bookmarks. Without browsing, _fileName
        /// is reopened. The result is the open flag at the end.
        /// </summary>
        internal bool OpenSndFile(bool bBrowse)
        {
            var strSoundFile = _transcriberLogic.AttachedSoundFile;
            if (!String.IsNullOrEmpty(strSoundFile))
            {
                _fileName = strSoundFile;
            }

            if (string.IsNullOrEmpty(_fileName))
            {
                bBrowse = true;
            }
            else
            {
                _fileName = _fileName.Replace('/', '\\');
            }

            string fileToOpen = "";

            // Captured before any open attempt, since PlayerOpenFile clears _fileIsOpened as its
            // first step.
            var bOpenedBefore = _fileIsOpened;

            try
            {
            if (bBrowse)
            {
                OpenFileDialog dlg = new OpenFileDialog();
                if (_fileName != "")
                {
                    dlg.InitialDirectory = Path.GetDirectoryName(_fileName);
                    dlg.FileName = Path.GetFileName(_fileName);
                }
                dlg.Filter = Resources.FileDialogFilter;
                dlg.RestoreDirectory = true;
                if (DialogResult.OK != dlg.ShowDialog())
                {
                    _transcriberLogic.TranscriberUi.SetFocusToEditor(false);
                    return false;
                }
                fileToOpen = dlg.FileName;

                    // This check also overwrites _fileName with the attached sound file, which the
                    // name comparison below then uses.
                    if (IsSubstitutingSoundFileOfNonEmptyDocument(fileToOpen))
                    {
                        if (DialogResult.OK != 
                            MessageBox.Show(
                            string.Format(Resources.FileOpenedInPlayerInsteadOfOriginal, fileToOpen, strSoundFile),
                            Resources.Transcriber,
                            MessageBoxButtons.OKCancel))
                        {
                            return false;
                        }
                        if(_transcriberLogic.BookmarksUiLogic.ThereArePlayerBookmarks())
                            _transcriberLogic.BookmarksUiLogic.DeleteAllPlayerBookmarks();
                    }
            }
            else
            {
                // When reopening the same name without browsing, the current file is closed first.
                if (_fileIsOpened)
                {
                    CallCloseFile();
                }
                fileToOpen = _fileName;
            }
                Log.Debug("Opening file " + fileToOpen);
                // Returns before opening when the chosen file is already open under the current
                // name, ignoring case; _fileName may have been replaced inside
                // IsSubstitutingSoundFile just above.
                if (_fileIsOpened && AreFilesSame(fileToOpen, _fileName)) return true;
            if (!PlayerOpenFile(fileToOpen))
            {
                MessageBox.Show(
                    string.Format(Resources.SoundOpenFailed, fileToOpen),
                    Resources.Transcriber, 
                    MessageBoxButtons.OK);

                return false;
            }
            }
            catch (Exception exc)
            {
                Log.Error(exc.Message + " OpenSndFileIfNeed error " + fileToOpen, exc);
            }

            if (bBrowse)
            {
            // Reopens the earlier file when one was open before this call and none is open now, so
            // the player is not left empty after a failed browse.
            if (bOpenedBefore && !_fileIsOpened)
            {
                _fileName = _fileName.Replace('/', '\\');
                if (!PlayerOpenFile(_fileName)) // Даже если не открылся, надо поменять CurrentFileName
                        TranscriberLogic.Error("OpenSndFileIfNeed Даже ориг. файл не открыть! ", _fileName);
            }
            }
            _transcriberLogic.TranscriberUi.SetFocusToEditor(false);
            return _fileIsOpened;
        }

        /// <summary>
        /// Skips all work when a file is already open; otherwise reopens without a dialog.
        /// </summary>
        internal bool OpenSndFileIfNeed()
        {
            if (_fileIsOpened)
                return true;
            return OpenSndFile(false);
        }

        // Player events here
        private bool InitPlayerEvents()
        {
            // nStep becomes 5 only after all five subscriptions succeed, so the logged value shows
            // whether subscribing failed. Returns false on failure.
            var nStep = 0;
            try
            {
                PlayerManager.PositionChanged += PlayerState_OnPositionChange;
                PlayerManager.PlayerPlaying += PlayerState_OnPlay;
                PlayerManager.PlayerStopping += PlayerState_OnStop;
                PlayerManager.PlayerPausing += PlayerState_OnPause;
                PlayerManager.FileOpened += PlayerState_OnOpenFile;
                nStep = 5;
            }
            catch (Exception exc)
            {
                Log.Error(exc.Message + " InitPlayerEvents error" + nStep, exc);
                return false;
            }
            return true;
        }

        private void UninitPlayerEvents()
        {
            // The null check makes shutdown work even when no TranscriberLogic or player exists.
            if (PlayerManager == null) return;
            PlayerManager.PositionChanged -= PlayerState_OnPositionChange;
            PlayerManager.PlayerPlaying -= PlayerState_OnPlay;
            PlayerManager.PlayerStopping -= PlayerState_OnStop;
            PlayerManager.PlayerPausing -= PlayerState_OnPause;
            PlayerManager.FileOpened -= PlayerState_OnOpenFile;
        }

        /// <summary>
        /// Schedules the delegate through the Transcriber UI so the handlers below touch UI and
        /// state on its thread. A failure to schedule is logged at debug level and not rethrown.
        /// </summary>
        private void PlayerBeginInvoke(Delegate _delegate)
        {
            try
            {
                _transcriberLogic.TranscriberUi.PlayerBeginInvoke(_delegate);
            }
            catch (Exception exc)
            {
                Log.Debug("PlayerBeginInvoke ", exc);
            }
        }

        private void PlayerState_OnRingSize(int sizeMs)
        {
        }

        /// <summary>
        /// Runs on the player's thread with a double millisecond position. Changes within the same
        /// whole second are ignored: 12300 to 12900 both give 12 and are dropped, while 12900 to
        /// 13100 passes. Updates are also dropped while the document is saving or the logic is not
        /// initialised.
        /// </summary>
        private void PlayerState_OnPositionChange(double d)
        {
            int pos;
            // Unchecked, so an out-of-range double does not raise an overflow exception here.
            unchecked {pos = (int) d;}
            try
            {
                if (_mCurrentPlayerPos == (pos)) 
                    return;
                if ((_mCurrentPlayerPos)/1000 == (pos)/1000)
                    return;
                if (_transcriberLogic.AppEvents.m_bSaving)
                {
                    Log.Debug("OnPositionChange canceled because m_bSaving " + pos);
                    return;
                }   
                if (!_transcriberLogic.IsInited())
                {
                    Log.Debug("OnPositionChange canceled because !IsInited() " + pos);
                    return;
                }
            }catch (Exception exc)
            {
                    Log.Error("PlayerState_OnPositionChange error ", exc);
                    return;
            }
            // pos is captured now, but the tracked position is updated only when the UI thread
            // runs this delegate.
            PlayerBeginInvoke(new MethodInvoker(() =>
            {
                // str marks the last step reached and appears in the error log to locate a
                // failure.
                var str = 0;
                try
                {
                    _mCurrentPlayerPos = pos;
                    _transcriberLogic.TranscriberUi.PlayerPositionText = _mCurrentPlayerPos / 1000;
                    str = 3;
                    _transcriberLogic.TranscriberUi.SetFocusToEditor(false);
                    str = 4;
                    if (MbModePlayReadOnly)
                    {
                        str = 5;
                        // Example: last jump at 5000 ms. Position 5800 does not jump, 6100 jumps,
                        // and 3000 jumps because it is behind the last jump.
                        if (_mCurrentPlayerPos > _mNLastGotoText + MIN_GOTO_MSEC_PERIOD 
                            || _mCurrentPlayerPos < _mNLastGotoText)
                        {
                            str = 6;
                            _mNLastGotoText = _mCurrentPlayerPos;
                            str = 7;
                            _transcriberLogic.BookmarksUiLogic.GotoText(
                                _transcriberLogic.TranscriberOptions.BookmarksAverageLatency, pos);
                            _transcriberLogic.TranscriberUi.AssureCursorVisible();
                        }
                    }
                    else
                    {
                        str = 8;
                        // Bookmarks are added automatically only while the state is Playing.
                        if (_playerAction == PlayerActions.Playing)
                        {
                            str = 9;
                            _transcriberLogic.BookmarksUiLogic.AddBookMarkIfNeed();
                        }
                    }
                }catch (Exception exc)
                {
                    Log.Error(exc.Message + " PlayerState_OnPositionChange error " + str + " " +exc.StackTrace);
                }
            } ));
        }
        /// <summary>
        /// The position is read on the player's thread before marshalling and is used only for the
        /// log line.
        /// </summary>
        private void PlayerState_OnPause()
        {
            var pos = PlayerManager.Position;
            PlayerBeginInvoke(new MethodInvoker(() =>
            {
                try
                {
                    Log.Debug("OnPause ! " + pos);
                    _fileIsOpened = true;
                    // Marks Paused and keeps the tracked position, unlike a stop.
                    PlayingStopped(true);

                    _transcriberLogic.TranscriberUi.SetFocusToEditor(true);
                }
                catch (Exception exc)
                {
                    Log.Debug("PlayerState_OnPause ", exc);
                }
            })
                );
        }

        private void PlayerState_OnVolumeChange(int left, int right)
        {
            PlayerBeginInvoke(new MethodInvoker(() =>
            {
                _transcriberLogic.TranscriberUi.SetFocusToEditor(true);
            })
                );
        }

        private void PlayerState_OnGainBalance(int gain, int balance)
        {
            _curLevel = gain;
        }

        private void PlayerState_OnMonitor(bool enabled, int channelID)
        {
            Log.Debug("OnMonitor " + enabled);
        }

        /// <summary>
        /// Ordinal, case-insensitive, with no path normalisation: "C:\A.wav" matches "c:\a.WAV",
        /// but "C:/a.wav" does not match "C:\a.wav".
        /// </summary>
        internal static bool AreFilesSame(string strFile1, string strFile2)
        {
            return strFile1.Equals(strFile2, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A document of two words or fewer is treated as empty, so swapping files there needs no
        /// confirmation.
        /// </summary>
        internal bool IsSubstitutingSoundFileOfNonEmptyDocument(String strNewFile)
        {
            return (_transcriberLogic.ThisDocument.Words.Count > 2 && IsSubstitutingSoundFile(strNewFile));
        }

        /// <summary>
        /// Reloads _fileName from the attached sound file. The result is false when nothing is
        /// attached or the attached file does not exist, and true when the new name differs. An
        /// exception shows a message and also returns true, so callers treat the case as a
        /// substitution.
        /// </summary>
        internal bool IsSubstitutingSoundFile(string strNewFile)
        {
            try
            {
                _fileName = _transcriberLogic.AttachedSoundFile;
                if (_fileName == "") return false;
                if (!File.Exists(_fileName)) return false;
                return !AreFilesSame(_fileName, strNewFile);
            }
            catch (Exception exc)
            {
                _transcriberLogic.TranscriberUi.ShowMessageBox(string.Format(Resources.IsSubstitutingSoundFileError, exc.Message),
                    exc.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return true;
        }
        private void FileOpened(string strFileOpened)
        {
            Log.DebugFormat("FileOpened");
            try
            {
                if (strFileOpened.StartsWith("file:///"))
                {
                    strFileOpened = strFileOpened.Substring("file:///".Length);
                }

                if (strFileOpened.StartsWith("file://"))
                {
                    strFileOpened = strFileOpened.Substring("file:".Length);
                    strFileOpened = strFileOpened.Replace('/', '\\');
                }

                MbOtherSoundFileOpened = false;

                // "No" keeps the document's existing binding and marks the file as foreign. "Yes"
                // deletes the player bookmarks and rebinds the document below.
                if (IsSubstitutingSoundFileOfNonEmptyDocument(strFileOpened))
                {
                    if (DialogResult.No ==
                        _transcriberLogic.TranscriberUi.ShowMessageBox(
                        string.Format(Resources.FileOpenedInPlayerInsteadOfOriginal, strFileOpened, _fileName),
                        Resources.NonCorrespondingSoundFileOpened, MessageBoxButtons.YesNo))
                    {
                        MbOtherSoundFileOpened = true;
                    }
                    else if (_transcriberLogic.BookmarksUiLogic.ThereArePlayerBookmarks())
                        _transcriberLogic.BookmarksUiLogic.DeleteAllPlayerBookmarks();
                }

                if (!MbOtherSoundFileOpened)
                {
                    _transcriberLogic.SetSndFileBoundToDocument(strFileOpened);
                    // Marks the document unsaved so the new sound-file binding gets saved with it.
                    _transcriberLogic.ThisDocument.Saved = false;
                }

                // The tooltip is built before _fileName is replaced on the next line, so it names
                // the file the document is bound to.
                string strTT = MbOtherSoundFileOpened ? 
                    string.Format(Resources.NonCorrespondingSoundFileOpenedTT, _fileName) : Resources.SoundFileTT;
                _fileName = strFileOpened;
                _transcriberLogic.TranscriberUi.SetSoundFileName(_fileName, strTT, true);
                Log.Debug("Opened " + _fileName);
                _playerAction = PlayerActions.Stopped;
                _transcriberLogic.TranscriberUi.UpdateUi(_playerAction);
                
            }
            catch (Exception exc)
            {
                Log.Error(exc);
                _transcriberLogic.TranscriberUi.ShowMessageBox(string.Format(Resources.FileOpenedError, exc.Message),
                    exc.Source, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The open flag is set before the duplicate check, so a repeated notification still marks
        /// the file open but skips FileOpened and its prompts.
        /// </summary>
        private void PlayerState_OnOpenFile(string strArray)
        {
            PlayerBeginInvoke(new MethodInvoker(() =>
            {
                try
                {
                    string[] names = {strArray};
                    _fileIsOpened = true;
                    if (names.Length > 0)
                    {
                        string strFileOpened = names[0];
                        if (strFileOpened == _mStrCurFileOpened)
                        {
                            Log.Warn("Notification on opening '"+strFileOpened+"' is repeated and skipped");
                            return;
                        }
                        _mStrCurFileOpened = strFileOpened;
                        Log.Debug("PlayerState_OnOpenFile " + strFileOpened);
                        FileOpened(strFileOpened);
                    }
                    else
                    {
                        _transcriberLogic.TranscriberUi.ShowMessageBox(Resources.PlayerStateOnOpenFileNoFile, Resources.PlayerOpenFileError, 
                            MessageBoxButtons.OK);
                    }

                    _transcriberLogic.TranscriberUi.SetFocusToEditor(true);
                }
                catch (Exception exc)
                {
                    Log.Error(exc);
                    _transcriberLogic.TranscriberUi.ShowMessageBox(
                        string.Format(Resources.PlayerStateOnOpenFileError, exc.Message),
                        exc.Source,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
                ));
        }

        private void PlayerState_OnCloseFile()
        {
            PlayerBeginInvoke(new MethodInvoker(() =>
            {
                try
                {
                    _fileIsOpened = false;
                    _fileOpenedHere = false;

                    MbOtherSoundFileOpened = false;
                    Log.Debug("OnClose");
                    _fileName = _transcriberLogic.AttachedSoundFile;
                    _mStrCurFileOpened = string.Empty;
                    _transcriberLogic.TranscriberUi.SetSoundFileName(_fileName, Resources.SoundFileNotOpened, false);
                    _transcriberLogic.TranscriberUi.SetFileSize(string.Empty);
                    _transcriberLogic.TranscriberUi.UpdateUi(_playerAction);
                    RewindState = RewindDirection.None;
                    _playerAction = PlayerActions.NotLoaded;
            }catch (Exception exc)
            {
                    Log.Debug("PlayerState_OnCloseFile ", exc);
                }
            })
                );
        }

        /// <summary>
        /// Formats the length for the UI. 3725500 ms gives 3725 s, 1 h, remainder 125 s, 2 min, 5
        /// s, which selects the hours format with (3725, 5, 2, 1). 95000 ms gives the minutes
        /// format with (95, 35, 1); anything under 60 s uses the seconds format.
        /// </summary>
        private void PlayerState_OnSetFileSize(int fileSizeMs)
        {
            PlayerBeginInvoke(new MethodInvoker(() =>
            {
                Log.DebugFormat("OnSetFileSize {0}", fileSizeMs);
                try
                {
                    lock (_lock)
                    {
                        _maxPosMs = fileSizeMs;
                        
                        int totalSeconds = fileSizeMs/1000;
                        int posHours = totalSeconds/3600;
                        int posSeconds = totalSeconds - posHours*3600;
                        int posMins = posSeconds/60;
                        posSeconds -= posMins*60;

                        string strText;
                        
                        if (posHours > 0)
                        {
                            strText = string.Format(
                                Resources.PlayingPosTThours, totalSeconds, posSeconds, posMins, posHours);
                        }
                        else if (posMins > 0)
                        {
                            strText = string.Format(
                                Resources.PlayingPosTTminutes,
                                totalSeconds, posSeconds, posMins);
                        }else
                        {
                            strText = string.Format(
                                Resources.PlayingPosTTseconds, totalSeconds);
                        }
                        _transcriberLogic.TranscriberUi.SetFileSize(strText);
                    }
                }
                catch (Exception exc)
                {
                    Log.Warn("TranscriberPlayerWrapper.PlayerState_OnSetFileSize", exc);
                }
            })
                );
        }

        private void PlayerState_OnRing(bool mode, int hogh, int low)
        {
            PlayerBeginInvoke(new MethodInvoker(() =>
            {
                try
                {
                    IsRing = mode;
                }
                catch (Exception exc)
                {
                    Log.Debug("PlayerState_OnRing ", exc);
                }
            })
                );
        }

        private void PlayerState_OnBegConf()
        {
            Log.Debug("OnBeginConf");
        }


        private int _maxPosMs;
        /// <summary>
        /// Truncated length of the loaded file in milliseconds, read from the player under _lock.
        /// </summary>
        public int MaxPosMs
        {
            get
            {
                lock (_lock)
                {
                    return (int)PlayerManager.Length;
                }
            }
        }

        /// <summary>
        /// Clears the end-of-file flag, marks Playing, refreshes the UI and adds a bookmark if
        /// needed. The position is logged only.
        /// </summary>
        private void PlayerState_OnPlay()
        {
            var pos = PlayerManager.Position;
            PlayerBeginInvoke(new MethodInvoker(() =>
            {
                try
                {
                    _isEndOfFile = false;
                    Log.DebugFormat("PlayerState_OnPlay {0}", pos);
                    _fileIsOpened = true;
                    _playerAction = PlayerActions.Playing;
                    _transcriberLogic.TranscriberUi.UpdateUi(_playerAction);
                    _transcriberLogic.TranscriberUi.SetFocusToEditor(true);
                    _transcriberLogic.BookmarksUiLogic.AddBookMarkIfNeed();
                }
                catch (Exception exc)
                {
                    Log.Debug("PlayerState_OnPlay ", exc);
                }
            })
                );
        }

        private void PlayerState_OnEndConf()
        {
            PlayerBeginInvoke(new MethodInvoker(() =>
            {
                try
                {
                    if (_fileName == "")
                    {
                        _fileName = _transcriberLogic.AttachedSoundFile;
                    }
                    _transcriberLogic.TranscriberUi.SetFocusToEditor(true);
                }
                catch (Exception exc)
                {
                    Log.Debug("PlayerState_OnEndConf ", exc);
                }
            })
                );
        }

        /// <summary>
        /// The position is captured on the player's thread and passed to OnStop subscribers after
        /// rewind is cancelled and the state is set.
        /// </summary>
        private void PlayerState_OnStop()
        {
            var positionMs = (int) PlayerManager.Position;
            PlayerBeginInvoke(new MethodInvoker(() =>
            {
                try
                {
                    RewindState = RewindDirection.None;
                    lock (_lock)
                    {
                        State(_isEndOfFile);
                        _isEndOfFile = false;
                    }

                    PlayingStopped(false);

                    _transcriberLogic.TranscriberUi.SetFocusToEditor(true);
                    if(OnStop != null)
                        OnStop(positionMs);
                }
                catch (Exception exc)
                {
                    Log.Error("TranscriberPlayerWrapper.PlayerState_OnStop", exc);
                }
                finally
                {
                    Log.Debug("END TranscriberPlayerWrapper.PlayerState_OnStop");
                }
            }));
        }
        /// <summary>
        /// Pause keeps the tracked position. Stop resets it and the displayed seconds to 0.
        /// </summary>
        private void PlayingStopped(bool bPaused)
        {
            _playerAction = bPaused ? PlayerActions.Paused : PlayerActions.Stopped;
            if (!bPaused)
            {
                _mCurrentPlayerPos = 0;
                _transcriberLogic.TranscriberUi.PlayerPositionText = 0;
            }
            _transcriberLogic.TranscriberUi.UpdateUi(_playerAction);
        }

        /// <summary>
        /// Sets Paused or Stopped from the flag; the tracked position is reset only for Stopped.
        /// </summary>
        private void State(bool bPaused)
        {
            _playerAction = (bPaused ? PlayerActions.Paused : PlayerActions.Stopped);

            if (!bPaused && _playerAction != PlayerActions.Paused)
            {
                _mCurrentPlayerPos = 0;
            }
        }

        private readonly AutoResetEvent _mEventStateAgcChanged = 
            new AutoResetEvent(false);
        private bool _mStateAgc;

        /// <summary>
        /// Only object index 2 is handled. It signals _mEventStateAgcChanged and stores whether cmd
        /// equals 1 in _mStateAgc; every other index is ignored.
        /// </summary>
        private void PlayerState_OnObject(int objIndex, int cmd)
        {
            try
            {
                switch (objIndex)
                {
                    case 2:
                        {
                            _mEventStateAgcChanged.Set();
                            _mStateAgc = (cmd == 1);
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
            catch (Exception exc)
            {
                Log.Warn("TranscriberPlayerWrapper.PlayerState_OnObject", exc);
            }
        }

        private void PlayerState_OnStretcher(int speed)
        {
            PlayerBeginInvoke(new MethodInvoker(() =>
            {
                try
                {
                    _transcriberLogic.TranscriberUi.SetFocusToEditor(true);
                }
                catch (Exception exc)
                {
                    Log.Error("TranscriberPlayerWrapper.PlayerState_OnStretcher", exc);
                }
            })
                );
        }

        private void PlayerState_OnSpeechSearch(int threshold)
        {
        }

        private void PlayerState_OnAgc(int coefficient)
        {
            PlayerBeginInvoke(new MethodInvoker(() =>
            {
                if (_transcriberLogic != null)
                {
                    _transcriberLogic.TranscriberUi.SetFocusToEditor(true);
                }
            })
                );
        }

        /// <summary>
        /// Any non-zero mode counts as enabled.
        /// </summary>
        private void PlayerState_OnDenoiser(int mode, int depth)
        {
            _denoiserIsEnabled = !(mode == 0);
        }

        /// <summary>
        /// Acts only while a rewind is running. It pauses and parks the player 300 ms before the
        /// end when the length is at least 500 ms (60000 gives 59700; 400 stays 400). The tracked
        /// position is left unchanged, and _isEndOfFile is set for the following stop.
        /// </summary>
        private void PlayerState_OnEndOfFile()
        {
            PlayerBeginInvoke(new MethodInvoker(() =>
            {
                try
                {
                    lock (_lock)
                    {
                        if (_rewindState != RewindDirection.None)
                        {
                            var nPos = ((MaxPosMs >= 500) ? (MaxPosMs - 300) : MaxPosMs);
                            PlayerPause(false);
                            SetPlayerPos(nPos, true);
                            _playerAction = PlayerActions.Paused;
                            _isEndOfFile = true;
                        }
                    }
                    _transcriberLogic.TranscriberUi.SetFocusToEditor(true);
                }
                catch (Exception exc)
                {
                    Log.Warn("TranscriberPlayerWrapper.PlayerState_OnEndOfFile", exc);
                }
            }));
        }


        #region REWIND
        [ComVisible(false)]
        public enum RewindDirection
        {
            /// <summary>
            /// None stops the rewind timer; the other values start it.
            /// </summary>
            None = 0,
            Forward,
            Backward
        }
        /// <summary>
        /// Set when a rewind reaches the end of the file; the play and stop handlers clear it.
        /// </summary>
        private bool _isEndOfFile;

        /// <summary>
        /// Fires on a thread-pool thread and only signals _rewindEvent. The actual seek happens on
        /// _rewindThread.
        /// </summary>
        private readonly System.Threading.Timer _rewindTimer;

        /// <summary>
        /// Background thread, so it does not keep the process alive if disposal never runs.
        /// </summary>
        private Thread _rewindThread;
        /// <summary>
        /// Auto-reset, so ticks that arrive before the thread wakes merge into a single rewind
        /// step.
        /// </summary>
        private readonly AutoResetEvent _rewindEvent = new AutoResetEvent(false);

        private RewindDirection _rewindState = RewindDirection.None;

        /// <summary>
        /// The setter returns early for an unchanged value. Otherwise it restarts the timer with
        /// due time 0, so the first step runs at once and then every 250 ms; None disables the
        /// timer with -1. OnRewindChanged is raised outside the lock.
        /// </summary>
        public RewindDirection RewindState
        {
            get
            {
                lock(_lock)
                {
                    return _rewindState;
                }
            }
            set
            {
                if (_rewindState == value) return;
                lock (_lock)
                {
                _rewindEvent.Reset();
                    _rewindState = value;
                    var dueTime = _rewindState == RewindDirection.None ? -1 : 0;
                    var period = _rewindState == RewindDirection.None ? -1 : PLAYER_REWIND_FREQUENCY;

                    _rewindTimer.Change(dueTime, period);
                    _rewindEvent.Reset();
                }
                if (OnRewindChanged != null)
                    OnRewindChanged(_rewindState);
                
                Log.DebugFormat("TranscriberPlayerWrapper.RewindState.Set {0}", value);
            }
        }

        /// <summary>
        /// Only wakes the rewind thread, so the timer callback never blocks on _lock.
        /// </summary>
        private void OnRewindTimer_Tick(object state)
        {
            _rewindEvent.Set();
        }

        private void InitRewindTimer()
        {
            _rewindThread = new Thread(RewindThreadFunction){IsBackground = true};
            _rewindThread.Start();
        }

        /// <summary>
        /// Sets the stop flag before signalling, so the woken thread exits instead of rewinding.
        /// The thread gets 500 ms to finish before it is aborted.
        /// </summary>
        private void UninitRewindTimer()
        {
            _stopRewindThread = true;
            _rewindEvent.Set();

            _rewindTimer.Dispose();
            if (!_rewindThread.Join(millisecondsTimeout: 500))
            {
                _rewindThread.Abort();
            }
        }

        /// <summary>
        /// Waits for each signal and performs one rewind step per wake-up until _stopRewindThread
        /// is seen. Interrupt and abort exceptions end the loop with a debug log.
        /// </summary>
        private void RewindThreadFunction()
        {
            Log.Debug("BEGIN TranscriberPlayerWrapper.RewindThreadFunction");
            try
            {
                while (true)
                {
                    _rewindEvent.WaitOne();
                    if (_stopRewindThread)
                    {
                        break;
                    }
                        DoRewindFunction();
                }
            }
            catch (ThreadInterruptedException exc)
            {
                Log.Debug("Прервали выполнение потока", exc);
            }
            catch (ThreadAbortException exc)
            {
                Log.Debug("Прервали выполнение потока", exc);
            }
            catch (Exception exc)
            {
                Log.Error(exc);
            }
            Log.Debug("END TranscriberPlayerWrapper.RewindThreadFunction");
        }

        /// <summary>
        /// Runs one step under _lock and does nothing when no file is open or no direction is set.
        /// Backward from 5000 gives 4000, and from 700 it clamps to 0. Forward with length 60000
        /// from 58000 gives 59000, and from 59500 it goes to 60000. A position past the length is
        /// only logged.
        /// </summary>
        private void DoRewindFunction()
        {
                    try
                    {
                        lock (_lock)
                        {
                if (!_fileIsOpened) return;
                if (_rewindState == RewindDirection.None) return;
                        var dMaxPosition = MaxPosMs;
                        var dPlayerPos = CurrentPosition;

                        var dNeededPos = dPlayerPos;

                        if (dMaxPosition < dPlayerPos)
                        {
                            Log.Debug("Перемотка невозможна");
                            return;
                        }

                        if (_rewindState == RewindDirection.Backward)
                        {
                            if (dNeededPos - PLAYER_REWIND_STEP >= 0)
                            {
                                dNeededPos -= PLAYER_REWIND_STEP;
                            }
                            else
                            {
                                dNeededPos = 0;
                            }
                        }
                        else if (_rewindState == RewindDirection.Forward)
                        {
                            if (dMaxPosition - dPlayerPos > PLAYER_REWIND_STEP)
                            {
                                dNeededPos += PLAYER_REWIND_STEP;
                            }
                            else
                            {
                                dNeededPos = dMaxPosition;
                            }
                        }

                                if (_rewindState != RewindDirection.None)
                                {
                                    // Passes false so the tracked position follows the rewind, and
                                    // a later rewind-on-pause starts from the new spot.
                                    SetPlayerPos(dNeededPos, false);
                                }
                        }
                    }
                    catch (Exception exc)
                    {
                        Log.Error(exc);
                    }
                }
        public event PlayerRingModeHandler OnRingMode;

        #endregion

        public event BasicPlayerHandler OnInitialized;

        public event OpenHandler OnOpen;

        public event BasicPlayerHandler OnClose;

        public event BasicPlayerHandler OnEndOfFile;

        public event BasicPlayerPositionHandler OnChangePosition;

        public event BasicPlayerPositionHandler OnSetFileSize;

        public event BasicPlayerPositionHandler OnPlay;

        /// <summary>
        /// Raised from the stop handler on the UI thread with the millisecond position read when
        /// the stop event arrived.
        /// </summary>
        public event BasicPlayerPositionHandler OnStop;

        public event BasicPlayerPositionHandler OnPause;

        /// <summary>
        /// Raised by the RewindState setter after each real change, with the new direction.
        /// </summary>
        public event RewindChangedHandler OnRewindChanged;

        public event BasicPlayerPositionHandler OnStrecher;

        public void StepBack()
        {
            PlayerManager.StepBack();
        }

        /// <summary>
        /// Moves back one rewind step directly on the player. No bounds check or open-file check is
        /// made here.
        /// </summary>
        public void RewindStepBack()
        {
            PlayerManager.Position -= PLAYER_REWIND_STEP;
        }

        /// <summary>
        /// Moves forward one rewind step directly on the player. No bounds check or open-file check
        /// is made here.
        /// </summary>
        public void RewindStepForward()
        {
            PlayerManager.Position += PLAYER_REWIND_STEP;
        }
    }
}
