/*
 * Pairs the shutdown dialog view with a view model whose step list puts the device into
 * maintenance mode and then shuts it down. No step leaves maintenance mode afterwards.
 */
using DevExpress.Mvvm.POCO;

using DevExpress.Mvvm.Native;
using VisuNetCC.Views.RMDevices.DataTypes;

using System.Windows.Controls;

namespace VisuNetCC.Views.RMDevices.ActionDialogs;


public partial class ShutdownDeviceDialog : UserControl
{
    public ShutdownDeviceDialog()
	{
		InitializeComponent();
	}
}


public class ShutdownDeviceViewModel : MaintenanceDialogViewModelBase
{
    /// <summary>
    /// Goes through ViewModelSource, so the DevExpress POCO runtime builds a generated subclass;
    /// that is why the constructor can stay protected.
    /// </summary>
    public static ShutdownDeviceViewModel Create(int deviceId)
    {
        return ViewModelSource.Create(() => new ShutdownDeviceViewModel(deviceId));
    }

    protected ShutdownDeviceViewModel(int deviceId) : base(deviceId)
    {
		new MaintenanceServiceFunctionStep[]
		{
			new EnterMaintenanceModeFunctionStep(),
			new ShutdownDeviceStep()
		}
		.ForEach(step => MaintenanceServiceSteps.Add(step));
	}

	public ShutdownDeviceViewModel()
	{
		new MaintenanceServiceFunctionStep[]
		{
			new EnterMaintenanceModeFunctionStep(),
			new ShutdownDeviceStep()
		}
		.ForEach(step => MaintenanceServiceSteps.Add(step));
	}
}
