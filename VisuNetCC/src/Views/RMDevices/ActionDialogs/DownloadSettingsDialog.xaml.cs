/*
 * Code-behind for a dialog view; its constructor only calls InitializeComponent to build the
 * controls declared in the matching XAML.
 */
using System.Windows.Controls;

namespace VisuNetCC.Views.RMDevices.ActionDialogs
{
    /// <summary>
    /// Interaction logic for DownloadSettingsDialog.xaml
    /// </summary>
    public partial class DownloadSettingsDialog : UserControl
    {
        public DownloadSettingsDialog()
        {
            InitializeComponent();
        }
    }
}
