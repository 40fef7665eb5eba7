using System.Windows.Controls;

namespace VisuNetCC.Dialogs
{
    /// <summary>
    /// Interaction logic for AddLicenseKeyDialog.xaml
    /// </summary>
    public partial class AddLicenseKeyDialog : UserControl
    {
        public AddLicenseKeyDialog()
        {
            // Loads the markup from AddLicenseKeyDialog.xaml, which declares no child elements.
            this.InitializeComponent();
        }
    }
}
