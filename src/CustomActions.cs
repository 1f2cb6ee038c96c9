/*
 * Runs the executable named by the AI_AHC.EXE session property, with CustomActionData as its
 * arguments, in a hidden window. It waits for it to finish and records PASS or FAIL in AHC_RESULT.
 * It also stores the working directory and this process's image path in AHC_RESULT1 and
 * AHC_RESULT2.
 */
using Microsoft.Deployment.WindowsInstaller;
using System;

namespace InstallerCustomAction
{
    public class CustomActions
    {
        [CustomAction]
        public static ActionResult RunAhc(Session session)
        {
            session.Log("Custom Action DLL Start");
            string InstallApp = session["AI_AHC.EXE"];
            string InstallArgs = session["CustomActionData"];

            string curdir = System.Environment.CurrentDirectory;

            string curexe = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;

            session.Log("Custom Action Run AHC");
            int iRet = RunProcess(InstallApp, InstallArgs);

            // Only exit code 0 counts as PASS; any other code gives FAIL.
            if (iRet == 0) session["AHC_RESULT"] = "PASS";
            else session["AHC_RESULT"] = "FAIL";

            session["AHC_RESULT1"] = curdir;
            session["AHC_RESULT2"] = curexe;
            // Success is returned for both outcomes, so the installer carries on and callers must
            // read AHC_RESULT.
            return ActionResult.Success;
        }

        public static int RunProcess(string InstallApp, string InstallArgs)
        {
            System.Diagnostics.Process process = new System.Diagnostics.Process();
            process.StartInfo.FileName = InstallApp;
            process.StartInfo.Arguments = InstallArgs;
            process.StartInfo.CreateNoWindow = true; // => This line impliments the silent install/uninstall  
            // With shell execute off, CreateNoWindow takes effect and FileName is started
            // directly.
            process.StartInfo.UseShellExecute = false;
            process.Start();

            process.WaitForExit();  // <-- Optional if you want program running until your install/uninstall has finished
            // The exit code is only available after WaitForExit, and it is read before the using
            // block disposes the process.
            using (process) return process.ExitCode;
        }
    }
}
