/*
 * Tracks, for one function block in the compiler, which parent blocks feed it and through which
 * connections, and validates its inputs. AddConnection and RemoveConnection keep the Dependencies
 * map keyed by each connection's source block. A DependencyDescriptor is created on the first
 * connection from a parent and dropped once its last connection is removed, so IsDependend
 * reflects registered connections only. Validate combines input-port, custom and optional timing
 * errors, writes them back to the wrapped block and reports whether its ok state flipped.
 * NumberOfParents is only stored here and is set by callers.
 */
using System.Collections.Generic;
using System.Linq;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Compiler
{
    /// <summary>
    /// This class is a wrapper for <see cref="IConfigurationItemFunctionBlock"/> and <see cref="IConfigurationItemFunctionBlockTimeable"/> that is used in the compiler.
    /// </summary>
    public sealed class CompilerFunctionBlock
    {
        #region Construction

        /// <summary>
        /// A null block is logged rather than thrown, and FunctionBlock then stays null.
        /// </summary>
        public CompilerFunctionBlock(IConfigurationItemFunctionBlock functionBlock)
        {
            Dependencies = new Dictionary<IConfigurationItemFunctionBlock, DependencyDescriptor>();

            if (null != functionBlock)
            {
                FunctionBlock = functionBlock;
            }
            else
            {
                Logger.Error("Null reference as function block is not legal!");
            }
        }

        #endregion


        #region Properties

        /// <summary>
        /// Each key is a parent block that feeds this one, and its descriptor lists the connections
        /// from that parent. An entry exists only while it holds at least one connection.
        /// </summary>
        public Dictionary<IConfigurationItemFunctionBlock, DependencyDescriptor> Dependencies { get; private set; }

        public IConfigurationItemFunctionBlock FunctionBlock { get; private set; }

        public int NumberOfParents { get; set; }

        #endregion


        #region Methods

        /// <summary>
        /// Groups the connection under its source block. A connection already listed for that
        /// source is logged and ignored, so each connection is stored once. A connection with a
        /// null source makes GetOrCreateParentDependency throw.
        /// </summary>
        public void AddConnection(CompilerConnection compilerConnection)
        {
            DependencyDescriptor dependency = GetOrCreateParentDependency(compilerConnection.SourceFunctionBlock);

            if (false == dependency.Connections.Contains(compilerConnection.Connection))
            {
                dependency.Connections.Add(compilerConnection.Connection);
                Logger.Debug("{0} added successfully.", compilerConnection);
            }
            else
            {
                Logger.Info("{0} added already, ignored!", compilerConnection);
            }
        }

        /// <summary>
        /// ORs the result of IsInputPortConnected for every input port into one set of flags,
        /// starting from NoError. A block with no port list, or an empty one, yields NoError.
        /// </summary>
        public FunctionBlockErrorTypes GetAreAllInputsConnected()
        {
            if (null != FunctionBlock.InputPorts)
            {
                return FunctionBlock.InputPorts.Aggregate(FunctionBlockErrorTypes.NoError, (errors, port) => errors | port.IsInputPortConnected());
            }
            else
            {
                return FunctionBlockErrorTypes.NoError;
            }
        }

        /// <summary>
        /// True only while at least one connection from the parent is registered, because empty
        /// descriptors are removed.
        /// </summary>
        public bool IsDependend(IConfigurationItemFunctionBlock parent)
        {
            return Dependencies.ContainsKey(parent);
        }

        /// <summary>
        /// An unknown source or an unlisted connection is only logged, and a null source only
        /// warns, so nothing is thrown. After a removal, the parent's descriptor is dropped if it
        /// became empty.
        /// </summary>
        public void RemoveConnection(CompilerConnection compilerConnection)
        {
            DependencyDescriptor dependency = GetParentDependency(compilerConnection.SourceFunctionBlock);
            if (null != dependency)
            {
                if (dependency.Connections.Contains(compilerConnection.Connection))
                {
                    dependency.Connections.Remove(compilerConnection.Connection);
                    Logger.Debug("{0} removed successfully.", compilerConnection);
                    RemoveDependencyDescriptorIfEmpty(compilerConnection.SourceFunctionBlock);
                }
                else
                {
                    Logger.Info("{0} not found, removing ignored!", compilerConnection);
                }
            }
        }

        /// <summary>
        /// Returns true only when the IsOk state of the block's errors changes, in either
        /// direction. A change between two failing sets of flags returns false. For example, a
        /// block that was ok and now has an unconnected input returns true, and the next call with
        /// the same result returns false.
        /// </summary>
        public bool Validate(ValidationDescriptor descriptor)
        {
            FunctionBlockErrorTypes errorsComputed = GetAreAllInputsConnected() | FunctionBlock.CustomErrors;

            // Timing is checked only on request, and then the block must implement the timeable
            // interface. Otherwise this throws before Errors is overwritten, so the stored errors
            // stay unchanged.
            if (descriptor.CheckTiming)
            {
                var timingFunctionBlock = FunctionBlock as IConfigurationItemFunctionBlockTimeable;
                if (null != timingFunctionBlock)
                {
                    errorsComputed |= timingFunctionBlock.GetTimingErrors(descriptor.CpuCycleTime);
                }
                else
                {
                    throw new MeldaRoException("Function block {0} is not a timing function block.", FunctionBlock.GetQName());
                }
            }

            // The previous state must be read before the assignment below replaces it.
            bool errorsBeforeOk = FunctionBlock.Errors.IsOk();
            bool errorsAfterOk = errorsComputed.IsOk();
            FunctionBlock.Errors = errorsComputed;

            Logger.Log(errorsAfterOk ? NLog.LogLevel.Debug : NLog.LogLevel.Info,
                "Function block {0} is {1}valid, reason(s) = {2}.", FunctionBlock.GetQName(), errorsAfterOk ? string.Empty : "NOT ", errorsComputed);
            return errorsBeforeOk != errorsAfterOk;
        }

        /// <summary>
        /// Throws on a null parent instead of creating a descriptor under a null key.
        /// </summary>
        private DependencyDescriptor GetOrCreateParentDependency(IConfigurationItemFunctionBlock parent)
        {
            DependencyDescriptor dependency;
            if (null != parent)
            {
                if (false == Dependencies.TryGetValue(parent, out dependency))
                {
                    dependency = new DependencyDescriptor();
                    Dependencies.Add(parent, dependency);
                }
            }
            else
            {
                throw new MeldaRoException("Getting or creating parent dependency descriptor failed, parent is <null>.");
            }
            return dependency;
        }

        /// <summary>
        /// Returns null when the parent is null (with a warning) or has no descriptor.
        /// </summary>
        private DependencyDescriptor GetParentDependency(IConfigurationItemFunctionBlock parent)
        {
            DependencyDescriptor dependency = null;
            if (null != parent)
            {
                if (Dependencies.ContainsKey(parent))
                {
                    dependency = Dependencies[parent];
                }
            }
            else
            {
                Logger.Warn("Getting parent dependency descriptor failed, parent is <null>.");
            }
            return dependency;
        }

        /// <summary>
        /// Removing the key once its last connection is gone keeps IsDependend and the Dependencies
        /// map in step with the stored connections.
        /// </summary>
        private void RemoveDependencyDescriptorIfEmpty(IConfigurationItemFunctionBlock parent)
        {
            DependencyDescriptor dependency;
            if (Dependencies.TryGetValue(parent, out dependency))
            {
                if (dependency.IsEmpty)
                {
                    Dependencies.Remove(parent);
                    Logger.Debug("Fully removed parent dependency descriptor \"{0}\" ({1}).", parent.Name, parent.Header);
                }
            }
        }

        #endregion


        #region Members

        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        #endregion
    }
}
