/*
 * Declares an enumerable set of per-language tag names with an XML GuiConfiguration and an owning
 * tree item Parent; InitializeWithTagNameKey sets it up from a string key.
 */
using MeldaRo.ObjectRepository.Interfaces;
using System.Collections.Generic;
using System.Xml.Linq;

namespace MeldaRo.Global.Contracts
{
    public interface ILanguageTagNames : IEnumerable<ILanguageTagName>
    {
        XElement GuiConfiguration { get; set; }

        void InitializeWithTagNameKey(string key);

        ITreeViewItem Parent { get; }
    }
}
