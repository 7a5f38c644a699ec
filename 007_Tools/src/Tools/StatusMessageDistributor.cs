using System;
using System.Collections.Generic;
using System.Linq;
using MeldaRo.Global.Contracts;

namespace MeldaRo.Tools
{
    public class StatusMessageDistributor : IStatusMessageDistributor
    {
        private List<IStatusMessageReceiver> myReceivers;

        private object myReceiverLock = new object();

        private int myIds = 1;

        private object myIdLock = new object();

        public StatusMessageDistributor()
        {
            myReceivers = new List<IStatusMessageReceiver>();
        }


        #region IStatusMessageDistributor Members

        /// <summary>
        /// register a single receiver to the list of clients that need to be distributed status messages. To prevent
        /// receiving the same message multiple times, receivers are only added once.
        /// </summary>
        /// <param name="receiver"></param>
        public void RegisterClient(IStatusMessageReceiver receiver)
        {
            lock (myReceiverLock)
            {
                if (!myReceivers.Contains(receiver))
                {
                    myReceivers.Add(receiver);
                }
            }
        }

        /// <summary>
        /// Removes a receiver, that is no longer interested in receiving status messages.
        /// </summary>
        /// <param name="receiver"></param>
        public void UnregisterClient(IStatusMessageReceiver receiver)
        {
            lock (myReceiverLock)
            {
                if (myReceivers.Contains(receiver))
                {
                    myReceivers.Remove(receiver);
                }
            }
        }

        /// <summary>
        /// Distributes an asynchronous status message.
        /// </summary>
        /// <param name="message"></param>
        public int DistributeAsyncMessage(string message, bool isBlocking = false, StatusMessageSeverity severity = StatusMessageSeverity.None,
                                      StatusMessageImportance importance = StatusMessageImportance.Unimportant)
        {
            var id = -1;
            lock (myIdLock)
            {
                id = myIds++;
            }

            var currentMessage = new StatusMessage(message, severity, importance, id, isBlocking);
            lock (myReceiverLock)
            {
                myReceivers.ForEach(item => item.ShowMessage(currentMessage));
            }            

            return id;
        }

        /// <summary>
        /// Called when an async operation was completed.
        /// </summary>
        /// <param name="id"></param>
        public void OnAsyncMessageCompleted(int id)
        {
            lock (myReceiverLock)
            {
                myReceivers.ForEach(item => item.AsyncOperationCompleted(id));
            }
        }

        /// <summary>
        /// Distributes a status message.
        /// </summary>
        /// <param name="message"></param>
        public void DistributeMessage(string message, StatusMessageSeverity severity = StatusMessageSeverity.None,
                                      StatusMessageImportance importance = StatusMessageImportance.Unimportant)
        {
            var currentMessage = new StatusMessage(message, severity, importance, -1, false);
            lock (myReceiverLock)
            {
                myReceivers.ForEach(item => item.ShowMessage(currentMessage));
            }
        }

        /// <summary>
        /// Distributes a status message
        /// </summary>
        /// <param name="message"></param>
        /// <param name="minVisibleTime"></param>
        public void DistributeMessage(string message, StatusMessageSeverity severity, StatusMessageImportance importance, TimeSpan minVisibleTime)
        {
            var currentMessage = new StatusMessage(message, severity, importance, -1, false, minVisibleTime);
            lock (myReceiverLock)
            {
                myReceivers.ForEach(item => item.ShowMessage(currentMessage));
            }
        }
        #endregion
    }
}
