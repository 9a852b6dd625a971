using System;
using Keysight.Infiniium.Apps.UsbTypeCIaController.CP2110Driver;

namespace DriverExample
{
    /// <summary>
    /// Drives the controller board through the driver, on the SLABHIDTOUART stand-in.
    /// </summary>
    public static class Program
    {
        private const int SettingsIndexSw1 = 12;

        public static void Main()
        {
            var driver = new Driver();
            Console.WriteLine("Connect (LP2): " + (Status)driver.Connect());
            Console.WriteLine("Write PassThruNormNorm: " + (Status)driver.WriteControlLineConfiguration(ControlLineOperation.PassThruNormNorm));
            int[] values = driver.GetLastWriteValues();
            for (int i = 0; i < driver.NumControlLinesForConnectedBoard; i++)
            {
                Console.WriteLine("  " + driver.ControlLineDisplaybleIds[i] + " " + driver.ControlLineDisplaybleNames[i].PadRight(6) + " = " + values[i]);
            }
            PrintBoard();

            driver.ToggleNextWriteValue(SettingsIndexSw1);
            string message;
            driver.ValidateNextWriteCache(out message);
            Console.WriteLine("Toggle SW1 with PASS1 high: " + message);
            Console.WriteLine("WriteCacheToBoard: " + (Status)driver.WriteCacheToBoard() + ", LastExceptionMessage: " + driver.LastExceptionMessage);
            driver.CancelNextWrite();
            Console.WriteLine("Cancelled; SW1 next write = " + driver.GetNextWriteValues()[SettingsIndexSw1]);
            Console.WriteLine("VBus operation: " + driver.GetVBusOperationModel(driver.GetLastWriteValues()));
            Console.WriteLine("CC operation: " + driver.GetCcOperationModel(driver.GetLastWriteValues()));
            Console.WriteLine("Disconnect: " + (Status)driver.Disconnect());

            SLABHIDTOUART.ReleaseVersion = 0x1FF;
            var lp1Driver = new Driver();
            Console.WriteLine("Connect (LP1): " + (Status)lp1Driver.Connect() + ", IsLp2 = " + lp1Driver.IsLp2);
            Console.WriteLine("WriteGpioOutputLevel(6, 1): " + (Status)lp1Driver.WriteGpioOutputLevel(6, 1));
            PrintBoard();
            Console.WriteLine("WriteGpioOutputLevel(10, 1): " + (Status)lp1Driver.WriteGpioOutputLevel(10, 1));
            Console.WriteLine("Disconnect: " + (Status)lp1Driver.Disconnect());

            SLABHIDTOUART.NumAttachedBoards = 0;
            Console.WriteLine("Connect (no board): " + (Status)new Driver().Connect());
        }

        private static void PrintBoard()
        {
            Console.WriteLine("  Latch: " + Convert.ToString(SLABHIDTOUART.Latch, 2).PadLeft(16, '0') + ", S0-S6: " + string.Join("", SLABHIDTOUART.SOutputs));
        }
    }
}
