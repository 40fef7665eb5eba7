using System.Windows;

namespace VisuNetCC.Dialogs
{
    /// <summary>
    /// Interaction logic for WelcomeDialog.xaml
    /// </summary>
    public partial class WelcomeDialog 
    {
        /// <summary>
        /// This code-behind only loads the XAML content.
        /// </summary>
        public WelcomeDialog()
        {
            this.InitializeComponent();
        }
    }
}
