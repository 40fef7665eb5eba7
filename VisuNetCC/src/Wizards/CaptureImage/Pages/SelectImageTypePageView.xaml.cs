/*
 * Code-behind for a WPF user control; its constructor only loads the XAML-defined layout through
 * InitializeComponent.
 */
using RMShell.FactoryReset.Shared.Models.AutoRunScriptV2;
using System.Windows.Controls;

namespace VisuNetCC.Wizards.CaptureImage.Pages
{
    /// <summary>
    /// Interaction logic for SelectImageTypePageView.xaml
    /// </summary>
    public partial class SelectImageTypePageView : UserControl
    {
        public SelectImageTypePageView()
        {
            InitializeComponent();
        }
    }
}
