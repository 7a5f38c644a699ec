// Stand-in for ComponentOne C1.WPF.Extended.C1ColorPicker (no package registry serves ComponentOne), written from
// its callers in 006 (FontStyleUserControl) and 004. It keeps the selected colour; it shows no picker.
using System.Windows.Controls;
using System.Windows.Media;

namespace C1.WPF.Extended
{
    public class C1ColorPicker : Control
    {
        public Color SelectedColor { get; set; }
    }
}
