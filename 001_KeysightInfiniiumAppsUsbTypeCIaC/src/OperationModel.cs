/*
 * Holds one control-line operation: its full or partial identity, display strings, and separate
 * settings arrays for LP1 (10 GPIO lines) and LP2 (14 control lines). Accessors that depend on the
 * board pick the LP2 or LP1 member according to IsConnectedBoardLp2, and empty LP1 CC status
 * strings fall back to the LP2 routing strings. Driver scans its models with IsValid,
 * IsVBusConfiguration and HasSettings to find the one whose settings match a set of line values,
 * returning the None model when none matches.
 */
using System;
using System.ComponentModel;


namespace Keysight.Infiniium.Apps.UsbTypeCIaController.CP2110Driver
{
 [Browsable(false)]
    public class OperationModel
    {
        private string mCcStatusLp1Primary;
        private string mCcStatusLp1AlternatePart1;
        private string mCcStatusLp1AlternatePart2;

        //Constructor
        internal OperationModel()
        {
			// Both IDs start as None, so IsPartial is false and DisplayableID gives the name of
			// None; DisplayableName stays null, which keeps IsValid false until a name is set.
			ID = ControlLineOperation.None;
			PartialID = PartialControlLineOperation.None;
			CcStatusLp1Primary = CcStatusLp1AlternatePart1 = CcStatusLp1AlternatePart2 = CcRoutingStatusLp2Primary = CcRoutingStatusLp2AlternatePart1 = CcRoutingStatusLp2AlternatePart2 = CcSbuStatus = CcVconnStatus = string.Empty;
			// One empty array is assigned to both settings properties; its zero length makes
			// IsValid fail and makes HasSettings return false.
			GpioSettingsLp1 = ControlLineSettingsLp2 = (new int?[0]);
		}

        //Copy-Constructor
        internal OperationModel(OperationModel rhs)
        {
            ID = rhs.ID;
            PartialID = rhs.PartialID;
            DisplayableName = rhs.DisplayableName;
            // The LP1 status values are read through their getters, so an empty LP1 string on the
            // source is copied as the source's matching LP2 routing string rather than as empty.
            CcStatusLp1Primary = rhs.CcStatusLp1Primary;
            CcStatusLp1AlternatePart1 = rhs.CcStatusLp1AlternatePart1;
            CcStatusLp1AlternatePart2 = rhs.CcStatusLp1AlternatePart2;
            CcRoutingStatusLp2Primary = rhs.CcRoutingStatusLp2Primary;
            CcRoutingStatusLp2AlternatePart1 = rhs.CcRoutingStatusLp2AlternatePart1;
            CcRoutingStatusLp2AlternatePart2 = rhs.CcRoutingStatusLp2AlternatePart2;
            CcSbuStatus = rhs.CcSbuStatus;
            CcVconnStatus = rhs.CcVconnStatus;
            // The arrays are cloned so edits to the copy's settings never reach the source model.
            GpioSettingsLp1 = (int?[])rhs.GpioSettingsLp1.Clone();
            ControlLineSettingsLp2 = (int?[])rhs.ControlLineSettingsLp2.Clone();
            IsVBusConfiguration = rhs.IsVBusConfiguration;
            IsLp1Supported = rhs.IsLp1Supported;
            IsConnectedBoardLp2 = rhs.IsConnectedBoardLp2;
        }

        //Enum to identify which operation is supported
        internal ControlLineOperation ID { get; set; }

		//Enum to identify which partial operation is supported
		internal PartialControlLineOperation PartialID { get; set; }
		internal bool IsPartial
		{
			get
			{
				// True only when there is no full ID but a partial ID is set; a model with both
				// IDs set counts as a full operation.
				return ((ID == ControlLineOperation.None) && (PartialID != PartialControlLineOperation.None));
			}
		}

		//Display-able name of operation
		internal string DisplayableName { get; set; }

        //Display-able string of CC Status
        internal string CcStatusLp1Primary
        {
            get
            {
                // A null or empty LP1 value falls back to the LP2 routing text, so with LP1 "" and
                // LP2 "A" the getter returns "A".
                if (string.IsNullOrEmpty(mCcStatusLp1Primary))
                {
                    return CcRoutingStatusLp2Primary;
                }
                else
                {
                    return mCcStatusLp1Primary;
                }
            }
            set
            {
                mCcStatusLp1Primary = value;
            }
        }
        
        internal string CcStatusLp1AlternatePart1
        {
            get
            {
                // Same fallback as the primary status, but to the LP2 alternate part 1 text.
                if (string.IsNullOrEmpty(mCcStatusLp1AlternatePart1))
                {
                    return CcRoutingStatusLp2AlternatePart1;
                }
                else
                {
                    return mCcStatusLp1AlternatePart1;
                }
            }
            set
            {
                mCcStatusLp1AlternatePart1 = value;
            }
        }
        
