// Stand-in for Windows Installer's Microsoft.Deployment.WindowsInstaller, whose msi.dll exists only on
// Windows: just the members this library calls, with the session's properties held in memory.
using System;
using System.Collections.Generic;

namespace Microsoft.Deployment.WindowsInstaller
{
    public enum ActionResult { Success = 0, SkipRemainingActions = 259, UserExit = 1602, Failure = 1603, NotExecuted = 1626 }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CustomActionAttribute : Attribute { }

    public class Session
    {
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>();

        // As in Windows Installer, a property that is not set reads as "".
        public string this[string property]
        {
            get { string value; return properties.TryGetValue(property, out value) ? value : ""; }
            set { properties[property] = value; }
        }

        public void Log(string msg) { Console.WriteLine(msg); }
    }
}
