namespace VisuNetCC.Dialogs
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for CredentialWizardChangeOldAndNewPasswordDialog.xaml
    /// </summary>
    public partial class CredentialWizardChangeOldAndNewPasswordDialog : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CredentialWizardChangeOldAndNewPasswordDialog"/> class.
        /// </summary>
        public CredentialWizardChangeOldAndNewPasswordDialog()
        {
            // Builds the control's visual tree from its XAML; no child elements exist before this
            // call.
            InitializeComponent();
        }
    }
}
