namespace VisuNetCC.Dialogs
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for CreateProjectDialog.xaml
    /// </summary>
    public partial class CreateProjectDialog : UserControl
    {
        /// <summary>
        /// Only loads the XAML.
        /// </summary>
        public CreateProjectDialog()
        {
            this.InitializeComponent();
        }
    }
}
