// Does Windows Installer's part, which can't run here, and no more:
//   Example.exe ahc PROGRAM [ARGS] | install | uninstall
using System;
using System.Collections;
using System.Linq;
using InstallerCustomAction;
using Microsoft.Deployment.WindowsInstaller;

/// <summary>
/// Runs one installer step chosen by the first argument: ahc puts the helper program in AI_AHC.EXE
/// and the other arguments, joined by spaces, in CustomActionData, then prints RunAhc's result and
/// the AHC_RESULT properties; install runs Install then Commit; uninstall runs Uninstall.
/// </summary>
static class Program
{
    static void Main(string[] args)
    {
        if (args[0] == "ahc")
        {
            var session = new Session();
            session["AI_AHC.EXE"] = args[1];
            session["CustomActionData"] = string.Join(" ", args.Skip(2));
            Console.WriteLine(CustomActions.RunAhc(session));
            foreach (var name in new[] { "AHC_RESULT", "AHC_RESULT1", "AHC_RESULT2" })
                Console.WriteLine(name + "=" + session[name]);
        }
        else if (args[0] == "install")
        {
            // Install and Commit are handed the same state table.
            var state = new Hashtable();
            var installer = new CustomAction();
            installer.Install(state);
            installer.Commit(state);
        }
        else if (args[0] == "uninstall") new CustomAction().Uninstall(new Hashtable());
    }
}
