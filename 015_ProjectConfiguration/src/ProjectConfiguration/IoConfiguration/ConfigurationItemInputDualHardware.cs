/*
 * Models a two-input hardware item whose sync time is shown in milliseconds, with its visibility
 * and range bound to sibling properties. The sync time follows the default discrepancy time until
 * it is set to some other value. Range and visibility changes raise notifications through
 * OnPropertyChangedNotDirty, while sync time edits go through AddToUndoManager and
 * OnPropertyAndProjectCrcChanged.
 */
using System;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.Tools.Safe;

namespace MeldaRo.ProjectConfiguration.IoConfiguration
{
	internal class ConfigurationItemInputDualHardware : ConfigurationItemInputHardware, IIoDualInputHardware
	{
		private const uint TimeTicks = 4;
		private uint myDiscrepancyTimeDefault;
		private uint myDiscrepancyTimeMax;
		private uint myDiscrepancyTimeMin;
		private bool myIsDiscrepancyVisible;
		private uint mySyncTime;

		public ConfigurationItemInputDualHardware()
		{
			NumberOfInputs = 2;
			NumberOfOutputs = 0;
			// At construction the default is still 0, so the sync time starts at 0 and keeps
			// tracking the default through its setter.
			mySyncTime = DiscrepancyTimeDefault;
		}

		[UsedImplicitly]
		public uint DiscrepancyTimeDefault
		{
			get { return myDiscrepancyTimeDefault; }
			set
			{
				// The sync time only follows the default while it still equals the old default.
				// For example, with default 0 and SyncTime 0, setting the default to 100 makes
				// SyncTime 100; once SyncTime is 50, a new default leaves it at 50. This write has
				// no undo entry and no notification.
				if (SyncTime == myDiscrepancyTimeDefault)
					mySyncTime = value;
				myDiscrepancyTimeDefault = value;
			}
		}

		[UsedImplicitly]
		public uint DiscrepancyTimeMax
		{
			get { return myDiscrepancyTimeMax; }
			set
			{
				// The equality guard suppresses the notification when the value is unchanged.
				if (value == myDiscrepancyTimeMax)
					return;
				myDiscrepancyTimeMax = value;
				OnPropertyChangedNotDirty("DiscrepancyTimeMax");
			}
		}

		[UsedImplicitly]
		public uint DiscrepancyTimeMin
		{
			get { return myDiscrepancyTimeMin; }
			set
			{
				if (value == myDiscrepancyTimeMin)
					return;
				myDiscrepancyTimeMin = value;
				OnPropertyChangedNotDirty("DiscrepancyTimeMin");
			}
		}

		[UsedImplicitly]
		public bool IsDiscrepancyVisible
		{
			get { return myIsDiscrepancyVisible; }
			set
			{
				if (value.Equals(myIsDiscrepancyVisible))
					return;
				myIsDiscrepancyVisible = value;
				OnPropertyChangedNotDirty("IsDiscrepancyVisible");
			}
		}

		/// <summary>
		/// The range and visibility come from the bound properties, and the slider ticks come from
		/// TimeTicks.
		/// </summary>
		[DisplayType(DisplayTypes.Time, 0, "ms", VisibleBinding = "IsDiscrepancyVisible", MinValueBinding = "DiscrepancyTimeMin", MaxValueBinding = "DiscrepancyTimeMax", Ticks = TimeTicks)]
		[DisplayCategory(DisplayCategoryAttribute.Categories.IoAttributes, 0)]
		public uint SyncTime
		{
			get { return mySyncTime; }
			set { this.AddToUndoManager("SyncTime", SyncTime, value, () => { mySyncTime = value; OnPropertyAndProjectCrcChanged("SyncTime"); }); }
		}
	}
}
