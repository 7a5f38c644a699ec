/*
 * Maps each ControlIdentifiers value to a pair of state command words, one for each safety
 * controller.
 */
using System;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
	internal static class StateCommand
	{
		private static readonly Tuple<uint, uint>[] Commands = 
			{
				Tuple.Create<uint, uint>(3u, 4244635647u),

				Tuple.Create<uint, uint>(4u, 4227858431u),

				Tuple.Create<uint, uint>(5u, 4211081215u),

				Tuple.Create<uint, uint>(21u, 3942645759u),

				Tuple.Create<uint, uint>(9u, 4143972351u),

				Tuple.Create<uint, uint>(3u, 4244635647u),
			};

		/// <summary>
		/// The enum value is used directly as the array index, so entries must follow the enum
		/// order, and a value outside 0 to 5 throws IndexOutOfRangeException.
		/// </summary>
		public static uint GetStateCommandSafetyController1(ControlIdentifiers controlIdentifier)
		{
			return Commands[(int)controlIdentifier].Item1;
		}

		public static uint GetStateCommandSafetyController2(ControlIdentifiers controlIdentifier)
		{
			return Commands[(int)controlIdentifier].Item2;
		}
	}
}
