/*
 * Reads feature bits from a 16-bit options word; bit 0 marks press support and bit 1 marks motion
 * support.
 */
using System;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
	[SerializationClass(2)]
	public class ModuleOptions
	{
		[SerializationMember(0, 16)]
        public ushort SpecificOptions { get; set; }

		public bool SupportsPress
		{
			get { return (SpecificOptions & 1) == 1; }
		}

		public bool SupportsMotion
		{
			get { return (SpecificOptions & 2) == 2; }
		}

		/// <summary>
		/// The option code is a hexadecimal string, so "3" requires bits 0 and 1 and "10" requires
		/// bit 4.
		/// </summary>
		public bool CheckSupport(string strOptionCode)
		{
			var optionCode = Convert.ToUInt16(strOptionCode, 16);
			return (SpecificOptions & optionCode) == optionCode;
		}

		/// <summary>
		/// Passes only when every bit of codeToSupport is set both in the parsed option code and in
		/// SpecificOptions.
		/// </summary>
		public bool CheckSpecificSupport(string strOptionCode, OptionCodes codeToSupport)
		{
			var optionCode = Convert.ToUInt16(strOptionCode, 16);
			return (SpecificOptions & optionCode & (ushort)codeToSupport) == (ushort)codeToSupport;
		}
	}
}
