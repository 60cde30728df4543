/*
 * Plays one audio stream of the shared synced FFmpeg reader through an NAudio WaveOutEvent device.
 * Init registers the stream with a default filter graph, wraps the reader in an FFWaveProvider and
 * binds it to the device. PlayHandler then starts the base reader thread and the device. Speed
 * changes go through the FilterBuilder, and ApplyFilter builds a fresh graph and swaps it into the
 * reader. Volume, balance and mono settings are forwarded to the current wave provider. If the
 * device stops with an exception, ReInitPlayer replaces it, re-runs Init and resumes; _lock guards
 * tearing down the device against playing and disposal.
 */
using System;
using FFMpegInterop;
using LogLib;
using NAudio.Wave;
using PlayerViewModel.Moduls.FFMpegFilterBuilder;
using System.Windows.Threading;
using System.Threading;

namespace PlayerViewModel.Moduls
{
    public class BaseAudioModule: StreamModule
    {
        /// <summary>
        /// Graph most recently built by ApplyFilter; it is disposed and replaced on the next
        /// ApplyFilter or in Dispose.
        /// </summary>
        protected FFilterGraphAudio GraphAudio { get; set; }
        /// <summary>
        /// Unfiltered graph built by Init and put back into the reader whenever the filter builder
        /// yields no filter string.
        /// </summary>
        private FFilterGraphAudio _defaultAudioGraph;
        protected IWavePlayer Player;
        protected IPlayerWaveProvider WaveProvider;
        private readonly Dispatcher _dispatcher;
        private double _duration;

        private log4net.ILog logger = LogLib.Logger.GetLogger();


        private object _lock = new object();

        public BaseAudioModule()
        {
            GraphAudio = new FFilterGraphAudio();
            logger.Info("create graph audo base creator");
            // Registers the speed filter creator; SetSpeed later supplies its parameter under the
            // name SpeedFilter.
            FilterBuilder.AddCommonFilter(new SpeedFilterCreator());
            _dispatcher = Dispatcher.CurrentDispatcher;
            // The device exists from construction, but ReInitPlayer is only attached to
            // PlaybackStopped in PlayHandler.
            Player = new WaveOutEvent();
            InitCommands();
        }

        private void DisposePlayer()
        {
            // Runs under _lock, so PlayHandler and Dispose never touch the device while it is torn
            // down. ReInitPlayer is detached before Stop so that stopping this device does not
            // re-enter reinitialisation.
            lock (_lock)
            {
                if (Player != null)
                {
                    logger.Debug("Dispose player start");
                    Player.PlaybackStopped -= ReInitPlayer;
                    Player.Stop();
                    Player.Dispose();
                    Player = null;
                    logger.Debug("Dispose player end");
                }
                else
                {
                    logger.Debug("Dispose player null");
                }
            }
        }
        private void ReInitPlayer(object o, StoppedEventArgs e)
        {

            // A stop without an exception needs no recovery; only device failures continue past
            // here.
            if (e.Exception == null)
                return;
            logger.Debug("Reinit start");
            logger.Debug("Reinit start 2");
            if (IsDisposed)
                return;
            DisposePlayer();
            // A fresh device is attached, and Init rebuilds the default graph, wave provider and
            // filters for the same reader and stream. Playback then resumes. Volume, balance and
            // mono fall back to the new provider's defaults.
            if (Stream != null)
            {
                Player = new WaveOutEvent();
                Player.PlaybackStopped += ReInitPlayer;
                    Init(FfmpegReader, Stream);
                if (e.Exception != null)
                    PlayAfterPauseHandler();
                logger.Debug("Reinit end");
            }
        }

        public double Duration
        {
            get { return _duration; }
            protected set 
            { 
                _duration = value;
                OnPropertyChanged("Duration");
            }
        }

        /// <summary>
        /// Left speaker volume (0-1)
        /// </summary>
        public float LeftVolume
        {
            get
            {
                // Before Init there is no provider, so the getter reports 1 and the setter drops
                // the value. Init replaces the provider, so values set earlier do not survive a
                // later Init.
                if (WaveProvider == null)
                    return 1;
                return WaveProvider.LeftVolume;
            }
            set
            {
                if (WaveProvider != null)
                    WaveProvider.LeftVolume = value;
            }
        }

