using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using MeldaRo.Gui.Interfaces.DragDrop;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.Gui.Tools.DragDrop.SpecificHandlers;
using MeldaRo.Gui.Tools.DragDrop.Utilities;
using MeldaRo.Gui.Tools.DragDrop.Utilities.Adorners;

namespace MeldaRo.Gui.Tools.DragDrop
{
    /// <summary>
    /// Attached properties that make an element a drag source or a drop target. A drag asks the element's
    /// <see cref="IDragSource"/> (the DragHandler, else the dragged item, else a repository item handler) for the data;
    /// the drop targets under the mouse (innermost first) are asked through their <see cref="IDropTarget"/>
    /// (the DropHandler, else the DataContext) until one accepts.
    /// </summary>
    public static class DragDrop
    {
        internal const string DataFormat = "MeldaRo.Gui.Tools.DragDrop";

        public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.RegisterAttached(
            "IsDragSource", typeof(bool), typeof(DragDrop), new UIPropertyMetadata(false, IsDragSourceChanged));

        public static readonly DependencyProperty IsDropTargetProperty = DependencyProperty.RegisterAttached(
            "IsDropTarget", typeof(bool), typeof(DragDrop), new UIPropertyMetadata(false, IsDropTargetChanged));

        public static readonly DependencyProperty DragHandlerProperty = DependencyProperty.RegisterAttached(
            "DragHandler", typeof(IDragSource), typeof(DragDrop));

        public static readonly DependencyProperty DropHandlerProperty = DependencyProperty.RegisterAttached(
            "DropHandler", typeof(IDropTarget), typeof(DragDrop));

        public static readonly DependencyProperty DragAdornerTemplateProperty = DependencyProperty.RegisterAttached(
            "DragAdornerTemplate", typeof(DataTemplate), typeof(DragDrop));

        public static readonly DependencyProperty DragAdornerTemplateSelectorProperty = DependencyProperty.RegisterAttached(
            "DragAdornerTemplateSelector", typeof(DataTemplateSelector), typeof(DragDrop));

        public static readonly DependencyProperty DragAdornerOrientationProperty = DependencyProperty.RegisterAttached(
            "DragAdornerOrientation", typeof(AdornerOrientation), typeof(DragDrop), new PropertyMetadata(AdornerOrientation.Center));

        public static readonly DependencyProperty HoverHandlerProperty = DependencyProperty.RegisterAttached(
            "HoverHandler", typeof(IHoverTarget), typeof(DragDrop));

        private static DragInfo myDragInfo;
        private static bool myDragInProgress;
        private static DragAdorner myDragAdorner;
        private static DropTargetAdorner myDropTargetAdorner;

        public static bool GetIsDragSource(UIElement target)
        {
            return (bool)target.GetValue(IsDragSourceProperty);
        }

        public static void SetIsDragSource(UIElement target, bool value)
        {
            target.SetValue(IsDragSourceProperty, value);
        }

        public static bool GetIsDropTarget(UIElement target)
        {
            return (bool)target.GetValue(IsDropTargetProperty);
        }

        public static void SetIsDropTarget(UIElement target, bool value)
        {
            target.SetValue(IsDropTargetProperty, value);
        }

        public static IDragSource GetDragHandler(UIElement target)
        {
            return (IDragSource)target.GetValue(DragHandlerProperty);
        }

        public static void SetDragHandler(UIElement target, IDragSource value)
        {
            target.SetValue(DragHandlerProperty, value);
        }

        public static IDropTarget GetDropHandler(UIElement target)
        {
            return (IDropTarget)target.GetValue(DropHandlerProperty);
        }

        public static void SetDropHandler(UIElement target, IDropTarget value)
        {
            target.SetValue(DropHandlerProperty, value);
        }

        public static DataTemplate GetDragAdornerTemplate(UIElement target)
        {
            return (DataTemplate)target.GetValue(DragAdornerTemplateProperty);
        }

        public static void SetDragAdornerTemplate(UIElement target, DataTemplate value)
        {
            target.SetValue(DragAdornerTemplateProperty, value);
        }

        public static DataTemplateSelector GetDragAdornerTemplateSelector(UIElement target)
        {
            return (DataTemplateSelector)target.GetValue(DragAdornerTemplateSelectorProperty);
        }

        public static void SetDragAdornerTemplateSelector(UIElement target, DataTemplateSelector value)
        {
            target.SetValue(DragAdornerTemplateSelectorProperty, value);
        }

        public static AdornerOrientation GetDragAdornerOrientation(UIElement target)
        {
            return (AdornerOrientation)target.GetValue(DragAdornerOrientationProperty);
        }

        public static void SetDragAdornerOrientation(UIElement target, AdornerOrientation value)
        {
            target.SetValue(DragAdornerOrientationProperty, value);
        }

        public static IHoverTarget GetHoverHandler(UIElement target)
        {
            return (IHoverTarget)target.GetValue(HoverHandlerProperty);
        }

        public static void SetHoverHandler(UIElement target, IHoverTarget value)
        {
            target.SetValue(HoverHandlerProperty, value);
        }

        private static void IsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            element.PreviewMouseLeftButtonDown -= DragSourceOnPreviewMouseLeftButtonDown;
            element.PreviewMouseLeftButtonUp -= DragSourceOnPreviewMouseLeftButtonUp;
            element.PreviewMouseMove -= DragSourceOnPreviewMouseMove;
            if ((bool)e.NewValue)
            {
                element.PreviewMouseLeftButtonDown += DragSourceOnPreviewMouseLeftButtonDown;
                element.PreviewMouseLeftButtonUp += DragSourceOnPreviewMouseLeftButtonUp;
                element.PreviewMouseMove += DragSourceOnPreviewMouseMove;
            }
        }

