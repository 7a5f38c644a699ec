/*
 * Base for SDO containers. It holds the routing and identity data (destination class, module
 * index, SDO type, command type) set at construction, while derived classes supply the payload
 * both as raw bytes and as a typed object.
 */
using MeldaRo.Communication.Interfaces;
using MeldaRo.ProjectConfiguration.Target.Protocol;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using System;


namespace MeldaRo.Communication.CommunicationLayer.Sdo
{
   public abstract class SdoContainerBase : ISdoContainer
   {
      public abstract byte[] BinaryData { get; set; }
      public abstract object SdoObject { get; }

      protected SdoContainerBase(PeerId.ClassTypes destinationClass, int moduleIndex, SdoTypes sdoType, ProtocolCommandTypes commandType)
      {
         DestinationClass = destinationClass;
         ModuleIndex = moduleIndex;
         SdoType = sdoType;
         CommandType = commandType;
      }

      /// <summary>
      /// Unlike the identity properties, CommandType and ReceivedTime stay publicly settable; this
      /// class never sets ReceivedTime itself.
      /// </summary>
      public ProtocolCommandTypes CommandType { get; set; }
      public PeerId.ClassTypes DestinationClass { get; private set; }
      public int ModuleIndex { get; private set; }
      public TimeSpan ReceivedTime { get; set; }
      public SdoTypes SdoType { get; private set; }

      public override string ToString()
      {
         return string.Format("SDO container: type = {0}, command type = {1}, destination class = {2}, module index = {3}", SdoType, CommandType, DestinationClass, ModuleIndex);
      }
   }
}
