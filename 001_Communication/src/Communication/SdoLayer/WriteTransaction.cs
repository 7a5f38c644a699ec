/*
 * Sends a container's binary data as segments of at most 998 bytes, one segment per Process step.
 * The full data length goes into the header's TotalUserDataSize. After the last segment is
 * acknowledged, the transaction finishes with NoError.
 */
using System.Collections.Generic;

using MeldaRo.Communication.Interfaces;
using MeldaRo.Communication.Protocol;
using MeldaRo.Tools;

namespace MeldaRo.Communication.SdoLayer
{
    internal class WriteTransaction : TransactionBase
    {
        #region Fields

        /// <summary>
        /// Iterates over the segments of the data to be written.
        /// </summary>
        private readonly IEnumerator<SegmentBuilder.SegmentDescriptor> myEnumerator;

        /// <summary>
        /// Signals that all segments have been written.
        /// </summary>
        private bool myIsEndOfWrite;

        #endregion

        #region Initialization

        public WriteTransaction(ISdoContainer sdoContainer, SdoLayerData sdoLayerData)
            : base(sdoContainer, sdoLayerData)
        {
            byte[] data = sdoContainer.BinaryData;
            RequestFrame.Header.TotalUserDataSize = (uint)data.Length;

            // 998 payload bytes plus 2 give a UserDataSize of 1000, the maximum that
            // CheckUserDataSize accepts.
            SegmentBuilder segmentBuilder = new SegmentBuilder(data, 998);
            myEnumerator = segmentBuilder.Segments().GetEnumerator();

            // The first advance makes Current valid before the first OnPreProcess. Empty data
            // still yields one empty segment, so this starts out false.
            myIsEndOfWrite = !myEnumerator.MoveNext();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs only after an acknowledged, checked response, so each segment is sent until it
        /// succeeds or the transaction fails.
        /// </summary>
        protected override void OnPostProcess()
        {
            // Move on to the next segment of current transaction
            myIsEndOfWrite = !myEnumerator.MoveNext();

            if (myIsEndOfWrite)
            {
                SetFinishState(ErrorTypes.NoError);
            }
        }

        protected override void OnPreProcess()
        {
            // Copies the current segment's type and bytes into the request frame before it is
            // serialized.
            RequestFrame.Header.Command.SegmentationType = myEnumerator.Current.SegmentationType;
            RequestFrame.UserData = myEnumerator.Current.Data;
        }

        #endregion
    }
}
