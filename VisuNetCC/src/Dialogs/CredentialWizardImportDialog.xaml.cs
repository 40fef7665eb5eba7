namespace VisuNetCC.Dialogs
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for CredentialWizardImportDialog.xaml
    /// </summary>
    public partial class CredentialWizardImportDialog : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CredentialWizardImportDialog"/> class.
        /// </summary>
        public CredentialWizardImportDialog()
        {
            // Builds the control's visual tree from its XAML; it has no children before this.
            InitializeComponent();
        }
    }
}
