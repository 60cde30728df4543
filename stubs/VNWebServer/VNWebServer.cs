// Stand-in for the VN-web recognition server that 020's RemoteAsrRecognizer talks to through
// VNWebSession and 028_VNWAgent. It listens where the client's VNWebUrl setting points (on this
// machine) and answers the XML calls under ws/: the engines' themes, session start and end,
// keep-alive, and the stream commands (beginStream, processSound, endStream). The sound of each
// processSound is recognized as it comes by the shared energy segmenter (stubs/SpeechSegmenter):
// the words that ended in it are the reply, timed in the unit the session asked for.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using SpeechStandIn;

namespace VNWebServer
{
    public sealed class Server : IDisposable
    {
        /// <summary>The large-vocabulary themes of the engines, with their sample rates.</summary>
        private static readonly Dictionary<string, int> Themes = new Dictionary<string, int> { { "Общая", 8000 } };

        private sealed class Session
        {
            public int Rate;
            public bool InMs;
            public SpeechSegmenter Segmenter;
            public int WordIndex;
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly string root;
        private readonly int engines;
        private readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();

        /// <param name="url">The client's VNWebUrl, ending in "/".</param>
        /// <param name="engineCount">How many sessions may be open at once.</param>
        public Server(string url, int engineCount = 1)
        {
            root = new Uri(url).AbsolutePath + "ws/";
            engines = engineCount;
            listener.Prefixes.Add(url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception) // the listener was closed
                {
                    return;
                }
                int status = 200;
                string reply;
                try
                {
                    string body;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                        body = reader.ReadToEnd();
                    var path = context.Request.Url.AbsolutePath;
                    reply = path.StartsWith(root) ? Answer(path.Substring(root.Length), body, ref status) : null;
                    if (reply == null)
                        reply = Error(status = 404, "Неизвестный запрос " + path);
                }
                catch (Exception e)
                {
                    reply = Error(status = 400, e.Message);
                }
                var bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + reply);
                var response = context.Response;
                response.StatusCode = status;
                response.ContentType = "application/xml; charset=utf-8";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }
        }

        private string Answer(string command, string body, ref int status)
        {
            if (command == "info/enginesASRCapability/")
                return new XElement("enginesASRCapability", new XElement("LVSRThemes",
                    Themes.Select(t => new XElement("theme", new XAttribute("name", t.Key), new XAttribute("samleRate", t.Value))))).ToString();
            if (command == "session/start")
                return StartSession(XElement.Parse(body), ref status);
            var parts = command.Split('/');
            if (parts.Length != 3)
                return null;
            Session session;
            lock (sessions)
            {
                if (parts[0] == "session" && parts[1] == "end")
                {
                    sessions.Remove(parts[2]); // ending an ended session is no error
                    return "<responseEndSession Status=\"OK\"/>";
                }
                if (!sessions.TryGetValue(parts[2], out session))
                    return Error(status = 401, "Неправильный номер сессии.");
            }
            if (parts[0] == "stream" && parts[1] == "keep")
                return "<rKeep Status=\"OK\"/>";
            if (parts[0] == "stream" && parts[1] == "process")
                return Process(session, XElement.Parse(body));
            return null;
        }

        private string StartSession(XElement request, ref int status)
        {
            var asr = request.Element("asr");
            var theme = (string)asr.Descendants("themeName").FirstOrDefault() ?? Themes.Keys.First();
            if (!Themes.ContainsKey(theme))
                return Error(status = 400, "Нет тематики " + theme);
            var id = Guid.NewGuid().ToString("N");
            lock (sessions)
            {
                if (sessions.Count >= engines)
                    return Error(status = 419, "Нет свободных движков.");
                // measure: 1 - samples, 2 - milliseconds
                sessions[id] = new Session { Rate = Themes[theme], InMs = (string)asr.Attribute("measure") == "2" };
            }
            return new XElement("responseNewSession", new XAttribute("Status", "OK"),
                new XElement("sessionId", id),
                new XElement("engineUID", "engine-" + Thread.CurrentThread.ManagedThreadId),
                new XElement("asrGrammarIndex", -1),
                new XElement("asrThemesIndexes", new XElement("asrThemeIndex",
                    new XElement("name", theme), new XElement("index", Themes.Keys.ToList().IndexOf(theme))))).ToString();
        }

        private string Process(Session session, XElement stream)
        {
            var words = new List<SpeechWord>();
            SpeechWord sentenceEnd = null;
            foreach (var command in stream.Elements("asrCommands").Elements())
            {
                if (command.Name == "beginStream")
                {
                    session.Segmenter = new SpeechSegmenter(session.Rate);
                    session.WordIndex = 0;
                }
                else if (command.Name == "processSound")
                {
                    var sound = Convert.FromBase64String((string)command.Element("sound") ?? "");
                    words.AddRange(session.Segmenter.Add(sound, 0, sound.Length));
                    var notend = (string)command.Attribute("notend");
                    if (notend != null && !bool.Parse(notend))
                    {
                        words.AddRange(session.Segmenter.Finish());
                        sentenceEnd = words.LastOrDefault();
                    }
                }
            }
            if (words.Count == 0)
                return "<rStream Status=\"OK\"/>";
            var hypo = new XElement("hypo", new XAttribute("prob", Number(words.Average(w => w.Confidence))),
                new XElement("words", words.Select(w => new XElement("word",
                    new XAttribute("text", w.Text),
                    new XAttribute("len", Time(session, w.Length)),
                    new XAttribute("index", session.WordIndex++),
                    new XAttribute("start", Time(session, w.Begin)),
                    new XAttribute("pNorm", Number(w.Confidence)),
                    new XAttribute("end", w == sentenceEnd ? "true" : "false")))));
            return new XElement("asr", new XElement("asrPack", new XElement("hypothesizes", hypo))).ToString();
        }

        private static long Time(Session session, long samples)
        {
            return session.InMs ? samples * 1000 / session.Rate : samples;
        }

        private static string Number(double value)
        {
            return value.ToString("0.###", CultureInfo.InvariantCulture);
        }

        private static string Error(int status, string text)
        {
            return "<error Status=\"" + status + "\">" + SecurityElement.Escape(text) + "</error>";
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
