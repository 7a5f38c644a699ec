using System;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Serialization;
using MeldaRo.Serialization.Tools;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;
using Xunit;

namespace MeldaRo.Tests.Serialization
{
    public class FunctionBlockSerializationTests
    {
        [Fact]
        public void EmergencyStopIsWrittenInTheDeclaredBitLayoutAndReadBack()
        {
            var config = new DualChannelEmergencyStopConfig { SwitchOnLock = true, DiscrepancyTime = 500 };
            config.Inputs[1].SetInputFeed(IoTypes.InputSdio, 3, 5);
            config.Inputs[1].Invert = true;

            byte[] bytes = SerializationHelper.BinarySerialize(config);

            Assert.Equal(40, bytes.Length);
            Assert.Equal((int)FunctionBlockTypes.DualChannel, BitConverter.ToUInt16(bytes, 0));
            Assert.Equal((byte)DualChannelBase.DualChannelModes.EmergencyStop, bytes[2]);
            // 2 bits evaluation mode, 1 bit switch-on lock, 5 bits padding
            Assert.Equal(0x01 | 0x04, bytes[3]);
            Assert.Equal(500, BitConverter.ToUInt16(bytes, 4));
            Assert.Equal(7, BitConverter.ToUInt16(bytes, 6));
            Assert.Equal(0, BitConverter.ToUInt16(bytes, 8));
            // Input 0: index 0, bit 0, not inverted, no IO
            Assert.Equal(new byte[] { 0, 0, 0 }, new[] { bytes[10], bytes[11], bytes[12] });
            // Input 1: index 3; bit 5 and invert in one byte (4 + 1 bits, 3 padding); the IO type in 6 bits
            Assert.Equal(new byte[] { 3, 5 | 0x10, (byte)IoTypes.InputSdio }, new[] { bytes[13], bytes[14], bytes[15] });

            var read = new DualChannelEmergencyStopConfig();
            new BinaryObjectDeserializer().Deserialize(read, bytes);

            Assert.True(read.SwitchOnLock);
            Assert.Equal(500, read.DiscrepancyTime);
            Assert.Equal(IoTypes.InputSdio, read.Inputs[1].IoType);
            Assert.Equal(3u, read.Inputs[1].Index);
            Assert.Equal(5u, read.Inputs[1].BitPosition);
            Assert.True(read.Inputs[1].Invert);
        }

        [Fact]
        public void ChecksumMembersTakeTheCrcOfTheBytesBeforeThem()
        {
            byte[] mac = SerializationHelper.BinarySerialize(new MacAddress("00-11-22-33-44-55"));
            Assert.Equal(Crc16.ComputeChecksum(mac, 6, 0xFFFF), BitConverter.ToUInt16(mac, 6));
            Assert.NotEqual(
                BitConverter.ToUInt16(mac, 6),
                BitConverter.ToUInt16(SerializationHelper.BinarySerialize(new MacAddress("00-11-22-33-44-56")), 6));

            var control = new Control();
            control.SetControl(ControlIdentifiers.Run);
            byte[] bytes = SerializationHelper.BinarySerialize(control);

            // The first checksum covers the command and ticket of safety controller 1, as the controller's STM32 reads them.
            byte[] words = Stm32Helper.CreateCompatibleData(bytes, 0, 20);
            var crc = new Crc32 { ChecksumType = Crc32.ChecksumTypes.Posix };
            crc.ComputeChecksum(words, 0, words.Length, 0u);
            crc.FinalizeChecksum();
            Assert.Equal(crc.Checksum, control.ChecksumSafetyController1);
            Assert.Equal(crc.Checksum, BitConverter.ToUInt32(bytes, 20));
        }

        [Fact]
        public void InvalidInputIsRefused()
        {
            Assert.Empty(SerializationHelper.BinarySerialize(new object()));

            var config = new DualChannelEmergencyStopConfig();
            Assert.Throws<MeldaRoException>(() => new BinaryObjectDeserializer().Deserialize(config, new byte[39]));

            config.Inputs = null;
            Assert.Throws<MeldaRoException>(() => SerializationHelper.BinarySerialize(config));
        }
    }
}
