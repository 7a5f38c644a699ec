/*
 * Describes an OR block with eight input pins and a single output, and declares a minimum input
 * count of 2.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    #region Usings

    #endregion

    public class OrConfig : FunctionBlockBase
    {
        #region Constants

        public const uint MaxInputs = 8;
        public const uint MinInputs = 2;

        private const uint NumOutputs = 1;

        #endregion

        #region Constructors

        public OrConfig() : base(FunctionBlockTypes.Or, MaxInputs, NumOutputs)
        {
        }

        #endregion

        /// <summary>
        /// Recomputed from Inputs on each read; pins after the last enabled one are not counted,
        /// but unused gaps before it are.
        /// </summary>
        [SerializationMember(11, 8)]
        [SerializationMemberPadding(8, PaddingTypes.Right)]
        public uint InputNumberForSerialization
        {
            get { return HighestEnabledInputPin; }
            set { }
        }
    }
}
