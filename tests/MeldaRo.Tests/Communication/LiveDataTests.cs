using System.Collections.Generic;
using MeldaRo.NativeMethods;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Serialization;
using Xunit;

namespace MeldaRo.Tests.Communication
{
    // Live monitoring (job E10): CommunicationCallbacks.OnGetOnlineData hands the polled blobs to LiveDataAnalyser,
    // whose reports the connection's StateDispatcher passes to the page ports.
    public class LiveDataTests
    {
        [Fact]
        public void TheFirstDataReportsEveryActivePinAndLaterDataOnlyTheChangedOnes()
        {
            var reported = new List<string>();
            LogicEngine.PortStateChangedDelegate onPortState = (type, number, index, active) =>
                reported.Add(string.Format("{0} {1}.{2} {3}", type, number, index, active ? 1 : 0));
            var online = new OnlineData();
            var temp = new OnlineDataTempVector();
            online.InputSdio[2] = 0x81;
            online.StatusCpu[1] = 0x80000000;
            temp.Temporary[5] = 0x0002;
            temp.Temporary[257] = 0x8000;

            LiveDataAnalyser analyser = LiveDataAnalyser.Instance;
            analyser.PortStateChanged += onPortState;
            try
            {
                analyser.Reset();
                analyser.SetLiveData(SerializationHelper.BinarySerialize(temp), SerializationHelper.BinarySerialize(online));
                reported.Sort();
                // Function block n's output k is IoPin(Temporary, n, k); blocks from 256 on are Temporary2.
                Assert.Equal(new[] { "InputSdio 2.0 1", "InputSdio 2.7 1", "StatusCpu 1.31 1", "Temporary 5.1 1", "Temporary2 1.15 1" }, reported);

                reported.Clear();
                online.InputSdio[2] = 0x03;
                analyser.SetLiveData(SerializationHelper.BinarySerialize(temp), SerializationHelper.BinarySerialize(online));
                reported.Sort();
                Assert.Equal(new[] { "InputSdio 2.1 1", "InputSdio 2.7 0" }, reported);
            }
            finally
            {
                analyser.PortStateChanged -= onPortState;
            }
        }
    }
}
