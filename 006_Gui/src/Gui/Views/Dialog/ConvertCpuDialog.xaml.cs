/*
 * Converts the current station's CPU to another CPU type and shows the conversion log. Setting Cpu
 * fills the source text and builds the target list, and choosing a target in myTo refills
 * myVersion with every entry of that name. The Cpu getter then returns the chosen version, not the
 * value that was set. OnConvert builds a CpuConverter for that version and shows its log, which
 * OnSave can write to a file. Between Loaded and Closing the dialog listens to the station, so
 * toggling automatic hardware generation rebuilds the targets.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using MeldaRo.Gui.Resources;
using MeldaRo.Gui.Tools;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.HardwareConfiguration;
using MeldaRo.Tools;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;


namespace MeldaRo.Gui.Views.Dialog {
    /// <summary>
    /// Interaction logic for ConvertCpuDialog.xaml
    /// </summary>
    public partial class ConvertCpuDialog : ModalWindow {
        #region attributes

        /// <summary>
        /// Assigned only in OnConvert, and OnSave reads its log, so saving depends on a conversion
        /// having run first.
        /// </summary>
        private CpuConverter myConverter;
        /// <summary>
        /// Holds all candidate CPU entries, including every version of each name. myTo shows one
        /// entry per name, and myVersion shows the versions of the chosen name.
        /// </summary>
        private readonly IList<RepositoryItem> myCpus = new List<RepositoryItem>();

        #endregion

        #region construction and initialization

        public ConvertCpuDialog()
            : base( null ) {
            InitializeComponent();
            this.myLog.Document.Blocks.Add( new Paragraph( new Bold( new Run( Resource.GuiConvertCpuWarning ) ) {
                Foreground = System.Windows.Media.Brushes.Red
            } ) );
        }

        #endregion

        #region properties

        public IRepositoryItem Cpu {
            get { return (IRepositoryItem)myVersion.SelectedValue; }
            set {
                this.myFrom.Text = string.Format( Resource.GuiConvertCpuText, value.Header );
                BuildConversionTargetList( value );
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Collects every CPU type except itemToExclude, compared by reference. When automatic
        /// hardware generation is on, only types that support the station's needed capabilities are
        /// kept. It then fills myTo with the first entry for each name: for example, entries A/1,
        /// A/2 and B/1 give myTo the items A/1 and B/1, while myCpus keeps all three for myVersion.
        /// </summary>
        private void BuildConversionTargetList( IRepositoryItem itemToExclude )
        {
            this.myCpus.Clear();
            foreach( IRepositoryItem cpu in Repository.CpuTypes.Keys.Where( ( cpu ) => { return !( itemToExclude == cpu ); } ) ) {
                if( Project.CurrentProject.CurrentStation.AutomaticHardwareGenerationEnabled ) {
                    if( cpu.AreCapabilitiesSupported( Project.CurrentProject.CurrentStation
                        .GetNeededCPUCapabilities() ) ) {
                        myCpus.Add( (RepositoryItem)cpu );
                    }
                } else {
                    myCpus.Add( (RepositoryItem)cpu );
                }
            }
            IList<RepositoryItem> currentCpus = new List<RepositoryItem>();
            foreach( RepositoryItem cpu in this.myCpus.Where
                ( ( cpu ) => { return currentCpus.All( ( i ) => { return !( i.Name == cpu.Name ); } ); } ) ) {
                currentCpus.Add( cpu );
            }
            this.myTo.Items.Clear();
            foreach( RepositoryItem cpu in currentCpus ) {
                this.myTo.Items.Add( cpu );
            }
            this.myTo.SelectedIndex = 0;
        }

        private void myCheckBox_Loaded( object sender, RoutedEventArgs e )
        {
            DORTELIN.XControls.XCheckBox checkbox = sender as DORTELIN.XControls.XCheckBox;
            if( ( checkbox ) != null ) {
                // Binds the box two-way to the current station's flag and writes each toggle at
                // once, so the station can report the change to CurrentStation_PropertyChanged.
                checkbox.SetBinding( ToggleButton.IsCheckedProperty, new Binding(
                    "CurrentStation.AutomaticHardwareGenerationEnabled" )
                {
                    Source = Project.CurrentProject,
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
                } );
            }
        }
        #endregion

        #region event handling

        private void CurrentStation_PropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            if( e.PropertyName.Equals( "AutomaticHardwareGenerationEnabled" ) ) {
                // Rebuilds the targets, leaving out the CPU type the station currently uses.
                BuildConversionTargetList( Project.CurrentProject.CurrentStation.HardwareModules.CpuModule.Factory );
            }
        }

        private void OnSelectionChanged( object sender, SelectionChangedEventArgs e )
        {
            // The old version is read before the list is cleared, so the same addendum can be kept
            // when the target changes.
            RepositoryItem oldVersion = myVersion.SelectedItem as RepositoryItem;
            RepositoryItem currentCpu = myTo.SelectedItem as RepositoryItem;
            this.myVersion.Items.Clear();
            int index = 0;
            if( currentCpu != null ) {
                foreach( RepositoryItem cpu in myCpus.Where( ( cpu ) => { return currentCpu.Name == cpu.Name; } ) ) {
                    this.myVersion.Items.Add( cpu );
                    // If several entries share the addendum, the last one wins. With no match or
                    // no old version, index stays 0 and the first version is chosen.
                    if( oldVersion != null && cpu.Addendum == oldVersion.Addendum ) {
                        index = this.myVersion.Items.Count - 1;
                    }
                }
            }
            myVersion.SelectedIndex = index;
        }

        private void OnClose( object sender, RoutedEventArgs e )
        {
            DialogResult = true;
        }

        private void OnConvert( object sender, RoutedEventArgs e )
        {
            using ( new BusyIndicator( Resource.GuiConvert ) ) {
                // Disabling Convert makes the conversion run once per dialog. The new log document
                // also replaces the red warning shown at start.
                this.myConvertButton.IsEnabled = false;
                this.mySaveButton.IsEnabled = true;
                myConverter = new CpuConverter( Cpu.Id.ToString() );
                myLog.Document = new FlowDocument( myConverter.Log.Paragraph );
            }
        }

        private void OnSave( object sender, RoutedEventArgs e )
        {
            SaveFileDialog modal = new SaveFileDialog {
                Filter = FileConstants.FileFilterLogReport,
                FileName = FileConstants.GetLogFileName( Project.CurrentProject.FileName )
            };
            // The log is written only when the user confirms a file name; cancelling saves
            // nothing.
            if( System.Windows.Forms.DialogResult.OK == modal.ShowDialog() ) {
                myConverter.Log.Save( modal.FileName );
            }
        }

        #endregion

        private void ModalWindow_Loaded( object sender, RoutedEventArgs e )
        {
            // Paired with the removal in ModalWindow_Closing, so the station stops calling this
            // dialog once it closes.
            Project.CurrentProject.CurrentStation.PropertyChanged += CurrentStation_PropertyChanged;
        }

        private void ModalWindow_Closing( object sender, CancelEventArgs e )
        {
            Project.CurrentProject.CurrentStation.PropertyChanged -= CurrentStation_PropertyChanged;
        }
    }
}
