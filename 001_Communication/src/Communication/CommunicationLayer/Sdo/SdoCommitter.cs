/*
 * Tracks a batch of SDO exchanges from sending to acknowledgement. Containers are queued with Add,
 * and ApplyFilter can mark some of them as done without sending. CommitSingle then sends one
 * uncommitted entry per call, in queue order. ProcessSdoResponse matches each reply to an entry
 * and marks it acknowledged until IsFullyAcknowledged turns true. Read replies replace the queued
 * container, so Get, GetBlob and GetModuleIndex return the received data afterwards.
 */
using NLog;
using MeldaRo.Communication.Interfaces;
using MeldaRo.ProjectConfiguration.Target.Protocol;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Tools.Safe;
using System;
using System.Collections.Generic;
using System.Linq;


namespace MeldaRo.Communication.CommunicationLayer.Sdo
{
   internal sealed class SdoCommitter
   {
      /// <summary>
      /// IsCommited means the entry was sent successfully or filtered out; IsAcknowledged means a
      /// matching reply arrived or the entry was filtered out.
      /// </summary>
      public sealed class SdoCommit
      {
         public bool IsAcknowledged;
         public bool IsCommited;
         public ISdoContainer SdoContainer;
      }

      public SdoCommitter()
      {
         PendingSdo = new List<SdoCommit>();
      }

      public bool IsFullyAcknowledged
      {
         // The aggregate starts from true, so an empty list counts as fully acknowledged.
         get { return PendingSdo.Aggregate(true, (b, commit) => b & commit.IsAcknowledged); }
      }

      private IList<SdoCommit> PendingSdo { get; set; }

      public void Add(ISdoContainer sdoContainer)
      {
         PendingSdo.Add(new SdoCommit { SdoContainer = sdoContainer });
      }

      /// <summary>
      /// Mark all SDO that are filtered out by the given <paramref name="filterFunctor" /> as committed instead, so that communication state machine
      /// continues to just wait for remaining SDO to be become acknowledged.
      /// </summary>
      /// <param name="filterFunctor">Completely ignore SDO matching the filter condition.</param>
      public void ApplyFilter(Func<SdoTypes, bool> filterFunctor)
      {
         if (filterFunctor != null)
         {
            foreach (SdoCommit sdoCommit in PendingSdo.Where(sdoCommit => filterFunctor.Invoke(sdoCommit.SdoContainer.SdoType)))
            {
               sdoCommit.IsCommited = true; // fake sdo as being already committed
               sdoCommit.IsAcknowledged = true; // fake sdo as being already acknowledged

               Logger.Debug("SDO is filtered out, {0}, {1}.", sdoCommit.SdoContainer.SdoType, this);
            }
         }
         else
         {
            Logger.Debug("No filter is active for {0}", this);
         }
      }

      public bool CommitSingle(ISdoLayerCommand command)
      {
         var result = false;
         var pending = PendingSdo.FirstOrDefault(s => !s.IsCommited);

         if (pending != null)
         {
            // A failed send leaves IsCommited false, so the next call retries the same entry.
            result = pending.IsCommited = command.SendSdo(pending.SdoContainer); // returns 'pending.IsCommited' then
         }
         else
         {
            // Nothing left to send counts as success.
            result = true;
         }

         return result;
      }

      public TSdoObject Get<TSdoObject>(SdoTypes sdoType)
         where TSdoObject : class
      {
         // The first entry with that type wins; if the stored object is not a TSdoObject, the
         // method throws rather than returning null.
         SdoCommit sdo = PendingSdo.FirstOrDefault(a => sdoType == a.SdoContainer.SdoType);

         if ((sdo == null) || (sdo.SdoContainer == null) || !(sdo.SdoContainer.SdoObject is TSdoObject))
         {
            throw new MeldaRoException("No valid SDO \"{0}\" available in {1}!", sdoType, this);
         }

         return (TSdoObject)sdo.SdoContainer.SdoObject;
      }

      public Blob GetBlob(SdoTypes sdoType)
      {
         return Get<Blob>(sdoType);
      }

      public BlobMetaData GetBlobMetaData(SdoTypes sdoType)
      {
         SdoTypes sdoTypeMeta = SdoBlobUtil.GetMetaDataSdoType(sdoType);

         // Types that have no metadata counterpart yield null instead of throwing.
         if (sdoTypeMeta == SdoTypes.Unkown)
         {
            return null;
         }

         return Get<BlobMetaData>(sdoTypeMeta);
      }

      public int GetModuleIndex(SdoTypes sdoType)
      {
         SdoCommit sdo = PendingSdo.FirstOrDefault(a => sdoType == a.SdoContainer.SdoType);

         if ((sdo == null) || (sdo.SdoContainer == null))
         {
            throw new MeldaRoException("No valid SDO \"{0}\" available in {1}!", sdoType, this);
         }

         return sdo.SdoContainer.ModuleIndex;
      }

      /// <returns>commands have been committed, if all pending SDO has been acknowledged</returns>
      public bool ProcessSdoResponse(ISdoContainer recvSdoContainer)
      {
         try
         {
            // Matching needs both the SDO type and the command type. First throws when nothing
            // matches, and the catch below turns that into a logged error.
            SdoCommit pending = PendingSdo.First(
               a =>
               recvSdoContainer.SdoType == a.SdoContainer.SdoType && recvSdoContainer.CommandType == a.SdoContainer.CommandType);

            if (!pending.IsAcknowledged)
            {
               pending.IsAcknowledged = true;

               if (pending.SdoContainer.CommandType.IsRead())
               {
                  // For reads, the received container replaces the queued one, so later Get calls
                  // return the received object; write entries keep the container that was sent.
                  pending.SdoContainer = recvSdoContainer;
               }

               Logger.Debug("SDO container received: {0}", recvSdoContainer);
            }
            else
            {
               // If two entries share SDO type and command type, First always returns the earlier
               // one, so a reply meant for the later one also ends up here.
               Logger.Warn("SDO response received already: {0}", recvSdoContainer);
            }
         }
         catch(Exception e)
         {
            Logger.Error("Unexpected SDO response received: {0}, exception = {1}", recvSdoContainer, e.Message);
         }

         // This value is returned even after an unmatched reply, so such a reply never passes an
         // exception on to the caller.
         return IsFullyAcknowledged;
      }

      public override string ToString()
      {
         return string.Format("SDO Committer: pending = {0}, committed = {1}", PendingSdo.Count, PendingSdo.Count(s => s.IsCommited));
      }

      private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
   }
}
