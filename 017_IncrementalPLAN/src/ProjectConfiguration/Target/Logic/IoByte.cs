/*
 * Names one byte of I/O by type and index. It is built either from an IoPin, dropping the pin's
 * bit position, or from the two values directly.
 */
using System;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Target.Hardware;

namespace MeldaRo.ProjectConfiguration.Target.Logic
{
	public sealed class IoByte
	{
		public uint Index { get; set; }

		public IoTypes IoType { get; set; }

		public static IoByte Create(IoPin ioPin)
		{
			return new IoByte
			{
				IoType = ioPin.IoType,
				Index = ioPin.Index
			};
		}

		public static IoByte Create(IoTypes ioType, uint index)
		{
			return new IoByte
			{
				IoType = ioType,
				Index = index
			};
		}

		/// <summary>
		/// Used for readable logging of a byte address, for example "IO-type = X, index = 2".
		/// </summary>
		public override string ToString()
		{
			return String.Format("IO-type = {0}, index = {1}", IoType, Index);
		}
	}
}
