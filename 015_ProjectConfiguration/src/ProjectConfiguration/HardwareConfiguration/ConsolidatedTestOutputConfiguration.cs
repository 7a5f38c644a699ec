/*
 * Merges the test-output requirements of all inputs wired to each test output channel into one
 * setting per channel, then computes the target parameters for each channel. Callers first run
 * PrepareCheck, which widens every channel's ranges to their open limits and forgets earlier
 * inputs. They then call ConsiderTestOutputConfiguration for each input, which narrows the
 * channel's ranges to their intersection. Finally Check turns each merged setting into target
 * parameters or an error text, and the Element objects carry this per-channel state between the
 * three steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Resources;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration
{
    public sealed class ConsolidatedTestOutputConfiguration
    {
        public sealed class Element
        {
            private readonly TestOutputConfiguration myOutputConfiguration = new TestOutputConfiguration();
            private readonly List<uint> myUsedInputs = new List<uint>();
            private TestOutputTargetConfiguration myTargetConfiguration = new TestOutputTargetConfiguration();

            public string Error { get; private set; }
            public IEnumerable<uint> InputsConsidered { get { return myUsedInputs; } }
            public TestOutputConfiguration OutputConfiguration { get { return myOutputConfiguration; } }
            public TestOutputTargetConfiguration TargetConfiguration { get { return myTargetConfiguration; } }
            public bool Valid { get { return myTargetConfiguration.Valid; } }

            internal bool Check()
            {
                try
                {
                    // A dual-channel equivalent short-circuit setting is rejected once two or more
                    // inputs share this channel; with one input or none, the merged setting goes
                    // on to CalculateTargetConfig.
                    if (myOutputConfiguration.IsDualChannelEquivalentShortCircuit && InputsConsidered.Count() > 1)
                    {
                        Error = Resource.ConfigurationDualChannelEquivalentShortCircuitTestOutputError;
                        myTargetConfiguration.Valid = false;
                    }
                    else
                    {
                        myTargetConfiguration = myOutputConfiguration.CalculateTargetConfig();
                    }
                }
                catch (MeldaRoError error)
                {
                    Error = error.ErrorMessage;
                }

                return myTargetConfiguration.Valid;
            }

            internal void ConsiderTestOutputConfiguration(uint inputIndex, TestOutputConfiguration other)
            {
                myOutputConfiguration.Shrink(other);
                myUsedInputs.Add(inputIndex);
            }

            internal void PrepareCheck() {
                myOutputConfiguration.Expand();
                myTargetConfiguration.Valid = false;
                myUsedInputs.Clear();
            }
        }

        /// <summary>
        /// Stays null when the constructor gets zero channels; Count, Check and PrepareCheck treat
        /// that as an empty array.
        /// </summary>
        private readonly Element[] myTestConfigurations;

        public ConsolidatedTestOutputConfiguration(uint numberOfTestOutputChannels)
        {
            if (numberOfTestOutputChannels == 0)
            {
                return;
            }

            myTestConfigurations = ArrayUtil.CreateArray(numberOfTestOutputChannels, () => new Element());
        }

        public Element[] Data { get { return myTestConfigurations; } }

        public bool Check()
        {
            bool success = true;
            // &= still calls element.Check() after a failure, so every channel gets its Error set;
            // the result is true only if all channels are valid.
            Array.ForEach(myTestConfigurations ?? new Element[0], element => success &= element.Check());
            return success;
        }

        public void ConsiderTestOutputConfiguration(uint inputIndex, IIoInputHardware ioHardware, uint testOutputIndex)
        {
            // Inputs without hardware or without a test output leave the channel untouched and are
            // not listed in InputsConsidered.
            if (ioHardware != null && ioHardware.TestConfiguration.UseTestOutput)
            {
                myTestConfigurations[testOutputIndex].ConsiderTestOutputConfiguration(inputIndex, ioHardware.TestConfiguration);
            }
        }

        public uint Count
        {
            get
            {
                var testConfiguratons = Data;
                if (testConfiguratons != null)
                {
                    return (uint) testConfiguratons.Length;
                }

                return 0;
            }
        }

        public void PrepareCheck()
        {
            Array.ForEach(myTestConfigurations ?? new Element[0], element => element.PrepareCheck());
        }
    }
}
