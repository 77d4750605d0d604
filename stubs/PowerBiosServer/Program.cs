// Stand-in for the DCHU service: creates its two event logs where missing, as its install does on
// Windows, then watches PowerBiosServerLog and starts the hotkey app stand-in FnKey (beside this
// program) on the request "w_arg253^launchfnkey". It runs until it is stopped.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace PowerBiosServer
{
    class Program
    {
        static void Main(string[] args)
        {
            if (!EventLog.SourceExists("PowerBIOSServer_Out"))
            {
                EventLog.CreateEventSource("PowerBIOSServer_Out", "OutLog");
            }
            if (!EventLog.SourceExists("PowerBiosServerSource"))
            {
                EventLog.CreateEventSource("PowerBiosServerSource", "PowerBiosServerLog");
            }

            EventLog inLog = new EventLog("PowerBiosServerLog");
            inLog.EntryWritten += (sender, e) =>
            {
                if (e.Entry.Message == "w_arg253^launchfnkey")
                {
                    Process.Start(new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FnKey")) { UseShellExecute = false });
                }
            };
            inLog.EnableRaisingEvents = true;
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
