/*
 * Top-level CPU module configuration tagged CpuV2. It joins the input, output and fast shut-off
 * data blocks as members 0 to 2 and inherits a module address from HardwareModuleBase.
 */
using MeldaRo.ProjectConfiguration.Target.Shared;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Hardware
{
	[SerializationClass(10000)]
	[ConfigurationTag("CpuV2")]
	public sealed class CpuModuleV2Config : HardwareModuleBase, IFastShutOffConfig
	{
		public CpuModuleV2Config()
		{
			DataInput = new CpuModuleDataInput();
			DataOutput = new CpuModuleDataOutput();
			DataFastShutOff = new CpuModuleDataFastShutOff();
		}

		[SerializationMember(0, 0)]
		public CpuModuleDataInput DataInput { get; set; }

		[SerializationMember(1, 0)]
		public CpuModuleDataOutput DataOutput { get; set; }

		[SerializationMember(2, 0)]
		public CpuModuleDataFastShutOff DataFastShutOff { get; set; }

		/// <summary>
		/// Passes the CpuFastShutOff array to IFastShutOffConfig as FastShutOffBase[] through array
		/// covariance, so storing an IoFastShutOff into it throws ArrayTypeMismatchException. It
		/// reads DataFastShutOff on every access.
		/// </summary>
		public FastShutOffBase[] FastShutoff
		{
			get { return DataFastShutOff.FastShutoff; }
		}
	}
}
