/*
 * Configures a motion detector input whose number of input channels follows its input mode, with
 * one input and no outputs by default. Setting InputMode sets NumberOfInputs before the mode is
 * stored. PortCount reports that channel count, and PortPadding tells the two two-channel modes
 * apart. Logic blocks read these values through IIoMotionInputHardware.
 */
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;
using MeldaRo.ProjectConfiguration.Target;
using MeldaRo.ProjectConfiguration.Target.Gateway;
using MeldaRo.Gui.Interfaces;

namespace MeldaRo.ProjectConfiguration.IoConfiguration
{
    /// <summary>
    ///   Special input hardware for motion detectors
    /// </summary>
    public class ConfigurationItemInputMotionHardware : ConfigurationItemInputHardware,
        IIoMotionInputHardware
    {
        #region Fields
        /// <summary>
        /// Fixed CPU port index bounds, only read through MinCPUPortIndex and MaxCPUPortIndex and
        /// never changed in this class.
        /// </summary>
        private int myMinCPUPortIndex = 12;
        private int myMaxCPUPortIndex = 15;
        #endregion

        #region Constructors
        public ConfigurationItemInputMotionHardware()
        {
            // Default setting
            NumberOfInputs = 1;
            NumberOfOutputs = 0;
        }
        #endregion

        #region Properties
        /// <summary>
        ///   The pin type
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.IoConfiguration_Type)]
        [DisplayType(DisplayTypes.ReadOnlyString, 0)]
        [SerializationType]
        public override InputModes InputMode
        {
            get
            {
                return base.InputMode;
            }
            set
            {
                // Modes not listed keep the previous NumberOfInputs; the antivalent one-channel
                // mode still uses two inputs.
                switch (value)
                {
                    case InputModes.Motion_1Channel:
                        NumberOfInputs = 1;
                        break;
                    case InputModes.Motion_1ChannelAntivalent:
                    case InputModes.Motion_2Channel:
                        NumberOfInputs = 2;
                        break;
                    case InputModes.Motion_4Channel:
                        NumberOfInputs = 4;
                        break;
                }
                base.InputMode = value;
            }
        }

        public int MinCPUPortIndex
        {
            get
            {
                return myMinCPUPortIndex;
            }
        }

        public int MaxCPUPortIndex
        {
            get
            {
                return myMaxCPUPortIndex;
            }
        }

        public int PortCount
        {
            get
            {
                // Same value as NumberOfInputs, so 1, 2 or 4 for the motion modes.
                return NumberOfInputs;
            }
        }

        /// <summary>
        ///   CAUTION:
        ///   Except for double channel hardware port padding is 0
        ///   Currently there is no other way to separate signals based on 1/2/4-channel
        ///   hardware input sets.
        /// </summary>
        public override int PortPadding
        {
            get
            {
                // Motion_1ChannelAntivalent and Motion_2Channel both give a PortCount of 2; only
                // Motion_2Channel yields padding 1, which lets a consumer tell them apart.
                return InputMode == InputModes.Motion_2Channel
                                                 ? 1
                                                 : 0;
            }
        }
        #endregion
    }
}
