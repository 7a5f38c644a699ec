/*
 * Declares the node shape shared by repository, factory and configuration items. Each node has
 * change notification, an observable Children list and, through IChildrenProvider, a plain
 * GetChildren enumeration, together with header, naming, icon, visibility, selection and help
 * members.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using MeldaRo.Tools;

namespace MeldaRo.ObjectRepository.Interfaces
{
    public interface ITreeViewItem : INotifyPropertyChanged,IChildrenProvider<ITreeViewItem>  
    {
        /// <summary>
        /// Children is an ICollectionChanged, so the helpers in CollectionChangedExtensionMethods
        /// can follow its changes.
        /// </summary>
        ICollectionChanged<ITreeViewItem> Children { get; }
        string Header { get; }
        string HelpResourceName { get; set; }
        int Id { get; set; }
        bool IsSelected { get; set; }
        bool IsTagNameEditable { get; }       
        bool IsVisible { get; set; }
        IList<bool> IsVisibleForViews { get; }
        string Name { get; }
        string TagName { get; set; }
        string TreeIcon { get; set; }
        bool IsTreeIconChangeable { get; }
        int TreeIndex { get; }
        void DeSelectAsCurrentConfigurationItem();
        bool IsCpuIdSupported( int id );
        void SelectAsCurrentConfigurationItem();

		bool HasUserDocumentation { get; }

    }
}
