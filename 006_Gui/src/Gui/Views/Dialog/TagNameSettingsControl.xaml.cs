using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows;
using DORTELIN.XControls;
using MeldaRo.ProjectConfiguration;

namespace MeldaRo.Gui.Views.Dialog
{
    /// <summary>
    /// Edits one tag name schema: the tags it may contain (inserted by their buttons), a preview with example values
    /// and whether the schema has an error.
    /// </summary>
    public partial class TagNameSettingsControl : INotifyPropertyChanged
    {
        private readonly Dictionary<NamePatternTags, string> myExamples = new Dictionary<NamePatternTags, string>();
        private bool myHasError;

        public TagNameSettingsControl()
        {
            InitializeComponent();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Header
        {
            get { return myHeader.Text; }
            set { myHeader.Text = value; }
        }

        public string TagName
        {
            get { return myTagNameBox.Text; }
            set { myTagNameBox.Text = value; }
        }

        public string DefaultTagName { get; set; }

        public bool HasError
        {
            get { return myHasError; }
            private set
            {
                if (myHasError != value)
                {
                    myHasError = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HasError)));
                }
            }
        }

        public void AddTag(NamePatternTags tag, string name, string example)
        {
            myExamples[tag] = example;
            var button = new XButton { Content = name, ToolTip = tag.Value(), Margin = new Thickness(0, 0, 5, 5) };
            button.Click += (sender, args) =>
                {
                    var caret = myTagNameBox.CaretIndex;
                    myTagNameBox.Text = myTagNameBox.Text.Insert(caret, tag.Value());
                    myTagNameBox.CaretIndex = caret + tag.Value().Length;
                    myTagNameBox.Focus();
                };
            myTagButtons.Children.Add(button);
            OnTagNameChanged(null, null);
        }

        private string GetError(string tagName)
        {
            var start = -1;
            for (var i = 0; i < tagName.Length; i++)
            {
                if (tagName[i] == NamePatternTagsExtension.StartTag)
                {
                    if (start >= 0)
                    {
                        return Gui.Resources.Resource.GuiDuplicateStartTag;
                    }

                    start = i;
                }
                else if (tagName[i] == NamePatternTagsExtension.EndTag)
                {
                    if (start < 0)
                    {
                        return Gui.Resources.Resource.GuiDuplicateEndTag;
                    }

                    var tag = tagName.Substring(start, i - start + 1);
                    if (!ContainsTag(tag))
                    {
                        return Gui.Resources.Resource.GuiWrongTagName;
                    }

                    start = -1;
                }
            }

            return start >= 0 ? Gui.Resources.Resource.GuiEndTagMissing : null;
        }

        private bool ContainsTag(string tag)
        {
            foreach (var known in myExamples.Keys)
            {
                if (known.Value() == tag)
                {
                    return true;
                }
            }

            return false;
        }

        private void OnDefaultClick(object sender, RoutedEventArgs e)
        {
            TagName = DefaultTagName;
        }

        private void OnTagNameChanged(object sender, RoutedEventArgs e)
        {
            var tagName = myTagNameBox.Text ?? string.Empty;
            var error = GetError(tagName);
            var preview = new StringBuilder(tagName);
            foreach (var example in myExamples)
            {
                preview.Replace(example.Key.Value(), example.Value);
            }

            myPreview.Text = preview.ToString();
            myErrorText.Text = error;
            HasError = error != null;
        }
    }
}
