namespace VisuNetCC.Dialogs
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for EnterPasswordDialog.xaml
    /// </summary>
    public partial class EnterPasswordDialog : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EnterPasswordDialog" /> class.
        /// </summary>
        public EnterPasswordDialog()
        {
            // Builds the control's visual tree from its XAML.
            InitializeComponent();
        }
    }
}
