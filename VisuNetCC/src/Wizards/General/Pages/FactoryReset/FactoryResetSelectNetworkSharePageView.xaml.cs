/*
 * Code-behind for a WPF user control; the constructor only loads the content defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace VisuNetCC.Wizards.General.Pages.FactoryReset
{
    public partial class FactoryResetSelectNetworkSharePageView : UserControl
    {
        public FactoryResetSelectNetworkSharePageView()
        {
            InitializeComponent();
        }
    }
}
