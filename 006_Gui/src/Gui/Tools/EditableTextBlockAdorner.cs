namespace MeldaRo.Gui.Tools
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// Lays a text box over an <see cref="EditableTextBlock"/> in edit mode; the box edits the block's EditText.
    /// </summary>
    public class EditableTextBlockAdorner : Adorner
    {
        private readonly Size myBlockSize;
        private readonly TextBox myTextBox;
        private readonly VisualCollection myVisuals;
        private bool myIsFocused;

        public EditableTextBlockAdorner( EditableTextBlock adornedElement )
            : base( adornedElement )
        {
            myBlockSize = new Size( adornedElement.ActualWidth, adornedElement.ActualHeight );
            myTextBox = new TextBox { MaxLength = adornedElement.MaxLength };
            myTextBox.SetBinding( TextBox.TextProperty, new Binding( "EditText" ) { Source = adornedElement, Mode = BindingMode.TwoWay } );
            myTextBox.KeyUp += ( sender, e ) =>
            {
                if( e.Key == Key.Return )
                {
                    myTextBox.GetBindingExpression( TextBox.TextProperty )?.UpdateSource();
                }
            };
            myTextBox.LostFocus += ( sender, e ) => myIsFocused = false;
            myVisuals = new VisualCollection( this ) { myTextBox };
        }

        public event KeyEventHandler TextBoxKeyUp
        {
            add { myTextBox.KeyUp += value; }
            remove { myTextBox.KeyUp -= value; }
        }

        public event RoutedEventHandler TextBoxLostFocus
        {
            add { myTextBox.LostFocus += value; }
            remove { myTextBox.LostFocus -= value; }
        }

        public Style EditTextBoxStyle
        {
            get { return myTextBox.Style; }
            set { myTextBox.Style = value; }
        }

        protected override int VisualChildrenCount
        {
            get { return myVisuals.Count; }
        }

        protected override Size ArrangeOverride( Size finalSize )
        {
            myTextBox.Arrange( new Rect( 0, 0, myBlockSize.Width + 50, System.Math.Max( myBlockSize.Height * 1.5, myTextBox.DesiredSize.Height ) ) );
            if( !myIsFocused )
            {
                myIsFocused = myTextBox.Focus();
                myTextBox.SelectAll();
            }
            return finalSize;
        }

        protected override Visual GetVisualChild( int index )
        {
            return myVisuals[index];
        }

        protected override Size MeasureOverride( Size constraint )
        {
            myTextBox.Measure( constraint );
            return myTextBox.DesiredSize;
        }
    }
}
