using System.Collections.Generic;
using System.Linq;
using NLog;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;

namespace MeldaRo.Compiler
{
    internal static class CompilerAnalyzeUtil
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        internal static bool IsTimeableFunctionBlock(IConfigurationItemFunctionBlock functionBlock)
        {
            return functionBlock is IConfigurationItemFunctionBlockTimeable;
        }

        /// <summary>
        /// Orders the function blocks so that each one comes after the function blocks it depends on (its parents).
        /// Among the blocks that are ready, the one first in <paramref name="compilerFunctionBlocks"/> comes first.
        /// A cycle (a feedback) is broken at the first block still waiting; its parents in the cycle then deliver the values of the previous CPU cycle.
        /// </summary>
        internal static List<CompilerFunctionBlock> OrderByDependencies(IList<CompilerFunctionBlock> compilerFunctionBlocks, out bool cycleDetected)
        {
            cycleDetected = false;
            var known = new HashSet<IConfigurationItemFunctionBlock>(compilerFunctionBlocks.Select(block => block.FunctionBlock));
            var waiting = new List<CompilerFunctionBlock>(compilerFunctionBlocks);
            foreach (CompilerFunctionBlock block in waiting)
            {
                block.NumberOfParents = block.Dependencies.Keys.Count(known.Contains);
            }

            var ordered = new List<CompilerFunctionBlock>(waiting.Count);
            while (waiting.Count > 0)
            {
                CompilerFunctionBlock next = waiting.FirstOrDefault(block => block.NumberOfParents == 0);
                if (next == null)
                {
                    next = waiting[0];
                    cycleDetected = true;
                    Logger.Warn("Cycle detected, function block {0} is executed before {1} of its parent(s).", next.FunctionBlock.GetQName(), next.NumberOfParents);
                }
                waiting.Remove(next);
                ordered.Add(next);
                foreach (CompilerFunctionBlock child in waiting.Where(block => block.IsDependend(next.FunctionBlock)))
                {
                    child.NumberOfParents--;
                }
            }
            return ordered;
        }
    }
}
