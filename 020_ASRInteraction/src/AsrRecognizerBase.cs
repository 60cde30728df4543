/*
 * Drives speech recognition over one or more sound channels and leaves the engine-specific work to
 * subclasses. A caller first prepares with either a stream provider or a file path. For a file,
 * the header gives the channel count, time base, duration and sample rate, and each channel gets a
 * bounded queue wrapped in a QueueDataProvider. Recognize then starts a background decoder thread
 * that reads the file channel by channel and pushes 16-bit sample blocks into the matching queue.
 * Meanwhile the calling thread hands each channel's provider to the subclass Recognize in turn.
 * Every prepare resets the cancellation source, the writer and the OutputProcessor, so a prepare
 * must come before Recognize.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ASRInteraction.CustomEventArgs;
using ASRInteraction.DataProviders;
using FFMpegInterop;
using log4net;
using ASRInteraction.Properties;
using LogLib;
using VNWAgent.Results;

namespace ASRInteraction
{
    public abstract class AsrRecognizerBase : IAsrRecognizer
    {
        protected const int ArrLenght = 8192;
        protected int SampleRate;
        protected IOutputWriter OutputWriter;
        /// <summary>
        /// Replaced with a fresh source on every prepare, so a Cancel from an earlier run does not
        /// stop the next one. The decoder thread checks it directly and subclasses see it through
        /// CancellationToken.
        /// </summary>
        private CancellationTokenSource _cancellationPending = new CancellationTokenSource();
        private OutputProcessor _outputProcessor;
        /// <summary>
        /// One queue per audio channel, each bounded to 1000 blocks. The decoder thread fills them
        /// and QueueDataProvider drains them. They are created only when preparing from a file.
        /// </summary>
        private BlockingCollection<byte[]>[] _dataProviders;
        private long _fileDuration;
        private static readonly ILog Logger = LogLib.Logger.GetLogger("AsrRecognizerBase");
        private FfMpegDataProviderFactory _ffMpegDataProviderFactory;
        /// <summary>
        /// Channel number passed to the OutputProcessor. Recognize sets it to channel + 1 for each
        /// channel it handles.
        /// </summary>
        protected int DictorNumber = 1;
        protected List<ThemeSelection> Themes = new List<ThemeSelection>();
        protected List<IStreamDataProvider> Providers = new List<IStreamDataProvider>();
        protected string FileName;
        /// <summary>
        /// Channel the decoder thread is reading now. The frame callback uses it to pick the
        /// decoded plane to send and the queue to fill.
        /// </summary>
        private int _audioChannelNumber;
        private ThemeSelection _theme;
        private double _readPos;
        protected IOutputWriter _writer;
        private Thread _ffmpegThread;

        protected abstract void Recognize(IStreamDataProvider provider, ThemeSelection theme);
        protected abstract bool IsInited(ThemeProfileBinding binding);
        protected abstract bool Init(ThemeProfileBinding binding);
        public abstract List<ThemeSelection> ReloadThemesList();

        protected CancellationToken CancellationToken
        {
            get { return _cancellationPending.Token; }
        }

        public int FilesCount { get; protected set; }

        /// <summary>
        /// Start of the part to decode, in milliseconds. ProcessWithFFMpeg converts it to stream
        /// time units for the seek.
        /// </summary>
        public double PartPosition { get; set; }

        /// <summary>
        /// Length of the part to decode, in milliseconds. Added to PartPosition and divided by
        /// 1000, it gives the end time in seconds at which decoding stops.
        /// </summary>
        public double PartLength { get; set; }

        /// <summary>
        /// Timestamp of the last decoded frame for each channel, in seconds. The decoder loop
        /// compares it with the part end.
        /// </summary>
        private double[] ReadPosition { get; set; }

        /// <summary>
        /// Seconds per stream time unit, taken from the time base. For example, a 1/8000 base gives
        /// 0.000125.
        /// </summary>
        protected double TimeUnitConverter { get; set; }

        public void Cancel()
        {
            _cancellationPending.Cancel();
        }

        public void PrepareForRecognition(IStreamDataProvider provider, ThemeSelection theme, IOutputWriter writer)
        {
            // The sound comes from the provider, not from a file to decode.
            FileName = null;
            // A single provider means a single channel, so the shared prepare leaves DictorNumber
            // at 0.
            FilesCount = 1;
            PrepareForRecognition(new List<IStreamDataProvider> {provider}, theme, writer);
        }

        protected virtual void PrepareForRecognition(IEnumerable<IStreamDataProvider> providers,
                                                     ThemeSelection theme, IOutputWriter writer)
        {
            // binding is null when the theme is not a ThemeProfileBinding, and IsInited and Init
            // receive it as it is.
            var binding = theme as ThemeProfileBinding;
            if (!IsInited(binding))
            {
                Init(binding);
            }
            _theme = theme;
            Providers.Clear();
            Providers.AddRange(providers);
            SampleRate = theme.SampleRate;
            OutputWriter = writer;
            _cancellationPending = new CancellationTokenSource();
            _writer = writer;


            // 0 with one channel and 1 with several. Recognize overwrites it for each channel
            // anyway.
            DictorNumber = 0;
            if (FilesCount > 1)
            {
                DictorNumber = 1;
            }
            // A new processor for each run, writing to this writer. ManageOutput, WriteOutput and
            // GetWord all go through it.
            _outputProcessor = new OutputProcessor(_writer);
            _writer.ReportProgress("",0);
        }


        public void Recognize(int[] _channels)
        {
            // Only one decoder thread is kept; a still-running one from an earlier call is aborted
            // before a new one starts. Sound prepared from a provider has no file to decode.
            if (_ffmpegThread != null && _ffmpegThread.IsAlive)
            {
                _ffmpegThread.Abort();
            }
            if (FileName != null)
            {
                _ffmpegThread = new Thread(() =>
                {
                    ProcessWithFFMpeg(FileName, _channels);
                });
                _ffmpegThread.IsBackground = true;
                _ffmpegThread.Start();
            }
            // Channels are recognized one after another on this thread, in the given order. The
            // decoder fills the queues in the same order, so each queue is read while it is being
            // written. For example, channels {1} set DictorNumber to 2 and read Providers[1].
            foreach (int channel in _channels)
            {
                DictorNumber = channel + 1;
                OutputWriter.ReportProgress("", 0);
                Recognize(Providers[channel], _theme);
            }
            // Runs once, after every requested channel is finished.
            _outputProcessor.DisplayLastPhrase();
        }

        public void Recognize()
        {
            // Uses every prepared provider, for example indices {0, 1} for a stereo file.
            Recognize(Enumerable.Range(0, Providers.Count).ToArray());
        }

        public long GetFileLengthInMs()
        {
            return _fileDuration;
        }

        public void PrepareForRecognition(string filePath, ThemeSelection theme, IOutputWriter writer, ref long fileLength)
        {
            // The factory is handed to FFMpegInterop, so readers open paths through
            // FFMpegDataProvider.
            _ffMpegDataProviderFactory = new FfMpegDataProviderFactory();
            FFMpegInteropBase.SetFactory(_ffMpegDataProviderFactory);
            // This reader only inspects the header. The decoder thread opens the file again with
            // its own reader.
            using (var _ffreader = new FFReader())
            {
                FileName = filePath;
                try
                {
                    _ffreader.Open(filePath, "");
                }
                catch (Exception ex)
                {
                    throw new Exception(String.Format(Resources.CannotOpenFile, filePath), ex);
                }
                var streams = _ffreader.GetStreams();
                if (streams.Length == 0)
                {
                    throw new Exception("Звуковой файл для распознавания пустой");
                }
                if (streams[0].StreamType != StreamDescription.Type.StreamTypeAudio)
                {
                    throw new Exception("Звуковой файл для распознавания должен быть аудио-файлом");
                }
                // Only the first stream is examined, and it must be audio.
                AudioStreamDescription audio = streams[0].AudioDescription;

                FilesCount = audio.Channels;

                // For example, a time base of 1/8000 and a Duration of 80000 give 80000 × 0.000125
                // × 1000 = 10000 ms for fileLength.
                TimeUnitConverter = (double)audio.TimeUnit._num / audio.TimeUnit._den;
                _fileDuration = fileLength = (long)(audio.Duration * TimeUnitConverter * 1000);
                SampleRate = audio.SampleRate;

                if (FilesCount <= 0)
                {
                    throw new Exception("Звуковой файл возможно поврежден");
                }
                // The decoder takes only mono and stereo (see PrepareFFMpegProcessing).
                if (FilesCount > 2)
                {
                    throw new Exception("Неподдерживаемый формат. Каналов должно быть один или два.");
                }

                _dataProviders = new BlockingCollection<byte[]>[FilesCount];
                for (int i = 0; i < FilesCount; i++)
                {
                    // Bounded so the decoder waits in TryAdd when recognition falls behind,
                    // instead of buffering the whole file.
                    _dataProviders[i] = new BlockingCollection<byte[]>(1000);
                }

                ReadPosition = new double[FilesCount];

                var factories = new List<IStreamDataProvider>();
                foreach (var bq in _dataProviders)
                {
                    factories.Add(new QueueDataProvider(bq));
                }

                // The shared prepare also resets cancellation and creates the output processor.
                PrepareForRecognition(factories, theme, writer);
            }
        }


        private void PrepareFFMpegProcessing(FFReader _ffreader)
        {
            var streams = _ffreader.GetStreams();
            if (streams.Length == 0)
            {
                throw new Exception("Звуковой файл для распознавания пустой");
            }
            AudioStreamDescription audio = streams[0].AudioDescription;
            AudioChannelsLayout audioChannelsLayout;

            // Only mono and stereo are accepted; PrepareForRecognition has already refused any
            // other channel count.
            switch (FilesCount)
            {
                case 1:
                    audioChannelsLayout = AudioChannelsLayout.av_channel_layout_mono;
                    break;
                case 2:
                    audioChannelsLayout = AudioChannelsLayout.av_channel_layout_stereo;
                    break;
                default:
                    throw new Exception("Неподдерживаемый формат. Каналов должно быть один или два.");
            }

            var fFilterGraphAudio = new FFilterGraphAudio();
            // Mono is delivered as interleaved 16-bit samples and stereo as planar 16-bit. With
            // planar data each channel arrives as its own plane in AudioFrame.Data, so the frame
            // callback can pick one by index.
            var audioSampleFormat = AudioSampleFormat.AV_SAMPLE_FMT_S16;
            if (FilesCount == 2)
            {
                audioSampleFormat = AudioSampleFormat.AV_SAMPLE_FMT_S16P;
            }
            FFilterGraphAudio.PrepareAudioGraph(audio, audioSampleFormat, fFilterGraphAudio);
            // The graph is configured with the theme's sample rate rather than the file's.
            FFilterGraphAudio.ConfigureDefaultAudioGraph(audioChannelsLayout, _theme.SampleRate, fFilterGraphAudio);
            _ffreader.AddStreamAudio(audio.Index, fFilterGraphAudio, false);
        }

        private void ProcessWithFFMpeg(string filepath, int[] channels)
        {
            using (var _ffreader = new FFReader())
            {
                // Each requested channel is a full pass: the file is reopened, the filter graph
                // rebuilt and the part decoded again, keeping only that channel's plane.
                foreach (var channel in channels)
                {
                    _audioChannelNumber = channel;
                    var dataprovider = _dataProviders[channel];

                    _ffreader.Open(filepath, "");
                    _ffreader.SetFrameConsumer(ffreader_AudioFrameReady);

                    PrepareFFMpegProcessing(_ffreader);
                    // Converts PartPosition from milliseconds to seconds and then to time units.
                    // For example, 5000 ms with a 1/1000 base seeks to 5000.
                    _ffreader.SeekOnTime(0, (long)(PartPosition / TimeUnitConverter / 1000));
                    // Stops when Proceed returns a negative value or when the last frame timestamp
                    // reaches the part end in seconds.
                    while (_ffreader.Proceed() >= 0 && ReadPosition[_audioChannelNumber] < (((PartPosition + PartLength) / 1000)))
                    {
                        _ffreader.ProceedStream(0);
                        if (_cancellationPending.IsCancellationRequested)
                        {
                            break;
                        }
                    }

                    // Completing the queue makes QueueDataProvider report no more data, which ends
                    // the subclass loop for this channel. This also happens after a cancel.
                    dataprovider.CompleteAdding();
                    if (_cancellationPending.IsCancellationRequested)
                    {
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Runs on the decoder thread for each decoded frame.
        /// </summary>
        private void ffreader_AudioFrameReady(AudioFrame _frame)
        {
            using (AudioFrame frame = _frame)
            {
                // Keeps the non-null planes, each trimmed to the frame's sample count.
                var res = frame.Data
                    .Where(d => d != null)
                    .Select(d => d.GetShorts().Take(frame.NumberOfSamples).ToArray())
                    .ToList();

                // With planar stereo, index 1 holds the second channel. With mono only index 0
                // exists.
                short[] data = res[_audioChannelNumber];
                // Two bytes per 16-bit sample, so 1024 samples give 2048 bytes.
                byte[] dataToSend = new byte[data.Length * 2];
                Buffer.BlockCopy(data, 0, dataToSend, 0, dataToSend.Length);
                ReadPosition[_audioChannelNumber] = frame.BestEffortTimestamp * TimeUnitConverter;
                if (_audioChannelNumber > 0)
                {
                    // Progress is reported in milliseconds, split by channel.
                    _writer.ReportSecondChannelStep((int)(ReadPosition[_audioChannelNumber] * 1000));
                }
                else
                {
                    _writer.ReportFirstChannelStep((int)(ReadPosition[_audioChannelNumber] * 1000));
                }
                try
                {
                    // Waits without a timeout for room in the bounded queue. A false result or a
                    // cancellation drops this block and is only logged.
                    if (!_dataProviders[_audioChannelNumber].TryAdd(dataToSend, Int32.MaxValue, CancellationToken))
                    {
                        Logger.InfoFormat("A block of sound was lost in channel {0}", _audioChannelNumber);
                    }
                }
                catch (OperationCanceledException)
                {
                    Logger.Info("Recognition was cancelled");
                }
            }
        }

        public List<ThemeSelection> GetThemesList()
        {
            return Themes;
        }

        protected void ManageOutput(ITranscriberResult[] words)
        {
            // The channel count and current channel number go with each batch so the processor can
            // tell the speakers apart.
            _outputProcessor.ManageOutput(words, FilesCount, DictorNumber);
        }

        protected void WriteOutput(ITranscriberResult[] words)
        {
            _outputProcessor.WriteOutput(words, FilesCount, DictorNumber);
        }

        protected string GetWord(AsrResult word)
        {
            return _outputProcessor.GetWord(word);           
        }

        public virtual ThemeSelection GetTheme(int selectedThemeIndex)
        {
            // Returns null when the index is out of range.
            return Themes.ElementAtOrDefault(selectedThemeIndex);
        }

        public virtual void Quit()
        {
            // Cancels the running work first, then calls Transcriber.Quit.
            Cancel();
            Transcriber.Quit();
        }
    }
}
