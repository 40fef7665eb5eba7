namespace VisuNetCC.Dialogs
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for CredentialWizardInfoDialog.xaml
    /// </summary>
    public partial class CredentialWizardInfoDialog : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CredentialWizardInfoDialog" /> class.
        /// </summary>
        public CredentialWizardInfoDialog()
        {
            // Builds the control's visual tree from its XAML before bindings apply.
            InitializeComponent();
        }
    }
}
