/*
 * Runs start.sh from the repository root as a child process and judges LaunchFnkey by its trace in
 * OutLog and the launch request in PowerBiosServerLog. Children inherit WINDOWSAPPS and the event
 * log folder set in the constructors, so each test has its own empty logs and package folder.
 * Cases cover a found package, a missing one checked five times, and a second copy started while
 * the first runs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs LaunchFnkey as the README's start command does, beside the DCHU service stand-in.
    /// </summary>
    public class LaunchFnkeyTests : EventLogFolder
    {
        /// <summary>
        /// Four levels up from the test output folder, where start.sh is run.
        /// </summary>
        static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", ".."));

        public LaunchFnkeyTests()
        {
            Environment.SetEnvironmentVariable("WINDOWSAPPS", Path.Combine(Folder, "WindowsApps"));
        }

        static Process Start(string program, string arguments)
        {
            return Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, WorkingDirectory = Root });
        }

        [Fact]
        public void LaunchesFnKeyOnceWhenItsPackageIsInstalled()
        {
            // Other processes come and go while LaunchFnkey looks for FnKey.
            Process others = Start("bash", "-c \"while true; do /bin/true; done\"");
            Process start = Start("bash", "start.sh");

            bool exited = start.WaitForExit(60000);
            // The loop is killed before asserting so a failed wait does not leave it running.
            others.Kill();
            Assert.True(exited);
            string[] trace = Messages("OutLog");
            Assert.StartsWith("LaunchFnKey.exe, version=", trace[0]);
            // The four entries after the version line must come in this order, with the install
            // check succeeding at count 1.
            Assert.Equal(new[] { "LaunchFnKey.exe, Desktop not ready", "LaunchFnKey.exe, IsFnKeyInstalled=True, checkInstallCount=1", "LaunchFnKey.exe, Launch FnKey", "LaunchFnKey.exe, LaunchFnKey close" }, trace.Skip(1));
            Assert.Equal(new[] { "w_arg253^launchfnkey" }, Messages("PowerBiosServerLog"));
        }

        [Fact]
        public void ClosesAfterFiveChecksWhenItsPackageIsMissing()
        {
            Process start = Start("bash", "start.sh missing");

            Assert.True(start.WaitForExit(60000));
            string[] trace = Messages("OutLog");
            Assert.Equal(8, trace.Length);
            Assert.Equal("LaunchFnKey.exe, IsFnKeyInstalled=False, checkInstallCount=5", trace[6]);
            Assert.Equal("LaunchFnKey.exe, FnKey not installed, close.", trace[7]);
            Assert.Empty(Messages("PowerBiosServerLog"));
        }

        [Fact]
        public void SecondCopyExitsAtOnceWithoutLogging()
        {
            Process start = Start("bash", "start.sh missing");
            // Polls every 100 ms until the first copy has traced its version line or has exited,
            // so the second copy starts while the first is running.
            while (Messages("OutLog").Length == 0 && !start.HasExited)
            {
                Thread.Sleep(100);
            }

            string bin = Path.Combine(Root, "src", "LaunchFnkey", "bin", "Debug", "net48");
            Process second = Start(Path.Combine(bin, "LaunchFnkey"), Path.Combine(bin, "LaunchFnkey.exe"));

            Assert.True(second.WaitForExit(5000));
            Assert.True(start.WaitForExit(60000));
            // A single version line means the second copy traced nothing.
            Assert.Single(Messages("OutLog"), message => message.StartsWith("LaunchFnKey.exe, version="));
        }
    }
}
