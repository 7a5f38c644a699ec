using MeldaRo.Communication.Interfaces;
using MeldaRo.ProjectConfiguration.Target.Protocol;
using MeldaRo.Tools;

namespace MeldaRo.Communication.SdoLayer
{
    /// <summary>
    /// Reads an SDO: the first request starts the read, each further request asks for the next segment
    /// until the target sends the last one.
    /// </summary>
    internal sealed class ReadTransaction : TransactionBase
    {
        #region Fields

        /// <summary>
        /// The builder for SDO segments.
        /// </summary>
        private readonly SdoBuilder mySdoBuilder = new SdoBuilder();

        #endregion

        #region Initialization

        public ReadTransaction(ISdoContainer sdoContainer, SdoLayerData sdoLayerData)
            : base(sdoContainer, sdoLayerData)
        {
        }

        #endregion

        #region Methods

        protected override void OnPostProcess()
        {
            mySdoBuilder.Append(ResponseFrame);
            ErrorTypes result = mySdoBuilder.CheckTransaction(ResponseFrame);

            if (!result.IsOk() || mySdoBuilder.IsComplete)
            {
                SetFinishState(result);
            }
        }

        protected override void OnPreProcess()
        {
            RequestFrame.Header.Command.SegmentationType = mySdoBuilder.IsStarted
                                                               ? SegmentationTypes.SegmentInner
                                                               : SegmentationTypes.Unsegmented;
        }

        protected override void SetFinishState(ErrorTypes result)
        {
            if (result.IsOk())
            {
                result = mySdoBuilder.AssembleSdo(SdoContainer);
            }

            base.SetFinishState(result);
        }

        #endregion
    }
}
