/*
 * Drives one recognition session with a VN-web server through RequestManager. It opens a WAV,
 * either the one given or a generated 8 kHz mono tone file. With no URL given, it starts a local
 * VNWebServer.Server for the session's lifetime. It reads from the capability reply the sample
 * rate the theme takes and stops on a mismatch. Then it starts a session, begins the stream, sends
 * the sound in chunks while printing recognized words from each reply, ends the stream and ends
 * the session.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using VNWAgent.Data;
using VNWAgent.Managers;
using VNWAgent.XmlJob;
using WaveFileLibWrap;

namespace Examples
{
    /// <summary>VNWAgent: one recognition session with the VN-web server, command by command.</summary>
    public static class VNWAgentExample
    {
        /// <summary>
        /// Must equal the name attribute of a theme in the capability reply, or First throws.
        /// </summary>
        private const string Theme = "Общая";

        /// <summary>args: [file.wav [VNWebUrl]]; with none, a generated 8 kHz WAV of two tones is sent
        /// to the server stand-in on this machine.</summary>
        public static void Run(string[] args)
        {
            var path = args.Length > 0 ? args[0] : ToneFile.Write(Path.Combine(Path.GetTempPath(), "vnwagent-example.wav"), 8000, 1);
            var url = args.Length > 1 ? args[1] : "http://127.0.0.1:47311/WSServer/";
            InSoundFile file;
            try
            {
                file = new InSoundFile(path);
            }
            catch (NotSupportedException e)
            {
                Console.WriteLine("{0}: {1}", path, e.Message);
                return;
            }
            // using accepts null: when a URL is given, no server is created and nothing extra is
            // disposed.
            using (file)
            using (args.Length > 1 ? null : new VNWebServer.Server(url))
            {
                var requests = new RequestManager(url, "");
                // The cast of the samleRate attribute to int throws if the matched theme lacks it.
                var rate = (int)XElement.Parse(Send(requests, "info/enginesASRCapability/", null)).Descendants("theme")
                    .First(theme => (string)theme.Attribute("name") == Theme).Attribute("samleRate");
                if (file.SampleRate != rate)
                {
                    Console.WriteLine("{0}: {1} Hz, the theme {2} takes {3} Hz", path, file.SampleRate, Theme, rate);
                    return;
                }
                StartSessionResponse session;
                StartSessionResponse.TryParse(Send(requests, "session/start", XmlHandler.OpenConnection("-1", Measures.eOn, Measures.eOn,
                    AsrType.eServerSpeechRecognition, TtsType.eServerSpeechSynthesis, Modes.eModeStreaming, new SessionData().ClientKey, Theme)), out session);
                Console.WriteLine("session {0}, engine {1}", session.SessionId, session.EngineUid);
                var process = "stream/process/" + session.SessionId;
                Send(requests, process, XmlHandler.ProcessStream(new List<XElement> { XmlHandler.GetBeginStreamCommand() }));
                // Holds 4096 frames of interleaved channels. read counts frames, so channel 0 of
                // frame i is buf[i * ChannelCount].
                var buf = new short[4096 * file.ChannelCount];
                int read;
                do
                {
                    read = file.ReadData(buf, 4096);
                    var bytes = new byte[read * 2];
                    // Only channel 0 is sent, as 16-bit samples of 2 bytes each.
                    for (int i = 0; i < read; i++) // the first channel
                        BitConverter.GetBytes(buf[i * file.ChannelCount]).CopyTo(bytes, i * 2);
                    // The final argument is false only for the last, empty chunk, which is sent
                    // too before the loop ends. For the 1.8 s tone at 8000 Hz, 14400 frames go as
                    // 4096, 4096, 4096, 2112, then 0.
                    var reply = Send(requests, process, XmlHandler.ProcessStream(new List<XElement> {
                        XmlHandler.ProcSoundCommand(Convert.ToBase64String(bytes), session.AsrGrammarIndex, true, false, true, read > 0) }));
                    // A reply without results yields null, and the empty list in its place prints
                    // nothing.
                    foreach (var hypo in XmlHandler.GetAsrData(reply) ?? new List<VNWAgent.Results.HypoResult>())
                        foreach (var word in hypo.ASRResults)
                            Console.WriteLine("{0,6} ms +{1,4} ms  {2}{3}", word.Start, word.Length, word.Text, word.End ? "." : "");
                } while (read > 0);
                Send(requests, process, XmlHandler.ProcessStream(XmlHandler.GetEndStreamCommand()));
                Send(requests, "session/end/" + session.SessionId, null);
            }
        }

        private static string Send(RequestManager requests, string command, string xml)
        {
            // Uses GET when there is no body and POST otherwise. It returns the whole response
            // body as text, and disposes the response and reader.
            using (var response = requests.GetRequest(command, xml == null ? "GET" : "POST", xml).GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
                return reader.ReadToEnd();
        }
    }
}
