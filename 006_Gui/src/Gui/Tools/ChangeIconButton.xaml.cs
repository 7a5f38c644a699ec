/*
 * Lets the user pick a tree icon, either from a list of named icons or from an image file on disk.
 * The list box shows one of three static name lists from IconLists, and IconSet chooses which. A
 * DataContext that implements IHardwareModule switches an unset control to module icons in large
 * size. Choosing a file hands its path to the IChangeableTreeViewItem in DataContext and then
 * clears IsOpen. A double click also clears IsOpen. Nothing here sets IsOpen back to true.
 */
namespace MeldaRo.Gui.Tools
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using MeldaRo.Tools;
    using ProjectConfiguration;
    using ProjectConfiguration.Interfaces;
    using Views.Dialog;

    public partial class ChangeIconButton : UserControl
    {
        /// <summary>
        /// Each change of IconSet goes through OnIconSetChanged, which swaps the list box source.
        /// The default value is Default, so a control that never sets IconSet gets no callback and
        /// keeps the constructor's list.
        /// </summary>
        public static readonly DependencyProperty IconSetProperty = DependencyProperty.Register(
            "IconSet",
            typeof( IconSetValues ),
            typeof( ChangeIconButton ),
            new FrameworkPropertyMetadata( OnIconSetChanged ) );

        /// <summary>
        /// This code-behind only ever writes false to IsOpen: after a successful file choice and on
        /// a double click.
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            "IsOpen",
            typeof( bool ),
            typeof( ChangeIconButton ),
            new PropertyMetadata( false ) );

        /// <summary>
        /// Set to true only together with IconSet = Modules in OnDataContextChanged; this
        /// code-behind never reads it.
        /// </summary>
        public static readonly DependencyProperty LargeIconSizeProperty = DependencyProperty.Register(
            "LargeIconSize",
            typeof( bool ),
            typeof( ChangeIconButton ),
            new PropertyMetadata( false ) );

        /// <summary>
        /// Default has no case in OnIconSetChanged. Switching back to Default leaves the list box
        /// showing whichever list it had before.
        /// </summary>
        public enum IconSetValues
        {
            Default,
            IoTypes,
            FunctionBlock,
            Modules
        }

        public ChangeIconButton()
        {
            // The list box field only exists after InitializeComponent, so the default list is
            // assigned after that call.
            InitializeComponent();

            //Init Icon Source für den Default-Fall (SensorOrActorIcon)
            myListBox.ItemsSource = IconLists.ActorsAndSensors;
        }

        public IconSetValues IconSet
        {
            get { return (IconSetValues)GetValue( IconSetProperty ); }
            set { SetValue( IconSetProperty, value ); }
        }

        public bool IsOpen
        {
            get { return (bool)GetValue( IsOpenProperty ); }
            set { SetValue( IsOpenProperty, value ); }
        }

        public bool LargeIconSize
        {
            get { return (bool)GetValue( LargeIconSizeProperty ); }
            set { SetValue( LargeIconSizeProperty, value ); }
        }

        /// <summary>
        /// Reads the new value from the event args rather than from the property, and replaces
        /// ItemsSource to match. For example, FunctionBlock makes the list show the Functionblocks
        /// names.
        /// </summary>
        private static void OnIconSetChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var uc = d as ChangeIconButton;
            if( uc != null )
            {
                //ChangeIconSetting

                var currentSet = (IconSetValues)e.NewValue;
                switch( currentSet )
                {
                    case IconSetValues.IoTypes:
                        uc.myListBox.ItemsSource = IconLists.ActorsAndSensors;
                        break;
                    case IconSetValues.FunctionBlock:
                        uc.myListBox.ItemsSource = IconLists.Functionblocks;
                        break;
                    case IconSetValues.Modules:
                        // Module icons are offered only when ToolVersionTools.IsOriginalTool()
                        // returns true. Otherwise the list box gets a fresh empty list and shows
                        // no entries.
                        if( ToolVersionTools.IsOriginalTool() )
                        {
                            uc.myListBox.ItemsSource = IconLists.Modules;
                        }
                        else
                        {
                            uc.myListBox.ItemsSource = new List<string>();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Cancelling the file dialog does nothing. If DataContext does not implement
        /// IChangeableTreeViewItem, the cast or call throws. That exception, like any from
        /// ChangeTreeIcon, is caught and its message is shown.
        /// </summary>
        private void ChooseImageOnClick(object sender, RoutedEventArgs e) 
        {
            var openFileDialog = new System.Windows.Forms.OpenFileDialog { Filter = FileConstants.FileFilterImages };
            if( System.Windows.Forms.DialogResult.OK == openFileDialog.ShowDialog() )
            {
                try
                {
                    ((IChangeableTreeViewItem) DataContext).ChangeTreeIcon( openFileDialog.FileName );
                    // Reached only when ChangeTreeIcon did not throw, so a failed change leaves
                    // the control open.
                    IsOpen = false;
                }
                catch( Exception ex )
                {
                    MsgBox.Show( ex.Message );
                }
            }
        }

        /// <summary>
        /// Upgrades an unset control to the module icon set with large icons when the new
        /// DataContext is a hardware module. Once IconSet is Modules the condition fails, so the
        /// switch happens at most once per control.
        /// </summary>
        private void OnDataContextChanged( object sender, DependencyPropertyChangedEventArgs e )
        {
            if( ( IconSet == IconSetValues.Default ) && ( DataContext as IHardwareModule ) != null )
            {
                IconSet = IconSetValues.Modules;
                LargeIconSize = true;
            }
        }

        /// <summary>
        /// Same effect as IsOpen = false; the property is written through its dependency property
        /// directly.
        /// </summary>
        private void OnMouseDoubleClick( object sender, MouseButtonEventArgs e )
        {
            SetValue( IsOpenProperty, false );
        }
    }

    /// <summary>
    /// Fixed name lists used as list box sources. They are static, so every ChangeIconButton shares
    /// the same list instances.
    /// </summary>
    internal static class IconLists
    {
        //ModulList
        public static readonly List<string> Modules = new List<string>
        {
            "HardwareSNS4084KA",
            "HardwareSAORS1",
            "HardwareSAORS2"
        };

        //Input/Output List
        public static readonly List<string> ActorsAndSensors = new List<string>
        {
            "ActorBulbColored",
            "ActorContractorColored",
            "ActorContractorDualColored",
            "ActorContractorParallel",
            "ActorDriveColored",
            "ActorDualPNPColored",
            "ActorLampColored",
            "ActorMotorColored",
            "ActorPNPColored",
            "ActorRobotColored",
            "ActorScrewDriveColored",
            "ActorValveColored",
            "ActorValveDualColored",
            "SensorAgree3PosColored",
            "SensorAgreeColored",
            "SensorBWS2Colored",
            "SensorBWS3Colored",
            "SensorBWS4Colored",
            "SensorCamshaftColored",
            "SensorDualWithLockColored",
            "SensorEDMColored",
            "SensorEmergencyColored",
            "SensorEmergencyDualColored",
            "SensorLightBeamC4Colored",
            "SensorLightBeamColored",
            "SensorMagneticColored",
            "SensorMagneticSafeColored",
            "SensorMode1of2Colored",
            "SensorMode1of2TestedColored",
            "SensorMode1of3Colored",
            "SensorMode1of3TestedColored",
            "SensorMode1of4Colored",
            "SensorMode1of4TestedColored",
            "SensorMode1of5Colored",
            "SensorMode1of6Colored",
            "SensorMode1of7Colored",
            "SensorMode1of8Colored",
            "SensorMutingColored",
            "SensorReedColored",
            "SensorSafeColored",
            "SensorSafeDualColored",
            "SensorSafetyMatColored",
            "SensorSafetyMatSmartColored",
            "SensorStartColored",
            "SensorStartEDMColored",
            "SensorStopColored",
            "SensorSwAntiDualColored",
            "SensorSwBrakeColored",
            "SensorSwBrakeDualColored",
            "SensorSwMakeColored",
            "SensorSwMakeDualColored",
            "SensorSwShortDualColored",
            "SensorTestOutColored",
            "SensorTransponderColored",
            "SensorTwoHandAColored",
            "SensorTwoHandCColored",
            "SensorWithLockColored",
            "TreeUserDefinedColored"
        };

        //FBs
        public static readonly List<string> Functionblocks = new List<string>
        {
            "FBlockANDColored",
            "FBlockApplication",
            "FBlockBinCodeColored",
            "FBlockBinDecodeColored",

            "FBlockCoastdownColored",
            "FBlockConnection",
            "FBlockCounterDownColored",
            "FBlockCounterUpColored",

            "FBlockCounterUpDownColored",
            "FBlockCycleColored",
            "FBlockDelayedOffAdjColored",
            "FBlockDelayedOffColored",

            "FBlockDelayedOnAdjColored",
            "FBlockDelayedOnColored",
            "FBlockDoubleDualSafeColored",
            "FBlockDoubleTwoHandColored",

            "FBlockEdgeColored",
            "FBlockEmergencyColored",
            "FBlockFailureColored",
            "FBlockFShutOffBypassColored",

            "FBlockFShutOffColored",
            "FBlockJKColored",
            "FBlockLightGridColored",
            "FBlockLogColored",

            "FBlockMutingCrossBothColored",
            "FBlockMutingCrossColored",
            "FBlockMutingParallelColored",
            "FBlockMutingSeqColored",

            "FBlockNOT",
            "FBlockNOTColored",
            "FBlockORColored",
            "FBlockPressAutoColored",

            "FBlockPressCycleColored",
            "FBlockPressExcentricColored",
            "FBlockPressSetupColored",
            "FBlockPressSingleStepColored",

            "FBlockPressUniColored",
            "FBlockRemanentColored",
            "FBlockResetColored",
            "FBlockRestartColored",

            "FBlockRSColored",
            "FBlockSwitchColored",
            "FBlockTColored",
            "FBlockUserColored",

            "FBlockUserLockedColored",
            "FBlockXORColored"
        };
    }
}
