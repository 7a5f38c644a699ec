/*
 * Lets the user pick a font color and a font size from 14 to 24, and exposes them to the dialog as
 * a color string and an int.
 */
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using DORTELIN.XControls;

namespace MeldaRo.Gui.Views.Dialog {

    /// <summary>
    /// Interaction logic for FontStyleUserControl.xaml
    /// </summary>
    public partial class FontStyleUserControl : UserControl {

        public FontStyleUserControl() {
            InitializeComponent();
            for( int i = 14 ; i <= 24 ; ++i ) {
                myFontSize.Items.Add( new XComboBoxItem() { Content = i } );
            }
            myFontSize.SelectedIndex = 2; //index for fontsize 16 in combobox
        }

        internal string SelectedFontColor {
            get { return myColorPicker.SelectedColor.ToString(); }
            set {
                // ConvertFromString accepts color names such as "Red" as well as the "#AARRGGBB"
                // text the getter returns. The picker changes only when the conversion yields a
                // value.
                object color = ColorConverter.ConvertFromString( value );
                if( color != null ) {
                    myColorPicker.SelectedColor = (Color)color;
                }
            }
        }

        internal int SelectedFontSize {
            get { return (int)( (XComboBoxItem)myFontSize.SelectedValue ).Content; }
            set {
                // First throws InvalidOperationException for a size outside 14 to 24, since only
                // those items exist.
                myFontSize.SelectedItem = myFontSize.Items
                .Cast<XComboBoxItem>().First( ( fontSizeItem ) => { return (int)fontSizeItem.Content == value; } );
            }
        }
    }
}
