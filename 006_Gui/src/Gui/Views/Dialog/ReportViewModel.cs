namespace MeldaRo.Gui.Views.Dialog
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using MeldaRo.Gui.Resources;
    using MeldaRo.Gui.ViewModels;
    using MeldaRo.ObjectRepository.Interfaces;
    using MeldaRo.ProjectConfiguration;
    using MeldaRo.ProjectConfiguration.Interfaces;
    using MeldaRo.ProjectConfiguration.LogicConfiguration;
    using MeldaRo.ReportGenerator.Interfaces;
    using MeldaRo.ReportGeneratorRenderer;
    using MeldaRo.Tools;

    /// <summary>
    /// The report of the current project: built with the report renderers (the printable document shown in the
    /// report view, or XML), with its chapter tree, saved as PDF or XML and printed.
    /// </summary>
    public sealed class ReportViewModel : INotifyPropertyChanged, IDisposable
    {
        private readonly Dictionary<string, uint> myStationCrcs = new Dictionary<string, uint>();

        private DocumentViewer myDocumentViewer;

        private Project myProject;

        private ReportRenderer myRenderer;

        public ReportViewModel()
        {
            RefreshCommand = new RelayCommand(o => Refresh());
            SaveCommand = new RelayCommand(o => SaveWithDialog());
            PrintCommand = new RelayCommand(o => Print());
            Configuration.PropertyChanged += (s, e) => GuiData.Instance.Project.IsReportDirty = true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ICommand RefreshCommand { get; }

        public ICommand SaveCommand { get; }

        public ICommand PrintCommand { get; }

        /// <summary>What goes into the report beside the hardware.</summary>
        public ReportConfiguration Configuration { get; } = new ReportConfiguration();

        public ReportChapters Chapters { get; private set; }

        public FixedDocumentSequence Document { get; private set; }

        /// <summary>The viewer that shows the report and that <see cref="GotoChapter"/> moves.</summary>
        public DocumentViewer DocumentViewer
        {
            set
            {
                myDocumentViewer = value;
                myDocumentViewer.Document = Document;
            }
        }

        /// <summary>The checksum of the station as the last built report shows it.</summary>
        public uint GetStationChecksum(string stationName)
        {
            return myStationCrcs[stationName];
        }

        /// <summary>Shows the page that holds the headline of the chapter.</summary>
        public void GotoChapter(ReportChapterEntry chapter)
        {
            int page = FindPage(chapter);
            if (page >= 0)
            {
                myDocumentViewer.GoToPage(page + 1);
            }
        }

        /// <summary>Saves the report as XML (a file ending in .xml) or else as PDF.</summary>
        public void Save(string filename)
        {
            if (string.Equals(Path.GetExtension(filename), ".xml", StringComparison.OrdinalIgnoreCase))
            {
                var renderer = new ReportRendererXml();
                Build(renderer, GuiData.Instance.Project);
                renderer.Save(filename);
            }
            else
            {
                Refresh();
                myRenderer.Save(filename);
            }
        }

        public void Dispose()
        {
            myRenderer?.Dispose();
        }

        /// <summary>
        /// The page of the chapter's headline: from the parent chapter's page on (sub-chapters of every station have
        /// the same titles), the first page that shows the title in the largest font (above the table of contents).
        /// </summary>
        private int FindPage(ReportChapterEntry chapter)
        {
            if (chapter.Parent == null)
            {
                return 0;
            }
            DocumentPaginator paginator = Document.DocumentPaginator;
            int page = -1;
            double size = 0;
            for (int i = Math.Max(FindPage(chapter.Parent), 0); i < paginator.PageCount; i++)
            {
                foreach (Glyphs glyphs in GetGlyphs(paginator.GetPage(i).Visual))
                {
                    if (glyphs.UnicodeString.Trim() == chapter.Entry && glyphs.FontRenderingEmSize > size)
                    {
                        page = i;
                        size = glyphs.FontRenderingEmSize;
                    }
                }
            }
            return page;
        }

        private static IEnumerable<Glyphs> GetGlyphs(DependencyObject element)
        {
            return LogicalTreeHelper.GetChildren(element).OfType<DependencyObject>()
                .SelectMany(child => child is Glyphs glyphs ? new[] { glyphs } : GetGlyphs(child));
        }

        private static void AddTable(ReportChapterEntry chapter, IEnumerable<ITreeViewItem> items, params string[] headlines)
        {
            var table = new TableData(headlines.Length);
            table.Headlines.Add(new TableDataRow(headlines));
            foreach (ITreeViewItem item in items)
            {
                table.AddRowColumns(item.Header, item.TagName);
            }
            ReportChapterEntry.Report.AddTable(table, TableStyles.Default);
        }

        private void Refresh()
        {
            Project project = GuiData.Instance.Project;
            if (myRenderer != null && myProject == project && !project.IsReportDirty)
            {
                return;
            }
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                myRenderer?.Dispose();
                myRenderer = new ReportRenderer();
                myProject = project;
                Chapters = Build(myRenderer, project);
                Document = myRenderer.GetFixedDocumentSequence();
                project.IsReportDirty = false;
                if (myDocumentViewer != null)
                {
                    myDocumentViewer.Document = Document;
                }
                OnPropertyChanged(nameof(Chapters));
                OnPropertyChanged(nameof(Document));
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private ReportChapters Build(IReportRenderer renderer, Project project)
        {
            var chapters = new ReportChapters(renderer);
            var root = (ReportChapterEntry)chapters.Root;
            ReportFrontPageSettings frontPage = project.ReportFrontPageSettings;
            var general = new GeneralInformation
            {
                ProjectName = Path.GetFileNameWithoutExtension(GuiData.Instance.CurrentFileName),
                ProjectHash = BitConverter.ToString(project.ProjectHash).Replace("-", string.Empty),
                FileName = GuiData.Instance.CurrentFileName,
                ApplicationName = project.ProjectDescription.ApplicationName,
                Customer = project.ProjectDescription.Customer,
                Description = project.ProjectDescription.Description,
                Vendor = MeldaRo.Tools.Resources.Resource.ToolsCompanyName,
                CreationDate = DateTime.Now.ToString(),
                PageNumbering = "[PageNo] / [PageCount]",
                IsReportValid = project.IsValid,
                IsVerfied = project.IsVerified,
                FrontPage = !frontPage.HasImage && string.IsNullOrEmpty(frontPage.Company.Content) ? frontPage.DefaultSettings : frontPage
            };
            myStationCrcs.Clear();
            foreach (Station station in project.Stations)
            {
                station.UpdateTargetCrc();
                myStationCrcs[station.TagName] = station.Crc;
                general.StationNames.Add(station.TagName);
                general.StationCrcs.Add(string.Format("0x{0:X08}", station.Crc));
            }
            var notes = new TableData(3);
            notes.Headlines.Add(new TableDataRow(new[] { Resource.GuiDateText, Resource.GuiUser, Resource.GuiDescriptionNote }));
            foreach (ProjectDescriptionViewModel.Note note in project.ProjectDescription.Notes)
            {
                notes.AddRowColumns(note.LocalTime, note.User, note.Text);
            }
            renderer.AddTopPage(general, notes);
            renderer.HeaderAndFooter(general);
            renderer.AddTableOfContents();
            foreach (Station station in project.Stations)
            {
                ReportChapterEntry stationChapter = root.AddChapter(station.TagName, true);
                AddTable(stationChapter.AddChapter(Resource.GuiHardwareAnchorable), station.Modules, Resource.GuiModuleName, Resource.GuiTagName);
                AddTable(stationChapter.AddChapter(Resource.GuiTagsView), station.HardwareInputs.Concat(station.HardwareOutputs).GetAllChildren().OfType<IIoHardware>(), Resource.GuiIoTag, Resource.GuiTagName);
                AddTable(stationChapter.AddChapter(Resource.GuiGatewayAnchorable), station.Gateways, Resource.GuiConfigurationGateway, Resource.GuiTagName);
                if (Configuration.Logic)
                {
                    ReportChapterEntry logicChapter = stationChapter.AddChapter(Resource.GuiConfigurationLogic, true);
                    foreach (LogicPage page in station.LogicPages)
                    {
                        AddTable(logicChapter.AddChapter(page.Name), page.PortProviders.Cast<ITreeViewItem>(), Resource.GuiType, Resource.GuiTagName);
                    }
                }
            }
            return chapters;
        }

        private void SaveWithDialog()
        {
            var dialog = new System.Windows.Forms.SaveFileDialog
            {
                Filter = MeldaRo.Tools.Resources.Resource.ToolsReportFileName + "|" + FileConstants.FileFilterProjectXml,
                FileName = Path.GetFileNameWithoutExtension(GuiData.Instance.CurrentFileName)
            };
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Save(dialog.FileName);
            }
        }

        private void Print()
        {
            Refresh();
            myRenderer.ShowPrintDialog();
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The parts of the report that can be left out.
        /// </summary>
        public sealed class ReportConfiguration : INotifyPropertyChanged
        {
            private bool myLogic = true;

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>Whether the logic pages are in the report.</summary>
            public bool Logic
            {
                get { return myLogic; }
                set
                {
                    if (myLogic == value)
                    {
                        return;
                    }
                    myLogic = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Logic)));
                }
            }
        }
    }
}
