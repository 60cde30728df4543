/*
 * Runs each chosen speech recognizer over one WAV file and prints the final words it reports. Run
 * picks the file (a generated tone file when none is given) and the recognizer kinds, then for
 * each kind sets up what that kind needs: an HTTP server for "remote", a registry theme for
 * "local". It then prepares the recognizer with its first theme, sets the part length to the whole
 * file and recognizes, with results arriving through ConsoleWriter. The finally block quits the
 * recognizer, disposes the server and deletes the theme key for each kind, even when a step threw.
 */
using System;
using System.IO;
using ASRInteraction;
using ASRInteraction.CustomEventArgs;
using Microsoft.Win32;
using WaveFileLibWrap;

namespace Examples
{
    /// <summary>ASRInteraction: recognize a WAV with each recognizer and print the words.</summary>
    public static class ASRInteractionExample
    {
        private const string VNWebUrl = "http://127.0.0.1:47312/WSServer/";
        private const string ThemeKey = @"Software\Fabrikam Audio\Caesar-T\Themes\Example";

        /// <summary>args: [file.wav [voco|remote|local]]; with no file, a generated WAV of tone bursts.
        /// The remote recognizer talks to the VN-web server stand-in at VNWebUrl on this machine; for the
        /// local one a theme is registered as the engine's installer would.</summary>
        public static void Run(string[] args)
        {
            var path = args.Length > 0 ? args[0] : ToneFile.Write(Path.Combine(Path.GetTempPath(), "asrinteraction-example.wav"), 16000, 1);
            var all = new[] { "voco", "remote", "local" };
            var kinds = args.Length > 1 ? new[] { args[1].ToLowerInvariant() } : all;
            // Only kinds[0] is checked: with no second argument kinds is the full list and the
            // check passes, and with one it rejects any name outside voco, remote and local before
            // any setup is done.
            if (Array.IndexOf(all, kinds[0]) < 0)
            {
                Console.WriteLine("unknown recognizer {0}: {1}", args[1], string.Join(", ", all));
                return;
            }
            foreach (var kind in kinds)
            {
                Console.WriteLine("-- {0}", kind);
                VNWebServer.Server server = null;
                IAsrRecognizer recognizer = null;
                try
                {
                    if (kind == "remote")
                        server = new VNWebServer.Server(VNWebUrl);
                    if (kind == "local")
                        RegisterTheme();
                    recognizer = kind == "voco" ? new VocoAsrRecognizer()
                        : kind == "remote" ? new RemoteAsrRecognizer(VNWebUrl, "")
                        : (IAsrRecognizer)new LocalAsrRecognizer();
                    // Index 0 takes the first theme the recognizer offers, and its name and rate
                    // are printed before preparing.
                    var theme = recognizer.GetTheme(0);
                    Console.WriteLine("theme {0}, {1} Hz", theme.Name, theme.SampleRate);
                    long length = 0;
                    // length goes in by ref as 0; its value after the call is not used here.
                    recognizer.PrepareForRecognition(path, theme, new ConsoleWriter(), ref length);
                    Console.WriteLine("{0}: {1} channel(s)", path, recognizer.FilesCount);
                    // the whole file, as the player's selection gives it
                    using (var file = new InSoundFile(path))
                        recognizer.PartLength = file.SampleCount * 1000.0 / file.SampleRate;
                    recognizer.Recognize();
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: {0}", e.Message);
                }
                finally
                {
                    // The null checks cover a constructor or server that threw before its variable
                    // was assigned.
                    recognizer?.Quit();
                    server?.Dispose();
                    // With false, DeleteSubKeyTree does not throw when the key is absent, so this
                    // also runs cleanly if RegisterTheme failed early. It uses the same 32-bit
                    // view that RegisterTheme writes to.
                    if (kind == "local")
                        RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).DeleteSubKeyTree(ThemeKey, false);
                }
            }
        }

        /// <summary>
        /// Writes an empty theme file in the temp folder and points both ThemePath and ProfilePath
        /// at it under an HKLM key in the 32-bit registry view, so the caller needs rights to write
        /// HKLM. SampleRate is stored as a string value, not a number.
        /// </summary>
        private static void RegisterTheme()
        {
            var file = Path.Combine(Path.GetTempPath(), "asrinteraction-example.theme");
            File.WriteAllText(file, "");
            using (var theme = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).CreateSubKey(ThemeKey))
            {
                theme.SetValue("DisplayName", "Пример");
                theme.SetValue("ThemePath", file);
                theme.SetValue("ProfilePath", file);
                theme.SetValue("SampleRate", "8000");
            }
        }

        /// <summary>Prints the final words, as the add-in writes them into the document.</summary>
        private sealed class ConsoleWriter : IOutputWriter
        {
            public void WriteOutput(ITranscriberResult[] phrase, int dictorNumber)
            {
                // Only words whose ResultType is Final are printed, and any other result type is
                // skipped. Begin and End are right-aligned in five characters.
                foreach (var word in phrase)
                    if (word.ResultType == ResultType.Final)
                        Console.WriteLine("  speaker {0}: {1,5}-{2,5} ms  {3}", dictorNumber, word.Begin, word.End, word.Text);
            }

            public void WriteError(string text, bool fatal)
            {
                Console.WriteLine("  {0}: {1}", fatal ? "fatal error" : "error", text);
            }

            /// <summary>
            /// Progress, channel-step and new-session callbacks do nothing in this writer.
            /// </summary>
            public void ReportProgress(object state, int progress) { }
            public void ReportFirstChannelStep(int timeInMilliseconds) { }
            public void ReportSecondChannelStep(int timeInMilliseconds) { }
            public void PrepareForNewSession() { }
        }
    }
}
