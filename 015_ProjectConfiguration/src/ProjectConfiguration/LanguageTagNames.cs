/*
 * Keeps one tag name per supported language for a tree item. GuiConfiguration writes a TagNames
 * element with one attribute per culture name, and reads those attributes back.
 * InitializeWithTagNameKey fills every entry from localization. When the entry for the current UI
 * language changes, it also writes the new value into the parent's TagName.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using MeldaRo.Global.Contracts;
using MeldaRo.Localization;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.Tools.Safe;
namespace MeldaRo.ProjectConfiguration
{
    public sealed class LanguageTagNames : Collection<ILanguageTagName>, ILanguageTagNames
    {
        public LanguageTagNames(ITreeViewItem that = null)
        {
            Parent = that;

            // Entries follow the order of LanguagesViewModel.SupportedLanguages.
            foreach (var supportedLanguage in LanguagesViewModel.SupportedLanguages)
            {
                Add(new LanguageTagName(supportedLanguage, that));
            }
        }

        #region Properties

        public ITreeViewItem Parent { get; private set; }

        public XElement GuiConfiguration
        {
            get
            {
                var xLanguageTagNames = new XElement("TagNames");
                foreach (var languageTagName in this)
                {
                    // The attribute name is the culture name, for example de-DE="Pumpe".
                    var xLanguageTagName = new XAttribute(languageTagName.Language.CultureInfo.Name,
                                                      languageTagName.TagName);

                    xLanguageTagNames.Add(xLanguageTagName);
                }

                return xLanguageTagNames;
            }
            set
            {
                // The setter expects the element that contains TagNames, while the getter returns
                // the TagNames element itself.
                var xLanguageTagNames = value.Element("TagNames");
                if (xLanguageTagNames != null)
                {
                    foreach (var xLanguageTagName in xLanguageTagNames.Attributes())
                    {
                        var languageTagName = this
                                .FirstOrDefault(l => l.Language.CultureInfo.Name == xLanguageTagName.Name.LocalName);

                        // Attributes whose culture is not among the supported languages are
                        // ignored.
                        if (languageTagName != null)
                        {
                            languageTagName.TagName = xLanguageTagName.Value;
                        }
                    }
                }
            }
        }
        #endregion

        #region Public Methods
        public void InitializeWithTagNameKey(string key)
        {
            foreach (var languageTagName in this)
            {
                // Each entry receives the text for the key in its own culture.
                languageTagName.TagName = LocalizationManager.Service.GetStringForCulture(key, languageTagName.Language.CultureInfo);
            }
        }
        #endregion

        #region Classes

        public sealed class LanguageTagName : INotifyPropertyChanged, ILanguageTagName
        {
            private readonly ITreeViewItem myParent;

            public LanguageTagName(Language language, ITreeViewItem that)
            {
                Language = language;
                myParent = that;
            }

            public ILanguage Language { get; private set; }

            private string myTagName = string.Empty;
            public string TagName
            {
                get
                {
                    return myTagName;
                }

                set
                {
                    // An unchanged value returns early, so there is no notification and the parent
                    // is not touched.
                    if (value == myTagName)
                    {
                        return;
                    }

                    myTagName = value;
                    // This is a reference comparison with LanguagesViewModel.CurrentLanguage. When
                    // the UI culture is not supported, CurrentLanguage is null and no entry
                    // updates the parent.
                    if (Language == LanguagesViewModel.CurrentLanguage && myParent != null)
                    {
                        myParent.TagName = value;
                    }

                    OnPropertyChanged("TagName");
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            [NotifyPropertyChangedInvocator]
            private void OnPropertyChanged(string propertyName)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
