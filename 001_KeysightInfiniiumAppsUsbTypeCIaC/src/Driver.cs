using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;

namespace Keysight.Infiniium.Apps.UsbTypeCIaController.CP2110Driver
{
    /// <summary>
    /// Main driver class for the LP2 controller
    /// </summary>
    public  class Driver
    {
        #region Constructors
		/// <summary>
        /// Main constructor
        /// </summary>
        public Driver()
        {
        }

        /// <summary>
        /// Main constructor
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public Driver(bool isLp2)
            : this()
        {
            IsLp2 = isLp2;
        }

        /// <summary>
        /// Simulated mode is on if either board is simulated, but only the LP2 flag decides which
        /// board type is assumed.
        /// </summary>
        internal Driver(Action<string, bool, bool> postMessage, bool isLp1Sim, bool isLp2Sim)
            : this()
        {
            mPostMessage = postMessage;
            IsLp2 = isLp2Sim;
            mIsSimulatedDevice = isLp1Sim || isLp2Sim;
        }
        #endregion

        /// <summary>
        /// Identifies if the driver will behave in simulated mode
        /// </summary>
        internal bool IsSimulatedDevice
        {
            get
            {
                return mIsSimulatedDevice;
            }
        }

        /// <summary>
        /// Reference to Operation Model Container
        /// </summary>
        internal OperationModelContainer OperationModelContainer
        {
            get
            {
                return mOperationModelContainer;
            }
        }

        /// <summary>
        /// Number of GPIO lines on a LP1 controller board
        /// </summary>
        internal static readonly int NumGpioLp1 = 10;

        /// <summary>
        /// Number of control lines on a LP2 controller board
        /// </summary>
        internal static readonly int NumControlLinesLp2 = 14;

        /// <summary>
        /// Returns Number of control lines for connected controller baords
        /// Will be 10 for a LP1 board, and 14 for a LP2 board
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public int NumControlLinesForConnectedBoard
        {
            get
            {
                if (IsLp2)
                {
                    return NumControlLinesLp2;
                }
                else
                {
                    return NumGpioLp1;
                }
            }
        }

        internal BoardVersion ConnectedBoardVersion
        {
            get
            {
                if (IsLp2)
                {
                    return BoardVersion.Lp2;
                }
                else
                {
                    return BoardVersion.Lp1;
                }
            }
        }

        /// <summary>
        /// Identifies if the connect controller board is a LP2
        /// true if the controller board is a LP2
        /// false if the conotroller board is a LP1
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool IsLp2 { get; private set; }

        /// <summary>
        /// Gets the lines displayable name
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public List<string> ControlLineDisplaybleNames
        {
            // Without a hardware model, which exists only after Connect succeeds, this returns 14
            // empty names whichever board is in use.
            get
            {
                if (mHardwareModel != null)
                {
                    return mHardwareModel.ControlLineDisplayableNames;
                }
                else
                {
                    List<string> null_list = new List<string>();
                    for (int i = 0; i < NumControlLinesLp2; i++)
                    {
                        null_list.Add(string.Empty);
                    }
                    return null_list;
                }
            }
        }


