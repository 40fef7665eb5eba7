/*
 * Code-behind for the firmware file selection page; it only loads the XAML layout.
 */
using System.Windows.Controls;

namespace VisuNetCC.Wizards.FirmwareUpdate.Pages
{
    /// <summary>
    /// Interaction logic for SelectFirmwareFilePageView.xaml
    /// </summary>
    public partial class SelectFirmwareFilePageView : UserControl
    {
        public SelectFirmwareFilePageView()
        {
            InitializeComponent();
        }
    }
}
