/*
 * Extends the WPF toolbar with one extra content value, held in a dependency property so that
 * XAML, bindings and styles can set it.
 */
namespace XControls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.ComponentModel;
    using Microsoft.Windows.Design.PropertyEditing;

    public class XToolBar : ToolBar
    {
        /// <summary>
        /// Groups the property under this heading in the designer's property list.
        /// </summary>
        private const string PROPERTY_CATEGORY = "Customer XToolBar Properties";

        /// <summary>
        /// Gets or sets the additional content.
        /// </summary>
        [Description("Gets or sets the additional content.")]
        [Category(PROPERTY_CATEGORY)]
        [AlternateContentProperty]
        public Object AdditionalContent
        {
            // XAML and bindings call GetValue and SetValue directly and skip this wrapper, so
            // logic added here would not always run.
            get { return GetValue(AdditionalContentProperty); }
            set { SetValue(AdditionalContentProperty, value); }
        }

        /// <summary>
        /// The default is null, and no metadata options are set, so a change does not by itself
        /// trigger layout.
        /// </summary>
        public static readonly DependencyProperty AdditionalContentProperty = DependencyProperty.Register("AdditionalContent", typeof(Object), typeof(XToolBar), new FrameworkPropertyMetadata(null));
    }
}
