using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using System.Threading;

using VNWAgent.XmlJob;
using VNWAgent.Results;
using ASRInteraction.CustomEventArgs;
using ASRInteraction.DataProviders;
using LogLib;
using System.Net;

namespace ASRInteraction
{
    /// <summary>
    /// Вызывает удаленный ASR по протоколу http
    /// </summary>
    public sealed class RemoteAsrRecognizer : AsrRecognizerBase
    {
        /// <summary>
        /// Logger named explicitly so its output can be filtered separately from other recognizers.
        /// </summary>
        private static readonly ILog Log = Logger.GetLogger("RemoteAsrRecognizer");

        /// <summary>
        /// Сессия для связи с сервером VNWeb
        /// </summary>
        private VNWebSession _session;

        /// <summary>
        /// End of the last received word, in the same units as AsrResult.Start and Length; used to
        /// shorten the final wait after the stream is sent.
        /// </summary>
        private int _lastRecievedDataOffset = 0;

        /// <summary>
        /// Адрес веб-сервиса
        /// </summary>
        public Uri ServerUrl { get; set; }

        /// <summary>
        /// Адрес сервиса VNWeb
        /// </summary>
        public string VNWebIp { get; set; }

        /// <summary>
        /// Адрес прокси-сервера
        /// </summary>
        public string Proxy { get; set; }

        /// <summary>
        /// Задает адрес сервиса VNWeb
        /// </summary>
        public void SetVNWebIp(IPAddress ip, int port, string serviceName)
        {
            VNWebIp = string.Format("http://{0}:{1}/{2}/", ip, port, "WSServer");
        }

        /// <summary>
        /// Задает адрес прокси-сервера
        /// </summary>
        public void SetProxy(IPAddress ip, int port)
        {
            Proxy = string.Format("{0}:{1}", ip, port);
        }

        /// <summary>
        /// Words with this exact text are dropped before output; the comparison is case-sensitive.
        /// </summary>
        private readonly List<string> _excludeWords = new List<string>{"[PAUSE]"};

        /// <summary>
        /// Конструктор класса RemoteAsrRecognizer
        /// </summary>
        /// <param name="vnWebIp">Адрес сервиса VNWeb</param>
        /// <param name="proxy">Адрес прокси-сервера</param>
        public RemoteAsrRecognizer(string vnWebIp, string proxy)
        {
            Log.Debug("RemoteAsrRecognizer " + vnWebIp + ", " + proxy);
            // Set process-wide, so it affects every HttpWebRequest in the application, not only
            // this session.
            System.Net.ServicePointManager.Expect100Continue = false;
            VNWebIp = vnWebIp;
            // Spaces are stripped from both addresses; a null argument throws here before any
            // connection is made.
            VNWebIp = VNWebIp.Replace(" ", "");
            Proxy = proxy;
            Proxy = Proxy.Replace(" ", "");
            // The constructor contacts the server, so building this object blocks on the network.
            Themes = ReloadThemesList();
        }

        /// <summary>
        /// Обновляет список тем
        /// </summary>
        /// <returns></returns>
        public override List<ThemeSelection> ReloadThemesList()
        {
            // The session is disposed when the block ends, but _session keeps the reference, so
            // the field must not be used after this method returns.
            using (_session = new VNWebSession(VNWebIp, Proxy))
            {
                // Подписываемся на событие ошибки
                _session.OnError += ThemesASRError;
                // Errors while loading themes reach OutputWriter through ThemesASRError rather
                // than being thrown.
                Themes = _session.GetThemesList();
                // Отписываемся от события ошибки 
                _session.OnError -= ThemesASRError;
            }
            return Themes;
        }

