/*
 * Exercises the DCHU library with a fresh event log folder for each test. Setters are read back
 * through getters and raw page offsets. WMI data is read as an int, a byte buffer and a package,
 * and traced to OutLog. Out-of-range cores and empty buffers must change nothing.
 */
using System;
using System.Diagnostics;
using System.Linq;
using DCHUService;
using Xunit;

namespace Tests
{
    public class DchuTests : EventLogFolder
    {
        [Fact]
        public void AppSettingsReadBackWhatWasSet()
        {
            DCHU.SetIsSavedFlag(2);
            DCHU.SetPowerLimit1CurrentValue(45);
            DCHU.SetPowerLimit2CurrentValue(90);
            DCHU.SetPowerLimitTimeCurrentValue(28.5f);
            DCHU.SetCPUVR(140);
            DCHU.SetCoreVoltage(-50);
            DCHU.SetCPUVoltageMode(1);
            DCHU.SetGraphicsVoltage(-25);
            for (int core = 1; core <= 8; core++)
            {
                // For cores 1 to 8, core % 6 gives 1, 2, 3, 4, 5, 0, 1, 2, so core 6 checks a zero
                // ratio and cores 7 and 8 repeat earlier values.
                DCHU.SetCoreRatio(core, core % 6);
            }
            // Writes the four bytes of 42.5f at offset 65 and one byte at offset 74 of page 6
            // directly; the test expects GetOverrideCurrentValue and GetCPUVRAuto to read those
            // offsets.
            Assert.Equal(1, DCHU.WriteAppSettings(6, 65, 4, BitConverter.GetBytes(42.5f)));
            Assert.Equal(1, DCHU.WriteAppSettings(6, 74, 1, new byte[] { 1 }));

            Assert.Equal(new byte[] { 2 }, DCHU.ReadAppSettings(6, 32, 1));
            Assert.Equal(45, DCHU.GetPowerLimit1CurrentValue());
            Assert.Equal(90, DCHU.GetPowerLimit2CurrentValue());
            Assert.Equal(28.5f, DCHU.GetPowerLimitTimeValue());
            Assert.Equal(140, DCHU.GetCPUVRCurrentValue());
            Assert.Equal(-50, DCHU.GetCPUVoltageOffset());
            Assert.Equal(1, DCHU.GetCPUVoltageMode());
            Assert.Equal(-25, DCHU.GetGraphicsVoltage());
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 0, 1, 2 }, Enumerable.Range(1, 8).Select(DCHU.GetCPUCoreRatioCurrentValue));
            Assert.Equal(42.5f, DCHU.GetOverrideCurrentValue());
            Assert.Equal(1, DCHU.GetCPUVRAuto());
        }

        [Fact]
        public void WmiCommandIsSentReadBackAndTraced()
        {
            // Both event sources must exist before anything is traced, as DebugLogTests shows.
            EventLog.CreateEventSource("PowerBIOSServer_Out", "OutLog");
            EventLog.CreateEventSource("PowerBiosServerSource", "PowerBiosServerLog");

            Assert.Equal(1, DCHU.SetWMI(121, 0x01020304));

            int data = 0;
            DCHU.GetDCHU_Data(121, ref data);
            Assert.Equal(0x01020304, data);
            byte[] buffer = new byte[256];
            // Passing buffer[0] by ref lets the call fill the array from its start; its first four
            // bytes must match the int's bytes.
            DCHU.GetDCHU_Data(121, ref buffer[0]);
            Assert.Equal(BitConverter.GetBytes(0x01020304), buffer.Take(4));
            Assert.Equal(buffer, DCHU.GetWMIPackage(121));
            // 0x01020304 is 16909060 in decimal, the form the trace uses.
            Assert.Equal(new[] { "DCHU Service, Set WMI=121  Data=16909060" }, Messages("OutLog"));
        }

        [Fact]
        public void CoreOutsideOneToEightWritesNothingAndReadsZero()
        {
            DCHU.SetCoreRatio(1, 4);
            DCHU.SetCoreRatio(8, 4);
            // Snapshot of the whole 256-byte page after valid writes at both ends of the core
            // range, compared again after the out-of-range calls.
            byte[] page = DCHU.ReadAppSettings(6, 0, 256);

            DCHU.SetCoreRatio(0, 3);
            DCHU.SetCoreRatio(9, 3);

            Assert.Equal(page, DCHU.ReadAppSettings(6, 0, 256));
            Assert.Equal(0, DCHU.GetCPUCoreRatioCurrentValue(0));
            Assert.Equal(0, DCHU.GetCPUCoreRatioCurrentValue(9));
        }

        [Fact]
        public void WriteAppSettingsWithAnEmptyBufferReturnsZero()
        {
            Assert.Equal(0, DCHU.WriteAppSettings(6, 32, 1, new byte[0]));
        }

        [Fact]
        public void SetDCHU_DataSendsTheNumberAsCommandWithTheStringsLength()
        {
            DCHU.SetWMI(42, 0xFFFFFFFF);

            DCHU.SetDCHU_Data("42");

            int data = 0;
            DCHU.GetDCHU_Data(42, ref data);
            // The test expects the low 16 bits to become 0x002A, which is 42, while the upper 16
            // bits keep 0xFFFF from the earlier write.
            Assert.Equal(unchecked((int)0xFFFF002A), data);
        }
    }
}
