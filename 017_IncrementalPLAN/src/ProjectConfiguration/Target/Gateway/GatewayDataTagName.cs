/*
 * Stores nine tag names, each in a 22-byte zero-terminated UTF-8 buffer, plus a parallel array of
 * their byte lengths and a CRC. Each TagName knows its slot index and raises LengthOfNameChanged
 * whenever its Name is set. The outer constructor wires every one of them to write that length
 * into Length at the same index. Length changes only through Name, so assigning Data directly
 * leaves it stale.
 */
using System;
using System.Text;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Gateway
{
    [ConfigurationTag("G96")]
    [SerializationClass(212)]
    public sealed class GatewayDataTagName
    {
        [SerializationClass(MaxLength)]
        public sealed class TagName
        {
            private const int MaxLength = 22;

            public TagName()
            {
                Name = string.Empty;
            }

            public int Index { private get; set; }

            public event Action<int, int> LengthOfNameChanged;

            public string Name
            {
                get
                {
                    return Encoding.UTF8.GetString(Data).TrimEnd((char) 0);
                }

                set
                {
                    var encodedBytes = Encoding.UTF8.GetBytes(value);
                    Array.Resize(ref encodedBytes, MaxLength);
                    Data = encodedBytes;
                    Data[Data.Length - 1] = 0;

                    if (LengthOfNameChanged != null)
                    {
                        // The length is capped at 21, the bytes that fit before the forced
                        // terminator: "Pump" reports 4, and a 30-byte name reports 21.
                        LengthOfNameChanged(Index, Math.Min(MaxLength - 1, Encoding.UTF8.GetByteCount(value)));
                    }
                }
            }

            [SerializationMember(1, 8)] public byte[] Data { get; set; }
        }


        private const int NumberOfNames = 9;
        public const int ReceiveOffset = 4;

        public GatewayDataTagName()
        {
            Name = new TagName[NumberOfNames];
            Length = new byte[NumberOfNames];
            for (var i = 0; i < NumberOfNames; i++)
            {
                Name[i] = new TagName
                {
                    Index = i
                };
                // The lambda reads the Length property at call time, so it writes into whatever
                // array Length holds at that moment.
                Name[i].LengthOfNameChanged += (index, length) => { Length[index] = (byte) length; };
            }
        }

        [SerializationMember(1, 0)] public TagName[] Name { get; set; }

        [SerializationMember(3, 8)]
        [SerializationMemberPadding(24)]
        public byte[] Length { get; set; }

        [SerializationMember(6, 16)]
        [SerializationCrc16(ushort.MaxValue)]
        public ushort Crc { get; set; }
    }
}
