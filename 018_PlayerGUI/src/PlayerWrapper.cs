/*
 * Connects one audio output device's player component to a shared player control. The constructor
 * opens the component for a device, subscribes to its callbacks and to the control's button,
 * slider and oscillogram events, then loads and applies stored settings. Component callbacks
 * record a PlayerFormState and push matching state to the control, through its Invoke* methods or
 * through BeginInvoke onto the UI thread. Most control events carry a device index and act only
 * when it equals this wrapper's device id. Rewinding runs on a background thread that a timer
 * wakes, moving the position in fixed steps under a shared lock. Dispose stops that thread first
 * and then detaches every handler.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading;
using CLIWrapper;
using ErrorsHandling;
using LogLib;
using NetUIResources;

namespace PlayerGUI
{
    /// <summary>
    /// ComVisible(false) keeps this class out of COM type export. SuppressUnmanagedCodeSecurity
    /// skips the per-call stack walk for unmanaged calls made from it.
    /// </summary>
    [ComVisible(false)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public class PlayerWrapper : IDisposable
    {
        private static readonly log4net.ILog Log = LogLib.Logger.GetLogger();
        /// <summary>
        /// Distance one rewind step moves the position. DoRewindFunction compares it against the
        /// distance to either end of the file before stepping.
        /// </summary>
        private const int PLAYER_REWIND_STEP = 1000; //## 1000 ms
        /// <summary>
        /// Period of the rewind timer. With a 1000 ms step every 250 ms, rewinding covers about
        /// 4000 ms of audio per second of wall time.
        /// </summary>
        private const int PLAYER_REWIND_FREQUENCY = 250; //## ms
        /// <summary>
        /// Gates whether position reports from the component move the control's slider. It is
        /// cleared while the user holds the position slider, so reports do not fight the drag.
        /// </summary>
        private bool PositionChangedByEventEnabled
        {
            get
            {
                // CompareExchange with the same value as comparand and replacement never changes
                // the field; it is used only as an atomic read of the stored 0 or 1.
                return (Interlocked.CompareExchange(ref _PositionChangedByEventEnabled, 1, 1) == 1) ? true : false;
            }
            set
            {
                int val = 0;
                if (value == true) val = 1;
                // Stores 1 for true and 0 for false. Exchange keeps the write atomic against reads
                // from component callback threads.
                Interlocked.Exchange(ref _PositionChangedByEventEnabled, val);
            }
        }
        /// <summary>
        /// Returns the last recorded form state without locking. Callbacks, UI handlers and the
        /// rewind setter all write the field this property reads.
        /// </summary>
        internal PlayerFormState PlayerState
        {
            get
            {
                return _PlayerFormState;
            }
        }
        public int WavOutDevID
        {
            get
            {
                return mWaveOutDevID;
            }
        }
        #region PlayerComponent
        /// <summary>
        /// Control that receives every state update and raises the user events handled below. Most
        /// of its events pass a device index, which is compared with mWaveOutDevID.
        /// </summary>
        UCPlayer                                            ucPlayer;
        private PlayerCase                                  PlayerComponent;
        private PlayerFormState                             _PlayerFormState;
        /// <summary>
        /// Backing int for PositionChangedByEventEnabled, where 1 means enabled. It is an int so
        /// that Interlocked can operate on it.
        /// </summary>
        private int                                         _PositionChangedByEventEnabled;
        private int                                         _ReadyClosed;
        /// <summary>
        /// Output device this wrapper plays on. It also serves as the filter that decides whether a
        /// control event targets this wrapper.
        /// </summary>
        private int                                         mWaveOutDevID;
        internal PlayerSettingsObject                       _PlayerSettingsObject;

        // события CLIWrapper.PlayerCase ==================================================
        OnBegConfEventHandler       m_OnBegConfEventHandler;
        /// <summary>
        /// Each component handler is kept in a field so that UninstallComEvents can remove the
        /// exact delegate instance that was added.
        /// </summary>
        OnEndConfEventHandler       m_OnEndConfEventHandler;
        OnOpenEventHandler          m_OnOpenEventHandler;
        OnCloseEventHandler         m_OnCloseEventHandler;
        OnPlayEventHandler          m_OnPlayEventHandler;
        OnStopEventHandler          m_OnStopEventHandler;
        OnPauseEventHandler         m_OnPauseEventHandler;
        OnSetFileSizeEventHandler   m_OnSetFileSizeEventHandler;
        OnPositionChangeEventHandler m_OnPositionChangeEventHandler;
        OnLevelChangedEventHandler  m_OnLevelChangedEventHandler;
        OnGainBalanceEventHandler   m_OnGainBalanceEventHandler;
        OnRingEventHandler          m_OnRingEventHandler;
        OnRingSizeEventHandler      m_OnRingSizeEventHandler;
        OnMixerEventHandler         m_OnMixerEventHandler;
        OnSpeechSearchEventHandler  m_OnSpeechSearchEventHandler;
        OnObjectEventHandler        m_OnObjectEventHandler;
        OnStretcherEventHandler     m_OnStretcherEventHandler;
        OnAgcEventHandler           m_OnAgcEventHandler;
        OnDenoiserEventHandler      m_OnDenoiserEventHandler;
        OnEndOfFileEventHandler     m_OnEndOfFileEventHandler;
        OnMixerChannelsCounterEventHandler m_OnMixerChannelsCounterEventHandler;
        OnMixerChannelsLevelEventHandler   m_OnMixerChannelsLevelEventHandler;
        // ===============================================================================
        #endregion PlayerComponent
        string      _Title      = "";
        /// <summary>
        /// Title and date text that PlayFile passes to the control whenever playback starts. Both
        /// start empty.
        /// </summary>
        string      _DateTime   = "";
        /// <summary>
        /// Construction throws if the device cannot be opened or its initial state cannot be read.
        /// The error is shown to the user before it is rethrown.
        /// </summary>
        public PlayerWrapper( UCPlayer _ucPlayer, int waveoutdevid, string waveoutdevdescr )
        {
            Log.DebugFormat("PlayerWrapper: waveoutdevid={0} waveoutdevdescr={1}", waveoutdevid, waveoutdevdescr);

            ucPlayer = _ucPlayer;
            // This is the only subscription made before the device is opened, and the only one the
            // finalizer removes.
            ucPlayer.EventOnTrackChecked += new UCPlayer.OnChecked(ucPlayer_EventOnTrackChecked);
            _PlayerSettingsObject   = new PlayerSettingsObject(this);
            
            // Position reports are enabled from the start, so the slider follows playback until
            // the user grabs it.
            PositionChangedByEventEnabled = true;

            try
            {
                PlayerCaseFactory opter = new PlayerCaseFactory();
                // Minus one selects the factory's default device. For example, -1 stores whatever
                // GetDefaultDevNum returns, while 2 is stored as 2.
                if (waveoutdevid == -1)//по умолчанию
                {
                    mWaveOutDevID = opter.GetDefaultDevNum();
                }
                else
                {
                    mWaveOutDevID = waveoutdevid;
                }
                // The control is put into the no-file state before the component exists.
                // ApplyNewStateFromComponent touches only ucPlayer and the state field.
                _PlayerFormState = PlayerFormState.FileNotLoaded;
                ApplyNewStateFromComponent(PlayerWrapper.PlayerFormState.FileNotLoaded, 0, mWaveOutDevID);
                // PlayerComponent is assigned here. Every later step in the constructor depends on
                // it being set.
                PlayerComponent = opter.OpenWaveOutInstance(mWaveOutDevID);
                // Starts the rewind thread and creates the timer in its stopped state. Rewinding
                // does nothing until RewindState is set.
                InitRewindTimer();
            }
            catch (Exception ex)
            {
                // Without a specific device or a description, the generic message is shown.
                // Otherwise the resource text is formatted with the device description so the user
                // sees which device failed.
                if (waveoutdevid == -1 || waveoutdevdescr == null)
                {
                    PlayerError.ShowDefaultWavOutDeviceError("PlayerWrapperNoOutputDevice");
                    Log.Error("PlayerWrapperNoOutputDevice", ex);
                }
                else
                {
                    PlayerError.ShowDefaultWavOutDeviceError(
                        string.Format(NetUIResources.ResStringLoader.LoadString("PlayerWrapperInvalidOutputDevice"), waveoutdevdescr));
                    Log.Error(string.Format(NetUIResources.ResStringLoader.LoadString("PlayerWrapperInvalidOutputDevice"), waveoutdevdescr), ex);
                }
                // The exception is rethrown, so the caller never receives a half-built wrapper and
                // must handle the failure itself.
                throw;
            }

            #region install CLIWrapper.PlayerCase events
            // Component handlers are attached only after the first try succeeds, because
            // PlayerComponent is null until OpenWaveOutInstance returns.
            m_OnBegConfEventHandler = new OnBegConfEventHandler(PlayerState_OnBegConf);
            PlayerComponent.OnBegConf += m_OnBegConfEventHandler;

            m_OnEndConfEventHandler = new OnEndConfEventHandler(PlayerState_OnEndConf);
            PlayerComponent.OnEndConf += m_OnEndConfEventHandler;

            m_OnOpenEventHandler = new OnOpenEventHandler( PlayerState_OnOpenFile);
            PlayerComponent.OnOpenFile += m_OnOpenEventHandler;

            m_OnCloseEventHandler = new OnCloseEventHandler( PlayerState_OnCloseFile);
            PlayerComponent.OnCloseFile += m_OnCloseEventHandler;

            m_OnPlayEventHandler = new OnPlayEventHandler( PlayerState_OnPlay);
            PlayerComponent.OnPlay += m_OnPlayEventHandler;

            m_OnStopEventHandler = new OnStopEventHandler( PlayerState_OnStop);
            PlayerComponent.OnStop += m_OnStopEventHandler;

            m_OnPauseEventHandler = new OnPauseEventHandler( PlayerState_OnPause);
            PlayerComponent.OnPause += m_OnPauseEventHandler;

            m_OnSetFileSizeEventHandler = new OnSetFileSizeEventHandler(PlayerState_OnSetFileSize);
            PlayerComponent.OnSetFileSize += m_OnSetFileSizeEventHandler;

            m_OnPositionChangeEventHandler = new OnPositionChangeEventHandler( PlayerState_OnPositionChange);
            PlayerComponent.OnPositionChange += m_OnPositionChangeEventHandler;

            m_OnLevelChangedEventHandler = new OnLevelChangedEventHandler( PlayerState_OnVolumeChange);
            PlayerComponent.OnLevelChanged += m_OnLevelChangedEventHandler;

            m_OnGainBalanceEventHandler = new OnGainBalanceEventHandler( PlayerState_OnGainBalance);
            PlayerComponent.OnGainBalance += m_OnGainBalanceEventHandler;

            m_OnRingEventHandler = new OnRingEventHandler( PlayerState_OnRing);
            PlayerComponent.OnRing += m_OnRingEventHandler;

            m_OnRingSizeEventHandler = new OnRingSizeEventHandler( PlayerState_OnRingSize);
            PlayerComponent.OnRingSize += m_OnRingSizeEventHandler;

            m_OnMixerEventHandler = new OnMixerEventHandler( PlayerState_OnMixer);
            PlayerComponent.OnMixer += m_OnMixerEventHandler;

            m_OnMixerChannelsCounterEventHandler = new OnMixerChannelsCounterEventHandler(PlayerState_OnMixerChannelsCounter);
            PlayerComponent.OnMixerChannelsCounter += m_OnMixerChannelsCounterEventHandler;

            m_OnSpeechSearchEventHandler = new OnSpeechSearchEventHandler( PlayerState_OnSpeechSearch);
            PlayerComponent.OnSpeechSearch += m_OnSpeechSearchEventHandler;

            m_OnObjectEventHandler = new OnObjectEventHandler( PlayerState_OnObject);
            PlayerComponent.OnObject += m_OnObjectEventHandler;

            m_OnStretcherEventHandler = new OnStretcherEventHandler( PlayerState_OnStretcher);
            PlayerComponent.OnStretcher += m_OnStretcherEventHandler;

            m_OnAgcEventHandler = new OnAgcEventHandler( PlayerState_OnAgc);
            PlayerComponent.OnAgc += m_OnAgcEventHandler;

            m_OnDenoiserEventHandler = new OnDenoiserEventHandler( PlayerState_OnDenoiser);
            PlayerComponent.OnDenoiser += m_OnDenoiserEventHandler;

            m_OnEndOfFileEventHandler = new OnEndOfFileEventHandler(PlayerState_OnEndOfFile);
            PlayerComponent.OnEndOfFile += m_OnEndOfFileEventHandler;

            m_OnMixerChannelsLevelEventHandler = new OnMixerChannelsLevelEventHandler(PlayerState_OnMixerChannelsLevel);
            PlayerComponent.OnMixerChannelsLevel += m_OnMixerChannelsLevelEventHandler;
            #endregion

            #region install UIPlayer events
            // A new delegate is created for each subscription. UninstallUCPlayerEvents can still
            // remove them, because delegate equality compares target and method.
            ucPlayer.OnStopButtonClick          += new UCPlayer.delegateOnClickButton(ucPlayer_OnStopButtonClick);
            ucPlayer.OnPositionMouseDown        += new UCPlayer.delegateOnClickButton(ucPlayer_OnPositionMouseDown);
            ucPlayer.OnPositionMouseUp          += new UCPlayer.delegateOnPositionMouseUp(ucPlayer_OnPositionMouseUp);
            ucPlayer.OnCloseButtonClick         += new UCPlayer.delegateOnClickButton(ucPlayer_OnCloseButtonClick);
            ucPlayer.OnRingClick                += new UCPlayer.delegateOnRingClick(ucPlayer_OnRingClick);
            ucPlayer.OnVolumeScroll             += new UCPlayer.delegateOnVolumeScroll(ucPlayer_OnVolumeScroll);
            ucPlayer.OnBalanceSettingChanged    += new UCPlayer.delegateOnBalanceSettingChanged( ucPlayer_OnBalanceSettingChanged);
            ucPlayer.OnMixerChanged             += new UCPlayer.delegateOnMixerChanged(ucPlayer_OnMixerChanged);
            ucPlayer.OnAruChanged               += new UCPlayer.delegateOnAruChanged(ucPlayer_OnAruChanged);
            ucPlayer.OnSpeechSearchEnabled      += new UCPlayer.delegateOnSpeechSearchEnabled(ucPlayer_OnSpeechSearchEnabled);
            ucPlayer.OnStretcherChanged         += new UCPlayer.delegateOnStretcherChanged(ucPlayer_OnStretcherChanged);
            ucPlayer.OnDenoiserEnabled  += new UCPlayer.delegateOnDenoiserEnabled(ucPlayer_OnDenoiserEnabled);
            ucPlayer.OnSettingsButtonClicked  += new UCPlayer.delegateOnSettingsButtonClicked(ucPlayer_OnSettingsButtonClicked);
            ucPlayer.OnPropertyClicked        += new UCPlayer.delegateOnPropertyClicked(ucPlayer_OnPropertyClicked);

            // A change in the oscillogram's agent selection is routed to Mixer_OnApply.
            ucPlayer.oscillogramViewer.OnAgentSelectionChange += new OscillogramBuilder
                .OscilloBox.AgentSelectionChangeDlg(oscillogramViewer_OnAgentSelectionChange);

            #endregion install events

            try
            {
                // These queries run only after every handler is attached. Moving them above the
                // subscriptions would leave any events they raise unhandled.
                PlayerComponent.GetPlayerState();
                PlayerComponent.GetStateObjects();
                // Settings are read from the user profile's player settings image. OnClosing
                // writes them back to the same place.
                _PlayerSettingsObject.Load(global::UserProfile.Config.Instance._PlayerSettingsImage);
            }
            catch (Exception ex)
            {
                if (waveoutdevid == -1 || waveoutdevdescr == null)
                {
                    PlayerError.ShowDefaultWavOutDeviceError("PlayerWrapperNoOutputDevice");
                    Log.Error("PlayerWrapperNoOutputDevice", ex);
                }
                else
                {
                    PlayerError.ShowDefaultWavOutDeviceError(
                        string.Format(NetUIResources.ResStringLoader.LoadString("PlayerWrapperInvalidOutputDevice"), waveoutdevdescr));
                    Log.Error(string.Format(NetUIResources.ResStringLoader.LoadString("PlayerWrapperInvalidOutputDevice"), waveoutdevdescr), ex);
                }
                throw;
            }

            try
            {
                // Applying settings is kept in a separate try. A failure here is only traced, and
                // construction still completes.
                _PlayerSettingsObject.Apply();
            }
            catch (Exception ex) 
            {
                System.Diagnostics.Trace.WriteLine("_PlayerSettingsObject.Load apply: " + ex.Message);
            }
        }

        /// <summary>
        /// Checking a track in the control refreshes the mixer without resetting mute.
        /// </summary>
        void ucPlayer_EventOnTrackChecked()
        {
            RefreshMixer(false);
        }

        void oscillogramViewer_OnAgentSelectionChange(OscillogramBuilder.OscilloBox.PhonogramDescriptorCollection _agent)
        {
            Mixer_OnApply();
        }

        /// <summary>
        /// The finalizer removes the track-checked subscription and calls Dispose(false). That call
        /// only sets DisposedFlag, so handlers, the timer and the rewind thread are released only
        /// by an explicit Dispose.
        /// </summary>
        ~PlayerWrapper()
        {
            try
            {
                ucPlayer.EventOnTrackChecked -= new UCPlayer.OnChecked(ucPlayer_EventOnTrackChecked);
                Dispose(false);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Persists the current settings into the user profile image. The constructor loads from
        /// that same image.
        /// </summary>
        public void OnClosing()
        {
            _PlayerSettingsObject.Save(global::UserProfile.Config.Instance._PlayerSettingsImage);
        }

        public PlayerCase Player
        {
            get
            {
                return PlayerComponent;
            }
        }

        /// <summary>
        /// Removes each component subscription using its stored delegate. It then clears the
        /// fields, so a second call would subtract null, which leaves an event unchanged.
        /// </summary>
        private void UninstallComEvents()
        {
            PlayerComponent.OnBegConf       -= m_OnBegConfEventHandler;
            PlayerComponent.OnEndConf       -= m_OnEndConfEventHandler;
            PlayerComponent.OnOpenFile      -= m_OnOpenEventHandler;
            PlayerComponent.OnCloseFile     -= m_OnCloseEventHandler;
            PlayerComponent.OnPlay          -= m_OnPlayEventHandler;
            PlayerComponent.OnStop          -= m_OnStopEventHandler;
            PlayerComponent.OnPause         -= m_OnPauseEventHandler;
            PlayerComponent.OnSetFileSize   -= m_OnSetFileSizeEventHandler;
            PlayerComponent.OnPositionChange-= m_OnPositionChangeEventHandler;
            PlayerComponent.OnLevelChanged  -= m_OnLevelChangedEventHandler;
            PlayerComponent.OnGainBalance   -= m_OnGainBalanceEventHandler;
            PlayerComponent.OnRing          -= m_OnRingEventHandler;
            PlayerComponent.OnRingSize      -= m_OnRingSizeEventHandler;
            PlayerComponent.OnMixer         -= m_OnMixerEventHandler;
            PlayerComponent.OnMixerChannelsCounter -= m_OnMixerChannelsCounterEventHandler;
            PlayerComponent.OnSpeechSearch  -= m_OnSpeechSearchEventHandler;
            PlayerComponent.OnObject        -= m_OnObjectEventHandler;
            PlayerComponent.OnStretcher     -= m_OnStretcherEventHandler;
            PlayerComponent.OnAgc           -= m_OnAgcEventHandler;
            PlayerComponent.OnDenoiser      -= m_OnDenoiserEventHandler;
            PlayerComponent.OnEndOfFile     -= m_OnEndOfFileEventHandler;
            PlayerComponent.OnMixerChannelsLevel -= m_OnMixerChannelsLevelEventHandler;
            //обнуляем делегаты
            m_OnBegConfEventHandler = null;
            m_OnEndConfEventHandler = null;
            m_OnOpenEventHandler = null;
            m_OnCloseEventHandler = null;
            m_OnPlayEventHandler = null;
            m_OnStopEventHandler = null;
            m_OnPauseEventHandler = null;
            m_OnSetFileSizeEventHandler = null;
            m_OnPositionChangeEventHandler = null;
            m_OnLevelChangedEventHandler = null;
            m_OnGainBalanceEventHandler = null;
            m_OnRingEventHandler = null;
            m_OnRingSizeEventHandler = null;
            m_OnMixerEventHandler = null;
            m_OnMixerChannelsCounterEventHandler = null;
            m_OnSpeechSearchEventHandler = null;
            m_OnObjectEventHandler = null;
            m_OnStretcherEventHandler = null;
            m_OnAgcEventHandler = null;
            m_OnDenoiserEventHandler = null;
            m_OnEndOfFileEventHandler = null;
            m_OnMixerChannelsLevelEventHandler = null;
        }

        /// <summary>
        /// Mirrors the subscriptions the constructor made on the control and its oscillogram
        /// viewer.
        /// </summary>
        private void UninstallUCPlayerEvents()
        {
            ucPlayer.OnStopButtonClick      -= new UCPlayer.delegateOnClickButton(ucPlayer_OnStopButtonClick);
            ucPlayer.OnPositionMouseDown    -= new UCPlayer.delegateOnClickButton(ucPlayer_OnPositionMouseDown);
            ucPlayer.OnPositionMouseUp      -= new UCPlayer.delegateOnPositionMouseUp(ucPlayer_OnPositionMouseUp);
            ucPlayer.OnCloseButtonClick     -= new UCPlayer.delegateOnClickButton(ucPlayer_OnCloseButtonClick);
            ucPlayer.OnRingClick            -= new UCPlayer.delegateOnRingClick(ucPlayer_OnRingClick);
            ucPlayer.OnVolumeScroll         -= new UCPlayer.delegateOnVolumeScroll(ucPlayer_OnVolumeScroll);
            ucPlayer.OnBalanceSettingChanged-= new UCPlayer.delegateOnBalanceSettingChanged(ucPlayer_OnBalanceSettingChanged);
            ucPlayer.OnMixerChanged         -= new UCPlayer.delegateOnMixerChanged(ucPlayer_OnMixerChanged);
            ucPlayer.OnAruChanged           -= new UCPlayer.delegateOnAruChanged(ucPlayer_OnAruChanged);
            ucPlayer.OnSpeechSearchEnabled  -= new UCPlayer.delegateOnSpeechSearchEnabled(ucPlayer_OnSpeechSearchEnabled);
            ucPlayer.OnStretcherChanged     -= new UCPlayer.delegateOnStretcherChanged(ucPlayer_OnStretcherChanged);
            ucPlayer.OnDenoiserEnabled      -= new UCPlayer.delegateOnDenoiserEnabled(ucPlayer_OnDenoiserEnabled);
            ucPlayer.OnSettingsButtonClicked-= new UCPlayer.delegateOnSettingsButtonClicked(ucPlayer_OnSettingsButtonClicked);
            ucPlayer.OnPropertyClicked -= new UCPlayer.delegateOnPropertyClicked(ucPlayer_OnPropertyClicked);

            ucPlayer.oscillogramViewer.OnAgentSelectionChange -= new OscillogramBuilder
                .OscilloBox.AgentSelectionChangeDlg(oscillogramViewer_OnAgentSelectionChange);
        }

        #region IDisposable Members

        //
        //## реализация интерфейса IDisposable для обеспечения правильной работы GC
        //
        public void Dispose()
        {
            // Runs the full cleanup path and then suppresses finalization, so the finalizer cannot
            // run Dispose(false) afterwards.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Set after the first Dispose on either path. Later calls to Dispose then do nothing.
        /// </summary>
        internal bool DisposedFlag;
        /// <summary>
        /// With disposing false, only the flag is set; every release step below runs only for an
        /// explicit Dispose.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (DisposedFlag == false)
            {
                if (disposing == true)
                {
                    Log.DebugFormat("PlayerWrapper: Disposing PlayerState for Device: {0}.", mWaveOutDevID);

                    try
                    {
                        // The rewind timer and thread are stopped before handlers are removed, so
                        // no rewind step runs against a component that is being detached.
                        UninitRewindTimer();

                        Log.DebugFormat("PlayerWrapper: Uninstalling Com Events for Device: {0}.", mWaveOutDevID);
                        UninstallUCPlayerEvents();
                        UninstallComEvents();
                    }
                    catch (Exception exception)
                    {
                        // A failure while detaching handlers is only logged. The component
                        // reference is still dropped below.
                        Log.ErrorFormat("PlayerWrapper: Uninstalling Com Events error for Device {0}: {1}.", mWaveOutDevID, exception.Message);
                    }

                    Log.DebugFormat("PlayerWrapper: Releasing Com Object for Device: {0}.", mWaveOutDevID);
                    // Dropping the reference makes the wrapper unusable afterwards. Any handler
                    // that still touches PlayerComponent would throw, and most of them catch and
                    // report that.
                    PlayerComponent = null;

                    Log.DebugFormat("PlayerWrapper: Dispose for Device {0} completed successfully.", mWaveOutDevID);
                }
                DisposedFlag = true;
            }
        }
        #endregion IDisposable Members

        /// <summary>
        /// Called from a non-UI thread, it re-invokes itself synchronously on the control's thread
        /// and returns. The second call then takes the direct path.
        /// </summary>
        private void StopPlayer()
        {
            if (ucPlayer != null)
            {
                if (ucPlayer.InvokeRequired)
                {
                    ucPlayer.Invoke(new Action(StopPlayer));
                    return;
                }
                ucPlayer.StopClose();
            }
        }

        /// <summary>
        /// Uses the same synchronous marshal-and-return pattern as StopPlayer, passing the title
        /// and date through to the control's thread.
        /// </summary>
        private void SetPlayerTitle(string _title, string _dateTime)
        {
            if (ucPlayer != null)
            {
                if (ucPlayer.InvokeRequired)
                {
                    ucPlayer.Invoke(new Action<string, string>(SetPlayerTitle), new object[] { _title, _dateTime });
                    return;
                }
                ucPlayer.SetTitle(_title, _dateTime);
            }
        }

        /// <summary>
        /// Rewind can start only in Played or Rewinding. In FileNotLoaded, rewind steps return at
        /// once and ring clicks are ignored; ring clicks are also ignored in FileOpenedStopped.
        /// </summary>
        internal enum PlayerFormState
        { 
            FileNotLoaded       = 0,    // не доступны все команды, доступно только меню открыть файл
            FileOpenedStopped   = 1,    // = Stop доступны все команды, запуск проигрывания запускает проигрывание с начала файла, пауза невозможна
            FileOpenedPaused    = 2,    // = Pause доступны все команды, запуск проигрывания запускает проигрывание с текущей позиции, пауза не изменяет позицию 
            FileOpenedPlayed    = 3,     // = Play доступны все команды для работы с муксером
            FileOpenedRewinding = 4     // проигрываниem, включена перемотка
        }
        /// <summary>
        /// Перемотка
        /// </summary>
        /// <param name="currentState">Current Rewind State</param>
        public delegate void RewindChangedHandler(RewindDirection currentState);
        /// <summary>
        /// Raised from the RewindState setter after the lock is released. It may therefore run on
        /// the rewind thread or on a component callback thread.
        /// </summary>
        public event RewindChangedHandler OnRewindChanged;

        #region Обработчики событий плеера
        /// <summary>
        /// Выставление фигурков
        /// </summary>

        private void ApplyNewStateFromComponent(PlayerFormState playerFormState, int pos, int waveoutdevid)
        {
            Log.DebugFormat("PlayerWrapper::ApplyNewStateFromComponent pos={0} waveoutdevid={1}", pos, waveoutdevid);

            // The control is updated first and the field second, so the field changes only if the
            // control call did not throw.
            ucPlayer.InvokeApplyNewStateFromComponent(playerFormState, pos, waveoutdevid);
            _PlayerFormState    = playerFormState;
        }

        /// <summary>
        /// Метод вызывается при каждом переключении пользователем окон проигрывателей.
        /// </summary>
        public void OnPlayerWrapperSelectedChange()
        {
            // Asks the component to report its player state and object states again. Errors are
            // shown to the user and logged rather than thrown.
            try
            {
                Log.DebugFormat("PlayerWrapper::OnPlayerWrapperSelectedChange:GetPlayerState");
                PlayerComponent.GetPlayerState();
                Log.DebugFormat("PlayerWrapper::OnPlayerWrapperSelectedChange:GetStateObjects");
                PlayerComponent.GetStateObjects();
            }
            catch (Exception _ex)
            {
                PlayerError.ShowDefaultWavOutDeviceError();
                Log.Error("PlayerWrapper::OnPlayerWrapperSelectedChange", _ex);
            }
        }

        #region Exersize events
        void PlayerState_OnRingSize(Int32 sizeMs)
        {
            try
            {
                Log.DebugFormat("PlayerWrapper::PlayerState_OnRingSize sizeMs={0}", sizeMs);
                // A zero ring size is ignored, and no settings update is posted for it.
                if (sizeMs == 0)
                    return;
                InvokeRingSize(sizeMs);
            }
            catch (ObjectDisposedException) { }
        }

        internal void InvokeRingSize(int sizeMs)
        {
            Log.DebugFormat("PlayerWrapper::InvokeRingSize sizeMs={0} mWaveOutDevID={1}", sizeMs, mWaveOutDevID);
            UCPlayer.delegatePositionChange delegatePositionChange = MakeRingSize;
            object[] _params = new object[] { sizeMs, mWaveOutDevID };
            // BeginInvoke queues MakeRingSize on the control's thread and returns without waiting.
            // The device id travels along as the second argument.
            ucPlayer.BeginInvoke(delegatePositionChange, _params);
        }

        private void MakeRingSize(int sizeMs, int waveoutdevid)
        {
            Log.DebugFormat("PlayerWrapper::MakeRingSize sizeMs={0}, waveoutdevid={1}", sizeMs, waveoutdevid);
            try
            {
                // Runs on the UI thread, so the settings object reacts to the new ring size there.
                // Its failures are logged at debug level only.
                _PlayerSettingsObject.ProcessOnSettingsChanged();
            }
            catch (Exception ex) 
            {
                Log.Debug(ex);
            }


        }

        private void PlayerState_OnPause(int pos)
        {
            try
            {
                System.Diagnostics.Trace.WriteLine("OnPause " + pos.ToString());
                Log.DebugFormat("PlayerWrapper::PlayerState_OnPause:ApplyNewStateFromComponent pos={0} mWaveOutDevID={1}", pos, mWaveOutDevID);
                // Pausing cancels any active rewind before the paused state is recorded.
                SetRewindStateNone();
                ApplyNewStateFromComponent(PlayerFormState.FileOpenedPaused, pos, mWaveOutDevID);
            }
            catch (ObjectDisposedException)
            {
            	// Приложение может закрываться - в этом случае пока не обрабатываем исключ
            }
        }
        #endregion Exersize events

        private void PlayerState_OnVolumeChange(int left, int right)
        {
            Log.DebugFormat("PlayerWrapper::PlayerState_OnVolumeChange left={0} right={1} mWaveOutDevID={2}", left, right, mWaveOutDevID);
            try
            {
                // Forwards left and right levels to the control. A disposed control during
                // shutdown is tolerated.
                ucPlayer.InvokeLevelChange(left, right, mWaveOutDevID);
            }
            catch (ObjectDisposedException) { }
        }

        private void PlayerState_OnGainBalance(int Gain, int Balance)
        {
            try
            {
                Log.DebugFormat("PlayerWrapper::PlayerState_OnGainBalance Gain={0} Balance={1} mWaveOutDevID={2}", Gain, Balance, mWaveOutDevID);
                // The control is updated directly, and then ChangeVolumeBalance is queued as well
                // so the settings object can react on the UI thread.
                ucPlayer.InvokeChangeVolumeBalance(Gain, Balance, mWaveOutDevID);
                InvokeChangeVolumeBalance(Gain, Balance);
            }
            catch (ObjectDisposedException)
            {
            	// Приложение может закрываться - в этом случае пока не обрабатываем исключение
            }
        }

        public void InvokeChangeVolumeBalance(int volume, int balance)
        {
            Log.DebugFormat("PlayerWrapper::InvokeChangeVolumeBalance volume={0} balance={1} mWaveOutDevID={2}", volume, balance, mWaveOutDevID);
            UCPlayer.delegateInvokeChangeVolumeBalance d = new UCPlayer.delegateInvokeChangeVolumeBalance(ChangeVolumeBalance);
            object[] _params = new object[] { volume, balance, mWaveOutDevID };
            // The parameter array must match ChangeVolumeBalance's three ints in order: volume,
            // balance and device id.
            ucPlayer.BeginInvoke(d, _params);
        }

        /// <summary>
        /// Смена громкости-баланса
        /// </summary>
        /// <param name="volume">Громкость</param>
        /// <param name="balance">Баланс</param>
        private void ChangeVolumeBalance(int volume, int balance, int waveoutdevid)
        {
            Log.DebugFormat("PlayerWrapper::ChangeVolumeBalance volume={0} balance={1} mWaveOutDevID={2}", volume, balance, mWaveOutDevID);

            try
            {
                System.Diagnostics.Trace.WriteLine("ChangeVolumeBalance: " + balance.ToString());
                // Lets the settings object pick up the new gain and balance. Any exception is
                // logged and swallowed.
                _PlayerSettingsObject.ProcessOnSettingsChanged();
            }
            catch (Exception ex)
            {
                Log.Debug(ex);
            }
        }

        /// <summary>
        /// Отображается текущая позиция воспроизвдимого файла от плеера. 
        /// </summary>
        /// <param name="pos">текущая позиция</param>
        private void PlayerState_OnPositionChange(int pos)
        {
            Log.DebugFormat("PlayerWrapper::PlayerState_OnPositionChange pos={0} mWaveOutDevID={1}", pos, mWaveOutDevID);

            try
            {
                System.Diagnostics.Trace.WriteLine("OnPositionChange " + pos.ToString());
                // Skipped while the user drags the slider. The mouse-up handler re-enables it
                // after moving to the chosen position.
                if (PositionChangedByEventEnabled == true )  ucPlayer.InvokePositionChange(pos, mWaveOutDevID);
            }
            catch (ObjectDisposedException)
            {
            	// Приложение может закрываться - в этом случае пока не обрабатываем исключение
            }

        }
        #endregion обработчики событий плеера
        #region Ring
        
        #endregion

        #region core events
        private void PlayerState_OnOpenFile(object strArray)
        {
            Log.DebugFormat("PlayerWrapper::PlayerState_OnOpenFile");
            string[] _strArray = (string[])strArray;
            int _cnt = _strArray.Length;

            System.Diagnostics.Trace.WriteLine("OnOpen");
        }

        private void PlayerState_OnCloseFile()
        {
            try
            {
                Log.DebugFormat("PlayerWrapper::PlayerState_OnCloseFile");
                System.Diagnostics.Trace.WriteLine("OnClose");

                // Closing the file stops rewind and returns to position 0 in the no-file state.
                // This disables rewind and ring handling.
                SetRewindStateNone();
                ApplyNewStateFromComponent(PlayerFormState.FileNotLoaded, 0, mWaveOutDevID);
            }
            catch (ObjectDisposedException)
            {
            	// Приложение может закрываться - в этом случае пока не обрабатываем исключение
            }
        }

        /// <summary>
        /// Passes the total file size to the control. The rewind code takes the upper bound from
        /// the component's MaxPos.
        /// </summary>
        private void PlayerState_OnSetFileSize(Int32 size)
        {
            try
            {
                Log.DebugFormat("PlayerWrapper::PlayerState_OnSetFileSize size={0} mWaveOutDevID={1}", size, mWaveOutDevID);
                System.Diagnostics.Trace.WriteLine("Player::OnSetFileSize = " + size.ToString());
                ucPlayer.InvokeSetFileSize(size, mWaveOutDevID);
            }
            catch (ObjectDisposedException)
            {
            	// Приложение может закрываться - в этом случае пока не обрабатываем исключение
            }
        }

        private void PlayerState_OnRing ( bool mode, int hogh, int low )
        {
            try
            {
                Log.DebugFormat("PlayerWrapper::PlayerState_OnRing mode={0} hogh={1} low={2} mWaveOutDevID={3}", mode, hogh, low, mWaveOutDevID);
                // Only the on/off mode reaches the control's ring button; the two bounds are
                // logged but not forwarded.
                ucPlayer.InvokeSetRingButtonImage(mode, mWaveOutDevID);
            }
            catch (ObjectDisposedException)
            {
            	// Приложение может закрываться - в этом случае пока не обрабатываем исключение
            }
        }

        /// <summary>
        /// Returns 1 only when _ReadyClosed holds 1; every other value reads as 0. The same
        /// CompareExchange read pattern is used as in PositionChangedByEventEnabled.
        /// </summary>
        public int ReadyClosed
        {
            get
            {
                if (Interlocked.CompareExchange(ref _ReadyClosed, 1, 1) == 1)
                    return 1;
                return 0;
            }
        }

        private void PlayerState_OnBegConf()
        {
            Log.DebugFormat("PlayerWrapper::PlayerState_OnBegConf mWaveOutDevID={0}", mWaveOutDevID);
            System.Diagnostics.Trace.WriteLine("OnBeginConf");
        }

        private void PlayerState_OnPlay(int pos)
        {
            try
            {
                Log.DebugFormat("PlayerWrapper::PlayerState_OnPlay pos={0 }mWaveOutDevID={1}", pos, mWaveOutDevID);
			    System.Diagnostics.Trace.WriteLine("OnPlay " + pos.ToString());
                // Records Played, which is one of the two states that allow RewindState to be
                // switched on.
                ApplyNewStateFromComponent(PlayerWrapper.PlayerFormState.FileOpenedPlayed, pos, mWaveOutDevID);
            }
            catch (ObjectDisposedException)
            {
            	// Приложение может закрываться - в этом случае пока не обрабатываем исключение
            }
        }

        private void PlayerState_OnEndConf()
        {
            try
            {
                Log.DebugFormat("PlayerWrapper::PlayerState_OnEndConf mWaveOutDevID={0}", mWaveOutDevID);
                // Controls stay disabled when no file is loaded and are enabled in every other
                // state.
                if (_PlayerFormState == PlayerFormState.FileNotLoaded)
                    ucPlayer.InvokeEnableControls( false, mWaveOutDevID );
                else
                    ucPlayer.InvokeEnableControls( true, mWaveOutDevID );

                System.Diagnostics.Trace.WriteLine("OnEndConf");
            }
            catch (ObjectDisposedException)
            {
            	// Приложение может закрываться - в этом случае пока не обрабатываем исключение
            }
        }

        private void PlayerState_OnStop(int pos)
        {
            try
            {
                Log.DebugFormat("PlayerWrapper::PlayerState_OnStop pos={0} mWaveOutDevID={1}", pos, mWaveOutDevID);
                System.Diagnostics.Trace.WriteLine("OnStop " + pos.ToString());

                // As on pause, any rewind is cancelled before the stopped state is recorded.
                SetRewindStateNone();
                ApplyNewStateFromComponent(PlayerFormState.FileOpenedStopped, pos, mWaveOutDevID);
            }
            catch (ObjectDisposedException)
            {
            	// Приложение может закрываться - в этом случае пока не обрабатываем исключение
            }
        }

        void PlayerState_OnObject(int objIndex, int cmd)
        {
            try
            {
                Log.DebugFormat("PlayerWrapper::PlayerState_OnObject objIndex={0} cmd={1} mWaveOutDevID={2}", objIndex, cmd, mWaveOutDevID);
                // Passes the object index and command through to the control, which updates that
                // object's button.
                ucPlayer.InvokeObjectEnabled(objIndex, cmd, mWaveOutDevID);
            }
            catch (ObjectDisposedException)
            {
            	// Приложение может закрываться - в этом случае пока не обрабатываем исключение
            }
        }

        void PlayerState_OnStretcher(int speed)
        {
            try
            {
                Log.DebugFormat("PlayerWrapper::PlayerState_OnStretcher speed={0} mWaveOutDevID={1}", speed, mWaveOutDevID);
                // Passes the speed value reported by the component through to the control's
                // stretcher display.
                ucPlayer.InvokeChangeStretcherK(speed, mWaveOutDevID);
            }
            catch (ObjectDisposedException)
            {
            	// Приложение может закрываться - в этом случае пока не обрабатываем исключение
            }
        }

        void PlayerState_OnMixer(int _channel_id, bool _mute, bool _solo, int _left, int _right)
        {
            try
            {
                Log.DebugFormat("PlayerWrapper::PlayerState_OnMixer _channel_id={0} _mute={1} _solo={2} _left={3} _right={4} mWaveOutDevID={5}", _channel_id, _mute, _solo, _left, _right, mWaveOutDevID);
                // Passes one channel's mute, solo and left/right levels through to the control.
                ucPlayer.InvokeMixer(_channel_id, _mute, _solo, _left, _right, mWaveOutDevID);
            }
            catch (ObjectDisposedException)
            {
            	// Приложение может закрываться - в этом случае пока не обрабатываем исключение
            }
        }

        void PlayerState_OnSpeechSearch(int threshold)
        {

        }

        void PlayerState_OnAgc(int coefficient)
        {

        }

        void PlayerState_OnDenoiser(int mode, int depth)
        {

        }

        #endregion core events

        #region UIPlayer events
        /// <summary>
        /// Seeks the component to the given position. It is used for slider releases and by every
        /// rewind step, so on the rewind thread errors also reach the user as a device error
        /// dialog.
        /// </summary>
        internal void OnPositionMove(int pos)
        {
            try
            {
                PlayerComponent.CurrentPos = pos;
            }
            catch (Exception ex)
            {
                PlayerError.ShowDefaultWavOutDeviceError();
                Log.Error("PlayerWrapper::OnPositionMove", ex);
            }
        }

        private void ucPlayer_OnBalanceSettingChanged(int val)
        {
            try
            {
                // Balance goes straight to the component; the component's balance callback then
                // reports the result.
                PlayerComponent.Balance = val;
            }
            catch (Exception ex)
            {
                PlayerError.ShowDefaultWavOutDeviceError();
                Log.Error("PlayerWrapper::ucPlayer_OnBalanceSettingChanged", ex);
            }
        }

        private void ucPlayer_OnMixerChanged(int cmd)
        {
        }

        private void ucPlayer_OnRingClick(bool currentRingEnabled, int PlayerWrapperSelectedIndex)
        {
            // Ring toggling is ignored when no file is loaded or playback is stopped, whatever the
            // device index.
            if (_PlayerFormState == PlayerFormState.FileNotLoaded || _PlayerFormState == PlayerFormState.FileOpenedStopped)
                return;

            if (PlayerWrapperSelectedIndex == mWaveOutDevID)
            {
                try
                {
                    // If ring is currently off, RingOn switches it on; otherwise Ring(false, 0, 0)
                    // switches it off. The button image is then set to the opposite of the
                    // incoming flag.
                    if (currentRingEnabled == false)
                        PlayerComponent.RingOn();
                    else
                        PlayerComponent.Ring(false, 0, 0);
                    ucPlayer.InvokeSetRingButtonImage(!currentRingEnabled, mWaveOutDevID);
                }
                catch (Exception ex)
                {
                    PlayerError.ShowDefaultWavOutDeviceError();
                    Log.Error("PlayerWrapper::ucPlayer_OnRingClick", ex);
                }
            }
        }

        private void ucPlayer_OnStopButtonClick(int PlayerWrapperSelectedIndex)
        {
            if (PlayerWrapperSelectedIndex == mWaveOutDevID)
            {
                try
                {
                    PlayerComponent.Stop();
                    ucPlayer.SetPlayButtonCaption(true);
                    // The stopped state is recorded here directly, without waiting for the
                    // component's stop callback, which records the same state.
                    _PlayerFormState = PlayerFormState.FileOpenedStopped;
                }
                catch (Exception ex)
                {
                    PlayerError.ShowDefaultWavOutDeviceError();
                    Log.Error("PlayerWrapper::ucPlayer_OnStopButtonClick", ex);
                }
            }
        }

        private void ucPlayer_OnPositionMouseDown(int PlayerWrapperSelectedIndex)
        {
            if (PlayerWrapperSelectedIndex == mWaveOutDevID)
            {
                // Suspends slider updates from position reports while the mouse button is held on
                // the position control.
                PositionChangedByEventEnabled = false;
            }
        }

        private void ucPlayer_OnPositionMouseUp(int pos, int PlayerWrapperSelectedIndex)
        {
            if (PlayerWrapperSelectedIndex == mWaveOutDevID) 
            {
                // The seek happens before reports are re-enabled, so a stale report cannot move
                // the slider back first.
                OnPositionMove(pos);
                PositionChangedByEventEnabled = true;
            }
        }

        private void ucPlayer_OnCloseButtonClick(int PlayerWrapperSelectedIndex)
        {
            if (PlayerWrapperSelectedIndex == mWaveOutDevID) 
            {
                try
                {
                    // Closing goes through the component; the close callback then resets the form
                    // state and cancels rewind.
                    PlayerComponent.CloseFile();
                }
                catch (Exception ex)
                {
                    PlayerError.ShowDefaultWavOutDeviceError();
                    Log.Error("PlayerWrapper::ucPlayer_OnCloseButtonClick", ex);
                }
            }
        }

        private void ucPlayer_OnVolumeScroll(int pos, int PlayerWrapperSelectedIndex)
        {
            if (PlayerWrapperSelectedIndex == mWaveOutDevID)
            {
                try
                {
                    // The scroll position is sent as the component's gain without scaling.
                    PlayerComponent.Gain = pos;
                }
                catch (Exception ex)
                {
                    PlayerError.ShowDefaultWavOutDeviceError();
                    Log.Error("PlayerWrapper::ucPlayer_OnVolumeScroll", ex);
                }
            }
        }

        void ucPlayer_OnAruChanged(bool enabled)
        {
            // This handler has no device-index check. It toggles object index 2 with the SPIRIT
            // button code on whichever wrapper handles it.
            EnableObject(2, enabled, ObjectOrder.SPIRIT);
        }

        private void EnableObject(int index, bool enabled, ObjectOrder objectCode)
        {
            try
            {
                // The incoming flag is inverted before use. For example, enabled = true sends 0 to
                // PlayerComponent.Object and passes false to the button image; false sends 1 and
                // passes true.
                enabled = !enabled;
                int _enabled = (enabled == false) ? 0 : 1;
                PlayerComponent.Object(index, _enabled);
                ucPlayer.InvokeSetObjectButtonImage(objectCode, enabled, mWaveOutDevID);
            }
            catch (Exception ex)
            {
                PlayerError.ShowDefaultWavOutDeviceError();
                Log.Error(String.Format("PlayerWrapper::EnableObject index={0}, enable={1}", index, enabled.ToString()), ex);
            }
        }

        private void ucPlayer_OnSpeechSearchEnabled(bool enabled, int PlayerWrapperSelectedIndex)
        {
            if (PlayerWrapperSelectedIndex == mWaveOutDevID)
            {
                // Toggles object index 3 and updates the SPEECHSYNTH button.
                EnableObject(3,enabled, ObjectOrder.SPEECHSYNTH);
            }
        }

        private void ucPlayer_OnStretcherChanged(int k, int PlayerWrapperSelectedIndex)
        {
            if (PlayerWrapperSelectedIndex == mWaveOutDevID)
            {
                try
                {
                    // The speed factor from the control is passed to the component unchanged.
                    PlayerComponent.SetStretcher(k);
                }
                catch (Exception ex)
                {
                    PlayerError.ShowDefaultWavOutDeviceError();
                    Log.Error(String.Format("PlayerWrapper::ucPlayer_OnStretcherChanged k={0}, PlayerWrapperSelectedIndex={1}", k, PlayerWrapperSelectedIndex), ex);
                }
            }
        }

        private void ucPlayer_OnDenoiserEnabled(bool enabled, int PlayerWrapperSelectedIndex)
        {
            if (PlayerWrapperSelectedIndex == mWaveOutDevID)
            {
                // Toggles object index 1 and updates the NOISESUPESSOR button.
                EnableObject(1,enabled,ObjectOrder.NOISESUPESSOR);
            }
        }
        #endregion UIPlayer events

        #region Misc
        public bool OpenFile(string fileName, bool play)
        {
            try
            {
                // Stop and close run before every open, so a file already loaded is released
                // first. The state becomes Stopped before optional playback.
                PlayerComponent.Stop();
                PlayerComponent.CloseFile();
                PlayerComponent.OpenFile(fileName);
                _PlayerFormState = PlayerFormState.FileOpenedStopped;

                if (play)
                    PlayFile();
                return true;
            }
            catch (COMException ex)
            {
                // A COM failure is treated as an unreadable file and shown as a warning naming the
                // file. Any other exception is shown as a device error. Both cases return false.
                Log.Error(ex);
                Warnings.ShowWarningAndInfo("PlayerCannotOpenFile", fileName);
            }
            catch (Exception ex)
            {
                Log.Error("PlayerWrapper::OpenFile", ex);
                PlayerError.ShowDefaultWavOutDeviceError();
            }
            return false;
        }

        private void PlayFile()
        {
            try
            {
                // On success, the button caption and title are set and Played is recorded. A
                // failure is logged and shown through the player module error path, and the state
                // is left unchanged.
                PlayerComponent.Play();
                ucPlayer.SetPlayButtonCaption(false);
                ucPlayer.SetTitle(_Title, _DateTime);
                _PlayerFormState = PlayerFormState.FileOpenedPlayed;
            }
            catch (Exception e)
            {
                ErrorsHandling.Errors.LogAndShow(ErrorsHandling.Errors.Modules.ModulesPlayer, e);
            }
        }
        #endregion

        private void ucPlayer_OnSettingsButtonClicked(int PlayerWrapperSelectedIndex)
        {
            Log.DebugFormat("PlayerWrapper::OnSettingsButtonClicked PlayerWrapperSelectedIndex={0} mWaveOutDevID={1}", PlayerWrapperSelectedIndex, mWaveOutDevID);

            if (PlayerWrapperSelectedIndex == mWaveOutDevID)
            {
                bool showVideo = ucPlayer._IsShowVideoSettings;
                FormPlayerSettingsGrid form = new FormPlayerSettingsGrid(showVideo);
                form.SettingsObject = _PlayerSettingsObject;
                // The settings dialog opens modally on the wrapper's own settings object, so edits
                // go straight to the settings this wrapper applies and saves.
                form.ShowDialog();
            }
        }

        private void ucPlayer_OnPropertyClicked(int PlayerWrapperSelectedIndex)
        {
            try
            {
                if (PlayerWrapperSelectedIndex == mWaveOutDevID)
                {
                    // The device check sits inside the try, so a failure to read the channel
                    // count, format or sample rate is reported rather than thrown.
                    ucPlayer.ShowProperties( PlayerComponent.FileChannelCount, PlayerComponent.FileFormat, PlayerComponent.FileSampleRate );
                } 
            }
            catch (Exception ex)
            {
                PlayerError.ShowDefaultWavOutDeviceError();
                Log.Error("PlayerWrapper::ucPlayer_OnPropertyClicked", ex);
            }
        }

        private void PlayerState_OnEndOfFile()
        {
            try
            {
                Log.DebugFormat("PlayerWrapper::PlayerState_OnEndOfFile mWaveOutDevID={0}", mWaveOutDevID);
                // End of file is only forwarded to the control; the form state is left unchanged
                // here.
                ucPlayer.InvokeEndOfFile(mWaveOutDevID);
            }
            catch (ObjectDisposedException)
            {
                // Приложение может закрываться - в этом случае пока не обрабатываем исключение
            }
        }

        #region mixer

        /// <summary>
        /// Private delegate used to post the channel count onto the control's thread through
        /// BeginInvoke.
        /// </summary>
        private delegate void OnMixerChannelsCounterHandler(int count);

        private void PlayerState_OnMixerChannelsCounter(Int32 _channels_count)
        {
            try
            {
                Log.DebugFormat("PlayerWrapper::PlayerState_OnMixerChannelsCounter _channels_count={0} mWaveOutDevID={1}", _channels_count, mWaveOutDevID);
                OnMixerChannelsCounterHandler delegat = MakeOnMixerChannelsCounter;
                object[] _params = new object[] { _channels_count };
                // The count is boxed into a one-element array to match
                // MakeOnMixerChannelsCounter's single parameter.
                ucPlayer.BeginInvoke(delegat, _params);
            }
            catch (ObjectDisposedException) { }
        }

        private void MakeOnMixerChannelsCounter(int count)
        {
            Log.DebugFormat("PlayerWrapper::MakeOnMixerChannelsCounter count={0} mWaveOutDevID={1}", count, mWaveOutDevID);
        }

        public void RefreshMixer(bool _resetMute)
        {
        }

        private void Mixer_OnApply()
        {
            RefreshMixer(false);
        }

        /// <summary>
        /// The level array is joined into one comma-separated string for the log before being
        /// posted.
        /// </summary>
        private void PlayerState_OnMixerChannelsLevel(Int32[] _channels_level )
        {
            try
            {
                Log.DebugFormat("PlayerWrapper::PlayerState_OnMixerChannelsLevel({0}) mWaveOutDevID={1}", 
                    String.Join(",", Array.ConvertAll(_channels_level, item => item.ToString())), mWaveOutDevID);
                delegateMixerChannelsLevelHandler delegat = MakeMixerChannelsLevel;
                // The array is wrapped in an object array. Otherwise BeginInvoke would treat it as
                // the argument list and fail to match the delegate.
                object[] _params = new object[] { _channels_level };
                ucPlayer.BeginInvoke(delegat, _params);
            }
            catch (ObjectDisposedException) { }
        }

        private delegate void delegateMixerChannelsLevelHandler( Int32[] _channels_level );

        private void MakeMixerChannelsLevel(Int32[] _channels_level)
        {
        }
        #endregion mixer

        /// <summary>
        /// Passes the text label setting straight to the control's oscillogram; the getter below
        /// reads it back from there.
        /// </summary>
        public void SetOscillogramShowTextLabels( bool enabled )
        {
            ucPlayer.SetOscillogramShowTextLabels( enabled );
        }

        public bool GetOscillogramShowTextLabels()
        {
            return ucPlayer.GetOscillogramShowTextLabels();
        }

        #region Rewind
        /// <summary>
        /// Auto-reset: each Set releases one wait and clears itself. Timer ticks that arrive while
        /// a step is running collapse into at most one pending step.
        /// </summary>
        private readonly AutoResetEvent m_RewindEvent = new AutoResetEvent(false);
        //переменная, безопасным образом поставим на true только метком Dispose
        private volatile bool m_stopRewindThread = false;
        /// <summary>
        /// Guards m_RewindState and makes the setter and each rewind step mutually exclusive.
        /// Monitor is reentrant, so DoRewindFunction can call SetRewindStateNone while holding it.
        /// </summary>
        private Object m_lockRewind = new Object();
        private RewindDirection m_RewindState;
        /// <summary>
        /// Created by InitRewindTimer in the stopped state. Each tick only signals m_RewindEvent;
        /// the movement itself happens on m_RewindThread.
        /// </summary>
        private System.Threading.Timer m_RewindTimer;
        private Thread m_RewindThread;

        /// <summary>
        /// Состояние (вкл/выкл) перемотки
        /// </summary>
        public enum RewindDirection
        {
            None,
            Forward,
            Backward
        }

        /// <summary>
        /// Reads take the lock. The setter compares the value before locking, so setting the
        /// current value does nothing and raises no event.
        /// </summary>
        public RewindDirection RewindState
        {
            get
            {
                lock (m_lockRewind)
                {
                    return m_RewindState;
                }
            }

            set
            {
                if (m_RewindState != value)
                {
                    lock (m_lockRewind)
                    {
                        // Any direction other than None is refused outside Played and Rewinding;
                        // the refusal is logged, and nothing changes and no event is raised. None
                        // is always accepted.
                        if (value != RewindDirection.None &&
                            _PlayerFormState != PlayerFormState.FileOpenedPlayed &&
                            _PlayerFormState != PlayerFormState.FileOpenedRewinding)
                        {
                            Log.InfoFormat("Включить перемотку можно лишь во время проигрывания. _PlayerFormState={0}", _PlayerFormState);
                            return;
                        }
                        // The event is reset both before and after rescheduling the timer, so a
                        // tick that fired just before the change does not trigger one extra step.
                        m_RewindEvent.Reset();
                        m_RewindState = value;
                        // None stops the timer with Infinite for both values. A direction fires at
                        // once (due 0) and then every 250 ms.
                        int dueTime = (m_RewindState == RewindDirection.None) ? Timeout.Infinite : 0;
                        int period = (m_RewindState == RewindDirection.None) ? Timeout.Infinite : PLAYER_REWIND_FREQUENCY;
                        m_RewindTimer.Change(dueTime, period);
                        m_RewindEvent.Reset();
                        if (value != RewindDirection.None)
                        {
                            // Turning rewind off leaves the form state at Rewinding. It changes
                            // again only when a component callback or a UI handler records a new
                            // state.
                            _PlayerFormState = PlayerFormState.FileOpenedRewinding;
                        }
                    }
                    if (OnRewindChanged != null)
                        OnRewindChanged(m_RewindState);
                    Log.DebugFormat("PlayerWrapper.RewindState.Set {0}", value);
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread and only wakes the rewind thread, so a slow seek never
        /// blocks the timer.
        /// </summary>
        private void OnRewindTimer_Tick(object _state)
        {
            m_RewindEvent.Set();
        }

        private void InitRewindTimer()
        {
            m_RewindThread = new Thread(RewindThreadProc);
            m_RewindThread.IsBackground = true;
            m_RewindThread.Start();

            // Due time Infinite keeps the timer idle until RewindState sets a direction.
            m_RewindTimer = new System.Threading.Timer(new System.Threading.TimerCallback(OnRewindTimer_Tick)
                , null, Timeout.Infinite, PLAYER_REWIND_FREQUENCY);
        }

        private void UninitRewindTimer()
        {
            // The flag is set before the event, so the woken thread sees the flag and leaves its
            // loop instead of stepping.
            m_stopRewindThread = true;
            m_RewindEvent.Set();
            m_RewindTimer.Dispose();

            // The thread gets 500 ms to finish a step in progress before it is aborted.
            if (!m_RewindThread.Join(500))
            {
                m_RewindThread.Abort();
            }
        }

        /// <summary>
        /// Called from pause, stop, close and the end checks in DoRewindFunction. None is never
        /// refused by the setter.
        /// </summary>
        public void SetRewindStateNone()
        {
            RewindState = RewindDirection.None;
        }

        private void RewindThreadProc()
        {
            Log.Debug("BEGIN PlayerWrapper.RewindThreadProc");

            try
            {
                while (true)
                {
                    // wait for notify
                    m_RewindEvent.WaitOne();

                    // The stop flag is checked after every wake, so a signal from
                    // UninitRewindTimer ends the loop instead of moving the position.
                    if (m_stopRewindThread == true)
                    {
                        break;
                    }
                    DoRewindFunction();
                }
            }
            catch (ThreadInterruptedException exc)
            {
                Log.Debug("Rewind Thread interrupted", exc);
            }
            catch (ThreadAbortException exc)
            {
                Log.Debug("Rewind Thread aborted", exc);
            }
            catch (Exception exc)
            {
                Log.Error(exc);
            }
            Log.Debug("END PlayerWrapper.RewindThreadProc");
        }

        /// <summary>
        /// Performs one rewind step under the lock. It reads MaxPos and CurrentPos from the
        /// component, computes the new position and seeks there, or turns rewind off at either end.
        /// </summary>
        private void DoRewindFunction()
        {
            try
            {
                lock (m_lockRewind)
                {
                    // Nothing is loaded, so there is no position to move.
                    if (_PlayerFormState == PlayerFormState.FileNotLoaded)
                    {
                        //все погашено, по этому выходим отсюда
                        return;
                    }

                    if (RewindState == RewindDirection.None)
                        return;

                    int maxPos = PlayerComponent.MaxPos;
                    int curPos = PlayerComponent.CurrentPos;
                    int newPos = curPos;

                    // A current position beyond the maximum means no valid step exists; the step
                    // is skipped, but rewind stays on.
                    if (maxPos < curPos)
                    {
                        Log.DebugFormat("Перемотка невозможна: сurPos={0} maxPos={1}", curPos, maxPos);
                        return;
                    }

                    if (m_RewindState == RewindDirection.Backward)
                    {
                        // Backward example: curPos 2500 gives 1500. With curPos 700, the step
                        // would go below 0, so the position jumps to 0. With curPos 300, rewind is
                        // turned off.
                        if (curPos - PLAYER_REWIND_STEP >= 0)
                        {
                            newPos -= PLAYER_REWIND_STEP;
                        }
                        else
                        {
                            if (curPos < 500)
                            {
                                //дошли до начала - выключаем перемотку
                                SetRewindStateNone();
                                return;
                            }
                            else
                                newPos = 0;
                        }
                    }
                    else if (m_RewindState == RewindDirection.Forward)
                    {
                        // Forward example with maxPos 10000: curPos 8500 moves to 9500. curPos
                        // 9200 is only 800 from the end, which is not more than the step, so
                        // rewind turns off without moving.
                        if (maxPos - curPos > PLAYER_REWIND_STEP)
                        {
                            newPos += PLAYER_REWIND_STEP;
                        }
                        else
                        {
                            //дошли до конца - выключаем перемотку
                            SetRewindStateNone();
                            return;
                        }
                    }
                    else
                    {
                        //перемотки нет
                        return;
                    }

                    // The state is checked again before seeking. Only the branches that computed a
                    // new position reach this point.
                    if (m_RewindState != RewindDirection.None)
                    {
                        OnPositionMove(newPos);
                    }
                }
            }
            catch (Exception exc)
            {
                Log.Error("DoRewindFunction error", exc);
            }
        }
        #endregion Rewind
    }
}
