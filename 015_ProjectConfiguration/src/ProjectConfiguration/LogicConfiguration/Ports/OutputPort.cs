/*
 * Wraps a function block's I/O pin as an output port that is never an input, gets its own adorner
 * when constructed, and can report whether any of its connections has a given id.
 */
using System;
using System.Linq;
using System.Windows;
using MeldaRo.Gui.Interfaces.DragDrop;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Tools;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.Ports
{
    public class OutputPort : PortBase, IConfigurationItemOutputPort
    {
        public OutputPort(IConfigurationItemPortProvider portProvider, IoPin ioPin) : base(portProvider, ioPin)
        {
            Adorner = new OutputPortAdorner(this);
        }

        public override bool IsInput
        {
            get { return false; }
        }

        public bool ContainsConnection(int id)
        {
            // The count check skips the search when there are no connections; otherwise each
            // connection is cast to ITreeViewItem and matched on Id.
            return NumberOfConnections > 0 && Connections.FirstOrDefault(n => ((ITreeViewItem)n).Id.Equals(id)) != null;
        }
    }
}
