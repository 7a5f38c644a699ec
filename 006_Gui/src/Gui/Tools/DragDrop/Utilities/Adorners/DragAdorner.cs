using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using MeldaRo.Gui.Interfaces.DragDrop;

namespace MeldaRo.Gui.Tools.DragDrop.Utilities.Adorners
{
    /// <summary>
    /// Shows the dragged data with the drag adorner template of the drag source beside the mouse.
    /// </summary>
    internal sealed class DragAdorner : Adorner
    {
        private readonly ContentPresenter myPresenter;
        private readonly AdornerLayer myAdornerLayer;
        private readonly AdornerOrientation myOrientation;
        private Point myMousePosition;

        public DragAdorner(UIElement adornedElement, DataTemplate template, DataTemplateSelector templateSelector, AdornerOrientation orientation)
            : base(adornedElement)
        {
            myOrientation = orientation;
            myPresenter = new ContentPresenter
            {
                ContentTemplate = template,
                ContentTemplateSelector = templateSelector,
                Opacity = 0.7
            };
            AddVisualChild(myPresenter);
            IsHitTestVisible = false;
            AllowDrop = false;
            myAdornerLayer = AdornerLayer.GetAdornerLayer(adornedElement);
            myAdornerLayer?.Add(this);
        }

        public object Content
        {
            get { return myPresenter.Content; }
            set { myPresenter.Content = value; }
        }

        public Point MousePosition
        {
            get { return myMousePosition; }
            set
            {
                myMousePosition = value;
                myAdornerLayer?.Update(AdornedElement);
            }
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        public void Detach()
        {
            myAdornerLayer?.Remove(this);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            myPresenter.Arrange(new Rect(myPresenter.DesiredSize));
            return finalSize;
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            var size = myPresenter.DesiredSize;
            var offset = new Vector();
            switch (myOrientation)
            {
                case AdornerOrientation.Center:
                    offset = new Vector(-size.Width / 2, -size.Height / 2);
                    break;
                case AdornerOrientation.Left:
                    offset = new Vector(-size.Width, -size.Height / 2);
                    break;
                case AdornerOrientation.Right:
                    offset = new Vector(0, -size.Height / 2);
                    break;
                case AdornerOrientation.Tail:
                    offset = new Vector(12, 12);
                    break;
            }

            var result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            result.Children.Add(new TranslateTransform(myMousePosition.X + offset.X, myMousePosition.Y + offset.Y));
            return result;
        }

        protected override Visual GetVisualChild(int index)
        {
            return myPresenter;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            myPresenter.Measure(constraint);
            return myPresenter.DesiredSize;
        }
    }
}
