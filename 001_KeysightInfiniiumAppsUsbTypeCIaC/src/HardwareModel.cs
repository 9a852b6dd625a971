/*
 * Holds the desired and last-applied states of a set of on/off control lines and turns them, one
 * step at a time, into a value word and a mask for a GPIO write. Each line has a NextWrite value
 * and a LastWrite value. NextWrite is filled from an OperationModel or flipped by index. LastWrite
 * is copied from NextWrite after a write, and RestoreNextWriteCacheToLastWriteCache undoes pending
 * edits. InitializeWriteSequence resets the step counter and prepares the first
 * ValueToWrite/MaskToUse pair; each further IncrementWriteSequenceLp call prepares the next pair
 * until IsWriteSequenceComplete turns true. Subclasses add their own lines, value order and
 * sequence through the abstract ...Lp members.
 */
using System;
using System.Collections.Generic;

namespace Keysight.Infiniium.Apps.UsbTypeCIaController.CP2110Driver
{
    internal abstract class HardwareModel
    {
        /// <summary>
        /// Positions of each line in ControlLineSettings, ValuesNextWrite, ValuesLastWrite and the
        /// display lists; subclasses continue from 7. VBUS comes first at 0, so this order differs
        /// from the GPIO numbering.
        /// </summary>
        internal const int SettingsIndexGpio5Vbus = 0;
        protected const int SettingsIndexGpio0Pass1 = 1;
        protected const int SettingsIndexGpio1Pass2 = 2;
        protected const int SettingsIndexGpio2Ra = 3;
        protected const int SettingsIndexGpio3Vconn = 4;
        protected const int SettingsIndexGpio4VcLd = 5;
        protected const int SettingsIndexGpio9Cc12 = 6;

        /// <summary>
        /// Bit positions of each GPIO in the 16-bit write word. Bits 4, 5, 8 and 9 are skipped, so
        /// GPIO4 sits at bit 6 and GPIO9 at bit 13.
        /// </summary>
        protected const int WriteWordIndexGpio0 = 0;
        protected const int WriteWordIndexGpio1 = 1;
        protected const int WriteWordIndexGpio2 = 2;
        protected const int WriteWordIndexGpio3 = 3;
        protected const int WriteWordIndexGpio4 = 6;
        protected const int WriteWordIndexGpio5 = 7;
        protected const int WriteWordIndexGpio6 = 10;
        protected const int WriteWordIndexGpio7 = 11;
        protected const int WriteWordIndexGpio8 = 12;
        protected const int WriteWordIndexGpio9 = 13;

        /// <summary>
        /// The callback is kept for WriteToLog, which always passes true as its second argument.
        /// </summary>
        protected HardwareModel(Action<string, bool> writeToLog)
        {
            mWriteToLog = writeToLog;
        }

        public int Gpio0Pass1NextWrite { get; private set; } = 0;
        public int Gpio0Pass1LastWrite { get; private set; } = 0;
        public int Gpio1Pass2NextWrite { get; private set; } = 0;
        public int Gpio1Pass2LastWrite { get; private set; } = 0;
        public int Gpio2RaNextWrite { get; private set; } = 0;
        public int Gpio2RaLastWrite { get; private set; } = 0;
        public int Gpio3VconnNextWrite { get; private set; } = 0;
        public int Gpio3VconnLastWrite { get; private set; } = 0;
        public int Gpio4VcLdNextWrite { get; private set; } = 0;
        public int Gpio4VcLdLastWrite { get; private set; } = 0;
        public int Gpio5VbusNextWrite { get; private set; } = 0;
        public int Gpio5VbusLastWrite { get; private set; } = 0;
        /// <summary>
        /// Unlike the other base lines, CC1/2 is copied and restored only by the subclasses' ...Lp
        /// overrides, which is why these setters are protected.
        /// </summary>
        public int Gpio9Cc12NextWrite { get; protected set; }
        public int Gpio9Cc12LastWrite { get; protected set; }
        private Action<string, bool> mWriteToLog { get; set; }
        public bool IsWriteSequenceComplete { get; protected set; } = false;
        public int NumSettings { get; protected set; }
        /// <summary>
        /// Step the next IncrementWriteSequenceLp call prepares; subclasses switch on it and
        /// post-increment it.
        /// </summary>
        protected int WriteSequenceStep { get; set; } = 0;
        /// <summary>
        /// Set together at every step; the subclasses put into MaskToUse each bit the step drives,
        /// including bits it writes as zero.
        /// </summary>
        public UInt16 ValueToWrite { get; protected set; }
        public UInt16 MaskToUse { get; protected set; }
        /// <summary>
        /// Set true once a cache is filled, restored or updated; nothing shown sets them false, so
        /// they only tell whether each cache has been filled at least once.
        /// </summary>
        protected bool NextWriteCacheValid { get; private set; }
        protected bool LastWriteCacheValid { get; private set; }
        /// <summary>
        /// Each getter builds a new array or list in SettingsIndex order, so changing the result
        /// does not touch the cached values.
        /// </summary>
        public abstract int[] ValuesNextWrite { get; }
        public abstract int[] ValuesLastWrite { get; }
        public abstract List<string> ControlLineDisplayableNames { get; }
        public abstract List<string> ControlLineDisplayableIds { get; }

