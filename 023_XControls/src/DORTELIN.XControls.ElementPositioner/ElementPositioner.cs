/*
 * Marks the first and last item containers of an ItemsControl with an ElementPosition and sets the
 * containers that previously held those places back to Middle. AdjustElementPositions queues the
 * work on the dispatcher, and the FirstElement and LastElement setters do the marking.
 * CleanResources clears both. A container that does not implement IElementPositon counts as null
 * and is left unmarked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DORTELIN.XControls.Enum;

namespace DORTELIN.XControls.ElementPositioner
{
    public class ElementPositioner : DependencyObject
    {
        private IElementPositon firstElement;

        private IElementPositon lastElement;
        

        public ElementPositioner()
        {
            this.firstElement = null;
            this.lastElement = null;
        }


        public void AdjustElementPositions(ItemsControl itemsControl)
        {
            Action action = () =>
                {
                    int _count = itemsControl.Items.Count;
                    if(_count == 0)
                    {
                        this.CleanResources();
                        return;
                    }

                    // With one item, LastElement becomes null, so the old last container is set
                    // back to Middle.
                    if (_count == 1)
                    {
                        this.FirstElement = GetIElementPositionObject(itemsControl.ItemContainerGenerator.ContainerFromIndex(0));
                        this.LastElement = null;
                        return;
                    }
                    
                    // FirstElement is set before LastElement. If A was first and B last and the
                    // order is swapped, A first drops to Middle and B becomes First. Because B is
                    // now firstElement, the LastElement setter skips demoting it and marks A as
                    // Last.
                    this.FirstElement = GetIElementPositionObject(itemsControl.ItemContainerGenerator.ContainerFromIndex(0));
                    this.LastElement = GetIElementPositionObject(itemsControl.ItemContainerGenerator.ContainerFromIndex(_count - 1));
                    return;
                    
                };
            // Background priority makes the action run after higher-priority dispatcher work that
            // is already pending. ContainerFromIndex gives null for an item that has no container
            // yet, and such an item is simply not marked.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, action);
        }

        public void CleanResources()
        {
            this.FirstElement = null;
            this.LastElement = null;

        }

        private IElementPositon GetIElementPositionObject(DependencyObject objectItem)
        {
            if ((objectItem == null) || !(objectItem is IElementPositon))
            {
                return null;
            }
            return (IElementPositon)objectItem;
        }


        public IElementPositon FirstElement
        {
            get { return this.firstElement; }
            set
            {
                // The old element is demoted only when it is not also the current last element, so
                // that element's Last mark is kept.
                if (this.firstElement != null && this.firstElement != this.lastElement)
                {
                    firstElement._SetElementPosition(ElementPosition.Middle);
                }
                this.firstElement = value;

                if (this.firstElement != null)
                {
                    firstElement._SetElementPosition(ElementPosition.First);
                }
            }
        }


        public IElementPositon LastElement
        {
            get { return this.lastElement; }
            set 
            {
                // This mirrors the FirstElement setter, so an element that is currently first
                // keeps its First mark.
                if (this.lastElement != null && this.lastElement != this.firstElement)
                {
                    lastElement._SetElementPosition(ElementPosition.Middle);
                }
                this.lastElement = value;

                if (this.lastElement != null)
                {
                    lastElement._SetElementPosition(ElementPosition.Last);
                }
            }
        }



    }
}
