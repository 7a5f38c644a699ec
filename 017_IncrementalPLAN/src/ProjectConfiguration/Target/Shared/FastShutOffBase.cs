/*
 * Records which of two zones each fast shut-off input belongs to, using the parallel arrays Zone1
 * and Zone2 sized by MaxInputs. The extension methods read and write that pair at one index as a
 * ZoneTypes value: both true is Zone1And2, one true is that zone, and both false is unset. Output
 * holds the enable flag, channel mode and test pulse settings of one output.
 */
using System;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Shared
{
	public static class FastShutOffBaseExtensions
	{
		/// <summary>
		/// Unsets the input; a later GetZoneType on it throws unless createDefault is true.
		/// </summary>
		public static void ClearZoneType(this FastShutOffBase fastShutOff, uint index)
		{
			fastShutOff.Zone1[index] = fastShutOff.Zone2[index] = false;
		}

		/// <summary>
		/// An index past the arrays throws IndexOutOfRangeException. With createDefault, an unset
		/// input is assigned Zone1 and keeps it. For example, Zone1 false and Zone2 true returns
		/// Zone2 and changes nothing.
		/// </summary>
		public static ZoneTypes GetZoneType(this FastShutOffBase fastShutOff, uint index, bool createDefault)
		{
			var zone1 = fastShutOff.Zone1[index];
			var zone2 = fastShutOff.Zone2[index];

			if (zone1 || zone2)
			{
				if (zone1 && zone2)
				{
					return ZoneTypes.Zone1And2;
				}

				return zone1 ? ZoneTypes.Zone1 : ZoneTypes.Zone2;
			}

			if (createDefault)
			{
				fastShutOff.Zone1[index] = true;

				return ZoneTypes.Zone1;
			}

			throw new MeldaRoException("No zone type is set for index {0}.", index);
		}

		/// <summary>
		/// Clears both arrays in place, leaving every input unset while their lengths stay
		/// MaxInputs.
		/// </summary>
		public static void Reset(this FastShutOffBase fastShutOff)
		{
			Array.Clear(fastShutOff.Zone1, 0, fastShutOff.Zone1.Length);
			Array.Clear(fastShutOff.Zone2, 0, fastShutOff.Zone2.Length);
		}

		public static void SetZoneType(this FastShutOffBase fastShutOff, uint index, ZoneTypes zoneType)
		{
			switch (zoneType)
			{
				case ZoneTypes.Zone1:
					fastShutOff.SetZones(index, true, false);
					break;
				case ZoneTypes.Zone2:
					fastShutOff.SetZones(index, false, true);
					break;
				case ZoneTypes.Zone1And2:
					fastShutOff.SetZones(index, true, true);
					break;
				default:
					throw new ArgumentOutOfRangeException("zoneType");
			}
		}

        [System.Diagnostics.Conditional("DEBUG")]
		private static void CheckIndex(this FastShutOffBase fastShutOff, uint index)
		{
			if (index >= fastShutOff.MaxInputs)
			{
				throw new MeldaRoException("Index {0} is not a valid index, range [0..{1}[.", index, fastShutOff.MaxInputs);
			}
		}

		private static void SetZones(this FastShutOffBase fastShutOff, uint index, bool isZone1, bool isZone2)
		{
			fastShutOff.Zone1[index] = isZone1;
			fastShutOff.Zone2[index] = isZone2;
		}
	}

	[SerializationClass(8)]
	public abstract class FastShutOffBase
	{
		protected FastShutOffBase(uint maxInputs)
		{
			MaxInputs = maxInputs;
			Zone1 = new bool[maxInputs];
			Zone2 = new bool[maxInputs];
		}

		public uint MaxInputs
		{
            get;
			private set;
		}	
		
		[SerializationMember(0, 1)]
		public bool[] Zone1 { get; set; }

		[SerializationMember(1, 1)]
		public bool[] Zone2 { get; set; }

		/// <summary>
		/// Prints one bracket per input; inputs in Zone1, in both zones and in none give [z1] [z12]
		/// [-].
		/// </summary>
		public override string ToString()
		{
			var sb = new System.Text.StringBuilder();
			for (uint i = 0u; i < MaxInputs; i++)
			{
				var in1 = Zone1[i];
				var in2 = Zone2[i];

				sb.AppendFormat("[{0}] ", (in1 && in2) ? "z12" : (in1 ? "z1" : (in2 ? "z2" : "-")));
			}

			return sb.ToString().TrimEnd();
		}
	}

	[SerializationClass(8)]
	public sealed class Output
	{
        public enum OutputModes
        {
            SingleChannel,
            DualChannelEquivalent,  
        }

        public Output()
		{
			IsConfigurableOEnabled = false;
		}

		[SerializationMember(0, 1)]
		public bool IsEnabled { get; set; }

        [SerializationMember(1, 2)]
        public OutputModes Mode { get; set; }

        [SerializationMember(2, 1)]
        public bool TestPulseOutput { get; set; }

        [SerializationMemberPadding(3)]
        [SerializationMember(3, 1)]
        public bool IsConfigurableOEnabled { get; set; }

        /// <summary>
        /// IsConfigurableOEnabled is not touched, so it keeps its value across a reset.
        /// </summary>
        public void Reset()
        {
            IsEnabled = false;
            Mode = OutputModes.SingleChannel;
            TestPulseOutput = false;
        }
    }
}
