namespace VisuNetCC.Dialogs
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for CredentialWizardChangePasswordDialog.xaml
    /// </summary>
    public partial class CredentialWizardChangePasswordDialog : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CredentialWizardChangePasswordDialog"/> class.
        /// </summary>
        public CredentialWizardChangePasswordDialog()
        {
            // Builds the control's visual tree from its XAML before any binding can apply.
            InitializeComponent();
        }
    }
}
