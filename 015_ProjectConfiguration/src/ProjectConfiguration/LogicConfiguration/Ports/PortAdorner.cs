using System.Windows;
using MeldaRo.Gui.Interfaces.DragDrop;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.Ports
{
    /// <summary>
    /// The label of a port on a logic page: it stands at a default place beside the port and follows it, and the user can
    /// drag it away; <see cref="Offset"/> is how far it was moved, <see cref="Reset"/> puts it back.
    /// </summary>
    public abstract class PortAdorner : ConfigurationItemBase, IConfigurationItemLogic, IDragSource
    {
        private Vector myOffset;

        protected PortAdorner(PortBase port)
        {
            Port = port;
            port.AddPropertyChangedHandler("Position", () => OnPropertyChangedNotDirty("Position"));
        }

        public bool IsDragged { get; set; }

        public Vector Offset
        {
            get { return myOffset; }
            set
            {
                if (value.Equals(myOffset))
                    return;

                myOffset = value;
                OnPropertyChanged("Offset");
                OnPropertyChangedNotDirty("Position");
            }
        }

        public PortBase Port { get; private set; }

        public Vector Position
        {
            get { return Port.Position + DefaultOffset + Offset; }
            set { Offset = value - Port.Position - DefaultOffset; }
        }

        public int ZIndex
        {
            get { return 1; }
        }

        /// <summary>
        /// The place of the label relative to the port when it was not moved.
        /// </summary>
        protected abstract Vector DefaultOffset { get; }

        public void Dropped(IDragInfo dragInfo)
        {
            IsDragged = false;
        }

        public void Reset()
        {
            Offset = new Vector();
        }

        /// <summary>
        /// Moves the label while it is dragged: the point where it was grabbed follows the mouse.
        /// </summary>
        /// <param name="dropPosition">The mouse position on the logic page.</param>
        /// <param name="dragStartPosition">The point where the label was grabbed, relative to the label.</param>
        public void SetDropPosition(Point dropPosition, Point dragStartPosition)
        {
            Position = dropPosition - dragStartPosition;
        }

        public void StartDrag(IDragInfo dragInfo)
        {
            IsDragged = true;
            dragInfo.Data = this;
            dragInfo.Effects = DragDropEffects.Move;
        }
    }
}
