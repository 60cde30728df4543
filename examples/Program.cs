using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Examples
{
    /// <summary>
    /// Each class Examples.&lt;Part&gt;Example with a static Run(string[]) is the example of one
    /// part: "Examples.exe loglib" runs LogLibExample.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            PutStandInProgramsOnPath();
            var examples = typeof(Program).Assembly.GetTypes()
                .Where(t => t.Name.EndsWith("Example") && t.GetMethod("Run") != null)
                .OrderBy(t => t.Name).ToList();
            var name = args.Length > 0 ? args[0].ToLowerInvariant() : "";
            var chosen = name == "all" ? examples
                : examples.Where(t => t.Name.ToLowerInvariant() == name + "example").ToList();
            if (chosen.Count == 0)
            {
                Console.WriteLine("usage: Examples.exe <part> [args] | all");
                Console.WriteLine("parts: " + string.Join(", ", examples.Select(t => t.Name.Substring(0, t.Name.Length - 7).ToLowerInvariant())));
                return 1;
            }
            foreach (var example in chosen)
            {
                Console.WriteLine("== " + example.Name);
                example.GetMethod("Run").Invoke(null, new object[] { args.Skip(1).ToArray() });
            }
            return 0;
        }

        /// <summary>The stand-ins of Windows programs (stubs/Cmd's cmd.exe, stubs/Ping's ping) go first
        /// on this process's PATH, as Windows has its own on its path.</summary>
        public static void PutStandInProgramsOnPath()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "stubs", "Cmd")))
                dir = dir.Parent;
            var path = Environment.GetEnvironmentVariable("PATH") ?? "";
            var stubs = Path.Combine(dir.FullName, "stubs");
            if (!path.StartsWith(Path.Combine(stubs, "Cmd")))
                Environment.SetEnvironmentVariable("PATH", Path.Combine(stubs, "Cmd") + Path.PathSeparator + Path.Combine(stubs, "Ping") + Path.PathSeparator + path);
        }
    }
}
