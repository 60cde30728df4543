/*
 * Drives playback of one media URL at a time for a bound view: Init opens an FFSyncedReader,
 * rebuilds the reading module and the audio and video modules, and hands each stream description
 * to the matching module. Modules report positions from their own threads into
 * RaisePositionChanged, which handles looping and end of file and then queues the Position update
 * onto the dispatcher captured at construction. UI commands call PlayHandler, PauseHandler,
 * StopHandler and ChangePlayPosition_Handler; every seek is clamped into the
 * SelectPosition/SelectLength range. The modules poll the shared volatile _pause through
 * CheckIfPaused, and ProceedModule signals end of reading through _isFinishProceed. Init must run
 * before playback, ShutDown tears one file down before the next, and Dispose unhooks events before
 * shutting down.
 */
using FFMpegInterop;

using PlayerViewModel.Moduls;
using PlayerViewModel.Properties;
using PlayerViewModel.Utils;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows.Input;
using System.Windows.Threading;


using FFTimer = System.Timers.Timer;

namespace PlayerViewModel
{
  /// <summary>
  /// View model for an audio or video player; the configuration type passed to the constructor
  /// decides which of the two modules Init creates.
  /// </summary>
  public class BasePlayerViewModel :
    INotifyPropertyChanged,
    IDisposable
  {
    /// <summary>
    /// Shared by all instances and created once by the static Init, which the constructor calls, so
    /// Dispose can log.
    /// </summary>
    protected static log4net.ILog Logger;
    /// <summary>
    /// Set by ProceedModule's FinishProceed; cleared by play, stop and every seek. A repeated
    /// position while it is set is read as the end of playback.
    /// </summary>
    private bool _isFinishProceed = false;



    /// <summary>
    /// Captured in the constructor, so the instance must be built on the UI thread; every UI-bound
    /// update from worker threads is queued through it.
    /// </summary>
    private readonly Dispatcher _dispatcher;
    /// <summary>
    /// Each queued position update is wrapped by Do, and Expire is called after every successful
    /// seek.
    /// </summary>
    private readonly AsyncCallbackBarrier _asyncCallbackBarrier = new AsyncCallbackBarrier();

    protected PlayerConfigType PlayerType { get; private set; }

    private string _errorMessage;
    /// <summary>
    /// Starts from the static default, which VolumeLevel's setter overwrites, so a new instance
    /// begins at the last volume set on any instance.
    /// </summary>
    private double _volumeLevel = _defaultVolumeLevel;
    private double _duration;
    private double _position;
    private double _speedValue = 1.0;
    /// <summary>
    /// Bounds applied by SetSpeed; SpeedValue's own setter does not check them.
    /// </summary>
    public static double MaxSpeed = 2.0;
    public static double MinSpeed = 0.5;

    /// <summary>
    /// Backing delegate for the PositionChanged event; it is raised from the Position setter,
    /// normally on the dispatcher thread.
    /// </summary>
    private event Action<double> PositionChangedEvent;

    #region PositionSTateEvent

    /// <summary>
    /// Backing delegate for StateChanged; it is invoked synchronously by whichever thread assigns
    /// PlayerState.
    /// </summary>
    private event Action<PlayerState> StateChangedEvent;

    #endregion PositionSTateEvent

    private PlayerState _playerState = PlayerState.None;


    public RelayCommand CloseErrorCommand { get; private set; }
    public RelayCommand UserRepeatCommand { get; private set; }

    private bool _isFinished;
    /// <summary>
    /// Backing field of Balance.
    /// </summary>
    public double _balance;
    /// <summary>
    /// Backing field of StereoToMono.
    /// </summary>
    public bool _stereoToMono;

    /// <summary>
    /// Runs its body once per process, because Logger is non-null afterwards; it also routes
    /// FFMpegInterop logging into FFMpegLogger.
    /// </summary>
    public static void Init()
    {
      if (Logger == null)
      {
        Logger = LogLib.Logger.GetLogger("Player");
        Logging.SetLogger(new FFMpegLogger());
      }
    }



    /// <summary>
    /// Queues the message onto the dispatcher, so it can be called from any thread; because of the
    /// ErrorMessage setter rule, it is ignored while another error is shown.
    /// </summary>
    public void SetPlayerError(Exception ex)
    {
      _dispatcher.BeginInvoke(DispatcherPriority.DataBind, new Action(() =>
      {
        ErrorMessage = ex.Message;
      }));
    }

    /// <summary>
    /// Handler attached to each module's OnError event; errors arrive on module threads and are
    /// marshalled the same way.
    /// </summary>
    protected void ModuleOnError(string error)
    {
      _dispatcher.BeginInvoke(DispatcherPriority.DataBind, new Action(() => { ErrorMessage = error; }));
    }

    public string ErrorMessage
    {
      get { return _errorMessage; }

      protected set
      {
        // The first error wins: while a message is shown, a new non-empty one is dropped. With "A"
        // shown, setting "B" keeps "A"; setting null clears it, and then "B" is accepted.
        if (!string.IsNullOrEmpty(_errorMessage) && !string.IsNullOrEmpty(value))
        {
          return;
        }
        _errorMessage = value;
        OnPropertyChanged("ErrorMessage");
        OnPropertyChanged("HasError");
      }
    }

    /// <summary>
    /// Its change notification is raised by the ErrorMessage setter, not here.
    /// </summary>
    public bool HasError { get { return !String.IsNullOrEmpty(ErrorMessage); } }
    /// <summary>
    /// True while the photo timer is pending, or after a pause or stop during it; PlayHandler then
    /// ends the interval session instead of resuming.
    /// </summary>
    private bool _isFotoWaiting;
    /// <summary>
    /// Result remembered by WaitForExit and reported when the photo wait ends.
    /// </summary>
    private bool _result;
    /// <summary>
    /// Raised on the dispatcher thread by RaiseFinishPlayIntervals with the session result.
    /// </summary>
    public event Action<bool> FinishPlayIntervalsEvent;

    public BasePlayerViewModel(PlayerConfigType playerConfigType = PlayerConfigType.Audio)
    {
      // The logger must exist before any handler can log, so the static setup runs first.
      Init();

      PlayerType = playerConfigType;
      CloseErrorCommand = new RelayCommand(CloseError);
      UserRepeatCommand = new RelayCommand(UserRepeat);
      _dispatcher = Dispatcher.CurrentDispatcher;
      // The photo timer fires on a thread-pool thread; OnTimer must therefore touch only state
      // that tolerates that.
      _timer.Elapsed += OnTimer;
      BaseCommandsInit();
    }

    // ReSharper disable once InconsistentNaming
    public event Action StopEvent;

    /// <summary>
    /// Runs on the dispatcher, queued by RaiseStopEvent, so StopEvent subscribers always run on the
    /// UI thread.
    /// </summary>
    private void Stop_Event_RaiseFast()
    {
      if (StopEvent != null)
        StopEvent();
    }

    private void RaiseStopEvent()
    {
      _dispatcher.BeginInvoke(DispatcherPriority.DataBind, new Action(Stop_Event_RaiseFast));
    }

    #region USER_REPEAT



    /// <summary>
    /// Takes a (start, end) tuple. When an end is given and differs from start by more than 1 ms,
    /// it loops over [start, end]; otherwise it jumps to start with the whole file selected. (10,
    /// 15) gives SelectPosition 10, SelectLength 5, ring on; (10, null) seeks to 10 with selection
    /// 0..Duration.
    /// </summary>
    public void UserRepeat(object obj)
    {

      // Playback is paused first, so the seek below lands on a stopped stream and the user resumes
      // explicitly.
      if (PlayerState == PlayerState.Playing || PlayerState == PlayerState.Paused)
      {
        PauseHandler();
      }

      var range = obj as Tuple<double?, double?>;
      SelectPosition = range.Item1.Value;

      double startPosition;
      if (range.Item2.HasValue && Math.Abs(range.Item2.GetValueOrDefault() - SelectPosition) > 0.001)
      {
        SelectLength = range.Item2.GetValueOrDefault(Position) - SelectPosition;
        startPosition = SelectPosition;
        _isRing = true;
      }
      else
      {
        
     
      // The start is read before SelectPosition is reset to 0, so the seek still goes to the
      // requested point inside the full-file range.
      startPosition = SelectPosition;
      SelectPosition = 0;
      SelectLength = Duration;      
      _isRing = false;
      }


      // Runs after the selection is set, because the seek clamps the position into it.
      ChangePlayPosition_Handler(startPosition, true);

      OnPropertyChanged(nameof(IsRing));
      OnPropertyChanged(nameof(RepeatPosition));
    }


    #endregion

    /// <summary>
    /// Target of CloseErrorCommand; clearing is the only way a new error message can be shown.
    /// </summary>
    private void CloseError(object obj)
    {
      ErrorMessage = null;
    }

    #region AudioModule

    /// <summary>
    /// Overridable factory; its result is handed to ReInitAudioViewModel on every Init.
    /// </summary>
    protected virtual BaseAudioModule CreateAudioViewModel()
    {
      return new BaseAudioModule();
    }

    protected virtual void ReInitAudioViewModel(BaseAudioModule audioModule)
    {
      // For a Video configuration this method assigns nothing, so this class never creates an
      // audio module there.
      if (PlayerType == PlayerConfigType.Video)
      {
        return;
      }
      if (AudioModule != null)
      {
        // Settings move from the old module to the new one before the old one is unhooked and
        // disposed, so user audio settings survive opening another file.
        audioModule.CopySettings(AudioModule);
        AudioModule.PositionChanged -= AudioModuleOnPositionChanged;
        AudioModule.OnError -= ModuleOnError;
        AudioModule.Dispose();
      }
      AudioModule = audioModule;
      // Lets the module poll the shared _pause flag from its own thread.
      AudioModule.PauseChecker = CheckIfPaused;
      AudioModule.PositionChanged += AudioModuleOnPositionChanged;
      AudioModule.OnError += ModuleOnError;
    }

    #endregion AudioModul
    
    #region video

    /// <summary>
    /// Overridable factory; its result is handed to ReInitVideoViewModel on every Init.
    /// </summary>
    protected virtual BaseVideoModule CreateVideoViewModel()
    {
      return new BaseVideoModule();
    }

    protected virtual void ReInitVideoViewModel(BaseVideoModule videoModule)
    {
      // For an Audio configuration this method assigns nothing, so VideoModule stays null and a
      // video stream later makes Init fail.
      if (PlayerType == PlayerConfigType.Audio)
      {
        return;
      }
      if (VideoModule != null)
      {
        VideoModule.PositionChanged -= VideoModuleOnPositionChanged;
        VideoModule.OnError -= ModuleOnError;
        VideoModule.Dispose();
      }
      VideoModule = videoModule;
      VideoModule.PauseChecker = CheckIfPaused;
      VideoModule.PositionChanged += VideoModuleOnPositionChanged;
      VideoModule.OnError += ModuleOnError;
      // The view binds to VideoModule, so replacing it must be announced; unlike audio, no
      // settings are carried over.
      OnPropertyChanged(nameof(VideoModule));
    }

    #endregion

    #region Selection

    /// <summary>
    /// Together with SelectPosition it defines the range [SelectPosition, SelectPosition +
    /// SelectLength] that every seek is clamped to and that ring mode loops over.
    /// </summary>
    public double SelectLength { get; set; }

    #endregion Selection

    /// <summary>
    /// Called on module threads with each decoded position. In ring mode, crossing the selection
    /// end, or stalling after the reader finished, seeks back to the selection start. Otherwise a
    /// stall after finishing rewinds to 0 in a paused state, and any other value is stored and
    /// queued to the dispatcher.
    /// </summary>
    public void RaisePositionChanged(double position)
    {
      if (IsRing == true && PlayerState == PlayerState.Playing)
      {
        // Example: selection 10 with length 5, previous position 14.9, new 15.1 > 15, so playback
        // jumps to 10 without publishing 15.1.
        if ((_position > SelectPosition && position > SelectPosition + SelectLength) ||
            (_position == position && _isFinishProceed))
        {
          ChangePlayPosition_Handler(SelectPosition, false);
          return;
        }
      }

      if ((position == _position && _isFinishProceed))
      {
        // onlyRead is true, so only _pause and the state change; the modules are not paused, and
        // the rewind to 0 follows.
        PauseHandler(true);
        ChangePlayPosition_Handler(0, false);
        return;
      }

      // Stored at once on the worker thread, so the next callback compares against the latest
      // reported value even before the dispatcher runs.
      _position = position;
      //пытаемся здесь замедлить формирование очередей на диспатчер
      var action = _asyncCallbackBarrier.Do(() => { Position = position; });
      // Uses DataBind priority like the other UI updates.
      _dispatcher.BeginInvoke(DispatcherPriority.DataBind, action);
    }

    private void AudioModuleOnPositionChanged(double position)
    {
      RaisePositionChanged(position);
    }

    /// <summary>
    /// When an initialized audio module exists, audio acts as the clock and video positions are
    /// dropped; video drives the position only when no audio is initialized.
    /// </summary>
    private void VideoModuleOnPositionChanged(double position)
    {
      if (AudioModule != null && AudioModule.Status == StreamStatus.Initialized)
      {
        return;
      }
      RaisePositionChanged(position);
    }

    #region Duration

    /// <summary>
    /// AudioPropertyString, ResetSelection, PlayFrame and IntervalPositionChanged read this value;
    /// Init sets it to 0 for each new file.
    /// </summary>
    public double Duration
    {
      get { return _duration; }

      protected set
      {
        _duration = value;
        OnPropertyChanged(nameof(Duration));       
      }
    }
    #endregion Duration

   



    /// <summary>
    /// Assigning it does not seek; seeking goes through ChangePlayPosition_Handler. The setter
    /// notifies bindings and then the PositionChanged subscribers, such as IntervalPositionChanged.
    /// </summary>
    public double Position
    {
      get { return _position; }
      set
      {
        _position = value;
        OnPropertyChanged(nameof(Position));
        RaisePositionChanged();
      }
    }


    #region RepeatPosition

    /// <summary>
    /// Read from and written to application settings, and saved on every assignment.
    /// </summary>
    public double DefaultRingLength
    {
      get { return Settings.Default.DefaultRingLength; }
      set
      {
        Settings.Default.DefaultRingLength = value;
        Settings.Default.Save();
      }
    }

    /// <summary>
    /// Gives (start, null) when ring mode is off, and (start, end) when it is on; with
    /// SelectPosition 10, SelectLength 5 and ring on, the result is (10, 15).
    /// </summary>
    public Tuple<double?, double?> RepeatPosition
    {
      get
      {
        if (!_isRing.GetValueOrDefault() || !_isRing.HasValue)
        {
          return new Tuple<double?, double?>(SelectPosition, null);
        }
        return new Tuple<double?, double?>(SelectPosition, SelectPosition + SelectLength);
      }
    }

    #endregion RepeatPosition

    #region IsRing

    /// <summary>
    /// Selects the whole file from 0, using the Duration known at the time of the call.
    /// </summary>
    protected void ResetSelection()
    {
      SelectPosition = 0;
      SelectLength = Duration;
    }

    /// <summary>
    /// Any assignment resets the selection to the whole file, and null is stored as false. Setting
    /// it to true therefore loops the whole file until UserRepeat narrows the range.
    /// </summary>
    public bool? IsRing
    {
      get { return _isRing; }
      set
      {
        ResetSelection();
        _isRing = value.GetValueOrDefault();
        if (!value.GetValueOrDefault() && value.HasValue)
        {
          OnPropertyChanged(nameof(RepeatPosition));
        }
        OnPropertyChanged(nameof(IsRing));
      }
    }

    #endregion IsRing


    #region Photo

    /// <summary>
    /// Converts frame numbers to seconds through the video module and widens both ends by
    /// secondsBefore, clamped to [0, Duration]. Frames at 12.0 s and 12.04 s with secondsBefore 2
    /// give one interval from 10.0 with length 4.04. Without a video module it just plays.
    /// </summary>
    protected void PlayFrame(long startFrameNumber, long endFrameNumber, int secondsBefore = 0)
    {
      if (VideoModule == null)
      {
        PlayHandler();
        return;
      }
      double startFramePosition = VideoModule.GetPositionByFrame(startFrameNumber);
      double startPosition = Math.Max(0, startFramePosition - secondsBefore);

      double endFramePosition = VideoModule.GetPositionByFrame(endFrameNumber);
      double endPosition = Math.Min(Duration, endFramePosition + secondsBefore);

      PlayIntervals(new List<PlayInterval> { new PlayInterval(startPosition, endPosition - startPosition) });
    }

    #endregion Photo

    #region PositionChanged

    /// <summary>
    /// Subscriptions use a compare-and-swap loop that retries until no other thread changed the
    /// delegate in between, so concurrent add or remove calls are not lost.
    /// </summary>
    public event Action<double> PositionChanged
    {
      add
      {
        Action<double> action, comparand;

        do
        {
          comparand = PositionChangedEvent;
          action = (Action<double>)Delegate.Combine(comparand, value);
        }
        while (System.Threading.Interlocked.CompareExchange(ref PositionChangedEvent, action, comparand) != comparand);
      }
      remove
      {
        Action<double> action, comparand;

        do
        {
          comparand = PositionChangedEvent;
          action = (Action<double>)Delegate.Remove(comparand, value);
        }
        while (System.Threading.Interlocked.CompareExchange(ref PositionChangedEvent, action, comparand) != comparand);
      }
    }


    /// <summary>
    /// Same lock-free add and remove pattern as PositionChanged, applied to the state-change
    /// delegate.
    /// </summary>
    public event Action<PlayerState> StateChanged
    {
      add
      {
        Action<PlayerState> action, comparand;

        do
        {
          comparand = StateChangedEvent;
          action = (Action<PlayerState>)Delegate.Combine(comparand, value);
        }
        while (System.Threading.Interlocked.CompareExchange(ref StateChangedEvent, action, comparand) != comparand);
      }
      remove
      {
        Action<PlayerState> action, comparand;

        do
        {
          comparand = StateChangedEvent;
          action = (Action<PlayerState>)Delegate.Remove(comparand, value);
        }
        while (System.Threading.Interlocked.CompareExchange(ref StateChangedEvent, action, comparand) != comparand);
      }
    }


    /// <summary>
    /// Passes the current Position to subscribers on the calling thread.
    /// </summary>
    private void RaisePositionChanged()
    {
      if (PositionChangedEvent != null)
      {
        PositionChangedEvent(Position);
      }
    }

    #endregion PositionChanged

    #region PlayerState


    /// <summary>
    /// Each assignment notifies subscribers even when the value is unchanged. StateChanged runs on
    /// the assigning thread, which can be a module thread through RaisePositionChanged or the timer
    /// thread through OnTimer.
    /// </summary>
    public PlayerState PlayerState
    {
      get { return _playerState; }
      protected set
      {
        _playerState = value;
        if (StateChangedEvent != null)
        {
          StateChangedEvent(value);
        }
        OnPropertyChanged(nameof(PlayerState));
      }
    }
    #endregion PlayerState

    /// <summary>
    /// Set by Init before the reader opens; IsFileOpened tests it for null.
    /// </summary>
    protected string Url { get; private set; }

    protected string MimeType { get; private set; }


    #region AudioProperties

    /// <summary>
    /// Filled in by Init from the audio stream description and shown through AudioPropertyString.
    /// </summary>
    private int _sampleRate;
    private int _chanels;
    private int _bitsPerSample;

    public int SampleRate
    {
      get { return _sampleRate; }
      protected set
      {
        _sampleRate = value;
        OnPropertyChanged(nameof(SampleRate));
      }
    }

    public int Chanels
    {
      get { return _chanels; }
      protected set
      {
        _chanels = value;
        OnPropertyChanged(nameof(Chanels));
      }
    }

    public int BitsPerSample
    {
      get { return _bitsPerSample; }
      protected set
      {
        _bitsPerSample = value;
        OnPropertyChanged(nameof(BitsPerSample));
      }
    }

    private string _format;

    public string Format
    {
      get { return _format; }
      protected set
      {
        _format = value;
        OnPropertyChanged(nameof(Format));
      }
    }
    #endregion AudioProperties

    public bool IsFileOpened()
    {
      return Url != null;
    }


    private string _audioPropertyString;

    /// <summary>
    /// Channels show as mono for 1, stereo for 2, and otherwise as a count. The duration is rounded
    /// to whole seconds and formatted hh:mm:ss, so 3725.6 becomes "01:02:06".
    /// </summary>
    public string AudioPropertyString
    {
      get
      {
        if (!IsFileOpened())
        {
          return Resource.NoFile;
        }

        // Format is set only when an audio stream is found, so with a file open and no audio,
        // it may be null and shows as empty. The sample rate is shown in whole kHz, for example 44100 becomes
        // "44 kHz".
        return string.Format("{0}: {1}\r\n{2}: {3}, {4} {5}, {6}, {7}",
                             Resource.Path,
                             Url,
                             Resource.AudioProperties,
                             (Format ?? string.Empty).ToUpper(),
                             BitsPerSample != 0 ? BitsPerSample + " " + Resource.Bits + "," : "",
                             (SampleRate / 1000) + " " + Resource.KHz,
                             Chanels == 1 ? Resource.Mono : Chanels == 2 ? Resource.Stereo : Resource.Channels + ": " + Chanels,
                             new TimeSpan(0, 0, 0, (int)Math.Round(Duration)).ToString(@"hh\:mm\:ss")
                  );
      }
    }


    /// <summary>
    /// Opens a URL and prepares it for playback: it shuts down the previous file, rebuilds the
    /// modules, opens the reader, gives each stream to its module, then resets ring, balance and
    /// selection and seeks to 0. It returns false with ErrorMessage set on any exception.
    /// </summary>
    public virtual bool Init(string url, string mime = "")
    {
      try
      {
        // Cleared first, because the ErrorMessage setter would otherwise keep an old message and
        // drop one raised during this open.
        ErrorMessage = null;
        ShutDown();
        Url = url;
        MimeType = mime;
        ReInitProceedModule();
        ReInitAudioViewModel(CreateAudioViewModel());
        ReInitVideoViewModel(CreateVideoViewModel());


        Position = 0;
        Duration = 0;

        // A new token source for each file; its token is handed to the module threads by
        // PlayHandler and cancelled by ShutDown.
        CancelSource = new CancellationTokenSource();


        FfmpegReader = new FFSyncedReader();

        // Option dictionary passed unchanged to the reader's Open call.
        var parameters = new Dictionary<string, string> { { "avioflags", "8" } };

        FfmpegReader.Open(url, mime, parameters);

        if (VideoModule != null)
        {
          VideoModule.BeforInit();
        }
        if (AudioModule != null)
        {
          AudioModule.BeforInit();
        }
        StreamDescription[] descriptions = FfmpegReader.GetStreams();
        // The reading module receives the reader before any stream module starts, since
        // PlayHandler starts it with the same CancelSource.
        ProceedModule.Init(FfmpegReader, Logger);

        foreach (var description in descriptions)
        {
          switch (description.StreamType)
          {
            case StreamDescription.Type.Video:
              if (VideoModule != null)
              {
                VideoModule.Init(FfmpegReader, description);
                break;
              }
              // A video stream with no video module aborts the whole open; the general catch below
              // turns the message into ErrorMessage.
              throw new Exception("Неверный формат файла");
            case StreamDescription.Type.Audio:
              if (AudioModule != null)
              {
                AudioModule.Init(FfmpegReader, description);
                // Volume comes from the last VolumeLevel set, but balance and mono are reset for
                // every file.
                AudioModule.LeftVolume = AudioModule.RightVolume = (float)_defaultVolumeLevel;
                AudioModule.Balance = _defaultBalanceLevel;
                AudioModule.StereoToMono = false;
                SampleRate = description.AudioDescription.SampleRate;
                Chanels = description.AudioDescription.Channels;
                var codecName = description.AudioDescription.CodecName;
                Format = codecName;
                OnPropertyChanged(nameof(AudioPropertyString));
              }
              break;
            default:
              break;
          }
        }
        IsRing = false;
        Balance = _defaultBalanceLevel;
        ResetSelection();
        // The selection must be reset before this seek, because the seek clamps into it.
        ChangePlayPosition_Handler(0, true);
        // Ready makes the next PlayHandler take the fresh-start branch.
        PlayerState = PlayerState.Ready;
      }
      catch (FFMpegException e)
      {
        LogLib.Logger.GetLogger().Error("FFMpegException", e);
        // Init uses the open-time mapping, whose end-of-file text differs from the runtime one.
        ErrorMessage = Resource.PlayerErrorOpen + ": " + GetFFmpegInitErrorString(e);
        return false;
      }
      catch (Exception e)
      {
        LogLib.Logger.GetLogger().Error("Exception", e);

        ErrorMessage = Resource.PlayerErrorOpen + ": " + e.Message;
        return false;
      }
      return true;
    }

    /// <summary>
    /// Stops the current file and clears position and error; Url keeps its value, so IsFileOpened
    /// stays true.
    /// </summary>
    public virtual void Cancel()
    {
      ShutDown();
      Position = 0;
      ErrorMessage = null;
    }


    #region ProceedModule

    /// <summary>
    /// Rebuilt by every Init; it reads from the reader, signals FinishProceed at the end, and its
    /// ReaderThread is joined in ShutDown.
    /// </summary>
    private ProceedModule _proceedModule;
    private ProceedModule ProceedModule
    {
      get { return _proceedModule; }
      set { _proceedModule = value; }
    }

    /// <summary>
    /// The old module's handler is detached before replacement, so it can no longer set
    /// _isFinishProceed.
    /// </summary>
    private void ReInitProceedModule()
    {
      if (ProceedModule != null)
      {
        ProceedModule.FinishProceed -= OnFinishProceed;
      }
      _proceedModule = new ProceedModule();
      _proceedModule.PauseChecker = CheckIfPaused;
      _proceedModule.FinishProceed += OnFinishProceed;
    }

    /// <summary>
    /// Only sets the flag; RaisePositionChanged acts on it when the position stops advancing.
    /// </summary>
    private void OnFinishProceed()
    {
      _isFinishProceed = true;
    }
    #endregion ProceedModule


    #region VideoModule

    /// <summary>
    /// Null when the configuration is Audio, and null again after Dispose.
    /// </summary>
    public BaseVideoModule VideoModule { get; protected set; }

    #endregion VideoModule

    #region AudioModule

    /// <summary>
    /// Null when the configuration is Video, and null again after Dispose.
    /// </summary>
    public BaseAudioModule AudioModule { get; protected set; }

    #endregion AudioModule

    #region VolumeLevel

    public double VolumeLevel
    {
      get { return _volumeLevel; }
      set
      {
        _volumeLevel = value;
        // Also updates the static default, so the next Init and any new instance start at this
        // volume; both channels always receive the same level.
        _defaultVolumeLevel = value;
        if (AudioModule != null)
        {
          AudioModule.LeftVolume = (float)value;
          AudioModule.RightVolume = (float)value;
        }
        OnPropertyChanged(nameof(VolumeLevel));
      }
    }


    #endregion VolumeLevel

    #region Balance


    public double Balance
    {
      get { return _balance; }
      set
      {
        _balance = value;
        if (AudioModule != null)
        {
          AudioModule.Balance = value;
        }
        OnPropertyChanged(nameof(Balance));
      }
    }
    #endregion Balance
    #region StereoToMono


    public bool StereoToMono
    {
      get { return _stereoToMono; }
      set
      {
        _stereoToMono = value;
        if (AudioModule != null)
        {
          AudioModule.StereoToMono = value;
        }
        OnPropertyChanged(nameof(StereoToMono));
      }
    }
    #endregion StereoToMono

    #region Speed

    public double SpeedValue
    {
      get { return _speedValue; }
      set
      {
        // Notification comes before the module call, and only the audio module receives the speed.
        _speedValue = value;
        OnPropertyChanged(nameof(SpeedValue));
        if (AudioModule != null)
        {
          AudioModule.SetSpeed(value);
        }
      }
    }
    #endregion Speed
    #region Commands

    /// <summary>
    /// Command objects are created by BaseCommandsInit in the constructor; the protected setters
    /// let derived classes replace them.
    /// </summary>
    public ICommand PlayCommand { get; protected set; }
    public ICommand PauseCommand { get; protected set; }
    public ICommand StopCommand { get; protected set; }
    public ICommand ChangePlayPositionCommand { get; protected set; }
    public ICommand SpeedUpCommand { get; protected set; }
    public ICommand SpeedDownCommand { get; protected set; }
    public ICommand RingCommand { get; protected set; }
    public ICommand StepBackCommand { get; protected set; }

   

    #endregion Commands
    #region Errors




    /// <summary>
    /// Maps the exception's Cause to a localized message; causes without a case keep the
    /// unknown-error text. Used for failures while opening.
    /// </summary>
    public static string GetFFmpegInitErrorString(FFMpegException ex)
    {
      var res = Resource.FFMpegUnknownError;

      switch (ex.Cause)
      {
        case FFMpegException.ErrorCode.EOF:
          res = Resource.FFMpegInitCauseEOF;
          break;
        case FFMpegException.ErrorCode.DemuxerNotFound:
          res = Resource.FFMpegCauseDemuxerNOF;
          break;
        case FFMpegException.ErrorCode.DecoderNotFound:
          res = Resource.FFMpegCauseDecoderNOF;
          break;
        case FFMpegException.ErrorCode.ProtoNotFound:
          res = Resource.FFMpegCauseProtoNOF;
          break;
        case FFMpegException.ErrorCode.InvalidData:
          res = Resource.FFMpegCauseInvalidData;
          break;
        case FFMpegException.ErrorCode.External:
          res = Resource.FFMpegExternalError;
          break;
        default:
          break;
      }
      return res;
    }


    /// <summary>
    /// Same mapping for errors during play, pause and seek, with a different end-of-file text.
    /// </summary>
    private static string GetFFmpegErrorString(FFMpegException ex)
    {
      var res = Resource.FFMpegUnknownError;

      switch (ex.Cause)
      {
        case FFMpegException.ErrorCode.EOF:
          res = Resource.FFMpegCauseEOF;
          break;
        case FFMpegException.ErrorCode.DemuxerNotFound:
          res = Resource.FFMpegCauseDemuxerNOF;
          break;
        case FFMpegException.ErrorCode.DecoderNotFound:
          res = Resource.FFMpegCauseDecoderNOF;
          break;
        case FFMpegException.ErrorCode.ProtoNotFound:
          res = Resource.FFMpegCauseProtoNOF;
          break;
        case FFMpegException.ErrorCode.InvalidData:
          res = Resource.FFMpegCauseInvalidData;
          break;
        case FFMpegException.ErrorCode.External:
          res = Resource.FFMpegExternalError;
          break;
        default:
          break;
      }
      return res;
    }
    #endregion Errors

    /// <summary>
    /// Handed to every module as PauseChecker; it reads the volatile _pause, so worker threads see
    /// the latest value.
    /// </summary>
    protected virtual bool CheckIfPaused()
    {
      return _pause;
    }

    protected void BaseCommandsInit()
    {
      PlayCommand = new UiDelegateCommand(PlayHandler);
      PauseCommand = new UiDelegateCommand(PauseHandler);
      // The Stop button always passes true; StopHandler does not read this argument.
      StopCommand = new UiDelegateCommand(() => StopHandler(true));
      ChangePlayPositionCommand = new UiDelegateValueCommand<double>(ChangePlayPosition_Handler);
      SpeedUpCommand = new UiDelegateCommand(SpeedUpHandler);
      SpeedDownCommand = new UiDelegateCommand(SpeedDownHandler);
      StepBackCommand = new UiDelegateCommand(StepBackHandler);
    }


    #region StepBack

    /// <summary>
    /// Persisted in application settings and saved on every assignment.
    /// </summary>
    public double StepLength
    {
      get { return Settings.Default.StepLength; }
      set
      {
        Settings.Default.StepLength = value;
        Settings.Default.Save();
      }
    }

    /// <summary>
    /// A step of 0 disables the command; the target is clamped at 0, so Position 3 with step 5
    /// seeks to 0.
    /// </summary>
    public void StepBackHandler()
    {
      if (StepLength == 0)
      {
        return;
      }
      ChangePlayPosition_Handler(Math.Max(0, Position - StepLength));
    }
    #endregion StepBack

    /// <summary>
    /// Set by PauseHandler, cleared by PlayHandler, and polled by all modules through
    /// CheckIfPaused.
    /// </summary>
    protected volatile bool _pause;
    /// <summary>
    /// Always true here; when it is false, PlayHandler does nothing.
    /// </summary>
    protected virtual bool IsLoaded
    {
      get { return true; }
    }

    /// <summary>
    /// Starts or resumes playback. If a photo wait is pending, Play instead ends the interval
    /// session and reports the stored result. Ready or Stopped starts the reading and module
    /// threads with the current token; any other state resumes them.
    /// </summary>
    public virtual void PlayHandler()
    {
      try
      {
        if (_isFotoWaiting)
        {
          _isFotoWaiting = false;
          _playingIntervals = false;
          RaiseFinishPlayIntervals(_result);
          return;
        }

        if (!IsLoaded)
        {
          return;
        }
        // ProceedModule is null before the first Init, so Play does nothing then.
        if (ProceedModule == null)
          return;
        _isFinishProceed = false;
        if (PlayerState == PlayerState.Ready || PlayerState == PlayerState.Stopped)
        {
          ProceedModule.Play(CancelSource);
          if (AudioModule != null)
          {
            AudioModule.PlayHandler(CancelSource.Token);
          }
          if (VideoModule != null)
          {
            VideoModule.PlayHandler(CancelSource.Token);
          }
        }
        else
        {
          ProceedModule.PlayAfterPauseHandler();
          if (AudioModule != null)
          {
            AudioModule.PlayAfterPauseHandler();
          }
          if (VideoModule != null)
          {
            VideoModule.PlayAfterPauseHandler();
          }
        }
        // Cleared only after the modules were started or resumed, and then the state becomes
        // Playing.
        _pause = false;
        PlayerState = PlayerState.Playing;
      }
      catch (FFMpegException e)
      {
        LogLib.Logger.GetLogger().Error("FFMpegException", e);
        ErrorMessage = Resource.PlayerErrorPlay + " " + GetFFmpegErrorString(e);
      }
      catch (Exception e)
      {
        LogLib.Logger.GetLogger().Error("Exception", e);
        ErrorMessage = Resource.PlayerErrorPlay + ": " + e.Message;
      }
    }

    public virtual void PauseHandler()
    {
      PauseHandler(false);
    }

    /// <summary>
    /// Acts only while Playing. _pause is set before anything else so polling threads stop reading.
    /// onlyRead skips the modules' own pause calls, and end-of-file and StopHandler rely on the
    /// flag alone.
    /// </summary>
    public virtual void PauseHandler(bool onlyRead)
    {
      try
      {
        if (PlayerState != PlayerState.Playing)
        {
          return;
        }
        _pause = true;
        PlayerState = PlayerState.Paused;
        if (_isFotoWaiting)
        {
          // Pausing during a photo wait stops the timer but keeps the session marked active, so
          // Play or ShutDown can still finish it.
          CancelFotoToken();

          _playingIntervals = true;
        }
        if (AudioModule != null && !onlyRead)
        {
          AudioModule.PauseHandler();
        }
        if (VideoModule != null && !onlyRead)
        {
          VideoModule.PauseHandler();
        }
      }
      catch (FFMpegException e)
      {
        LogLib.Logger.GetLogger().Error("FFMpegException", e);
        ErrorMessage = Resource.PlayerErrorPlay + " " + GetFFmpegErrorString(e);
      }
      catch (Exception e)
      {
        LogLib.Logger.GetLogger().Error("Exception", e);
        ErrorMessage = Resource.PlayerErrorPlay + ": " + e.Message;
      }
    }

    /// <summary>
    /// Tears down the current file and does nothing before the first Init, when CancelSource is
    /// null. It pauses, cancels the token, stops the photo timer and waits for every started worker
    /// thread before stopping the modules and disposing the reader.
    /// </summary>
    protected virtual void ShutDown()
    {
      if (CancelSource == null)
      {
        return;
      }

      PauseHandler();
      CancelSource.Cancel();
      CancelFotoToken();

      // Threads never started are skipped, since Thread.Join throws on an unstarted thread; Join
      // waits without a timeout, so the caller blocks until each worker exits after cancellation.
      if (ProceedModule != null && ProceedModule.ReaderThread != null && ((ProceedModule.ReaderThread.ThreadState & ThreadState.Unstarted) != ThreadState.Unstarted))
      {
        ProceedModule.ReaderThread.Join();
      }
      if (AudioModule != null && AudioModule.ModuleThread != null && ((AudioModule.ModuleThread.ThreadState & ThreadState.Unstarted) != ThreadState.Unstarted))
      {
        AudioModule.ModuleThread.Join();
      }
      if (VideoModule !=null && VideoModule.ModuleThread != null && (VideoModule.ModuleThread.ThreadState & ThreadState.Unstarted) != ThreadState.Unstarted)
      {
        VideoModule.ModuleThread.Join();
      }

      // After the PauseHandler call above, a player that was Playing is now Paused, so this branch
      // covers both.
      if (PlayerState == PlayerState.Playing || PlayerState == PlayerState.Paused)
      {
        TotalStop();
      }
      if (AudioModule != null)
      {
        AudioModule.Cancel();
      }
      if (VideoModule != null)
      {
        VideoModule.Cancel();
      }
      // A session still running is finished with a false result, which reaches
      // FinishPlayIntervalsEvent.
      if (_playingIntervals)
      {
        FinishPlayIntervals(false);
      }

      if (FfmpegReader != null)
      {
        FfmpegReader.Dispose();
        FfmpegReader = null;
      }
      // None sends the next PlayHandler into its resume branch until Init sets Ready again.
      PlayerState = PlayerState.None; 
    }

    #region Photo

    /// <summary>
    /// 2000 ms wait that keeps a single frame on screen before an interval session reports
    /// completion.
    /// </summary>
    private readonly FFTimer _timer = new FFTimer(2000);

    private void WaitForExit(bool result)
    {
      _isFotoWaiting = true;
      _result = result;
      // Enabling starts the wait; OnTimer disables the timer again, so it fires once per wait.
      _timer.Enabled = true;
    }

    /// <summary>
    /// Runs on a thread-pool thread. If the user paused or stopped during the wait, it re-arms the
    /// waiting flags so the next Play ends the session; otherwise it stops and reports the stored
    /// result.
    /// </summary>
    private void OnTimer(object source, ElapsedEventArgs e)
    {
      _isFotoWaiting = false;
      _timer.Enabled = false;

      if (PlayerState == PlayerState.Paused || PlayerState == PlayerState.Stopped)
      {
        _isFotoWaiting = true;
        _playingIntervals = true;
        return;
      }
      StopHandler(_result);
      RaiseFinishPlayIntervals(_result);
    }

    /// <summary>
    /// State changes first, then each module's stop handler runs; ShutDown calls this for a player
    /// that was playing or paused.
    /// </summary>
    public void TotalStop()
    {
      PlayerState = PlayerState.Stopped;
      if (AudioModule != null)
      {
        AudioModule.StopHandler();
      }
      if (VideoModule != null)
      {
        VideoModule.StopHandler();
      }
    }

    /// <summary>
    /// Does nothing while no reader is open. It pauses reading only, turns ring mode off (which
    /// resets the selection) and rewinds to 0 unless a single frame is shown. A playing player ends
    /// up Paused, not Stopped, so the next Play resumes.
    /// </summary>
    public void StopHandler(bool totalStop = true, bool changePosition = true)
    {
      if (FfmpegReader == null)
      {
        return;
      }
      _isFinishProceed = false;
      
      PauseHandler(true);
      IsRing = false;
      if (!IsSingleFrame)
      {
        ChangePlayPosition_Handler(0);
      }

      // StopEvent is raised on the dispatcher after the rewind has been requested.
      RaiseStopEvent();
    }

    /// <summary>
    /// Nullable to back IsRing; its setter stores null as false.
    /// </summary>
    private bool? _isRing = false;

    #endregion Photo

    #region SelectPosition

    /// <summary>
    /// Start of the selection range; UserRepeat, ResetSelection and IsRing change it.
    /// </summary>
    public double SelectPosition { get; set; }

    #endregion SelectPosition
       
    /// <summary>
    /// Target of ChangePlayPositionCommand; it forwards to the two-argument overload as a user
    /// seek.
    /// </summary>
    public void ChangePlayPosition_Handler(double position)
    {
     
      if (PlayerState == PlayerState.Paused)
      {
        PauseHandler();
      }

      ChangePlayPosition_Handler(position, true);
    
    }

    #region ChangePlayPosition

    /// <summary>
    /// Seeks synchronously. NaN is ignored, and the target is clamped into the selection: with
    /// selection 10 and length 5, a request of 20 goes to 15 and a request of 3 goes to 10. After a
    /// successful seek the position goes through the clock module's handler, so Position and the
    /// loop checks update at once.
    /// </summary>
    public void ChangePlayPosition_Handler(double position, bool isUser)
    {
      if (Double.IsNaN(position))
      {
        return;
      }
      // Cleared so that a repeated position right after the seek is not taken for end of file.
      _isFinishProceed = false;

      if (position < SelectPosition)
      {
        position = SelectPosition;
      }

      if (position > SelectPosition + SelectLength)
      {
        position = SelectPosition + SelectLength;
      }

      try
      {
        if (FfmpegReader != null && FfmpegReader.SeekOnTimeSync(position))              
        {
          // Called only after a successful seek, before the new position is pushed.
          _asyncCallbackBarrier.Expire();

          if (AudioModule != null && AudioModule.Status == StreamStatus.Initialized)
          {
            AudioModuleOnPositionChanged(position);
          }
          else if (VideoModule != null && VideoModule.Status == StreamStatus.Initialized)
          {
            VideoModuleOnPositionChanged(position);
          }
        }
      }
      catch (FFMpegException e)
      {
        LogLib.Logger.GetLogger().Error("FFMpegException", e);
        ErrorMessage = Resource.PlayerErrorChangePosition + " " + GetFFmpegErrorString(e);
      }
      catch (Exception e)
      {
        LogLib.Logger.GetLogger().Error("Exception", e);

        ErrorMessage = Resource.PlayerErrorChangePosition + ": " + e.Message;
      }
    }

    #endregion ChangePlayPosition

    #region SpeedChange

    /// <summary>
    /// Adds 0.2 and lets SetSpeed clamp, so 1.9 becomes 2.1 and then 2.0.
    /// </summary>
    public virtual void SpeedUpHandler()
    {
      SetSpeed(SpeedValue + 0.2);
    }

    public virtual void SpeedDownHandler()
    {
      // Subtracts 0.2 and lets SetSpeed clamp at MinSpeed.
      SetSpeed(SpeedValue - 0.2);
    }

    /// <summary>
    /// Clamps to [MinSpeed, MaxSpeed]; 0.4 becomes 0.5 and 2.3 becomes 2.0.
    /// </summary>
    public virtual void SetSpeed(double speedValue)
    {
      speedValue = Math.Min(speedValue, MaxSpeed);
      speedValue = Math.Max(speedValue, MinSpeed);
      SpeedValue = speedValue;
    }
    #endregion SpeedChange

    #region PlayIntervals

    /// <remarks> Если в случае ошибки прихохит исключение, то его необходимо будет обрабатывать  </remarks>
    public virtual void PlayIntervals(IList<PlayInterval> intervals)
    {
      // An empty list is ignored. Otherwise intervals are played in start order: [(30, 5), (10,
      // 2)] plays 10..12 and then 30..35. Starts are clamped into the current selection by the
      // seek.
      if (!intervals.Any())
      {
        return;
      }

      // Removed before being added so repeated calls never subscribe the handler twice.
      PositionChanged -= IntervalPositionChanged;
      PositionChanged += IntervalPositionChanged;
      intervals = intervals.OrderBy(i => i.StartPosition).ToList();
      _intervalsInumerator = intervals.GetEnumerator();
      _intervalsInumerator.MoveNext();
      _playingIntervals = true;

      // Playback starts before the seek to the first interval's start.
      PlayHandler();
      ChangePlayPosition_Handler(_intervalsInumerator.Current.StartPosition);
    }

    /// <summary>
    /// True while an interval session is active; RaiseFinishPlayIntervals clears it, and ShutDown
    /// finishes an active session with false.
    /// </summary>
    private bool _playingIntervals;
    /// <summary>
    /// Its Current is the interval now playing; MoveNext in IntervalPositionChanged advances it.
    /// </summary>
    private IEnumerator<PlayInterval> _intervalsInumerator;

    /// <summary>
    /// Runs from the Position setter. Reaching the end of the file within 0.1 ms finishes the
    /// session. Passing the current interval's end seeks to the next start, or finishes when none
    /// is left; with interval 10 and length 2, position 12.05 moves on.
    /// </summary>
    private void IntervalPositionChanged(double position)
    {
      if (Duration - Position < 0.0001)
      {
        FinishPlayIntervals();
        return;
      }

      if (position > _intervalsInumerator.Current.StartPosition +
                     _intervalsInumerator.Current.Duration)
      {
        if (_intervalsInumerator.MoveNext())
        {
          ChangePlayPosition_Handler(_intervalsInumerator.Current.StartPosition);
          return;
        }

        FinishPlayIntervals();
      }
    }



    /// <summary>
    /// Detaches the interval handler first, so later positions cannot re-enter it. With totalFinish
    /// true it stops immediately, which leaves the state Paused and reports directly. Still
    /// playing, a single frame waits for the photo timer; any other stream stops and reports.
    /// </summary>
    private void FinishPlayIntervals(bool totalFinish = false)
    {
      PositionChanged -= IntervalPositionChanged;
      if (totalFinish)
      {
        _playingIntervals = false;
        StopHandler();
        
      }
      if (PlayerState == PlayerState.Playing)
      {
        #region SingleFrame

        if (IsSingleFrame)
        {
          WaitForShowingFotoAndRaiseFinish(totalFinish);
          return;
        }
        #endregion SingleFrame
        _playingIntervals = false;
        StopHandler();
        RaiseFinishPlayIntervals(totalFinish);
      }
      else
      {
        RaiseFinishPlayIntervals(totalFinish);
      }
    }

    /// <summary>
    /// True only when a video module exists and reports a single-frame stream.
    /// </summary>
    private bool IsSingleFrame
    {
      get { return VideoModule != null && VideoModule.IsSingleFrame; }
    }

    #endregion PlayIntervals
 

    /// <summary>
    /// Only stops the timer; _isFotoWaiting keeps its value.
    /// </summary>
    private void CancelFotoToken()
    {
      _timer.Enabled = false;
    }

    /// <summary>
    /// For a single frame it stops any running wait and starts a new one with this result;
    /// otherwise it stops and reports at once.
    /// </summary>
    private void WaitForShowingFotoAndRaiseFinish(bool result)
    {
      if (IsSingleFrame)
      {
        CancelFotoToken();               
        WaitForExit(result);       
      }
      else
      {
        StopHandler(false);
        RaiseFinishPlayIntervals(result);
      }
    }





    /// <summary>
    /// The flag is cleared synchronously, but subscribers are queued on the dispatcher at default
    /// priority, so they always run on the UI thread.
    /// </summary>
    private void RaiseFinishPlayIntervals(bool result)
    {
      _playingIntervals = false;
      _dispatcher.BeginInvoke(new Action(() =>
      {
        if (FinishPlayIntervalsEvent != null)
        {
          FinishPlayIntervalsEvent(result);
        }
      }));
    }

    /// <summary>
    /// New for each Init and cancelled by ShutDown; null until the first Init, which ShutDown uses
    /// to skip teardown.
    /// </summary>
    protected CancellationTokenSource CancelSource { get; private set; }

    /// <summary>
    /// Created per Init, then disposed and set to null by ShutDown; StopHandler and seeking do
    /// nothing while it is null.
    /// </summary>
    protected FFSyncedReader FfmpegReader { get; private set; }

    #region INotifyPropertyChanged member

    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged(string propertyName)
    {
      // Copied to a local before the null check and invocation.
      var handler = PropertyChanged;
      if (handler != null)
        handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
    }
    #endregion

    /// <summary>
    /// Static and mutable: shared by all instances and updated by VolumeLevel.
    /// </summary>
    private static double _defaultVolumeLevel = 1;
    /// <summary>
    /// Applied to the audio module and to Balance on every Init.
    /// </summary>
    private static readonly double _defaultBalanceLevel = 0.0;




    /// <summary>
    /// Detaches the module, reader and interval handlers before ShutDown, so callbacks fired while
    /// threads wind down do not reach this object. It then joins the threads, disposes both modules
    /// and clears their references.
    /// </summary>
    public virtual void Dispose()
    {
      Logger.Debug("base viewmodel dispose");
      _timer.Elapsed -= OnTimer;

      if (VideoModule != null)
      {
        VideoModule.PositionChanged -= VideoModuleOnPositionChanged;
        VideoModule.OnError -= ModuleOnError;
      }
      if (AudioModule != null)
      {
        AudioModule.PositionChanged -= AudioModuleOnPositionChanged;
        AudioModule.OnError -= ModuleOnError;
      }

      if (ProceedModule != null)
      {
        ProceedModule.FinishProceed -= OnFinishProceed;
      }

      PositionChanged -= IntervalPositionChanged;
      ShutDown();
      if (VideoModule != null)
      {
        VideoModule.Dispose();
      }
      if (AudioModule != null)
      {
        AudioModule.Dispose();
      }
      AudioModule = null;
      VideoModule = null;
    }
  }
}
