// Stand-in for ComponentOne C1.WPF.Extended.C1ColorPicker (no package registry serves ComponentOne), written from
// its callers in 006 (FontStyleUserControl) and 004. It offers the named colours of Colors (a swatch and the name
// each) to choose from, kept in step with the selected colour.
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace C1.WPF.Extended
{
    public class C1ColorPicker : ComboBox
    {
        private Color mySelectedColor;

        public C1ColorPicker()
        {
            foreach (PropertyInfo property in typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static))
            {
                var swatch = new StackPanel { Orientation = Orientation.Horizontal };
                swatch.Children.Add(new Border { Width = 16, Height = 12, Margin = new Thickness(0, 0, 4, 0), BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Background = new SolidColorBrush((Color)property.GetValue(null)) });
                swatch.Children.Add(new TextBlock { Text = property.Name });
                Items.Add(new ComboBoxItem { Content = swatch, Tag = property.GetValue(null) });
            }
            SelectionChanged += (sender, args) =>
            {
                if (SelectedItem != null)
                {
                    mySelectedColor = (Color)((ComboBoxItem)SelectedItem).Tag;
                }
            };
        }

        public Color SelectedColor
        {
            get { return mySelectedColor; }
            set
            {
                mySelectedColor = value;
                SelectedItem = Items.OfType<ComboBoxItem>().FirstOrDefault(item => value.Equals(item.Tag));
            }
        }
    }
}
