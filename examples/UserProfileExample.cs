/*
 * Round-trips a UserProfile Config through its XML file. It deletes the file, points Config at it,
 * and sets options, player settings, a filter, a recent filter, a layout string, a boolean, a tab
 * order and a selected output device before saving. It then clears the private static instance
 * field, so Config.Instance builds a new object from the file. The tab order is restored onto a
 * freshly built control, and each value is printed back for comparison.
 */
using System;
using System.IO;
using System.Reflection;
using Infragistics.Win.UltraWinTabControl;
using System.Windows.Forms;
using UserProfile;

namespace Examples
{
    /// <summary>
    /// UserProfile: saves a profile (options with one of the output devices selected, player settings,
    /// a filter, layout strings and a tab order) to its XML file and loads it back as the next start of
    /// the program would.
    /// </summary>
    public static class UserProfileExample
    {
        public static void Run(string[] args)
        {
            var file = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "userprofile-example", "config.xml");
            // With no old file, the values loaded later can only come from this run's save.
            File.Delete(file);
            Config.SetConfigPathForTranscriber(file);
            var config = Config.Instance;
            config._Options.DaysToStoreAuditLog = 45;
            config._PlayerSettingsImage._Ring = 7;
            config._PlayerSettingsImage._DenoiserMode = PlayerSettingsImage.DenoiserMode.DenoiserModeMicrophone;
            config.CallsFilterState1.Comments.Enabled = true;
            config.RecentFilters.Add(new RecentFilter());
            config.Save("speaker list layout", "TranscriberLayout");
            config.SaveBoolean("PlayerDocked", true);
            var tabs = new UltraTabControl { Name = "tabs" };
            tabs.TabPages.Add("audio", "Звук");
            tabs.TabPages.Add("video", "Видео");
            tabs.TabPages.Add("text", "Текст");
            // The text page moves from last to first, saving the order Текст, Звук, Видео. The
            // reloaded control is built in the default order, so a printed order starting with
            // Текст shows that Load applied the saved one.
            var page = tabs.TabPages["text"];
            tabs.TabPages.Remove(page);
            tabs.TabPages.Insert(0, page);
            config.Save(tabs);
            // Selects the second entry of the system device list, so at least two output devices
            // must exist.
            config._Options.WavDevsOutput.SelWavDevs.Add(WavDevsList.SystemWavDevs[1]);
            config.Save();
            Console.WriteLine("saved {0} ({1} bytes)", file, new FileInfo(file).Length);

            // Nulls the singleton by reflection, so the next Config.Instance is built anew from
            // the saved file rather than reusing the object in memory.
            typeof(Config).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            var loaded = Config.Instance;
            var reloadedTabs = new UltraTabControl { Name = "tabs" };
            reloadedTabs.TabPages.Add("audio", "Звук");
            reloadedTabs.TabPages.Add("video", "Видео");
            reloadedTabs.TabPages.Add("text", "Текст");
            loaded.Load(reloadedTabs);
            Console.WriteLine("DaysToStoreAuditLog = {0}", loaded._Options.DaysToStoreAuditLog);
            Console.WriteLine("player: ring {0}, denoiser {1}", loaded._PlayerSettingsImage._Ring, loaded._PlayerSettingsImage._DenoiserMode);
            Console.WriteLine("filter 1 empty: {0}, recent filters: {1}", loaded.CallsFilterState1.IsEmpty(), loaded.RecentFilters.Count);
            Console.WriteLine("TranscriberLayout = {0}, PlayerDocked = {1}", loaded.Load("TranscriberLayout"), loaded.LoadBoolean("PlayerDocked"));
            // The converter's text lists the selected devices; all system device names follow for
            // comparison.
            Console.WriteLine("output devices: {0} selected of {1}", new WavDevsListTypeConverter().ConvertToString(loaded._Options.WavDevsOutput),
                string.Join(", ", Array.ConvertAll(WavDevsList.SystemWavDevs, d => d.Name)));
            Console.Write("tab order:");
            foreach (TabPage tab in reloadedTabs.TabPages)
                Console.Write(" " + tab.Text);
            Console.WriteLine();
        }
    }
}
