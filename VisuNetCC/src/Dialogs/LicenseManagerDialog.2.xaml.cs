using System.Windows.Controls;

namespace VisuNetCC.Dialogs
{
    /// <summary>
    /// Interaction logic for LicenseManagerDialog.xaml
    /// </summary>
    public partial class LicenseManagerDialog : UserControl
    {
        public LicenseManagerDialog()
        {
            // Loads the XAML layout, which holds only an empty Grid.
            InitializeComponent();
        }
    }
}
