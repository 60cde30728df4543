/*
 * Runs one speech-recognition web session over HTTP through a request manager. Callers queue
 * commands: open session, begin stream, base64 audio chunks wrapped in XML, end stream and close
 * session. One background thread, started by OpenSession, sends them in queue order, and whenever
 * the queue is empty it sends a keep request so the session stays alive. Each response goes to the
 * command's PostProcess callback. Recognition data leaves through OnDataRecieved and failures
 * through OnError, marked fatal once the failure count reaches the configured limit. GetThemesList
 * and CancelPingThread skip the queue and send on the caller's thread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml.Linq;
using ASRInteraction.Properties;
using VNWAgent.Data;
using VNWAgent.XmlJob;
using log4net;
using LogLib;

namespace ASRInteraction
{
    internal class VNWebSession : IDisposable
    {
        /// <summary>
        /// Failures counted against Settings.Default.ReconnectTrialsCount; Ping resets it to 0
        /// after every loop iteration, so it only builds up inside one ExecuteCommand call and the
        /// retries HandleError makes from it.
        /// </summary>
        private int _reconnectTrials;
        internal delegate bool OutputDataRecievedEventHandler(string data);
        internal event OutputDataRecievedEventHandler OnDataRecieved;
        internal delegate bool ErrorDataRecievedEventHandler(string data, bool fatal);
        internal event ErrorDataRecievedEventHandler OnError;
        /// <summary>
        /// Signaled once the polling loop has been told to stop; Dispose blocks on it.
        /// </summary>
        private readonly ManualResetEvent _canDispose;

        /// <summary>
        /// FIFO filled by caller threads and drained only by the polling thread, so requests reach
        /// the server in the order they were queued.
        /// </summary>
        private readonly ConcurrentQueue<VNWCommand> _commands;
        private readonly SessionData _sessionData;
        private string _error;
        private readonly VNWAgent.Managers.RequestManager _requestManager;
        private readonly Thread _pollingThread;
        private string _themeName;
        private bool _finished;
        /// <summary>
        /// Keep-request path, built from the session id in ProcessOpenSessionResponse; it stays
        /// null until a session has opened.
        /// </summary>
        private string _keepSeesion;

        private static readonly ILog Log = Logger.GetLogger("VNWebCommands");
        /// <summary>
        /// Last command taken from the queue, kept so HandleError can send it again after recovery.
        /// </summary>
        private VNWCommand _currentCommand;
        public string SessionId { get { return _sessionData.SessionId; } }
        /// <summary>
        /// Stays "-1" until an open-session response supplies an index; it is sent with every
        /// open-session request and every audio chunk.
        /// </summary>
        private string _grammarIndex = "-1";

        /// <summary>
        /// Configures server-side recognition and synthesis in streaming mode with measuring on;
        /// the polling thread is created here but only started by OpenSession.
        /// </summary>
        public VNWebSession(string ip, string proxy)
        {
            _commands = new ConcurrentQueue<VNWCommand>();
            _canDispose = new ManualResetEvent(false);
            _sessionData = new SessionData
            {
                ASRType = AsrType.eServerSpeechRecognition,
                MeasureASR = Measures.eOn,
                Mode = Modes.eModeStreaming,
                MeasureTTS = Measures.eOn,
                TTSType = TtsType.eServerSpeechSynthesis
            };

            _pollingThread = new Thread(Ping) { IsBackground = true };
            _finished = false;
            _requestManager = new VNWAgent.Managers.RequestManager(ip, proxy);
        }

        /// <summary>
        /// Sends the end-session request directly on the caller's thread, ahead of anything still
        /// queued; its PostProcess, ClosePingThread, stops the loop and releases Dispose. With no
        /// session id, the stop and release happen at once.
        /// </summary>
        internal void CancelPingThread()
        {
            Log.InfoFormat("Cancel ping thread");
            if (!String.IsNullOrEmpty(SessionId))
            {
                ExecuteCommand(new VNWCommand { PathCommand = "session/end/" + SessionId, Method = "GET", PostProcess = ClosePingThread });
            }
            else
            {
                _finished = true;
                _canDispose.Set();
            }
        }

        /// <summary>
        /// Separate thread to handle execution of commands and keep session to exclude session timeout.
        /// </summary>
        internal void Ping()
        {
            // Queued commands always go first; a keep request is sent only when the queue is
            // empty, followed by an extra ping-interval pause.
            while (!_finished)
            {
                if (_commands.TryDequeue(out _currentCommand))
                {
                    ExecuteCommand(_currentCommand);
                }
                else
                {
                    ExecuteCommand(KeepSession());
                    Thread.Sleep(Settings.Default.VNWebPingInterval);
                }
                _reconnectTrials = 0;
                Thread.Sleep(10);
            }
            Log.Info("Ping thread exited");
        }

        private VNWCommand KeepSession()
        {
            return new VNWCommand { PathCommand = _keepSeesion, Method = "GET", PostProcess = ProcessKeepResponse };
        }

        /// <summary>
        /// Forwards the response to OnDataRecieved only when an element named asr has child
        /// elements, so recognition output that arrives after the stream ends still reaches the
        /// consumer; otherwise the response is only logged.
        /// </summary>
        private bool ProcessKeepResponse(string response)
        {
            Log.DebugFormat("ProcessKeepResponse(): {0}.", response);
            if (XmlHandler.ParseXml(response).Where(x => x.Name == "asr").Elements().Any())
            {
                Log.DebugFormat("asr data after closing: {0}", response);
                OnDataRecieved(response);
            }
            return true;
        }

        /// <summary>
        /// Sends one request synchronously, reads the whole response body and hands it to
        /// PostProcess, whose return value is ignored. Every call ends with a ping-interval sleep,
        /// whether it succeeded or failed.
        /// </summary>
        private void ExecuteCommand(VNWCommand command)
        {
            try
            {
                Log.DebugFormat("ExecuteCommand {0}", command.PathCommand);
                string p = command.PathCommand;
                // The session id is appended when the command is sent, not when it is queued, so
                // stream commands queued before the session opened, or before a reopen, go to the
                // current session.
                if (command.PathCommand == "stream/process/")
                {
                    p += _sessionData.SessionId;
                }

                WebRequest request = _requestManager.GetRequest(p, command.Method, command.XmlData);

                using (WebResponse response = request.GetResponse())
                {
                    using (Stream dataStream = response.GetResponseStream())
                    {
                        using (var sr = new StreamReader(dataStream))
                        {
                            String data = sr.ReadToEnd();
                            Log.DebugFormat("{0}: response = {1}", command.PathCommand, data);
                            if (command.PostProcess != null)
                            { command.PostProcess(data); }
                        }
                    }
                }
            }
            catch (WebException e)
            {
                // An HTTP error status is turned into a message and passed to HandleError; it is
                // reported as fatal only if HandleError tried a recovery and the failure count has
                // reached the limit.
                Log.Error(command.PathCommand + ":", e);
                _reconnectTrials++;
                if (e.Response != null)
                {
                    _error = Messages.GetErr(((HttpWebResponse) e.Response).StatusCode);
                    int error = Convert.ToInt32(((HttpWebResponse) e.Response).StatusCode);
                    if (HandleError(error) && _reconnectTrials >= Settings.Default.ReconnectTrialsCount)
                    {
                        OnError(_error, true);
                    }
                }
                else
                {
                    // No HTTP response came back, such as a connection failure. Clearing the
                    // session id makes CloseSession and CancelPingThread treat the session as
                    // gone. The error is reported without any retry.
                    _sessionData.SessionId = null;
                    Log.Error(command.PathCommand + ":", e);
                    _error = "Network error";
                    OnError(_error, _reconnectTrials >= Settings.Default.ReconnectTrialsCount);
                }
            }
            catch (Exception ex)
            {
                // Any other failure counts as a trial, clears the session id and reports the
                // generic message for code 0, fatal once the limit is reached; nothing is retried.
                _reconnectTrials++;
                _sessionData.SessionId = null;
                Log.Error(command.PathCommand + ":", ex);
                _error = Messages.GetErr(0);
                OnError(_error, _reconnectTrials >= Settings.Default.ReconnectTrialsCount);
            }
            Thread.Sleep(Settings.Default.VNWebPingInterval);
        }

        /// <summary>
        /// Returns true when it attempted recovery, and false when the session is finishing, on
        /// 404, or when the recovery itself threw. Recovery calls ExecuteCommand again, so the
        /// retries run on the same thread and add to the same failure count.
        /// </summary>
        private bool HandleError(int error)
        {
            if (_finished)
            {
                return false;
            }
            try
            {
                Log.DebugFormat("HandleError {0}", error);
                switch (error)
                {
                    // An expired session is reopened and its stream begun again before the
                    // interrupted command is sent once more.
                    case 401:// session expired
                        ExecuteCommand(GetOpenSessionCommand());
                        ExecuteCommand(GetBeginStreamCommand());
                        if (! String.IsNullOrEmpty(_currentCommand.Method))
                        {
                            ExecuteCommand(_currentCommand);
                        }
                        return true;
                    case 404:
                        return false;
                    // Timeout and server errors are reported as non-fatal; after a 10-second wait
                    // the same command is retried without reopening the session.
                    case 408:
                    case 500://server error
                        OnError(_error, false);
                        Thread.Sleep(10000);
                        ExecuteCommand(_currentCommand);
                        return true;
                    default:
                        {
                            OnError(_error, false);
                            Thread.Sleep(10000);
                            ExecuteCommand(GetOpenSessionCommand());
                            ExecuteCommand(GetBeginStreamCommand());
                            ExecuteCommand(_currentCommand);
                            return true;
                        }
                }
            }
            catch (WebException we)
            {
                Log.Error(we);
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
            return false;
        }

        private VNWCommand GetOpenSessionCommand()
        {
            // Built from the current grammar index, session settings and theme name, so a reopen
            // during recovery reuses the theme set by OpenSession.
            string xmlData = XmlHandler.OpenConnection(_grammarIndex, _sessionData.MeasureASR, _sessionData.MeasureTTS, _sessionData.ASRType, _sessionData.TTSType, _sessionData.Mode, _sessionData.ClientKey, _themeName);
            return new VNWCommand { PathCommand = "session/start", Method = "POST", XmlData = xmlData, PostProcess = ProcessOpenSessionResponse };
        }

        /// <summary>
        /// Only queues the start request; the polling thread is started on the first call and sends
        /// it.
        /// </summary>
        internal void OpenSession(string themeName)
        {
            _themeName = themeName;
            _commands.Enqueue(GetOpenSessionCommand());
            if (!_pollingThread.IsAlive)
            {
                _pollingThread.Start();
            }
        }

        /// <summary>
        /// If parsing fails, the previous id, index and keep path are left unchanged. On success
        /// they are replaced; for example, session id abc gives the keep path stream/keep/abc.
        /// </summary>
        private bool ProcessOpenSessionResponse(string response)
        {
            var startSessionResponse = new StartSessionResponse();
            if (!StartSessionResponse.TryParse(response, out startSessionResponse))
                return false;

            _grammarIndex = startSessionResponse.AsrGrammarIndex;
            _sessionData.SessionId = startSessionResponse.SessionId;
            Log.DebugFormat("New session Key = {0}", startSessionResponse.SessionId);
            _keepSeesion = "stream/keep/" + startSessionResponse.SessionId;
            return true;
        }

        /// <summary>
        /// Queued behind any pending audio, so the session ends only after those chunks are sent;
        /// unlike CancelPingThread, it does not stop the polling loop.
        /// </summary>
        internal void CloseSession()
        {
            if (String.IsNullOrEmpty(SessionId))
                return;
            _commands.Enqueue(new VNWCommand
                {
                    PathCommand = "session/end/" + SessionId, Method = "GET",
                    PostProcess = data =>
                        {
                            _sessionData.SessionId = "";
                            return false;
                        }
                });
        }

        /// <summary>
        /// Clears the session id, ends the Ping loop after its current iteration and releases a
        /// waiting Dispose.
        /// </summary>
        internal bool ClosePingThread(string data)
        {
            _sessionData.SessionId = "";
            _finished = true;
            _canDispose.Set();
            return _finished;
        }

        internal void ASRBeginStream()
        {
            Log.Debug("ASRBeginStream");
            _commands.Enqueue(GetBeginStreamCommand());
        }

        /// <summary>
        /// Posted to stream/process/, with the session id added at send time; its response is only
        /// parsed, and the parse result goes back to ExecuteCommand.
        /// </summary>
        private VNWCommand GetBeginStreamCommand()
        {
            string strocedASRCommand = XmlHandler.ProcessStream(new List<XElement>
                {
                    XmlHandler.GetBeginStreamCommand(true, true)
                }, null);
            return new VNWCommand { PathCommand = "stream/process/", Method = "POST", XmlData = strocedASRCommand, PostProcess = ProcessASRBeginStreamResponse };
        }

        private bool ProcessASRBeginStreamResponse(string response)
        {
            var beginAsrStreamResponse = new BeginAsrStreamResponse();
            return BeginAsrStreamResponse.TryParse(response, out beginAsrStreamResponse);
        }

        /// <summary>
        /// Has no PostProcess, so any recognition data in this response is only logged; later
        /// results arrive through keep responses.
        /// </summary>
        internal void ASREndStream()
        {
            string dataProcCommand = XmlHandler.ProcessStream(XmlHandler.GetEndStreamCommand(false), null);
            Log.Debug("ASREndStream");
            _commands.Enqueue(new VNWCommand { PathCommand = "stream/process/", Method = "POST", XmlData = dataProcCommand });
        }

        /// <summary>
        /// The consumer's return value becomes the PostProcess result.
        /// </summary>
        private bool ProcessASRProcessResponse(string response)
        {
            return OnDataRecieved(response);
        }

        /// <summary>
        /// Encodes the whole array as base64, so every byte is sent.
        /// </summary>
        public void Process(byte[] buf, bool lastData)
        {
            string encoded = EncodeArray(buf);
            Process(encoded, lastData);
        }

        /// <summary>
        /// Expects data that is already base64. The grammar index is read here at queue time, so
        /// chunks queued before the open-session response carry "-1". The flag is passed as
        /// !lastData, which sets the final chunk apart from the others.
        /// </summary>
        public void Process(string data, bool lastData)
        {
            XElement dataProcCommand = XmlHandler.ProcSoundCommand(
                data, _grammarIndex, true, false, true, !lastData);

            string strockedDataProcCommand = XmlHandler.ProcessStream(new List<XElement>
                {
                    dataProcCommand
                }, null);
            _commands.Enqueue(new VNWCommand { PathCommand = "stream/process/", Method = "POST", XmlData = strockedDataProcCommand, PostProcess = ProcessASRProcessResponse });
        }

        /// <summary>
        /// Only the first read bytes are sent; for example, a 4096-byte buffer with read 1000
        /// encodes 1000 bytes into 1336 base64 characters.
        /// </summary>
        internal void Process(byte[] buf, int read, bool lastData)
        {
            string encoded = EncodeArray(buf, read);
            Process(encoded, lastData);
        }

        private string EncodeArray(byte[] buf, int read)
        {
            return Convert.ToBase64String(buf, 0, read);
        }

        /// <summary>
        /// Copies each 16-bit sample as 2 raw bytes in the machine's byte order, so 160 samples
        /// give 320 bytes before encoding.
        /// </summary>
        private static string EncodeArray(short[] buf)
        {
            var bytes = new byte[buf.Length * 2];
            Buffer.BlockCopy(buf, 0, bytes, 0, bytes.Length);
            return EncodeArray(bytes);
        }

        private static string EncodeArray(byte[] buf)
        {
            return Convert.ToBase64String(buf);
        }

        /// <summary>
        /// Does nothing once the polling thread has exited. Otherwise it ends the session and
        /// blocks until ClosePingThread, or the no-session branch, sets the event.
        /// </summary>
        public void Dispose()
        {
            if (_pollingThread.IsAlive)
            {
                CancelPingThread();
                _canDispose.WaitOne();
            }
        }

        /// <summary>
        /// A snapshot of the queue length that can change at once as callers enqueue and the
        /// polling thread dequeues.
        /// </summary>
        public int CommandsQueueLength { get { return _commands.Count; } }

        /// <summary>
        /// Runs synchronously on the caller's thread, outside the command queue. It returns the
        /// theme children of the first LVSRThemes element, taking the name attribute and the
        /// integer samleRate attribute. It returns an empty list when the document has no root or a
        /// handled error occurs.
        /// </summary>
        internal List<ThemeSelection> GetThemesList()
        {
            try
            {
                Log.DebugFormat("ExecuteCommand {0}", "info/enginesASRCapability/");
                WebRequest request = _requestManager.GetRequest("info/enginesASRCapability/", "GET", "");

                using (WebResponse response = request.GetResponse())
                {
                    using (Stream dataStream = response.GetResponseStream())
                    {
                        using (var sr = new StreamReader(dataStream))
                        {
                            XDocument doc = XDocument.Load(sr);
                            if (doc.Root != null)
                            {
                                return doc.Root.Descendants("LVSRThemes").First().Descendants("theme").Select(x =>
                                      new ThemeSelection { Name = x.Attribute("name").Value, SampleRate = int.Parse(x.Attribute("samleRate").Value) })
                                      .ToList();
                            }
                        }
                    }
                }
            }
            catch (WebException e)
            {
                // An HTTP error status goes through HandleError, whose recovery runs here on the
                // caller's thread; a WebException without a response just yields the empty list.
                if (e.Response != null)
                {
                    _error = Messages.GetErr(((HttpWebResponse)e.Response).StatusCode);
                    int error = Convert.ToInt32(((HttpWebResponse)e.Response).StatusCode);
                    if (HandleError(error))
                    {
                        OnError(_error, true);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error("info/enginesASRCapability/ error:", e);
                _error = Messages.GetErr(0);
                OnError(_error, false);
            }
            return new List<ThemeSelection>();
        }
    }
}