        /// <summary>
        /// Right speaker volume (0-1)
        /// </summary>
        public float RightVolume
        {
            get
            {
                if (WaveProvider == null)
                    return 1;
                return WaveProvider.RightVolume;
            }
            set
            {
                if (WaveProvider != null)
                    WaveProvider.RightVolume = value;
            }
        }
        public double Balance
        {
            get
            {
                // Reports 0.5 when there is no provider. The provider itself treats 0 as centred,
                // negative values as a quieter right side and positive values as a quieter left
                // side.
                if (WaveProvider == null)
                    return 0.5;
                return WaveProvider.Balance;
            }
            set
            {
                if (WaveProvider != null)
                    WaveProvider.Balance = value;
            }
        }

        public bool StereoToMono
        {
            get
            {
                return (WaveProvider != null) && WaveProvider.StereoToMono;
            }
            set
            {
                if (WaveProvider != null)
                    WaveProvider.StereoToMono = value;
            }
        }

        public AudioStreamDescription AudioStreamDescription
        {
            get
            {
                if (Stream == null)
                    return null;
                return Stream.AudioDescription;
            }
        }
        public void Init(FFSyncedReader reader, StreamDescription stream)
        {
            try
            {                
                // BaseInit stores the reader, stream and index and marks the module Initialized;
                // the following lines rely on Stream and StreamIdx set here.
                BaseInit(reader, stream, stream.AudioDescription.Index);

                // A default graph left from an earlier Init is disposed before it is replaced.
                if (_defaultAudioGraph != null)
                {
                    _defaultAudioGraph.Dispose();
                    logger.Info("dispose graph audo init");
                }
                _defaultAudioGraph = new FFilterGraphAudio();
                logger.Info("create graph audo init");                
                FFilterGraphAudio.PrepareAudioGraph(Stream.AudioDescription, _defaultAudioGraph);
                FFilterGraphAudio.ConfigureDefaultAudioGraph(Stream.AudioDescription.ChannelLayout, Stream.AudioDescription.SampleRate, _defaultAudioGraph);
                FfmpegReader.AddStreamAudio(Stream.AudioDescription.Index, _defaultAudioGraph, false);

                ChannelsCount = Stream.AudioDescription.Channels;
                SampleRate = Stream.AudioDescription.SampleRate;

                // The old provider's handler is detached so that only the new provider raises
                // positions into this module.
                if (WaveProvider != null)
                    WaveProvider.PositionChanged -= WaveProviderOnPositionChanged;
                WaveProvider = new FFWaveProvider(SampleRate, ChannelsCount, FfmpegReader, StreamIdx)
                {
                    PauseChecker = PauseChecker
                };
                WaveProvider.PositionChanged += WaveProviderOnPositionChanged;

                // Seconds per stream time unit. For example, a 1/44100 time base and a duration of
                // 441000 units give 10 s. A non-positive duration leaves the previous Duration
                // unchanged.
                double timeK = (double)stream.AudioDescription.TimeUnit._num / (double)stream.AudioDescription.TimeUnit._den;
                if (stream.AudioDescription.Duration > 0)
                {
                    Duration = stream.AudioDescription.Duration * timeK;
                }

                // The device is bound to the provider before ApplyFilter, which may swap the
                // default graph for a filtered one.
                Player.Init(WaveProvider);

                ApplyFilter();
            }
            catch (Exception exception)
            {
                // Any failure is reported with the localized prefix; steps already completed stay
                // in effect.
                RaiseOnError(Properties.Resource.PlayerAudioErrorInit + ": ", exception);
            }
        }


        public double WavePosition { get; private set; }
        /// <summary>
        /// Runs on whichever thread calls the provider's Read and forwards the position unchanged
        /// to the module's PositionChanged.
        /// </summary>
        private void WaveProviderOnPositionChanged(double position)
        {
            RaisPositionChanged(position);
        }

        /// <summary>
        /// Hook called from the base constructor before any derived constructor body has run; it is
        /// empty here.
        /// </summary>
        protected virtual void InitCommands()
        {
            
        }        

        public override void PlayHandler(CancellationToken token)
        {
            try
            {
                lock (_lock)
                {
                    // Play is refused before Init or after Dispose. Otherwise the filter is
                    // reapplied, the base reader thread is started, and only then is the device
                    // played.
                    if (Stream == null || IsDisposed)
                        return;
                    ApplyFilter();
                    base.PlayHandler(token);
                    Logger.Info("Play before start");
                    Player.Play();
				    Logger.Info("Play start");
                    // Detaching before attaching keeps exactly one ReInitPlayer subscription
                    // across repeated plays.
                    Player.PlaybackStopped -=ReInitPlayer;
                    Player.PlaybackStopped +=ReInitPlayer;
                }
            }
            catch (Exception exception)
            {
                RaiseOnError(Properties.Resource.PlayerErrorPlay + ": ", exception);
            }
        }

