using System;
using System.Runtime.InteropServices;

namespace DCHUService
{
    /// <summary>
    /// Thin wrappers over the native DCHU library; most app-setting fields live on page 6 at fixed
    /// byte offsets.
    /// </summary>
    public class DCHU
    {
        [DllImport("InsydeDCHU.dll")]
        static extern int GetDCHU_Data_Integer(int command, ref int data);

        [DllImport("InsydeDCHU.dll")]
        public static extern int SetDCHU_Data(int command, byte[] buffer, int length);

        [DllImport("InsydeDCHU.dll")]
        public static extern int GetDCHU_Data_Buffer(int command, ref byte buffer);

        [DllImport("InsydeDCHU.dll")]
        public static extern int ReadAppSettings(int page, int offset, int length, ref byte buffer);
        [DllImport("InsydeDCHU.dll")]
        public static extern int WriteAppSettings(int page, int offset, int length, ref byte buffer);

        public static int SetWMI(int command, uint data)
        {
            try
            {
                // Only the 4 bytes of data are sent, in the machine's byte order.
                byte[] SendArray = BitConverter.GetBytes(data);
                if (SetDCHU_Data(command, SendArray, SendArray.Length) == 0)
                {
                    return 0;
                }
                DebugLog.WriteDbgLog2Outlog("DCHU Service, Set WMI=" + command + "  Data=" + data);
            }
            catch
            {
                return 0;
            }
            return 1;
        }
    
        public static int GetDCHU_Data(int command, ref int data)
        {
            return GetDCHU_Data_Integer(command, ref data);
        }

        public static int SetDCHU_Data(string strData)
        {
            // Throws FormatException when the string is not numeric and OverflowException when the
            // value is above 255, and these are not caught here.
            int command = Convert.ToInt32(strData); 
            byte[] data=new byte[256];
            data[0] = Convert.ToByte(strData); 
            // The length passed is the character count of the string, not the buffer size: "42"
            // sends 2 bytes.
            return SetDCHU_Data(command,data,strData.Length);
        }

        public static int GetDCHU_Data(int command, ref  byte buffer)
        {
            return GetDCHU_Data_Buffer(command, ref buffer);
        }

        public static int WriteAppSettings(int page, int offset, int length, byte[] buffer)
        {
            try
            {
                // An empty buffer makes buffer[0] throw IndexOutOfRangeException, which is caught
                // and reported as 0.
                return WriteAppSettings(page, offset, length, ref buffer[0]);
            }
            catch
            {
                return 0;
            }
        }
        public static byte[] ReadAppSettings(int page, int offset, int length)
        {
            // On failure the zero-filled buffer is still returned, so callers cannot tell a failed
            // read from stored zeros.
            byte[] buffer = new byte[length];
            try
            {
                ReadAppSettings(page, offset, length, ref buffer[0]);
            }
            catch
            {
            }
            return buffer;
        }

        /**
        * @brief Get Power Limit1 value from EC.
        * @param[in]  None
        * @return PL1
        */
        public static int GetPowerLimit1CurrentValue()
        {
            byte[] returnArray = new byte[4];
            // The setting offsets in use are 32 (flag), 33, 37, 41, 49, 61, 65 and 69 (4 bytes
            // each), 53–60 (per-core bytes) and 73–74.
            ReadAppSettings(6, 33, 4, ref returnArray[0]);
            return BitConverter.ToInt32(returnArray, 0);
        }
        /**
      * @brief Get Power Limit1 Time value from EC.
        * @param[in]  None
       * @return PL1 Time
       */
        public static float GetPowerLimitTimeValue()
        {
            byte[] returnArray = new byte[4];
            ReadAppSettings(6, 41, 4, ref returnArray[0]);
            return BitConverter.ToSingle(returnArray, 0);
        }

        /**
       * @brief Get Power Limit2 value from EC.
         * @param[in]  None
        * @return PL2
        */
        public static int GetPowerLimit2CurrentValue()
        {
            byte[] returnArray = new byte[4];
            ReadAppSettings(6, 37, 4, ref returnArray[0]);
            return BitConverter.ToInt32(returnArray, 0);
        }

