/*
 * Per-build state shared by the compiler steps. It holds the collected function blocks, custom
 * blocks and output mappings, an overall Result flag, validation info, a gateway manager, a CRC
 * accumulator and a stopwatch. BeginBuild resets the lists, seeds the CRC and starts timing.
 * EndBuild finalizes the CRC when enabled and stops the timer, so Crc holds its final value only
 * after EndBuild.
 */
using System.Collections.Generic;
using System.Diagnostics;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.Serialization.Tools;

namespace MeldaRo.Compiler
{
    internal sealed class CompilerBuildData : ICompilerContext
    {
        /// <summary>
        /// Same all-ones seed that BeginBuild writes through (uint)(-1) when CRC creation is on.
        /// </summary>
        internal const uint ChecksumStartValue = uint.MaxValue;

        internal readonly Crc32 CrcFacility = new Crc32
        {
            ChecksumType = Crc32.ChecksumTypes.ZipChecksum
        };

        internal readonly Stopwatch PerfTimer = new Stopwatch();

        private readonly CompilerGatewayManager myGatewayManager = new CompilerGatewayManager();

        public List<ICompilerOutputMapping> OutputMappings { get; private set; }

        public bool Result { get; set; }

        public ValidationDescriptor ValidationInfo { get; private set; }

        /// <summary>
        /// Reads and writes go straight to the CRC facility's running checksum, so the value
        /// changes as data is fed in.
        /// </summary>
        internal uint Crc
        {
            get
            {
                return CrcFacility.Checksum;
            }
            private set
            {
                CrcFacility.Checksum = value;
            }
        }

        internal bool CreateCrc { get; private set; }

        internal List<IConfigurationItemCustomFunctionBlock> CustomFunctionBlocks { get; private set; }

        internal List<IConfigurationItemFunctionBlock> FunctionBlocks { get; private set; }

        internal CompilerGatewayManager GatewayManager
        {
            get
            {
                return myGatewayManager;
            }
        }

        internal CompilerBuildData()
        {
            Result = true;
            FunctionBlocks = new List<IConfigurationItemFunctionBlock>();
            CustomFunctionBlocks = new List<IConfigurationItemCustomFunctionBlock>();
            OutputMappings = new List<ICompilerOutputMapping>();
            ValidationInfo = new ValidationDescriptor();
        }

        public override string ToString()
        {
            return string.Format("result = {0}, CRC = 0x{1:X}, target-blocks = {2}, {3}", Result, Crc, FunctionBlocks.Count, ValidationInfo);
        }

        /// <summary>
        /// ValidationInfo and the gateway manager are not reset here and carry over between builds
        /// on the same instance.
        /// </summary>
        internal void BeginBuild(bool createCrc)
        {
            PerfTimer.Reset();
            PerfTimer.Start();
            CreateCrc = createCrc;
            FunctionBlocks.Clear();
            CustomFunctionBlocks.Clear();
            OutputMappings.Clear();
            // The seed is all ones when a CRC is requested and zero otherwise. In the zero case
            // EndBuild does not finalize the value.
            Crc = (uint)(createCrc ? (-1) : 0);
            Result = true;
        }

        internal void EndBuild()
        {
            if (CreateCrc)
            {
                CrcFacility.FinalizeChecksum();
            }
            PerfTimer.Stop();
        }
    }
}