        /// <summary>
        /// Gets the lines displayable ids
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public List<string> ControlLineDisplaybleIds
        {
            get
            {
                if (mHardwareModel != null)
                {
                    return mHardwareModel.ControlLineDisplayableIds;
                }
                else
                {
                    List<string> null_list = new List<string>();
                    for (int i = 0; i < NumControlLinesLp2; i++)
                    {
                        null_list.Add(string.Empty);
                    }
                    return null_list;
                }
            }
        }
        /// <summary>
        /// Get or set exception message
        /// </summary>
        public string LastExceptionMessage
        {
            get
            {
                return mLastExceptionMessage;
            }
            set
            {
                mLastExceptionMessage = value;
            }
        }
        #region Device interaction
        /// <summary>
        /// Search for and open a connection to the GPIO device.
        /// </summary>
        /// <returns>A status code.</returns>
        public int Connect()
        {
            int status;
            bool success;

            // get number of connected devices
            mReport("Searching for device...", true);
            // Simulated mode skips the USB enumeration and only pauses for one second.
            if (IsSimulatedDevice)
            {
                Thread.Sleep(1000);
                mReport("found simulated device", false);
            }
            else
            {
                uint numDevices = 0;
                status = GetNumDevices(ref numDevices, KeysightUsbVendorId, PiProductId);
                success = ReportIfFailed(status, "Command HidUart_GetNumDevices");
                if (!success) { return status; }
                // Exactly one matching device must be present, because the open call below takes
                // device index 0 and would otherwise pick one arbitrarily.
                if (numDevices > 1)
                {
                    mReport("multiple devices found; aborting", false);
                    return (int)Status.DriverMultipleDevicesFound;
                }
                else if (numDevices < 1)
                {
                    mReport("no devices found; aborting", false);
                    return (int)Status.DriverDeviceNotFound;
                }
                else
                {
                    mReport("found 1 device", false);
                }
            }



            // Open connection to the GPIO device
            mReport("Opening device...", true);

            if (!IsSimulatedDevice)
            {
                status = SLABHIDTOUART.HidUart_Open(
                    ref mConnectedDevice,
                    0,
                    KeysightUsbVendorId,
                    PiProductId);

                success = ReportIfFailed(status, "Command HidUart_Open");
                if (!success) { return status; }
            }
            mReport("success", false);

            // Read board version
            mReport("Reading board version...", true);
            if (IsSimulatedDevice)
            {
                mReport("found " + (IsLp2 ? "LP2" : "LP1"), false);
            }
            else
            {
                // Reading the version sets IsLp2, so it must come before mInitialize, which builds
                // the board-specific container and hardware model.
                status = mReadVersion(mConnectedDevice);
                success = ReportIfFailed(status, "Command HidUart_GetUsbConfig");
                if (!success) { SLABHIDTOUART.HidUart_Close(mConnectedDevice); return status; }
            }

            return mInitialize();
        }

        /// <summary>
        /// Builds the models for the detected board, then drives it to the pass-through and VBus
        /// port defaults in one write, and returns the status of that write.
        /// </summary>
        private int mInitialize()
        {
            //Create the Operation container model
            mOperationModelContainer = new OperationModelContainer(IsLp2);
            mCreateHardwareModel();

            OperationModel operationModel = this.OperationModelContainer.GetModel(ControlLineOperation.PassThruNormNorm);
            WriteSettingsToCache(operationModel);

            operationModel = this.OperationModelContainer.GetModel(ControlLineOperation.VBusPort1Port2);
            WriteSettingsToCache(operationModel);

            return WriteCacheToBoard();
        }

        private void mCreateHardwareModel()
        {
            if (IsLp2)
            {
                mHardwareModel = new HardwareModelLp2(mWriteToLog);
            }
            else
            {
                mHardwareModel = new HardwareModelLp1(mWriteToLog);
            }
        }
        /// <summary>
        /// Close the connection to the GPIO device.
        /// </summary>
        /// <returns>A status code.</returns>
        public int Disconnect()
        {
            // A simulated device has no handle to close, so Disconnect always succeeds.
            if (IsSimulatedDevice)
            {
                return (int)Status.Success;
            }

            // close connection
            int status = SLABHIDTOUART.HidUart_Close(mConnectedDevice);

            // ignore return status
            ReportIfFailed(status, "Disconnect");

            return status;
        }

        /// <summary>
        /// Only for backward compatiblity with LP1 released versions
        /// Please upgrade to the released controller board and use WriteControlLineConfiguration()
        /// </summary>
        [System.Obsolete("Please upgrade to the released controller board (version 0x202) and use WriteControlLineConfiguration(ControlLineConfiguration)")]
        public int WriteGpioConfiguration(GpioConfiguration configurationId)
        {
            if (IsLp2)
            {
                return (int)Status.OperationNotSupported;
            }
            var operationModel = OperationModelContainer.GetModel(configurationId);
            WriteSettingsToCache(operationModel);

            int status = WriteCacheToBoard();

            return status;
        }

