/*
 * Models a board with fourteen control lines: seven base lines driven directly from GPIO bits, and
 * seven switch lines, S0 to S6. The switch lines are loaded serially into a shift register through
 * three GPIO bits: data, shift clock and latch clock. InitializeWriteSequence decides from the
 * cached values whether the register must first be cleared. Each IncrementWriteSequenceLp call
 * then prepares one ValueToWrite/MaskToUse pair, walking through the optional clearing pass, one
 * word for the direct lines, and a pass that clocks in and latches the real S values.
 * ValidateNextWriteCache rejects forbidden combinations, and the next and last caches work as in
 * the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Keysight.Infiniium.Apps.UsbTypeCIaController.CP2110Driver
{
    internal class HardwareModelLp2 : HardwareModel
    {
        public HardwareModelLp2(Action<string, bool> writeToLog) : base(writeToLog)
        {
            // MaskToUse gets no value here because every sequence step sets it.
            NumSettings = 14;
        }

        public int S0Res1NextWrite { get; private set; } = 0;
        public int S0Res1LastWrite { get; private set; } = 0;
        public int S1Res2NextWrite { get; private set; } = 0;
        public int S1Res2LastWrite { get; private set; } = 0;
        public int S2UfpNextWrite { get; private set; } = 0;
        public int S2UfpLastWrite { get; private set; } = 0;
        public int S3DfpNextWrite { get; private set; } = 0;
        public int S3DfpLastWrite { get; private set; } = 0;
        public int S4SbuNextWrite { get; private set; } = 0;
        public int S4SbuLastWrite { get; private set; } = 0;
        public int S5Sw1NextWrite { get; private set; } = 0;
        public int S5Sw1LastWrite { get; private set; } = 0;
        public int S6Sw2NextWrite { get; private set; } = 0;
        public int S6Sw2LastWrite { get; private set; } = 0;

        /// <summary>
        /// Settings indexes for S0 to S6 follow the seven base lines; they are also the positions
        /// in the value arrays and display lists.
        /// </summary>
        public const int SettingsIndexS0Res1 = 7;
        public const int SettingsIndexS1Res2 = 8;
        public const int SettingsIndexS2Ufp = 9;
        public const int SettingsIndexS3Dfp = 10;
        public const int SettingsIndexS4Sbu = 11;
        public const int SettingsIndexS5Sw1 = 12;
        public const int SettingsIndexS6Sw2 = 13;
        /// <summary>
        /// Bit positions in the write word for shift-register data, shift clock and latch clock.
        /// They reuse bits 10-12, which the base WriteWordIndex constants give to GPIO6-GPIO8.
        /// </summary>
        protected const int WriteWordBitIndexShiftData = 10;
        protected const int WriteWordBitIndexShiftClock = 11;
        protected const int WriteWordBitIndexLatchClock = 12;

        /// <summary>
        /// Set at the start of each write sequence and read only by the first
        /// IncrementWriteSequenceLp call; when false, the clearing pass (steps 0-25) is skipped.
        /// </summary>
        private bool mPresetShiftRegister;

        /// <summary>
        /// Order matches the SettingsIndex constants; entries 7-13 are S0-S6, which the loading
        /// pass reads from here.
        /// </summary>
        public override int[] ValuesNextWrite
        {
            get
            {
                return new int[]
                {
                    Gpio5VbusNextWrite, Gpio0Pass1NextWrite, Gpio1Pass2NextWrite, Gpio2RaNextWrite,
                    Gpio3VconnNextWrite, Gpio4VcLdNextWrite, Gpio9Cc12NextWrite, S0Res1NextWrite,
                    S1Res2NextWrite, S2UfpNextWrite, S3DfpNextWrite, S4SbuNextWrite, S5Sw1NextWrite,
                    S6Sw2NextWrite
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
                    Gpio3VconnLastWrite, Gpio4VcLdLastWrite, Gpio9Cc12LastWrite, S0Res1LastWrite,
                    S1Res2LastWrite, S2UfpLastWrite, S3DfpLastWrite, S4SbuLastWrite, S5Sw1LastWrite,
                    S6Sw2LastWrite
                };
            }
        }

        public override List<string> ControlLineDisplayableNames
        {
            get
            {
                var controlLineDisplayableNames = new List<string>()
                {
                    "VBUS", "PASS1", "PASS2", "RA", "Vconn", "VC_Ld", "CC1/2",
                    "RES1", "RES2", "UFP", "DFP", "SBU", "SW1", "SW2"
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
                    "G5", "G0", "G1", "G2", "G3",  "G4", "G9", "S0", "S1", "S2", "S3", "S4", "S5", "S6"
                };
                return controlLineDisplayableIds;
            }
        }

        /// <summary>
        /// In a partial operation, S0 to S3 are forced to 0 instead of taking the model's values,
        /// but only where the entry is non-null; S4 to S6 take the model's value either way.
        /// Example: with IsPartial true and S2 set to 1, S2UfpNextWrite becomes 0.
        /// </summary>
        protected override void UpdateNextWriteCacheLp(OperationModel model)
        {
            var values = model.ControlLineSettings;
            if (values[SettingsIndexS0Res1] != null)
            {
                S0Res1NextWrite = (model.IsPartial) ? 0 : (int)values[SettingsIndexS0Res1];
            }
            if (values[SettingsIndexS1Res2] != null)
            {
                S1Res2NextWrite = (model.IsPartial) ? 0 : (int)values[SettingsIndexS1Res2];
            }
            if (values[SettingsIndexS2Ufp] != null)
            {
                S2UfpNextWrite = (model.IsPartial) ? 0 : (int)values[SettingsIndexS2Ufp];
            }
            if (values[SettingsIndexS3Dfp] != null)
            {
                S3DfpNextWrite = (model.IsPartial) ? 0 : (int)values[SettingsIndexS3Dfp];
            }
            if (values[SettingsIndexS4Sbu] != null)
            {
                S4SbuNextWrite = (int)values[SettingsIndexS4Sbu];
            }
            if (values[SettingsIndexS5Sw1] != null)
            {
                S5Sw1NextWrite = (int)values[SettingsIndexS5Sw1];
            }
            if (values[SettingsIndexS6Sw2] != null)
            {
                S6Sw2NextWrite = (int)values[SettingsIndexS6Sw2];
            }
        }

        /// <summary>
        /// Runs once per sequence, before the first step is prepared, so the chosen path holds for
        /// the whole sequence.
        /// </summary>
        internal override void InitializeWriteSequenceLp()
        {
            mPresetShiftRegister = mAreLinesChangingThatRequireShiftRegisterPresetLp();
        }

        /// <summary>
        /// The switch reads the counter before incrementing it, so each call prepares the step it
        /// finds and leaves the counter on the next one. Steps 0-25 clear the register, step 26
        /// writes the direct GPIO lines, and steps 27-52 load the real S values. Any later call
        /// sets IsWriteSequenceComplete. That makes 53 prepared steps with the preset and 27
        /// without.
        /// </summary>
        internal override void IncrementWriteSequenceLp()
        {
            if (WriteSequenceStep == 0)
            {
                if (!mPresetShiftRegister)
                {
                    // Jumping to 26 before the switch makes this first call prepare the
                    // direct-line word instead of the first clearing step.
                    WriteSequenceStep = 26;
                }
            }

            switch (WriteSequenceStep++)
            {
                // Each bit takes three steps: put it on the data line with both clocks low, raise
                // the shift clock, then lower it. Eight bits are clocked in, a leading zero
                // labeled MSB and then S6 down to S0, so 24 steps come before the latch.
                case 0:
                    // Clear out the 7-bit, 3-to-8 shift register
                    WriteToLog("Writing all zeroes to the shift register");
                    WriteToLog("MSB");
                    mWriteDataForShiftRegister(0);
                    break;
                case 1:
                    mSetShiftClockHigh();
                    break;
                case 2:
                    mSetShiftClockLow();
                    break;
                case 3:
                    WriteToLog("S6 Swap_CC2");
                    mWriteDataForShiftRegister(0);
                    break;
                case 4:
                    mSetShiftClockHigh();
                    break;
                case 5:
                    mSetShiftClockLow();
                    break;
                case 6:
                    WriteToLog("S5 Swap_CC1");
                    mWriteDataForShiftRegister(0);
                    break;
                case 7:
                    mSetShiftClockHigh();
                    break;
                case 8:
                    mSetShiftClockLow();
                    break;
                case 9:
                    WriteToLog("S4 SBU_sel");
                    mWriteDataForShiftRegister(0);
                    break;
                case 10:
                    mSetShiftClockHigh();
                    break;
                case 11:
                    mSetShiftClockLow();
                    break;
                case 12:
                    WriteToLog("S3 DFP");
                    mWriteDataForShiftRegister(0);
                    break;
                case 13:
                    mSetShiftClockHigh();
                    break;
                case 14:
                    mSetShiftClockLow();
                    break;
                case 15:
                    WriteToLog("S2 UFP");
                    mWriteDataForShiftRegister(0);
                    break;
                case 16:
                    mSetShiftClockHigh();
                    break;
                case 17:
                    mSetShiftClockLow();
                    break;
                case 18:
                    WriteToLog("S1 Res_CC2");
                    mWriteDataForShiftRegister(0);
                    break;
                case 19:
                    mSetShiftClockHigh();
                    break;
                case 20:
                    mSetShiftClockLow();
                    break;
                case 21:
                    WriteToLog("S0 Res_CC1");
                    mWriteDataForShiftRegister(0);
                    break;
                case 22:
                    mSetShiftClockHigh();
                    break;
                case 23:
                    mSetShiftClockLow();
                    break;
                // Raising and then lowering the latch clock ends the pass; the lowering step also
                // writes the data line back to 0.
                case 24:
                    WriteToLog("Latch and reset data");
                    mSetLatchClockHigh();
                    break;
                case 25:
                    mSetLatchClockLowAndResetData();
                    break;
                // Only the direct lines are packed here. Mask 0x20CF covers bits 0-3, 6, 7 and 13,
                // so the shift-register bits 10-12 are left out of this write. Example: PASS2=1
                // and RA=1 give 0x0002 | 0x0004 = 0x0006.
                case 26:
                    // Set and clear GPIO lines
                    WriteToLog("Writing lines that don't use the shift register");
                    ValueToWrite = 0;
                    ValueToWrite |= (UInt16)ValuesNextWrite[SettingsIndexGpio0Pass1];
                    ValueToWrite |= (UInt16)(ValuesNextWrite[SettingsIndexGpio1Pass2] << WriteWordIndexGpio1);
                    ValueToWrite |= (UInt16)(ValuesNextWrite[SettingsIndexGpio2Ra] << WriteWordIndexGpio2);
                    ValueToWrite |= (UInt16)(ValuesNextWrite[SettingsIndexGpio3Vconn] << WriteWordIndexGpio3);
                    ValueToWrite |= (UInt16)(ValuesNextWrite[SettingsIndexGpio4VcLd] << WriteWordIndexGpio4);
                    ValueToWrite |= (UInt16)(ValuesNextWrite[SettingsIndexGpio5Vbus] << WriteWordIndexGpio5);
                    ValueToWrite |= (UInt16)(ValuesNextWrite[SettingsIndexGpio9Cc12] << WriteWordIndexGpio9);
                    MaskToUse = 0x20CF;
                    break;
                // The loading pass repeats the clearing pass's timing but takes S6 to S0 from
                // ValuesNextWrite, again after a zero MSB bit, so S0 is the last bit shifted in.
                case 27:
                    WriteToLog("Writing real values to the shift register");
                    WriteToLog("MSB");
                    mWriteDataForShiftRegister(0);
                    break;
                case 28:
                    mSetShiftClockHigh();
                    break;
                case 29:
                    mSetShiftClockLow();
                    break;
                case 30:
                    var s6 = ValuesNextWrite[SettingsIndexS6Sw2];
                    WriteToLog("S6 Swap_CC2 = " + s6);
                    mWriteDataForShiftRegister(s6);
                    break;
                case 31:
                    mSetShiftClockHigh();
                    break;
                case 32:
                    mSetShiftClockLow();
                    break;
                case 33:
                    var s5 = ValuesNextWrite[SettingsIndexS5Sw1];
                    WriteToLog("S5 Swap_CC1 = " + s5);
                    mWriteDataForShiftRegister(s5);
                    break;
                case 34:
                    mSetShiftClockHigh();
                    break;
                case 35:
                    mSetShiftClockLow();
                    break;
                case 36:
                    var s4 = ValuesNextWrite[SettingsIndexS4Sbu];
                    WriteToLog("S4 SBU_sel = " + s4);
                    mWriteDataForShiftRegister(s4);
                    break;
                case 37:
                    mSetShiftClockHigh();
                    break;
                case 38:
                    mSetShiftClockLow();
                    break;
                case 39:
                    var s3 = ValuesNextWrite[SettingsIndexS3Dfp];
                    WriteToLog("S3 DFP = " + s3);
                    mWriteDataForShiftRegister(s3);
                    break;
                case 40:
                    mSetShiftClockHigh();
                    break;
                case 41:
                    mSetShiftClockLow();
                    break;
                case 42:
                    var s2 = ValuesNextWrite[SettingsIndexS2Ufp];
                    WriteToLog("S2 UFP = " + s2);
                    mWriteDataForShiftRegister(s2);
                    break;
                case 43:
                    mSetShiftClockHigh();
                    break;
                case 44:
                    mSetShiftClockLow();
                    break;
                case 45:
                    var s1 = ValuesNextWrite[SettingsIndexS1Res2];
                    WriteToLog("S1 Res_CC2 = " + s1);
                    mWriteDataForShiftRegister(s1);
                    break;
                case 46:
                    mSetShiftClockHigh();
                    break;
                case 47:
                    mSetShiftClockLow();
                    break;
                case 48:
                    var s0 = ValuesNextWrite[SettingsIndexS0Res1];
                    WriteToLog("S0 Res_CC1 = " + s0);
                    mWriteDataForShiftRegister(s0);
                    break;
                case 49:
                    mSetShiftClockHigh();
                    break;
                case 50:
                    mSetShiftClockLow();
                    break;
                // Latch clock high and then low closes the loading pass, with the data line
                // returned to 0.
                case 51:
                    WriteToLog("Latch and reset data");
                    mSetLatchClockHigh();
                    break;
                case 52:
                    mSetLatchClockLowAndResetData();
                    break;
                // Any step after 52 only marks completion and leaves ValueToWrite and MaskToUse as
                // step 52 set them.
                default:
                    IsWriteSequenceComplete = true;
                    break;
            }
        }

        /// <summary>
        /// Copies CC1/2 and all S lines, adding to the base class copy of the other six lines.
        /// </summary>
        protected override void UpdateLastWriteCacheLp()
        {
            Gpio9Cc12LastWrite = Gpio9Cc12NextWrite;
            S0Res1LastWrite = S0Res1NextWrite;
            S1Res2LastWrite = S1Res2NextWrite;
            S2UfpLastWrite = S2UfpNextWrite;
            S3DfpLastWrite = S3DfpNextWrite;
            S4SbuLastWrite = S4SbuNextWrite;
            S5Sw1LastWrite = S5Sw1NextWrite;
            S6Sw2LastWrite = S6Sw2NextWrite;
        }

        /// <summary>
        /// Restores CC1/2 and all S lines; the base class restores the other six.
        /// </summary>
        protected override void RestoreNextWriteCacheToLastWriteCacheLp()
        {
            Gpio9Cc12NextWrite = Gpio9Cc12LastWrite;
            S0Res1NextWrite = S0Res1LastWrite;
            S1Res2NextWrite = S1Res2LastWrite;
            S2UfpNextWrite = S2UfpLastWrite;
            S3DfpNextWrite = S3DfpLastWrite;
            S4SbuNextWrite = S4SbuLastWrite;
            S5Sw1NextWrite = S5Sw1LastWrite;
            S6Sw2NextWrite = S6Sw2LastWrite;
        }

        /// <summary>
        /// Handles CC1/2 at index 6 and S0-S6 at indexes 7-13; other indexes are ignored.
        /// </summary>
        public override void ToggleNextWriteValueLp(int lineNumber, int newValue)
        {
            switch (lineNumber)
            {
                case SettingsIndexGpio9Cc12:
                    Gpio9Cc12NextWrite = newValue;
                    break;
                case SettingsIndexS0Res1:
                    S0Res1NextWrite = newValue;
                    break;
                case SettingsIndexS1Res2:
                    S1Res2NextWrite = newValue;
                    break;
                case SettingsIndexS2Ufp:
                    S2UfpNextWrite = newValue;
                    break;
                case SettingsIndexS3Dfp:
                    S3DfpNextWrite = newValue;
                    break;
                case SettingsIndexS4Sbu:
                    S4SbuNextWrite = newValue;
                    break;
                case SettingsIndexS5Sw1:
                    S5Sw1NextWrite = newValue;
                    break;
                case SettingsIndexS6Sw2:
                    S6Sw2NextWrite = newValue;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Collects every forbidden combination among the pending values and returns true with an
        /// empty message only when none is found.
        /// </summary>
        public override bool ValidateNextWriteCache(out string errorMessage)
        {
            var errorMessagePrefix = "These may not be high simultaneously: ";
            var invalidCombinationsFound = new List<string>();

            // RA cannot be on with RES1 or RES2
            if (Gpio2RaNextWrite == 1 && S0Res1NextWrite == 1 && Gpio9Cc12NextWrite == 1)
            {
                invalidCombinationsFound.Add(ControlLineDisplayableNames[3] + " and " +
                    ControlLineDisplayableNames[7] + " and " + ControlLineDisplayableNames[6]);
            }
            if (Gpio2RaNextWrite == 1 && S1Res2NextWrite == 1 && Gpio9Cc12NextWrite == 0)
            {
                invalidCombinationsFound.Add(ControlLineDisplayableNames[3] + " and " +
                    ControlLineDisplayableNames[8] + " and " + ControlLineDisplayableNames[6]);
            }

            // UFP and DFP can't both be on
            if (S2UfpNextWrite == 1 && S3DfpNextWrite == 1)
            {
                invalidCombinationsFound.Add(ControlLineDisplayableNames[9] + " and " +
                    ControlLineDisplayableNames[10]);
            }

            // PASS1 and PASS2 don't work with SW1 and SW2
            if (Gpio0Pass1NextWrite == 1 && S5Sw1NextWrite == 1)
            {
                invalidCombinationsFound.Add(ControlLineDisplayableNames[1] + " and " +
                    ControlLineDisplayableNames[12]);
            }
            if (Gpio0Pass1NextWrite == 1 && S6Sw2NextWrite == 1)
            {
                invalidCombinationsFound.Add(ControlLineDisplayableNames[1] + " and " +
                    ControlLineDisplayableNames[13]);
            }
            if (Gpio1Pass2NextWrite == 1 && S5Sw1NextWrite == 1)
            {
                invalidCombinationsFound.Add(ControlLineDisplayableNames[2] + " and " +
                    ControlLineDisplayableNames[12]);
            }
            if (Gpio1Pass2NextWrite == 1 && S6Sw2NextWrite == 1)
            {
                invalidCombinationsFound.Add(ControlLineDisplayableNames[2] + " and " +
                    ControlLineDisplayableNames[13]);
            }

            // RES1 and RES2 can't both be on
            if (S0Res1NextWrite == 1 && S1Res2NextWrite == 1)
            {
                invalidCombinationsFound.Add(ControlLineDisplayableNames[7] + " and " +
                    ControlLineDisplayableNames[8]);
            }

            if (invalidCombinationsFound.Count == 0)
            {
                errorMessage = string.Empty;
                return true;
            }

            // Uses the same message format as the single-word model; for example, UFP and DFP both
            // at 1 give "These may not be high simultaneously: (UFP and DFP)".
            errorMessage = invalidCombinationsFound.Aggregate(
                errorMessagePrefix, (current, s) => current + "(" + s + ") or ");
            errorMessage = errorMessage.TrimEnd(' ', 'o', 'r');
            return false;
        }

        /// <summary>
        /// Prepares the data step of one shift-register bit. The bit goes to bit 10, and the word
        /// holds 0 at both clock bits, which the mask also includes. Example: data 1 gives
        /// ValueToWrite 0x0400 and MaskToUse 0x1C00; data 0 gives 0x0000 with the same mask.
        /// </summary>
        private void mWriteDataForShiftRegister(int data)
        {
            // Set data, clear clocks
            ValueToWrite = 0;
            ValueToWrite |= (UInt16)(data << WriteWordBitIndexShiftData);

            // Set mask for writing
            MaskToUse = 0;
            MaskToUse |= 1 << WriteWordBitIndexShiftData;
            MaskToUse |= 1 << WriteWordBitIndexShiftClock;
            MaskToUse |= 1 << WriteWordBitIndexLatchClock;
        }

        /// <summary>
        /// Only the shift clock is in the mask (value 0x0800, mask 0x0800), so the data bit set by
        /// the previous step is left out of this write.
        /// </summary>
        private void mSetShiftClockHigh()
        {
            ValueToWrite = 0;
            ValueToWrite |= 1 << WriteWordBitIndexShiftClock;

            // Set mask for writing
            MaskToUse = 0;
            MaskToUse |= 1 << WriteWordBitIndexShiftClock;
        }

        /// <summary>
        /// Lowers only the shift clock: value 0 with mask 0x0800.
        /// </summary>
        private void mSetShiftClockLow()
        {
            ValueToWrite = 0;

            // Set mask for writing
            MaskToUse = 0;
            MaskToUse |= 1 << WriteWordBitIndexShiftClock;
        }

        /// <summary>
        /// Raises only the latch clock: value 0x1000 with mask 0x1000.
        /// </summary>
        private void mSetLatchClockHigh()
        {
            ValueToWrite = 0;
            ValueToWrite |= 1 << WriteWordBitIndexLatchClock;

            // Set mask for writing
            MaskToUse = 0;
            MaskToUse |= 1 << WriteWordBitIndexLatchClock;
        }

        /// <summary>
        /// Writes 0 to both the data and latch bits (mask 0x1400) and leaves the shift clock out,
        /// so each pass ends with the data line low.
        /// </summary>
        private void mSetLatchClockLowAndResetData()
        {
            ValueToWrite = 0;

            // Set mask for writing
            MaskToUse = 0;
            MaskToUse |= 1 << WriteWordBitIndexShiftData;
            MaskToUse |= 1 << WriteWordBitIndexLatchClock;
        }

        /// <summary>
        /// Decides whether the clearing pass runs. It does when either cache has never been filled
        /// (as on the first write), when PASS1 or PASS2 changes, when RES1 or RES2 was high in the
        /// last write, or when SW1 or SW2 changes. Otherwise the sequence goes straight to the
        /// direct-line word and the loading pass. A change to UFP, DFP, SBU or a base line other
        /// than PASS1/PASS2, or a RES line going from 0 to 1, does not force the clearing pass on
        /// its own.
        /// </summary>
        private bool mAreLinesChangingThatRequireShiftRegisterPresetLp()
        {
            if (!NextWriteCacheValid || !LastWriteCacheValid)
            {
                return true;
            }
            if (Gpio0Pass1NextWrite != Gpio0Pass1LastWrite)
            {
                return true;
            }
            if (Gpio1Pass2NextWrite != Gpio1Pass2LastWrite)
            {
                return true;
            }
            if (S0Res1LastWrite == 1 || S1Res2LastWrite == 1)
            {
                return true;
            }
            if (S5Sw1NextWrite != S5Sw1LastWrite)
            {
                return true;
            }
            if (S6Sw2NextWrite != S6Sw2LastWrite)
            {
                return true;
            }
            return false;
        }
    }
}
