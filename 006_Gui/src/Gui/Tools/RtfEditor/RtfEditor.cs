using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace MeldaRo.Gui.Tools.RtfEditor
{
    /// <summary>
    /// A rich text box that reads and writes its document as RTF text (the user documentation of an item).
    /// </summary>
    public class RtfEditor : RichTextBox
    {
        public RtfEditor()
        {
            AcceptsTab = true;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }

        public string GetRTF()
        {
            var range = new TextRange(Document.ContentStart, Document.ContentEnd);
            using (var stream = new MemoryStream())
            {
                range.Save(stream, DataFormats.Rtf);
                return Encoding.Default.GetString(stream.ToArray());
            }
        }

        public void SetRTF(string rtf)
        {
            Document = new FlowDocument();
            if (string.IsNullOrEmpty(rtf))
            {
                return;
            }

            var range = new TextRange(Document.ContentStart, Document.ContentEnd);
            using (var stream = new MemoryStream(Encoding.Default.GetBytes(rtf)))
            {
                range.Load(stream, DataFormats.Rtf);
            }
        }
    }
}
