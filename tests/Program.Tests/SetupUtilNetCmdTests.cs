/*
 * Runs installer custom actions with a session whose CustomActionData holds semicolon-separated
 * KEY=VALUE pairs, and checks their results and their effects on the file system. Each test
 * creates its own randomly named temporary files or folders.
 */
using System.IO;
using Microsoft.Deployment.WindowsInstaller;
using SetupUtilNet.Cmd;
using Xunit;

public class SetupUtilNetCmdTests
{
    [Fact]
    public void CopyFileCopiesIntoTheDestinationFolder()
    {
        var source = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        var destination = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        File.WriteAllText(source, "данные");
        try
        {
            var session = new Session();
            session["CustomActionData"] = "PATHTOFILE=" + source + ";DESTINATION=" + destination;
            Assert.Equal(ActionResult.Success, CustomActions.CopyFile(session));
            // The file keeps its name and lands inside the destination folder.
            Assert.Equal("данные", File.ReadAllText(Path.Combine(destination, Path.GetFileName(source))));

            // a missing destination folder is reported, not thrown
            session["CustomActionData"] = "PATHTOFILE=" + source + ";DESTINATION=" + Path.Combine(destination, "нет");
            Assert.Equal(ActionResult.Failure, CustomActions.CopyFile(session));
        }
        finally
        {
            File.Delete(source);
            // Removes the destination together with everything copied into it.
            Directory.Delete(destination, true);
        }
    }

    [Fact]
    public void RunCommandDefferedSucceedsOnlyWhenTheCommandExitsWithZero()
    {
        Examples.Program.PutStandInProgramsOnPath();
        var session = new Session();
        session["CustomActionData"] = "COMMAND=exit 0";
        // Exit code 0 gives Success and exit code 1 gives Failure.
        Assert.Equal(ActionResult.Success, CustomActions.RunCommandDeffered(session));
        session["CustomActionData"] = "COMMAND=exit 1";
        Assert.Equal(ActionResult.Failure, CustomActions.RunCommandDeffered(session));
        // more errors than a pipe holds, written while the output is still open
        session["CustomActionData"] = "COMMAND=yes error | head -c 200000 >&2";
        // Runs on another task and is waited on for up to 60 seconds, so a stall fails the test
        // instead of hanging it.
        var run = System.Threading.Tasks.Task.Run(() => CustomActions.RunCommandDeffered(session));
        Assert.True(run.Wait(60000));
        Assert.Equal(ActionResult.Success, run.Result);
    }

    [Fact]
    public void RemoveFoldersRunsItsCommandOnTheFolder()
    {
        Examples.Program.PutStandInProgramsOnPath();
        var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        File.WriteAllText(Path.Combine(folder, "файл.txt"), "");
        var session = new Session();
        // The DIRECTORIES value is the command itself; the folder is quoted so a path with spaces
        // stays one argument.
        session["CustomActionData"] = "DIRECTORIES=rm -r \"" + folder + "\"";
        Assert.Equal(ActionResult.Success, CustomActions.RemoveFolders(session));
        Assert.False(Directory.Exists(folder));
    }
}
