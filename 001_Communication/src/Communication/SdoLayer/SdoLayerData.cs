using NLog;

using MeldaRo.Communication.Interfaces;
using MeldaRo.ProjectConfiguration.Target.Protocol;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Communication.SdoLayer
{
    /// <summary>
    /// Holds the data shared by the SDO layer.
    /// </summary>
    internal sealed class SdoLayerData
    {
        #region Static Fields
        
        /// <summary>
        /// The data link layer represents the communication port to the target.
        /// </summary>
        public readonly IDataLayerCommand DataLayerCommand;

        /// <summary>
        /// The feedback receiving the results of the SDO layer.
        /// </summary>
        public readonly ISdoLayerFeedback SdoLayerFeedback;

        /// <summary>
        /// The queue of SDO containers waiting to be processed.
        /// </summary>
        public readonly MessageQ<ISdoContainer> SdoContainers = new MessageQ<ISdoContainer>();

        /// <summary>
        /// The MeldaRo Tool.
        /// </summary>
        public static readonly PeerId MeldaRo = new PeerId { Class = PeerId.ClassTypes.MeldaRo };

        #endregion


        #region Fields
        /// <summary>
        /// The ID of the current transaction.
        /// </summary>
        public byte TransactionId;

        /// <summary>
        /// The current SDO transaction.
        /// </summary>
        public TransactionBase CurrentTransaction;

        /// <summary>
        /// A flag signalling that the data link layer shall be closed and reopened from outside.
        /// </summary>
        public volatile bool ReopenDataLayerPending;

        /// <summary>
        /// Request from outside to terminate. Front end does not process any more SDOs.
        /// </summary>
        private volatile bool myTerminateRequestPending;

        #endregion


        #region Initialization

        /// <summary>
        /// Initializes a new instance of the <see cref="SdoLayerData"/> class.
        /// </summary>
        /// <param name="dataLayerCommand">
        /// The data link layer.
        /// </param>
        /// <param name="sdoLayerFeedback">
        /// The SDO feedback.
        /// </param>
        public SdoLayerData(
            [NotNull] IDataLayerCommand dataLayerCommand,
            [NotNull] ISdoLayerFeedback sdoLayerFeedback)
        {
            DataLayerCommand = dataLayerCommand;
            SdoLayerFeedback = sdoLayerFeedback;
        }

        #endregion
        #region Public Properties

        public bool TerminateRequestPending
        {
            get
            {
                return myTerminateRequestPending;
            }
            set
            {
                myTerminateRequestPending = value;
                if (value)
                {
                    SdoContainers.Delete();
                }
            }
        }
        #endregion
    }
}
