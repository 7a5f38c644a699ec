/*
 * Exposes the single-stroke press function block's settings to the editor and keeps its ports in
 * step with them. The constructor registers seven inputs and two outputs, then assigns defaults
 * through the setters so that their change actions enable the matching ports. Each setter hands
 * the old value, the new value and a change action to the undo manager. The action toggles ports
 * by index, updates TargetConfig and raises property and project-CRC notifications. Startup muting
 * links three members: OnMutingAtStartup drives the Up input and IsOnMutingAtStartupActive, and
 * that flag decides whether MaxStartupMutingTime shows TargetConfig's value or a locally kept one.
 */
using MeldaRo.Gui.Interfaces;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Tools.Safe;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.Press
{
	public sealed class PressSingleStrokeViewModel : FunctionBlockViewModelBase<PressSingleStrokeConfig>
    {
        /// <summary>
        /// Positions follow the constructor's Add order: among inputs, EN2 is 2, EN3 is 3, Up is 5
        /// and Restart is 6, and among outputs, RestartRequired is 1. Top, at input 4, has no
        /// constant because no setter here toggles it.
        /// </summary>
        private const int Release2Index = 2;
        private const int Release3Index = 3;
        private const int RestartIndex = 6;
        private const int RestartRequiredIndex = 1;
        private const int UpIndex = 5;

	    public PressSingleStrokeViewModel()
	    {
			// Inputs
			AddInput("OnStart");
			AddInput("EN1");
			AddInput("EN2");
		    AddInput("EN3");
		    AddInput("Top");
		    AddInput("Up");
		    AddInput("Restart", true, "PortRisingFallingEdge", false);

			// Outputs
			AddOutput("Enable");
		    AddOutput("RestartRequired", true, "PortDisplay", true);

			// Immediately activate optional configs
			UseRelease2 = true;
		    UseRelease3 = true;
		    // ForRelease3 is not None, so this enables the Up input and makes startup muting
		    // active. The MaxStartupMutingTime getter therefore reads TargetConfig when the 30
		    // below is assigned.
		    OnMutingAtStartup = PressSingleStrokeConfig.OnMutingAtStartupTypes.ForRelease3;
			MaxStartupMutingTime = 30;
			RestartInterlock = PressSingleStrokeConfig.RestartInterlockModes.Always;

			OnNumberOfIOsChanged();
		}

		#region User visible properties

		[DisplayCategory(DisplayCategoryAttribute.Categories.Category1, 0)]
        [DisplayType(DisplayTypes.Checkbox, 7, "", "", true, null)]
        public bool DisableRestartInterlock
		{
            get { return TargetConfig.DisableRestartInterlock; }
			set
			{
                // No port depends on this flag, so the action only stores it and notifies.
                AddToUndoManagerAndCompile(nameof(DisableRestartInterlock),
										   DisableRestartInterlock,
										   value,
										   () =>
										   {
											   TargetConfig.DisableRestartInterlock = value;

											   OnPropertyAndProjectCrcChanged(nameof(DisableRestartInterlock));
										   });
			}
		}

        /// <summary>
        /// This flag is computed from OnMutingAtStartup and has no setter, so the OnMutingAtStartup
        /// change action raises its notification explicitly. MaxStartupMutingTime uses it both as
        /// its EnabledBinding and in its getter.
        /// </summary>
        [UsedImplicitly]
        public bool IsOnMutingAtStartupActive => OnMutingAtStartup != PressSingleStrokeConfig.OnMutingAtStartupTypes.None;

        /// <summary>
        /// Holds the last value entered for MaxStartupMutingTime, starting at 30 like the
        /// constructor default. It lets the field keep showing that value while startup muting is
        /// None and TargetConfig holds 0.
        /// </summary>
        private ushort myBackMaxStartingMutingTime = 30;

	    [DisplayCategory(DisplayCategoryAttribute.Categories.Category1, 0)]
	    [DisplayType(DisplayTypes.TimeDisplay, 5, 1d, 7200d, 1d, "s", "", true, false, null, EnabledBinding = nameof(IsOnMutingAtStartupActive))]
        public ushort MaxStartupMutingTime
        {
            get
            {
                // Example: after entering 45 and then switching startup muting to None,
                // TargetConfig drops to 0, but this branch still returns 45.
                if (!IsOnMutingAtStartupActive)
                {
                    return myBackMaxStartingMutingTime;
                }

                return TargetConfig.MaxStartupMutingTime;
            }
            set
            {
                // The local copy is written directly rather than inside the change action. The
                // getter falls back to it whenever startup muting is None.
                myBackMaxStartingMutingTime = value;

                AddToUndoManagerAndCompile(nameof(MaxStartupMutingTime),
                                           MaxStartupMutingTime,
                                           value,
                                           () =>
                                           {
                                               TargetConfig.MaxStartupMutingTime = value;
                                               OnPropertyAndProjectCrcChanged(nameof(MaxStartupMutingTime));
                                           });
            }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.Category1, 0)]
        [DisplayType(DisplayTypes.ComboBox, 3, "", "", true, null)]
        public PressSingleStrokeConfig.OnModeTypes OnMode
        {
            get { return TargetConfig.OnMode; }
            set
            {
                AddToUndoManagerAndCompile(nameof(OnMode),
                                           OnMode,
                                           value,
                                           () =>
                                           {
                                               TargetConfig.OnMode = value;

                                               OnPropertyAndProjectCrcChanged(nameof(OnMode));
                                           });
            }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.Category1, 0)]
	    [DisplayType(DisplayTypes.ComboBox, 4, "", "", true, null)]
        public PressSingleStrokeConfig.OnMutingAtStartupTypes OnMutingAtStartup
	    {
            get { return TargetConfig.OnMutingAtStartup; }
		    set
		    {
			    AddToUndoManagerAndCompile(nameof(OnMutingAtStartup),
										   OnMutingAtStartup,
										   value,
										   () =>
										   {
                                               // Any muting type other than None needs the Up input
                                               // at index 5.
                                               var isUpVisible = value != PressSingleStrokeConfig.OnMutingAtStartupTypes.None;

											   SetInputEnabled(UpIndex, isUpVisible);

                                               TargetConfig.OnMutingAtStartup = value;

											   // without startup muting the maximum startup muting time is reset to 0
											   if (value == PressSingleStrokeConfig.OnMutingAtStartupTypes.None)
                                               {
                                                   // Clearing TargetConfig means a mode without startup
                                                   // muting carries no muting time. The editor
                                                   // meanwhile shows the local copy through the getter.
                                                   TargetConfig.MaxStartupMutingTime = 0;
                                               }

											   OnNumberOfIOsChanged();

                                               OnPropertyAndProjectCrcChanged(nameof(OnMutingAtStartup));
                                               
                                               // Refreshes the enabled state bound to the time
                                               // field, since this derived flag raises no
                                               // notification on its own.
                                               OnPropertyChanged(nameof(IsOnMutingAtStartupActive));
										   });
		    }
	    }

        [DisplayCategory(DisplayCategoryAttribute.Categories.Category1, 0)]
	    [DisplayType(DisplayTypes.ComboBox, 0, "", "", true, null)]
	    public PressSingleStrokeConfig.RestartInterlockModes RestartInterlock
	    {
		    get { return TargetConfig.RestartInterlock; }
		    set
		    {
			    AddToUndoManagerAndCompile(nameof(RestartInterlock),
										   RestartInterlock,
										   value,
										   () =>
										   {
                                               // Every mode except None needs both the Restart
                                               // input and the RestartRequired output, so this one
                                               // flag drives both.
                                               var isEnabled = (value != PressSingleStrokeConfig.RestartInterlockModes.None);

                                               SetInputEnabled(RestartIndex, isEnabled);
											   SetOutputEnabled(RestartRequiredIndex, isEnabled);

                                               TargetConfig.RestartInterlock = value;

											   OnNumberOfIOsChanged();

											   OnPropertyAndProjectCrcChanged(nameof(RestartInterlock));
										   });
		    }
	    }

        [DisplayCategory(DisplayCategoryAttribute.Categories.Category1, 0)]
        [DisplayType(DisplayTypes.ComboBox, 6, "", "", true, null)]
        public FunctionBlock.PulseTimes RestartPulseTimeMinimum
        {
            get { return TargetConfig.RestartPulseTimeMinimum; }
            set
            {
                // No port depends on the pulse time, so the action only stores it and notifies.
                AddToUndoManagerAndCompile(nameof(RestartPulseTimeMinimum),
                                        RestartPulseTimeMinimum,
                                        value,
                                        () =>
                                        {
                                            TargetConfig.RestartPulseTimeMinimum = value;
                                            OnPropertyAndProjectCrcChanged(nameof(RestartPulseTimeMinimum));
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
											   // Gates only the EN2 input; UseRelease3 below does
											   // the same for EN3 at index 3.
											   SetInputEnabled(Release2Index, value);

											   OnNumberOfIOsChanged();

											   TargetConfig.UseRelease2 = value;

											   OnPropertyAndProjectCrcChanged(nameof(UseRelease2));
										   });
	        }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.Category1, 0)]
        [DisplayType(DisplayTypes.Checkbox, 2, "", "", true, null)]
        public bool UseRelease3
        {
	        get { return TargetConfig.UseRelease3; }
            set
            {
		        AddToUndoManagerAndCompile(nameof(UseRelease3),
										   UseRelease3,
										   value,
										   () =>
										   {
											   SetInputEnabled(Release3Index, value);

											   OnNumberOfIOsChanged();

											   TargetConfig.UseRelease3 = value;

											   OnPropertyAndProjectCrcChanged(nameof(UseRelease3));
										   });
	        }
	    }

		#endregion
	}
}
