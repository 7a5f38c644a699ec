using System;
using MeldaRo.Communication.Protocol;
using MeldaRo.ProjectConfiguration.Target.Protocol;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Tools;
using Xunit;

namespace MeldaRo.Tests.Communication
{
    public class ProtocolFrameTests
    {
        [Fact]
        public void AFrameWithAWrongChecksumOrLengthIsRejected()
        {
            var frame = new ProtocolFrame { Header = new ProtocolHeader { SdoId = SdoTypes.Login, TransactionId = 7 }, UserData = new byte[] { 1, 2, 3 } };
            byte[] data = frame.Serialize();

            var received = new ProtocolFrame();
            Assert.Equal(ErrorTypes.NoError, received.Deserialize(data));
            Assert.Equal(new byte[] { 1, 2, 3 }, received.UserData);
            Assert.Equal(SdoTypes.Login, received.Header.SdoId);

            byte[] corrupt = (byte[])data.Clone();
            corrupt[15] ^= 0x01;
            Assert.Equal(ErrorTypes.Crc16Mismatch, new ProtocolFrame().Deserialize(corrupt));

            byte[] tooLong = (byte[])data.Clone();
            BitConverter.GetBytes((ushort)1001).CopyTo(tooLong, ProtocolHeader.ByteOffsetUserDataSize);
            Assert.Equal(ErrorTypes.InvalidUserDataSize, new ProtocolFrame().Deserialize(tooLong));

            Assert.Equal(ErrorTypes.InvalidHeaderSize, new ProtocolFrame().Deserialize(new byte[13]));
        }
    }
}
