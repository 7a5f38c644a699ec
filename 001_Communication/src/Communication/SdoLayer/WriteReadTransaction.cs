/*
 * Works like a write transaction, but also feeds each processed response frame into an SDO
 * builder. When the transaction succeeds, the collected data is assembled into the container
 * before success is reported.
 */
using MeldaRo.Communication.Interfaces;
using MeldaRo.Tools;

namespace MeldaRo.Communication.SdoLayer
{
    internal sealed class WriteReadTransaction : WriteTransaction
    {
        #region Fields

        /// <summary>
        /// The builder for SDO segments.
        /// </summary>
        private readonly SdoBuilder mySdoBuilder = new SdoBuilder();

        #endregion

        #region Initialization

        public WriteReadTransaction(ISdoContainer sdoContainer, SdoLayerData sdoLayerData)
            : base(sdoContainer, sdoLayerData)
        {
        }

        #endregion

        protected override void OnPostProcess()
        {
            mySdoBuilder.Append(ResponseFrame);
            // A failed check ends the transaction immediately, skipping the step to the next
            // segment.
            ErrorTypes result = mySdoBuilder.CheckTransaction(ResponseFrame);

            if (result.IsOk())
            {
                base.OnPostProcess();
            }
            else
            {
                SetFinishState(result);
            }
        }

        protected override void SetFinishState(ErrorTypes result)
        {
            if (result.IsOk())
            {
                // Assembly runs only on success, and an error it returns replaces NoError before
                // the result reaches the feedback.
                result = mySdoBuilder.AssembleSdo(SdoContainer);
            }

            base.SetFinishState(result);
        }
    }
}
