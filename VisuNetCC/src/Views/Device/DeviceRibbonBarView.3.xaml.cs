/*
 * Code-behind for a WPF ribbon user control whose only logic is its constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using VisuNetCC.DataTypes;
using VisuNetCC.Db;

namespace VisuNetCC.Views.Device
{
	/// <summary>
	/// Interaction logic for DeviceRibbonBarView.xaml.
	/// </summary>
	public partial class DeviceRibbonBarView : UserControl
	{
		#region Constructors

		public DeviceRibbonBarView()
		{
			// Loads the control's markup into this instance; named elements are unset until this
			// call returns.
			this.InitializeComponent();
		}

		#endregion Constructors
	}
}
