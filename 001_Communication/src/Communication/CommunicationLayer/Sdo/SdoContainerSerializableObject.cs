namespace MeldaRo.Communication.CommunicationLayer.Sdo
{
	using System;
	using MeldaRo.ProjectConfiguration.Target.Protocol;
	using MeldaRo.ProjectConfiguration.Target.Sdo;
	using MeldaRo.Serialization;

	/// <summary>
	/// Implementation of the <see cref="ISdoContainer"/> interface for a serializable .Net object.
	/// </summary>
	public sealed class SdoContainerSerializableObject : SdoContainerBase
	{
		#region Constructors and Destructors

		/// <summary>
		/// Constructor of the <see cref="SdoContainerSerializableObject"/> class.
		/// </summary>
		/// <param name="destinationClass">Class of the SDO destination.</param>
		/// <param name="moduleIndex">Index of the module.</param>
		/// <param name="sdoType">Type of the SDO.</param>
		/// <param name="commandType">Type of the command.</param>
		/// <param name="sdoData">Serializable user data.</param>
		public SdoContainerSerializableObject(PeerId.ClassTypes destinationClass, Int32 moduleIndex, SdoTypes sdoType, ProtocolCommandTypes commandType, object sdoData) 
            : base(destinationClass, moduleIndex, sdoType, commandType)
		{
			this.SdoObject = sdoData;
		}

		#endregion

		#region Properties

		/// <inheritdoc />
		public override Byte[] BinaryData
		{
			get 
            {
				return SerializationHelper.BinarySerialize(this.SdoObject);
			}

			set 
            {
				SerializationHelper.BinaryDeserialize(this.SdoObject, value); 
			}
		}

		/// <inheritdoc />
		public override object SdoObject { get; }

		#endregion
	}
}
