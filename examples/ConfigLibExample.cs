/*
 * Prints the installation and per-user configuration paths, the log path and the logger flag from
 * the Config singleton, reading values only.
 */
using System;
using ConfigLib;

namespace Examples
{
    /// <summary>ConfigLib: the installation and per-user paths.</summary>
    public static class ConfigLibExample
    {
        public static void Run(string[] args)
        {
            var config = Config.Instance;
            Console.WriteLine("ConfigPath        " + config.ConfigPath);
            Console.WriteLine("PublicConfigPath  " + config.PublicConfigPath);
            Console.WriteLine("PrivateConfigPath " + config.PrivateConfigPath);
            Console.WriteLine("LogPath           " + config.LogPath);
            Console.WriteLine("IsSmartLoggerS    " + config.IsSmartLoggerS);
        }
    }
}
