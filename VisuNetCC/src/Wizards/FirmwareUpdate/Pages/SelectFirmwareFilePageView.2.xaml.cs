/*
 * Code-behind for the firmware file selection page. Its constructor only loads the XAML-defined
 * content and adds no setup of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace VisuNetCC.Wizards.FirmwareUpdate.Pages
{
    /// <summary>
    /// Interaktionslogik für SelectFirmwareFilePageView.xaml
    /// </summary>
    public partial class SelectFirmwareFilePageView : UserControl
    {
        #region C'Tor
        public SelectFirmwareFilePageView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
