/*
 * Dictionary of compiler connections keyed by the underlying configuration connection, with log
 * messages tagged by ContextId. Adding a key that is already present is ignored with an info
 * message instead of throwing. Removing a key that is absent throws a MeldaRoException.
 */
using System.Collections.Generic;
using NLog;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Compiler
{
    public sealed class CompilerConnectionDictionary : Dictionary<IConfigurationItemConnection, CompilerConnection>
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Callers can set this but not read it; it serves only as a prefix in log and exception
        /// messages.
        /// </summary>
        public string ContextId
        {
            private get;
            set;
        }

        internal void Add(CompilerConnection compilerConnection)
        {
            // The first wrapper stored for a connection is kept, and later wrappers for the same
            // connection are discarded.
            if (!ContainsKey(compilerConnection.Connection))
            {
                this[compilerConnection.Connection] = compilerConnection;
                Logger.Debug("{0}: {1} added successfully.", ContextId, compilerConnection);
                return;
            }
            Logger.Info("{0}: {1} added already, ignored!", ContextId, compilerConnection);
        }

        internal void Remove(CompilerConnection compilerConnection)
        {
            if (!base.Remove(compilerConnection.Connection))
            {
                throw new MeldaRoException("{0}: Removing {1} failed!", ContextId, compilerConnection);
            }
            Logger.Debug("{0}: {1} removed successfully.", ContextId, compilerConnection);
        }
    }
}
