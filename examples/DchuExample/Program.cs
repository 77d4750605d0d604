/*
 * Sets power limits, core 1's ratio and CPU and graphics voltage offsets, prints each value read
 * back, then sends WMI command 121 and prints the int read for it.
 */
using System;
using DCHUService;

namespace DchuExample
{
    /// <summary>
    /// Sets BIOS app settings and a WMI command through the DCHU library and prints what it reads back.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            DCHU.SetPowerLimit1CurrentValue(45);
            DCHU.SetPowerLimit2CurrentValue(90);
            DCHU.SetPowerLimitTimeCurrentValue(28.0f);
            // The core number comes first, then the ratio; the tests treat cores 1 to 8 as the
            // valid range.
            DCHU.SetCoreRatio(1, 3);
            DCHU.SetCoreVoltage(-50);
            DCHU.SetGraphicsVoltage(-25);
            Console.WriteLine("Power limit 1: " + DCHU.GetPowerLimit1CurrentValue());
            Console.WriteLine("Power limit 2: " + DCHU.GetPowerLimit2CurrentValue());
            Console.WriteLine("Power limit time: " + DCHU.GetPowerLimitTimeValue());
            Console.WriteLine("Core 1 ratio: " + DCHU.GetCPUCoreRatioCurrentValue(1));
            Console.WriteLine("CPU voltage offset: " + DCHU.GetCPUVoltageOffset());
            Console.WriteLine("GPU voltage offset: " + DCHU.GetGraphicsVoltage());

            // It starts at zero because a ref argument must be assigned first; GetDCHU_Data
            // overwrites it with the command's value.
            int data = 0;
            DCHU.SetWMI(121, 0x0102);
            DCHU.GetDCHU_Data(121, ref data);
            Console.WriteLine("WMI command 121: " + data);
        }
    }
}
