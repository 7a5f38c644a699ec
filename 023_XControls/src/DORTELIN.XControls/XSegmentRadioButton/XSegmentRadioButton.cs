/*
 * A radio button variant that adds one styleable value, SegmentPosition, defaulting to
 * ElementPosition.Middle, and points WPF's theme lookup at a style keyed by its own type so that
 * style can draw the button differently by position.
 */
using System.ComponentModel;
using System.Media;
using System.Windows;
using System.Windows.Controls.Primitives;
using DORTELIN.XControls.Enum;

namespace DORTELIN.XControls
{
    public class XSegmentRadioButton : XRadioButton
    {
        #region Property->Registration

        /// <summary>
        /// Defines the designer category of the properties.
        /// </summary>
        private const string PROPERTY_CATEGORY = "Customer XSegmentedRadioButton Properties";

        /// <summary>
        /// Registers a dependency property as backing store for the SegmentPosition property.
        /// </summary>
        public static readonly DependencyProperty SegmentPositionProperty =
            DependencyProperty.Register("SegmentPosition", typeof(ElementPosition), typeof(XSegmentRadioButton),
            new PropertyMetadata(ElementPosition.Middle));

        #endregion // Property->Registration

        #region Class->Constructors

        /// <summary>
        /// Overriding DefaultStyleKey in the static constructor, before any instance exists, makes
        /// every XSegmentRadioButton look up the style keyed by this type rather than reusing
        /// XRadioButton's.
        /// </summary>
        static XSegmentRadioButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XSegmentRadioButton),
                new FrameworkPropertyMetadata(typeof(XSegmentRadioButton)));
        }

        #endregion // Class->Constructors

        #region Properties->Public

        /// <summary>
        /// SegmentPosition Property
        /// </summary>
        [Description("Gets or sets the position of the segment.")]
        [Category(PROPERTY_CATEGORY)]
        public ElementPosition SegmentPosition
        {
            // Bindings, styles and animations set SegmentPositionProperty directly and bypass this
            // wrapper, so keep any extra logic out of it.
            get { return (ElementPosition)base.GetValue(SegmentPositionProperty); }
            set { base.SetValue(SegmentPositionProperty, value); }
        }

        #endregion // Properties->Public
    }
}
