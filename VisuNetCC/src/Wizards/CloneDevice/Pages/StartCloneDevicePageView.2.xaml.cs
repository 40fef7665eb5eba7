/*
 * WPF user control code-behind; construction does nothing beyond building the element tree defined
 * in its XAML markup.
 */
using System.Windows.Controls;

namespace VisuNetCC.Wizards.CloneDevice.Pages
{
    /// <summary>
    /// Interaction logic for StartCloneDevicePageView.xaml
    /// </summary>
    public partial class StartCloneDevicePageView : UserControl
    {
        public StartCloneDevicePageView()
        {
            InitializeComponent();
        }
    }
}
