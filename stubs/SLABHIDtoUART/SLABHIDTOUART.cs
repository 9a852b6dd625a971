// Stand-in for the vendor's CP2110 HID-to-UART library (SLABHIDTOUART) and the controller board
// behind it, which can't be had here. It emulates one attached board: the device count for the
// driver's VID/PID, open and close of a handle, the USB release version, and the 16-bit GPIO latch.
// On a LP2 board (release version 0x200 or higher) latch bit 10 is the shift register's data, a
// rising edge of bit 11 shifts it in, and a rising edge of bit 12 copies the register to the S outputs.
using System;
using System.Collections.Generic;

namespace Keysight.Infiniium.Apps.UsbTypeCIaController.CP2110Driver
{
    public static class SLABHIDTOUART
    {
        public const int HID_UART_SUCCESS = 0;
        public const int HID_UART_DEVICE_NOT_FOUND = 1;
        public const int HID_UART_INVALID_HANDLE = 2;

        private const ushort BoardVendorId = 10893;
        private const ushort BoardProductId = 9473;
        private const int ShiftDataBit = 10;
        private const int ShiftClockBit = 11;
        private const int LatchClockBit = 12;

        private static readonly HashSet<IntPtr> mOpenHandles = new HashSet<IntPtr>();
        private static int mNextHandle = 1;
        private static int mShiftRegister;

        /// <summary>
        /// Number of attached boards with the driver's VID/PID
        /// </summary>
        public static uint NumAttachedBoards { get; set; } = 1;

        /// <summary>
        /// USB release version of the board: 0x202 is a LP2, below 0x200 a LP1 beta
        /// </summary>
        public static ushort ReleaseVersion { get; set; } = 0x202;

        /// <summary>
        /// Current GPIO latch value
        /// </summary>
        public static ushort Latch { get; private set; }

        /// <summary>
        /// S0 to S6 outputs of the LP2 shift register, S0 first
        /// </summary>
        public static int[] SOutputs { get; private set; } = new int[7];

        public static int HidUart_GetNumDevices(ref uint numDevices, ushort vid, ushort pid)
        {
            numDevices = (vid == BoardVendorId && pid == BoardProductId) ? NumAttachedBoards : 0;
            return HID_UART_SUCCESS;
        }

        public static int HidUart_Open(ref IntPtr device, uint deviceNum, ushort vid, ushort pid)
        {
            uint numDevices = 0;
            HidUart_GetNumDevices(ref numDevices, vid, pid);
            if (deviceNum >= numDevices)
            {
                return HID_UART_DEVICE_NOT_FOUND;
            }
            device = new IntPtr(mNextHandle++);
            mOpenHandles.Add(device);
            return HID_UART_SUCCESS;
        }

        public static int HidUart_Close(IntPtr device)
        {
            return mOpenHandles.Remove(device) ? HID_UART_SUCCESS : HID_UART_INVALID_HANDLE;
        }

        public static int HidUart_GetUsbConfig(IntPtr device, ref ushort vid, ref ushort pid, ref byte power, ref byte powerMode, ref ushort releaseVersion, ref byte flushBuffers)
        {
            if (!mOpenHandles.Contains(device))
            {
                return HID_UART_INVALID_HANDLE;
            }
            vid = BoardVendorId;
            pid = BoardProductId;
            releaseVersion = ReleaseVersion;
            return HID_UART_SUCCESS;
        }

        public static int HidUart_WriteLatch(IntPtr device, ushort latchValue, ushort latchMask)
        {
            if (!mOpenHandles.Contains(device))
            {
                return HID_UART_INVALID_HANDLE;
            }
            ushort previous = Latch;
            Latch = (ushort)((previous & ~latchMask) | (latchValue & latchMask));
            if (ReleaseVersion >= 0x200)
            {
                if (mIsRisingEdge(previous, ShiftClockBit))
                {
                    mShiftRegister = ((mShiftRegister << 1) | ((Latch >> ShiftDataBit) & 1)) & 0xFF;
                }
                if (mIsRisingEdge(previous, LatchClockBit))
                {
                    for (int i = 0; i < SOutputs.Length; i++)
                    {
                        SOutputs[i] = (mShiftRegister >> i) & 1;
                    }
                }
            }
            return HID_UART_SUCCESS;
        }

        private static bool mIsRisingEdge(ushort previous, int bit)
        {
            return ((previous >> bit) & 1) == 0 && ((Latch >> bit) & 1) == 1;
        }
    }
}
