/*
 * WPF user control whose constructor does nothing but build its layout from the paired XAML
 * markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace VisuNetCC.Wizards.CaptureImage.Pages
{
    /// <summary>
    /// Interaction logic for ImageNamePageView.xaml
    /// </summary>
    public partial class ImageNamePageView : UserControl
    {
        public ImageNamePageView()
        {
            // Without this call the markup's elements are never created and the control stays
            // empty.
            InitializeComponent();
        }
    }
}
