/*
 * Tests CustomAction's Install and Uninstall against stub state files: each test instance creates
 * a fresh temporary folder, points STUBS_STATE at it and deletes it on Dispose. Install writes
 * SSDPSRV's start mode first, then answers any prompt from a timer and records that one appeared.
 * The assertions read netsh.log and SSDPSRV back from that folder.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using InstallerCustomAction;
using Xunit;

// Each test has its own STUBS_STATE folder for stubs/netsh, stubs/sc and the ServiceController stand-in.
public class CustomActionTests : IDisposable
{
    private readonly string state = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
    private bool prompted;

    public CustomActionTests() { Environment.SetEnvironmentVariable("STUBS_STATE", state); }

    public void Dispose() { Directory.Delete(state, true); }

    private string Read(string name) { return File.ReadAllText(Path.Combine(state, name)).Trim(); }

    // Runs Install with SSDPSRV in the given mode (null: not present), answering the prompt, if one is shown.
    private void Install(string mode, DialogResult answer)
    {
        if (mode != null) File.WriteAllText(Path.Combine(state, "SSDPSRV"), mode);
        // A Windows Forms timer ticks on this thread's message loop, so it fires while Install's
        // modal prompt pumps messages; setting the form's DialogResult closes the prompt.
        var timer = new Timer { Interval = 200 };
        timer.Tick += (s, e) =>
        {
            if (Application.OpenForms.Count == 0) return;
            prompted = true;
            Application.OpenForms[0].DialogResult = answer;
        };
        timer.Start();
        new CustomAction().Install(new Hashtable());
        timer.Stop();
    }

    [Theory]
    [InlineData(DialogResult.Yes, "auto")]
    [InlineData(DialogResult.No, "demand")]
    public void InstallOpensTheFirewallAndSetsSsdpToTheAnswer(DialogResult answer, string mode)
    {
        Install("demand", answer);

        Assert.True(prompted);
        Assert.Equal("firewall set service type=UPNP mode=ENABLE scope=ALL", Read("netsh.log"));
        Assert.Equal(mode, Read("SSDPSRV"));
    }

    [Theory]
    [InlineData("auto")]
    [InlineData(null)]
    public void InstallDoesNotAskWhenSsdpAlreadyStartsAutomaticallyOrIsNotPresent(string mode)
    {
        Install(mode, DialogResult.Yes);

        Assert.False(prompted);
        Assert.Equal("firewall set service type=UPNP mode=ENABLE scope=ALL", Read("netsh.log"));
    }

    [Fact]
    public void UninstallDisablesTheFirewallRule()
    {
        new CustomAction().Uninstall(new Hashtable());

        Assert.Equal("advfirewall firewall set rule name=all dir=in service=ssdpsrv localport=1900 protocol=udp new enable=no", Read("netsh.log"));
    }
}
