/*
 * Code-behind for the firmware file check page; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace VisuNetCC.Wizards.FirmwareUpdate.Pages
{
    public partial class CheckFirmwareFilePageView : UserControl
    {
        public CheckFirmwareFilePageView()
        {
            InitializeComponent();
        }
    }
}