        private static void IsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            element.AllowDrop = (bool)e.NewValue;
            element.DragEnter -= DropTargetOnDragOver;
            element.DragOver -= DropTargetOnDragOver;
            element.DragLeave -= DropTargetOnDragLeave;
            element.Drop -= DropTargetOnDrop;
            if ((bool)e.NewValue)
            {
                element.DragEnter += DropTargetOnDragOver;
                element.DragOver += DropTargetOnDragOver;
                element.DragLeave += DropTargetOnDragLeave;
                element.Drop += DropTargetOnDrop;
            }
        }

        private static void DragSourceOnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var source = e.OriginalSource as DependencyObject;
            if (e.ClickCount != 1 || source is ScrollBar || source?.GetVisualAncestor<ScrollBar>() != null)
            {
                myDragInfo = null;
                return;
            }

            myDragInfo = new DragInfo((UIElement)sender, e);
        }

        private static void DragSourceOnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            myDragInfo = null;
        }

        private static void DragSourceOnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            var dragInfo = myDragInfo;
            if (dragInfo == null || myDragInProgress || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            var position = e.GetPosition(dragInfo.VisualSource);
            if (Math.Abs(position.X - dragInfo.DragStartPosition.X) < SystemParameters.MinimumHorizontalDragDistance &&
                Math.Abs(position.Y - dragInfo.DragStartPosition.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }

            var dragHandler = GetDragHandler(dragInfo.VisualSource) ?? dragInfo.SourceItem as IDragSource ?? RepositoryItemDragHandler.Instance;
            dragHandler.StartDrag(dragInfo);
            if (dragInfo.Effects != DragDropEffects.None && dragInfo.Data != null)
            {
                myDragInProgress = true;
                try
                {
                    System.Windows.DragDrop.DoDragDrop(dragInfo.VisualSource, new DataObject(DataFormat, dragInfo.Data), dragInfo.Effects);
                }
                finally
                {
                    myDragInProgress = false;
                    RemoveDropTargetAdorner();
                    myDragAdorner?.Detach();
                    myDragAdorner = null;
                    dragHandler.Dropped(dragInfo);
                }
            }

            myDragInfo = null;
        }

        private static void DropTargetOnDragOver(object sender, DragEventArgs e)
        {
            var dragInfo = myDragInfo;
            if (e.Handled || dragInfo == null)
            {
                return;
            }

            var element = (UIElement)sender;
            UpdateDragAdorner(dragInfo, e);

            var dropInfo = new DropInfo(element, e, dragInfo);
            var dropHandler = GetDropHandler(element) ?? (element as FrameworkElement)?.DataContext as IDropTarget;
            dropHandler?.DraggedOver(dropInfo);
            GetHoverHandler(element)?.OnHover(dropInfo);

            e.Effects = dropInfo.Effects & e.AllowedEffects;
            if (e.Effects == DragDropEffects.None)
            {
                if (myDropTargetAdorner?.AdornedElement == element)
                {
                    RemoveDropTargetAdorner();
                }
                return;
            }

            e.Handled = true;
            if (dropInfo.DropTargetAdorner == null ||
                myDropTargetAdorner?.GetType() != dropInfo.DropTargetAdorner || myDropTargetAdorner.AdornedElement != element)
            {
                RemoveDropTargetAdorner();
                if (dropInfo.DropTargetAdorner != null)
                {
                    myDropTargetAdorner = (DropTargetAdorner)Activator.CreateInstance(dropInfo.DropTargetAdorner, element);
                    AdornerLayer.GetAdornerLayer(element)?.Add(myDropTargetAdorner);
                }
            }

            if (myDropTargetAdorner != null)
            {
                myDropTargetAdorner.DropInfo = dropInfo;
                myDropTargetAdorner.InvalidateVisual();
            }
        }

        private static void DropTargetOnDragLeave(object sender, DragEventArgs e)
        {
            GetHoverHandler((UIElement)sender)?.OnLeave();
            if (myDropTargetAdorner?.AdornedElement == sender)
            {
                RemoveDropTargetAdorner();
            }
        }

        private static void DropTargetOnDrop(object sender, DragEventArgs e)
        {
            var dragInfo = myDragInfo;
            if (e.Handled || dragInfo == null)
            {
                return;
            }

            var element = (UIElement)sender;
            var dropInfo = new DropInfo(element, e, dragInfo);
            var dropHandler = GetDropHandler(element) ?? (element as FrameworkElement)?.DataContext as IDropTarget;
            dropHandler?.Dropped(dropInfo);

            e.Effects = dropInfo.Effects & e.AllowedEffects;
            if (e.Effects != DragDropEffects.None)
            {
                e.Handled = true;
                RemoveDropTargetAdorner();
            }
        }

        private static void RemoveDropTargetAdorner()
        {
            if (myDropTargetAdorner != null)
            {
                AdornerLayer.GetAdornerLayer(myDropTargetAdorner.AdornedElement)?.Remove(myDropTargetAdorner);
                myDropTargetAdorner = null;
            }
        }

        private static void UpdateDragAdorner(DragInfo dragInfo, DragEventArgs e)
        {
            if (myDragAdorner == null)
            {
                var template = GetDragAdornerTemplate(dragInfo.VisualSource);
                var templateSelector = GetDragAdornerTemplateSelector(dragInfo.VisualSource);
                var root = Window.GetWindow(dragInfo.VisualSource)?.Content as UIElement;
                if ((template == null && templateSelector == null) || root == null)
                {
                    return;
                }

                myDragAdorner = new DragAdorner(root, template, templateSelector, dragInfo.DragAdornerOrientation);
            }

            myDragAdorner.Content = dragInfo.Data;
            myDragAdorner.MousePosition = e.GetPosition(myDragAdorner.AdornedElement);
        }
    }
}
