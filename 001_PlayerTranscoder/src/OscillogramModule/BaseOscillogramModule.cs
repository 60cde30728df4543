/*
 * Builds per-channel waveform data for an audio source on a background thread and exposes it for
 * binding. BuildOscillo may open its own FFReader to find the first audio stream. If the caller
 * already passed a stream description, opening is left to the worker through
 * InitReaderAndRenderOscilloAsync. Both paths attach an FFilterGraphAudio to the reader and end in
 * the read loop of RenderOscilloAsync. Each decoded frame arrives in FrOnAudioFrameReady, which
 * appends samples to OscillogramBuilder and periodically posts progress. Bound properties are
 * changed through UiContext.Post, and Dispose sets _isDisposed to stop the loop, joins the worker,
 * then detaches every channel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Linq;
using OscilloBuilder;
using FFMpegInterop;
using PlayerViewModel.Moduls;
using PlayerTranscoder.Properties;
using System.Windows.Threading;
using log4net;
using LogLib;
using System.Collections.ObjectModel;

namespace PlayerTranscoder.OscillogramModule
{
    public class BaseOscillogramModule : DurationAndErrorModule, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Holds the dispatcher of the thread that runs the constructor.
        /// </summary>
        protected readonly Dispatcher Dispatcher;
        private readonly ILog _logger = Logger.GetLogger();

        /// <summary>
        /// Receives the samples appended by FrOnAudioFrameReady; after Init its OscilloDatum list
        /// has one entry per channel, which BuildOscillo wraps for display.
        /// </summary>
        protected OscillogramBuilder OscillogramBuilder = new OscillogramBuilder();
        /// <summary>
        /// Backing delegate for BuildingFinished; it is invoked on the worker thread after the read
        /// loop ends without an exception.
        /// </summary>
        private Action _audioBuildingFinishedCallBack;

        /// <summary>
        /// Last duration forwarded by DurationChanged, kept to suppress repeats.
        /// </summary>
        private double _lastDuration;
        private bool _buildingOscillo = false;
        private double _buildPrecent;
        private FFilterGraphAudio _audioGraph = null;
        /// <summary>
        /// 1 / SampleRate; at 8000 Hz each decoded sample adds 0.000125 s to _doneDuration.
        /// </summary>
        private double _secondsPerSample;
        /// <summary>
        /// Seconds of audio decoded so far, summed frame by frame in FrOnAudioFrameReady.
        /// </summary>
        private double _doneDuration;
        /// <summary>
        /// Stream duration in seconds; while it is zero no progress is posted.
        /// </summary>
        private double _fileDuration;
        /// <summary>
        /// Countdown of non-empty frames until the next progress post and GC.Collect; it is reset
        /// to 100 each time.
        /// </summary>
        private int _gcStartDelay = 100;
        /// <summary>
        /// Background worker that runs the read loop; Dispose joins it.
        /// </summary>
        private Thread _readerThread;

        private PlayerPresentationMode _playerPresentationMode;
        private ObservableCollection<FullOscillogramData> _oscillogramDataList = new ObservableCollection<FullOscillogramData>();

        public BaseOscillogramModule()
        {
            Dispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// The custom accessors swap the combined delegate with Interlocked.CompareExchange and
        /// retry until no other thread changed it in between, so concurrent subscribe and
        /// unsubscribe calls cannot lose each other's handlers.
        /// </summary>
        public event Action BuildingFinished
        {
            add
            {
                Action handler;
                Action newHandler;
                do
                {
                    handler = _audioBuildingFinishedCallBack;
                    newHandler = (Action)Delegate.Combine(handler, value);
                } while (Interlocked.CompareExchange(ref _audioBuildingFinishedCallBack, newHandler, handler) != handler);
            }
            remove
            {
                Action handler;
                Action newHandler;
                do
                {
                    handler = _audioBuildingFinishedCallBack;
                    newHandler = (Action)Delegate.Remove(handler, value);
                } while (Interlocked.CompareExchange(ref _audioBuildingFinishedCallBack, newHandler, handler) != handler);
            }
        }
        /// <summary>
        /// Every channel's OscillogramData reports here; the base duration event is raised only
        /// when the value moves by more than 0.0001 s, so equal durations from several channels are
        /// reported once.
        /// </summary>
        private void DurationChanged(double duration)
        {
            if (Math.Abs(_lastDuration - duration) > 0.0001)
            {
                _lastDuration = duration;
                RaiseOnDurationChange(duration);
            }
        }

        /// <summary>
        /// Entry point that starts the build and logs, rather than rethrows, anything that escapes
        /// BuildOscillo; errors inside the build go through RaiseOnError.
        /// </summary>
        public void Init(string url, string mimeType, CancellationToken token, AudioStreamDescription audioStreamDescription = null)
        {
            try
            {
                BuildOscillo(url, mimeType, token, audioStreamDescription);
            }
            catch (Exception e)
            {
                Logger.GetLogger().Error("Exception BildOscillo: ", e);
            }
        }

        /// <summary>
        /// A channel index at or past the end of the list is ignored.
        /// </summary>
        public void SetSegmentation(int channelInd, SegmentationData segmentationData)
        {
            if (OscillogramDataList.Count <= channelInd)
            {
                return;
            }
            _oscillogramDataList[channelInd].SetSegmentation(segmentationData);
        }

        /// <summary>
        /// Sets each channel's segmentation to null, which raises SegmentationChanged once per
        /// channel.
        /// </summary>
        public virtual void ClearSegmentations()
        {
            if (OscillogramDataList == null)
            {
                return;
            }

            foreach (var oscillogramData in OscillogramDataList)
            {
                oscillogramData.ClearSegmenation();
            }
        }

        /// <summary>
        /// True from the start of BuildOscillo until the worker finishes or no audio stream is
        /// found; the setter raises PropertyChanged.
        /// </summary>
        public Boolean BuildingOscillo
        {
            get { return _buildingOscillo; }
            private set
            {
                _buildingOscillo = value;
                OnPropertyChanged("BuildingOscillo");
            }
        }

        /// <summary>
        /// Progress from 0 to 100, set in FrOnAudioFrameReady as decoded seconds over file
        /// duration; 30 s decoded of a 120 s file gives 25.
        /// </summary>
        public double BuildOscilloPercent
        {
            get { return _buildPrecent; }
            set
            {
                _buildPrecent = value;
                OnPropertyChanged("BuildOscilloPercent");
            }
        }

        /// <summary>
        /// Worker-thread path taken when the caller supplied a stream description. It opens a fresh
        /// reader, picks that reader's first audio stream and attaches the filter graph to it. On
        /// failure the reader is disposed, the channel list is emptied on the UI context and the
        /// error is raised. On success RenderOscilloAsync takes over the reader.
        /// </summary>
        private void InitReaderAndRenderOscilloAsync(string url, string mimeType, CancellationToken token)
        {
            var reader = new FFReader();
            AudioStreamDescription audioStreamDescription;
            try
            {
                reader.SetFrameConsumer(FrOnAudioFrameReady);
                reader.Open(url, mimeType);

                var audioDescription = reader.GetStreams().FirstOrDefault(st => st.StreamType == StreamDescription.Type.Audio);
                if (audioDescription == null)
                {
                    // With no audio stream, the busy flag is cleared on the UI context and the
                    // worker ends.
                    UiContext.Post(() => { BuildingOscillo = false; });
                    return;
                }

                audioStreamDescription = audioDescription.AudioDescription;
                AddAudioGraph(reader, audioStreamDescription);
            }
            catch (Exception e)
            {
                reader.Dispose();
                UiContext.Post(() =>
                {
                    OscillogramDataList = new ObservableCollection<FullOscillogramData>();
                });

                RaiseOnError(Resources.PlayerOscilloErrorBuild + ": ", e);
                return;
            }
            // Called after the try block, so the catch above never disposes a reader that
            // RenderOscilloAsync already owns through its using block.
            RenderOscilloAsync(reader, audioStreamDescription.Index, token);
        }

        /// <summary>
        /// Runs on the caller's thread. It resets the builder, sizes it to the stream's channel
        /// count, creates one display object per channel, publishes the list and starts the worker.
        /// With no description given, it opens a reader here to learn the stream and hands that
        /// reader to the worker; otherwise the worker opens its own.
        /// </summary>
        private void BuildOscillo(string url, string mimeType, CancellationToken token, AudioStreamDescription audioStreamDescription = null)
        {
            BuildingOscillo = true;
            FFReader readerForDuration = null;

            try
            {
                // Clears data left by any earlier build before the channels are re-created.
                OscillogramBuilder.Reset();
                if (audioStreamDescription == null)
                {
                    readerForDuration = new FFReader();
                    readerForDuration.SetFrameConsumer(FrOnAudioFrameReady);
                    readerForDuration.Open(url, mimeType);

                    var audioDescription = readerForDuration.GetStreams().FirstOrDefault(st => st.StreamType == StreamDescription.Type.Audio);
                    if (audioDescription == null)
                    {
                        BuildingOscillo = false;
                        return;
                    }

                    audioStreamDescription = audioDescription.AudioDescription;
                    if (AudioGraph == null)
                    {
                        AudioGraph = new FFilterGraphAudio();
                    }
                    logger.Info("create graph audo build");
                    AddAudioGraph(readerForDuration, audioStreamDescription);
                }

                // Must run before the loop below, which creates one OscillogramData per entry of
                // OscilloDatum.
                OscillogramBuilder.Init(audioStreamDescription.Channels);

                // TimeUnit is a rational number and Duration is counted in those units; num 1, den
                // 44100 and Duration 441000 give 10 s.
                double timeUnit = (double)audioStreamDescription.TimeUnit._num / audioStreamDescription.TimeUnit._den;
                _fileDuration = audioStreamDescription.Duration * timeUnit;

                _secondsPerSample = 1.0 / audioStreamDescription.SampleRate;

                var oscillogramDataList = new List<FullOscillogramData>();
                for (var i = 0; i < OscillogramBuilder.OscilloDatum.Count; i++)
                {
                    // The colour comes from the channel index, so every channel past index 6 gets
                    // the same fallback colour.
                    var oscillogramData = new OscillogramData(OscillogramBuilder.OscilloDatum[i], OscillogramBrushesManager.GetOscilloColor(i), i, audioStreamDescription.SampleRate);
                    oscillogramDataList.Add(new FullOscillogramData(oscillogramData));

                    // Dispose removes this handler again.
                    oscillogramData.OnDurationChanged += DurationChanged;
                }

                OscillogramDataList = new ObservableCollection<FullOscillogramData>(oscillogramDataList);

                // The lambda captures this copy rather than readerForDuration, because that
                // variable is set to null below to keep the finally block from disposing the
                // reader.
                var stored = readerForDuration;
                // local variables captured into a closure -> the compiler then implements this closure as a type that'll be promoted to the heap
                if (readerForDuration != null)
                {
                    _readerThread = new Thread(() => RenderOscilloAsync(stored, audioStreamDescription.Index, token));
                }
                else
                {
                    _readerThread = new Thread(() => InitReaderAndRenderOscilloAsync(url, mimeType, token));
                }

                _readerThread.IsBackground = true;
                _readerThread.Start();
                // The reader now belongs to the worker; clearing the local keeps finally from
                // disposing it while in use.
                readerForDuration = null;
            }
            catch (Exception e)
            {
                UiContext.Post(() =>
                {
                    OscillogramDataList = new ObservableCollection<FullOscillogramData>();
                });

                RaiseOnError(Resources.PlayerOscilloErrorBuild + ": ", e);
            }
            finally
            {
                // Disposes the duration reader only when it was not handed over, that is after the
                // early return for a missing audio stream or after an exception.
                if (readerForDuration != null)
                {
                    readerForDuration.Dispose();
                }
            }
        }

        /// <summary>
        /// Filter graph shared by both reader paths; created on demand and disposed and set to null
        /// when the read loop ends normally.
        /// </summary>
        private FFilterGraphAudio AudioGraph
        {
            get
            {
                return _audioGraph;
            }
            set
            {
                _audioGraph = value;
            }
        }

        /// <summary>
        /// Creates the graph if needed and sets it to output planar signed 16-bit samples at the
        /// stream's sample rate. A single channel gets the mono layout and any other count gets
        /// stereo. The graph is then registered on the reader for this stream.
        /// </summary>
        private void AddAudioGraph(FFReader reader, AudioStreamDescription audioStreamDescription)
        {
            if (AudioGraph == null)
            {
                AudioGraph = new FFilterGraphAudio();
            }

            logger.Info("create graph audo async render");

            FFilterGraphAudio.PrepareAudioGraph(audioStreamDescription, AudioSampleFormat.sample_fmt_s16p, AudioGraph);
            FFilterGraphAudio.ConfigureDefaultAudioGraph(audioStreamDescription.Channels == 1
                        ? AudioChannelsLayout.ch_layout_mono
                        : AudioChannelsLayout.ch_layout_stereo, (int)audioStreamDescription.SampleRate, AudioGraph);
            reader.AddStreamAudio(audioStreamDescription.Index, AudioGraph, false);
        }

        /// <summary>
        /// Worker loop that calls reader.Proceed until it returns a negative value, cancellation is
        /// requested or Dispose sets _isDisposed. Each pass then processes stream idx, whose frames
        /// reach FrOnAudioFrameReady. The using block disposes the reader however the loop ends.
        /// After a normal exit the graph is released, the busy flag is cleared on the UI context
        /// and BuildingFinished fires on this thread.
        /// </summary>
        private void RenderOscilloAsync(FFReader reader, int idx, CancellationToken token)
        {
            _logger.Debug("Start read data for oscillogram");
            try
            {
                using (reader)
                {
                    while (!token.IsCancellationRequested && !_isDisposed)
                    {
                        int ret = reader.Proceed();
                        if (ret < 0)
                        {
                            break;
                        }
                        // Checked again after Proceed so that a cancellation arriving during it
                        // skips the stream step.
                        if (!token.IsCancellationRequested)
                        {
                            reader.ProceedStream(idx);
                        }
                    }
                }

                AudioGraph.Dispose();
                AudioGraph = null;

                UiContext.Post(() =>
                {
                    BuildingOscillo = false;
                });

                // Local copy so that a concurrent unsubscribe cannot change the field between the
                // null check and the call.
                var callback = _audioBuildingFinishedCallBack;
                if (callback != null)
                {
                    callback();
                }

            }
            catch (Exception e)
            {
                // Any failure in the loop empties the channel list on the UI context before the
                // error is raised.
                UiContext.Post(() =>
                {
                    OscillogramDataList = new ObservableCollection<FullOscillogramData>();
                });

                RaiseOnError(Resources.PlayerOscilloErrorBuild + ": ", e);
            }
            _logger.Debug("End read data for oscillogram");
        }

        /// <summary>
        /// Set by Dispose, possibly from another thread; read by the loop condition and by the
        /// frame callback.
        /// </summary>
        private Boolean _isDisposed;

        /// <summary>
        /// Called by the reader during ProceedStream. Each non-null plane is turned into shorts cut
        /// to NumberOfSamples, so list holds one array per channel. The first array's length times
        /// _secondsPerSample advances the decoded time. Starting from 100, the counter first drops
        /// below zero on the 101st non-empty frame, which posts progress and forces a full
        /// collection.
        /// </summary>
        private void FrOnAudioFrameReady(AudioFrame audioFrame)
        {
            // The frame is disposed on every path, including after the module is disposed.
            using (audioFrame)
            {
                if (_isDisposed)
                {
                    GC.Collect();
                    return;
                }
                if (audioFrame.Data.Any())
                {
                    var list = audioFrame.Data.Where(d => d != null).Select(d => d.GetShorts().Take(audioFrame.NumberOfSamples).ToArray()).ToList();
                    if (list.Any())
                    {
                        _doneDuration += list[0].Length * _secondsPerSample;
                    }

                    OscillogramBuilder.AppendData(list);

                    _gcStartDelay--;
                    if (_gcStartDelay < 0)
                    {
                        if (_fileDuration > 0)
                            UiContext.Post(() =>
                            {
                                BuildOscilloPercent = _doneDuration / _fileDuration * 100.0;
                            });
                        GC.Collect();
                        _gcStartDelay = 100;
                    }
                }
            }
        }

        /// <summary>
        /// Combines each pair of bytes into a 16-bit value in BitConverter's machine byte order; a
        /// trailing odd byte is dropped, so 5 bytes give 2 shorts.
        /// </summary>
        protected short[] ConvertBinaryData(byte[] data)
        {
            var newShortData = new short[data.Length / 2];
            for (int index = 0; index < data.Length / 2; index++)
            {
                newShortData[index] = BitConverter.ToInt16(data, 2 * index);
            }

            return newShortData;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises PropertyChanged only when the value actually changes.
        /// </summary>
        public PlayerPresentationMode PlayerPresentationMode
        {
            get
            {
                return _playerPresentationMode;
            }
            set
            {
                if (_playerPresentationMode == value)
                {
                    return;
                }

                _playerPresentationMode = value;
                OnPropertyChanged("PlayerPresentationMode");
            }
        }

        /// <summary>
        /// The list is replaced as a whole rather than mutated, so bindings learn of it through
        /// PropertyChanged.
        /// </summary>
        public ObservableCollection<FullOscillogramData> OscillogramDataList
        {
            get { return _oscillogramDataList; }
            protected set
            {
                _oscillogramDataList = value;
                OnPropertyChanged("OscillogramDataList");
            }
        }

        /// <summary>
        /// Empties the displayed channels by swapping in a new list; the read loop itself stops
        /// through the CancellationToken given to Init or through Dispose.
        /// </summary>
        public void Cancel()
        {
            OscillogramDataList = new ObservableCollection<FullOscillogramData>();
        }

        #region IDispose

        /// <summary>
        /// Signals the worker through _isDisposed and blocks until it exits, then detaches and
        /// disposes each channel in the current list.
        /// </summary>
        public virtual void Dispose()
        {
            _isDisposed = true;
            if (_readerThread != null)
            {
                _readerThread.Join();
            }

            if (OscillogramDataList == null)
            {
                return;
            }

            foreach (var oscillo in OscillogramDataList)
            {
                oscillo.OscilloData.OnDurationChanged -= DurationChanged;
                oscillo.OscilloData.Dispose();
            }
        }

        #endregion IDispose
    }
}
