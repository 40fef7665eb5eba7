/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined content through
 * InitializeComponent.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Grid;
using DevExpress.Xpf.LayoutControl;

namespace VisuNetCC.Views.Tasks
{
    public partial class TasksNavView : UserControl
    {
        public TasksNavView()
        {
            InitializeComponent();
        }
    }
}
