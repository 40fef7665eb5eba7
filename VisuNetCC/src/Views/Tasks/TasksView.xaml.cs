/*
 * Code-behind for a WPF user control; the constructor only builds its XAML-declared content.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Grid;

namespace VisuNetCC.Views.Tasks
{
    public partial class TasksView : UserControl
    {
        public TasksView()
        {
            InitializeComponent();
        }
    }
}
