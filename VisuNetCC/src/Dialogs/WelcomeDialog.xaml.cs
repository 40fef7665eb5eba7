/*
 * Code-behind for the welcome dialog window; its constructor only loads the XAML-defined content
 * through InitializeComponent.
 */
using System.Diagnostics.CodeAnalysis;
using DevExpress.Xpf.Core;

namespace VisuNetCC.Dialogs
{
    /// <summary>
    /// Interaction logic for WelcomeDialog.xaml.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Not documenting for now.")]
    public partial class WelcomeDialog : DXDialogWindow
    {
        public WelcomeDialog() => InitializeComponent();
    }
}
