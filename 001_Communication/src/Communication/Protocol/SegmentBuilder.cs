/*
 * Splits a byte array into segments of at most a given size. Segments are produced lazily as the
 * enumeration advances, and each one gets its own copy of the bytes, its offset, its count and a
 * segmentation type: unsegmented, begin, inner or end. Reset can swap in another array for later
 * enumerations. A null array throws once enumeration starts, and an empty array yields a single
 * shared empty, unsegmented descriptor.
 */
using System;
using System.Collections.Generic;

using MeldaRo.ProjectConfiguration.Target.Protocol;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Communication.Protocol
{
    /// <summary>
    /// Build segments of a byte stream which are very long.
    /// </summary>
    internal sealed class SegmentBuilder
    {
        #region Static Fields

        /// <summary>
        /// Holds byte array for initializing.
        /// </summary>
        private static readonly SegmentDescriptor EmptySegment = new SegmentDescriptor
                                                                 {
                                                                     SegmentationType =
                                                                         SegmentationTypes
                                                                         .Unsegmented,
                                                                     Count = 0,
                                                                     Offset = 0,
                                                                     Data = new byte[0]
                                                                 };

        #endregion

        #region Fields

        /// <summary>
        /// The complete array to be divided.
        /// </summary>
        private byte[] myData;

        /// <summary>
        /// The maximal size of a segment.
        /// </summary>
        private readonly int mySegmentSize;

        #endregion

        #region Construction
        
        /// <summary>
        /// Initializes a new instance of the <see cref="SegmentBuilder"/> class.
        /// </summary>
        /// <param name="data">
        /// The data to be divided.
        /// </param>
        /// <param name="segmentSize">
        /// The segment Size maximal size.
        /// </param>
        public SegmentBuilder([NotNull] byte[] data, int segmentSize)
        {
            // Null is not checked here; it is detected only when Segments is enumerated.
            Reset(data);
            mySegmentSize = segmentSize;
        }

        #endregion
        #region Public Methods and Operators

        public sealed class SegmentDescriptor
        {
            #region Public Fields
            /// <summary>
            /// Count equals the length of Data, and Offset is the start index of that data in the
            /// source array.
            /// </summary>
            public int Count;
            public byte[] Data;
            public int Offset;
            public SegmentationTypes SegmentationType;
            #endregion
        }

        [UsedImplicitly]
        public void Reset(byte[] data)
        {
            myData = data;
        }

        /// <summary>
        /// As an iterator, this method runs the null check at the first MoveNext, not at the call
        /// itself.
        /// </summary>
        public IEnumerable<SegmentDescriptor> Segments()
        {
            if (myData == null)
            {
                throw new MeldaRoException("Array is null!");
            }

            if (myData.Length == 0)
            {
                // The same static instance is returned every time, so its Data array is shared
                // between callers.
                yield return EmptySegment;
            }
            else
            {
                // Each step advances by whichever is smaller of the remaining bytes and the
                // segment size.
                for (int remainder, index = 0; index < myData.Length; index += remainder >= mySegmentSize ? mySegmentSize : remainder)
                {
                    remainder = myData.Length - index;
                    // Overflow means more bytes follow this segment. A remainder exactly equal to
                    // the segment size is therefore the last segment.
                    bool hasSegmentationOverflow = remainder > mySegmentSize;

                    int segmentSize = remainder >= mySegmentSize ? mySegmentSize : remainder;
                    
                    // Find segmentation type
                    SegmentationTypes segmentationType = SegmentationTypes.Unsegmented;
                    // Example with a segment size of 998: 2000 bytes give Begin (998 bytes at
                    // offset 0), Inner (998 at 998) and End (4 at 1996). 999 bytes give Begin and
                    // then End with 1 byte. 998 bytes give a single Unsegmented segment.
                    if (index == 0)
                    {
                        if (hasSegmentationOverflow)
                        {
                            segmentationType = SegmentationTypes.SegmentBegin;
                        }
                    }
                    else
                    {
                        segmentationType = hasSegmentationOverflow
                                               ? SegmentationTypes.SegmentInner
                                               : SegmentationTypes.SegmentEnd;
                    }

                    // Copy data
                    byte[] data = new byte[segmentSize];
                    // Copies the bytes, so later changes to the source array do not alter segments
                    // that were already produced.
                    Array.Copy(myData, index, data, 0, segmentSize);

                    // Yield return to enable foreach iteration
                    yield return new SegmentDescriptor
                                 {
                                     SegmentationType = segmentationType,
                                     Count = segmentSize,
                                     Offset = index,
                                     Data = data
                                 };
                }
            }
        }

        #endregion
    }
}
