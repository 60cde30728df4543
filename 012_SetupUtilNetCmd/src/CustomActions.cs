namespace SetupUtilNet.Cmd
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Microsoft.Deployment.WindowsInstaller;
    using CustomActionHelper;

    /// <summary>
    /// Collection of custom actions. This is useful for doing a variety of odd tasks.
    /// </summary>
    public class CustomActions
    {
        /// <summary>
        /// Runs a command specified in the CustomActionData of a deferred session.
        /// </summary>
        /// <param name="session">A deferred install session.</param>
        /// <returns>An action result (Success if everything worked as expected).</returns>
        [CustomAction]
        public static ActionResult RunCommandDeffered(Session session)
        {
            try
            {
                // The wrapper exposes CustomActionData through ISessionDeferred so the logic below
                // can be exercised without a live installer session.
                var wrappedSession = new SessionWrapperDeferred(session);
                return RunCommandDefferedWrapper(wrappedSession);
            }
            catch (Exception e)
            {
                // Any exception, including a missing COMMAND key, is logged and turned into
                // Failure so the installer sees a result instead of a crash.
                session.Log("RunCommandDeffered failure: {0}", e);
                return ActionResult.Failure;
            }
        }

        /// <summary>
        /// Runs a command supplied to the custom action via CustomActionData.
        /// </summary>
        /// <param name="session">A session to run the command against.</param>
        /// <returns>An action result (to inform the author of the custom action parent if this was successful).</returns>
        public static ActionResult RunCommandDefferedWrapper(ISessionDeferred session)
        {
            session.Log("Begin RunCommandDeffered");
            // COMMAND is required; the indexer throws if it is absent, which the caller turns into
            // Failure. DIRECTORY and FLAGS are optional and default to empty.
            var commandToRun = session.CustomActionData["COMMAND"];
            session.Log(string.Format("Command to run: {0}", commandToRun));

            string directory = "";
            string flags = "";
            if (session.CustomActionData.ContainsKey("DIRECTORY"))
            {
                directory = session.CustomActionData["DIRECTORY"];
            }

            if (session.CustomActionData.ContainsKey("FLAGS"))
            {
                flags = session.CustomActionData["FLAGS"];
            }

            Tuple<int, string, string> results = CmdHelper.RunCommand(commandToRun, directory, flags);
            session.Log(results.Item2);

            // Stderr output alone does not fail the action; only the exit code decides the result.
            if (!string.IsNullOrEmpty(results.Item3))
            {
                session.Log(string.Format("ERROR: {0}", results.Item3));
            }

            session.Log(string.Format("Process returned: {0}", results.Item1));

            // Any nonzero exit code, including negative ones, is reported as Failure.
            if (results.Item1 == 0) // success.
            {
                return ActionResult.Success;
            }

            return ActionResult.Failure;
        }

        /// <summary>
        /// Performs a copy file operation.
        /// </summary>
        /// <param name="session">Section from the MSI that will tell us the files to copy.</param>
        /// <returns>Whether or not the custom action was a success.</returns>
        [CustomAction]
        public static ActionResult CopyFile(Session session)
        {
            try
            {
                session.Log("Begin CopyFile");
                // Both keys are required; a missing one throws and is caught below as Failure.
                var pathToFile = session.CustomActionData["PATHTOFILE"];
                var destinationDirectory = session.CustomActionData["DESTINATION"];

                var fileName = Path.GetFileName(pathToFile);
                // Only the file name of the source is kept, so the copy lands directly in
                // DESTINATION; e.g. PATHTOFILE C:\a\b.txt with DESTINATION D:\x gives D:\x\b.txt.
                var destinationFilePath = Path.Combine(destinationDirectory, fileName);

                session.Log("Copying {0} to {1}", pathToFile, destinationFilePath);
                // An existing file at the destination is overwritten; a missing destination folder
                // makes the copy throw.
                File.Copy(pathToFile, destinationFilePath, true);

                return ActionResult.Success;
            }
            catch (Exception e)
            {
                session.Log("CopyFile failure: {0}", e);
                return ActionResult.Failure;
            }
        }

        /// <summary>
        /// Deletes folders.
        /// </summary>
        /// <param name="session">The install session holding the folder deletion command.</param>
        /// <returns>Whether or not the folder delete was successful.</returns>
        [CustomAction]
        public static ActionResult RemoveFolders(Session session)
        {
            try
            {
                // Passing the data and log delegate rather than the session lets the wrapper run
                // without an installer session.
                return RemoveFoldersWrapper(session.CustomActionData, session.Log);
            }
            catch (Exception e)
            {
                session.Log("RemoveFolders failure: {0}", e);
                return ActionResult.Failure;
            }
        }

        /// <summary>
        /// Deletes folders.
        /// </summary>
        /// <param name="customActionData">Data for the custom action.</param>
        /// <param name="log">Log method to call.</param>
        /// <returns>Whether or not the folder delete was successful.</returns>
        public static ActionResult RemoveFoldersWrapper(
            IDictionary<string, string> customActionData,
            Action<string> log)
        {
            log("Begin RemoveFolders");
            // DIRECTORIES holds a full cmd.exe command line, not a list of paths; it is run as is.
            var directoriesToRemove = customActionData["DIRECTORIES"];
            log(string.Format("Command to run: {0}", directoriesToRemove));

            string directory = "";
            string flags = "";
            if (customActionData.ContainsKey("DIRECTORY"))
            {
                directory = customActionData["DIRECTORY"];
            }

            if (customActionData.ContainsKey("FLAGS"))
            {
                flags = customActionData["FLAGS"];
            }

            // Folder removal goes through the same cmd.exe path as RunCommandDeffered, so
            // DIRECTORY and FLAGS behave identically here.
            Tuple<int, string, string> results = CmdHelper.RunCommand(directoriesToRemove, directory, flags);
            log(results.Item2);

            if (!string.IsNullOrEmpty(results.Item3))
            {
                log(string.Format("ERROR: {0}", results.Item3));
            }

            log(string.Format("Process returned: {0}", results.Item1));

            // Success depends only on a zero exit code; text on stderr is logged but not treated
            // as failure.
            if (results.Item1 == 0)
            {
                return ActionResult.Success;
            }

            return ActionResult.Failure;
        }
    }
}
