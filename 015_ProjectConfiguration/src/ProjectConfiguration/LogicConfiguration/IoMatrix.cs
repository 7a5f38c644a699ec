/*
 * Builds a matrix of a station's used inputs against its used outputs, where each cell records
 * whether logic links that input to that output. Rows come from hardware inputs and jump label
 * sinks, and columns come from hardware outputs and jump label sinks. For each input, the
 * constructor walks the connected blocks downstream and marks every output column that the walk
 * reaches.
 */
namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
   using System.Collections.Generic;
   using System.Linq;
   using ObjectRepository.Interfaces;
   using MeldaRo.ProjectConfiguration.Interfaces;
   using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
   using MeldaRo.ProjectConfiguration.Interfaces.Logic;
   using MeldaRo.ProjectConfiguration.LogicConfiguration.Ports;

   public sealed class IoMatrix
   {
      public IoMatrix(Station station)
      {
         // Jump label sinks are added to both sets, so the same label can be both a row and a
         // column.
         Inputs = station.Logic.GetUsedIos(station.HardwareInputs.Union(station.JumpLabelSinks));
         Outputs = station.Logic.GetUsedIos(station.HardwareOutputs.Union(station.JumpLabelSinks));

         // Every cell starts unconnected, and only the loop below sets cells to true.
         Matrix = Inputs.Select(input => Outputs.Select(output => new Element { Input = input, Output = output }).ToList()).Cast<IList<Element>>().ToList();
         for (var i = 0; i < Inputs.Count; i++)
         {
            foreach (IPortProvider portProvider in Inputs[i].ConfigurationItemPortProviders)
            {
               if (portProvider.Outputs.Any())
               {
                  // Each port provider gets a fresh visited set, so a block reachable from two
                  // providers is walked once for each of them.
                  GetIoMatrixHelper(Matrix, Outputs, i, portProvider, new HashSet<IPortProvider>());
               }
            }
         }
      }

      public sealed class Element
      {
         public ILogicItemFactory Input { get; set; }

         public bool IsConnected { get; set; }

         public ILogicItemFactory Output { get; set; }
      }

      public IList<ILogicItemFactory> Inputs { get; private set; }

      public IList<IList<Element>> Matrix { get; private set; }

      public IList<ILogicItemFactory> Outputs { get; private set; }

      /// <summary>
      /// Walks depth first from a block through every connected output port, then marks column i
      /// for a hardware item that has inputs and whose factory is one of the outputs. For example,
      /// input 0 feeds an AND block that drives the hardware output at Outputs[2], which sets
      /// Matrix[0][2].IsConnected.
      /// </summary>
      private void GetIoMatrixHelper(IList<IList<Element>> ioMatrix, IList<ILogicItemFactory> outputs, int i,
         IPortProvider input, HashSet<IPortProvider> visited)
      {
         // A feedback (an output fed back to a block before it) is followed once.
         if (!visited.Add(input))
         {
            return;
         }
         foreach (OutputPort outputPort in input.Outputs)
         {
            foreach (IConfigurationItemPort configurationItemPort in outputPort.ConfigurationItemPorts)
            {
               GetIoMatrixHelper(ioMatrix, outputs, i, (IPortProvider)configurationItemPort.PortProvider, visited);
            }
         }
         if (input.Inputs.Any())
         {
            var ioPin = input as ILogicConfigurationItemHardware;
            if (ioPin != null)
            {
               IRepositoryItem factory = ioPin.Factory;
               if (outputs.Contains(factory))
               {
                  ioMatrix[i][outputs.IndexOf((ILogicItemFactory) factory)].IsConnected = true;
               }
            }
         }
      }
   }
}
