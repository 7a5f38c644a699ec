/*
 * Identifies a protocol endpoint by a 4-bit class and a 4-bit module index, which together fill
 * one header byte, with ModuleIndex serialized first. Static helpers classify a module index as
 * the CPU or one of the two gateways. IsValid bounds the index, and CompareTo orders peers by
 * class and then by index so they can be sorted.
 */
using System;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Protocol
{
    public sealed class PeerId : IComparable
    {
        #region Constants
        /// <summary>
        /// These are fixed module slots: the CPU is 0 and the gateways are 13 and 14.
        /// Gateway2ModuleIndex is also the upper bound that IsValid checks.
        /// </summary>
        public const int CpuModuleIndex = 0;
        public const int Gateway1ModuleIndex = 13;
        public const int Gateway2ModuleIndex = 14;
        #endregion

        #region Enums
        public enum ClassTypes
        {
            Default = 0,
            ElravelProStationId1 = 1,
            ElravelProStationId2 = 2,
            ElravelProStationId3 = 3,
            ElravelProStationId4 = 4,
            ElravelProStationId5 = 5,
            ElravelProStationId6 = 6,
            ElravelProStationId7 = 7,
            ElravelProStationId8 = 8,
            MeldaRo = 15
        }
        #endregion

        #region Public Properties
        [SerializationMember(1, 4)]
        public ClassTypes Class { get; set; }

        public bool IsValid
        {
            get
            {
                // Accepts 0 through 14. A 4-bit index can also hold 15, and that value is reported
                // invalid.
                return (ModuleIndex >= 0) && (ModuleIndex <= Gateway2ModuleIndex);
            }
        }

        [SerializationMember(0, 4)]
        public int ModuleIndex { get; set; }
        #endregion

        #region Public Methods and Operators
        public static bool IsCpuModule(int moduleIndex)
        {
            return moduleIndex == CpuModuleIndex;
        }

        public static bool IsGateway1(int moduleIndex)
        {
            return Gateway1ModuleIndex == moduleIndex;
        }

        public static bool IsGateway2(int moduleIndex)
        {
            return Gateway2ModuleIndex == moduleIndex;
        }

        public static bool IsGatewayModule(int moduleIndex)
        {
            return IsGateway1(moduleIndex) || IsGateway2(moduleIndex);
        }
        #endregion
        #region Methods
        /// <summary>
        /// Null sorts before any peer, so this returns 1, and an object that is not a PeerId
        /// throws. When this peer's Class is Default the class step is skipped, so Default.3
        /// against MeldaRo.5 compares only 3 with 5 and returns -1.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1;
            }

            var id = obj as PeerId;
            if (id != null)
            {
                int classComparison = Class == ClassTypes.Default ? 0 : Class.CompareTo(id.Class);
                if (classComparison != 0)
                {
                    return classComparison;
                }
                return ModuleIndex.CompareTo(id.ModuleIndex);
            }
            throw new MeldaRoException("Object being compared is not of type PeerId, {0} (Value = {1})!", obj.GetType(), obj);
        }
        #endregion

        #region Public Methods and Operators
        public override string ToString()
        {
            // Produces the class and index wrapped in literal quote characters, for example
            // "Default.13" including the quotes.
            return string.Format("\"{0}.{1}\"", Class, ModuleIndex);
        }
        #endregion
    }
}
