/*
 * Holds a module's construction level as two ASCII letters and two minor numbers, and formats them
 * as a version string.
 */
using System;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
	[SerializationClass(4)]
	public class ModuleConstructionLevel
	{
		[SerializationMember(0, 8)]
		public byte MajorLeftChar { get; set; }

		[SerializationMember(1, 8)]
		public byte MajorRightChar { get; set; }

		[SerializationMember(2, 8)]
		public byte MinorLeftVersion { get; set; }

		[SerializationMember(3, 8)]
		public byte MinorRightVersion { get; set; }

		public string MajorVersion
		{
			get
			{
				// When both bytes are zero, no level is set; ToString then shows A-xx.
				if (MajorLeftChar == 0 && MajorRightChar == 0)
				{
					return string.Empty;
				}

				return System.Text.Encoding.ASCII.GetString(new[] { MajorLeftChar, MajorRightChar }).Trim().TrimStart('\0');
			}
		}

		public override string ToString()
		{
			// Letters A and B with minors 1 and 5 give AB-01.05.
			return string.IsNullOrEmpty(MajorVersion) ? "A-xx" : string.Format("{0}-{1:D2}.{2:D2}", MajorVersion, MinorLeftVersion, MinorRightVersion);
		}
	}
}
