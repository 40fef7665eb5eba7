/*
 * Code-behind for the wizard view; the constructor only loads the layout defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using VisuNetCC.Interfaces;
using VisuNetCC.Db;
using VisuNetCC.Services;
using System.Windows.Controls.Primitives;
using VisuNetCC.Resources;

namespace VisuNetCC.Wizards
{
    /// <summary>
    /// Interaktionslogik für WizardView.xaml
    /// </summary>
    public partial class WizardView : UserControl
    {
        public WizardView()
        {
            InitializeComponent();
        }
    }
}
