/*
 * Wraps one configuration connection and records which end, if any, is a jump label. Once Resolve
 * has run against the compiler's known blocks, it also records which function blocks sit at the
 * source and sink. The constructor only reads ports, so SinkFunctionBlock, SourceFunctionBlock and
 * the IsLegal checks are meaningful only after Resolve. The classification properties serve later
 * compiler steps and the ToString prefix.
 */
using System.Collections.Generic;
using NLog;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Compiler
{
    /// <summary>
    /// Descriptor which allows to significantly improve readability and execution speed compared to
    /// directly handling configuration items of type IConfigurationItemConnection.
    /// </summary>
    public sealed class CompilerConnection
    {
        public IConfigurationItemConnection Connection { get; private set; }

        public IConfigurationItemPortProvider JumpLabel { get; private set; }

        public IConfigurationItemInputPort Sink { get; private set; }

        public IConfigurationItemFunctionBlock SinkFunctionBlock { get; private set; }

        public IConfigurationItemOutputPort Source { get; private set; }

        public IConfigurationItemFunctionBlock SourceFunctionBlock { get; private set; }

        /// <summary>
        /// A connection from a jump-label sink into a jump-label source counts as a source
        /// connection here, not a sink connection, because the constructor overwrites JumpLabel
        /// with the sink end.
        /// </summary>
        internal bool IsJumpLabelSinkConnection
        {
            get
            {
                return JumpLabel is IConfigurationItemJumpLabelSink;
            }
        }

        internal bool IsJumpLabelSourceConnection
        {
            get
            {
                return JumpLabel is IConfigurationItemJumpLabelSource;
            }
        }

        internal bool IsLegalFunctionBlockConnection
        {
            get
            {
                return (null != SourceFunctionBlock) && (null != SinkFunctionBlock);
            }
        }

        internal bool IsLegalSinkFunctionBlock
        {
            get
            {
                return null != SinkFunctionBlock;
            }
        }

        /// <summary>
        /// The connection counts as an output when the sink's pin is an output or the sink belongs
        /// to a group. A null pin does not throw.
        /// </summary>
        internal bool IsOutputConnection
        {
            get
            {
                IConfigurationItemInputPort configurationItemInputPort = Sink;
                return configurationItemInputPort != null
                    && ((configurationItemInputPort.IoPin != null && configurationItemInputPort.IoPin.IsOutput)
                    || configurationItemInputPort.PortProvider is IConfigurationItemGroup);
            }
        }

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// When a connection is both an output and a jump-label sink connection, "OUT " wins.
        /// </summary>
        private string ConnectionType
        {
            get
            {
                if (IsOutputConnection)
                {
                    return "OUT ";
                }
                if (IsJumpLabelSinkConnection)
                {
                    return "JL ";
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// A null connection leaves every property null. ToString then prints &lt;null&gt;, and
        /// Resolve yields null blocks.
        /// </summary>
        public CompilerConnection(IConfigurationItemConnection connection)
        {
            if (null != connection)
            {
                Connection = connection;
                if (Connection.SourcePort.PortProvider is IConfigurationItemJumpLabelSink)
                {
                    JumpLabel = Connection.SourcePort.PortProvider;
                }
                Source = Connection.SourcePort;
                if (Connection.SinkPort.PortProvider is IConfigurationItemJumpLabelSource)
                {
                    if (null != JumpLabel)
                    {
                        Logger.Info("JL-JL connection {0} found, using as JLsource connection.", connection.GetQName());
                    }
                    // For a connection between two jump labels, the sink end replaces the earlier
                    // value, so JumpLabel ends up as the label source.
                    JumpLabel = Connection.SinkPort.PortProvider;
                }
                Sink = Connection.SinkPort;
            }
            else
            {
                Logger.Warn("Connection is null!");
            }
        }

        public override string ToString()
        {
            return string.Format("{0}connection {1}", ConnectionType, (null != Connection) ? Connection.GetQName() : "<null>");
        }

        /// <summary>
        /// The sink block is checked first. For a jump-label sink connection, Source is replaced by
        /// the output behind the label chain, so SourceFunctionBlock names the real driver. A
        /// repeated call resolves again from the original SourcePort.
        /// </summary>
        internal void Resolve(IDictionary<IConfigurationItemFunctionBlock, CompilerFunctionBlock> knownFunctionBlocks)
        {
            SinkFunctionBlock = CheckPortProvider(Sink, knownFunctionBlocks);
            if (IsJumpLabelSinkConnection)
            {
                Source = Connection.SourcePort.ResolveOutputPort();
            }
            SourceFunctionBlock = CheckPortProvider(Source, knownFunctionBlocks);
        }

        /// <summary>
        /// Returns the provider only if it is a function block and is either in knownFunctionBlocks
        /// or no dictionary was given. An unknown block is logged as an error and becomes null,
        /// which makes the IsLegal checks false. Endpoints that are not function blocks also give
        /// null, with only an info log.
        /// </summary>
        private static IConfigurationItemFunctionBlock CheckPortProvider(IConfigurationItemPort port,
            IDictionary<IConfigurationItemFunctionBlock, CompilerFunctionBlock> knownFunctionBlocks)
        {
            IConfigurationItemFunctionBlock result = null;
            if (port != null)
            {
                result = port.PortProvider as IConfigurationItemFunctionBlock;
                if (result != null)
                {
                    if (knownFunctionBlocks != null && !knownFunctionBlocks.ContainsKey(result))
                    {
                        Logger.Error("Function block {0} is not known to the compiler, add it first or remove it last!", result.GetQName());
                        result = null;
                    }
                }
                else
                {
                    Logger.Info("Endpoint {0} of connection is not a function block!", port.PortProvider.GetQName());
                }
            }
            return result;
        }
    }
}
