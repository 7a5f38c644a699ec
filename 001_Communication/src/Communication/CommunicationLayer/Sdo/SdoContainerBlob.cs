/*
 * Wraps a Blob as an SDO container whose module index is fixed at 0.
 */
using MeldaRo.ProjectConfiguration.Target.Protocol;
using MeldaRo.ProjectConfiguration.Target.Sdo;

namespace MeldaRo.Communication.CommunicationLayer.Sdo
{
   public sealed class SdoContainerBlob : SdoContainerBase
   {
      private readonly Blob myBlob;

      public SdoContainerBlob(PeerId.ClassTypes destinationClass, SdoTypes sdoType, ProtocolCommandTypes commandType, Blob sdoData)
         : base(destinationClass, 0, sdoType, commandType)
      {
         myBlob = sdoData;
      }

      public override byte[] BinaryData
      {
         get { return myBlob.Content; }
         // Writes go straight into the Blob passed to the constructor, so its owner sees the new
         // content.
         set { myBlob.Content = value; }
      }

      public override object SdoObject
      {
         get { return myBlob; }
      }
   }
}