        /// <summary>
        /// Only for backward compatiblity with LP1 released versions
        /// Please upgrade to the released controller board and use WriteControlLineConfiguration()
        /// </summary>
        [System.Obsolete("Please upgrade to the released controller board (version 0x202) and use WriteControlLineConfiguration(ControlLineConfiguration)")]
        public int WriteAllGpioOutputLevels(int[] levels)
        {
            if (IsLp2)
            {
                return (int)Status.OperationNotSupported;
            }
            // verify levels array is all 0 or 1
            int status = mValidateLevelOrMaskArray(levels);

            if (status != 0) { return status; }



            // write output values with mask 0x3ff to update all GPIOs (bitwise OR all masks)
            status = WriteGpioOutputLevels(levels, new int[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 });
            return status;

        }


        /// <summary>
        /// Only for backward compatiblity with LP1 released versions
        /// Please upgrade to the released controller board and use WriteControlLineConfiguration()
        /// </summary>
        [System.Obsolete("Please upgrade to the released controller board (version 0x202) and use WriteControlLineConfiguration(ControlLineConfiguration)")]
        public int WriteGpioOutputLevel(int gpio, int level)
        {
            if (IsLp2)
            {
                return (int)Status.OperationNotSupported;
            }
            // set to high-z all except ones we want to write
            int[] levels = new int[NumControlLinesForConnectedBoard];
            int[] mask = new int[NumControlLinesForConnectedBoard];

            //Validate
            if (gpio < 0 || gpio >= NumControlLinesForConnectedBoard) { return (int)Status.InvalidArguments; }
            if ((level != 0) && (level != 1)) { return (int)Status.InvalidArguments; }

            levels[gpio] = level;
            mask[gpio] = 1;

            int status = WriteGpioOutputLevels(levels, mask);
            return status;
        }

        /// <summary>
        /// Only for backward compatiblity with LP1 released versions
        /// Please upgrade to the released controller board and use WriteControlLineConfiguration()
        /// </summary>
        [System.Obsolete("Please upgrade to the released controller board (version 0x202) and use WriteControlLineConfiguration(ControlLineConfiguration)")]
        public int WriteGpioOutputLevels(int[] levels, int[] mask)
        {
            if (IsLp2)
            {
                return (int)Status.OperationNotSupported;
            }
            // verify levels array is all 0 or 1
            int status = mValidateLevelOrMaskArray(levels) | mValidateLevelOrMaskArray(mask);
            if (status != 0) { return status; }
            OperationModel operationModel = OperationModelContainer.CreateLp1TempModel(levels, mask);
            WriteSettingsToCache(operationModel);

            status = WriteCacheToBoard();

            return status;
        }

        /// <summary>
        /// Write the control line configuration of an operation.
        /// </summary>
        /// <param name="operation">operation to write</param>
        /// <returns></returns>
        public int WriteControlLineConfiguration(ControlLineOperation operation)
        {
            if (!IsLp2)
            {
                return (int)Status.OperationNotSupported;
            }
            OperationModel operationModel = OperationModelContainer.GetModel(operation);
            WriteSettingsToCache(operationModel);
            int status = WriteCacheToBoard();
            return status;
        }

        /// <summary>
        /// Update the next write cache
        /// </summary>
        /// <param name="operationModel"></param>
        [Browsable(false)]
        public void WriteSettingsToCache(OperationModel operationModel)
        {
            //Post a message
            mWriteToLog("Operation cached: " + operationModel.DisplayableID, true);
            // Throws if called before Connect, since the hardware model is created only during
            // initialization.
            mHardwareModel.UpdateNextWriteCache(operationModel);
        }