        /**
       * @brief Get CPU VR Auto/Manual mode from EC.
         * @param[in]  None
        * @return Auto:0 ,Manual:1
        */
        public static int GetCPUVRAuto()
        {
            byte[] returnArray = new byte[4];
            // Only one byte is read into a zeroed 4-byte array, so ToInt32 returns that byte
            // unchanged (0–255).
            ReadAppSettings(6, 74, 1, ref returnArray[0]);
            return BitConverter.ToInt32(returnArray, 0);
        }

        /**
        * @brief Get CPU current limit  value from EC.
          * @param[in]  None
         * @return CPU VR current limit (0~655)
         */
        public static int GetCPUVRCurrentValue()
        {
            byte[] returnArray = new byte[4];
            ReadAppSettings(6, 49, 4, ref returnArray[0]);
            return BitConverter.ToInt32(returnArray, 0);
        }

        /**
        * @brief Get CPU Voltage offset value from EC.
          * @param[in]  None
         * @return CPU Core voltage offset(-200~150)
         */
        public static int GetCPUVoltageOffset()
        {
            byte[] returnArray = new byte[4];
            ReadAppSettings(6, 61, 4, ref returnArray[0]);
            return BitConverter.ToInt32(returnArray, 0);
        }

        /**
        * @brief Get GPU Voltage offset value from EC.
          * @param[in]  None
         * @return GPU Core voltage offset(-200~150)
         */
        public static int GetGraphicsVoltage()
        {
            byte[] returnArray = new byte[4];
            ReadAppSettings(6, 69, 4, ref returnArray[0]);
            return BitConverter.ToInt32(returnArray, 0);
        }
        /**
       * @brief Get CPU VR override mode value from EC.
         * @param[in]  None
        * @return CPU VR override mode value(0~65.1)
        */
        public static float GetOverrideCurrentValue()
        {
            byte[] returnArray = new byte[4];
            ReadAppSettings(6, 65, 4, ref returnArray[0]);
            return BitConverter.ToSingle(returnArray, 0);
        }
        /**
       * @brief Get CPU core ratio from EC.
         * @param[in]  core:core1~core8
        * @return CPU core one~eight increase ratio (0~5)
        */
        public static int GetCPUCoreRatioCurrentValue(int core)
        {
            byte[] returnArray = new byte[4];

            // Any core outside 1–8 skips the read and returns 0.
            switch (core)
            {
                case 1:
                    ReadAppSettings(6, 53, 1, ref returnArray[0]);
                    break;
                case 2:
                    ReadAppSettings(6, 54, 1, ref returnArray[0]);
                    break;
                case 3:
                    ReadAppSettings(6, 55, 1, ref returnArray[0]);
                    break;
                case 4:
                    ReadAppSettings(6, 56, 1, ref returnArray[0]);
                    break;
                case 5:
                    ReadAppSettings(6, 57, 1, ref returnArray[0]);
                    break;
                case 6:
                    ReadAppSettings(6, 58, 1, ref returnArray[0]);
                    break;
                case 7:
                    ReadAppSettings(6, 59, 1, ref returnArray[0]);
                    break;
                case 8:
                    ReadAppSettings(6, 60, 1, ref returnArray[0]);
                    break;
            }
            return BitConverter.ToInt32(returnArray, 0);
        }
        /**
       * @brief Get CPU voltage auto/manual mode from EC.
         * @param[in]  None
        * @return  Auto:0  , Manual:1
        */
        public static int GetCPUVoltageMode()
        {
            byte[] returnArray = new byte[4];
            ReadAppSettings(6, 73, 1, ref returnArray[0]);
            return BitConverter.ToInt32(returnArray, 0);
        }

        /**
       * @brief Set CPU voltage mode auto/manual to EC.
       * @param[in]  mode:1=manual ; 0=auto
        */
        public static void SetCPUVoltageMode(int mode)
        {
            // Only the low byte of the int is written, so mode 256 is stored as 0.
            byte[] SendArray = BitConverter.GetBytes(mode);
            WriteAppSettings(6, 73, 1, ref SendArray[0]);
        }

