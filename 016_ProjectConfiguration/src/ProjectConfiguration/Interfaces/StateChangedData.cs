using System;
using System.Linq;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Target.Hardware;

namespace MeldaRo.ProjectConfiguration.Interfaces
{
    /// <summary>
    /// This class is sent from the target to the gui and the other way around.
    /// </summary>
    public sealed class StateChangedData
    {
        #region Public  Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="StateChangedData"/> class.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="number">The number.</param>
        /// <param name="index">The index.</param>
        /// <param name="isActive">if set to <c>true</c> [is active].</param>
        public StateChangedData(IoTypes type, uint number, uint index, bool isActive)
        {
            this.IoType = type;
            this.Number = number;
            this.Index = index;
            this.Active = isActive;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StateChangedData"/> class.
        /// </summary>
        /// <param name="pin">The pin.</param>
        /// <param name="isActive">if set to <c>true</c> [is active].</param>
        public StateChangedData(IoPin pin, bool isActive)
        {
            this.IoType = pin.IoType;
            this.Number = pin.Index;
            this.Index = pin.BitPosition;
            this.Active = isActive;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="StateChangedData"/> is active.
        /// </summary>
        /// <value>
        ///   <c>true</c> if active; otherwise, <c>false</c>.
        /// </value>
        public bool Active { get; private set; }

        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        public uint Index { get; private set; }

        /// <summary>
        /// Gets or sets the type of the io.
        /// </summary>
        /// <value>
        /// The type of the io.
        /// </value>
        public IoTypes IoType { get; private set; }

        /// <summary>
        /// Gets or sets the number.
        /// </summary>
        /// <value>
        /// The number.
        /// </value>
        public uint Number { get; private set; }


        /// <summary>
        /// Gets or sets the current cpu time.
        /// </summary>
        public uint Time { get; set; }

        #endregion

        #region ToString

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return string.Format("Port state notification: {0} [{1}, {2}] : {3}",
                                 IoType, Number, Index, Active);
        }

        #endregion
    }
}
