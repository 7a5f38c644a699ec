/*
 * Carries what ShowCustomFbDialog returns: the dialog's boolean outcome plus a tree icon, a
 * factory library and per-language tag names.
 */
using MeldaRo.ProjectConfiguration.Interfaces;

namespace MeldaRo.Global.Contracts
{
    public interface ICustomFBDialogResult
    {
        bool DialogResult { get; }
        string TreeIcon { get; }
        IItemFactoryLibrary Library { get; }
        ILanguageTagNames TagNames { get; }
    }
}