        /// <summary>
        /// Writes cache directly to board
        /// This cache is already validated and all msg to the user will pop-up during Nextwritecache updation
        /// </summary>
        /// <returns></returns>
        [Browsable(false)]
        public int WriteCacheToBoard()
        {
            // The validation error text goes straight into the last exception message, overwriting
            // whatever was there.
            bool result = ValidateNextWriteCache(out mLastExceptionMessage);
            if (!result)
            {
                return (int)Status.OperationFailedInternalDriverError;
            }

            try
            {
                mHardwareModel.InitializeWriteSequence();

                // A write may take several latch writes, with the hardware model supplying the
                // value and mask for each step until the sequence is complete.
                while (!mHardwareModel.IsWriteSequenceComplete)
                {
                    mWriteToLog("GPIO Lines:      9876  54  3210", true);
                    // Each value and mask is logged as 16 binary digits padded with zeros.
                    mWriteToLog("Writing value: " + Convert.ToString((int)mHardwareModel.ValueToWrite, 2).PadLeft(16, '0'), true);
                    mWriteToLog("Using mask:    " + Convert.ToString((int)mHardwareModel.MaskToUse, 2).PadLeft(16, '0'), true);

                    if (!IsSimulatedDevice)
                    {
                        int status = SLABHIDTOUART.HidUart_WriteLatch(mConnectedDevice, mHardwareModel.ValueToWrite, mHardwareModel.MaskToUse);
                        if (status != (int)Status.Success)
                        {
                            // On a failed latch write the last-write cache is left unchanged, even
                            // if earlier steps already changed the board.
                            return status;
                        }
                    }
                    mHardwareModel.IncrementWriteSequenceLp();
                }
            }
            catch (Exception ex)
            {
                LastExceptionMessage = ex.Message;
                return (int)Status.OperationFailedInternalDriverError;
            }

            // The last-write cache is updated only after every step succeeds, so it reflects what
            // the board holds.
            mHardwareModel.UpdateLastWriteCache();

            return (int)Status.Success;
        }

        /// <summary>
        /// Gets the VBus OperationModel
        /// </summary>
        [Browsable(false)]
        public OperationModel GetVBusOperationModel(int[] values)
        {
            foreach (OperationModel operationModel in OperationModelContainer.OperationModels)
            {
                if (operationModel.IsValid && operationModel.IsVBusConfiguration && operationModel.HasSettings(values))
                {
                    return operationModel;
                }
            }
            return OperationModelContainer.GetModel(ControlLineOperation.None);
        }

