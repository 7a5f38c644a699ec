/*
 * Contract for the settings of an input channel: debounce flags for each edge direction, target
 * input modes from the shared module definitions, and a test-output configuration with a way to
 * record each test output's validity and error text.
 */
namespace MeldaRo.ProjectConfiguration.Interfaces
{
    using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
    using MeldaRo.ProjectConfiguration.HardwareConfiguration;
    using static MeldaRo.ProjectConfiguration.Target.Shared.ModuleDefs;

    public interface IIoInputHardware : IConfigurationItemIo
    {
        bool DebounceOffOn { get; set; }

        bool DebounceOnOff { get; set; }

        InputModes TargetInputMode { get; }

        MotionInputModes TargetMotionInputMode { get; }

        TestOutputConfiguration TestConfiguration { get; }

        void SetTestOutputIsValid(uint testOutputIndex, bool isValid, string errorDescription);
    }
}
