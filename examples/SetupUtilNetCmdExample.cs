using System;
using System.IO;
using Microsoft.Deployment.WindowsInstaller;
using SetupUtilNet.Cmd;

namespace Examples
{
    /// <summary>
    /// SetupUtilNetCmd: the installer's custom actions, each run as the installer runs it, with its
    /// CustomActionData set. CopyFile copies a file (a generated one when no args are given) into a
    /// folder; RunCommandDeffered runs a command that prints and succeeds and one that exits 1;
    /// RemoveFolders removes the folder. Commands go to cmd.exe, here stubs/Cmd's stand-in, which runs
    /// them with /bin/sh.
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
            session["CustomActionData"] = "COMMAND=exit 1";
            Console.WriteLine("RunCommandDeffered (exit 1) -> " + CustomActions.RunCommandDeffered(session));

            session["CustomActionData"] = "DIRECTORIES=rm -r \"" + destination + "\"";
            Console.WriteLine("RemoveFolders -> " + CustomActions.RemoveFolders(session) + ", folder still there: " + Directory.Exists(destination));
        }
    }
}
