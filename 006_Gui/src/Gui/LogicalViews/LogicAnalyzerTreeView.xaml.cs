using MeldaRo.Global.Contracts;
using MeldaRo.ObjectRepository;
using System.Windows.Controls;
using MeldaRo.Gui.Tools;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ObjectRepository.LABZZ;

namespace MeldaRo.Gui.LogicalViews
{
    /// <summary>
    /// Interaction logic for LogicAnalyzerTreeView.xaml
    /// </summary>
    public partial class LogicAnalyzerTreeView : UserControl
    {
        public LogicAnalyzerTreeView()
        {

            InitializeComponent();
        }





        private void OnSizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            myAccordion.Measure(new System.Windows.Size());
            myAccordion.UpdateLayout();
        }
    }




}
