/*
 * Streams audio to a speech server through a WebSocket client and turns the returned words into
 * punctuated transcript results. Client callbacks run on the client's threads and only put items
 * into a bounded queue: connection states, text, stream and state messages, and shutdown notices.
 * Recognize is the single consumer. It drains the queue, moves from waiting to ready (or to idle
 * on disconnect), sends audio in bursts, sends a stop message when input ends or is cancelled, and
 * asks the server for its queue fill level on a timer to slow sending down. The loop ends when the
 * server reports that the current stream has stopped, on cancellation, or on an exception.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;
using ASRInteraction.CustomEventArgs;
using ASRInteraction.DataProviders;
using log4net;
using VocoClientStack;
using WsCommands;
using ASRInteraction.Properties;

namespace ASRInteraction
{
    public sealed class VocoAsrRecognizer : AsrRecognizerBase
    {
        private static readonly ILog Logger = LogLib.Logger.GetLogger("VocoAsrRecognizer");
        /// <summary>
        /// Shared by all instances and passed to the client so its log output goes to log4net.
        /// </summary>
        private static readonly VocoClientStackLogImpl vocoClientStackLogImpl = new VocoClientStackLogImpl();
        private VocoClient vocoClient;

        /// <summary>
        /// Queue capacity; when 2500 items are waiting, Add blocks the client callback until
        /// Recognize takes some.
        /// </summary>
        private static readonly int INPUT_QUEUE_SIZE = 2500;
        /// <summary>
        /// When the server reports its queue 25% full or more, sending pauses.
        /// </summary>
        private static readonly int MAX_ALLOWED_QUEUE_SIZE_PERCENTS = 25;
        /// <summary>
        /// Used both as the queue wait while not ready or throttled and as the sleep length in
        /// several places.
        /// </summary>
        private static readonly int TIMEOUT_MS = 100;
        /// <summary>
        /// Interval between server state requests, read from the settings.
        /// </summary>
        private static readonly int TIMEOUT_STATE_MS = Settings.Default.StateTimeOutMs; // MS
        /// <summary>
        /// Maximum number of reads sent in one SendSound burst.
        /// </summary>
        private static readonly int SEND_SOUND_PORTIONS_COUNT = 10;
        /// <summary>
        /// Samples per millisecond: word positions in samples are divided by it to get
        /// milliseconds, and times 1000 it gives the reported rate of 16000.
        /// </summary>
        private static readonly int SAMPLE_RATE_KHZ = 16;

        /// <summary>
        /// Holds items of mixed types; Recognize dispatches on each item's runtime type.
        /// </summary>
        private readonly BlockingCollection<object> queue = new BlockingCollection<object>(INPUT_QUEUE_SIZE);
        private readonly AutoResetEvent connectedEvent = new AutoResetEvent(false);

        private RecognizerState recognizerState;
        /// <summary>
        /// Incremented with each state request; replies carrying an older seq are ignored.
        /// </summary>
        private int seq;
        /// <summary>
        /// Incremented at the start of each Recognize so text and stream messages from earlier
        /// streams do not match.
        /// </summary>
        private int streamId;
        /// <summary>
        /// Counts bytes sent in the current stream; it is only logged when the stop is sent.
        /// </summary>
        private int debugDataRead = 0;

        /// <summary>
        /// When set, the first character of the next final word is upper-cased; it is set at stream
        /// start and after a final result ends in '.', '!' or '?'.
        /// </summary>
        private bool shouldBeUpperCase = false;

        /// <summary>
        /// Reads the client settings from a file under local application data. A read failure is
        /// logged and rethrown as an ApplicationException carrying only the message. All handlers
        /// are attached before Init.
        /// </summary>
        public VocoAsrRecognizer()
        {
            var factory = new VocoClientFactory();
            var settingsPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
                               @"\Speech Technology Center\DictationApp\settings";
            var desktopIdHelper = new DesktopIdHelper(settingsPath);
            VocoClientSettings settings = null;
            try
            {
                settings = desktopIdHelper.Read();
            }
            catch (Exception ex)
            {
                string msg = String.Format(
                    "Не удалось прочитать файл настроек '{0}'. Убедитесь что приложение диктовки запущено.", settingsPath);
                Logger.Error(msg, ex);
                throw new ApplicationException(msg);
            }
            vocoClient = factory.CreateWebSocketImpl(settings, "Transcriber", vocoClientStackLogImpl);
            vocoClient.ServerConnected += vocoClient_ServerConnected;
            vocoClient.ServerDisconnected += vocoClient_ServerDisconnected;
            vocoClient.MikeLevelReceived += vocoClient_MikeLevelReceived;
            vocoClient.PingReceived += vocoClient_PingReceived;
            vocoClient.ShutdownNotificationReceived += vocoClient_ShutdownNotificationReceived;
            vocoClient.StateReceived += vocoClient_StateReceived;
            vocoClient.StreamReceived += vocoClient_StreamReceived;
            vocoClient.TextReceived += vocoClient_TextReceived;
            vocoClient.Init();
            Logger.DebugFormat("State timeout {0}", TIMEOUT_STATE_MS);
        }

        /// <summary>
        /// The client is shut down before the base class runs its own Quit.
        /// </summary>
        public override void Quit()
        {
            vocoClient.Shutdown();
            base.Quit();
        }

        private enum ClientState
        {
            IDLE,
            CONNECTED,
            READY,
            IDLE_ERROR
        }

        /// <summary>
        /// Connection events become ClientState items, so the recognizer state changes only on the
        /// Recognize thread.
        /// </summary>
        private void vocoClient_ServerConnected(object sender, bool isReady)
        {
            if (isReady)
            {
                queue.Add(ClientState.READY);
            }
            else
            {
                queue.Add(ClientState.CONNECTED);
            }
        }

        private void vocoClient_ServerDisconnected(object sender, bool isByError)
        {
            if (isByError)
            {
                queue.Add(ClientState.IDLE_ERROR);
            }
            else
            {
                queue.Add(ClientState.IDLE);
            }
        }

        private enum RecognizerState
        {
            IDLE,
            WAIT_FOR_READY,
            READY
        }

        /// <summary>
        /// State, text, stream and shutdown messages are queued unchanged for the loop.
        /// </summary>
        private void vocoClient_StateReceived(object sender, MessageState e)
        {
            Logger.Debug(e);
            queue.Add(e);
        }

        private void vocoClient_TextReceived(object sender, MessageText e)
        {
            Logger.Debug(e);
            queue.Add(e);
        }

        private void vocoClient_StreamReceived(object sender, MessageStream e)
        {
            Logger.Debug(e);
            queue.Add(e);
        }

        private void vocoClient_ShutdownNotificationReceived(object sender, MessageForUser e)
        {
            Logger.Debug(e);
            queue.Add(e);
        }

        /// <summary>
        /// Ping and mic-level messages are ignored.
        /// </summary>
        private void vocoClient_PingReceived(object sender, MessagePing e)
        {
        }

        private void vocoClient_MikeLevelReceived(object sender, MessageMikeLevel e)
        {
        }

        /// <summary>
        /// Removes every waiting item without blocking, so leftovers from an earlier stream are
        /// gone before Start.
        /// </summary>
        private void ClearQueue()
        {
            object o;
            while (queue.TryTake(out o))
            {
            }
        }

        protected override void Recognize(IStreamDataProvider dataProvider, ThemeSelection theme)
        {
            try
            {
                // The new id is taken before anything is started, so only messages for this run
                // match in ProcessText and ProcessStream.
                streamId++;
                ClearQueue();
                vocoClient.Start();
                recognizerState = RecognizerState.WAIT_FOR_READY;
                bool isDataAvailable = false;
                shouldBeUpperCase = true;

                bool isWaitingForQueue = false;
                debugDataRead = 0;
                var stopWatch = new Stopwatch();
                stopWatch.Start();
                while (true)
                {
                    /* INPUT */
                    object item;
                    var isDataAvailableTmp = dataProvider.IsDataAvailable;
                    // A stop is sent on cancellation, or once the provider goes from having data
                    // to having none. The last flag is true only when the input ran out. After a
                    // normal stop the loop keeps running until the server confirms the end of the
                    // stream; clearing isDataAvailable makes sure the stop is sent once.
                    if (CancellationToken.IsCancellationRequested || 
                        isDataAvailable && !isDataAvailableTmp)
                    {
                        var msg = new MessageStream(false, streamId, false, !CancellationToken.IsCancellationRequested);
                        Logger.DebugFormat("Sending STOP: isDataAvailable = {0} {1} read = {2}",
                            isDataAvailableTmp, msg, debugDataRead);
                        vocoClient.SendStartStopStream(msg);
                        isDataAvailable = false;
                        if (CancellationToken.IsCancellationRequested)
                        {
                            break;
                        }
                    }

                    // A zero wait keeps the send loop moving once ready and not throttled;
                    // otherwise the loop waits up to 100 ms for the next item.
                    var timeout = recognizerState == RecognizerState.READY && !isWaitingForQueue ? 0 : TIMEOUT_MS; // ms
                    if (queue.TryTake(out item, timeout))
                    {
                        var type = item.GetType();
                        if (type == typeof(ClientState))
                        {
                            isDataAvailable = ProcessClientState((ClientState)item);
                        }
                        else if (type == typeof(MessageText))
                        {
                            ProcessText((MessageText)item);
                        }
                        else if (type == typeof(MessageStream))
                        {
                            if (ProcessStream((MessageStream)item)) break;
                        }
                        else if (type == typeof(MessageForUser))
                        {
                            // A shutdown notice from the server ends recognition with its text as
                            // the exception message.
                            throw new ApplicationException(((MessageForUser)item).text);
                        }
                        else if (type == typeof(MessageState))
                        {
                            var st = (MessageState) item;
                            // Replies to older state requests are skipped, so only the latest fill
                            // level controls throttling.
                            if (st.seq != seq)
                            {
                                continue; // skip old state messages
                            }
                            // For example, a reply at 30% keeps sending paused and sleeps 100 ms,
                            // while a reply at 10% lets the next burst go.
                            if (st.queueSizePercents >= MAX_ALLOWED_QUEUE_SIZE_PERCENTS)
                            {
                                isWaitingForQueue = true;
                                Thread.Sleep(TIMEOUT_MS);
                            }
                            else
                            {
                                isWaitingForQueue = false;
                            }
                            Logger.DebugFormat("MessageState: {0} isWaitingForQueue={1}", st, isWaitingForQueue);
                        }
                    }

                    /* OUTPUT */
                    switch (recognizerState)
                    {
                        // Reaching IDLE means the server disconnected, so recognition fails.
                        case RecognizerState.IDLE:
                            throw new ApplicationException("Потеряна связь с сервером распознавания");
                        // While waiting for READY, continue goes back to the input step; no audio
                        // or state request is sent.
                        case RecognizerState.WAIT_FOR_READY:
                            continue;
                        case RecognizerState.READY:
                            break;
                        default:
                            throw new ApplicationException("Wrong recognizerState: " + recognizerState);
                    }
                    // Sleep some time if data is not ready.
                    if (isDataAvailable && !isWaitingForQueue)
                    {
                        if (!SendSound(dataProvider))
                        {
                            Thread.Sleep(TIMEOUT_MS);
                        }
                        isWaitingForQueue = true; // wait signal for the queue

                    }
                    // request status for the queue.
                    if (stopWatch.ElapsedMilliseconds > TIMEOUT_STATE_MS)
                    {
                        vocoClient.RequestState(++seq);
                        stopWatch.Restart();
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
                throw;
            }
            finally
            {
                // Runs on every exit, whether normal, cancelled or failed, and always closes the
                // provider's stream.
                recognizerState = RecognizerState.IDLE;
                dataProvider.CloseStream();
            }
        }

        /// <summary>
        /// Reads up to 10 chunks of up to 16 KiB each, at most 163840 bytes per call, and stops at
        /// the first empty read; the result tells whether anything was sent.
        /// </summary>
        private bool SendSound(IStreamDataProvider dataProvider)
        {
            bool wasSend = false;
            for (int i = 0; i < SEND_SOUND_PORTIONS_COUNT; i++) // send portions in series
            {
                byte[] dataBuffer;
                var read = dataProvider.ReadData(out dataBuffer, dataBufferAllocSize: (1024*16));
                if (read == 0) { break; }  // no data in the buffer
                debugDataRead += read;
                vocoClient.SendSoundData(dataBuffer, 0, read);
                wasSend = true;
            }
            return wasSend;
        }

        /// <summary>
        /// Returns true only for a stop message of the current stream, which ends Recognize.
        /// </summary>
        private bool ProcessStream(MessageStream msg)
        {
            Logger.DebugFormat("Current streamId = {0} msg: {1}", streamId, msg);
            if (msg.streamId == streamId && !msg.isStart)
            {
                Logger.DebugFormat("The stream is processed.");
                return true; // exit Recognize(..) method.
            }
            return false;
        }

        /// <summary>
        /// Word positions in samples are converted to milliseconds and shifted by PartPosition: a
        /// Begin of 32000 and a Length of 8000 give Begin = 2000 + PartPosition and End = Begin +
        /// 500. Final messages give Regular results and other messages give Temp results. Only
        /// final results change the capitalisation flag.
        /// </summary>
        private void ProcessText(MessageText msg)
        {
            if (msg.streamId == streamId)
            {
                var vocoResults = new List<VocoTranscriberResult>();
                foreach (var word in msg.words)
                {
                    var res = new VocoTranscriberResult();
                    res.Begin = (int)(word.Begin/SAMPLE_RATE_KHZ) + (int) PartPosition;
                    res.End = res.Begin + (int)(word.Length/SAMPLE_RATE_KHZ);
                    res.ResultType = msg.isFinal ? ResultType.Regular : ResultType.Temp;
                    var sb = new StringBuilder(word.Text);
                    if (msg.isFinal && shouldBeUpperCase)
                    {
                        sb[0] = Char.ToUpper(sb[0]);
                        shouldBeUpperCase = false;
                    }
                    switch (word.EndSentence)
                    {
                        case AsrSdkWord.TypeOfStops.COLON:
                            sb.Append(':');
                            break;
                        case AsrSdkWord.TypeOfStops.COMMA:
                            sb.Append(',');
                            break;
                        case AsrSdkWord.TypeOfStops.DASH:
                            // A dash is added with spaces on both sides; the other marks are added
                            // directly after the word.
                            sb.Append(" - ");
                            break;
                        case AsrSdkWord.TypeOfStops.POINT:
                            sb.Append('.');
                            if (msg.isFinal) shouldBeUpperCase = true;
                            break;
                        case AsrSdkWord.TypeOfStops.POINT_EX:
                            sb.Append('!');
                            if (msg.isFinal) shouldBeUpperCase = true;
                            break;
                        case AsrSdkWord.TypeOfStops.POINT_Q:
                            sb.Append('?');
                            if (msg.isFinal) shouldBeUpperCase = true;
                            break;
                        case AsrSdkWord.TypeOfStops.SEMI_COLON:
                            sb.Append(';');
                            break;
                    }
                    res.Text = sb.ToString();
                    vocoResults.Add(res);
                }
                if (vocoResults.Count > 0)
                {
                    WriteOutput(vocoResults.ToArray());
                }
            }
        }

        /// <summary>
        /// READY sends the start message for the current stream and returns true, which the loop
        /// stores as isDataAvailable so that audio can flow. CONNECTED returns false without
        /// changing state. IDLE or IDLE_ERROR sets IDLE, and the loop throws on its next output
        /// step.
        /// </summary>
        private bool ProcessClientState(ClientState state)
        {
            switch (state)
            {
                case ClientState.READY:
                    recognizerState = RecognizerState.READY;
                    vocoClient.SendStartStopStream(new MessageStream(true, streamId, false, false));
                    return true;
                case ClientState.IDLE:
                case ClientState.IDLE_ERROR:
                    recognizerState = RecognizerState.IDLE;
                    break;
            }
            return false;
        }

        /// <summary>
        /// No setup is needed, so every binding counts as initialised and Init succeeds.
        /// </summary>
        protected override bool IsInited(ThemeProfileBinding binding)
        {
            return true;
        }

        protected override bool Init(ThemeProfileBinding binding)
        {
            return IsInited(binding);
        }

        /// <summary>
        /// The index is ignored; the single Voco theme is always returned.
        /// </summary>
        public override ThemeSelection GetTheme(int selectedThemeIndex)
        {
            return ReloadThemesList()[0];
        }

        /// <summary>
        /// A new list is built on each call, with one selected theme at 16000 Hz.
        /// </summary>
        public override System.Collections.Generic.List<ThemeSelection> ReloadThemesList()
        {
            var theme = new ThemeSelection();
            theme.IsSelected = true;
            theme.Name = "Voco";
            theme.SampleRate = SAMPLE_RATE_KHZ * 1000;
            return new System.Collections.Generic.List<ThemeSelection> {theme};
        }
    }

    /// <summary>
    /// Passes each call to a log4net logger named after the VocoClient type.
    /// </summary>
    internal sealed class VocoClientStackLogImpl : VocoClientStackLog
    {
        private static readonly ILog log = LogManager.GetLogger(typeof (VocoClient));

        public void Debug(object message)
        {
            log.Debug(message);
        }

        public void Debug(object message, Exception exception)
        {
            log.Debug(message, exception);
        }

        public void DebugFormat(string format, params object[] args)
        {
            log.DebugFormat(format, args);
        }

        public void Info(object message)
        {
            log.Info(message);
        }

        public void Info(object message, Exception exception)
        {
            log.Info(message, exception);
        }

        public void InfoFormat(string format, params object[] args)
        {
            log.InfoFormat(format, args);
        }

        public void Warn(object message)
        {
            log.Warn(message);
        }

        public void Warn(object message, Exception exception)
        {
            log.Warn(message, exception);
        }

        public void WarnFormat(string format, params object[] args)
        {
            log.WarnFormat(format, args);
        }
    }

    /// <summary>
    /// Begin and End are in milliseconds as computed in ProcessText; ToString shows only the type
    /// and text, for logging.
    /// </summary>
    internal sealed class VocoTranscriberResult : ITranscriberResult
    {
        public ResultType ResultType { get; set; }
        public int Begin { get; set; }
        public int End { get; set; }
        public string Text { get; set; }

        public override string ToString()
        {
            return String.Format("ResultType '{0}' '{1}'", ResultType, Text);
        }
    }
}
