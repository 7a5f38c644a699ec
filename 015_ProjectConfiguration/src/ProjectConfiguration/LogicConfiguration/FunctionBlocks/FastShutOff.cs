/*
 * Two view models for the fast shut-off function block: one with eight monitored inputs, and one
 * with seven monitored inputs plus a bypass input. Each constructor creates its ports in a fixed
 * order and then calls OnNumberOfIOsChanged. VariableNumberOfInputs backs the settings slider, and
 * its setter runs inside AddToUndoManagerAndCompile. IsPortConnectionAllowed is checked for each
 * wiring attempt. It lets non-input ports through and only accepts a monitored input when its
 * target is an unused hardware input on an SDIO-capable module. That module must also match
 * SdioModule once SdioModule is set.
 */
#region Using Directives

using System.Linq;
using MeldaRo.Communication.Interfaces;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.HardwareConfiguration;
using MeldaRo.ProjectConfiguration.HardwareConfiguration.CPUs;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration.Ports;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Serialization;
using MeldaRo.Tools;

#endregion

// ReSharper disable once CheckNamespace
namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
    #region FastShutOffViewModel    

    /// <summary>
    /// <see cref="FastShutOffBaseViewModel{TRestartBase}"/> for Fast Shut Off function block
    /// </summary>
    public sealed class FastShutOffViewModel : FastShutOffBaseViewModel<FastShutOffConfig>
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FastShutOffViewModel"/> class.
        /// </summary>
        public FastShutOffViewModel()
            : base(8)
        {
            // The value passed to the base, 8, equals the number of monitored inputs created here.
            // Inputs 2 to 8 are created with isInvertible set to false.
            AddInput("PortInput1", isEnabled: false);
            AddInput("PortInput2", false, isInvertible: false);
            AddInput("PortInput3", false, isInvertible: false);
            AddInput("PortInput4", false, isInvertible: false);
            AddInput("PortInput5", false, isInvertible: false);
            AddInput("PortInput6", false, isInvertible: false);
            AddInput("PortInput7", false, isInvertible: false);
            AddInput("PortInput8", false, isInvertible: false);
            AddOutput("PortStatus", isEnabled: false);
            OnNumberOfIOsChanged();
        }

        #endregion

        #region properties

        #region public

        /// <summary>
        ///     Number of Requirementsblocks
        /// </summary>
        /// <remarks>
        ///     Editable range: [1,8]
        /// </remarks>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Settings), DisplayType(DisplayTypes.IntSlider, 0, 1, 8, 1, ResourceName = "Inputs")]
        public override int VariableNumberOfInputs
        {
            // The setter asks PortReducer to change the ports before it stores the new count in
            // NumberOfInputs. With the slider range [1,8], a value of 3 reduces the block to three
            // inputs.
            get { return NumberOfInputs; }
            set { AddToUndoManagerAndCompile(VariableNumberOfInputs, value, () => { PortReducer.ChangeNumberOfInputs(value); NumberOfInputs = value; OnPropertyAndProjectCrcChanged(); }); }
        }

        #endregion

        #region protected

        /// <summary>
        /// Ports that are not inputs are accepted at once, and the hardware rules apply only to
        /// inputs. The cast of toPort to IConfigurationItemPort is direct, and only a
        /// HardwareItemInputLogic provider passes. The same IO may not be connected twice. The
        /// module must implement IIoModuleSdio. While SdioModule is null, any SDIO module is
        /// accepted; after that, only that same module is.
        /// </summary>
        public override bool IsPortConnectionAllowed(IPort ownPort, IPort toPort)
        {
            var ownInputPort = ownPort as IConfigurationItemInputPort;
            if (ownInputPort == null)
            {
                return true;
            }

            if (!(((IConfigurationItemPort)toPort).PortProvider is HardwareItemInputLogic hardwareItemIoLogic))
            {
                return false;
            }

            var ioContainer = (IConfigurationItemIo)hardwareItemIoLogic.Factory;
            if (ConnectedIos.Contains(ioContainer))
            {
                return false;
            }

            if (!(ioContainer.IoContainer.ConfigurationItemHardwareModule is IIoModuleSdio ioModuleSdio))
            {
                return false;
            }

            // A null SdioModule means no module is bound yet, so the first valid connection is not
            // limited to any particular module.
            if (SdioModule != ioModuleSdio && SdioModule != null)
            {
                return false;
            }

            return true;
        }

        #endregion

        #endregion

    }

    #endregion

    #region FastShutOffBypassViewModel    

    /// <summary>
    /// <see cref="FastShutOffBaseViewModel{TRestartBase}"/> for Fast Shut Off function block containing inputs 1 - 7 and a bypass
    /// </summary>
    public sealed class FastShutOffBypassViewModel : FastShutOffBaseViewModel<FastShutOffBypassConfig>
    {
        /// <summary>
        /// Zero-based index of the bypass input, which is the eighth port added in the constructor.
        /// It is also the count of monitored inputs that the setter loops over.
        /// </summary>
        private const int BypassIndex = 7;

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FastShutOffBypassViewModel"/> class.
        /// </summary>
        public FastShutOffBypassViewModel() : base(BypassIndex)
        {
            AddInput("PortInput1", isEnabled: false);
            AddInput("PortInput2", false, isInvertible: false);
            AddInput("PortInput3", false, isInvertible: false);
            AddInput("PortInput4", false, isInvertible: false);
            AddInput("PortInput5", false, isInvertible: false);
            AddInput("PortInput6", false, isInvertible: false);
            AddInput("PortInput7", false, isInvertible: false);
            // Added last so that it sits at Inputs[BypassIndex], the position
            // IsPortConnectionAllowed compares against.
            AddInput("Bypass", true, "PortBypass");

            AddOutput("PortStatus", isEnabled: false);
            OnNumberOfIOsChanged();
        }

        #endregion
        #region override properties

        /// <inheritdoc />
        public override bool FastShutOffBypassEnable => true;

        #endregion

        #region properties

        #region public

        /// <summary>
        ///     Number of Requirementsblocks
        /// </summary>
        /// <remarks>
        ///     Editable range: [1,7]
        /// </remarks>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Settings), DisplayType(DisplayTypes.IntSlider, 0, 1, 7, 1, ResourceName = "Inputs")]
        public override int VariableNumberOfInputs
        {
            // One is subtracted so the bypass port is left out of the count shown on the slider;
            // for example, NumberOfInputs 8 shows 7.
            get { return NumberOfInputs - 1; }
            // Only indices 0 to 6 are touched, so the bypass at index 7 keeps its state. A value
            // of 3 enables indices 0, 1 and 2 and disables 3 to 6. Unlike the plain variant, this
            // setter does not assign NumberOfInputs; it raises OnNumberOfIOsChanged instead.
            set { AddToUndoManagerAndCompile(VariableNumberOfInputs, value, () => { PortReducer.ChangeNumberOfInputs(value); for (uint i = 0; i < BypassIndex; i++) { SetInputEnabled(i, i < value); } OnNumberOfIOsChanged(); OnPropertyAndProjectCrcChanged(); }); }
        }

        #endregion

        #region protected

        public override bool IsPortConnectionAllowed(IPort ownPort, IPort toPort)
        {
            var ownInputPort = ownPort as IConfigurationItemInputPort;
            // The bypass input skips every hardware and module check below.
            if (ownInputPort == null || Inputs[BypassIndex] == ownInputPort)
            {
                return true;
            }

            if (!(((IConfigurationItemPort)toPort).PortProvider is HardwareItemInputLogic hardwareItemIoLogic))
            {
                return false;
            }

            var ioContainer = (IConfigurationItemIo)hardwareItemIoLogic.Factory;
            if (ConnectedIos.Contains(ioContainer))
            {
                // io number is multiple used
                return false;
            }

            // Only IoModuleSdioV2ViewModel and CpuBaseViewModel modules are accepted, which is
            // narrower than the plain variant's check against any IIoModuleSdio.
            var module = ioContainer.IoContainer.ConfigurationItemHardwareModule;
            IIoModuleSdio ioModuleSdio = module as IoModuleSdioV2ViewModel;
            ioModuleSdio = ioModuleSdio ?? module as CpuBaseViewModel;
            if (ioModuleSdio == null)
            {
                return false;
            }

            if (SdioModule != ioModuleSdio && SdioModule != null)
            {
                return false;
            }

            return true;
        }

        #endregion

        #endregion

    }

    #endregion
}
