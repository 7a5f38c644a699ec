/*
 * Holds the result of a hardware scan: fifteen module slots, SD card information and an extended
 * version code. It can write every slot to the log and be reset for a new scan.
 */
using System;
using NLog;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Hardware
{
	public sealed class HardwareScan
	{
		private const int Size = 15;
		/// <summary>
		/// The field is readonly, so Reset clears each slot's properties in place instead of
		/// assigning new modules.
		/// </summary>
		public readonly HardwareModule[] Modules = ArrayUtil.CreateArray<HardwareModule>(Size);
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		public SdCardInfo SdCard { get; set; }

		public ModuleVersionCodeExtended VersionCodeExtended { get; set; }

		public void DumpToLogger()
		{
			for (var i = 0; i < Modules.Length; i++)
			{
				// Each slot is logged through HardwareModule.ToString under a two-digit index, for
				// example Module[03] for i = 3.
				Logger.Info("Module[{0:D2}]: {1}{2}", i, Modules[i], Environment.NewLine);
			}
		}

		public void Reset()
		{
			VersionCodeExtended = null;
			SdCard = null;

			// Only the slot contents are cleared; the fifteen module objects themselves remain.
			foreach (var module in Modules)
			{
				module.TypeCode = null;
				module.VersionCode = null;
				module.SerialNumber = null;
				module.HardwareVersion = null;
				module.GatewayDefaultConfig = null;
			}
		}
	}
}
