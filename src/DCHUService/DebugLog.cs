/*
 * Writes diagnostic text to two Windows event logs, "OutLog" and "PowerBiosServerLog", under fixed
 * source names. Each write makes, fills and disposes its own EventLog object, so no state is kept
 * between calls. Writing to "OutLog" needs both logs to exist and reports that with its bool
 * result; writing to "PowerBiosServerLog" needs only that log and returns nothing.
 */
using System.Diagnostics;

namespace DCHUService
{
    public class DebugLog
    {

        public static bool IsOutLogSourceExist()
        {
            return EventLog.Exists("OutLog");
        }

        public static bool IsPowerBiosServerLogSourceExist()
        {
            return EventLog.Exists("PowerBiosServerLog");
        }

        public static bool WriteDbgLog2Outlog(string log)
        {
            // Both logs must exist, not only the one written to; if either is missing, nothing is
            // written and false is returned.
            if (!EventLog.Exists("OutLog") || !EventLog.Exists("PowerBiosServerLog"))
            {
                return false;
            }
            EventLog eventLog_OUT = new EventLog();
            eventLog_OUT.Source = "PowerBIOSServer_Out";
            eventLog_OUT.Log = "OutLog";
            eventLog_OUT.WriteEntry(log);
            eventLog_OUT.Dispose();
            return true;
        }
        public static void WriteDbgLog2Inlog(string log)
        {
            if (!EventLog.Exists("PowerBiosServerLog"))
            {
                return;
            }
            EventLog eventLog_IN = new EventLog();
            eventLog_IN.Source = "PowerBiosServerSource";
            eventLog_IN.Log = "PowerBiosServerLog";
            eventLog_IN.WriteEntry(log);
            eventLog_IN.Dispose();
        }
    }
}
