/*
 * Writes a minimal log4net configuration with one file appender into a temp folder, loads it
 * through LogLib.Logger.ConfigureFromFile, logs one line through a named logger and prints the
 * file that results.
 */
using System;
using System.IO;

namespace Examples
{
    /// <summary>LogLib: configure log4net from a file and log through named loggers.</summary>
    public static class LogLibExample
    {
        public static void Run(string[] args)
        {
            var dir = Path.Combine(Path.GetTempPath(), "loglib-example");
            Directory.CreateDirectory(dir);
            var log = Path.Combine(dir, "example.log");
            // Deleting the old log first means the printed file holds only this run's line,
            // because FileAppender appends to an existing file by default.
            File.Delete(log);
            var config = Path.Combine(dir, "example.log4net");
            File.WriteAllText(config,
                "<log4net><appender name=\"File\" type=\"log4net.Appender.FileAppender\">" +
                "<file value=\"" + log + "\" /><layout type=\"log4net.Layout.PatternLayout\">" +
                "<conversionPattern value=\"%-5level %logger - %message%newline\" /></layout></appender>" +
                "<root><level value=\"DEBUG\" /><appender-ref ref=\"File\" /></root></log4net>");
            Console.WriteLine("ConfigureFromFile: " + LogLib.Logger.ConfigureFromFile(config));
            var logger = LogLib.Logger.GetLogger(args.Length > 0 ? args[0] : "player");
            logger.Info("hello from " + logger.Logger.Name);
            // Shutdown flushes and closes the appender, so the next line reads the file complete.
            log4net.LogManager.Shutdown();
            Console.Write(File.ReadAllText(log));
        }
    }
}
