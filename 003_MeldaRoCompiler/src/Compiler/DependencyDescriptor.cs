/*
 * Collects the connections that link one parent function block to a dependent block.
 * CompilerFunctionBlock drops the descriptor once IsEmpty reports that no connections are left.
 */
using System.Collections.Generic;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Compiler
{
    public sealed class DependencyDescriptor
    {
        #region Construction

        public DependencyDescriptor()
        {
            Connections = new List<IConfigurationItemConnection>();
        }

        #endregion


        #region Properties

        public List<IConfigurationItemConnection> Connections { get; private set; }

        public bool IsEmpty { get { return 0 == Connections.Count; } }

        #endregion
    }
}
