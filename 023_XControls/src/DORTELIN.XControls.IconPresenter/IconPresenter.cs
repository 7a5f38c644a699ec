using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace DORTELIN.XControls.IconPresenter
{
    /// <summary>
    /// The class <c>IconPresenter</c> shows an icon (an image, a drawing or any other content) given by <c>Icon</c>.
    /// </summary>
    [Description("The class IconPresenter shows an icon given by Icon.")]
    [Category("DORTELIN IconPresenter Properties")]
    public class IconPresenter : Control
    {
        /// <summary>
        /// DP for <c>Icon</c>.
        /// </summary>
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(object), typeof(IconPresenter), new PropertyMetadata(null));

        static IconPresenter()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(IconPresenter), new FrameworkPropertyMetadata(typeof(IconPresenter)));
        }

        /// <summary>
        /// Gets or sets the <c>Icon</c>.
        /// </summary>
        [Description("Gets or sets the Icon.")]
        [Category("DORTELIN IconPresenter Properties")]
        public object Icon
        {
            get { return GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }
    }
}