        /// <summary>
        /// Copies each non-null setting into the matching NextWrite value and leaves lines with a
        /// null setting unchanged, so a model can update only some lines. ControlLineSettings needs
        /// at least seven entries here, plus the ones the subclass reads.
        /// </summary>
        internal void UpdateNextWriteCache(OperationModel model)
        {
            var values = model.ControlLineSettings;
            if (values[SettingsIndexGpio0Pass1] != null)
            {
                Gpio0Pass1NextWrite = (int)values[SettingsIndexGpio0Pass1];
            }
            if (values[SettingsIndexGpio1Pass2] != null)
            {
                Gpio1Pass2NextWrite = (int)values[SettingsIndexGpio1Pass2];
            }
            if (values[SettingsIndexGpio2Ra] != null)
            {
                Gpio2RaNextWrite = (int)values[SettingsIndexGpio2Ra];
            }
            if (values[SettingsIndexGpio3Vconn] != null)
            {
                Gpio3VconnNextWrite = (int)values[SettingsIndexGpio3Vconn];
            }
            if (values[SettingsIndexGpio4VcLd] != null)
            {
                Gpio4VcLdNextWrite = (int)values[SettingsIndexGpio4VcLd];
            }
            if (values[SettingsIndexGpio5Vbus] != null)
            {
                Gpio5VbusNextWrite = (int)values[SettingsIndexGpio5Vbus];
            }
            if (values[SettingsIndexGpio9Cc12] != null)
            {
                Gpio9Cc12NextWrite = (int)values[SettingsIndexGpio9Cc12];
            }
            // Subclass lines are read before the cache is marked valid.
            UpdateNextWriteCacheLp(model);
            NextWriteCacheValid = true;
        }

        protected abstract void UpdateNextWriteCacheLp(OperationModel model);

        /// <summary>
        /// The step counter is reset and the first step's ValueToWrite and MaskToUse are prepared
        /// at once, so they can be read as soon as this returns.
        /// </summary>
        internal void InitializeWriteSequence()
        {
            WriteSequenceStep = 0;
            IsWriteSequenceComplete = false;
            InitializeWriteSequenceLp();
            IncrementWriteSequenceLp();
        }

        /// <summary>
        /// Runs after the counter reset and before the first step is prepared, so an override can
        /// pick the sequence path.
        /// </summary>
        internal virtual void InitializeWriteSequenceLp()
        {
            // This is intended to be overriden if needed
        }

        internal abstract void IncrementWriteSequenceLp();

        /// <summary>
        /// Records the pending values as the last written ones. It also sets LastWriteCacheValid,
        /// which the shift-register model checks before it can skip its clearing pass.
        /// </summary>
        public void UpdateLastWriteCache()
        {
            Gpio0Pass1LastWrite = Gpio0Pass1NextWrite;
            Gpio1Pass2LastWrite = Gpio1Pass2NextWrite;
            Gpio2RaLastWrite = Gpio2RaNextWrite;
            Gpio3VconnLastWrite = Gpio3VconnNextWrite;
            Gpio4VcLdLastWrite = Gpio4VcLdNextWrite;
            Gpio5VbusLastWrite = Gpio5VbusNextWrite;
            UpdateLastWriteCacheLp();
            LastWriteCacheValid = true;
        }

        protected abstract void UpdateLastWriteCacheLp();

        /// <summary>
        /// Copies every last-written value back over pending edits. Before any UpdateLastWriteCache
        /// call, this sets all lines to their initial zeros.
        /// </summary>
        public void RestoreNextWriteCacheToLastWriteCache()
        {
            Gpio0Pass1NextWrite = Gpio0Pass1LastWrite;
            Gpio1Pass2NextWrite = Gpio1Pass2LastWrite;
            Gpio2RaNextWrite = Gpio2RaLastWrite;
            Gpio3VconnNextWrite = Gpio3VconnLastWrite;
            Gpio4VcLdNextWrite = Gpio4VcLdLastWrite;
            Gpio5VbusNextWrite = Gpio5VbusLastWrite;
            RestoreNextWriteCacheToLastWriteCacheLp();
            NextWriteCacheValid = true;
        }

        protected abstract void RestoreNextWriteCacheToLastWriteCacheLp();

        /// <summary>
        /// Flips one line by its settings index: any nonzero value becomes 0 and 0 becomes 1. Index
        /// 6 (CC1/2) and subclass indexes go to ToggleNextWriteValueLp. An index past the end of
        /// ValuesNextWrite throws IndexOutOfRangeException from the array read.
        /// </summary>
        public virtual void ToggleNextWriteValue(int lineNumber)
        {
            int newValue = (ValuesNextWrite[lineNumber] != 0) ? 0 : 1;

            switch (lineNumber)
            {
                case SettingsIndexGpio0Pass1:
                    Gpio0Pass1NextWrite = newValue;
                    break;
                case SettingsIndexGpio1Pass2:
                    Gpio1Pass2NextWrite = newValue;
                    break;
                case SettingsIndexGpio2Ra:
                    Gpio2RaNextWrite = newValue;
                    break;
                case SettingsIndexGpio3Vconn:
                    Gpio3VconnNextWrite = newValue;
                    break;
                case SettingsIndexGpio4VcLd:
                    Gpio4VcLdNextWrite = newValue;
                    break;
                case SettingsIndexGpio5Vbus:
                    Gpio5VbusNextWrite = newValue;
                    break;
                default:
                    ToggleNextWriteValueLp(lineNumber, newValue);
                    break;
            }
        }

        public abstract void ToggleNextWriteValueLp(int lineNumber, int newValue);

        protected void WriteToLog(string message)
        {
            mWriteToLog(message, true);
        }

        /// <summary>
        /// Returns false with a message when the pending values hold a combination the subclass
        /// forbids.
        /// </summary>
        public abstract bool ValidateNextWriteCache(out string errorMessage);
    }
}
