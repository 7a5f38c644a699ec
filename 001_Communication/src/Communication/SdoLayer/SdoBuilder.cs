using System;
using System.Collections.Generic;
using System.IO;

using NLog;

using MeldaRo.Communication.Interfaces;
using MeldaRo.Communication.Protocol;
using MeldaRo.ProjectConfiguration.Target.Protocol;
using MeldaRo.Tools;

namespace MeldaRo.Communication.SdoLayer
{
    /// <summary>
    /// Puts the user data of the response frames (segments) of a transaction together into one SDO.
    /// </summary>
    internal sealed class SdoBuilder
    {
        #region Static Fields

        /// <summary>
        /// The logger of this class.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Fields

        /// <summary>
        /// The user data received so far.
        /// </summary>
        private readonly MemoryStream myData = new MemoryStream();

        /// <summary>
        /// The segmentation types of the received segments, in order.
        /// </summary>
        private readonly List<SegmentationTypes> mySegmentationTypes = new List<SegmentationTypes>();

        /// <summary>
        /// The total size of the SDO as the last response frame announced it.
        /// </summary>
        private uint myTotalUserDataSize;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether the last segment has been received.
        /// </summary>
        public bool IsComplete
        {
            get
            {
                return mySegmentationTypes.Count > 0
                       && (mySegmentationTypes[mySegmentationTypes.Count - 1] == SegmentationTypes.Unsegmented
                           || mySegmentationTypes[mySegmentationTypes.Count - 1] == SegmentationTypes.SegmentEnd);
            }
        }

        /// <summary>
        /// Gets a value indicating whether a segment has been received.
        /// </summary>
        public bool IsStarted
        {
            get
            {
                return mySegmentationTypes.Count > 0;
            }
        }

        #endregion

        #region Public Methods and Operators

        public void Append(ProtocolFrame responseFrame)
        {
            myData.Write(responseFrame.UserData, 0, responseFrame.UserData.Length);
            mySegmentationTypes.Add(responseFrame.Header.Command.SegmentationType);
            myTotalUserDataSize = responseFrame.Header.TotalUserDataSize;
        }

        /// <summary>
        /// Puts the received user data into the SDO of the container.
        /// </summary>
        /// <param name="sdoContainer">
        /// The container receiving the SDO.
        /// </param>
        /// <returns>
        /// The <see cref="ErrorTypes"/> error reason.
        /// </returns>
        public ErrorTypes AssembleSdo(ISdoContainer sdoContainer)
        {
            if (myData.Length != myTotalUserDataSize)
            {
                Logger.Error("SDO {0} has {1} bytes, announced were {2} bytes!", sdoContainer.SdoType, myData.Length, myTotalUserDataSize);
                return ErrorTypes.InvalidTotalDataSize;
            }

            try
            {
                sdoContainer.BinaryData = myData.ToArray();
            }
            catch (Exception e)
            {
                Logger.Error("SDO {0} could not be built ({1})!", sdoContainer.SdoType, e.Message);
                return ErrorTypes.CorruptSdo;
            }

            return ErrorTypes.NoError;
        }

        /// <summary>
        /// Checks the last appended segment: its place in the order of segments and the size received so far.
        /// </summary>
        /// <param name="responseFrame">
        /// The response frame appended last.
        /// </param>
        /// <returns>
        /// The <see cref="ErrorTypes"/> error reason.
        /// </returns>
        public ErrorTypes CheckTransaction(ProtocolFrame responseFrame)
        {
            SegmentationTypes segmentationType = responseFrame.Header.Command.SegmentationType;
            bool isSequenceOk;
            if (mySegmentationTypes.Count == 1)
            {
                isSequenceOk = segmentationType == SegmentationTypes.Unsegmented || segmentationType == SegmentationTypes.SegmentBegin;
            }
            else
            {
                SegmentationTypes previous = mySegmentationTypes[mySegmentationTypes.Count - 2];
                isSequenceOk = (previous == SegmentationTypes.SegmentBegin || previous == SegmentationTypes.SegmentInner)
                               && (segmentationType == SegmentationTypes.SegmentInner || segmentationType == SegmentationTypes.SegmentEnd);
            }

            if (!isSequenceOk)
            {
                Logger.Error("Segment {0} out of order, segments = {1}!", segmentationType, string.Join(", ", mySegmentationTypes));
                return ErrorTypes.SegmentedReadDataflowError;
            }

            if (myData.Length > myTotalUserDataSize)
            {
                Logger.Error("{0} bytes received, announced were {1} bytes!", myData.Length, myTotalUserDataSize);
                return ErrorTypes.InvalidTotalDataSize;
            }

            return ErrorTypes.NoError;
        }

        #endregion
    }
}
