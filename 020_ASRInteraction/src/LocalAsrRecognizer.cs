/*
 * Runs recognition on the local transcriber, with themes read from the Windows registry. Each
 * theme is a subkey under a fixed path in the 32-bit view of HKLM. It gives a display name, theme
 * and profile paths, and a sample rate. Recognize sends each data block to Transcriber under a
 * session Guid and passes any results to the base output processing. Afterwards it ends the
 * session and drains the remaining results. Only ThemeProfileBinding themes are accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Microsoft.Win32;
using ASRInteraction.Properties;
using ASRInteraction.CustomEventArgs;
using ASRInteraction.DataProviders;
using LogLib;

namespace ASRInteraction
{
    public sealed class LocalAsrRecognizer : AsrRecognizerBase
    {
        private const string REG_PATH = "Software\\Fabrikam Audio\\Caesar-T\\Themes\\";
        private const string REG_NAME = "DisplayName";
        private const string REG_THEME_PATH = "ThemePath";
        private const string REG_PROFILE_PATH = "ProfilePath";
        private const string REG_SAMPLE_RATE = "SampleRate";

        /// <summary>
        /// Session id for the transcriber, replaced at the start of each Recognize call. Init
        /// during prepare uses the id that is current at that time.
        /// </summary>
        private Guid _guid = Guid.NewGuid();
        private static readonly ILog Logger = LogLib.Logger.GetLogger("AsrRecognizer");

        public LocalAsrRecognizer()
        {
            // Themes are loaded once at construction. ReloadThemesList also replaces Themes.
            Themes = ReloadThemesList();
        }

        public override List<ThemeSelection> ReloadThemesList()
        {
            var themeList = new List<ThemeSelection>();
            try
            {
                // The 32-bit view is used, so a 64-bit process reads the same keys as a 32-bit
                // one.
                RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                var openSubKey = key.OpenSubKey(REG_PATH);
                if (openSubKey != null)
                {
                    foreach (var reg in openSubKey.GetSubKeyNames())
                    {
                        Logger.DebugFormat("theme = {0}", reg);
                        var subKey = openSubKey.OpenSubKey(reg);
                        if (subKey != null)
                        {
                            // A subkey missing any of the four values, or holding a non-numeric
                            // rate, is logged and skipped. The other themes still load.
                            try
                            {
                                var theme = new ThemeProfileBinding
                                {
                                    Name = subKey.GetValue(REG_NAME).ToString(),
                                    ThemePath = subKey.GetValue(REG_THEME_PATH).ToString(),
                                    ProfilePath = subKey.GetValue(REG_PROFILE_PATH).ToString(),
                                    SampleRate = int.Parse(subKey.GetValue(REG_SAMPLE_RATE).ToString())
                                };
                                    themeList.Add(theme);
                                    Logger.DebugFormat("ThemeName = {0}", theme.Name);
                            }
                            catch (Exception ex)
                            {
                                Logger.Error("Theme cannot be added", ex);
                            }
                        }
                    }
                }
                else
                {
                    Logger.DebugFormat("openSubKey is null");
                }
            }
            catch (Exception ex)
            {
                // A failure outside a single theme is logged, and the themes read so far are still
                // returned.
                Logger.ErrorFormat("Error while loading themes list {0}", ex.StackTrace);
            }
            Themes = themeList;
            return themeList;
        }

        protected override void PrepareForRecognition(IEnumerable<IStreamDataProvider> providers, ThemeSelection theme, IOutputWriter writer)
        {
            base.PrepareForRecognition(providers, theme, writer);
            // Throws for a theme that is not a ThemeProfileBinding.
            CheckIfThemeIsThemeProfileBinding(theme);

            var binding = theme as ThemeProfileBinding;
            // Init runs again only if the transcriber is still not bound to this theme.
            if (!IsInited(binding))
            {
                Init(binding);
            }
        }

        protected override void Recognize(IStreamDataProvider dataProvider, ThemeSelection theme)
        {
            // A new id for each channel, used for every Process, GetResults and EndProcess call of
            // this pass.
            _guid = Guid.NewGuid();
            try
            {
                if (!dataProvider.OpenStream())
                {
                    throw new Exception(String.Format(Resources.CannotOpenFile, FileName));
                }
                while (!CancellationToken.IsCancellationRequested && dataProvider.IsDataAvailable)
                {
                    byte[] data;
                    var cnt = dataProvider.ReadData(out data, 16384);
                    // An empty read gives a null buffer. It is replaced by an empty array, so
                    // Process is still called for this pass of the loop.
                    if (data == null)
                    {
                        data = new byte[0];
                    }
                    // Trims when fewer bytes were read than the buffer holds. For example, cnt
                    // 1000 of 4096 keeps 1000 bytes.
                    if (cnt < data.Length)
                    {
                        Array.Resize(ref data, cnt);
                    }
                    Transcriber.Process(_guid, data);

                    // Results are polled after every block, not only at the end.
                    GetResults();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw;
            }
            finally
            {
                dataProvider.CloseStream();

                // Runs even after a cancel or an error. It ends the session if the transcriber is
                // still processing, then drains its results so the channel's last words are still
                // handed on.
                if (Transcriber.IsProcessing)
                {
                    Transcriber.EndProcess(_guid);
                    while (Transcriber.ResultsAvailable)
                    {
                        GetResults();
                    }
                }
            }

        }

        private void GetResults()
        {
            TranscrResult[] transcrResult = Transcriber.GetResults(_guid);
            ManageOutput(transcrResult);
        }

        private void ManageOutput(TranscrResult[] transcrResult)
        {
            try
            {
                // Null or empty batches are skipped.
                if (transcrResult == null)
                {
                    return;
                }
                if (transcrResult.Length == 0)
                {
                    return;
                }
                // Converts the results to the interface type for the base processor. Errors here
                // are logged and not rethrown, so one failing batch does not stop the loop.
                base.ManageOutput(transcrResult.ToList().Cast<ITranscriberResult>().ToArray());
            }
            catch (Exception ex)
            {
                Logger.Error("ManageOutput Local Transcriber error", ex);
            }
        }

        private void CheckIfThemeIsThemeProfileBinding(ThemeSelection theme)
        {
            if (!(theme is ThemeProfileBinding))
            {
                throw new Exception("Theme path is not specified");
            }
        }

        protected override bool IsInited(ThemeProfileBinding theme)
        {
            // Ready only when the transcriber is inited and bound to an equal theme.
            return Transcriber.IsInited && theme.Equals(Transcriber.ThemeProfileBinding);
        }

        protected override bool Init(ThemeProfileBinding binding)
        {
            Transcriber.Init(_guid, binding);
            // Success is judged by checking IsInited after the call.
            return IsInited(binding);
        }
    }
}
