/*
 * Creates the report view and passes its document viewer to the shared Report object in GuiData;
 * the handler for visibility changes does nothing.
 */
using System.Windows;
using System.Windows.Controls;
using DORTELIN.XControls;
using MeldaRo.Localization;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.Tools;

namespace MeldaRo.Gui.MainViews
{
	internal sealed partial class ReportView
	{
		public ReportView()
		{
			InitializeComponent();

			GuiData.Instance.Report.DocumentViewer = myDocumentViewer;
		}

		private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
		{
		}
	}
}
