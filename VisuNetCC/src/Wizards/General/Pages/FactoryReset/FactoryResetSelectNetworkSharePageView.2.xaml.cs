/*
 * Code-behind for a WPF UserControl whose constructor only calls InitializeComponent to load the
 * control's XAML-defined content.
 */
using System.Windows.Controls;

namespace VisuNetCC.Wizards.General.Pages.FactoryReset
{
    /// <summary>
    /// Interaction logic for FactoryResetSelectNetworkSharePageView.xaml
    /// </summary>
    public partial class FactoryResetSelectNetworkSharePageView : UserControl
    {
        public FactoryResetSelectNetworkSharePageView()
        {
            InitializeComponent();
        }
    }
}