        /// <summary>
        /// Gets the CC OperationModel
        /// </summary>
        [Browsable(false)]
        public OperationModel GetCcOperationModel(int[] values)
        {
            foreach (OperationModel operationModel in OperationModelContainer.OperationModels)
            {
                if (operationModel.IsValid && !operationModel.IsVBusConfiguration && operationModel.HasSettings(values))
                {
                    return operationModel;
                }
            }
            return OperationModelContainer.GetModel(ControlLineOperation.None);
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Returns 0 only when the array has one entry per line of the connected board and every
        /// entry is 0 or 1.
        /// </summary>
        private int mValidateLevelOrMaskArray(int[] array)
        {
            if (array.Length != NumControlLinesForConnectedBoard)
            {
                return (int)Status.InvalidArguments;
            }
            if (array.Any(l => ((l != 0) && (l != 1))))
            {
                return (int)Status.InvalidArguments;
            }
            return 0;
        }

        private int GetNumDevices(ref uint numDevices, ushort vid, ushort pid)
        {
            try
            {
                int status = SLABHIDTOUART.HidUart_GetNumDevices(ref numDevices, vid, pid);
                if (status != 0) { return status; }

                mReport(
                    string.Format(
                        "found " +
                        numDevices +
                        " device" + (numDevices == 1 ? string.Empty : "s") +
                        " matching VID=0x{0:X4}, PID=0x{1:X4}",
                        vid,
                        pid),
                    false);

                return 0;
            }
            catch (Exception ex)
            {
                // Exceptions from the native call, such as a missing DLL, are turned into an
                // internal-error status instead of being thrown.
                Console.WriteLine("GetNumDevices threw exception: " + ex.Message);
                return (int)Status.OperationFailedInternalDriverError;
            }
        }

        /// <summary>
        /// Sends log messages with the report flag false; mReport sends the same with true. Both do
        /// nothing when no callback was given.
        /// </summary>
        private void mWriteToLog(string message, bool newLine)
        {
            if (mPostMessage != null)
            {
                mPostMessage(message, false, newLine);
            }
        }

        private void mReport(string message, bool newLine)
        {
            if (mPostMessage != null)
            {
                mPostMessage(message, true, newLine);
            }
        }

        private bool ReportIfFailed(int status, string method)
        {
            // report status of status
            if (status != (int)Status.Success)
            {
                mReport(method + " failed, return value = " + status, true);
                return false;
            }
            return true;
        }



        private int mReadVersion(IntPtr device)
        {
            ushort vid = 0;
            ushort pid = 0;
            byte power = 0;
            byte pwrMode = 0;
            ushort version = 0;
            byte suspend = 0;
            int status = SLABHIDTOUART.HidUart_GetUsbConfig(
                device,
                ref vid,
                ref pid,
                ref power,
                ref pwrMode,
                ref version,
                ref suspend);
            if (status != 0)
            {
                return status;
            }
            // Version 512 (0x200) or higher means LP2; lower versions are reported as LP1 beta,
            // for example 0x1FF.
            IsLp2 = version >= Lp2Version;
            var suffix = (version < Lp2Version) ? " (BETA)" : string.Empty;
            mReport("found " + string.Format("0x{0:X3}", version) + suffix, false);
            return 0;
        }

        /// <summary>
        /// Get the next write cache values
        /// </summary>
        /// <returns></returns>
        [Browsable(false)]
        public int[] GetNextWriteValues()
        {
            if (mHardwareModel != null)
            {
                return mHardwareModel.ValuesNextWrite;
            }
            else
            {
                // Before Connect this returns 14 zeros regardless of board type.
                return new int[NumControlLinesLp2];
            }

        }


        /// <summary>
        /// Get the Last (currently active) write cache values
        /// </summary>
        /// <returns></returns>
        [Browsable(false)]
        public int[] GetLastWriteValues()
        {
            if (mHardwareModel != null)
            {
                return mHardwareModel.ValuesLastWrite;
            }
            else
            {
                return new int[NumControlLinesLp2];
            }
        }

        /// <summary>
        /// Restores the next write cache to the last write cache
        /// </summary>
        [Browsable(false)]
        public void CancelNextWrite()
        {
            // Like ToggleNextWriteValue below, this throws if the hardware model has not been
            // created yet.
            mHardwareModel.RestoreNextWriteCacheToLastWriteCache();
        }

        /// <summary>
        /// This function will toggle the next write value of a line
        /// </summary>
        /// <param name="lineNumber"></param>
        [Browsable(false)]
        public void ToggleNextWriteValue(int lineNumber)
        {
            mHardwareModel.ToggleNextWriteValue(lineNumber);
        }
  
        /// <summary>
        /// Validates the next write cache
        /// </summary>
        /// <param name="errorMessage">Out param that will contain any error message</param>
        /// <returns></returns>
        [Browsable(false)]
        public bool ValidateNextWriteCache(out string errorMessage)
        {
            // The hardware model is null until Connect has finished initializing.
            if (mHardwareModel == null)
            {
                errorMessage = "Application is initializing";
                return false;
            }

            bool result = mHardwareModel.ValidateNextWriteCache(out errorMessage);
            return result;
        }
        #endregion

        #region private fields

        private const ushort KeysightUsbVendorId = 10893;
        private const ushort PiProductId = 9473;
        private const ushort Lp2Version = 512;
        private const string InProgress = "...";

        private OperationModelContainer mOperationModelContainer = null;
        private HardwareModel mHardwareModel = null;

        private IntPtr mConnectedDevice = IntPtr.Zero;
        private string mLastExceptionMessage = string.Empty;
        private readonly bool mIsSimulatedDevice;
        private readonly Action<string, bool, bool> mPostMessage;

        #endregion
    }
}
