using System;
using HaspReaderNet;

namespace Examples
{
    /// <summary>HaspReaderNetSettings: ask the key for an application's licence data (no key is ever present here).</summary>
    public static class HaspReaderNetSettingsExample
    {
        /// <summary>args: [application [mode [feature id]]]; with none, SLII on any key.</summary>
        public static void Run(string[] args)
        {
            var app = args.Length > 0 ? (AppID)Enum.Parse(typeof(AppID), args[0], true) : AppID.SLII;
            var mode = args.Length > 1 ? (Mode)Enum.Parse(typeof(Mode), args[1], true) : Mode.Any;
            try
            {
                using (var reader = ReaderFactory.Create(app, mode))
                    Console.WriteLine("{0}: settings {1}", app, reader.GetSettings());
            }
            catch (ApplicationException e)
            {
                Console.WriteLine("{0} ({1}): {2}", app, mode, e.Message);
            }
            uint feature = args.Length > 2 ? uint.Parse(args[2]) : 1u;
            using (var reader = ReaderFactory.Create(feature, (int)app, mode, 128))
                Console.WriteLine("feature {0}: data {1}", feature, reader.GetSettings()?.GetData() == null ? "none" : "read");
        }
    }
}
