/*
 * Waits after logon for the taskbar window, checks up to five times whether the package whose
 * family name holds the FnKey identifier is installed for the user, and if it is, writes the
 * request "w_arg253^launchfnkey" once into the PowerBiosServerLog event log and then waits until a
 * process named FnKey runs in the active console session. The static fields carry the install
 * result, the console session ID read at start, and the flag that keeps the request to one write.
 * CheckAppExistOrNot runs first, so a second copy, or a copy outside the console session, ends
 * before anything is logged.
 */
using System;
using DCHUService;
using System.Runtime.InteropServices;
using Windows.System;
using System.Diagnostics;
using System.Security.Principal;
using System.Reflection;
using Windows.Management.Deployment;
using System.Collections.Generic;
using System.Linq;

namespace LaunchFnkey
{
    class Program
    {
        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("kernel32.dll")]
        static extern uint WTSGetActiveConsoleSessionId();

        private static bool IsFnKeyInstalled;
        private static uint uCurrentSessionId;
        private static bool notifyDCHUService=false;
        static void Main(string[] args)
        {
            CheckAppExistOrNot();

            byte[] version = new byte[4];
            version[0] = (byte)Assembly.GetExecutingAssembly().GetName().Version.Major;
            version[1] = (byte)Assembly.GetExecutingAssembly().GetName().Version.Minor;
            version[2] = (byte)Assembly.GetExecutingAssembly().GetName().Version.Build;
            version[3] = (byte)Assembly.GetExecutingAssembly().GetName().Version.Revision;

            // Read once here only for the start log line; IsFnKeyProcessExist reads the active
            // console session anew on each call.
            uCurrentSessionId = WTSGetActiveConsoleSessionId();

            DebugLog.WriteDbgLog2Outlog("LaunchFnKey.exe, version=" + version[0] + "." + version[1] + "." + version[2] + "." + version[3] + ", Current Session ID=" + uCurrentSessionId);

            IntPtr handle = IntPtr.Zero;
            // Polls once a second with no limit; the "Desktop not ready" line is logged on every
            // pass, also on the pass that finds the taskbar.
            do
            {
                handle = FindWindow("Shell_TrayWnd", null);
                System.Threading.Thread.Sleep(1000);
                DebugLog.WriteDbgLog2Outlog("LaunchFnKey.exe, Desktop not ready");
            } while (handle == IntPtr.Zero);
          
            // At most five checks one second apart: if all five fail, checkInstallCount ends at 5
            // and the program returns below.
            int checkInstallCount = 0;
            do
            {
                System.Threading.Thread.Sleep(1000);
                IsFnKeyInstalled = IsFnKeyInstalledFromPackageManager();
                checkInstallCount++;
                DebugLog.WriteDbgLog2Outlog("LaunchFnKey.exe, IsFnKeyInstalled=" + IsFnKeyInstalled + ", checkInstallCount=" + checkInstallCount);
            } while ((!IsFnKeyInstalled) && (checkInstallCount < 5));

            if (!IsFnKeyInstalled)
            {
                DebugLog.WriteDbgLog2Outlog("LaunchFnKey.exe, FnKey not installed, close.");
                return;
            }

            // Polls the process list back to back, with no pause or limit, until FnKey appears;
            // notifyDCHUService makes the request go into the event log only on the first pass.
            while (!IsFnKeyProcessExist())
            {
                if (!notifyDCHUService)
                {
                    DebugLog.WriteDbgLog2Outlog("LaunchFnKey.exe, Launch FnKey");
                    DebugLog.WriteDbgLog2Inlog("w_arg253^launchfnkey");
                    notifyDCHUService = true;
                }
            }

            DebugLog.WriteDbgLog2Outlog("LaunchFnKey.exe, LaunchFnKey close");
        }

        static void CheckAppExistOrNot()
        {
            // The process list includes this process, so an upper bound above 0 means at least two
            // copies run; for example, a single copy gives an array of length 1 and upper bound 0,
            // and goes on.
            if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).GetUpperBound(0) > 0 || WTSGetActiveConsoleSessionId() != Process.GetCurrentProcess().SessionId)
            {
                Environment.Exit(Environment.ExitCode);
            }
        }

        static bool IsFnKeyInstalledFromPackageManager()
        {
            int retryCount = 0;
            bool isFnkeyInstalled = false;

            PackageManager packageManager = new PackageManager();
            IEnumerable<Windows.ApplicationModel.Package> packages = packageManager.FindPackagesForUser("");

            // Asks again every second, with no limit, until at least one package comes back;
            // retryCount serves only the log line.
            while (packages.Count() == 0)
            {
                packages = packageManager.FindPackagesForUser("");
                System.Threading.Thread.Sleep(1000);
                DebugLog.WriteDbgLog2Outlog("LaunchFnKey.exe, Get Package Count= " + retryCount);
                retryCount++;
            }

            foreach (var p in packages)
            {
                // A substring match on the family name; any one matching package is enough, and
                // the loop still walks every package.
                if (p.Id.FamilyName.Contains("CLEVOCO.FnhotkeysandOSD_6h6z29zh29qx0")) isFnkeyInstalled = true;
            }

            return isFnkeyInstalled;
        }

        /// <summary>
        /// Launches the URI with app URI handlers ignored; on success the whole process exits with
        /// code 0, while on failure it only logs and returns.
        /// </summary>
        private static async void DefaultLaunch(string uriToLaunch)
        {
            var uri = new Uri(uriToLaunch);
            var options = new LauncherOptions();
            options.IgnoreAppUriHandlers = true;
            var success = await Launcher.LaunchUriAsync(uri, options);

            if (success)
            {
                Console.WriteLine("Launch Success.");
                DebugLog.WriteDbgLog2Outlog("LaunchFnKey, Launch Success.");
                Environment.Exit(0);
            }
            else
            {
                Console.WriteLine("Launch Fail.");
                DebugLog.WriteDbgLog2Outlog("LaunchFnKey, Launch Fail.");
            }
        }

        static bool IsFnKeyProcessExist()
        {
            // Compared with each process's SessionId, so an FnKey running in another user's
            // session does not count.
            uint sessionID = WTSGetActiveConsoleSessionId();
            Process[] processlist = Process.GetProcesses();

            foreach (Process theprocess in processlist)
            {
                // The name check is exact and case-sensitive, and only processes in the active
                // console session count. A process that exits after the list is taken can no
                // longer be asked and is skipped. Each is released, so that the next pass reads its
                // name anew and not the one it had while FnKey was still being started.
                try
                {
                    if (theprocess.ProcessName.Equals("FnKey") && theprocess.SessionId == sessionID)
                    {
                        return true;
                    }
                }
                catch (InvalidOperationException)
                {
                }
                finally
                {
                    theprocess.Dispose();
                }
            }

            return false;
        }
    }
}
