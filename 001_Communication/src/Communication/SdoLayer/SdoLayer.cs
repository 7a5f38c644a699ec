using System;
using System.Threading;

using NLog;

using MeldaRo.Communication.Interfaces;
using MeldaRo.Tools;

namespace MeldaRo.Communication.SdoLayer
{
    /// <summary>
    /// The SDO layer: runs the SDO containers sent to it as transactions over the data link layer, one after the other
    /// in its own thread, and reports each result to its feedback.
    /// </summary>
    internal sealed class SdoLayer : ISdoLayerCommand
    {
        #region Static Fields

        /// <summary>
        /// The logger of this class.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Fields

        /// <summary>
        /// The data shared by the SDO layer.
        /// </summary>
        private readonly SdoLayerData mySdoLayerData;

        /// <summary>
        /// The thread running the transactions.
        /// </summary>
        private readonly Thread myThread;

        #endregion

        #region Initialization

        public SdoLayer(IDataLayerCommand dataLayerCommand, ISdoLayerFeedback sdoLayerFeedback)
        {
            mySdoLayerData = new SdoLayerData(dataLayerCommand, sdoLayerFeedback);
            myThread = new Thread(ThreadFunction) { Name = "SdoLayer", IsBackground = true };
        }

        #endregion

        #region Public Methods and Operators

        public void Close()
        {
            mySdoLayerData.TerminateRequestPending = true;
            if (myThread.IsAlive && myThread != Thread.CurrentThread)
            {
                bool joinResult = myThread.Join(SdoSettings.TimeoutJoin);
                Logger.Info("SDO layer thread was terminated, join-result = {0}.", joinResult);
            }
        }

        public void Restart()
        {
            mySdoLayerData.ReopenDataLayerPending = true;
        }

        public bool SendSdo(ISdoContainer sdoContainer)
        {
            if (mySdoLayerData.TerminateRequestPending)
            {
                Logger.Warn("Terminate request is pending, {0} is not sent!", sdoContainer);
                return false;
            }

            mySdoLayerData.SdoContainers.Send(sdoContainer);
            return true;
        }

        public void Start()
        {
            myThread.Start();
        }

        #endregion

        #region Methods

        private bool OpenDataLayer()
        {
            bool isOpen = mySdoLayerData.DataLayerCommand.Open();
            if (!isOpen)
            {
                mySdoLayerData.SdoLayerFeedback.OnErrorOccured(ErrorTypes.DataLayerConnectionFailure);
            }

            return isOpen;
        }

        private void ThreadFunction()
        {
            bool isOpen = OpenDataLayer();

            while (isOpen && !mySdoLayerData.TerminateRequestPending)
            {
                if (mySdoLayerData.ReopenDataLayerPending)
                {
                    Logger.Info("Reopening the data link layer.");
                    mySdoLayerData.ReopenDataLayerPending = false;
                    mySdoLayerData.DataLayerCommand.Close();
                    isOpen = OpenDataLayer();
                    continue;
                }

                ISdoContainer sdoContainer = mySdoLayerData.SdoContainers.Receive(SdoSettings.TimeoutQueue);
                if (sdoContainer == null)
                {
                    continue;
                }

                try
                {
                    mySdoLayerData.CurrentTransaction = TransactionFactory.CreateTransaction(sdoContainer, mySdoLayerData);
                    while (!mySdoLayerData.CurrentTransaction.IsFinished && !mySdoLayerData.TerminateRequestPending)
                    {
                        mySdoLayerData.CurrentTransaction.Process();
                    }
                }
                catch (Exception e)
                {
                    Logger.Error(e, "Transaction of {0} failed!", sdoContainer);
                    mySdoLayerData.SdoLayerFeedback.OnErrorOccured(ErrorTypes.InternalError);
                }

                mySdoLayerData.CurrentTransaction = null;
            }

            if (isOpen)
            {
                mySdoLayerData.DataLayerCommand.Close();
            }
        }

        #endregion
    }
}
