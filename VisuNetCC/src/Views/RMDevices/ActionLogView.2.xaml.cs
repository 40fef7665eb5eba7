using System.Windows.Controls;

namespace VisuNetCC.Views.RMDevices;
/// <summary>
/// Interaction logic for ActionLogView.xaml
/// </summary>
public partial class ActionLogView : UserControl
{
    public ActionLogView()
    {
        // Builds the element tree from ActionLogView.xaml; run it before touching any element.
        InitializeComponent();
    }
}
