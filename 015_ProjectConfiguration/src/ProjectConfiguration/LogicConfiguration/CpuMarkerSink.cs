/*
 * Defines two logic elements for CPU marker bits. The sink's port takes its I/O pin from its
 * CpuMarkerSinkFactory. The source's single input port is an output CPU flags pin. When a source
 * with a CpuMarkerSourceFactory is added to a logic page, it swaps in a CpuMarkerSinkFactory whose
 * Index then drives the port's byte and bit. Adding a source also adds a jump label to the current
 * station, and sources cannot be cloned.
 */
namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
   using System;
   using System.Xml.Linq;
   using Interfaces;
   using IoConfiguration;
   using ObjectRepository.Interfaces;
   using Ports;
   using Target.FunctionBlock;
   using Target.Hardware;

   public sealed class CpuMarkerSink : InputLogic
   {
      [SerializationType]
      public override IRepositoryItem Factory
      {
         get
         {
            return base.Factory;
         }
         set
         {
            base.Factory = value;
            // The cast throws unless the new factory is a CpuMarkerSinkFactory; copying its IoPin
            // makes the port use the pin the factory holds.
            var cpuMarkerFactory = (CpuMarkerSinkFactory) Factory;
            Port.IoPin = cpuMarkerFactory.IoPin;
         }
      }

      public CpuMarkerSink() : base(false)
      {
      }
   }

   public class CpuMarkerSource : OutputLogic
   {
      public CpuMarkerSource() : base(false)
      {
         // The tag name and inversion of this fixed input port are locked.
         var ioPin = new IoPin {IoType = IoTypes.OutputCpuFlags};
         Inputs[0] = new InputPort(this, ioPin) {IsTagNameEditable = false, IsInvertible = false};
      }

      [SerializationType]
      public override IRepositoryItem Factory
      {
         get
         {
            return base.Factory;
         }
         set
         {
            base.Factory = value;
            var sinkFactory = Factory as CpuMarkerSinkFactory;
            if (sinkFactory != null)
            {
               // Each change of the factory's Index reruns SetIoPin, so the port's pin follows it.
               Factory.AddPropertyChangedHandler("Index", () => SetIoPin(sinkFactory.Index));
            }
         }
      }

      public override XElement GuiConfiguration
      {
         get
         {
            return base.GuiConfiguration;
         }
         set
         {
            base.GuiConfiguration = value;
            ((CpuMarkerSinkFactory) Factory).Parent = this;
         }
      }

      public override void AddedToLogicPage(LogicPage logicPage)
      {
         if (Factory is CpuMarkerSourceFactory)
         {
            // Assigning through the Factory setter installs the Index handler on the new factory.
            Factory = new CpuMarkerSinkFactory
                      {
                         ElementType = ElementType,
                         TagName = TagName,
                         TreeIcon = TreeIcon,
                         Parent = this
                      };
         }
         base.AddedToLogicPage(logicPage);
         // The jump label is added only after the base method has run.
         Project.CurrentProject.CurrentStation.AddJumpLabel(FactoryLogic);
      }

      public override bool CanBeCloned()
      {
         return false;
      }

      public override ILogicItemWithSize Clone()
      {
         return null;
      }

      private void SetIoPin(int index)
      {
         // Index counts single bits, so index 13 gives byte 1 and bit 5.
         Port.IoPin.Index = (uint) (index/8);
         Port.IoPin.BitPosition = (uint) (index%8);
      }
   }
}
