/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined content.
 */
namespace VisuNetCC.Wizards.CaptureImage.Pages
{
    using System.Windows.Controls;
    
    /// <summary>
    /// Interaction logic for SelectImageTypePageView.xaml
    /// </summary>
    public partial class SelectImageTypePageView : UserControl
    {
        public SelectImageTypePageView()
        {
            // Builds the visual tree declared in the markup; without this call the control shows
            // nothing.
            this.InitializeComponent();
        }
    }
}
