/*
 * Code-behind for the theme wizard's target device page; its only logic lets the grid select a row
 * just when the row handle is valid and the row's ThemeDeviceItem reports IsCompatible, so
 * incompatible devices cannot be picked.
 */
using VisuNetCC.DataTypes.DeviceItems;
using VisuNetCC.Wizards.General.Models;
using DevExpress.Mvvm;
using System.Windows.Controls;

namespace VisuNetCC.Wizards.Theme.Pages
{
    /// <summary>
    /// Interaction logic for ThemeSelectTargetDevicePageView.xaml
    /// </summary>
    public partial class ThemeSelectTargetDevicePageView : UserControl
    {
        public ThemeSelectTargetDevicePageView()
        {
            InitializeComponent();
        }

        private void TableViewEx_CanSelectRow(object sender, Controls.CanSelectRowEventArgs e)
        {
            e.CanSelect = ((DevExpress.Xpf.Grid.TableView)sender).Grid.IsValidRowHandle(e.RowHandle) && (e.Row as ThemeDeviceItem).IsCompatible;
        }
    }
}
