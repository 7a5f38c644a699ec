/*
 * Exposes the press setup function block's settings to the editor and keeps its list of ports in
 * step with them. The constructor registers five inputs and three outputs. It then assigns the
 * optional settings through their own setters, so each setter's change action enables the matching
 * ports. Each setter hands the old value, the new value and a change action to the undo manager.
 * The action toggles the affected port by index, reports the IO count, writes TargetConfig and
 * raises property and project-CRC notifications, while the getters only read TargetConfig.
 */
using MeldaRo.Gui.Interfaces;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.Press
{
	public sealed class PressSetupViewModel : FunctionBlockViewModelBase<PressSetupConfig>
	{
		/// <summary>
		/// These indexes are positions in the constructor's Add order: among inputs, 2 is EN2, 3 is
		/// Top and 4 is Restart, and among outputs, 1 is RestartRequired. Reordering the AddInput
		/// or AddOutput calls means updating these constants.
		/// </summary>
		private const int Release2Index = 2;
		private const int RestartIndex = 4;
		private const int RestartRequiredIndex = 1;
		private const int SingleStrokeIndex = 3;

		public PressSetupViewModel()
		{
			// Inputs
			AddInput("OnStart");
			AddInput("EN1");
			AddInput("EN2");
			AddInput("Top");

			AddInput("Restart", true, "PortRisingFallingEdge", false);

			// Outputs
			AddOutput("Enable");
			AddOutput("RestartRequired", true, "PortDisplay", true);
			AddOutput("EN1Inverted");

			// Immediately activate optional configs
			UseRelease2 = true;

			// As with UseRelease2 above, assigning through the setter runs its change action,
			// which enables the Top input. The RestartInterlock assignment below likewise enables
			// Restart and RestartRequired.
			UseSingleStroke = true;

			RestartInterlock = PressSetupConfig.RestartInterlockModes.Always;

			// Reports the port count once more after all the defaults have been applied.
			OnNumberOfIOsChanged();
		}

		#region User visible properties

		[DisplayCategory(DisplayCategoryAttribute.Categories.Category1, 0)]
		[DisplayType(DisplayTypes.ComboBox, 0, "", "", true, null)]
		public PressSetupConfig.RestartInterlockModes RestartInterlock
		{
			get { return TargetConfig.RestartInterlock; }
			set
			{
			    // Every mode except None needs both the Restart input and the RestartRequired
			    // output, so this one flag enables or disables both together.
			    var isEnabled = (value != PressSetupConfig.RestartInterlockModes.None);

				AddToUndoManagerAndCompile(nameof(RestartInterlock),
										   RestartInterlock,
										   value,
										   () =>
										   {
                                               SetInputEnabled(RestartIndex, isEnabled);
                                               SetOutputEnabled(RestartRequiredIndex, isEnabled);
											   
											   OnNumberOfIOsChanged();

											   TargetConfig.RestartInterlock = value;

											   OnPropertyAndProjectCrcChanged(nameof(RestartInterlock));
										   });
			}
		}

        [DisplayCategory(DisplayCategoryAttribute.Categories.Category1, 0)]
        [DisplayType(DisplayTypes.ComboBox, 3, "", "", true, null)]
        public FunctionBlock.PulseTimes RestartPulseTimeMinimum
        {
            get { return TargetConfig.RestartPulseTimeMinimum; }
            set
            {
                // Unlike the other setters, this one calls AddToUndoManager rather than the
                // compiling variant. Since no port depends on the pulse time, the action only
                // stores the value, raises notifications and calls OnTargetConfigurationUpdated.
                AddToUndoManager(nameof(RestartPulseTimeMinimum),
                                        RestartPulseTimeMinimum,
                                        value,
                                        () =>
                                        {
                                            TargetConfig.RestartPulseTimeMinimum = value;
                                            OnPropertyAndProjectCrcChanged(nameof(RestartPulseTimeMinimum));
                                            OnTargetConfigurationUpdated();
                                        });
            }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.Category1, 0)]
		[DisplayType(DisplayTypes.Checkbox, 1, "", "", true, null)]
		public bool UseRelease2
		{
			get { return TargetConfig.UseRelease2; }
			set
			{
				AddToUndoManagerAndCompile(nameof(UseRelease2),
										   UseRelease2,
										   value,
										   () =>
										   {
											   // UseRelease2 gates only the EN2 input at index 2,
											   // and no output depends on it.
											   SetInputEnabled(Release2Index, value);

											   OnNumberOfIOsChanged();

											   TargetConfig.UseRelease2 = value;

											   OnPropertyAndProjectCrcChanged(nameof(UseRelease2));
										   });
			}
		}

		[DisplayCategory(DisplayCategoryAttribute.Categories.Category1, 0)]
		[DisplayType(DisplayTypes.Checkbox, 2, "", "", true, null)]
		public bool UseSingleStroke
		{
			get { return TargetConfig.UseSingleStroke; }
			set
			{
				AddToUndoManagerAndCompile(nameof(UseSingleStroke),
										   UseSingleStroke,
										   value,
										   () =>
										   {
											   // UseSingleStroke gates the Top input at index 3.
											   SetInputEnabled(SingleStrokeIndex, value);

											   OnNumberOfIOsChanged();

											   TargetConfig.UseSingleStroke = value;

											   OnPropertyAndProjectCrcChanged(nameof(UseSingleStroke));
										   });
			}
		}

	    #endregion
	}
}
