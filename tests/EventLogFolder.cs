using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

// The tests share the process-wide event log setting, and two LaunchFnkey processes at once count as
// duplicates, so no two tests run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Points Mono's event log, in this process and in those it starts, at a new folder of its own.
    /// </summary>
    public class EventLogFolder : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public EventLogFolder()
        {
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(Folder, "eventlog"));
        }

        public static string[] Messages(string log)
        {
            return EventLog.Exists(log) ? new EventLog(log).Entries.Cast<EventLogEntry>().Select(entry => entry.Message).ToArray() : new string[0];
        }

        public void Dispose()
        {
            if (Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
            }
        }
    }
}
