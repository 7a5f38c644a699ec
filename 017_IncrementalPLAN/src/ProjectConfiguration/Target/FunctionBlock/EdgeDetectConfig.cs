/*
 * Describes an edge detector with one input, one output (OutputMask 1) and a mode that starts at
 * Positive.
 */
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    #region Usings

	#endregion

    public class EdgeDetectConfig : FunctionBlockBase
    {
        #region Constants

        private const uint NumInputs = 1;

        private const uint NumOutputs = 1;
        #endregion

        #region Constructors

        public EdgeDetectConfig()
            : base(FunctionBlockTypes.EdgeDetect, NumInputs, NumOutputs)
        {
            Mode = EdgeDetectModes.Positive;
        }

        #endregion

        #region Enums

        /// <summary>
        /// Values start at 1; PositiveAndNegative, 3, equals Positive OR Negative (1 | 2) bitwise.
        /// </summary>
        public enum EdgeDetectModes
        {
            Positive = 1,

            Negative = 2,

            PositiveAndNegative = 3
        }

        #endregion

        /// <summary>
        /// Unlike most members here, the mode has a second argument of 32.
        /// </summary>
        [SerializationMember(10, 32)]
        public EdgeDetectModes Mode { get; set; }
    }
}
