namespace Keysight.Infiniium.Apps.UsbTypeCIaController.CP2110Driver
{
    /// <summary>
    /// Status codes returned by the driver. Success is 0; a failure status of the HID-to-UART
    /// library (1 to 0xFF) is passed on as it is, so the driver's own codes start at 0x100.
    /// </summary>
    public enum Status
    {
        Success = 0,
        DriverMultipleDevicesFound = 0x100,
        DriverDeviceNotFound,
        OperationNotSupported,
        InvalidArguments,
        OperationFailedInternalDriverError
    }

    /// <summary>
    /// Controller board revisions
    /// </summary>
    internal enum BoardVersion
    {
        Lp1,
        Lp2
    }

    /// <summary>
    /// Control line operations that can be written with WriteControlLineConfiguration()
    /// </summary>
    public enum ControlLineOperation
    {
        None,
        PassThruNormNorm,
        VBusPort1Port2
    }

    /// <summary>
    /// Partial control line operations
    /// </summary>
    internal enum PartialControlLineOperation
    {
        None
    }

    /// <summary>
    /// Control lines by settings index
    /// </summary>
    internal enum ControlLines
    {
        VBus = HardwareModel.SettingsIndexGpio5Vbus
    }

    /// <summary>
    /// Only for backward compatiblity with LP1 released versions: the configurations that
    /// WriteGpioConfiguration() takes, one for each operation that a LP1 supports.
    /// </summary>
    public enum GpioConfiguration
    {
        PassThruNormNorm,
        VBusPort1Port2
    }
}
