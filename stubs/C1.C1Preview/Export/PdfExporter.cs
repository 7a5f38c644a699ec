// Stand-in for ComponentOne C1.C1Preview.Export.PdfExporter, written from its caller in 018 (ReportRenderer.Save).
// The stand-in draws nothing, so Export writes no file.
namespace C1.C1Preview.Export
{
    public enum PageLayoutEnum
    {
        TwoPageRight
    }

    public enum PageModeEnum
    {
        UseOutlines
    }

    public class PdfExporter
    {
        public C1PrintDocument Document { get; set; }

        public bool ShowOptions { get; set; }

        public ViewerPreferences ViewerPreferences { get; } = new ViewerPreferences();

        public void Export(string fileName)
        {
        }
    }

    public class ViewerPreferences
    {
        public PageLayoutEnum PageLayout { get; set; }

        public PageModeEnum PageMode { get; set; }

        public bool FitWindow { get; set; }

        public bool CenterWindow { get; set; }
    }
}
