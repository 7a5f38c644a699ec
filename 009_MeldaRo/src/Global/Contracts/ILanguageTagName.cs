/*
 * Pairs one language with an editable tag name and declares PropertyChanged directly rather than
 * inheriting INotifyPropertyChanged.
 */
using System.ComponentModel;

namespace MeldaRo.Global.Contracts
{
    public interface ILanguageTagName
    {
        ILanguage Language { get; }
        string TagName { get; set; }

        event PropertyChangedEventHandler PropertyChanged;
    }
}
