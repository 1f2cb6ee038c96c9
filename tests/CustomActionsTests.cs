/*
 * Runs RunAhc with sh as the helper and a script exiting 0 or 3, checking it returns Success
 * either way, sets AHC_RESULT to PASS or FAIL, and sets AHC_RESULT1 and AHC_RESULT2 to the working
 * directory and this process's executable.
 */
using System;
using System.Diagnostics;
using InstallerCustomAction;
using Microsoft.Deployment.WindowsInstaller;
using Xunit;

public class CustomActionsTests
{
    [Theory]
    [InlineData("-c \"exit 0\"", "PASS")]
    [InlineData("-c \"exit 3\"", "FAIL")]
    public void RunAhcReportsTheHelpersExitCode(string args, string result)
    {
        var session = new Session();
        session["AI_AHC.EXE"] = "sh";
        session["CustomActionData"] = args;

        Assert.Equal(ActionResult.Success, CustomActions.RunAhc(session));
        Assert.Equal(result, session["AHC_RESULT"]);
        Assert.Equal(Environment.CurrentDirectory, session["AHC_RESULT1"]);
        Assert.Equal(Process.GetCurrentProcess().MainModule.FileName, session["AHC_RESULT2"]);
    }
}
