/*
 * Collects one ForceCommand per IO pin, keyed by IoPinHash, and packs them into a ForceValue. Init
 * must run first: it empties the collection and captures both safety controller serials from the
 * operating state. CreateForceValue copies those serials into each ForceValue it builds; before
 * Init they are null.
 */
using NLog;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using System.Collections.Generic;

namespace MeldaRo.Communication.CommunicationLayer
{
   internal sealed class ForceCommandManager
   {
      public int Count
      {
         get { return myForceValues.Count; }
      }

      public ForceValue CreateForceValue()
      {
         var forceValue = new ForceValue();
         forceValue.InsertForceCommands(myForceValues.Values);
         forceValue.SerialSafetyController1 = mySerialSafety1;
         forceValue.SerialSafetyController2 = mySerialSafety2;

         return forceValue;
      }

      public ForceCommand GetOrAdd(IoTypes ioType, uint index, uint bitPosition)
      {
         int hash = IoPinHash.GetHash(ioType, index, bitPosition);

         if (!myForceValues.ContainsKey(hash))
         {
            // Index is narrowed to ushort and bit position to byte, so in the default unchecked
            // context values above 65535 or 255 keep only their low bits.
            myForceValues[hash] = new ForceCommand { Address = ioType, BitPosition = (byte)bitPosition, Index = (ushort)index };
         }

         // Repeated calls for the same pin return the same instance, so callers can change it in
         // place.
         return myForceValues[hash];
      }

      public void Init(SystemOperatingState currentOperatingState)
      {
         myForceValues.Clear();
         mySerialSafety1 = currentOperatingState.TicketSafetyController1.Serial;
         mySerialSafety2 = currentOperatingState.TicketSafetyController2.Serial;
      }

      public void Remove(IoTypes ioType, uint index, uint bitPosition)
      {
         int hash = IoPinHash.GetHash(ioType, index, bitPosition);

         // A missing pin is only logged; the Remove call below is then a no-op.
         if (!myForceValues.ContainsKey(hash))
         {
            Logger.Error("IO pin was not found to disable forcing, IO-type = {0}, index = {1}, bit-position = {2}", ioType, index, bitPosition);
         }

         myForceValues.Remove(hash);
      }

      private readonly IDictionary<int, ForceCommand> myForceValues = new Dictionary<int, ForceCommand>();
      private byte[] mySerialSafety1;
      private byte[] mySerialSafety2;

      private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
   }
}
