/*
 * Describes a multiple two-hand block with six input pins and one output. It is configured by
 * trigger edge, number of two-hand inputs and number of enabling inputs.
 */
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    #region Usings

    #endregion

    public class MultipleTwoHandConfig : FunctionBlockBase
    {
        #region Constants

        /// <summary>
        /// Two-hand inputs range from 2 to 3 and enabling inputs from 0 to 2; the constructor
        /// starts both at their minimum.
        /// </summary>
        public const uint MaxEnablingNumber = 2;
        public const uint MaxTwoHandInputNumber = 3;
        public const uint MinEnablingNumber = 0;
        public const uint MinTwoHandInputNumber = 2;
        private const uint MaxInputs = 6;

        private const uint NumOutputs = 1;

        #endregion

        #region Constructors

        public MultipleTwoHandConfig() : base(FunctionBlockTypes.MultipleTwoHand, MaxInputs, NumOutputs)
        {
            EnablingInputNumber = MinEnablingNumber;
            TwoHandInputNumber = MinTwoHandInputNumber;
        }

        #endregion

        #region Enums

        public enum TriggerTypes
        {
            RaisingEdge = 0,

            FallingEdge = 1
        }

        #endregion

        #region Properties

        /// <summary>
        /// Members 10 to 12 have second arguments 1, 2 and 2; with the padding of 3 they total 8,
        /// the value of member 13, which here carries no padding.
        /// </summary>
        [SerializationMember(12, 2)]
        [SerializationMemberPadding(3, PaddingTypes.Right)]
        public uint EnablingInputNumber { get; set; }

        [SerializationMember(13, 8)]
        public uint InputNumberForSerialization
        {
            get { return HighestEnabledInputPin; }

            set { }
        }

        [SerializationMember(10, 1)]
        public TriggerTypes TriggerType { get; set; }

        [SerializationMember(11, 2)]
        public uint TwoHandInputNumber { get; set; }

        #endregion
    }
}
