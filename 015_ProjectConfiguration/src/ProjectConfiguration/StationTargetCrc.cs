using System;
using System.Linq;
using System.Xml.Linq;
using MeldaRo.Serialization;
using MeldaRo.Serialization.Tools;

namespace MeldaRo.ProjectConfiguration
{
    /// <summary>
    /// Checksum of a station's target configuration (the &lt;Target&gt; element built by
    /// <see cref="TargetConfiguration"/>): a CRC-32 as the controller's STM32 computes it over the binary data of
    /// every element (base64 in the XML), in document order. The result is base64 of 8 bytes: the CRC version of
    /// the CPU (bytes 0-3) and the CRC (bytes 4-7), both little-endian; <see cref="Station.Crc"/> is read from
    /// bytes 4-7.
    /// </summary>
    internal static class StationTargetCrc
    {
        private const uint ChecksumStartValue = uint.MaxValue;

        public static string GetCrc(XElement targetElements, uint crcVersion)
        {
            var crc32 = new Crc32 { ChecksumType = Crc32.ChecksumTypes.Posix, Checksum = ChecksumStartValue };

            foreach (XElement element in targetElements.Descendants().Where(element => !element.HasElements && !string.IsNullOrEmpty(element.Value)))
            {
                byte[] binary = Convert.FromBase64String(element.Value);
                byte[] data = Stm32Helper.CreateCompatibleData(binary, 0, binary.Length);
                crc32.ComputeChecksum(data, 0, data.Length, crc32.Checksum);
            }
            crc32.FinalizeChecksum();

            byte[] result = new byte[8];
            BitConverter.GetBytes(crcVersion).CopyTo(result, 0);
            BitConverter.GetBytes(crc32.Checksum).CopyTo(result, 4);
            return Convert.ToBase64String(result);
        }
    }
}
