using System.Collections.Generic;
using System.Diagnostics;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;

namespace MeldaRo.Compiler
{
    /// <summary>
    /// The result of the analysis: the function blocks hosted by the compiler, ordered by their connections and checked.
    /// </summary>
    public sealed class CompilerAnalyzeData : ICompilerContext
    {
        internal readonly Stopwatch PerfTimer = new Stopwatch();

        /// <summary>
        /// <c>true</c> for the first analysis after a project was loaded: the function block indices loaded with the
        /// project give the order, so that the target configuration stays as it was saved. Set before <see cref="Compiler.Analyze"/>.
        /// </summary>
        public static bool IsInitialRun { get; set; }

        /// <summary>
        /// The function blocks hosted by the compiler in the order of execution.
        /// </summary>
        public List<IConfigurationItemFunctionBlock> FunctionBlocks { get; private set; }

        public bool Result { get; set; }

        public ValidationDescriptor ValidationInfo { get; private set; }

        internal bool CycleDetected { get; set; }

        internal CompilerAnalyzeData()
        {
            Result = true;
            FunctionBlocks = new List<IConfigurationItemFunctionBlock>();
            ValidationInfo = new ValidationDescriptor();
        }

        public override string ToString()
        {
            return string.Format("result = {0}, cycles = {1}, blocks = {2}, {3}", Result, CycleDetected, FunctionBlocks.Count, ValidationInfo);
        }

        internal void BeginAnalyze(int cpuCycleTime)
        {
            PerfTimer.Reset();
            PerfTimer.Start();
            ValidationInfo.CheckTiming = false;
            ValidationInfo.CpuCycleTime = cpuCycleTime;
            CycleDetected = false;
            Result = true;
        }

        internal void EndAnalyze()
        {
            PerfTimer.Stop();
        }
    }
}
