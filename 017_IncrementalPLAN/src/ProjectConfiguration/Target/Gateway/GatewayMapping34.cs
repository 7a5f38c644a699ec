/*
 * Describes copy mappings for datasets 3 and 4 and diagnostic mask entries for dataset 3, stored
 * in arrays of 7, 7 and 20 entries together with the counts NumberDataset3, NumberDataset4 and
 * NumberMasksDataset3. The static constructor builds two presets: Default, version 1 with four
 * mappings and 17 masks, and Legacy, version 0 with four mappings and no masks. In both presets
 * each count equals the number of entries filled in. Each preset is one mutable instance held by
 * reference, so any edit to it reaches every holder.
 */
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Gateway
{
    [ConfigurationTag("G104")]
    [SerializationClass(204)]
    public sealed class GatewayMapping34
    {
        [SerializationClass(4)]
        public sealed class MappingEntry
        {
            [SerializationMember(1, 8)]
            public byte Vector { get; set; }

            [SerializationMember(2, 8)]
            public byte Index { get; set; }

            [SerializationMember(3, 8)]
            [SerializationMemberPadding(8)]
            public byte NumberToCopy { get; set; }
        }

        [SerializationClass(7)]
        public sealed class MaskEntry
        {
            [SerializationMember(1, 32)]
            public uint Mask { get; set; }

            [SerializationMember(2, 4)]
            public byte DiagnoseIndex { get; set; }

            [SerializationMember(3, 4)]
            public byte ModulIndex { get; set; }

            [SerializationMember(4, 4)]
            [SerializationMemberPadding(4)]
            public byte MaskLength { get; set; }

            [SerializationMember(5, 8)]
            public byte DiagnoseId { get; set; }
        }

        public enum PossibleMappings
        {
            /// <summary>
            /// The values 0 and 1 equal the Version numbers that the static constructor sets on
            /// Legacy and Default.
            /// </summary>
            LegacyMapping = 0,
            DefaultMapping = 1
        }

        private const uint MappingEntriesMax = 7;
        private const uint MaskEntriesMax = 20;

        public GatewayMapping34()
        {
            // All three arrays get their full capacity up front, so the preset code can write
            // indices up to 6 and 19 without resizing.
            MappingDataset3 = ArrayUtil.CreateArray<MappingEntry>(MappingEntriesMax);
            MappingDataset4 = ArrayUtil.CreateArray<MappingEntry>(MappingEntriesMax);
            MaskDataset3 = ArrayUtil.CreateArray<MaskEntry>(MaskEntriesMax);
        }

        [SerializationMember(1, 8)] public byte NumberDataset3 { get; set; }
        [SerializationMember(2, 8)] public byte NumberDataset4 { get; set; }
        [SerializationMember(3, 8)] public byte NumberMasksDataset3 { get; set; }
        [SerializationMember(4, 8)] public byte Version { get; set; }
        [SerializationMember(5, 0)] public MappingEntry[] MappingDataset3 { get; set; }
        [SerializationMember(6, 0)] public MappingEntry[] MappingDataset4 { get; set; }
        [SerializationMember(7, 0)] public MaskEntry[] MaskDataset3 { get; set; }
        [SerializationMember(8, 16)] public ushort reserved1 { get; set; }

        [SerializationMember(9, 16)]
        [SerializationCrc16(ushort.MaxValue)]
        public ushort ChecksumData1 { get; set; }

        public static GatewayMapping34 Default { get; private set; }

        /// <summary>
        /// Runs once before the type is first used, so Default and Legacy are filled before any
        /// gateway constructor reads Default.
        /// </summary>
        static GatewayMapping34()
        {
            Default = new GatewayMapping34
            {
                NumberDataset3 = 4,
                NumberDataset4 = 0,
                NumberMasksDataset3 = 17,
                Version = 1,
                reserved1 = 0
            };
            // Default fills mapping slots 0 to 3, matching NumberDataset3 = 4; slots 4 to 6 stay
            // as the instance constructor created them.
            Default.MappingDataset3[0] = new MappingEntry { Vector = 22, Index = 0, NumberToCopy = 10 };
            Default.MappingDataset3[1] = new MappingEntry { Vector = 23, Index = 0, NumberToCopy = 1 };
            Default.MappingDataset3[2] = new MappingEntry { Vector = 24, Index = 0, NumberToCopy = 1 };
            Default.MappingDataset3[3] = new MappingEntry { Vector = 21, Index = 0, NumberToCopy = 48 };

            Default.MaskDataset3[0] = new MaskEntry
            {
                Mask = 0xFFFFFFFE,
                DiagnoseIndex = 0,
                ModulIndex = 0,
                MaskLength = 4,
                DiagnoseId = 11
            };
            Default.MaskDataset3[1] = new MaskEntry
            {
                Mask = uint.MaxValue,
                DiagnoseIndex = 1,
                ModulIndex = 0,
                MaskLength = 4,
                DiagnoseId = 12
            };
            Default.MaskDataset3[2] = new MaskEntry
            {
                Mask = 0x7272FFFF,
                DiagnoseIndex = 2,
                ModulIndex = 0,
                MaskLength = 2,
                DiagnoseId = 13
            };
            // Entries 3 and 4 differ from entry 2 only in ModulIndex (13 and 14), MaskLength 1 and
            // DiagnoseId 0.
            Default.MaskDataset3[3] = new MaskEntry
            {
                Mask = 0x7272FFFF,
                DiagnoseIndex = 2,
                ModulIndex = 13,
                MaskLength = 1,
                DiagnoseId = 0
            };
            Default.MaskDataset3[4] = new MaskEntry
            {
                Mask = 0x7272FFFF,
                DiagnoseIndex = 2,
                ModulIndex = 14,
                MaskLength = 1,
                DiagnoseId = 0
            };
            // Fills entries 5 to 16, twelve in all, with DiagnoseIndex running 3 to 14 and
            // ModulIndex 1 to 12 (i = 5 gives 3 and 1). With entries 0 to 4 that makes 17,
            // matching NumberMasksDataset3, and entries 17 to 19 stay as constructed.
            for (var i = 5; i <= 16; i++)
            {
                Default.MaskDataset3[i] = new MaskEntry
                {
                    Mask = 0xFFFFFF36,
                    DiagnoseIndex = (byte) (i - 2),
                    ModulIndex = (byte) (i - 4),
                    MaskLength = 4,
                    DiagnoseId = 0
                };
            }

            // Legacy has no mask entries and leaves reserved1 at its default of 0.
            Legacy = new GatewayMapping34
            {
                NumberDataset3 = 4,
                NumberDataset4 = 0,
                NumberMasksDataset3 = 0,
                Version = 0
            };
            // Legacy uses the same four vectors as Default in the order 22, 21, 23, 24 with counts
            // 4, 48, 4, 4; Default uses 22, 23, 24, 21 with 10, 1, 1, 48.
            Legacy.MappingDataset3[0] = new MappingEntry { Vector = 22, Index = 0, NumberToCopy = 4 };
            Legacy.MappingDataset3[1] = new MappingEntry { Vector = 21, Index = 0, NumberToCopy = 48 };
            Legacy.MappingDataset3[2] = new MappingEntry { Vector = 23, Index = 0, NumberToCopy = 4 };
            Legacy.MappingDataset3[3] = new MappingEntry { Vector = 24, Index = 0, NumberToCopy = 4 };
        }

        public static GatewayMapping34 Legacy { get; private set; }
    }
}
