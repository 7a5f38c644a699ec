using System;

using NLog;

using MeldaRo.Communication.Interfaces;
using MeldaRo.Communication.Protocol;
using MeldaRo.ProjectConfiguration.Target;
using MeldaRo.ProjectConfiguration.Target.Protocol;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Communication.SdoLayer
{
    internal abstract class TransactionBase
    {
        #region Static Fields

        /// <summary>
        /// The states of a transaction.
        /// </summary>
        private enum TransactionStates
        {
            Run,
            Finished,
        }

        private static readonly byte[] EmptyUserData = new byte[0];

        /// <summary>
        /// The logger of this class.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Fields

        /// <summary>
        /// Sends and receives the frames of this transaction.
        /// </summary>
        private readonly FrameProcessor myFrameProcessor;

        /// <summary>
        /// The data link layer represents the communication port to the target.
        /// </summary>
        private readonly SdoLayerData mySdoLayerData;

        /// <summary>
        /// Holds the retry interval for collecting several failed transactions.
        /// </summary>
        private readonly CounterInterval myRetryInterval = new CounterInterval(3);

        /// <summary>
        /// Holds the timeout for a single transaction.
        /// </summary>
        private readonly TimeInterval myTransactionTimeout = new TimeInterval(SdoSettings.TimeoutTransaction);

        /// <summary>
        /// Holds the data which has been used for current transfer.
        /// </summary>
        private byte[] mySendFrameData;

        #endregion

        #region Initialization

        /// <summary>
        /// Initializes a new instance of the <see cref="TransactionBase"/> class.
        /// </summary>
        /// <param name="sdoContainer">
        /// The sdo Container.
        /// </param>
        /// <param name="sdoLayerData">
        /// The SDO layer data.
        /// </param>
        protected TransactionBase([NotNull] ISdoContainer sdoContainer, [NotNull] SdoLayerData sdoLayerData)
        {
            SdoContainer = sdoContainer;

            mySdoLayerData = sdoLayerData;
            myFrameProcessor = new FrameProcessor(sdoLayerData);

            State = TransactionStates.Run;

            PeerId destinationId = new PeerId
                                   {
                                       Class = sdoContainer.DestinationClass,
                                       ModuleIndex = sdoContainer.ModuleIndex
                                   };
            if (!destinationId.IsValid)
            {
                throw new MeldaRoException("Destination peer ID {0} is not valid!", destinationId);
            }

            // Setup Pleak request frame
            RequestFrame = new ProtocolFrame
                           {
                               Header =
                                   new ProtocolHeader
                                   {
                                       DestinationId =
                                           destinationId,
                                       SourceId =
                                           SdoLayerData.MeldaRo,
                                       SdoId =
                                           sdoContainer
                                           .SdoType,
                                       TransactionId =
                                           ++sdoLayerData
                                           .TransactionId
                                   },
                               UserData = EmptyUserData
                           };
            RequestFrame.Header.Command.Type = sdoContainer.CommandType;

            ResponseFrame = new ProtocolFrame();

            myTransactionTimeout.IsEnabled = true;
        }

        #endregion

        protected ProtocolFrame RequestFrame { get; private set; }

        #region Public Methods and Operators

        public bool IsFinished
        {
            get
            {
                return TransactionStates.Finished == State;
            }
        }

        protected ProtocolFrame ResponseFrame { get; private set; }

        protected ISdoContainer SdoContainer { get; private set; }

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        private ErrorTypes FinishResult { get; set; }

        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        private TransactionStates State { get; set; }

        /// <summary>
        /// Processes one step of the transaction.
        /// </summary>
        public void Process()
        {
            myRetryInterval.Process();

            // If transaction was in resending do not re-run the preprocess, it will 
            // be done only once where the retry interval goes elapsed.
            if (!myRetryInterval.IsEnabled)
            {
                OnPreProcess();
            }

            ErrorTypes result = SendAndReceive();
            if (result.IsOk())
            {
                result = CheckTransaction();
                if (result.IsOk() && !myRetryInterval.IsEnabled)
                {
                    OnPostProcess();
                }
            }

            if (!result.IsOk())
            {
                SetFinishState(result);
            }
        }

        protected abstract void OnPostProcess();

        protected abstract void OnPreProcess();

        protected virtual void SetFinishState(ErrorTypes result)
        {
            State = TransactionStates.Finished;
            FinishResult = result;

            SdoContainer.ReceivedTime = myFrameProcessor.Timer.Elapsed;

            if (result.IsOk())
            {
                Logger.Info(
                    "Transaction #{0:D4} is finished successfully, time = {1:F3} seconds.", 
                    mySdoLayerData.TransactionId,
                    myTransactionTimeout.GetElapsedMilliseconds() / 1E3D);

                mySdoLayerData.SdoLayerFeedback.OnSdoReceived(SdoContainer);
            }
            else
            {
                Logger.Error(
                    "Transaction #{0:D4} failed, reason = {1}, {2}!", mySdoLayerData.TransactionId, result, SdoContainer);
                mySdoLayerData.SdoLayerFeedback.OnErrorOccured(FinishResult);
            }
        }

        /// <summary>
        /// The do check.
        /// </summary>
        /// <returns>
        /// The <see cref="ErrorTypes"/> error reason.
        /// </returns>
        private ErrorTypes CheckTransaction()
        {
            // First check the response frame
            ErrorTypes result = ProtocolUtil.DoesResponseMatchToRequest(
                RequestFrame, ResponseFrame, mySdoLayerData.TransactionId, SdoContainer.SdoType);

            if (result.IsOk())
            {
                Command command = ResponseFrame.Header.Command;

                if (command.IsAcknowledge && myRetryInterval.IsEnabled)
                {
                    myRetryInterval.IsEnabled = false;
                    Logger.Info("Transaction was in re-trying. Now switching off.");
                }

                if (command.IsNotAcknowledge)
                {
                    if (command.IsRetry)
                    {
                        // Switch retry on only one time for current transaction
                        if (!myRetryInterval.IsEnabled)
                        {
                            myRetryInterval.IsEnabled = true;
                            Logger.Info(
                                "Transaction goes in re-trying now for {0} times.", 3);
                        }
                            // Check end of trial phase
                        else if (myRetryInterval.IsElapsed)
                        {
                            result = ErrorTypes.MaximumRetryCountExceeded;
                        }
                    }
                    else
                    {
                        result = ErrorTypes.NotAcknowledge;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The do send frame.
        /// </summary>
        /// <returns>
        /// The <see cref="ErrorTypes"/> error reason.
        /// </returns>
        private ErrorTypes SendAndReceive()
        {
            // Only serialize frame data if it is not a previous transfer on ReTry,
            // then the data is already prepared.
            if (!myRetryInterval.IsEnabled)
            {
                mySendFrameData = RequestFrame.Serialize();
                Logger.Info("New request frame created: {0}.", RequestFrame.Header);
            }

            ErrorTypes result = myFrameProcessor.SendFrame(mySendFrameData);
            if (result.IsOk())
            {
                ArrayBuilder receiveData = new ArrayBuilder(1014u);

                // Wait a short while to give target time for answering
                System.Threading.Thread.Sleep(1); 

                // Launch receiving with timeout
                result = myFrameProcessor.ReceiveFrame(receiveData);
                if (result.IsOk())
                {
                    // Build response frame
                    result = ResponseFrame.Deserialize(receiveData.Data);
                    Logger.Info("Response frame received: {0}, {1}.", ResponseFrame.Header, result);
                }
            }

            return result;
        }

        #endregion
    }
}