        public virtual void StopHandler()
        {
            try
            {
                if (Stream == null)
                    return;
                // Stop and Pause act only on the device; the base reader thread keeps running
                // until its token is cancelled.
                Player.Stop();
            }
            catch (Exception exception)
            {
                RaiseOnError(Properties.Resource.PlayerErrorPlay + ": ", exception);
            }
        }

        public virtual void PauseHandler()
        {
            try
            {
                if (Stream == null)
                    return;
                Player.Pause();
            }
            catch (Exception exception)
            {
                RaiseOnError(Properties.Resource.PlayerErrorPlay + ": ", exception);
            }
        }

        public virtual void PlayAfterPauseHandler()
        {
            try
            {
                logger.Debug("player play - try");
                // Used both for resuming after a pause and by ReInitPlayer after a device failure.
                if (Stream == null || IsDisposed)
                    return;
                logger.Debug("player play - " + Player.PlaybackState);
                Player.Play();
                logger.Info("play after pause");
                logger.Debug("player play - done " + Player.PlaybackState);
            }
            catch (Exception exception)
            {
                RaiseOnError(Properties.Resource.PlayerErrorPlay + ": ", exception);
            }
        }


        public virtual void SetSpeed(double speedValue)
        {
            if (Stream == null)
                return;
            // Formatted with the invariant culture, so 1.5 becomes "1.5" rather than "1,5" under
            // locales that use a comma as the decimal separator.
            FilterBuilder.AddCommonFilterParameter("SpeedFilter", speedValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
            ApplyFilter();
        }        

        protected void ApplyFilter()
        {
            try
            {
                // A new graph is prepared on every call. With a non-empty filter string it is
                // configured and installed. Otherwise the reader gets the default graph back, but
                // the prepared graph is still kept as GraphAudio.
                var audioGraph = new FFilterGraphAudio();
                logger.Info("create graph audo apply");
                FFilterGraphAudio.PrepareAudioGraph(Stream.AudioDescription, audioGraph);


                var filters = FilterBuilder.GetFilter(Stream.AudioDescription.Channels);

                if (!string.IsNullOrEmpty(filters))
                {
                    FFilterGraphAudio.ConfigureAudioGraph(filters, Stream.AudioDescription.ChannelLayout,
                        Stream.AudioDescription.SampleRate,
                        audioGraph);
                    FfmpegReader.RepleaceGraphAudio(StreamIdx, audioGraph);
                }
                else
                {
                    FfmpegReader.RepleaceGraphAudio(StreamIdx, _defaultAudioGraph);
                }
                // The previous graph is disposed only after the reader holds its replacement.
                if (GraphAudio != null)
                {
                    GraphAudio.Dispose();
                    logger.Info("dispose graph audio apply");
                }
                GraphAudio = audioGraph;
            }
            catch (Exception exception)
            {
                RaiseOnError(Properties.Resource.PlayerAudioErrorApplyFilter + ": ", exception);
            }
        }

        public int ChannelsCount { get; protected set; }

        public int SampleRate { get; protected set; }

        public override void Dispose()
        {
            try
            {
                // IsDisposed is set and the device disposed under the same lock that PlayHandler
                // takes, so a concurrent play either completes first or sees the module disposed.
                lock (_lock)
                {
                    base.Dispose();
                    DisposePlayer();
                }

                if (WaveProvider != null)
                    WaveProvider.PositionChanged -= WaveProviderOnPositionChanged;
                if (_defaultAudioGraph != null)
                {
                    _defaultAudioGraph.Dispose();
                    logger.Info("dispose graph audo dispose default");
                }
                if (GraphAudio != null)
                {
                    GraphAudio.Dispose();
                    logger.Info("dispose graph audo dispose");
                }
                _defaultAudioGraph = null;
                GraphAudio = null;
                Player = null;
            }
            catch (Exception exception)
            {
                RaiseOnError("", exception);
            }
        }

        public void CopySettings(BaseAudioModule _audioModule)
        {
            // Copies filter settings by initialising this module's builder from the other module's
            // builder.
            this.FilterBuilder.Init(_audioModule.FilterBuilder);
        }
    }
}
