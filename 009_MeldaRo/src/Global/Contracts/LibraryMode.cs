/*
 * Lists the four modes an IItemFactoryLibrary reports through its LibraryMode property.
 */
using System.Windows;
using System.Windows.Controls;

namespace MeldaRo.Global.Contracts
{
    public enum LibraryMode
    {
        Protected,
        Use,
        Show,
        Edit
    }
}
