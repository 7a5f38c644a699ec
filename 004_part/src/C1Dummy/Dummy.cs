/*
 * Defines a class whose construction creates a chart, print document, tab control, PDF viewer and
 * color picker from the C1 libraries, each held in a private readonly field.
 */
using System.Windows;
using C1.C1Preview;
using C1.WPF.PdfViewer;

namespace C1Dummy
{
	public class Dummy
	{
        /// <summary>
        /// Each call builds a new instance, so every field initializer runs again and the controls
        /// are created afresh; as most are WPF controls, the call must come from an STA thread.
        /// </summary>
        public static Dummy Init()
        {
            return new Dummy();
        }

        // Chart namespace
        private readonly C1.WPF.C1Chart.C1Chart myChart = new C1.WPF.C1Chart.C1Chart();
        // Report namespace
        private readonly C1PrintDocument myDoc = new C1PrintDocument();
        private readonly C1.WPF.C1TabControl myTab = new C1.WPF.C1TabControl();
        // PdfViewer
        private readonly C1PdfViewer myViewer = new C1PdfViewer();
        // ColorPicker
        private readonly C1.WPF.Extended.C1ColorPicker myColorPicker = new C1.WPF.Extended.C1ColorPicker();
    }
}