        /// <summary>
        /// Устанавливает соединение с ASR-сервером и отсылает ему байты для распознавания
        /// </summary>
        /// <param name="provider">Провайдер распознавания</param>
        /// <param name="theme">Тема</param>
        protected override void Recognize(IStreamDataProvider provider, ThemeSelection theme)
        {
            _lastRecievedDataOffset = 0;
            // Each call opens a new session and replaces the one held in _session.
            using (_session = new VNWebSession(VNWebIp, Proxy))
            {
                _session.OnDataRecieved += ASRDataRecieved;
                _session.OnError += ASRError;
                // Progress is reset to zero before the session opens.
                OutputWriter.ReportProgress("", 0);
                // Открываем сессию с выбранной темой
                _session.OpenSession(theme.Name);
                Log.DebugFormat("Processing file {0}", provider.GetType());

                // Cancellation is checked only between steps. Each early return stops the ping
                // thread but leaves the handlers attached and the session open until Dispose.
                if (CancellationToken.IsCancellationRequested)
                {
                    _session.CancelPingThread();
                    return;
                }
                _session.ASRBeginStream();
                // Отсылка потока данных
                Log.Debug("Recognize");
                int sendedBytes = 0;
                if (!provider.OpenStream())
                {
                    throw new Exception("cannot open stream");
                }

                // ReadData hands back its own buffer through the out parameter, null when nothing
                // was read.
                var data = new byte[1024 * 16];
                int redBytes = provider.ReadData(out data, data.Length);
                // Zero with data still to come means the decoder is behind; zero at the end of the
                // stream ends it. A negative count is skipped without being sent, and reading
                // continues.
                while (redBytes != 0 || provider.IsDataAvailable)
                {
                    if (CancellationToken.IsCancellationRequested)
                    {
                        _session.CancelPingThread();
                        return;
                    }
                    if (redBytes > 0)
                    {
                        _session.Process(data, redBytes, false);
                        sendedBytes += redBytes;
                    }
                    else
                    {
                        Thread.Sleep(10);
                    }
                    redBytes = provider.ReadData(out data, 1024 * 16);
                }
                // An empty final block with the last flag set marks the end of audio for the
                // server.
                _session.Process(data ?? new byte[0], 0, true);
                provider.CloseStream();

                Log.DebugFormat("Bytes sent {0}", sendedBytes);
                _session.ASREndStream();

                // Wait until every queued command has been sent before estimating the remaining
                // recognition time.
                while (!CancellationToken.IsCancellationRequested && _session.CommandsQueueLength > 0)
                {
                    Thread.Sleep(Properties.Settings.Default.VNWebPingInterval);
                }

                if (CancellationToken.IsCancellationRequested)
                {
                    _session.CancelPingThread();
                    return;
                }

                // Ждем конца времени распознавания
                int sleepTimeMs = sendedBytes / SampleRate / 8 - _lastRecievedDataOffset;
                Log.DebugFormat("_lastRecievedDataOffset = {0}", _lastRecievedDataOffset);
                Log.DebugFormat("rest wait time = {0}", sleepTimeMs);
                // Waits in steps of VNWebPingInterval (default 500 ms), so the wait may overshoot
                // by up to one interval.
                while (!CancellationToken.IsCancellationRequested && sleepTimeMs > 0)
                {
                    Thread.Sleep(Properties.Settings.Default.VNWebPingInterval);
                    sleepTimeMs -= Properties.Settings.Default.VNWebPingInterval;
                }

                if (CancellationToken.IsCancellationRequested)
                {
                    _session.CancelPingThread();
                    return;
                }
                // Закрываем сессию
                _session.CloseSession();
                // Отписываемся от приема данных
                _session.OnDataRecieved -= ASRDataRecieved;
                _session.OnError -= ASRError;
            }
            // One more interval after disposing, so the session has time to shut down before the
            // caller continues.
            Thread.Sleep(Properties.Settings.Default.VNWebPingInterval);
        }

        /// <summary>
        /// Данные распознавания получены, выводим их
        /// </summary>
        /// <param name="data">данные</param>
        private bool ASRDataRecieved(string data)
        {
            // Преобразуем данные из XML в массив слов
            Log.DebugFormat("Data recieved {0}", data);
            // Only the first hypothesis is used; an empty or partial reply is accepted and
            // ignored.
            var hypoResults = XmlHandler.GetAsrData(data);
            // Запрос вернул не все данные
            if (hypoResults == null || hypoResults.Count == 0)
            {
                return true;
            }
            try
            {
                var alignedResults = hypoResults[0].ASRResults;
                // If every word is excluded, Last() throws after the empty output; that is logged
                // and false is returned.
                alignedResults = alignedResults.Where(x => !_excludeWords.Contains(x.Text)).ToList();
                ManageOutput(alignedResults.ToArray());
                // The offset is updated only after the output succeeds.
                _lastRecievedDataOffset = alignedResults.Last().Start + alignedResults.Last().Length;
            }
            catch (Exception e)
            {
                Log.Error(e);
                return false;
            }
            return true;
        }

        private bool ASRError(string data, bool fatal)
        {
            OutputWriter.WriteError(data, fatal);
            return true;
        }

        private bool ThemesASRError(string data, bool fatal)
        {
            OutputWriter.WriteError(data, fatal);
            return true;
        }

        /// <summary>
        /// Обработка массива слов после обработки
        /// </summary>
        /// <param name="result">Данные результата распознавания</param>
        private void ManageOutput(IEnumerable<AsrResult> result)
        {
            var transcrResults = new List<ITranscriberResult>();
            try
            {
                // GetWord capitalizes and adds punctuation, so the words must be passed in spoken
                // order.
                transcrResults.AddRange(result.Select(asrResult =>new TranscrResult(ResultType.ResultTextFinal)
                    {Position = asrResult.Start, Length = (uint)asrResult.Length, Text = GetWord(asrResult)}));
                base.ManageOutput(transcrResults.ToArray());
            }
            catch (Exception e)
            {
                Log.DebugFormat("Cannot convert data: {0}", e.Message);
                Log.Error("Error details: ", e);
            }
        }
    
        protected override bool IsInited(ThemeProfileBinding binding)
        {
            return true;
        }

        protected override bool Init(ThemeProfileBinding binding)
        {
            return true;
        }
    }
}