        internal string CcStatusLp1AlternatePart2
        {
            get
            {
                // Same fallback as the primary status, but to the LP2 alternate part 2 text.
                if (string.IsNullOrEmpty(mCcStatusLp1AlternatePart2))
                {
                    return CcRoutingStatusLp2AlternatePart2;
                }
                else
                {
                    return mCcStatusLp1AlternatePart2;
                }
            }
            set
            {
                mCcStatusLp1AlternatePart2 = value;
            }
        }

        //Display-able string of CC Routing Status
        internal string CcRoutingStatusLp2Primary { get; set; }
        internal string CcRoutingStatusLp2AlternatePart1 { get; set; }
        internal string CcRoutingStatusLp2AlternatePart2 { get; set; }
        
        internal string CcSbuStatus { get; set; }
        internal string CcVconnStatus { get; set; }

        //GPIO settings
        internal int?[] GpioSettingsLp1 { get; set; }

        //Control line settings
        internal int?[] ControlLineSettingsLp2 { get; set; }

        //Is the operation a VBUS configuration
        internal bool IsVBusConfiguration { get; set; }

        //Is LP1 supported
        internal bool IsLp1Supported { get; set; }
        //Is Connected Controller Board LP2
        internal bool IsConnectedBoardLp2 { get; set; }

        internal string DisplayableID
        {
            get
            {
                // Gives the same text as ToString: the full ID's name when set, otherwise the
                // partial ID's name.
                if(ID != ControlLineOperation.None)
                {
                    return ID.ToString();
                }
                else
                {
                    return PartialID.ToString();
                }
            }
        }

        internal int?[] ControlLineSettings
        {
            get
            {
                // The array is chosen by the board flag alone, so an LP1 board gets
                // GpioSettingsLp1 even when that array is empty.
                if(IsConnectedBoardLp2)
                {
                    return ControlLineSettingsLp2;
                }
                else
                {
                    return GpioSettingsLp1;
                }
            }
        }



        internal string CcRoutingStatusPrimary
        {
            get
            {
                if(IsConnectedBoardLp2)
                {
                    return CcRoutingStatusLp2Primary;
                }
                else
                {
                    // For an LP1 board this goes through the LP1 getter, so it can still yield LP2
                    // routing text when the LP1 string is empty.
                    return CcStatusLp1Primary;
                }
            }
        }

        internal string CcRoutingStatusAlternatePart1
        {
            get
            {
                if (IsConnectedBoardLp2)
                {
                    return CcRoutingStatusLp2AlternatePart1;
                }
                else
                {
                    return CcStatusLp1AlternatePart1;
                }
            }
        }
        internal string CcRoutingStatusAlternatePart2
        {
            get
            {
                if (IsConnectedBoardLp2)
                {
                    return CcRoutingStatusLp2AlternatePart2;
                }
                else
                {
                    return CcStatusLp1AlternatePart2;
                }
            }
        }

        internal bool IsValid
        {
            get
            {
                // A model needs a name, an LP2 array of exactly 14 entries, and, when LP1 is
                // supported, an LP1 array of exactly 10 entries.
                if(string.IsNullOrEmpty(DisplayableName))
                {
                    return false;
                }

                if (IsLp1Supported)
                {
                    // The LP1 array is checked only for operations that support LP1; LP2-only
                    // models may leave it empty.
                    if (GpioSettingsLp1 == null || GpioSettingsLp1.Length != Driver.NumGpioLp1)
                    {
                        return false;
                    }
                }


                if (ControlLineSettingsLp2 == null || ControlLineSettingsLp2.Length != Driver.NumControlLinesLp2)
                {
                    return false;
                }

                return true;
            }
        }


        [Browsable(false)]
        public override string ToString()
        {
            if(ID != ControlLineOperation.None)
            {
                return ID.ToString();
            }
            else
            {
                return PartialID.ToString();
            }
        }

        [Browsable(false)]
        public bool HasSettings(int[] settings)
        {
            int?[] availableSettings;
            // The caller's array length selects which settings to compare: 10 values match against
            // the LP1 array, 14 against the LP2 array, and any other length matches nothing.
            if (settings.Length == Driver.NumGpioLp1)
            {
                availableSettings = GpioSettingsLp1;
            }
            else if(settings.Length == Driver.NumControlLinesLp2)
            {
                availableSettings = ControlLineSettingsLp2;
            }
            else
            {
                return false;
            }

            //Operation model is not valid
            if(availableSettings.Length == 0)
            {
                return false;
            }

            if (IsVBusConfiguration)
            {
                // A VBus configuration is identified by element 0 alone, with a null setting read
                // as 0; for example, a stored null matches a value of 0.
                return ((availableSettings[0] ?? 0) == settings[0]);
            }
            else
            {
                for (int i = 0; i < availableSettings.Length; i++)
                {
                    // The VBus line is skipped so a CC operation matches whatever the VBus line is
                    // set to, and each other entry must match, with null read as 0: stored {x,
                    // null, 1} matches values {v, 0, 1} for any v when index 0 is the VBus line.
                    if (i != (int)ControlLines.VBus)
                    {
                        if ((availableSettings[i] ?? 0) != settings[i])
                        {
                            return (false);
                        }
                    }
                }
            }
            return true;
        }        


    }

}