        /**
       * @brief Set CPU core ratio to EC.
       * @param[in]  core:core1~core8  ;  ratio: 0~5
        */
        public static void SetCoreRatio(int core, int ratio)
        {
            // Only the low byte is written; a ratio of -1 is stored as 255.
            byte[] SendArray = BitConverter.GetBytes(ratio);

            // A core outside 1–8 writes nothing and gives no error.
            switch (core)
            {
                case 1:
                    WriteAppSettings(6, 53, 1, ref SendArray[0]);
                    break;
                case 2:
                    WriteAppSettings(6, 54, 1, ref SendArray[0]);
                    break;
                case 3:
                    WriteAppSettings(6, 55, 1, ref SendArray[0]);
                    break;
                case 4:
                    WriteAppSettings(6, 56, 1, ref SendArray[0]);
                    break;
                case 5:
                    WriteAppSettings(6, 57, 1, ref SendArray[0]);
                    break;
                case 6:
                    WriteAppSettings(6, 58, 1, ref SendArray[0]);
                    break;
                case 7:
                    WriteAppSettings(6, 59, 1, ref SendArray[0]);
                    break;
                case 8:
                    WriteAppSettings(6, 60, 1, ref SendArray[0]);
                    break;
            }
        }


        /**
        * @brief Set Is Saved Flag to EC.
        * @param[in] v   (0/1/2/3)
        */
        public static void SetIsSavedFlag(int v)
        {
            // Only the low byte of v reaches offset 32.
            byte[] SendArray = BitConverter.GetBytes(v);
            WriteAppSettings(6, 32, 1, ref SendArray[0]);
        }


        /**
        * @brief Set Power Limit 1 value to EC.
        * @param[in]  PL1
        * @return None
        */
        public static void SetPowerLimit1CurrentValue(int PL1)
        {
            byte[] SendArray = BitConverter.GetBytes(PL1);
            WriteAppSettings(6, 33, 4, ref SendArray[0]);
        }
        /**
       * @brief Set Power Limit1 Time value to EC.
       * @param[in] PL_Time   [1.0]~[64.0]
       */
        public static void SetPowerLimitTimeCurrentValue(float PL_Time)
        {

            // Stored as a 4-byte IEEE single, so 28.0 is written as bytes 00 00 E0 41.
            byte[] SendArray = BitConverter.GetBytes(PL_Time);
            WriteAppSettings(6, 41, 4, ref SendArray[0]);
        }

        /**
      * @brief Set Power Limit2 value to EC.
      * @param[in]  PL2
      * @return None
      */
        public static void SetPowerLimit2CurrentValue(int PL2)
        {
            byte[] SendArray = BitConverter.GetBytes(PL2);
            WriteAppSettings(6, 37, 4, ref SendArray[0]);
        }

        /**
        * @brief Set CPU current limit  value to EC.
        * @param[in]   VR_Limit
        * @return None
        */
        public static void SetCPUVR(int VR_Limit)
        {
            byte[] SendArray = BitConverter.GetBytes(VR_Limit);
            WriteAppSettings(6, 49, 4, ref SendArray[0]);
        }

        /**
        * @brief Set CPU Voltage offset to EC.
        * @param[in]  voltage  CPU Core voltage offset(-200~150)
        * @return None
        */
        public static void SetCoreVoltage(int voltage)
        {
            // A negative offset is stored in two's complement: -50 is written as CE FF FF FF.
            byte[] SendArray = BitConverter.GetBytes(voltage);
            WriteAppSettings(6, 61, 4, ref SendArray[0]);
        }

        /**
      * @brief Set GPU Voltage offset to EC.
      * @param[in]  voltage  GPU Core voltage offset(-200~150)
      * @return None
      */
        public static void SetGraphicsVoltage(int voltage)
        {
            byte[] SendArray = BitConverter.GetBytes(voltage);
            WriteAppSettings(6, 69, 4, ref SendArray[0]);
        }


        public static byte[] GetWMIPackage(int command)
        {
            byte[] ReturnBuffer = new byte[256];
            try
            {
                // The native call is given a 256-byte buffer; if it fails, the bytes remain zero.
                GetDCHU_Data_Buffer(command, ref ReturnBuffer[0]);
            }
            catch
            {
                
            }
            return ReturnBuffer;

        }

    }
}
