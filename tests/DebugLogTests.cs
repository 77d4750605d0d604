/*
 * Checks that the debug log writes to OutLog and PowerBiosServerLog only once both event sources
 * exist, each test starting from an empty event log folder.
 */
using System.Diagnostics;
using DCHUService;
using Xunit;

namespace Tests
{
    public class DebugLogTests : EventLogFolder
    {
        [Fact]
        public void WritesNothingWhileALogIsMissing()
        {
            EventLog.CreateEventSource("PowerBIOSServer_Out", "OutLog");

            Assert.False(DebugLog.WriteDbgLog2Outlog("trace"));
            // The request is dropped instead of creating the missing PowerBiosServerLog, as the
            // last assertion checks.
            DebugLog.WriteDbgLog2Inlog("w_arg253^launchfnkey");

            Assert.Empty(Messages("OutLog"));
            Assert.False(EventLog.Exists("PowerBiosServerLog"));
        }

        [Fact]
        public void WritesToBothLogsOnceTheyExist()
        {
            EventLog.CreateEventSource("PowerBIOSServer_Out", "OutLog");
            EventLog.CreateEventSource("PowerBiosServerSource", "PowerBiosServerLog");

            Assert.True(DebugLog.WriteDbgLog2Outlog("trace"));
            DebugLog.WriteDbgLog2Inlog("w_arg253^launchfnkey");

            Assert.Equal(new[] { "trace" }, Messages("OutLog"));
            Assert.Equal(new[] { "w_arg253^launchfnkey" }, Messages("PowerBiosServerLog"));
        }
    }
}
