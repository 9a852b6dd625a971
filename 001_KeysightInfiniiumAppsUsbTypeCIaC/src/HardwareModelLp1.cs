/*
 * Models a board whose ten control lines are all driven directly from GPIO bits of one word.
 * Values reach the NextWrite cache from an OperationModel or by toggling. ValidateNextWriteCache
 * checks them against forbidden combinations, and they are packed in a single write step. The
 * LastWrite cache then mirrors them. The three extra lines, RES1, RES2 and U/DFP, sit at settings
 * indexes 7 to 9 after the base lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Keysight.Infiniium.Apps.UsbTypeCIaController.CP2110Driver
{
    internal class HardwareModelLp1 : HardwareModel
    {
        public HardwareModelLp1(Action<string, bool> writeToLog) : base(writeToLog)
        {
            // 0x3CCF sets bits 0-3, 6, 7 and 10-13, which are exactly the WriteWordIndex positions
            // of GPIO0 to GPIO9. The mask stays fixed because this model's sequence never changes
            // it.
            NumSettings = 10;
            MaskToUse = 0x3CCF;
        }

        public int Gpio6Res1NextWrite { get; private set; } = 0;
        public int Gpio6Res1LastWrite { get; private set; } = 0;
        public int Gpio7Res2NextWrite { get; private set; } = 0;
        public int Gpio7Res2LastWrite { get; private set; } = 0;
        public int Gpio8UdfpNextWrite { get; private set; } = 0;
        public int Gpio8UdfpLastWrite { get; private set; } = 0;

        public const int SettingsIndexGpio6Res1 = 7;
        public const int SettingsIndexGpio7Res2 = 8;
        public const int SettingsIndexGpio8Udfp = 9;

        /// <summary>
        /// Array order matches the SettingsIndex constants and the display lists below; for
        /// example, entry 7 is GPIO6, shown as RES1 with id G6.
        /// </summary>
        public override int[] ValuesNextWrite
        {
            get
            {
                return new int[]
                {
                    Gpio5VbusNextWrite, Gpio0Pass1NextWrite, Gpio1Pass2NextWrite, Gpio2RaNextWrite,
                    Gpio3VconnNextWrite, Gpio4VcLdNextWrite, Gpio9Cc12NextWrite, Gpio6Res1NextWrite,
                    Gpio7Res2NextWrite, Gpio8UdfpNextWrite
                };
            }
        }

        public override int[] ValuesLastWrite
        {
            get
            {
                return new int[]
                {
                    Gpio5VbusLastWrite, Gpio0Pass1LastWrite, Gpio1Pass2LastWrite, Gpio2RaLastWrite,
                    Gpio3VconnLastWrite, Gpio4VcLdLastWrite, Gpio9Cc12LastWrite, Gpio6Res1LastWrite,
                    Gpio7Res2LastWrite, Gpio8UdfpLastWrite
                };
            }
        }

        public override List<string> ControlLineDisplayableNames
        {
            get
            {
                var controlLineDisplayableNames = new List<string>()
                {
                    "VBUS", "PASS1", "PASS2", "RA", "Vconn", "VC_Ld", "CC1/2", "RES1", "RES2", "U/DFP"
                };
                return controlLineDisplayableNames;
            }
        }

        public override List<string> ControlLineDisplayableIds
        {
            get
            {
                var controlLineDisplayableIds = new List<string>()
                {
                    "G5", "G0", "G1", "G2", "G3", "G4", "G9", "G6", "G7", "G8"
                };
                return controlLineDisplayableIds;
            }
        }

        /// <summary>
        /// Fills only the three extra lines; as in the base class, a null setting leaves its value
        /// unchanged.
        /// </summary>
        protected override void UpdateNextWriteCacheLp(OperationModel model)
        {
            var values = model.ControlLineSettings;
            if (values[SettingsIndexGpio6Res1] != null)
            {
                Gpio6Res1NextWrite = (int)values[SettingsIndexGpio6Res1];
            }
            if (values[SettingsIndexGpio7Res2] != null)
            {
                Gpio7Res2NextWrite = (int)values[SettingsIndexGpio7Res2];
            }
            if (values[SettingsIndexGpio8Udfp] != null)
            {
                Gpio8UdfpNextWrite = (int)values[SettingsIndexGpio8Udfp];
            }
        }

        /// <summary>
        /// Two calls make up the whole sequence. Step 0, prepared inside InitializeWriteSequence,
        /// packs every line into ValueToWrite; the next call only marks the sequence complete.
        /// </summary>
        internal override void IncrementWriteSequenceLp()
        {
            switch (WriteSequenceStep++)
            {
                case 0:
                    // Set and clear GPIO lines
                    ValueToWrite = 0;
                    // PASS1 goes to bit 0 unshifted. Example: PASS1=1, VBUS=1 and CC1/2=1 with all
                    // others 0 give 0x0001 | 0x0080 | 0x2000 = 0x2081.
                    ValueToWrite |= (UInt16)ValuesNextWrite[SettingsIndexGpio0Pass1];
                    ValueToWrite |= (UInt16)(ValuesNextWrite[SettingsIndexGpio1Pass2] << WriteWordIndexGpio1);
                    ValueToWrite |= (UInt16)(ValuesNextWrite[SettingsIndexGpio2Ra] << WriteWordIndexGpio2);
                    ValueToWrite |= (UInt16)(ValuesNextWrite[SettingsIndexGpio3Vconn] << WriteWordIndexGpio3);
                    ValueToWrite |= (UInt16)(ValuesNextWrite[SettingsIndexGpio4VcLd] << WriteWordIndexGpio4);
                    ValueToWrite |= (UInt16)(ValuesNextWrite[SettingsIndexGpio5Vbus] << WriteWordIndexGpio5);
                    ValueToWrite |= (UInt16)(ValuesNextWrite[SettingsIndexGpio6Res1] << WriteWordIndexGpio6);
                    ValueToWrite |= (UInt16)(ValuesNextWrite[SettingsIndexGpio7Res2] << WriteWordIndexGpio7);
                    ValueToWrite |= (UInt16)(ValuesNextWrite[SettingsIndexGpio8Udfp] << WriteWordIndexGpio8);
                    ValueToWrite |= (UInt16)(ValuesNextWrite[SettingsIndexGpio9Cc12] << WriteWordIndexGpio9);
                    break;
                default:
                    IsWriteSequenceComplete = true;
                    break;
            }
        }

        /// <summary>
        /// Also copies CC1/2, which the base UpdateLastWriteCache leaves to subclasses.
        /// </summary>
        protected override void UpdateLastWriteCacheLp()
        {
            Gpio6Res1LastWrite = Gpio6Res1NextWrite;
            Gpio7Res2LastWrite = Gpio7Res2NextWrite;
            Gpio8UdfpLastWrite = Gpio8UdfpNextWrite;
            Gpio9Cc12LastWrite = Gpio9Cc12NextWrite;
        }

        /// <summary>
        /// Restores CC1/2 along with the extra lines; the base class restores the other six.
        /// </summary>
        protected override void RestoreNextWriteCacheToLastWriteCacheLp()
        {
            Gpio6Res1NextWrite = Gpio6Res1LastWrite;
            Gpio7Res2NextWrite = Gpio7Res2LastWrite;
            Gpio8UdfpNextWrite = Gpio8UdfpLastWrite;
            Gpio9Cc12NextWrite = Gpio9Cc12LastWrite;
        }

        /// <summary>
        /// Reached from the base toggle for index 6 and above; index 6 is CC1/2, and indexes with
        /// no case are ignored.
        /// </summary>
        public override void ToggleNextWriteValueLp(int lineNumber, int newValue)
        {
            switch (lineNumber)
            {
                case SettingsIndexGpio6Res1:
                    Gpio6Res1NextWrite = newValue;
                    break;
                case SettingsIndexGpio7Res2:
                    Gpio7Res2NextWrite = newValue;
                    break;
                case SettingsIndexGpio8Udfp:
                    Gpio8UdfpNextWrite = newValue;
                    break;
                case SettingsIndexGpio9Cc12:
                    Gpio9Cc12NextWrite = newValue;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Collects every forbidden combination among the pending values instead of stopping at the
        /// first. Returns true with an empty message only when none is found.
        /// </summary>
        public override bool ValidateNextWriteCache(out string errorMessage)
        {
            var errorMessagePrefix = "These may not be high simultaneously: ";
            var invalidCombinationsFound = new List<string>();

            // RA cannot be on with RES1 or RES2
            if (Gpio2RaNextWrite == 1 && Gpio6Res1NextWrite == 1 && Gpio9Cc12NextWrite == 1)
            {
                invalidCombinationsFound.Add(ControlLineDisplayableNames[3] + " and " +
                    ControlLineDisplayableNames[7] + " and " + ControlLineDisplayableNames[6]);
            }
            if (Gpio2RaNextWrite == 1 && Gpio7Res2NextWrite == 1 && Gpio9Cc12NextWrite == 0)
            {
                invalidCombinationsFound.Add(ControlLineDisplayableNames[3] + " and " +
                    ControlLineDisplayableNames[8] + " and " + ControlLineDisplayableNames[6]);
            }
            // RES1 and RES2 together are rejected whatever the other lines hold.
            if (Gpio6Res1NextWrite == 1 && Gpio7Res2NextWrite == 1)
            {
                invalidCombinationsFound.Add(ControlLineDisplayableNames[7] + " and " +
                    ControlLineDisplayableNames[8]);
            }


            if (invalidCombinationsFound.Count == 0)
            {
                errorMessage = string.Empty;
                return true;
            }

            // Joins the found combinations after the prefix, each in parentheses followed by " or
            // ". TrimEnd then strips trailing spaces, 'o' and 'r' back to the last closing
            // parenthesis. For example, one clash gives "These may not be high simultaneously:
            // (RES1 and RES2)".
            errorMessage = invalidCombinationsFound.Aggregate(
                errorMessagePrefix, (current, s) => current + "(" + s + ") or ");
            errorMessage = errorMessage.TrimEnd(' ', 'o', 'r');
            return false;
        }
    }
}
