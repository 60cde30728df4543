/*
 * Drives an external recognizer process over two named pipes: the outbound pipe carries key and
 * command lines plus raw audio bytes, and the inbound pipe returns one text line per result or
 * status. Init creates both pipe servers, starts the process, waits for it to connect to both
 * pipes, then blocks until a listener task reads the "finished" line. Process opens a block by
 * writing the key line and starting a new listener, then appends audio. EndProcess writes a
 * one-byte terminator and waits for the listener. Parsed lines go into ResultsQueue for
 * GetResults. All state is static, and while _processing is set only the key in _currentKey is
 * accepted.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ASRInteraction.CustomEventArgs;
using LogLib;

namespace ASRInteraction
{
    internal static class Transcriber
    {
        #region const and fields

        /// <summary>
        /// The child process must connect to both names; this side writes on the bytes pipe and
        /// reads on the results pipe.
        /// </summary>
        private const string BYTES_PIPE_NAME = @"TranscriberWordBytes";
        private const string RESULTS_PIPE_NAME = @"TranscriberWordResults";

        /// <summary>
        /// The recognizer sends this line at the end of start-up and of each processed block; the
        /// listener stops on it and queues it as a BlockSeparator.
        /// </summary>
        private const string FINISHED_STRING = @"finished";
        /// <summary>
        /// When this line arrives while a block is processing, the listener waits for the child to
        /// exit; Quit also starts a listener that stops on it.
        /// </summary>
        internal const string ExitingString = @"Exiting...";
        internal const string QuitString = @"quit";

        private static readonly log4net.ILog Logger = LogLib.Logger.GetLogger("Transcriber");

        private static ThemeProfileBinding _themeProfileBinding = null;
        private static Process _asrRecognition;

        /// <summary>
        /// Process, EndProcess, GetResults and CheckAvailable compare the caller's key with this
        /// one.
        /// </summary>
        private static Guid _currentKey = Guid.Empty;

        /// <summary>
        /// The listener task fills this queue on its own thread, and GetResults reads it from the
        /// caller's thread.
        /// </summary>
        private static readonly EmoResultQueue<TranscrResult> ResultsQueue = new EmoResultQueue<TranscrResult>();
        /// <summary>
        /// Collects recognizer error lines and listener failures; Init clears it first, and any
        /// entries left at its end make Init throw and leave IsInited false.
        /// </summary>
        private static readonly List<string> ErrorString = new List<string>();

        /// <summary>
        /// Set while Init runs and from the first Process call for a key until EndProcess.
        /// </summary>
        private static bool _processing;

        private static NamedPipeServerStream _pipeBytes, _pipeResults;

        private static StreamWriter _writer;
        private static StreamReader _reader;

        private static Task _task;

        /// <summary>
        /// A new source is created on each Init; the Exited handler cancels it so the listener
        /// returns after its current line.
        /// </summary>
        private static CancellationTokenSource _processExited;

        /// <summary>
        /// Added to each parsed result's Position; it keeps its value until SetOffset is called
        /// again.
        /// </summary>
        private static long _offset = 0;

        #endregion

        #region properties

        internal static bool IsInited { get; set; }

        internal static bool IsProcessing
        {
            get
            {
                return _processing;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Returns early when the same binding is already running, so the process is not restarted
        /// for an unchanged theme and profile.
        /// </summary>
        internal static void Init(Guid key, ThemeProfileBinding binding)
        {
            ErrorString.Clear();
            if (_themeProfileBinding != null 
                && _themeProfileBinding.Equals(binding) 
                && IsInited)
            {
                return;
            }

            if (_processing) throw new Exception("Инициализация транскрайбера уже запущена");
            // A previous process is shut down through Quit, which also disposes the old pipes,
            // before new pipes with the same names are created.
            if (_asrRecognition != null)
            {
                Quit();
                IsInited = false;
            }

            _processExited = new CancellationTokenSource();

            _themeProfileBinding = binding;
            var theme = string.Format(@"{0}", ThemeProfileBinding.ThemePath);
            var profile = string.Format(@"{0}", ThemeProfileBinding.ProfilePath);

            var dllPath = Properties.Settings.Default.ASRRecognizePath;
            if (!Path.IsPathRooted(dllPath))
            {
                dllPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dllPath);
            }
            if (!File.Exists(dllPath))
            {
                throw new Exception(string.Format("Файл транскрайбера {0} не найден", dllPath));
            }
            _processing = true;
            _currentKey = key;
            
            // Only the calling thread's culture is changed, and it stays changed after Init
            // returns.
            System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("ru-RU");
            System.Threading.Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("ru-RU");
            try 
            {
                // Both pipe servers must exist before the process starts so the child can connect
                // to them.
                _pipeBytes = new NamedPipeServerStream(BYTES_PIPE_NAME, PipeDirection.Out);
                _pipeResults = new NamedPipeServerStream(RESULTS_PIPE_NAME, PipeDirection.In);

                // With SampleRate 16000 the arguments end in "/rate 16000 /locale ru"; the theme
                // and profile paths are put in quotes so spaces survive.
                _asrRecognition = new Process
                {
                    StartInfo = new ProcessStartInfo(dllPath,
                        string.Format(@"/theme ""{0}"" /profile ""{1}"" /rate {2} /locale ru",
                        theme, profile, ThemeProfileBinding.SampleRate))
                    {
                        UseShellExecute = true,
                        WindowStyle = ProcessWindowStyle.Hidden,
                    },
                    EnableRaisingEvents = true
                };
                Logger.DebugFormat("arguments {0}", _asrRecognition.StartInfo.Arguments);
                // Subscribing before Start, with EnableRaisingEvents set, means an early exit of
                // the child still runs the handler.
                _asrRecognition.Exited += _asrRecognition_Exited;
                _asrRecognition.Start();

                // Each call blocks until the child opens that pipe, the bytes pipe first.
                _pipeBytes.WaitForConnection();
                _pipeResults.WaitForConnection();

                // AutoFlush sends each WriteLine (key, quit) at once; audio goes straight to
                // BaseStream and bypasses the writer's buffer.
                _writer = new StreamWriter(_pipeBytes) { AutoFlush = true };
                _reader = new StreamReader(_pipeResults);

                // Init blocks until the recognizer reports start-up is done; any lines before
                // "finished" are parsed like results.
                _task = StartListener(FINISHED_STRING);
                try
                {
                    _task.Wait();
                }
                catch (AggregateException aggr)
                {
                    // A fault in the listener, or a cancellation of its token before it starts, is
                    // stored as an error, so Init throws after the finally block.
                    ErrorString.Add(aggr.Flatten().Message);
                }

                _processing = false;
                Logger.DebugFormat("Init finished");
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            finally
            {
                _processing = false;
                if (_asrRecognition != null)
                {
                    // IsInited ends up true only if the child is still alive and no error was
                    // recorded.
                    IsInited = !_asrRecognition.HasExited && ErrorString.Count == 0;
                }
            }

            // Errors "a" and "b" become "a, b, ", and TrimEnd turns that into "a, b"; commas or
            // spaces at the end of the last message are stripped as well.
            if (ErrorString.Count > 0)
            {
                string error = "";
                ErrorString.ForEach(x => error += x + @", ");
                error = error.TrimEnd(new char[] { ',', ' ' });
                throw new Exception(error);
            }
        }

        /// <summary>
        /// Each line read goes to the dispatcher before the loop checks for waitForString, so the
        /// terminating line is also handled, for example "finished" becomes a separator.
        /// </summary>
        private static Task StartListener(string waitForString)
        {
            return Task.Factory.StartNew(() =>
            {
                string data;
                do
                {
                    data = _reader.ReadLine();
                    asrRecognition_OutputDataReceived(data);
                    if (_processExited.IsCancellationRequested) return;
                } while (data != waitForString);
            }, _processExited.Token);
        }

        /// <summary>
        /// Marks the transcriber as not initialised and cancels the listener token so any running
        /// loop stops after its next line.
        /// </summary>
        private static void _asrRecognition_Exited(object sender, EventArgs e)
        {
            IsInited = false;
            _processing = false;
            _processExited.Cancel();
            if (_processing)
                throw new Exception("Ошибка инициализации дваижка распознавателя");
            if (IsInited)
                throw new Exception("Процесс распознавания неожиданно завершился");
        }

        /// <summary>
        /// The first call for a key opens a block: older queued results are drained, the key is
        /// sent as a text line and a listener is started; later calls with the same key only append
        /// bytes, and a different key throws while a block is open.
        /// </summary>
        internal static void Process(Guid key, byte[] buffer)
        {
            if (_asrRecognition.HasExited) throw new Exception("Процесс распознавания неожиданно завершился");
            
            if (_processing)
            {
                if (!_currentKey.Equals(key))
                    throw new Exception("Транскрайбер: Невозможно обрабатывать два файла одновременно");
            }
            else
            {
                _processing = true;
                _currentKey = key;

                // The returned items are discarded before the new block starts.
                ResultsQueue.GetAllItems();

                _writer.WriteLine(key.ToString());
                _task = StartListener(FINISHED_STRING);
            }

            // An empty buffer still opens the block but writes no audio.
            if (buffer.Length > 0)
                _writer.BaseStream.Write(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Does nothing if no block is open; otherwise a single byte with value 1 ends the audio,
        /// and the call waits until the listener has read "finished".
        /// </summary>
        internal static void EndProcess(Guid key)
        {
            if (!_processing) return;
            if (!_currentKey.Equals(key))
                throw new Exception("Транскрайбер: Невозможно обрабатывать два файла одновременно");

            _writer.BaseStream.WriteByte(1);
            _writer.BaseStream.Flush();
            try
            {
                _task.Wait();
            }
            catch (AggregateException aggr)
            {
                // Listener faults are stored in ErrorString, not thrown from here.
                ErrorString.Add(aggr.Flatten().Message);
            }

            _processing = false;
        }

        /// <summary>
        /// Null or empty lines are skipped; "finished" becomes a separator, "Error&lt;" lines go to
        /// the error handler, and any other line is parsed. A parsed Position of 1200 with an
        /// offset of 5000 is queued as 6200; lines that do not parse are dropped.
        /// </summary>
        private static void asrRecognition_OutputDataReceived(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return;
            }
            if (data.Equals(ExitingString) && !_asrRecognition.HasExited && _processing)
            {
                _asrRecognition.WaitForExit();
            }
            if (data.Equals(FINISHED_STRING))
            {
                ResultsQueue.Enqueue(new TranscrResult(ResultType.BlockSeparator));
            }
            else if (data.StartsWith("Error<"))
            {
                asrRecognition_ErrorDataReceived(data);
            }
            else
            {
                var res = TranscrResult.Parse(data);
                if (res != null)
                {
                    res.Position += _offset;
                    ResultsQueue.Enqueue(res);
                }
            }
        }

        /// <summary>
        /// Keeps the text after the first '&lt;': "Error&lt;x&lt;y" splits into "Error", "x", "y"
        /// and keeps "x". Lines containing WARN or log4net are only logged; all other lines become
        /// errors.
        /// </summary>
        private static void asrRecognition_ErrorDataReceived(string data)
        {
            if (string.IsNullOrEmpty(data)) { return; }
            string line = data;
            if (line.StartsWith("Error<"))
            {
                line = line.Split(new char[] {'<'})[1];
            }
            Logger.InfoFormat("Error from recognizer: {0}", line);
            //if warning - do nothing
            if (!line.Contains("WARN") && !line.Contains("log4net"))
                ErrorString.Add(line);
        }

        /// <summary>
        /// Stays true while results are queued or the listener is still running, so a caller can
        /// poll until both are done.
        /// </summary>
        internal static bool ResultsAvailable
        {
            get
            {
                return ResultsQueue.Count > 0 || !_task.IsCompleted;
            }
        }

        public static ThemeProfileBinding ThemeProfileBinding
        {
            get { return _themeProfileBinding; }
        }

        internal static TranscrResult[] GetResults(Guid key)
        {
            // Once the child has exited the key is not checked, so the remaining results can still
            // be drained.
            if (!_asrRecognition.HasExited && !_currentKey.Equals(key))
                throw new Exception("Транскрайбер: Невозможно обрабатывать два файла одновременно");
            return ResultsQueue.GetSequentialItems();
        }

        internal static void SetOffset(long offset)
        {
            _offset = offset;
        }

        internal static int GetSampleRate()
        {
            return ThemeProfileBinding.SampleRate;
        }

        internal static bool CheckAvailable(Guid key)
        {
            // True when no block is open, or when the open block belongs to this key.
            return !IsProcessing || _currentKey.Equals(key);
        }

        /// <summary>
        /// An open block is finished first so the child completes it, then "quit" is sent and the
        /// call blocks until the process exits; the pipes are disconnected and disposed and the
        /// process reference is cleared, so the next Init starts from scratch.
        /// </summary>
        internal static void Quit()
        {
            if (_asrRecognition != null && !_asrRecognition.HasExited)
            {
                if (_processing)
                {
                    EndProcess(_currentKey);
                }
                _writer.WriteLine(QuitString);
                _task = StartListener(ExitingString);
                _asrRecognition.WaitForExit();
            }

            if (_pipeBytes != null)
            {
                if (_pipeBytes.IsConnected)
                    _pipeBytes.Disconnect();
                _pipeBytes.Dispose();
            }

            if (_pipeResults != null)
            {
                if (_pipeResults.IsConnected)
                    _pipeResults.Disconnect();
                _pipeResults.Dispose();
            }

            if (_asrRecognition != null)
            {
                _asrRecognition.Dispose();
                _asrRecognition = null;
            }
        }

        #endregion
    }
}
