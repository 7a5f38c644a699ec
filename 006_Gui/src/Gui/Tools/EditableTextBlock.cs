/*
 * A TextBlock that the user can switch into an edit mode, where a text box in an adorner takes its
 * place. Edit mode starts on a middle click, on a double click, or through the EditTagNames
 * command bound on FocusedParent. Each of these requires IsEditable and the current dock view's
 * IsEditable. IsInEditModeUpdate does the visual swap: it collapses the block and shows a lazily
 * created adorner, or removes the adorner and re-reads Text from its binding. Return, Escape, lost
 * focus in the adorner's text box, or a DataContext change all end edit mode.
 */
namespace MeldaRo.Gui.Tools
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using MeldaRo.Tools;

    public class EditableTextBlock : TextBlock
    {
        /// <summary>
        /// Every change of FocusedParent runs PropertyChangedCallback, which adds a fresh
        /// EditTagNames command binding to the new parent.
        /// </summary>
        public static readonly DependencyProperty FocusedParentProperty = DependencyProperty.Register(
            "FocusedParent",
            typeof( FrameworkElement ),
            typeof( EditableTextBlock ),
            new PropertyMetadata( null, PropertyChangedCallback ) );

        /// <summary>
        /// Copied into the adorner only when the adorner is first created. Changing this property
        /// later does not restyle an existing adorner.
        /// </summary>
        public static readonly DependencyProperty EditTextboxStyleProperty = DependencyProperty.Register(
            "EditTextboxStyle",
            typeof( Style ),
            typeof( EditableTextBlock ),
            new FrameworkPropertyMetadata() );

        public static readonly DependencyProperty EditTextProperty = DependencyProperty.Register(
            "EditText",
            typeof( string ),
            typeof( EditableTextBlock ),
            new PropertyMetadata( null ) );

        public static readonly DependencyProperty IsDoubleClickEnabledProperty = DependencyProperty.Register(
            "IsDoubleClickEnabled",
            typeof( bool ),
            typeof( EditableTextBlock ),
            new PropertyMetadata( true ) );

        public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register(
            "IsEditable",
            typeof( bool ),
            typeof( EditableTextBlock ),
            new PropertyMetadata( true ) );

        /// <summary>
        /// All showing and hiding of the editor happens in IsInEditModeUpdate. It runs only when
        /// the value actually changes, so setting true twice adds the adorner once.
        /// </summary>
        public static readonly DependencyProperty IsInEditModeProperty = DependencyProperty.Register(
            "IsInEditMode",
            typeof( bool ),
            typeof( EditableTextBlock ),
            new FrameworkPropertyMetadata( false, IsInEditModeUpdate ) );

        public static readonly DependencyProperty MaxLengthProperty = DependencyProperty.Register(
            "MaxLength",
            typeof( int ),
            typeof( EditableTextBlock ),
            new UIPropertyMetadata( 0 ) );

        /// <summary>
        /// Created on first entry into edit mode and reused afterwards, so its event handlers are
        /// attached only once.
        /// </summary>
        private EditableTextBlockAdorner myAdorner;

        public EditableTextBlock()
        {
            // Leaves edit mode when the block is bound to different data, so an open editor does
            // not carry over to another item.
            DataContextChanged += ( sender, args ) =>
            {
                IsInEditMode = false;
            };
        }

        public string EditText
        {
            get { return (string)GetValue( EditTextProperty ); }
            set { SetValue( EditTextProperty, value ); }
        }

        public Style EditTextboxStyle
        {
            get { return (Style)GetValue( EditTextboxStyleProperty ); }
            set { SetValue( EditTextboxStyleProperty, value ); }
        }

        public FrameworkElement FocusedParent
        {
            get { return (FrameworkElement)GetValue( FocusedParentProperty ); }
            set { SetValue( FocusedParentProperty, value ); }
        }

        public bool IsDoubleClickEnabled
        {
            get { return (bool)GetValue( IsDoubleClickEnabledProperty ); }
            set { SetValue( IsDoubleClickEnabledProperty, value ); }
        }

        public bool IsEditable
        {
            get { return (bool)GetValue( IsEditableProperty ); }
            set { SetValue( IsEditableProperty, value ); }
        }

        public bool IsInEditMode
        {
            get { return (bool)GetValue( IsInEditModeProperty ); }
            set { SetValue( IsInEditModeProperty, value ); }
        }

        public int MaxLength
        {
            get { return (int)GetValue( MaxLengthProperty ); }
            set { SetValue( MaxLengthProperty, value ); }
        }

        protected override void OnMouseDown( MouseButtonEventArgs e )
        {
            // Pulls IsEditable from its binding source before the check below, so the decision
            // uses the source's current value.
            var veryOld = GetBindingExpression( IsEditableProperty );
            if( veryOld != null )
            {
                veryOld.UpdateTarget();
            }
            // Both this control's flag and the current dock view's flag must be true; otherwise
            // clicks fall through untouched.
            if( IsEditable && GuiData.Instance.Settings.Dock.CurrentView.IsEditable )
            {
                // A middle-button press enters edit mode at once, regardless of
                // IsDoubleClickEnabled.
                if( e.MiddleButton == MouseButtonState.Pressed )
                {
                    IsInEditMode = true;
                    e.Handled = true;
                }
                else if( ( e.ClickCount == 2 ) && IsDoubleClickEnabled )
                {
                    // Only the second click of a left or right double click starts editing, and
                    // only while IsDoubleClickEnabled is true.
                    IsInEditMode = true;
                    e.Handled = true;
                }
            }
        }

        private static void IsInEditModeUpdate( DependencyObject obj, DependencyPropertyChangedEventArgs e )
        {
            var control = obj as EditableTextBlock;
            if( control != null )
            {
                // The adorner layer is looked up on every change and used both to add and to
                // remove the editor.
                var layer = AdornerLayer.GetAdornerLayer( control );
                if( control.IsInEditMode )
                {
                    // Collapsing the block leaves the adorner's text box as the only visible
                    // editor.
                    control.Visibility = Visibility.Collapsed;

                    // First edit only: creates the adorner with the current text box style and
                    // subscribes to its key-up and lost-focus events.
                    if( control.myAdorner == null )
                    {
                        control.myAdorner = new EditableTextBlockAdorner( control )
                        {
                            EditTextBoxStyle = control.EditTextboxStyle
                        };

                        control.myAdorner.TextBoxKeyUp += control.TextBoxKeyUp;
                        control.myAdorner.TextBoxLostFocus += control.TextBoxLostFocus;
                    }

                    // Puts the reused adorner back into the layer on each entry into edit mode.
                    layer.Add( control.myAdorner );
                }
                else
                {
                    control.Visibility = Visibility.Visible;

                    // Removes every EditableTextBlockAdorner on this control, not just myAdorner.
                    // GetAdorners returns null when there are none, hence the check.
                    var adorners = layer.GetAdorners( control );
                    if( adorners != null )
                    {
                        foreach( var adorner in adorners.OfType<EditableTextBlockAdorner>() )
                        {
                            layer.Remove( adorner );
                        }
                    }

                    // Re-reads Text from its binding source, so the block shows the value as the
                    // source holds it after editing.
                    var veryOld = control.GetBindingExpression( TextProperty );
                    if( veryOld != null )
                    {
                        veryOld.UpdateTarget();
                    }
                }
            }
        }

        private static void PropertyChangedCallback( DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs )
        {
            var control = dependencyObject as EditableTextBlock;
            if( control != null )
            {
                // The handler is this control's EditTagNamesExecuted, so the command routed within
                // FocusedParent opens this block's editor.
                var commandBinding = new CommandBinding( MeldaRoCommands.EditTagNames, control.EditTagNamesExecuted );
                control.FocusedParent.CommandBindings.Add( commandBinding );
            }
        }

        private void EditTagNamesExecuted( object sender, ExecutedRoutedEventArgs e )
        {
            // Same gate as OnMouseDown. If it fails, the command stays unhandled.
            if( IsEditable && GuiData.Instance.Settings.Dock.CurrentView.IsEditable )
            {
                IsInEditMode = true;
                e.Handled = true;
            }
        }

        private void TextBoxKeyUp( object sender, KeyEventArgs e )
        {
            // Return and Escape both just end edit mode; this method treats them the same.
            if( ( e.Key == Key.Return ) || ( e.Key == Key.Escape ) )
            {
                IsInEditMode = false;
            }
        }

        private void TextBoxLostFocus( object sender, RoutedEventArgs e )
        {
            // Focus leaving the text box ends edit mode, just as Return or Escape does.
            IsInEditMode = false;
        }
    }
}
