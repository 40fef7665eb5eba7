/*
 * Code-behind for a user control whose constructor only runs the component initialization
 * generated from its XAML.
 */
using System.Windows.Controls;

namespace VisuNetCC.Dialogs
{
    /// <summary>
    /// Interaction logic for LicenseManagerInfoDialog.xaml
    /// </summary>
    public partial class LicenseManagerInfoDialog : UserControl
    {
        public LicenseManagerInfoDialog()
        {
            InitializeComponent();
        }
    }
}
