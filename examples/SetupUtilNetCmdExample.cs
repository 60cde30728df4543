using System;
using System.IO;
using Microsoft.Deployment.WindowsInstaller;
using SetupUtilNet.Cmd;

namespace Examples
{
    /// <summary>
    /// SetupUtilNetCmd: the installer's custom actions, each run as the installer runs it, with its
    /// CustomActionData set. CopyFile copies a file (a generated one when no args are given) into a
    /// folder; RunCommandDeffered and RemoveFolders need cmd.exe and Windows, and fail here.
    /// Args: [file to copy] [destination folder].
    /// </summary>
    public static class SetupUtilNetCmdExample
    {
        public static void Run(string[] args)
        {
            var source = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "setup-readme.txt");
            var destination = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "setup-target");
            if (args.Length == 0)
            {
                File.WriteAllText(source, "Файл, который установщик копирует.");
                Directory.CreateDirectory(destination);
            }

            var session = new Session();
            session["CustomActionData"] = "PATHTOFILE=" + source + ";DESTINATION=" + destination;
            Console.WriteLine("CopyFile -> " + CustomActions.CopyFile(session));

            session["CustomActionData"] = "COMMAND=echo done;FLAGS=WOW32";
            Console.WriteLine("RunCommandDeffered -> " + CustomActions.RunCommandDeffered(session));

            session["CustomActionData"] = "DIRECTORIES=rmdir /s /q \"" + destination + "\"";
            Console.WriteLine("RemoveFolders -> " + CustomActions.RemoveFolders(session));
        }
    }
}
