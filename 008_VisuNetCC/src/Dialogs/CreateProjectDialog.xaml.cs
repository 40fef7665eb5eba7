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
        /// Only loads the XAML with its two password boxes.
        /// </summary>
        public CreateProjectDialog()
        {
            this.InitializeComponent();
        }
    }
}
