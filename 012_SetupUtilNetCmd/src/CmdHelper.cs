namespace SetupUtilNet.Cmd
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// Simple class wrapper for running commands through cmd.exe.
    /// Wish this wasn't so messy, but that's what you get when
    /// interfacing with cmd.exe!
    /// </summary>
    internal static class CmdHelper
    {
        /// <summary>
        /// Get the default locale ID that cmd is running
        /// under.
        /// </summary>
        /// <returns>The system default locale ID.</returns>
        [DllImport("kernel32.dll")]
        private static extern int GetSystemDefaultLCID();

        /// <summary>
        /// Gets the codepage based on our locale.
        /// </summary>
        /// <returns>Codepage based on our locale.</returns>
        private static int GetCmdCodepage()
        {
            // The system default locale is used rather than the current thread culture, since that
            // is what the console code page of a child cmd.exe follows.
            int localeId = GetSystemDefaultLCID();
            CultureInfo ci = CultureInfo.GetCultureInfo(localeId);
            int codepage = ci.TextInfo.OEMCodePage;
            return codepage;
        }

        /// <summary>
        /// Runs a cmd.exe command and returns the resulting output.
        /// </summary>
        /// <param name="commandToRun">The actual command to run.</param>
        /// <param name="directory">Dir to CD to before running the command.</param>
        /// <param name="flags">Comma seperated list of flags.</param>
        /// <returns>A tuple of an exit code, stdout and stderr.</returns>
        public static Tuple<int, string, string> RunCommand(string commandToRun, string directory = "", string flags = "")
        {
            var p = new Process();
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.RedirectStandardError = true;
            // The command is passed unquoted after /c, so cmd.exe applies its own parsing and any
            // & or | in it chains further commands.
            p.StartInfo.Arguments = string.Format("/c {0}", commandToRun);
            p.StartInfo.CreateNoWindow = true;

            // cmd.exe writes stdout and stderr using the CP for the current
            // locale. We'll pull out our stdout/stderr streams using the
            // appropriate codepage first.
            var commandCodePage = GetCmdCodepage();
            p.StartInfo.StandardOutputEncoding = Encoding.GetEncoding(commandCodePage);
            p.StartInfo.StandardErrorEncoding = Encoding.GetEncoding(commandCodePage);

            // On a 32-bit OS there is no sysnative alias, so plain cmd.exe is already the native
            // shell.
            if (Environment.Is64BitOperatingSystem)
            {
                // When a 32bit process runs on a 64bit OS, the sysnative folder
                // exists and points to the native cmd.exe executable, so use it.
                var sysWowPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "sysnative\\cmd.exe");
                // sysnative only exists from a 32-bit process; a 64-bit process falls through to
                // plain cmd.exe, which is native there too.
                if (File.Exists(sysWowPath))
                {
                    p.StartInfo.FileName = sysWowPath;
                }
                else
                {
                    p.StartInfo.FileName = "cmd.exe";
                }
            }
            else
            {
                p.StartInfo.FileName = "cmd.exe";
            }

            // A missing or empty directory is silently ignored and the command runs in the
            // inherited working directory.
            if (!string.IsNullOrEmpty(directory) && Directory.Exists(directory))
            {
                // Set it to work in the proper directory.
                p.StartInfo.WorkingDirectory = directory;
            }

            // An empty flags string still yields one empty entry, which the switch ignores. Flags
            // run after FileName is chosen so they can override it.
            foreach (var flag in flags.Split(','))
            {
                ConfigureProcessInfo(p, flag);
            }

            p.Start();

            // Stderr is read in the background while stdout is read here, so a command that fills
            // either pipe buffer first doesn't block.
            var stdErrorRead = p.StandardError.ReadToEndAsync();
            var stdOut = p.StandardOutput.ReadToEnd();
            var stdError = stdErrorRead.Result;

            p.WaitForExit();

            // Grab the exit code - we send this back to the caller.
            var exitCode = p.ExitCode;

            return Tuple.Create<int, string, string>(exitCode, stdOut, stdError);
        }

        private static void ConfigureProcessInfo(Process p, string flag)
        {
            switch (flag)
            {
                // WOW32 forces the redirected 32-bit cmd.exe even on a 64-bit OS, overriding the
                // sysnative choice. Matching is case-sensitive and exact, so " WOW32" with a space
                // does nothing.
                case "WOW32":
                    p.StartInfo.FileName = "cmd.exe";
                    break;
                default:
                    break;
            }
        }
    }
}
