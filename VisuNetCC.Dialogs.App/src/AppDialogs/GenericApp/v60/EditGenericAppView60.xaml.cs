/*
 * Code-behind for the version 6.0 generic app editor view, which only loads its XAML.
 */
using System.Windows.Controls;

namespace VisuNetCC.Dialogs.App.AppDialogs.GenericApp.v60
{
    public partial class EditGenericAppView60 : UserControl
    {
        public EditGenericAppView60()
        {
            InitializeComponent();
        }
    }
}
