// Stand-in for Windows' service manager (Mono lacks StartType): a service's start mode is read from
// $STUBS_STATE/NAME, as stubs/sc writes it (boot, system, auto, demand or disabled); with no such file
// the service is not present.
using System;
using System.IO;

namespace System.ServiceProcess
{
	public enum ServiceStartMode { Boot = 0, System = 1, Automatic = 2, Manual = 3, Disabled = 4 }

	public class ServiceController : IDisposable
	{
		private readonly string name_;

		public ServiceController(string name) { name_ = name; }

		public ServiceStartMode StartType
		{
			get
			{
				var path = Path.Combine(Environment.GetEnvironmentVariable("STUBS_STATE"), name_);
				if (!File.Exists(path)) throw new InvalidOperationException("Service " + name_ + " was not found.");
				var mode = File.ReadAllText(path).Trim();
				return (ServiceStartMode)Array.IndexOf(new[] { "boot", "system", "auto", "demand", "disabled" }, mode);
			}
		}

		public void Dispose() { }
	}
}
