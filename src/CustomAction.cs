/*
 * Acts as an installer custom action: on install it enables the UPnP firewall service and offers
 * to make the SSDPSRV service start automatically, and on uninstall it disables the inbound
 * SSDPSRV rules on UDP port 1900. The netsh and sc tools run without a window, and each call
 * blocks until the tool exits. The constructor looks for the installer's window so that the prompt
 * can be owned by it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;
using System.Windows.Forms;

namespace InstallerCustomAction
{
	[RunInstaller(true)]
	public class CustomAction : Installer
	{
		private readonly WindowWrapper owner_;
		private string caption_ = "VELROTOR Finder";

		public CustomAction()
		{
			// The title must equal caption_ exactly; if no msiexec process has that title, proc is
			// null.
			var proc = Process.GetProcessesByName("msiexec").FirstOrDefault(p => p.MainWindowTitle == caption_);
			// A null owner lets MessageBox.Show display the prompt without an owner window.
			owner_ = (proc == null ? null : new WindowWrapper(proc.MainWindowHandle));
		}
		public override void Install(IDictionary state)
		{
			base.Install(state);

			// The firewall change runs first and does not depend on the answer to the service
			// prompt that follows.
			AddFirewallRuleForSSDPSRV();
			AutoStartSSDPSRV();
		}
		public override void Commit(IDictionary state)
		{
			base.Commit(state);
		}
		public override void Rollback(IDictionary state)
		{
			base.Rollback(state);
		}
		public override void Uninstall(IDictionary state)
		{
			base.Uninstall(state);
			DelFirewallRuleForSSDPSRV();
		}
		private DialogResult ShowMessageBox(string text, MessageBoxButtons buttons,
											MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
		{
			return MessageBox.Show(owner_, text, caption_, buttons, icon, defaultButton);
		}
		private void AutoStartSSDPSRV()
		{
			try
			{
				using (var service = new ServiceController("SSDPSRV"))    // SSDP Discovery
				{
					// A service already set to Automatic needs no prompt and no change.
					if (service.StartType == ServiceStartMode.Automatic) return;
				}
			}
			catch (Exception e) when (e is ArgumentException || e is InvalidOperationException)
			{
				// An ArgumentException, or a service that is not present (InvalidOperationException),
				// skips both the prompt and the change.
				return;
			}

			var text = "'VELROTOR Finder' depends on SSDP Discovery service.\nDo you want to change the SSDP Discovery service to start automatically?";

			// Any result other than Yes, such as No, leaves the start type as it was.
			if (ShowMessageBox(text, MessageBoxButtons.YesNo,
							   MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
			{
				return;
			}

			var info = new ProcessStartInfo();

			info.FileName = "sc";		// SCM: Service Control Program
			// sc expects a space after "start=", so "start= auto" is written that way.
			info.Arguments = "config \"SSDPSRV\" start= auto";    // SSDP Discovery
			info.CreateNoWindow = true;
			info.UseShellExecute = false;

			using (Process scm = System.Diagnostics.Process.Start(info))
			{
				// The exit code of sc is not read, so a failed change does not stop the install.
				scm.WaitForExit();
			}
		}
		private void AddFirewallRuleForSSDPSRV()
		{
			var info = new ProcessStartInfo();

			info.FileName = "netsh";
			info.Arguments = "firewall set service type=UPNP mode=ENABLE scope=ALL";
			info.CreateNoWindow = true;
			info.UseShellExecute = false;

			using (Process netsh = System.Diagnostics.Process.Start(info))
			{
				netsh.WaitForExit();
			}
		}
		private void DelFirewallRuleForSSDPSRV()
		{
			var info = new ProcessStartInfo();

			info.FileName = "netsh";
			// "new enable=no" turns the matching rules off rather than deleting them.
			info.Arguments = "advfirewall firewall set rule name=all dir=in service=ssdpsrv localport=1900 protocol=udp new enable=no";
			info.CreateNoWindow = true;
			info.UseShellExecute = false;

			using (Process netsh = System.Diagnostics.Process.Start(info))
			{
				netsh.WaitForExit();
			}
		}
	}
	/// <summary>
	/// Wraps a raw window handle as an IWin32Window so that MessageBox.Show can take it as the
	/// owner.
	/// </summary>
	public class WindowWrapper : IWin32Window
	{
		private readonly IntPtr hwnd;

		public IntPtr Handle { get { return hwnd; } }

		public WindowWrapper(IntPtr handle) { hwnd = handle; }
	}
}
