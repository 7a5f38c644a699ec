/*
 * Stands in for an input port inside the compiler, implementing IConfigurationItemInputPort
 * without user-interface or connection behaviour. Most properties are plain storage, and no member
 * of this class assigns those with private setters. Connection changes and renaming throw
 * MeldaRoException, and the selection calls do nothing. Property-changed handlers are discarded,
 * so no notification is ever raised.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;
using System.Windows;
using Point = System.Windows.Point;

namespace MeldaRo.Compiler
{
    public sealed class CompilerInternalInputPort : IConfigurationItemInputPort
    {
        #region Serialization

        public Vector Position { get; set; }

        public int TreeIndex { get; [UsedImplicitly]set; }

        #endregion


        #region Properties

        public bool CanAddConnection { get; [UsedImplicitly]private set; }

        public ICollectionChanged<ITreeViewItem> Children { get; [UsedImplicitly]private set; }

        public ICollectionChanged<IConfigurationItemPort> ConfigurationItemPorts { get; [UsedImplicitly]set; }

        /// <summary>
        /// AddConnection and RemoveConnection throw, so this list cannot be changed through the
        /// port's own methods.
        /// </summary>
        public ReadOnlyCollection<IConfigurationItemConnection> Connections { get; [UsedImplicitly]private set; }

        public FrameworkElement Control { get; [UsedImplicitly]private set; }

        public string ElementType { get; set; }

        public XElement GuiConfiguration { get; set; }

        public string Header { get; [UsedImplicitly]private set; }

        public string HelpResourceName { get; set; }

        public bool Highlight { get; set; }

        public int Id { get; [UsedImplicitly]set; }

        public uint Index { get; [UsedImplicitly]private set; }

        public IoPin IoPin { get; set; }

        public bool IsActive { get; set; }

        public bool IsConnectionAllowed { get; set; }

        public bool IsDragged { get; set; }

        public bool IsEnabled { get; set; }

        public bool IsForced { get; set; }

        public bool IsInput { get; private set; }

        public bool IsInverted { get; set; }

        public bool IsInvertible { get; set; }

        public bool IsSavePort { get; [UsedImplicitly]private set; }

        public bool IsSelected { get; set; }

        public bool IsTagNameEditable { get; [UsedImplicitly]private set; }

        public bool IsVisible { get; set; }

        public IList<bool> IsVisibleForViews { get; [UsedImplicitly]private set; }

        public string Name { get; set; }

        public int NumberOfConnections { get; [UsedImplicitly]private set; }

        public IConfigurationItemPortProvider PortProvider { get; [UsedImplicitly]private set; }

        /// <summary>
        /// The setter is public but the getter is private, so outside code can store an offset but
        /// cannot read it back.
        /// </summary>
        public Point PortProviderOffsetPosition
        {
            [UsedImplicitly] private get;
            set;
        }

        /// <summary>
        /// Always 0 for this port.
        /// </summary>
        public int ZIndex
        {
            get { return 0; }
        }

        public string TagName { get; set; }

        public string TreeIcon { get; set; }

        public bool IsTreeIconChangeable { get; set; }

        #endregion


        #region Methods

        /// <summary>
        /// Throws on every call, so callers must not connect anything to this port.
        /// </summary>
        public void AddConnection(IConfigurationItemConnection connection)
        {
            throw new MeldaRoException("Do not use; we are a dummy used by the compiler internally.");
        }

        /// <summary>
        /// Does nothing and leaves IsSelected unchanged.
        /// </summary>
        public void DeSelectAsCurrentConfigurationItem()
        {
        }

        /// <summary>
        /// Returns the Children property unchanged, including when it holds null.
        /// </summary>
        public IEnumerable<ITreeViewItem> GetChildren()
        {
            return Children;
        }

        /// <summary>
        /// Accepts every CPU id, so the port never restricts which CPU it applies to.
        /// </summary>
        public bool IsCpuIdSupported(int id)
        {
            return true;
        }

        public void RemoveConnection(IConfigurationItemConnection connection)
        {
            throw new MeldaRoException("Do not use; we are a dummy used by the compiler internally.");
        }

        public void SelectAsCurrentConfigurationItem()
        {
        }

        #endregion


        #region Event Handling

        /// <summary>
        /// Add and remove both discard the handler, so subscribing never fails and no handler is
        /// ever called.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add { } // Intentionally left empty.
            remove { } // Intentionally left empty.
        }

        #endregion

        /// <summary>
        /// Always false for this port.
        /// </summary>
        public bool HasUserDocumentation { get { return false; } }

        /// <summary>
        /// Throws on every call, like the connection methods.
        /// </summary>
        public void UpdateName()
        {
            throw new MeldaRoException("Do not use; we are a dummy used by the compiler internally.");
        }
    }
}
