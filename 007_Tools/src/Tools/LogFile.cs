/*
 * Builds a log in two forms at once: plain text in a StringBuilder that can be saved to a file,
 * and a WPF Paragraph of styled inlines for display. Each write appends to the text immediately
 * and posts the matching inline change to the application dispatcher, so the Paragraph catches up
 * on the UI thread. Chapters nest: BeginChapter numbers and indents the lines that follow, and
 * each call must be paired with EndChapter. Warnings are also collected with their chapter number,
 * so PasteWarnings can repeat them at the end.
 */
namespace MeldaRo.Tools
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;

    public class LogFile
    {
        public LogFile()
        {
            this.Paragraph = new Paragraph();
        }

        public Paragraph Paragraph { get; private set; }
        public List<string> Warnings
        {
            get
            {
                return myWarnings;
            }
        }

        public void Add(string message, params object[] args)
        {
            var lineText = ChapterIndendtion + string.Format(message, args) + "\n";
            myPlainText.Append(lineText);
            // The text is appended on the calling thread, while the Paragraph change needs
            // Application.Current and is queued for the UI thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Paragraph.Inlines.Add(lineText);
            }));
        }

        public void AddEmptyLine()
        {
            myPlainText.Append("\n");
            Application.Current.Dispatcher.BeginInvoke((Action)(() => Paragraph.Inlines.Add(new LineBreak())));
        }

        public void BeginChapter(string messageFormat, params object[] args)
        {
            // myChapterPagination holds one counter per level. For example, inside the first
            // top-level chapter, two sub-chapters are numbered 1.1 and then 1.2. The top-level
            // heading itself prints no number, because Chapter is read while the level is still 0.
            if (myChapterLevel < myChapterPagination.Count)
            {
                myChapterPagination[myChapterLevel]++;
            }
            else
            {
                myChapterPagination.Add(1);
            }
            // Headings at the first two levels are preceded by a blank line.
            var lineStart = ((myChapterLevel < 2) ? "\n" : string.Empty) + ChapterIndendtion;
            var message = string.Format("{0} {1}", Chapter, string.Format(messageFormat, args));
            myPlainText.Append(lineStart + message + "\n");
            ++myChapterLevel;
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                Paragraph.Inlines.Add(lineStart);
                Paragraph.Inlines.Add(new Bold(new Run(message)));
                Paragraph.Inlines.Add(new LineBreak());
            }));
        }

        public void Clear()
        {
            // The dispatcher runs queued actions in order, so inlines posted before Clear are
            // still removed. Meanwhile the text state is reset at once.
            Application.Current.Dispatcher.BeginInvoke((Action)(() => Paragraph.Inlines.Clear()));
            myChapterPagination = new List<int>();
            myChapterLevel = 0;
            myWarnings = new List<string>();
            myPlainText = new StringBuilder();
        }

        public void EndChapter()
        {
            // Drops the counter for the closed chapter's children, so a later child chapter
            // restarts at 1. The closed chapter's own counter stays, so its next sibling
            // increments it.
            if (myChapterLevel < myChapterPagination.Count)
            {
                myChapterPagination.RemoveAt(myChapterLevel);
            }
            --myChapterLevel;
        }

        public void PasteWarnings()
        {
            AddEmptyLine();
            // Copies the list first, because each Warn call below adds to myWarnings while the
            // loop runs.
            var list = myWarnings.ToList<string>();
            if (list.Count != 0)
            {
                Warn("{0} Warnings were detected:", myWarnings.Count);
                foreach (var str in list)
                {
                    Warn("  {0}", str);
                }
                AddEmptyLine();
            }
        }

        public void Save(string filename)
        {
            File.WriteAllText(filename, ToString());
        }

        /// <summary>
        /// Returns only the plain-text form; the Paragraph content is not consulted.
        /// </summary>
        public string ToString()
        {
            return myPlainText.ToString();
        }

        public void Warn(string message, params object[] args)
        {
            var lineStart = ChapterIndendtion;
            var warning = string.Format(message, args);
            myPlainText.Append(lineStart + warning + "\n");
            // The chapter prefix shows where each warning came from. At level 0 the prefix is
            // empty, leaving ": text".
            myWarnings.Add(string.Format("{0}: {1}", Chapter, warning));
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                Paragraph.Inlines.Add(lineStart);
                Paragraph.Inlines.Add(new Bold(new Run(warning)) {
                    Foreground = Brushes.Red
                });
                Paragraph.Inlines.Add(new LineBreak());
            }));
        }

        private string Chapter
        {
            get
            {
                if (myChapterLevel == 0)
                {
                    return string.Empty;
                }
                return string.Join(".", myChapterPagination);
            }
        }

        private string ChapterIndendtion
        {
            get
            {
                // Two spaces per open chapter level, so level 2 gives four spaces.
                return new string(' ', myChapterLevel * 2);
            }
        }
        private int myChapterLevel;
        private List<int> myChapterPagination = new List<int>();
        private StringBuilder myPlainText = new StringBuilder();
        private List<string> myWarnings = new List<string>();
    }
}
